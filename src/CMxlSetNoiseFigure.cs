/*
 * Command 0x92 laid out like the user-band tune command: a 16-bit frequency in m_send[2..3] and a
 * polarization byte in m_send[4]. Each setter rebuilds all three bytes from the current ones with
 * only its own field changed, and probe accepts a frame only when checkCustomCmd passes and the
 * polarization byte is 1 or 2.
 */
using System.ComponentModel;

internal class CMxlSetNoiseFigure : CCustomerCmd {
	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CMxlSetNoiseFigure(int freq, POLARIZATION pol) :
		base("[Maxlinear] Set Noise Figure Test Mode",
			0x92,
			3,
			1) {

		Support[DEVICE.MAXLINEAR] = 0x2010119;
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

			// Big-endian split: 950 (0x03B6) gives 0x03 and 0xB6; a value over 65535 keeps only
			// its low 16 bits.
			arr[0] = (byte)((int)value >> 8);
			arr[1] = (byte)value;
			arr[2] = m_send[4];

			set(arr);
		}
	}

	[Category("Properties")]
	public POLARIZATION Polarization {
		get {
			// An odd byte reads as horizontal and an even one as vertical; the setter writes 1 or
			// 2.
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

	//==== UTIL ===============================================================
	
	public static new CMxlSetNoiseFigure probe(byte[] data) {
		
		CMxlSetNoiseFigure cmd = new CMxlSetNoiseFigure(0, POLARIZATION.HORIZONTAL);

		if (!cmd.checkCustomCmd(data))
			return null;

		if ((data[4] != 1) && (data[4] != 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
