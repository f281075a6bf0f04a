/// <summary>
/// Command 0xBB with 1 as its size argument; the constructor sets a support value for a single
/// device kind, and probe returns the template when compare accepts the data, else null.
/// </summary>
internal class CFrameSetGPADCLow : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CFrameSetGPADCLow() :
		base("Set GPADC Low threshold",
			0xBB,
			1) {

		Support[DEVICE.BROADCOM] = 0x00100000;
	}

	//==== UTIL ===============================================================

	public static new CFrameSetGPADCLow probe(byte[] data) {

		CFrameSetGPADCLow cmd = new CFrameSetGPADCLow();

		return cmd.compare(data) ? cmd : null;
	}
}
