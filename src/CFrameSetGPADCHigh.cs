/// <summary>
/// Command 0xBC with 1 as its size argument; the constructor sets a support value for a single
/// device kind, and probe returns the template when compare accepts the data, else null.
/// </summary>
internal class CFrameSetGPADCHigh : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CFrameSetGPADCHigh() :
		base("Set GPADC High threshold",
			0xBC,
			1) {

		Support[DEVICE.BROADCOM] = 0x00100000;
	}

	//==== UTIL ===============================================================

	public static new CFrameSetGPADCHigh probe(byte[] data) {

		CFrameSetGPADCHigh cmd = new CFrameSetGPADCHigh();

		return cmd.compare(data) ? cmd : null;
	}
}
