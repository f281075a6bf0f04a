/*
 * Opens an NVRAM session: CNvramEnter builds a 0x7F frame with a mode sub byte, flags it OPEN with
 * m_init set, and keeps a 24-bit offset big-endian in m_send[2..4]. Each subclass fixes one mode
 * from 0x00 to 0x04 together with its device support values. Every probe builds a template at
 * offset 0 and returns null when compare(data, 2) rejects the frame; otherwise it applies the data
 * before returning the template.
 */
using System.ComponentModel;

internal class CNvramEnter : CNvramFilter {
	/// <summary>
	/// The mode lands in m_send[1] through CNvramFilter, just before the offset bytes at indexes 2
	/// to 4.
	/// </summary>
	protected CNvramEnter(string name, byte mode, int offset) : 
		base(name, 0x7F, mode, 5, 0) {

		m_type |= (uint)TYPE.OPEN;
		m_init = true;

		Offset = offset;
	}

	//==== PROPERTIES =========================================================

	[Category("Properties")]
	public int Offset {
		get {
			return (int)((m_send[2] << 16) | (m_send[3] << 8) | m_send[4]);
		}

		set {
			// Keeps the low 24 bits: 0x012345 is stored as 0x01, 0x23, 0x45, while 0x1000000 reads
			// back as 0.
			m_send[2] = (byte)(value >> 16);
			m_send[3] = (byte)(value >> 8);
			m_send[4] = (byte)(value);
		}
	}
}

internal class CNvramEnterPersoWo : CNvramEnter {
	public CNvramEnterPersoWo(int offset) :
		base("Enter Personalisation Area (Write)", 0x00, offset) {

		Support[DEVICE.ENTROPIC] = 0x00000009;
		Support[DEVICE.BROADCOM] = 0x000A0000;
	}

	//==== UTIL ===============================================================

	public static new CNvramEnterPersoWo probe(byte[] data) {

		CNvramEnterPersoWo cmd = new CNvramEnterPersoWo(0);

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}

internal class CNvramEnterPersoRo : CNvramEnter {
	public CNvramEnterPersoRo(int offset) :
		base("Enter Personalisation Area (Read)", 0x01, offset) {

		Support[DEVICE.ENTROPIC] = 0x00000007;
		Support[DEVICE.BROADCOM] = 0x000A0000;
	}

	//==== UTIL ===============================================================

	public static new CNvramEnterPersoRo probe(byte[] data) {

		CNvramEnterPersoRo cmd = new CNvramEnterPersoRo(0);

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}

internal class CNvramEnterProgWo : CNvramEnter {
	public CNvramEnterProgWo(int offset) :
		base("Enter Program Area (Write)", 0x02, offset) {

		Support[DEVICE.ENTROPIC] = 0x00000009;
		Support[DEVICE.BROADCOM] = 0x000A0000;
	}

	//==== UTIL ===============================================================

	public static new CNvramEnterProgWo probe(byte[] data) {

		CNvramEnterProgWo cmd = new CNvramEnterProgWo(0);

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}

internal class CNvramEnterProgRo : CNvramEnter {
	public CNvramEnterProgRo(int offset) :
		base("Enter Program Area (Read)", 0x03, offset) {

		// Unlike modes 0x00 to 0x02, this read mode sets a support value for a single device kind.
		Support[DEVICE.BROADCOM] = 0x000F0000;
	}

	//==== UTIL ===============================================================

	public static new CNvramEnterProgRo probe(byte[] data) {

		CNvramEnterProgRo cmd = new CNvramEnterProgRo(0);

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}

internal class CNvramEnterPersoWoRle : CNvramEnter {
	public CNvramEnterPersoWoRle(int offset) :
		base("Enter Personalisation Area (Write RLE)", 0x04, offset) {

		// Mode 0x04 likewise sets support for a single device kind.
		Support[DEVICE.ENTROPIC] = 0x00000009;
	}

	//==== UTIL ===============================================================

	public static new CNvramEnterPersoWoRle probe(byte[] data) {

		CNvramEnterPersoWoRle cmd = new CNvramEnterPersoWoRle(0);

		if (!cmd.compare(data, 2))
			return null;

		cmd.apply(data);

		return cmd;
	}
}
