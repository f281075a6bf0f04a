/// <summary>
/// Command 0xA2 flagged PASSWORD whose payload is a fixed byte pattern, so probe needs only compare
/// to recognise it.
/// </summary>
internal class CMxlUnlock : CCustomerCmd {
	public CMxlUnlock() :
		base("[Maxlinear] Enter Secret Mode",
			0xA2,
			3,
			0) {

		m_type |= (uint)TYPE.PASSWORD;

		m_send[1] = 0x55;
		set(new byte[]{ 0xAA, 0x55, 0xAA });
	}

	public static new CMxlUnlock probe(byte[] data) {

		CMxlUnlock cmd = new CMxlUnlock();

		return cmd.compare(data) ? cmd : null;
	}
}
