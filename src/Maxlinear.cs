//   MAXLINEAR MX68x Boot Configuration View
public class CDbLornerex
{
	/// <summary>
	/// The image is SIZE / 4 = 112 words; the accessors use word 0 (version), 1-3 (name), 4-6 (LO
	/// pairs), 7 (boot flags), 8 (ports), 9-13 (CSS words and AGC), 16-47 (UBx), 48-79 (align) and
	/// 80-111 (freqx).
	/// </summary>
	public static int SIZE = 448;	//   Size of boot configuration (bytes)
	/// <summary>
	/// Each table holds UB_MAX entries, and each CSS word holds one bit per entry, so valid indexes
	/// are 0 to 31.
	/// </summary>
	public static int UB_MAX = 32;	//   Maximum port

	/// <summary>
	/// Starts from an all-zero image and overwrites only the fields that pd supplies; a null name,
	/// null port or zero outputPort leaves that field zero.
	/// </summary>
	public CDbLornerex(ProbeData pd)
	{
		sbyte[] b = null;
		int i;
		m_db = new int[SIZE / 4];		//  Create the image memory block.
		if (pd.name != null)
		{
			b = new sbyte[pd.name.Length];
			for (i = 0; i < b.Length; i++)
			{
				// The cast keeps only the low 8 bits of each char.
				b[i] = (sbyte)pd.name[i];
			}
			// The odu_name setter zero-fills any unused bytes and ignores anything past 12.
			odu_name = b;
		}
		if (pd.port != null)
		{
			m_db[8] = CSerialize.serialize(pd.port)[0];
		}
		if (pd.outputPort != 0)
		{
			// The setter keeps only the low 4 bits, so 0x13 is stored as 3.
			odu_boot_output_mask = pd.outputPort;
		}
	}

	/// <summary>
	/// If neither file reader yields exactly SIZE bytes, m_db stays null and isValid() returns
	/// false.
	/// </summary>
	public CDbLornerex(string filename)
	{
		m_db = null;
		IFile file = null;

		file = probe(filename);
		if (file == null)
		{
		}
		else
		{
			// load() rejects any buffer whose length is not SIZE, which again leaves m_db null.
			load(file.read());
			file.close();
		}
	}

	/// <summary>
	/// A null or wrongly sized buffer leaves m_db null, so callers should check isValid().
	/// </summary>
	public CDbLornerex(byte[] cfg)
	{
		load(cfg);
	}

	public CDbLornerex()
	{
		m_db = new int[SIZE / 4];		//  Create the image memory block.
	}

	/// <summary>
	/// Only the file and byte-array constructors can leave the image unallocated; every other
	/// accessor indexes m_db and needs it to be non-null.
	/// </summary>
	public bool isValid()
	{
		return (m_db != null);
	}

	/*   odu_ver[4] is an 8-bit field; just like ints in x86, the MSB sits in the rightmost address.   */
	public int get_odu_ver(int index)
	{
		// Index 0 takes the top byte, so word 0 = 0x01020304 yields 1, 2, 3, 4 for indexes 0 to 3.
		return (m_db[0] >> ((3 - index) * 8)) & 0xFF;
	}

	public sbyte[] odu_name
	{
		get
		{
			//   Retrieve the contents of odu_name[].
			int i;
			sbyte[] ret;

			ret = new sbyte[12];
			for (i = 0; i < 3; i++)
			{
				// Bytes come out low byte first within each of words 1 to 3, so the name occupies
				// 12 bytes with no terminator added.
				ret[i * 4 + 0] = (sbyte)m_db[i + 1];
				ret[i * 4 + 1] = (sbyte)(m_db[i + 1] >> 8);
				ret[i * 4 + 2] = (sbyte)(m_db[i + 1] >> 16);
				ret[i * 4 + 3] = (sbyte)(m_db[i + 1] >> 24);
			}
			return ret;
		}
		set
		{
			//   Set a member of odu_name[].
			int index;
			int j;
			int byt;

			for (index = 0; index < 3; index++)
			{
				m_db[index + 1] = 0;
				for (j = 0; j < 4; j++)
				{
					// Casting to byte before shifting stops a negative sbyte from sign-extending
					// into the other three bytes of the word.
					byt = (index * 4 + j < value.Length) ? (byte)value[index * 4 + j] << (j * 8) : 0;
					m_db[index + 1] = (m_db[index + 1] | byt);
				}
			}
		}
	}

	/// <summary>
	/// Word 4 holds the low-band value in its low 16 bits and the high-band value in its high 16
	/// bits; any other band yields 0.
	/// </summary>
	public int get_odu_stblo(BAND band)
	{
		//   Return the STB output frequency.
		int ret = 0;

		switch (band)
		{
			case BAND.LOW:
				ret = _get_lo_low(m_db[4]);
				break;

			case BAND.HIGH:
				ret = _get_lo_high(m_db[4]);
				break;
		}
		return ret;
	}

	public void set_odu_stblo(BAND band, int value)
	{
		// Both halves are read first so that rewriting one band keeps the other unchanged, for
		// example high 10600 and low 9750 repack as (10600 << 16) | 9750.
		int high = _get_lo_high(m_db[4]);	//   Low/High LO frequencies. 
		int low = _get_lo_low(m_db[4]);

		switch (band)
		{
			case BAND.LOW:

				//   set odu_stblo_low
				low = value;
				break;

			case BAND.HIGH:

				//   set odu_stblo_high
				high = value;
				break;

		}

		m_db[4] = _set_lo(high, low);	//   recalc odu_stblo.
	}


	public int get_odu_inlo(BAND band, POSITION pos)
	{
		//   Return the input LO frequency.
		int ret = 0;
		// Position A uses word 5 and position B word 6, each split into low and high halves like
		// word 4.
		int pos_shift = (pos == POSITION.B) ? 1 : 0;

		switch (band)
		{
			case BAND.LOW:
				ret = _get_lo_low(m_db[pos_shift + 5]);
				break;

			case BAND.HIGH:
				ret = _get_lo_high(m_db[pos_shift + 5]);
				break;
		}
		return ret;
	}

	public void set_odu_inlo(BAND band, POSITION pos, int value)
	{
		//   Set the input LO frequency.
		int pos_shift = (pos == POSITION.B) ? 1 : 0;		//   Position A or B.

		int high = _get_lo_high(m_db[pos_shift + 5]);	//   Low/High LO frequencies. 
		int low = _get_lo_low(m_db[pos_shift + 5]);

		switch (band)
		{
			case BAND.LOW:

				//     set odu_inlo_low = value;
				low = value;
				break;

			case BAND.HIGH:

				//     set odu_inlo_high = value;
				high = value;
				break;

		}

		m_db[pos_shift + 5] = _set_lo(high, low);	//   recalc odu_inlo.
	}


	/// <summary>
	/// Word 7 packs every boot option: bits 0-3 are the single flags below, bits 4-7 the DiSEqC
	/// mask, bits 8-11 the output mask, bits 12-15 further flags, bits 16-20 the DAC attenuation
	/// and bits 21-22 the last two flags; each accessor touches only its own bits.
	/// </summary>
	public bool odu_boot_fixed_css
	{
		get
		{
			return ((m_db[7] & 0x1) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x1; else m_db[7] = m_db[7] & ~0x1;
		}
	}

	public bool odu_boot_persistent_css
	{
		get
		{
			return ((m_db[7] & 0x2) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x2; else m_db[7] = m_db[7] & ~0x2;
		}
	}

	public bool odu_boot_ignore_494_607
	{
		get
		{
			return ((m_db[7] & 0x4) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x4; else m_db[7] = m_db[7] & ~0x4;
		}
	}

	public bool odu_boot_legacy_mode
	{
		get
		{
			return ((m_db[7] & 0x8) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x8; else m_db[7] = m_db[7] & ~0x8;
		}
	}

	public int odu_boot_diseqc_mask
	{
		get
		{
			// Four bits, giving a range of 0 to 15.
			int ret = (int)((m_db[7] & 0xf0) >> 4);
			return ret;
		}
		set
		{
			m_db[7] = (m_db[7] & ~0xf0) | ((value << 4) & 0xf0);
		}
	}

	public int odu_boot_output_mask
	{
		get
		{
			int ret = (int)((m_db[7] & 0xf00) >> 8);
			return ret;
		}
		set
		{
			m_db[7] = (m_db[7] & ~0xf00) | ((value << 8) & 0xf00);
		}
	}

	public bool odu_boot_hsamp_input
	{
		get
		{
			return ((m_db[7] & 0x1000) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x1000; else m_db[7] = m_db[7] & ~0x1000;
		}
	}

	public bool odu_boot_hsamp_output
	{
		get
		{
			return ((m_db[7] & 0x2000) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x2000; else m_db[7] = m_db[7] & ~0x2000;
		}
	}

	public bool odu_boot_agc_freeze_universal
	{
		get
		{
			return ((m_db[7] & 0x4000) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x4000; else m_db[7] = m_db[7] & ~0x4000;
		}
	}

	public bool odu_boot_agc_freeze_css
	{
		get
		{
			return ((m_db[7] & 0x8000) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x8000; else m_db[7] = m_db[7] & ~0x8000;
		}
	}

	public int odu_boot_dac_atten
	{
		get
		{
			// Five bits, giving a range of 0 to 31; the setter drops any higher bits of value.
			int ret = (int)((m_db[7] & 0x1f0000) >> 16);
			return ret;
		}
		set
		{
			m_db[7] = (m_db[7] & ~0x1f0000) | ((value << 16) & 0x1f0000);
		}
	}

	public bool odu_boot_bs_not_cs
	{
		get
		{
			return ((m_db[7] & 0x200000) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x200000; else m_db[7] = m_db[7] & ~0x200000;
		}
	}

	public bool odu_boot_sat_cd
	{
		get
		{
			return ((m_db[7] & 0x400000) != 0);
		}
		set
		{
			if (value) m_db[7] = m_db[7] | 0x400000; else m_db[7] = m_db[7] & ~0x400000;
		}
	}

	public int get_odu_ports(int index)
	{
		// Word 8 holds eight 4-bit entries, with index n at bits 4n to 4n+3, so index must be 0 to
		// 7.
		return (m_db[8] >> (index << 2)) & 0xF;
	}
	public void set_odu_ports(int index, int value)
	{
		m_db[8] = m_db[8] & ~(0xF << (index << 2));
		m_db[8] = m_db[8] | ((value & 0xF) << (index << 2));
	}

	public bool get_odu_css_default(int index)
	{
		// Bit index of word 9 is the flag for that entry; C# uses only the low 5 bits of the shift
		// count, so index 32 would address bit 0.
		return (_get_ub_on(m_db[9], index));
	}
	public int odu_css_default
	{
		get
		{
			return m_db[9];
		}
	}
	public void set_odu_css_default(int index, bool value)
	{
		m_db[9] = _set_ub_on(m_db[9], index, value);
	}

	public bool get_odu_css_50494(int index)
	{
		return (_get_ub_on(m_db[10], index));
	}
	public int odu_css_50494
	{
		get
		{
			return m_db[10];
		}
	}
	public void set_odu_css_50494(int index, bool value)
	{
		m_db[10] = _set_ub_on(m_db[10], index, value);
	}

	public bool get_odu_css_50607(int index)
	{
		return (_get_ub_on(m_db[11], index));
	}
	public int odu_css_50607
	{
		get
		{
			return m_db[11];
		}
	}
	public void set_odu_css_50607(int index, bool value)
	{
		m_db[11] = _set_ub_on(m_db[11], index, value);
	}

	//   CSS mask
	public bool get_odu_css_mask(int index)
	{
		return (_get_ub_on(m_db[13], index));
	}
	public int odu_css_mask
	{
		set
		{
			m_db[13] = value;
		}
		get
		{
			return m_db[13];
		}
	}
	public void set_odu_css_mask(int index, bool value)
	{
		m_db[13] = _set_ub_on(m_db[13], index, value);
	}

	//   AGC
	public int odu_agc
	{
		get
		{
			return m_db[12];
		}
	}

	//   UBx
	public int get_odu_ubx(int index)
	{
		// Each UBx word packs the GPIO pin in bits 24-31, the group in bits 20-23, the bandwidth
		// in bits 14-19 and the frequency in bits 0-13.
		return m_db[(index + 16)];
	}
	public void set_odu_ubx(int index, int value)
	{
		m_db[(index + 16)] = value;
	}

	/// <summary>
	/// These mask constants match the pin and group fields that the accessors below read and write.
	/// </summary>
	public int odu_ubx_pin_mask
	{
		get
		{
			return unchecked((int)0xff000000);
		}
	}

	public int odu_ubx_group_mask
	{
		get
		{
			return 0x00f00000;
		}
	}

	public int get_odu_ubx_pin(int index)
	{
		/*   GPIO pin  */
		return (int)((m_db[(index + 16)] >> 24) & 0xff);
	}
	public void set_odu_ubx_pin(int index, int pin)
	{
		/*   GPIO pin  */
		m_db[(index + 16)] = (m_db[index + 16] & 0x00ffffff) | (pin << 24);
	}

	public int get_odu_ubx_group(int index)
	{
		/*   GPIO group  */
		return (int)((m_db[(index + 16)] >> 20) & 0xf);
	}
	public void set_odu_ubx_group(int index, int group)
	{
		/*   GPIO group  */
		m_db[(index + 16)] = m_db[(index + 16)] & unchecked((int)0xff0fffff);
		m_db[(index + 16)] = m_db[(index + 16)] | ((group & 0xf) << 20);
	}

	public int get_odu_ubx_bandwidth(int index)
	{
		return _get_odu_bandwidth(m_db[(index + 16)]);
	}
	public void set_odu_ubx_bandwidth(int index, int value)
	{
		m_db[(index + 16)] = _set_odu_bandwidth(m_db[(index + 16)], value);
	}

	public int get_odu_ubx_freq(int index)
	{
		return _get_odu_freq(m_db[(index + 16)]);
	}
	public void set_odu_ubx_freq(int index, int value)
	{
		m_db[(index + 16)] = _set_odu_freq(m_db[(index + 16)], value);
	}

	//   Align
	public int get_odu_align(int index)
	{
		// Align words share the bandwidth and frequency layout of UBx words, but bits 20-31 hold
		// the AGC flag and an 11-bit AGC value instead of group and pin.
		return m_db[(index + 48)];
	}
	public void set_odu_align(int index, int value)
	{
		m_db[(index + 48)] = value;
	}

	public int get_odu_align_agc_value(int index)
	{
		return (int)((m_db[(index + 48)] >> 21) & 0x7ff);
	}

	public bool get_odu_align_agc_variable(int index)
	{
		return ((m_db[(index + 48)] & (0x00100000)) != 0);
	}
	public void set_odu_align_agc_variable(int index, bool value)
	{
		if (value) m_db[(index + 48)] = m_db[(index + 48)] | (0x00100000); else m_db[(index + 48)] = m_db[(index + 48)] & (~(0x00100000));
	}

	public int get_odu_align_bandwidth(int index)
	{
		return _get_odu_bandwidth(m_db[(index + 48)]);
	}
	public void set_odu_align_bandwidth(int index, int value)
	{
		m_db[(index + 48)] = _set_odu_bandwidth(m_db[(index + 48)], value);
	}

	public int get_odu_align_freq(int index)
	{
		return _get_odu_freq(m_db[(index + 48)]);
	}
	public void set_odu_align_freq(int index, int value)
	{
		m_db[(index + 48)] = _set_odu_freq(m_db[(index + 48)], value);
	}

	//   Freqx
	public int get_odu_freqx(int index)
	{
		// Freqx words keep the frequency in bits 0-13 and add a band bit (16), polarity bit (17)
		// and position bit (18).
		return m_db[(index + 80)];
	}
	public void set_odu_freqx(int index, int value)
	{
		m_db[(index + 80)] = value;
	}

	public POSITION get_odu_freqx_pos(int index)
	{
		/*   Port A or B.  */
		return ((m_db[index + 80] & 0x00040000) != 0) ? POSITION.B : POSITION.A;
	}
	public void set_odu_freqx_pos(int index, POSITION pos)
	{
		/*   Port A or B.  */
		if (pos == POSITION.B) m_db[index + 80] = m_db[index + 80] | 0x00040000; else m_db[index + 80] = m_db[index + 80] & (~0x00040000);
	}

	public POLARIZATION get_odu_freqx_polarity(int index)
	{
		/*   Voltage.  */
		return ((m_db[index + 80] & 0x00020000) != 0) ? POLARIZATION.HORIZONTAL : POLARIZATION.VERTICAL;
	}
	public void set_odu_freqx_polarity(int index, POLARIZATION polarity)
	{
		/*   Voltage.  */
		if (polarity == POLARIZATION.HORIZONTAL) m_db[index + 80] = m_db[index + 80] | 0x00020000; else m_db[index + 80] = m_db[index + 80] & (~0x00020000);
	}

	public BAND get_odu_freqx_band(int index)
	{
		return ((m_db[index + 80] & 0x00010000) != 0) ? BAND.HIGH : BAND.LOW;
	}
	public void set_odu_freqx_band(int index, BAND band)
	{
		if (band == BAND.HIGH) m_db[index + 80] = m_db[index + 80] | 0x00010000; else m_db[index + 80] = m_db[index + 80] & (~0x00010000);
	}

	//  Frequency value.
	[System.Runtime.CompilerServices.IndexerName("odu_freqx_transponder")]
	public int this[int index]
	{
		get
		{
			// The stored value is relative to the input LO selected by this entry's own band and
			// position bits.
			return _get_odu_freq(m_db[(index + 80)]) + get_odu_inlo(get_odu_freqx_band(index), get_odu_freqx_pos(index));
		}
		set
		{
			// The band is chosen before the LO is subtracted because it selects which LO applies;
			// for example 11000 becomes LOW, and with a position A low LO of 9750 it stores 1250,
			// which reads back as 1250 + 9750 = 11000.
			BAND b = (value < 11700) ? BAND.LOW : BAND.HIGH;
			set_odu_freqx_band(index, b);	//  Set the implied band.
			value -= get_odu_inlo(get_odu_freqx_band(index), get_odu_freqx_pos(index));
			// The position bit is not changed here, so it should be set before the transponder
			// value is assigned.
			m_db[index + 80] = _set_odu_freq(m_db[index + 80], value);
		}
	}

	/// <summary>
	/// Takes a separate copy, so later edits to m_db do not alter the saved image.
	/// </summary>
	public void backup()
	{
		m_backup = new int[m_db.Length];
		for (int i = 0; i < m_db.Length; i++)
			m_backup[i] = m_db[i];
	}

	/// <summary>
	/// Needs a prior backup(), because m_backup is only allocated there; restore() copies again, so
	/// the backup can be reused.
	/// </summary>
	public void restore()
	{
		m_db = new int[m_backup.Length];
		for (int i = 0; i < m_backup.Length; i++)
			m_db[i] = m_backup[i];
	}

	public byte[] serialize()
	{
		return CSerialize.serialize(m_db);
	}

	public void print()
	{
		int i, x;

		System.Console.WriteLine("odu_ver        {0}.{1}.{2}.{3}", get_odu_ver(0), get_odu_ver(1), get_odu_ver(2), get_odu_ver(3));
		System.Console.Write("odu_name       ");
		{
			sbyte[] b;

			b = odu_name;
			for (i = 0; i < b.Length; i++)
				System.Console.Write("{0}", (char)b[i]);
		}
		System.Console.WriteLine();


		System.Console.WriteLine("odu_stblo      {0},{1}", get_odu_stblo(BAND.LOW), get_odu_stblo(BAND.HIGH));
		System.Console.WriteLine("odu_inlo       {0},{1}", get_odu_inlo(BAND.LOW, POSITION.A), get_odu_inlo(BAND.HIGH, POSITION.A));
		System.Console.WriteLine("               {0},{1}", get_odu_inlo(BAND.LOW, POSITION.B), get_odu_inlo(BAND.HIGH, POSITION.B));

		System.Console.WriteLine("odu_boot       ");
		System.Console.WriteLine("    odu_boot_fixed_css           = {0}", odu_boot_fixed_css);
		System.Console.WriteLine("    odu_boot_persistent_css      = {0}", odu_boot_persistent_css);
		System.Console.WriteLine("    odu_boot_ignore_494_607      = {0}", odu_boot_ignore_494_607);
		System.Console.WriteLine("    odu_boot_legacy_mode         = {0}", odu_boot_legacy_mode);
		System.Console.WriteLine("    odu_boot_diseqc_mask         = {0}", odu_boot_diseqc_mask);
		System.Console.WriteLine("    odu_boot_output_mask         = {0}", odu_boot_output_mask);
		System.Console.WriteLine("    odu_boot_hsamp_input         = {0}", odu_boot_hsamp_input);
		System.Console.WriteLine("    odu_boot_hsamp_output        = {0}", odu_boot_hsamp_output);
		System.Console.WriteLine("    odu_boot_agc_freeze_universal= {0}", odu_boot_agc_freeze_universal);
		System.Console.WriteLine("    odu_boot_agc_freeze_css      = {0}", odu_boot_agc_freeze_css);
		System.Console.WriteLine("    odu_boot_dac_atten           = {0}", odu_boot_dac_atten);
		System.Console.WriteLine("    odu_boot_bs_not_cs           = {0}", odu_boot_bs_not_cs);
		System.Console.Write("odu_ports      {{{0}", get_odu_ports(0));
		for (i = 1; i < 8; i++)
			System.Console.Write(",{0}", get_odu_ports(i));
		System.Console.WriteLine("}");
		{
			int odu_css_default = this.odu_css_default;

			System.Console.WriteLine("odu_css_default{0}", odu_css_default.ToString("X8"));
		}
		{
			int odu_css_50494 = this.odu_css_50494;

			System.Console.WriteLine("odu_css_50494  {0}", odu_css_50494.ToString("X8"));
		}
		{
			int odu_css_50607 = this.odu_css_50607;

			System.Console.WriteLine("odu_css_50607  {0}", odu_css_50607.ToString("X8"));
		}
		System.Console.WriteLine("odu_agc        {0}", odu_agc);
		{
			int odu_css_mask = this.odu_css_mask;

			System.Console.WriteLine("odu_css_mask   {0}", odu_css_mask.ToString("X8"));
		}

		System.Console.WriteLine("odu_reserved   ");

		{
			int get_odu_ubx = this.get_odu_ubx(0);

			System.Console.WriteLine("odu_ubx        {0}", get_odu_ubx.ToString("X8"));
		}
		// Entry 0 is printed beside the label and entries 1 to 31 on their own indented lines,
		// with the same pattern for align and freqx.
		for (i = 1; i < UB_MAX; i++)
		{
			x = get_odu_ubx(i);
			System.Console.WriteLine("               {0}", x.ToString("X8"));
		}

		{
			int get_odu_align = this.get_odu_align(0);

			System.Console.WriteLine("odu_align      {0}", get_odu_align.ToString("X8"));
		}
		for (i = 1; i < UB_MAX; i++)
		{
			int get_odu_align = this.get_odu_align(i);

			System.Console.WriteLine("               {0}", get_odu_align.ToString("X8"));
		}

		{
			int get_odu_freqx = this.get_odu_freqx(0);

			System.Console.WriteLine("odu_freqx      {0}", get_odu_freqx.ToString("X8"));
		}
		for (i = 1; i < UB_MAX; i++)
		{
			int get_odu_freqx = this.get_odu_freqx(i);

			System.Console.WriteLine("               {0}", get_odu_freqx.ToString("X8"));
		}
	}

	/// <summary>
	/// Tries the binary reader first and then the configuration-dump reader, accepting the first
	/// whose length is exactly SIZE and closing each one it rejects.
	/// </summary>
	static private IFile probe(string file)
	{
		/*	  PROBE  */
		IFile int_file = null;

		int_file = null;
		/*   The binary version of the database.   */
		int_file = new CBinaryFile(file);
		if (int_file.Length == SIZE)
			return int_file;
		int_file.close();
		/*   The configuration dump.  */
		int_file = new CConfigFile(file);
		if (int_file.Length == SIZE)
			return int_file;
		int_file.close();
		return null;
	}

	private int _get_lo_low(int value)
	{
		return value & 0xffff;
	}

	private int _get_lo_high(int value)
	{
		return (int)((value >> 16) & 0xffff);
	}

	private int _set_lo(int high, int low)
	{
		high = high & 0xffff;
		low = low & 0xffff;

		return (high << 16) | low;
	}

	//  CSS handling.
	private bool _get_ub_on(int value, int ub)
	{
		return ((value & (1 << ub)) != 0);
	}
	private int _set_ub_on(int value, int ub, bool on)
	{
		// Bit ub is set or cleared and every other bit is kept; for ub = 31 the result turns
		// negative because that is the sign bit.
		return ((on) ? value | (int)(1 << ub) : (int)(value & ~(1 << ub)));
	}

	private int _get_odu_freq(int value)
	{
		// Fourteen bits in eighths above 300 cover 300 to 300 + 16383 / 8 = 2347, with integer
		// division dropping the fraction.
		return (int)((value & 0x3fff) / 8 + 300);	//   Starting at 300MHz.
	}

	private int _set_odu_freq(int value, int freq)
	{
		value = value & unchecked((int)0xffffc000);
		/*  Clear low 14 bits.  */
		if (freq >= 300) value = value | (int)((freq - 300) * 8);
		return value;
	}

	private int _get_odu_bandwidth(int value)
	{
		// Six bits give a range of 1 to 64.
		return (int)(((value & 0xfc000) >> 14) + 1);	//   0 maps to 1MHz;  hence the increment.
	}

	private int _set_odu_bandwidth(int value, int bandwidth)
	{
		value = value & unchecked((int)0xfff03fff);
		// bandwidth - 1 is not masked, so values outside 1 to 64 reach bits beyond 14-19.
		return (value | ((bandwidth - 1) << 14));
	}

	/// <summary>
	/// Returns 0 on success; on -1 the existing m_db is left untouched.
	/// </summary>
	int load(byte[] cfg)
	{
		if (cfg == null || cfg.Length != SIZE)
			return -1;

		m_db = CSerialize.serialize(cfg);
		return 0;
	}


	private int[] m_db;
	private int[] m_backup;

}






/// <summary>
/// A device description whose base receives the MAXLINEAR device type along with the caller's item,
/// family and name.
/// </summary>
public class Maxlinear : DevIni
{
	public Maxlinear(int item, FAMILY family, string name) : base(DEVICE.MAXLINEAR, item, family, name, 24)
	{
		// Power is set after the base constructor has run, so this value overrides anything the
		// base sets.
		Power = true;
	}
}
