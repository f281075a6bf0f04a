/// <summary>
/// Final config command 0xA6: it is flagged CLOSE with m_term set, and probe keeps it only when
/// compare accepts the data.
/// </summary>
internal class CMxlConfigFooter : CMaxlinearFilter {

	public CMxlConfigFooter() :
		base("Config Footer", 0xA6, 1, 0) {

		m_type |= (uint)TYPE.CLOSE;
		m_term = true;
	}

	public static new CMxlConfigFooter probe(byte[] data) {

		CMxlConfigFooter cmd = new CMxlConfigFooter();

		return cmd.compare(data) ? cmd : null;
	}
}
