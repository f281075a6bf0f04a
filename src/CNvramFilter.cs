/// <summary>
/// Base for 0x7F commands: sanityCheck needs at least two bytes with 0x7F first, and the length
/// test guards the index. The constructor turns Toggle off and writes the sub byte to m_send[1],
/// and DISEQC_MAX_FRAME caps frames at 16 bytes.
/// </summary>
internal class CNvramFilter : CUnicableII {

	//==== CONSTRUCTOR ========================================================
	public static new bool sanityCheck(byte[] data) {

		return (data.Length > 1) && (data[0] == 0x7F);
	}

	protected CNvramFilter(string name, byte cmd, byte sub, int sendMax, int rcvMax) :
		base(name, (byte)cmd, (int)sendMax, rcvMax) {

		Toggle = false;
		m_send[1] = (byte)sub;
	}

	//==== NAME ===============================================================
	protected override string Name {
		get {
			return "[Lornerex] " + m_name;
		}
	}

	//==== ATRIBUTES ==========================================================

	public static int DISEQC_MAX_FRAME = 16;
}
