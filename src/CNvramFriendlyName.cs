/*
 * Command 0xBF with 15 as its size argument, whose received bytes in m_rcv are shown as ASCII text
 * under the Name label; the constructor sets support for two device kinds, and probe matches via
 * compare.
 */
using System.ComponentModel;

internal class CNvramFriendlyName : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CNvramFriendlyName() :
		base("[Lornerex] Get Friendly Name",
			0xBF,
			15) {

		Support[DEVICE.ENTROPIC] = 0x0000000B;
		Support[DEVICE.BROADCOM] = 0x0100000;
	}

	/// <summary>
	/// Properties
	/// </summary>
	[Category("Response")]
	[DisplayName("Name")]
	public string Ascii {
		get {
			return CStringConverter.ToAscii(m_rcv);
		}
	}

	/// <summary>
	/// Utils
	/// </summary>
	public static new CNvramFriendlyName probe(byte[] data) {

		CNvramFriendlyName cmd = new CNvramFriendlyName();

		return (cmd.compare(data) ? cmd : null);
	}
}
