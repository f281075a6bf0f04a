/*
 * Presents a CDbMaxlinear configuration record through the CDevice interface for up to 24 user
 * bands. Each band has an output frequency, power, bandwidth, PIN, protocol flags and a fixed-grid
 * input transponder, and an enable flag that m_group holds outside the record. Index-based getters
 * return defaults for indexes 24 and up, and setters ignore them; most setters also drop
 * out-of-range values without error. Input routing is stored as the physical port value from an
 * 8-entry bank mapping, and position, polarization and band are decoded from the index of the bank
 * it matches. Records load from bytes or a file, and serialize and generate both run prepare
 * between m_db.backup and m_db.restore.
 */
using System.IO;

public class CDeviceMaxlinear : CDevice
{
	private CDbMaxlinear m_db;
	/// <summary>
	/// Enable flag per user band. A false entry makes prepare zero that band's grid fields on
	/// export, and load rebuilds the flags from the record.
	/// </summary>
	private bool[] m_group;
    public CDeviceMaxlinear(DevIni ini) : base(ini)
    {
		// Every band starts enabled.
		m_group = new bool[24];
		for (int i = 0; i < m_group.Length; i++)
			m_group[i] = true;

        m_db = new CDbMaxlinear();

		// Must come after m_db is created, because setMode writes Configuration_Mode into it;
		// Unicable without legacy gives mode 1.
		setMode(CDevice.MODE.Unicable, false);

		m_db.Configuration_Version = 0x01000000;

		m_db.set_STB_LO_Freq(BAND.LOW, get_STB_LO(BAND.LOW));
		m_db.set_STB_LO_Freq(BAND.HIGH, get_STB_LO(BAND.HIGH));
		m_db.set_LNB_LO_Freq(BAND.LOW, get_LNB_LO(BAND.LOW));
		m_db.set_LNB_LO_Freq(BAND.HIGH, get_LNB_LO(BAND.HIGH));

		m_db.GRID_UB_SpectralInv = 0;

		// Copies the device's 8 bank mappings into the record; load later rejects any record whose
		// mappings differ from these.
		for (int i = 0; i < 8; i++)
			m_db[i] = get_Mapping(i);

		m_db.AlignmentMode_AGC_Status = 1;
		m_db.AlignmentMode_FixedAGC_Value = 0;

		m_db.Legacy_OutputPower_dBm = -25;

		m_db.gpadcThreshold_High = 800;
		m_db.gpadcThreshold_Low  = 750;

		m_db.Customized_Settings_1 = 5;
		m_db.ConfigNB_EN50494 = 19;

        // UB numbers run from 1 upward; fixParam then replaces any out-of-range frequency, power,
        // bandwidth, protocol or transponder with a default.
        for (int ubuf = 0; ubuf < UserBandCount; ubuf++)
		{
			m_db.set_GRID_UB_Number(ubuf, ubuf+1);
            fixParam(ubuf);
		}
    }
	public override bool RS232 { get => m_db.Customized_Settings_RS232; set => m_db.Customized_Settings_RS232 = value; }

	public override int setMode(CDevice.MODE mode, bool legacy)
	{
		base.setMode(mode, legacy);
		if (mode == MODE.Static)
			m_db.Configuration_Mode = 4;
		else if (mode == MODE.Unicable)
			m_db.Configuration_Mode = (legacy) ? 3 : 1;
		else
			return -1;

		return 0;
	}
	public override bool get_EN50494(int index)
	{
        return (index >= 24) ? false : m_db.get_GRID_UB_Proto_50494(index);
	}
	public override void set_EN50494(int index, bool value)
	{
        if (index < 24)
			m_db.set_GRID_UB_Proto_50494(index, value);
	}
	public override bool get_EN50607(int index)
	{
        return (index >= 24) ? false : m_db.get_GRID_UB_Proto_50607(index);
	}
	public override void set_EN50607(int index, bool value)
	{
		if (index < 24)
			m_db.set_GRID_UB_Proto_50607(index, value);
	}
	public override int get_Group(int index)
	{
        // Enabled bands report DiseqcMask, while disabled bands and indexes 24 and up report 0;
        // set_Group treats any nonzero value as enabled.
        return (index >= 24) ? 0 : (m_group[index]) ? DiseqcMask : 0;
	}
	public override void set_Group(int index, int value)
	{
		if (index < 24)
			m_group[index] = (value != 0) ? true : false;
	}
	public override int get_Power(int index)
	{
        return (index >= 24) ? 0 : m_db.get_GRID_UB_Power_dBm(index);
	}
	/// <summary>
	/// Legacy output power, one value shared by all bands, separate from the per-band values behind
	/// get_Power and set_Power.
	/// </summary>
	public override int Power { get => m_db.Legacy_OutputPower_dBm; set => m_db.Legacy_OutputPower_dBm = value; }
	public override void set_Power(int index, int value)
	{
        if (index < 24)
		{
			// Values outside -35 to -20 dBm are dropped without error, so the previous power
			// stays.
			if (value >= -35 && value <= -20)
				m_db.set_GRID_UB_Power_dBm(index, value);
		}
	}
	public override int get_Frequency(int index)
	{
        return (index >= 24) ? 0 : m_db.get_GRID_UB_Freq(index);
	}
	public override void set_Frequency(int index, int value)
	{
		if (index < 24)
			m_db.set_GRID_UB_Freq(index, value);
	}
	public override int get_Bandwidth(int index)
	{
        // Out-of-range indexes report 36, the same value fixParam uses as the default bandwidth.
        return (index >= 24) ? 36 : m_db.get_GRID_UB_BW(index);
	}
	public override int Bandwidth
	{
		// Reports band 0's bandwidth. The setter writes every user band, but only for values from
		// 24 to 60.
		get => get_Bandwidth(0);
		set
		{
			if (value >= 24 && value <= 60)
				for (int ubuf = 0; ubuf < UserBandCount; ubuf++)
					set_Bandwidth(ubuf, value);
		}
	}
	public override void set_Bandwidth(int index, int value)
	{
		if (index < 24)
		{
			if (value >= 24 && value <= 60)
				m_db.set_GRID_UB_BW(index, value);
		}
	}
	public override int get_Pin(int index)
	{
        return (index >= 24) ? 0 : m_db.get_GRID_UB_PIN(index);
	}
	public override void set_Pin(int index, int value)
	{
        if (index < 24)
			m_db.set_GRID_UB_PIN(index, value);
	}
	public override int get_Transponder(int index)
	{
        // The record keeps the fixed-grid input as an offset below the LNB LO, so the transponder
        // is that offset plus the LO of the band decoded from the band's port.
        return (index >= 24) ? 0 : (m_db.get_FixedGrid_Input_Freq(index) + m_db.get_LNB_LO_Freq(this[index]));
	}
	public override void set_Transponder(int index, int value)
	{
		if (index < 24)
		{
			// Values from 11700 up count as high band. For example, 11000 is stored as 11000 minus
			// the low-band LNB LO, and 12000 as 12000 minus the high-band LO. The port is then
			// rebuilt from the current position and polarization with the new band, so crossing
			// 11700 moves the band to the matching bank.
			BAND band = (value >= 11700) ? BAND.HIGH : BAND.LOW;
			m_db.set_FixedGrid_Input_Freq(index, value - m_db.get_LNB_LO_Freq(band));
			set_Port(index, getInputPort(get_Position(index), get_Polarization(index), band));
		}
	}
	public override POSITION get_Position(int index)
	{
		// The bank index found by get_Port encodes position in bit 2 (banks 4 to 7 are B),
		// polarization in bit 1 and band in bit 0; bank 6, for example, is B, horizontal, low.
		// When no bank matches, the base class answers.
		int port = get_Port(index);

		if (port < 0) return base.get_Position(index);

		return ((port & 4) != 0) ? POSITION.B : POSITION.A;
	}
	public override void set_Position(int index, POSITION value)
	{
        if (index < 24)
            set_Port(index, getInputPort(value, get_Polarization(index), this[index]));
    }
	public override POLARIZATION get_Polarization(int index)
	{
		int port = get_Port(index);

		if (port < 0) return base.get_Polarization(index);

		return ((port & 2) != 0) ? POLARIZATION.HORIZONTAL : POLARIZATION.VERTICAL;
	}
	public override void set_Polarization(int index, POLARIZATION value)
	{
		// This has no index check of its own; for indexes 24 and up, set_Port writes nothing.
		set_Port(index, getInputPort(get_Position(index), value, this[index]));
	}

	public override string get_Error(int index)
	{
		// A band past the eighth (index 8 or more) with EN50494 enabled is reported as an error
		// before the base checks run.
		if (index > 7)
			if (get_EN50494(index)) return ("Standard EN50494 can be used for UB[1-8] only");

		return base.get_Error(index);
	}

	public override bool probe(ProbeData pd)
	{
		// Claims a probed device only when no nickname, output port or port was reported.
		if (pd.nickname != null || pd.outputPort != 0 || pd.port != null) return false;
		return true;
	}

	private int load(CDbMaxlinear db)
	{
        // A record is accepted only if isValid passes and all 8 bank mappings equal the device's;
        // on failure the method returns -1 before m_group or m_db change.
        if (!db.isValid()) return -1;

		bool bandSwitching;
		CDevice.MODE mode;
		int ubuf;

		for (ubuf = 0; ubuf < 8; ubuf++)
			if (get_Mapping(ubuf) != db[ubuf]) return -1;

		// Rebuilds the enable flags. prepare zeroes the UB number and input frequency of disabled
		// bands, so a band with both at zero reads back as disabled.
		for (ubuf = 0; ubuf < UserBandCount; ubuf++)
			m_group[ubuf] = (db.get_GRID_UB_Number(ubuf) != 0 || db.get_FixedGrid_Input_Freq(ubuf) != 0) ? true : false;

		m_db = db;

		// Bit 1 of Configuration_Mode selects legacy band switching, and only the value 4 means
		// Static. Mode 2 therefore loads as Unicable with legacy, and setMode rewrites it to 3;
		// modes 1, 3 and 4 come back unchanged.
		bandSwitching = ((m_db.Configuration_Mode & 2) != 0) ? true : false;
		mode = (m_db.Configuration_Mode == 4) ? CDevice.MODE.Static : CDevice.MODE.Unicable;
		setMode(mode, bandSwitching);

        // Loaded records also get defaults for any out-of-range per-band values.
        for (ubuf = 0; ubuf < UserBandCount; ubuf++)
		    fixParam(ubuf);

		Loaded = true;
        return 0;
	}
	public override int load(byte[] cfg)
	{
		return load(new CDbMaxlinear(cfg));
	}
	public override int load(string file)
	{
		return load(new CDbMaxlinear(file));
	}

	public override byte[] serialize(CDevice.WORKAROUND wa)
	{
		byte[] buff = null;
		// prepare overwrites fields in m_db, so the bytes are taken between backup and restore.
		m_db.backup();
		prepare();
		buff = m_db.serialize();
		m_db.restore();

		return buff;
	}

	protected override int generate(string filename)
	{
        StreamWriter sw = null;

        // Writes a human-readable key/value configuration with ';' comments, built from the same
        // prepared state that serialize uses.
        sw = new StreamWriter(filename);

        m_db.backup();

        prepare();

        
        int version = m_db.Configuration_Version;
        // X8 pads to eight hex digits, so the constructor's 0x01000000 is written as 0x01000000.
        sw.WriteLine($"Configuration_Version            0x{version.ToString("X8")} ; Version of the configuration parameters in hexadecimal");
        sw.WriteLine("Configuration_Mode                        {0}", m_db.Configuration_Mode);
        sw.WriteLine("             ; 1 : AlignmentMode with known transponder(s) -> EN50494/EN50607");
        sw.WriteLine("             ; 2 : Alignment Mode with Blind-Scan (single band based on volt/tone combination) -> legacy band switching -> EN50494/EN50607");
        sw.WriteLine("             ; 3 : Alignment Mode with Blind-Scan (incl. legacy band switching) -> EN50494/EN50607");
        sw.WriteLine("             ; 4 : Fixed Grid Static Output");
        sw.WriteLine("");
        // Frequencies are held in MHz and multiplied by 1000 for the kHz fields; 1210, for
        // example, is written as 1210000.
        sw.WriteLine("STB_LO_LowBandFreq                 {0,8} ; LO frequency(KHz) set for low band in the STB", (m_db.get_STB_LO_Freq(BAND.LOW) * 1000));
        sw.WriteLine("STB_LO_HighBandFreq                {0,8} ; LO frequency(KHz) set for High band in the STB", (m_db.get_STB_LO_Freq(BAND.HIGH) * 1000));
        sw.WriteLine("LNB_LO_LowBandFreq                 {0,8} ; LO frequency(KHz) set the low band in the LNB", (m_db.get_LNB_LO_Freq(BAND.LOW) * 1000));
        sw.WriteLine("LNB_LO_HighBandFreq                {0,8} ; LO frequency(KHz) set the High band in the LNB", (m_db.get_LNB_LO_Freq(BAND.HIGH) * 1000));
        sw.WriteLine("");
        sw.WriteLine("; Grid has to be in ascending order of frequency");
        // The doubled brace writes a literal '{', and {0,11} right-aligns each value in 11
        // characters. The remaining bands follow with leading commas, and the closing brace comes
        // with the trailing comment.
        sw.Write("GRID_UB_Freq_kHz                 {{{0,11}", (m_db.get_GRID_UB_Freq(0) * 1000));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", (m_db.get_GRID_UB_Freq(ubuf) * 1000));
        sw.WriteLine("}    ; channel centre frequency for 24 channel , 0 means non-configured channel");
        sw.Write("GRID_UB_Power_dBm                {{{0,11}", m_db.get_GRID_UB_Power_dBm(0));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_GRID_UB_Power_dBm(ubuf));
        sw.WriteLine("}    ; Output Power of each UB/channel in dBm (range -20 - -35 dBm)");
        sw.Write("GRID_UB_Proto                    {{{0,11}", m_db.get_GRID_UB_Proto(0));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_GRID_UB_Proto(ubuf));
        sw.WriteLine("}    ; 1 -> EN50494, 2 -> EN50607, 3 -> same UB for EN50494 & EN50607, 4 -> Fixed Grid");
        sw.Write("GRID_UB_Number                   {{{0,11}", m_db.get_GRID_UB_Number(0));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_GRID_UB_Number(ubuf));
        sw.WriteLine("}    ; UB number for each protocol frequency");
        sw.Write("GRID_UB_BW_kHz                   {{{0,11}", (m_db.get_GRID_UB_BW(0) * 1000));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", (m_db.get_GRID_UB_BW(ubuf) * 1000));
        sw.WriteLine("}    ; channel BW in KHz for all channel");
        sw.Write("GRID_UB_PIN                      {{{0,11}", m_db.get_GRID_UB_PIN(0));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_GRID_UB_PIN(ubuf));
        sw.WriteLine("}    ; PIN number of each channel");
        sw.WriteLine("");
        sw.WriteLine("; Fixed Input Grid specification (Configuration_Mode=4)");
        sw.Write("FixedGrid_Input_Port             {{{0,11}", m_db.get_FixedGrid_Input_Port(0));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_FixedGrid_Input_Port(ubuf));
        sw.WriteLine("}    ; RF input matching to the Centre Freq for fixed-grid mode, 0 means non-configured channel");
        sw.Write("FixedGrid_Input_Freq_kHz         {{{0,11}", (m_db.get_FixedGrid_Input_Freq(0) * 1000));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", (m_db.get_FixedGrid_Input_Freq(ubuf) * 1000));
        sw.WriteLine("}    ; input centre frequency for fixed-grid mode, 0 means non-configured channel");
        sw.WriteLine("");
        sw.WriteLine("GRID_UB_SpectralInv              {0} ; Spectral inversion of channel 0 -> no spectral inversion,  1 -> Spectrum inverted", m_db.GRID_UB_SpectralInv);
        sw.WriteLine("");
        sw.WriteLine("; Alignment Mode with known transponders settings (Configuration_Mode=1)");
        sw.Write("AlignmentMode_Input_Port         {{{0,11}", m_db.get_AlignmentMode_Input_Port(0));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_AlignmentMode_Input_Port(ubuf));
        sw.WriteLine("}    ; RF input matching to the Centre Freq for alignment mode, 0 means non-configured channel");
        sw.Write("AlignmentMode_Input_Freq_kHz     {{{0,11}", m_db.get_AlignmentMode_Input_Freq(0) * 1000);
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_AlignmentMode_Input_Freq(ubuf) * 1000);
        sw.WriteLine("}    ; input centre frequency for alignment mode, 0 means non-configured channel");
        sw.Write("AlignmentMode_UBs_CenterFreq_kHz {{{0,11}", (m_db.get_AlignmentMode_UBs_CenterFreq(0) * 1000));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", (m_db.get_AlignmentMode_UBs_CenterFreq(ubuf) * 1000));
        sw.WriteLine("}    ; centre frequency for channel to turn on alignment mode, 0 means non-configured channel");
        sw.Write("AlignmentMode_UBs_BW_kHz         {{{0,11}", m_db.get_AlignmentMode_UBs_BW(0));
        for (int ubuf = 1; ubuf < UserBandCount; ubuf++)
            sw.Write(",{0,11}", m_db.get_AlignmentMode_UBs_BW(ubuf));
        sw.WriteLine("}    ; channel BW in KHz for all channel");
        sw.WriteLine("");
        // Mappings are written in bank order 0 to 7, the order whose bits get_Position,
        // get_Polarization and the Band indexer decode.
        sw.Write("InputBank_PortMapping            {{ {0}", m_db[0]);
        for (int ubuf = 1; ubuf < 8; ubuf++)
            sw.Write(", {0}", m_db[ubuf]);
        sw.WriteLine("}    ; Bank-1(VL)  Bank-2(VH)  Bank-3(HL)  Bank-4(HH)  Bank-5(VL)  Bank-6(VH)  Bank-7(HL) Bank-8(HH)");
        sw.WriteLine("");
        sw.WriteLine("AlignmentMode_AGC_Status         {0} ; 1->Fixed AGC; 2->Free Running AGC", m_db.AlignmentMode_AGC_Status);
        sw.WriteLine("AlignmentMode_FixedAGC_Value     {0} ; in dB", m_db.AlignmentMode_FixedAGC_Value);
        sw.WriteLine("");
        sw.WriteLine("Legacy_OutputPower_dBm           {0} ; Signal output power in legacy mode (modes 2(Legacy only) & 3) (valid range: -20 - -35dBm)", m_db.Legacy_OutputPower_dBm);
        sw.WriteLine("");
        sw.WriteLine("gpadcThreshold_High              {0} ; threshold for gpadc high voltage detection", m_db.gpadcThreshold_High);
        sw.WriteLine("gpadcThreshold_Low               {0} ; threshold for gpadc low voltage detection", m_db.gpadcThreshold_Low);
        sw.WriteLine("");
        sw.WriteLine("Customized_Settings_1            {0}", m_db.Customized_Settings_1);
        sw.WriteLine("        ;bit-0 -> External Pull Up Enable/Disable");
        sw.WriteLine("        ;bit-1 -> UART log Enable/Disable");
        sw.WriteLine("        ;bit-2 -> Enable/Disable DC level check for EN50494/EN50607 message processing");
        sw.WriteLine("");
        sw.WriteLine("ConfigNB_EN50494                 {0} ; decimal value of 0x13, value should be from 7.3 Config_Nb table of EN50494", m_db.ConfigNB_EN50494);
        sw.Close();

        m_db.restore();

		return 0;
	}

	private int get_Port(int index)
	{
		// Returns the first bank index, 0 to 7, whose mapping equals the band's stored fixed-grid
		// input port. It returns -1 when no bank matches or the index is 24 or more.
		if (index >= 24) return -1;

		for (int ubuf = 0; ubuf < 8; ubuf++)
			if (m_db.get_FixedGrid_Input_Port(index) == m_db[ubuf]) return ubuf;

		return -1;
	}
	private void set_Port(int index, int value)
	{
		// Stores the bank's physical port value, not the bank index; values of 8 and up are
		// ignored.
		if (index < 24)
			if (value < 8) m_db.set_FixedGrid_Input_Port(index, m_db[value]);
	}
	
	/// <summary>
	/// A band's LNB band comes from bit 0 of its bank index; an unmatched port reads as LOW.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("Band")]
	private BAND this[int index]
	{
		get
		{
			int port = get_Port(index);
			return ((port >= 0) && ((port & 1) != 0)) ? BAND.HIGH : BAND.LOW;
		}
	}

	private void prepare()
	{
		// Unicable mode clears the fixed-grid and alignment-mode inputs. Static mode zeroes UB
		// numbers and sets protocol 4, which the generated file labels Fixed Grid. Disabled bands
		// then have all grid fields zeroed in either mode.
		for (int ubuf = 0; ubuf < UserBandCount; ubuf++)
		{
			if (Mode == CDevice.MODE.Unicable)
			{
				m_db.set_FixedGrid_Input_Port(ubuf, 0);
				m_db.set_FixedGrid_Input_Freq(ubuf, 0);
				m_db.set_AlignmentMode_Input_Port(ubuf, 0);
				m_db.set_AlignmentMode_Input_Freq(ubuf, 0);
				m_db.set_AlignmentMode_UBs_CenterFreq(ubuf, 0);
				m_db.set_AlignmentMode_UBs_BW(ubuf, 0);
			}

			if (Mode == CDevice.MODE.Static)
			{
				m_db.set_GRID_UB_Number(ubuf, 0);
				m_db.set_GRID_UB_Proto(ubuf, 4);
			}

			if (!m_group[ubuf])
			{
				m_db.set_FixedGrid_Input_Port(ubuf, 0);
				m_db.set_FixedGrid_Input_Freq(ubuf, 0);
				m_db.set_GRID_UB_Freq(ubuf, 0);
				m_db.set_GRID_UB_Power_dBm(ubuf, 0);
				m_db.set_GRID_UB_Proto(ubuf, 0);
				m_db.set_GRID_UB_Number(ubuf, 0);
				m_db.set_GRID_UB_BW(ubuf, 0);
				m_db.set_GRID_UB_PIN(ubuf, 0);
			}
		}

		// Runs after all per-band changes, so it works on the final values.
		m_db.sort();
	}
	private void fixParam(int ub)
	{
		// Out-of-range frequencies are spread 40 apart from FREQ_DFLT, so band 3 gets FREQ_DFLT +
		// 120.
		if ((get_Frequency(ub) < CDevice.FREQ_MIN) || (get_Frequency(ub) > CDevice.FREQ_MAX))
			set_Frequency(ub, CDevice.FREQ_DFLT + ub*40);

		if ((get_Power(ub) < -35) || (get_Power(ub) > -20))
			set_Power(ub, -25);

		if ((get_Bandwidth(ub) < 24) || (get_Bandwidth(ub) > 60))
			set_Bandwidth(ub, 36);

		// A band with neither protocol enabled gets EN50607, which get_Error does not limit to the
		// first 8 bands.
		if (!get_EN50494(ub) && !get_EN50607(ub))
			set_EN50607(ub, true);

		// Transponders outside the range from 10700 up to, but not including, 12900 are reset. The
		// port is first set to bank 0's mapping so that get_Port finds bank 0 and position and
		// polarization decode as A and vertical rather than falling back to the base class.
		// set_Transponder(10700) then chooses the low band, and the last two calls set vertical
		// and A.
		if ((get_Transponder(ub) < 10700) || (get_Transponder(ub) >= 12900))
		{
			m_db.set_FixedGrid_Input_Port(ub, m_db[0]);
			set_Transponder(ub, 10700);
			set_Polarization(ub, POLARIZATION.VERTICAL);
			set_Position(ub, POSITION.A);
		}
	}
}
