/*
 * Command 0x97 carrying caller-supplied factory bytes: the constructor passes them to set,
 * CustData reads them back from m_send, and probe builds an instance once checkCustomCmd accepts
 * the frame.
 */
using System;
using System.ComponentModel;

internal class CNvramSetCustFactory1 : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CNvramSetCustFactory1(byte[] data) :
		base("[Lornerex] Set Customer Factory Version-1",
			0x97,
			13,
			1) {

		Support[DEVICE.ENTROPIC] = 0x0000000B;
		Support[DEVICE.BROADCOM] = 0x0100000;
		set(data);
	}

	/// <summary>
	/// Properties
	/// </summary>
	[Category("Properties")]
	[DisplayName("Data")]
	public byte[] CustData {
		get {
			byte[] arr = null;

			// Bytes array      
			arr = new byte[m_send.Length - 3];
			// Copies from m_send[2] and stops one byte short of the end, so a 16-byte m_send
			// yields 13 bytes.
			for (int i = 0; i < arr.Length; ++i)
				arr[i] = m_send[i + 2];

			return arr;
		}

		set {
			set(value);
		}
	}

	/// <summary>
	/// Utils
	/// </summary>
	public static new CNvramSetCustFactory1 probe(byte[] data) {

		CNvramSetCustFactory1 cmd = new CNvramSetCustFactory1(null);

		if (!cmd.checkCustomCmd(data))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
