/*
 * Wraps one chunk of a configuration buffer in a 0xA5 frame: the constructor copies up to 31 bytes
 * from offset into m_send starting at index 1, and Length, Checksum and Data all read that payload
 * back.
 */
using System;

internal class CMxlConfigWrite : CMaxlinearFilter {

	public CMxlConfigWrite(byte[] data, int offset) :
		base("Config Write", 0xA5, 0x20, 0) {

		m_type |= (uint)TYPE.WRITE;

		int length = data.Length - offset;

		// Each frame holds 31 payload bytes, the chunk size CMxlConfigHeader divides by; 100 bytes
		// from offset 62 leave 38, which are cut to 31.
		if (length + 1 > DISEQC_MAX_FRAME)
			length = DISEQC_MAX_FRAME - 1;


		if (m_send.Length != length + 1)
			Array.Resize(ref m_send, length + 1);

		for (int i = 0; i < length; ++i)
			m_send[i + 1] = data[offset + i];
	}

	//==== UTIL ===============================================================

	public static new CMxlConfigWrite probe(byte[] data) {

		CMxlConfigWrite cmd = new CMxlConfigWrite(data, 0);

		if (!cmd.compare(data, 1))
			return null;

		cmd.apply(data);

		return cmd;
    }

	public ushort Length {
		get {
			return (ushort)(m_send.Length - 1);
		}
	}

	public ushort Checksum {
		get {
			// A 16-bit sum of the payload bytes that wraps past 65535.
			ushort sum = 0;

			for (int i = 0; i < Length; ++i)
				sum += m_send[i + 1];

			return sum;
		}
	}

    public byte[] Data {

        get {
            byte[] arr = null;

            arr = new byte[(int)Length];

            for (int i = 0; i < Length; ++i)
                arr[i] += m_send[i + 1];

            return arr;
        }

    }
}
