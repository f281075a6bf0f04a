/*
 * Wraps one chunk of NVRAM data in a 0x7F frame with sub byte 0x10: up to 14 bytes from offset are
 * copied into m_send from index 2, and Length and Data read them back.
 */
using System;

internal class CNvramWrite : CNvramFilter {

	public CNvramWrite(byte[] data, int offset) :
		base("Write", 0x7F, 0x10, 0x10, 0) {

		Support[DEVICE.ENTROPIC] = 0x00000009;
		Support[DEVICE.BROADCOM] = 0x000A0000;

		m_type |= (uint)TYPE.WRITE;

		int length = data.Length - offset;

		// A 16-byte frame leaves room for 14 data bytes; 30 bytes from offset 0 are cut to 14,
		// giving a 16-byte m_send.
		if (length + 2 > DISEQC_MAX_FRAME)
			length = DISEQC_MAX_FRAME - 2;

		if (m_send.Length != length + 2)
			Array.Resize(ref m_send, length + 2);

		for (int i = 0; i < length; ++i)
			m_send[i + 2] = data[offset + i];
	}

	/// <summary>
	/// Properties
	/// </summary>
	public int Length {
		get {
			return (int)m_send.Length - 2;
		}
	}

	public byte[] Data {

		get {
			byte[] arr = null;

			arr = new byte[Length];

			for (int i = 0; i < Length; ++i)
				arr[i] += m_send[i + 2];

			return arr;
		}

	}

	//==== UTIL ===============================================================

	public static new CNvramWrite probe(byte[] data) {

		// Offset 2 skips the received frame's first two bytes and takes the rest as the data.
		CNvramWrite cmd = new CNvramWrite(data, 2);

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
