/// <summary>
/// Opens a config transfer; carries frame size, frame count, total length and a 16-bit byte sum.
/// </summary>
internal class CMxlConfigHeader : CMaxlinearFilter {

	public CMxlConfigHeader(byte[] data) :
		base("Config Header", 0xA4, 7, 0) {

		m_type |= (uint)TYPE.OPEN;
		m_init = true;

		ushort sum = 0;

		int length = data.Length;

		// The sum wraps at 16 bits; a ushort addition never overflows into an exception.
		for (int i = 0; i < length; ++i)
			sum += data[i];

		m_send[1] = (byte)DISEQC_MAX_FRAME;
		// Stores count minus one for frames of 31 bytes, a last partial frame counted; 62 bytes
		// gives 2-1 = 1 and 448 bytes gives 15-1 = 14, so Frames reads 2 and 15.
		m_send[2] = (byte)((length + DISEQC_MAX_FRAME - 2) / (DISEQC_MAX_FRAME - 1) - 1);
		m_send[3] = (byte)(length >> 8);
		m_send[4] = (byte)length;

		m_send[5] = (byte)(sum >> 8);
		m_send[6] = (byte)sum;
	}


	//==== UTIL ===============================================================

	public static new CMxlConfigHeader probe(byte[] data) {

		CMxlConfigHeader cmd = new CMxlConfigHeader(data);

		// Only the first two bytes are matched, since the rest depend on the payload.
		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
    }

	public int Frames {
		get {
			return m_send[2] + 1;
		}
	}

	public ushort Length {
		get {
			return (ushort)((m_send[3] << 8) | m_send[4]);
		}
	}

	public ushort Checksum {
		get {
			return (ushort)((m_send[5] << 8) | m_send[6]);
		}
	}
}
