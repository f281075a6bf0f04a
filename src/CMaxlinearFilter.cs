/// <summary>
/// Base for commands whose first byte lies in 0xA0 to 0xA7, as sanityCheck tests by masking data[0]
/// with 0xF8; instances turn Toggle off and prefix their name with a bracketed tag, and
/// DISEQC_MAX_FRAME caps subclass frames at 32 bytes.
/// </summary>
internal class CMaxlinearFilter : CUnicableII {

	//==== ATRIBUTES ==========================================================

	public static int DISEQC_MAX_FRAME = 32;

	//==== CONSTRUCTOR ========================================================
	public static new bool sanityCheck(byte[] data) {

		return ((data[0] & 0xF8) == 0xA0);
	}
	
	protected CMaxlinearFilter(string name, byte cmd, int sendMax, int rcvMax) :
		base(name, (byte)cmd, (int)sendMax, rcvMax) {

		Support[DEVICE.MAXLINEAR] = 0x201010C;

		Toggle = false;

	}

	//==== NAME ===============================================================

	protected override string Name {
		get {
			return "[Maxlinear] " + m_name;
		}
	}
}
