/// <summary>
/// Ends an NVRAM session with sub byte 0x20: flagged CLOSE and terminating, it stores a 24-bit
/// length big-endian in m_send[2..4], which Length reads back. check passes a reply only when the
/// base check succeeds and the first received byte is 0x01, and probe matches on compare(data, 2)
/// before apply.
/// </summary>
internal class CNvramConfirm : CNvramFilter {
	public CNvramConfirm(int length) :
		base("Confirm", 0x7F, 0x20, 5, 2) {

		Support[DEVICE.ENTROPIC] = 0x00000009;
		Support[DEVICE.BROADCOM] = 0x000A0000;

		m_type |= (uint)TYPE.CLOSE;
		m_term = true;

		m_send[2] = (byte)(length >> 16);
		m_send[3] = (byte)(length >> 8);
		m_send[4] = (byte)(length);
	}

	//==== UTIL ===============================================================

	public static new CNvramConfirm probe(byte[] data) {

		CNvramConfirm cmd = new CNvramConfirm(0);

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}

	public override int check(byte[] arr, int size) {
		int i = base.check(arr, size);

		return (i < 0 ? -1 : m_rcv[0] != 0x1 ? -1 : i);
	}

	public int Length {
		get {
			return (int)((m_send[2] << 16) | (m_send[3] << 8) | m_send[4]);
		}
	}
}
