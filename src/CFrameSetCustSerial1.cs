/*
 * Command 0xB3 carrying caller-supplied customer bytes: the constructor passes them to set,
 * CustData reads them back from m_send, and probe builds an instance from a received frame once
 * checkCustomCmd accepts it.
 */
using System;
using System.ComponentModel;

internal class CFrameSetCustSerial1 : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CFrameSetCustSerial1(byte[] data) :
		base("Set Customer Serial Version-1",
			0xB3,
			8,
			1) {

		Support[DEVICE.MAXLINEAR] = 0x201010C;
		Support[DEVICE.ENTROPIC] = 0x0000000B;
		Support[DEVICE.BROADCOM] = 0x000E0000;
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
			// Copies from m_send[2] and stops one byte short of the end, so an 11-byte m_send
			// yields 8 bytes, m_send[2] to m_send[9].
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
	public static new CFrameSetCustSerial1 probe(byte[] data) {

		CFrameSetCustSerial1 cmd = new CFrameSetCustSerial1(null);

		if (!cmd.checkCustomCmd(data))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
