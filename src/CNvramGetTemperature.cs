/*
 * Command 0xA1 with size arguments 0 and 2, reporting a temperature from its reply; probe returns
 * the template when compare accepts the data, else null.
 */
using System.ComponentModel;

internal class CNvramGetTemperature : CCustomerCmd {

	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CNvramGetTemperature() :
		base("[Lornerex] Get Temperature",
			0xA1,
			0,
			2) {

		Support[DEVICE.ENTROPIC] = 0x00000008;
		Support[DEVICE.BROADCOM] = 0x000D0000;
	}

	/// <summary>
	/// Properties
	/// </summary>
	[Category("Response")]
	public int Temperature {
		get {
			// The first reply byte, or 0 while m_rcv is null.
			return (m_rcv != null ? m_rcv[0] : 0);
		}
	}

	/// <summary>
	/// Utils
	/// </summary>
	public static new CNvramGetTemperature probe(byte[] data) {

		CNvramGetTemperature cmd = new CNvramGetTemperature();

		return (cmd.compare(data) ? cmd : null);
	}
}
