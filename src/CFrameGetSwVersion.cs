/*
 * Command 0xB0 with 7 as its size argument, whose received Data is formatted as a firmware version
 * string; the constructor fills in support values for three device kinds, and probe matches
 * incoming frames.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal class CFrameGetSwVersion : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CFrameGetSwVersion() :
		base("Get Software Version",
			(byte)0xB0,
			7) {

		Support[DEVICE.MAXLINEAR] = 0x201010C;
		Support[DEVICE.ENTROPIC] = 0x00000008;
		Support[DEVICE.BROADCOM] = 0x0000C0000;
	}

	/// <summary>
	/// Properties
	/// </summary>
	[Category("Response")]
	public string Version {
		get {
			return CStringConverter.firmware(Data);
		}
	}

	/// <summary>
	/// Utils
	/// </summary>
	public static new CFrameGetSwVersion probe(byte[] data) {

		CFrameGetSwVersion cmd = new CFrameGetSwVersion();

		// Returns the template when compare accepts the bytes, and null when it does not.
		return (cmd.compare(data) ? cmd : null);
	}
}
