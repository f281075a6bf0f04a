/*
 * Requests a block of NVRAM bytes with sub byte 0x11: Count in m_send[2] sets how many, the reply
 * size is checked against it, and Hex shows the received bytes.
 */
using System.ComponentModel;

internal class CNvramRead : CNvramFilter {
	public CNvramRead() :
		base("Read", 0x7F, 0x11, 3, 0x10) {

		Support[DEVICE.ENTROPIC] = 0x00000007;
		Support[DEVICE.BROADCOM] = 0x000A0000;

		m_type |= (uint)TYPE.READ;
		Count = 0x10;
	}

	//==== PROPERTIES =========================================================

	[Category("Properties")]
	public int Count {
		get {
			return (int)m_send[2];
		}

		set {
			// A 16-byte frame caps Count at 15, so the constructor's 0x10 is stored as 15.
			if (value + 1 > DISEQC_MAX_FRAME)
				value = DISEQC_MAX_FRAME - 1;

			m_send[2] = (byte)value;
		}
	}

	[Category("Response")]
	[DisplayName("Data")]
	public string Hex {
		get {
			return CStringConverter.ToHex(m_rcv);
		}
	}

	public override int check(byte[] arr, int size) {
		int i = base.check(arr, size);

		// A reply passes only when size is Count plus one, for example 16 for a count of 15.
		return (i < 0 ? -1 : m_send[2] == size - 1 ? i : -1);
	}

	//==== UTIL ===============================================================

	public static new CNvramRead probe(byte[] data) {

		CNvramRead cmd = new CNvramRead();

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
