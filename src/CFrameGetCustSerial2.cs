/*
 * Command 0xB2 with 11 as its size argument, whose received Data is shown as a hex string; the
 * constructor fills in support values for three device kinds, and probe matches incoming frames.
 */
using System;
using System.ComponentModel;

internal class CFrameGetCustSerial2 : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CFrameGetCustSerial2() :
		base("Get Customer Serial Version-2",
			0xB2,
			11) {

		Support[DEVICE.MAXLINEAR] = 0x201010C;
		Support[DEVICE.ENTROPIC] = 0x0000000B;
		Support[DEVICE.BROADCOM] = 0x000E0000;
	}

	/// <summary>
	/// Properties
	/// </summary>
	[Category("Response")]
	[DisplayName("Data")]
	public string Hex {
		get {
			return CStringConverter.ToHex(Data);
		}
	}    

	/// <summary>
	/// Utils
	/// </summary>
	public static new CFrameGetCustSerial2 probe(byte[] data) {

		CFrameGetCustSerial2 cmd = new CFrameGetCustSerial2();

		// A fresh template is returned when compare accepts the bytes; any mismatch yields null.
		return (cmd.compare(data) ? cmd : null);
	}
}
