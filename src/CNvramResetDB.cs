/*
 * Command 0xA3 carrying one payload byte, m_send[2], which packs an LNB type in the high nibble
 * and a satellite selection in the low nibble. Each setter keeps the other nibble and hands the
 * rebuilt byte to set, and probe accepts a frame once checkCustomCmd passes.
 */
using System.ComponentModel;

internal class CNvramResetDB : CCustomerCmd {

	/// <summary>
	/// Constructor/Destructor
	/// </summary>
	public CNvramResetDB(Input input) :
		base("[Lornerex] Reset Default DB",
			0xA3,
			1,
			1) {

		byte[] arr = null;

		Support[DEVICE.ENTROPIC] = 0x0000000A;
		Support[DEVICE.BROADCOM] = 0x000F0000;

		arr = new byte[1];

		// Starting from 0 clears both nibbles, so a null input leaves both fields at DEFAULT.
		arr[0] = 0;
		set(arr);

		if (input != null) {
			Lnb = input.Lnb;
			Sat = input.Sat;
		}
	}

	/// <summary>
	/// Properties
	/// </summary>
	[Category("Properties")]
	public Input.LNB Lnb {
		get {
			switch (m_send[2] & (int)0xF0) {
				case (0x10):
					return Input.LNB.WIDEBAND;

				case (0x20):
					return Input.LNB.QUATTRO;

				default:
					return Input.LNB.DEFAULT;
			}
		}

		set {
			byte val;
			byte[] arr = null;

			// High nibble: 0x10 is wideband and 0x20 is quattro; any other LNB value leaves it 0,
			// which reads back as DEFAULT.
			val = (byte)(m_send[2] & 0x0F);

			switch (value) {
				case (Input.LNB.WIDEBAND):
					val |= (byte)0x10;
					break;

				case (Input.LNB.QUATTRO):
					val |= (byte)0x20;
					break;

			}

			arr = new byte[1];

			arr[0] = val;
			set(arr);
		}
	}

	[Category("Properties")]
	public Input.SAT Sat {
		get {

			// A low nibble of 1 to 6 maps to A, B, C, D, AB and CD, while 0 and 7 to 15 read as
			// DEFAULT; quattro with AB packs to 0x25.
			switch (m_send[2] & (int)0x0F) {
				case (0x00):
					return Input.SAT.DEFAULT;

				case (0x01):
					return Input.SAT.A;

				case (0x02):
					return Input.SAT.B;

				case (0x03):
					return Input.SAT.C;

				case (0x04):
					return Input.SAT.D;

				case (0x05):
					return Input.SAT.AB;

				case (0x06):
					return Input.SAT.CD;

				default:
					return Input.SAT.DEFAULT;
			}
		}

		set {
			byte val;
			byte[] arr = null;

			val = (byte)(m_send[2] & 0xF0);

			switch (value) {
				case (Input.SAT.A):
					val |= 0x01;
					break;

				case (Input.SAT.B):
					val |= 0x02;
					break;

				case (Input.SAT.AB):
					val |= 0x05;
					break;

				case (Input.SAT.C):
					val |= 0x03;
					break;

				case (Input.SAT.D):
					val |= 0x04;
					break;

				case (Input.SAT.CD):
					val |= 0x06;
					break;

			}

			arr = new byte[1];

			arr[0] = val;
			set(arr);
		}
	}

	/// <summary>
	/// Utils
	/// </summary>
	public static new CNvramResetDB probe(byte[] data) {

		CNvramResetDB cmd = new CNvramResetDB(null);

		if (!cmd.checkCustomCmd(data))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
