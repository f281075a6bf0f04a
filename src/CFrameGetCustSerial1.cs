/*
 * Command 0xB1 with 11 as its size argument, whose received Data is shown as a hex string; the
 * constructor fills in support values for three device kinds, and probe matches incoming frames.
 */
using System;
using System.ComponentModel;

internal class CFrameGetCustSerial1 : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CFrameGetCustSerial1() :
		base("Get Customer Serial Version-1",
			0xB1,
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
	public static new CFrameGetCustSerial1 probe(byte[] data) {

		CFrameGetCustSerial1 cmd = new CFrameGetCustSerial1();

		// A fresh template is returned when compare accepts the bytes; any mismatch yields null.
		return (cmd.compare(data) ? cmd : null);
	}
}
