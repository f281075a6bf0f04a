/*
 * Command 0xB5 whose payload is a 16-bit frequency in m_send[2..3] followed by a polarization byte
 * in m_send[4]. Each setter builds the three bytes from the current ones with only its own field
 * replaced, and probe accepts a frame only when checkCustomCmd passes and the polarization byte is
 * 1 or 2.
 */
using System.ComponentModel;

internal class CFrameTuneAllUB : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CFrameTuneAllUB(int freq, POLARIZATION pol) :
		base("Tune All User Bands",
			0xB5,
			3,
			1) {

		Support[DEVICE.ENTROPIC] = 0x0000000B;
		Support[DEVICE.BROADCOM] = 0x0100000;
		Frequency = freq;
		Polarization = pol;
	}

	/// <summary>
	/// Properties
	/// </summary>
	[Category("Properties")]
	[Description("Value stored on 16 bits")]
	public int Frequency {
		get {
			return (int)((m_send[2] << 8) | (m_send[3]));
		}

		set {
			byte[] arr = null;

			arr = new byte[3];

			// Big-endian split: 1210 (0x04BA) gives 0x04 and 0xBA; bits above 16 are dropped, so
			// 70000 reads back as 4464.
			arr[0] = (byte)((int)value >> 8);
			arr[1] = (byte)value;
			arr[2] = m_send[4];

			set(arr);
		}
	}

	[Category("Properties")]
	public POLARIZATION Polarization {
		get {
			// Bit 0 decides: 1 reads as horizontal, 2 as vertical, and any odd value counts as
			// horizontal.
			if ((m_send[4] & 1) != 0)
				return POLARIZATION.HORIZONTAL;
			else
				return POLARIZATION.VERTICAL;
		}

		set {
			byte[] arr = null;

			arr = new byte[3];

			arr[0] = m_send[2];
			arr[1] = m_send[3];
			arr[2] = (byte)(value == POLARIZATION.HORIZONTAL ? 1 : 2);

			set(arr);
		}
	}

	/// <summary>
	/// Utils
	/// </summary>
	public static new CFrameTuneAllUB probe(byte[] data) {

		CFrameTuneAllUB cmd = new CFrameTuneAllUB(0, POLARIZATION.HORIZONTAL);

		if (!cmd.checkCustomCmd(data))
			return null;

		if ((data[4] != 1) && (data[4] != 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
