/*
 * Keeps a device configuration in a CDbLornerex record and maps the CDevice per-user-band
 * properties onto its fields, so every setter here writes straight into that record. The
 * constructor fills the record from the base device and applies Unicable mode. load() swaps in a
 * record built from bytes, a file or probe data once probe() and check_mapping() accept it, then
 * works out the mode again and repairs each band with fixParam(). serialize() and generate() both
 * bracket prepare() with backup()/restore(). They export bytes or an INI-style text file that
 * reflects the current mode, and m_db keeps its edited values afterwards. setMode() turns
 * Static/Unicable into the record's fixed/persistent CSS flags and moves values between the
 * alignment slot and the channel-stacking slot.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

/*
    class CDeviceLornerex : CDevice

    works with CDbLornerex in order to change the database whenever some property is changed.

    DevIni
    CdbLornerex
 
 */

public class CDeviceLornerex : CDevice
{
    /// <summary>
    /// The record behind every property below; load() replaces it with a new instance instead of
    /// copying fields into it.
    /// </summary>
    private CDbLornerex m_db;

    public CDeviceLornerex(DevIni ini)
        : base(ini)
    {
        m_db = new CDbLornerex();
        // Runs on the fresh record before the LO, mask and port fields are filled, so any per-band
        // moves it makes act on the record's initial values.
        setMode(MODE.Unicable, false);
        m_db.odu_name = getDefaultName(InputSrc);
        m_db.set_odu_stblo(BAND.LOW, get_STB_LO(BAND.LOW));
        m_db.set_odu_stblo(BAND.HIGH, get_STB_LO(BAND.HIGH));
        m_db.set_odu_inlo(BAND.LOW, POSITION.A, get_LNB_LO(BAND.LOW));
        m_db.set_odu_inlo(BAND.HIGH, POSITION.A, get_LNB_LO(BAND.HIGH));
        m_db.set_odu_inlo(BAND.LOW, POSITION.B, get_LNB_LO(BAND.LOW));
        m_db.set_odu_inlo(BAND.HIGH, POSITION.B, get_LNB_LO(BAND.HIGH));
        // Reads base.DiseqcMask because this class's DiseqcMask override reads the record, which
        // would only return the record's own initial value.
        m_db.odu_boot_diseqc_mask = base.DiseqcMask;
        m_db.odu_boot_output_mask = base.OutputMask;
        m_db.odu_boot_hsamp_input = DAC_hsamp_in;

        // Each user band starts enabled for EN50607 and placed in every DiSEqC group of the mask
        // that was just copied from the base.
        for (int i = 0; i < UserBandCount; i ++)
        {
            m_db.set_odu_css_50607(i, true);
            m_db.set_odu_ubx_group(i, DiseqcMask);
        }

        // Eight output ports, the same count that check_mapping() compares and prepare() rewrites.
        for (int i = 0; i < 8; i++)
        {
            m_db.set_odu_ports(i, get_Mapping(i));
        }

        // Runs last, so any band whose frequency, power, bandwidth, group or transponder is out of
        // range gets defaults through the mode-aware setters.
        for (int i = 0; i < UserBandCount; i++)
        {
            fixParam(i);
        }

    }

    /// <summary>
    /// Values outside 0..25 are ignored and the previous attenuation is kept; generate() writes the
    /// same 0-25 dB range into its dac_atten comment.
    /// </summary>
    public override int DacAttenuation
    {
        get
        {
            int value = m_db.odu_boot_dac_atten;
            return value;
        }
        set
        {
            if (value < 0 || value > 25)
            {
                return;
            }
            m_db.odu_boot_dac_atten = value;
        }
    }

    /// <summary>
    /// Reports the mask stored in the record, so after load() it reflects the loaded configuration;
    /// code here reaches the base device's own value through base.DiseqcMask.
    /// </summary>
    public override int DiseqcMask
    {
        get
        {
            int value = m_db.odu_boot_diseqc_mask;
            return value;
        }
    }

    /// <summary>
    /// Like DiseqcMask, this reads the record; probe(CDbLornerex) compares a candidate record's
    /// output mask against this value.
    /// </summary>
    public override int OutputMask
    {
        get 
        {
            int value = m_db.odu_boot_output_mask;
            return value;
        }
    }

    /// <summary>
    /// getUb() reads this mask to skip EN50607 slots whose bit is clear, and generate() writes it
    /// as css_map_607.
    /// </summary>
    public override int CssMask
    {
        get
        {
            int value = m_db.odu_css_mask;
            return value;
        }
        set
        {
            m_db.odu_css_mask = value;
        }
    }

    // when we change the database we need to fix things up.
    public override int setMode(CDevice.MODE mode, bool legacy)
    {
        // translate the universal legacy/non-legacy into fixed and possistent css.
        if (mode == MODE.Static)
        {
            // Static: if the record is fixed, or is not persistent, it becomes fixed and
            // non-persistent. Only persistent-and-not-fixed stays persistent. Example: fixed=true,
            // persistent=true becomes fixed=true, persistent=false.
            if (m_db.odu_boot_fixed_css || !m_db.odu_boot_persistent_css)
            {
                m_db.odu_boot_fixed_css = true;
                m_db.odu_boot_persistent_css = false;
            }
            else
            {
                m_db.odu_boot_fixed_css = false;
                m_db.odu_boot_persistent_css = true;
            }
        }
        else
        {
            // Unicable: both flags are cleared unless both were already set, in which case they
            // are left as they are.
            if (!m_db.odu_boot_fixed_css || !m_db.odu_boot_persistent_css)
            {
                m_db.odu_boot_fixed_css = false;
                m_db.odu_boot_persistent_css = false;
            }
        }

        //check wether the mode changed in supe mode
        if (Mode != mode)
        {
            //if so fix a perinnioal problem
            for (int i = 0; i<CDbLornerex.UB_MAX; i++)
            {
                // The loop runs only when Mode, the base value from before base.setMode below,
                // differs from the requested mode, and it covers all UB_MAX bands, not just
                // UserBandCount.
                if (mode == MODE.Static)
                {
                    // Going to Static: a band enabled for either standard becomes a default
                    // (fixed) band and then loses both standard flags.
                    byte css = (byte)(((m_db.get_odu_css_50494(i) || m_db.get_odu_css_50607(i)) == true)?1 : 0);
                    m_db.set_odu_css_default(i, css != 0);
                    m_db.set_odu_css_50494(i, false);
                    m_db.set_odu_css_50607(i, false);
                    // An empty alignment entry is filled from the channel-stacking slot, so
                    // get_Frequency/get_Bandwidth, which read the alignment slot in Static
                    // non-fixed mode, still return the same values.
                    if (m_db.get_odu_align(i) == 0)
                    {
                        m_db.set_odu_align_bandwidth(i, m_db.get_odu_ubx_bandwidth(i));
                        m_db.set_odu_align_freq(i, m_db.get_odu_ubx_freq(i));
                    }
                    if (m_db.get_odu_freqx(i) == 0)
                    {
                        m_db.set_odu_freqx_pos(i, POSITION.A);
                        m_db.set_odu_freqx_polarity(i, POLARIZATION.VERTICAL);
                        m_db.set_odu_freqx_band(i, BAND.LOW);
                        // An empty fixed-frequency entry gets position A, vertical, low band and a
                        // transponder spaced 68 apart per band: band 0 gets 10700 and band 2 gets
                        // 10836.
                        m_db[i] = i * 68 + 10700; //in order to spread
                    }
                }
                else if (mode == MODE.Unicable)
                {
                    // Going to Unicable: every band becomes EN50607-only and loses its default
                    // flag.
                    m_db.set_odu_css_50494(i, false);
                    m_db.set_odu_css_50607(i, true);
                    m_db.set_odu_css_default(i, false);
                    // If the stacking entry holds nothing outside the group bits, bandwidth and
                    // frequency are copied back from the alignment slot, which undoes the
                    // Static-side copy.
                    if ((m_db.get_odu_ubx(i) & ~m_db.odu_ubx_group_mask) == 0)
                    {
                        m_db.set_odu_ubx_bandwidth(i, m_db.get_odu_align_bandwidth(i));
                        m_db.set_odu_ubx_freq(i, m_db.get_odu_align_freq(i));
                    }
                }
            }
        }
        // The base mode is updated only after the loop, because the loop must compare against the
        // old Mode.
        base.setMode(mode, legacy);
        m_db.odu_boot_legacy_mode= legacy;

        // Static sets ignore_494_607, and load() reads that flag back to choose the mode, so the
        // two must stay in step.
        byte fixed_css= (byte)((mode == MODE.Static) ? 1 : 0);
        m_db.odu_boot_ignore_494_607 = (fixed_css != 0);
        return 0;
    }


    /// <summary>
    /// Indexes at or above UB_MAX read as false. Every per-band accessor below uses the same
    /// upper-bound guard, returning 0, false or the base value.
    /// </summary>
    public override bool get_EN50494(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return false;
        }
        return m_db.get_odu_css_50494(index);
    }

    /// <summary>
    /// Writes at or above UB_MAX are dropped silently, as in every per-band setter below.
    /// </summary>
    public override void set_EN50494(int index, bool value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        m_db.set_odu_css_50494(index, value);
    }

    public override bool get_EN50607(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return false;
        }
        return m_db.get_odu_css_50607(index);
    }

    public override void set_EN50607(int index, bool value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        m_db.set_odu_css_50607(index, value);
    }

    public override int get_Group(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return 0;
        }
        return (int)m_db.get_odu_ubx_group(index);
    }

    /// <summary>
    /// In Static mode a non-zero group also marks the band as a default band, so prepare() keeps
    /// its entries instead of clearing them.
    /// </summary>
    public override void set_Group(int index, int value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        if (value != 0 && Mode == MODE.Static)
        {
            m_db.set_odu_css_default(index, true);
        }
        m_db.set_odu_ubx_group(index, value);
    }

    /// <summary>
    /// Static with fixed_css false is alignment mode, so the value comes from the alignment slot.
    /// Unicable or fixed stacking uses the channel-stacking slot. The bandwidth accessors and
    /// set_Frequency use the same split.
    /// </summary>
    public override int get_Frequency(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return 0;
        }
        if (Mode == MODE.Static && !m_db.odu_boot_fixed_css)
        {
            return m_db.get_odu_align_freq(index);
        }
        else
        {
            return m_db.get_odu_ubx_freq(index);
        }
    }

    public override void set_Frequency(int index, int value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        if (Mode == MODE.Static && !m_db.odu_boot_fixed_css)
        {
            m_db.set_odu_align_freq(index, value);
        }
        else
        {
            m_db.set_odu_ubx_freq(index, value);
        }
    }

    public override int get_Bandwidth(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return 0;
        }
        if (Mode == MODE.Static && !m_db.odu_boot_fixed_css)
        {
            return m_db.get_odu_align_bandwidth(index);
        }
        else
        {
            return m_db.get_odu_ubx_bandwidth(index);
        }
    }

    /// <summary>
    /// Reports band 0's bandwidth; the setter stores nothing.
    /// </summary>
    public override int Bandwidth
    {
        get
        {
            int value = get_Bandwidth(0);
            return value;
        }
        set
        {
        }
    }

    public override void set_Bandwidth(int index, int value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        // Bandwidth outside 24..60 is ignored; fixParam() relies on its default of 36 passing this
        // check.
        if (value< 24 || value > 60)
        {
            return;
        }
        if (Mode == MODE.Static && !m_db.odu_boot_fixed_css)
        {
            m_db.set_odu_align_bandwidth(index, value);
        }
        else
        {
            m_db.set_odu_ubx_bandwidth(index, value);
        }
    }

    public override int get_Pin(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return 0;
        }
        return m_db.get_odu_ubx_pin(index);
    }


    public override void set_Pin(int index, int value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        m_db.set_odu_ubx_pin(index, value);
    }

    /// <summary>
    /// The transponder lives in the record's indexer; generate() writes the same value as the
    /// middle field of a FREQ line.
    /// </summary>
    public override int get_Transponder(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return 0;
        }
        return m_db[index];
    }

    public override void set_Transponder(int index, int value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        m_db[index] = value;
    }

    /// <summary>
    /// An out-of-range index falls back to the base device instead of returning a constant;
    /// get_Polarization does the same.
    /// </summary>
    public override POSITION get_Position(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return base.get_Position(index);
        }
        return (POSITION)m_db.get_odu_freqx_pos(index);
    }

    public override void set_Position(int index, POSITION value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        m_db.set_odu_freqx_pos(index, value);
    }

    public override POLARIZATION get_Polarization(int index)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return base.get_Polarization(index);
        }
        return (POLARIZATION)m_db.get_odu_freqx_polarity(index);
    }

    public override void set_Polarization(int index, POLARIZATION value)
    {
        if (index >= CDbLornerex.UB_MAX)
        {
            return;
        }
        m_db.set_odu_freqx_polarity(index, value);
    }

    /// <summary>
    /// Rejects db if its output mask is non-zero and shares no bit with this device's current
    /// OutputMask (from m_db, not db). It also rejects db if its port map matches neither LNB type.
    /// Finally it rejects a name of the default shape ('-' at 4, 'x' at 6, length 9 or more) whose
    /// first four characters differ from the item number. A name of any other shape passes.
    /// Example: item 5151 accepts '5151-1xKU' and rejects '5152-1xKU'.
    /// </summary>
    private bool probe(CDbLornerex db)
    {
        if (db.odu_boot_output_mask != 0 && (db.odu_boot_output_mask & OutputMask) == 0)
        {
            return false;
        }
        if (check_mapping(db) == null)
        {
            return false;
        }
        sbyte[] name = db.odu_name;
        // now check the name
        if (name.Length >= 9 && name[4] == '-' && name[6] == 'x' )
        {
            // the number is checked against the item (if not 0000)
            sbyte[] defaultName = getDefaultName(InputSrc);
            for (int i = 0; i < 4; i++)
            {
                if (name[i] != defaultName[i])
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// With a nickname, only its first four characters are compared with the item number, and that
    /// result is final. getDefaultName(null) leaves the LNB characters at their template values,
    /// but they are not compared. Without a nickname, output port 0 is refused on wideband-capable
    /// devices, and anything else is judged by building a record from the probe data.
    /// </summary>
    public override bool probe(ProbeData pd) 
    {
        if (pd.nickname != null)
        {
            sbyte[] defaultName = getDefaultName(null);
            for (int i = 0; i < 4; i++)
            {
                if (pd.nickname[i] != defaultName[i])
                {
                    return false;
                }
            }
            return true;
        }
        if (pd.outputPort == 0 && SupportWideBand)
        {
            return false;
        }
        return probe(new CDbLornerex(pd));
    }


    //! Load and translate if necessary the switch peculiarity : render Wideband stuff compatible with the quattro board
    private int load(CDbLornerex db)
    {
        // Order matters: validate and probe, take the input from the port map, adopt the record,
        // then run the mode handling again. On failure m_db is left untouched and -1 is returned.
        if (!db.isValid() || probe(db) == false)
        {
            System.Console.WriteLine("Invalid DB");
            return -1;
        }
        Input input = check_mapping(db);
        if (input == null)
        {
            //Message a wideband on a quattro or a quatro on a wideband
            System.Console.WriteLine("Invalid Port");
            return -1;
        }
        InputSrc = input;
        // The mode is inferred from ignore_494_607, the flag setMode() writes; set means Static.
        CDevice.MODE mode = ((db.odu_boot_ignore_494_607 == false) ? MODE.Unicable : MODE.Static);
        m_db = db;

        // reset mode that might have changed in the database
        base.setMode(mode, db.odu_boot_legacy_mode);
        // base.setMode is called first, so setMode's Mode != mode check sees what base.setMode
        // left rather than the previous device's mode. setMode then normalises the CSS, legacy and
        // ignore flags on the loaded record.
        setMode(mode, db.odu_boot_legacy_mode);

        //check whether it is necessary to fix the data stored in the database.
        for (int ub = 0; ub < UserBandCount; ub++)
        {
            // In Static mode a default band with no group gets every DiSEqC group except the
            // legacy ones, so fixParam's group policing and prepare() keep it.
            if (mode == MODE.Static && db.get_odu_css_default(ub) && db.get_odu_ubx_group(ub) == 0)
            {
                db.set_odu_ubx_group(ub, DiseqcMask & ~LegacyMask);
            }
            fixParam(ub);
        }

        // Special needs: to fix some device not loaded with the correct data, then we resave the database
        // for the moment only the 5151 and V equipped STB are affected by this issue. It is fixed whenever the 
        // legacy mode is used, but writing down the database on the flash is expensive
        // so this changes activate this operatio within other means.
        if (Item == 5151 && Mode == MODE.Static)
        {
            // For item 5151 in Static mode, the loaded masks are replaced by the base device's
            // values; serialize's 5151 workaround only changes the exported copy.
            m_db.odu_boot_diseqc_mask = base.DiseqcMask;
            m_db.odu_boot_output_mask = base.OutputMask;
        }
        //criteria check
        Loaded = true;
        return 0;
    }

    public override int load(byte[] cfg)
    {
        // The record is built from raw configuration bytes; the private load() does all the
        // checking.
        return load(new CDbLornerex(cfg));
    }

    //! Load a configuration from a file
    public override int load(string file)
    {
        // Same path as the byte overload, with the record read from a file.
        return load(new CDbLornerex(file));
    }

    public override byte[] serialize(WORKAROUND wa)
    {
        byte[] database = null;
        // backup()/restore() bracket prepare() and the workaround, so the pruning and overrides
        // affect only the returned bytes and m_db keeps its pre-call values.
        m_db.backup();

        prepare();

        // Applies only when this workaround is requested for item 5151 in Static mode: legacy is
        // cleared and both masks are set to 2 in the exported copy.
        if (wa == WORKAROUND._5151_V7_STATIC && Item == 5151 && Mode == MODE.Static)
        {
            m_db.odu_boot_legacy_mode = false;
            m_db.odu_boot_diseqc_mask = 2;
            m_db.odu_boot_output_mask = 2;
        }

        database = m_db.serialize();

        m_db.restore();
        return database;
    }

    /// <summary>
    /// For band 'channel', counts earlier bands (and itself) that share a group bit with 'index'.
    /// Counts start at -1, so the first match is 0. The EN50494 result counts bands with 494
    /// enabled. For EN50607, each enabled band consumes CSS mask bits up to and including the next
    /// set bit, with the shifted mask shared across bands. Example: css=0b101 with bands 0 and 1
    /// both 607 gives band 1 the value 2. Outputs stay -1 if the channel is outside the group or
    /// the standard is off.
    /// </summary>
    public unsafe override void getUb(int channel, int index, int* UB50494, int* UB50607)
    {
        uint css = (uint)CssMask;
        int count50607 = -1, count50494 = -1;

        *UB50494 = *UB50607 = (-1);
        if ((m_db.get_odu_ubx_group(channel) & index) == 0)
        {
            return;
        }
        for (int i = 0; i <= channel; i ++)
        {
            if ((m_db.get_odu_ubx_group(i) & index) != 0)
            {
                if (m_db.get_odu_css_50494(i))
                {
                    count50494 ++;
                }
                if (m_db.get_odu_css_50607(i))
                {
                    bool not_valid = true;
                    do
                    {
                        if ((css & 1) != 0)
                        {
                            not_valid = false;
                        }
                        count50607 ++;
                        css /= 2;
                    }
                    while (css > 0 && not_valid);
                    
                }
            }
        }
        if (m_db.get_odu_css_50494(channel))
        {
            *UB50494 = count50494;
        }
        if (m_db.get_odu_css_50607(channel))
        {
            *UB50607 = count50607;
        }
    }


    /* THIS RENDERS THE DATABASE INTO FILE*/
    protected override int generate(string filename)
    {
        // Writes an INI-style text file. backup/prepare/restore work as in serialize(), so m_db is
        // unchanged afterwards.
        System.IO.StreamWriter stream = null;
        stream = new System.IO.StreamWriter(filename);

        m_db.backup();
        prepare();

        stream.WriteLine("[ODU_VER]");
        // Four comma-separated version values.
        stream.Write("version={0}", m_db.get_odu_ver(0));
        for (int i = 1; i < 4; i++)
            stream.Write(",{0}", m_db.get_odu_ver(i));
        stream.WriteLine("             ; a way to identify the version number");
        stream.WriteLine();

        stream.WriteLine("[ODU_NAME]");
        sbyte[] name = m_db.odu_name;
        stream.Write("name=\"");
        // Writes the name up to the first zero byte, closes the quote, and pads with spaces until
        // the index reaches 21. Example: '5151-1xKU' has its zero at index 9 and gets 12 spaces.
        for (int i = 0; i < name.Length; i++)
        {
            if (name[i] == 0)
            {
                stream.Write("\"");
                for (; i < 21; i ++)
                    stream.Write(" ");
                break;
            }
            else
                stream.Write((char)name[i]);
        }
        stream.WriteLine("; symbolic name, can be obtained from E2 F1 90, or when accessing memory");
        stream.WriteLine();

        stream.WriteLine("[ODU_LO]");
        stream.WriteLine("stb={0},{1}              ; values to enter for Set Top Box low and high LO", m_db.get_odu_stblo(BAND.LOW), m_db.get_odu_stblo(BAND.HIGH));
        stream.WriteLine("input_a={0},{1}          ; values for option input A - can be 0 for switches ",
                                                                                    m_db.get_odu_inlo(BAND.LOW, POSITION.A), m_db.get_odu_inlo(BAND.HIGH, POSITION.A));
        stream.WriteLine("input_b={0},{1}          ; values for option input B", m_db.get_odu_inlo(BAND.LOW, POSITION.B), m_db.get_odu_inlo(BAND.HIGH, POSITION.B));
        stream.WriteLine();

        stream.WriteLine("[ODU_BOOT]");
        // Each flag is written as yes/no, left-aligned in a 3-character field so the trailing ';'
        // comments line up.
        stream.WriteLine("fixed_css={0,-3}               ; yes/no, if not, then device starts in dish alignment mode, if yes, fixed channel stacking",
            (m_db.odu_boot_fixed_css == true)?"yes":"no");
        stream.WriteLine("persistent_css={0,-3}          ; yes/no, when yes, fixed channels stacking or alignment stacking is restored everytime channels are freed.",
            (m_db.odu_boot_persistent_css == true)?"yes" : "no");
        stream.WriteLine("ignore_494_607={0,-3}          ; yes/no  when yes, the device will ignore all 494/607 command, and will stay in fixed channel stacking (it is a security)",
            (m_db.odu_boot_ignore_494_607 == true)?"yes" : "no");
        stream.WriteLine("legacy_mode={0,-3}             ; if no fixed band, option might be to allow legacy mode starting",
            (m_db.odu_boot_legacy_mode == true)?"yes" : "no");
        stream.WriteLine("diseqc_mask={0,-3}             ; indicates which Diseqc should be enabled from 1 to 15 generally ", m_db.odu_boot_diseqc_mask);
        stream.WriteLine("output_mask={0,-3}             ; indicates whether all outputs should be stacked on same or different output 0-1-2",
            m_db.odu_boot_output_mask);
        stream.WriteLine("hsamp_input={0,-3}             ; indicate whether high sampling clock is used for ADC input",
            (m_db.odu_boot_hsamp_input == true) ? "yes" : "no");
        stream.WriteLine("hsamp_output={0,-3}            ; indicates whether high sampling clock is used for DAC output",
            (m_db.odu_boot_hsamp_output == true) ? "yes" : "no");
        stream.WriteLine("agc_freeze_universal={0,-3}    ; indicates whether the AGC should be frozen when in universal mode or not",
            (m_db.odu_boot_agc_freeze_universal == true) ? "yes" : "no");
        stream.WriteLine("agc_freeze_css={0,-3}          ; indicates whether the AGC should be frozen when n CSS mode",
            (m_db.odu_boot_agc_freeze_css == true) ? "yes" : "no");
        stream.WriteLine("dac_atten={0,-3}               ; DAC attenuation in dB, from 0 to 25 dB", m_db.odu_boot_dac_atten);
        stream.WriteLine("bs_not_cs={0,-3}               ; when in universal, indicates whether band stacking or channel stacking should be used",
            (m_db.odu_boot_bs_not_cs == true) ? "yes" : "no");
        stream.WriteLine("agc_input={0,-12}      ; when fixed agc is used for input : the value of AGC (from -2147483648 to +2147483647)", m_db.odu_agc);
        stream.WriteLine("sat_cd={0,-3}                  ; if no, device answers to A and B command. If yes, device answers to C and D commands.",
            (m_db.odu_boot_sat_cd == true) ? "yes" : "no");
        stream.WriteLine();

        stream.WriteLine("[ODU_MASK]");
        // get_odu_css_X() turns each mask into a 1-based list; for example 0x0F becomes '1-4'.
        stream.WriteLine("default={0,-16}    ; give a range or explicit values for alignment, fixed channel stacking mode",
            get_odu_css_X((uint)m_db.odu_css_default));
        stream.WriteLine("50494={0,-16}      ; give a range of user bands to be accessible for the 494 standard", get_odu_css_X((uint)m_db.odu_css_50494));
        stream.WriteLine("50607={0,-16}      ; provide a range of user bands to be accessible for the 607 standard", get_odu_css_X((uint)m_db.odu_css_50607));
        stream.WriteLine("css_map_607={0,-16}; provide a mapping for the channels", get_odu_css_X((uint)m_db.odu_css_mask));
        stream.WriteLine();
        
        stream.WriteLine("[ODU_BAND]");
        // All eight port values, comma-separated, in the order check_mapping() compares them.
        stream.Write("map={0}", m_db.get_odu_ports(0));
        for (int i = 1; i < 8; i++)
            stream.Write(",{0}", m_db.get_odu_ports(i));
        stream.WriteLine("         ; map all the inputs to each of the ports");
        stream.WriteLine();

        stream.WriteLine("[ODU_UB_CSS]                ; provide the list of user bands for fixed stacking, 50494, 50607 stacking mode");
        // Only bands with a non-zero channel-stacking entry are listed, numbered from 1.
        for (int i = 0; i < UserBandCount; i ++)
        {
            if (m_db.get_odu_ubx(i) != 0)
            {
                stream.WriteLine("UB{0,-2}={1,-16}       ; frequency (MHz), group for output (1 to 15), bandwidth (MHz), pin code (decimal)",
                (i + 1), get_odu_UBX(m_db, i));
            }
        }
        stream.WriteLine();

        stream.WriteLine("[ODU_UB_ALIGN]              ; provide the list of user bands for alignment");
        for (int i = 0; i < UserBandCount; i++)
        {
            // As with UB_CSS, only bands with a non-zero alignment entry are listed.
            if (m_db.get_odu_align(i) != 0)
            {
                stream.WriteLine("UB{0,-2}={1,-16}       ; frequency (MHz) , AGC (0-automatic, >0 : fixed gain), bandwidth (MHz)",
                (i + 1), get_odu_align(m_db, i));
            }
        }
        stream.WriteLine();

        stream.WriteLine("[ODU_FIXED_FREQ]");
        for (int i = 0; i < UserBandCount; i++)
        {
            // A default band gets a FREQ line even if its fixed-frequency entry is zero.
            if (m_db.get_odu_css_default(i) || m_db.get_odu_freqx(i) != 0)
            {
                stream.WriteLine("FREQ{0,-2}={1,-16}     ; satellite option, frequency, polarity : from option, polarity and bands are derived the IF",
                (i + 1), get_odu_odu_freqx(m_db, i));
            }
        }
        stream.WriteLine();

        stream.Close();
        m_db.restore();
        return 0;
    }

    /// <summary>
    /// Tries QUATTRO first, then WIDEBAND, and returns on the first LNB whose 8-entry Map equals
    /// the record's ports. A port with bit 0x08 set is not compared and removes satellite A (ports
    /// 0-3) or B (ports 4-7) from mask, which starts at 3. With sat_cd the mask moves to C/D.
    /// Example: ports 4-7 flagged gives mask 1, which is SAT.A, or SAT.C with sat_cd. Returns null
    /// if no LNB matches.
    /// </summary>
    private Input check_mapping(CDbLornerex db)
    {
        Input instance = null;
        int i;
        int j;
        LnbInput lnb = null;

        for (i = 0; i < 2; i++)
        {
            Input.LNB type;

            if (i == 0)
            {
                type = Input.LNB.QUATTRO;
            }
            else
            {
                type = Input.LNB.WIDEBAND;
            }
            lnb = get_Lnb(type);
            if (lnb == null)
            {
                continue;
            }
            bool eq;

            eq = true;
            uint mask = 3;

            for (j = 0; j < 8; j ++)
            {
                int outp = db.get_odu_ports(j);

                if ((outp & 0x08) != 0)
                {
                    int shift;

                    if (j < 4)
                    {
                        shift = ~1;
                    }
                    else
                    {
                        shift = ~2;
                    }
                    mask &= (uint)shift;
                    continue;
                }
                if (outp != lnb.Map[j])
                {
                    eq = false;
                    break;
                }
            }
            if (eq)
            {
                instance = null;
                {
                    if (db.odu_boot_sat_cd)
                    {
                        // A shift of two turns 1/2/3 into 4/8/12, the C/D cases; a mask of 0 stays
                        // 0 and falls through to AB.
                        mask = mask << 2;
                    }
                    switch(mask )
                    {
                        case 1:
                            instance = new Input(type, Input.SAT.A);
                            break;
                        case 2:
                            instance = new Input(type, Input.SAT.B);
                            break;
                        case 3:
                            instance = new Input(type, Input.SAT.AB);
                            break;
                        case 4:
                            instance = new Input(type, Input.SAT.C);
                            break;
                        case 8:
                            instance = new Input(type, Input.SAT.D);
                            break;
                        case 12:
                            instance = new Input(type, Input.SAT.CD);
                            break;
                        default:
                            instance = new Input(type, Input.SAT.AB);
                            break;
                    }
                }
                return instance;
            }
        }
        return null;
    }

    /// <summary>
    /// Rewrites the record from device state: name, input LO values, port map and sat_cd flag. Each
    /// band is then pruned by group and by mode. It is only called between backup() and restore().
    /// </summary>
    private void prepare()
    {
        // name of the item
        m_db.odu_name = getDefaultName(InputSrc);
        
        // LO frequency of input.
        m_db.set_odu_inlo(BAND.LOW, POSITION.A, get_LNB_LO(BAND.LOW));
        m_db.set_odu_inlo(BAND.HIGH, POSITION.A, get_LNB_LO(BAND.HIGH));
        m_db.set_odu_inlo(BAND.LOW, POSITION.B, get_LNB_LO(BAND.LOW));
        m_db.set_odu_inlo(BAND.HIGH, POSITION.B, get_LNB_LO(BAND.HIGH));

        // the mapping is the base for the architecture
        Input.SAT sat = InputSrc.Sat;
        for (int @out = 0; @out < 8; @out ++)
        {
            // Ports 0-3 serve A or C and ports 4-7 serve B or D. The unused half gets 15, whose
            // 0x08 bit check_mapping() treats as flagged when it recovers the satellite. Example:
            // SAT.A sets ports 4-7 to 15.
            int port = 15;   //by default AB, CD

            if (@out < 4 && sat != Input.SAT.B && sat != Input.SAT.D)
            {
                port = get_Mapping(@out);
            }
            if (@out >=4 && sat != Input.SAT.A && sat != Input.SAT.C)
            {
                port = get_Mapping(@out);
            }
            m_db.set_odu_ports(@out, port);
        }

        // if the first option is CD the the baord is of CD type
        switch (sat)
        {
            case Input.SAT.CD:
            case Input.SAT.C:
            case Input.SAT.D:
                m_db.odu_boot_sat_cd = true;
                break;
            case Input.SAT.AB:
            case Input.SAT.A:
            case Input.SAT.B:
            default:
                m_db.odu_boot_sat_cd = false;
                break;
        }
        for (int ub = 0; ub < UserBandCount; ub ++)
        {
            // compare if the ub fits in the diseqc mask
            // police ub
            if ((m_db.get_odu_ubx_group(ub) & DiseqcMask) == 0)
            {
                m_db.set_odu_css_default(ub, false);
                m_db.set_odu_css_50494(ub, false);
                m_db.set_odu_css_50607(ub, false);
                m_db.set_odu_ubx(ub, 0);
                m_db.set_odu_align(ub, 0);
                m_db.set_odu_freqx(ub, 0);
            }

            if (Mode == MODE.Unicable)
            {
                // Unicable: a band with neither standard loses its stacking entry. Alignment and
                // fixed-frequency data survive only for default bands when persistent_css is set.
                if (!m_db.get_odu_css_50494(ub) && !m_db.get_odu_css_50607(ub))
                {
                    m_db.set_odu_ubx(ub, 0);
                }
                if (!m_db.odu_boot_persistent_css || !m_db.get_odu_css_default(ub))
                {
                    m_db.set_odu_css_default(ub, false);
                    m_db.set_odu_align(ub, 0);
                    m_db.set_odu_freqx(ub, 0);
                }
            }

            // those settings are for compatibility with CI script.
            if (Mode == MODE.Static)
            {
                //police ub and align too.
                m_db.set_odu_ubx_pin(ub, 0);
                // Static: pins are cleared, non-default bands are wiped and both standard flags
                // are cleared.
                if (m_db.get_odu_css_default(ub) == false)
                {
                    m_db.set_odu_ubx(ub, 0);
                    m_db.set_odu_align(ub, 0);
                    m_db.set_odu_freqx(ub, 0);
                }
                m_db.set_odu_css_50494(ub, false);
                m_db.set_odu_css_50607(ub, false);
                // When persistent, which in Static implies not fixed (alignment mode), only the
                // alignment entry is kept. Otherwise only the stacking entry is kept, matching the
                // slot get_Frequency reads.
                if (m_db.odu_boot_persistent_css)
                {
                    m_db.set_odu_ubx(ub, 0);
                }
                else
                {
                    m_db.set_odu_align(ub, 0);
                }
            }
        }
    }

    /// <summary>
    /// Repairs out-of-range values through the public setters, so the mode-dependent slot is the
    /// one fixed. Frequencies are staggered 40 apart, so band 2 gets FREQ_DFLT + 80. Power outside
    /// -35..-20 becomes -25, and bandwidth outside 24..60 becomes 36. The group is reduced to
    /// DiseqcMask bits. A transponder outside 10700..12899 resets polarization, position and
    /// transponder together.
    /// </summary>
    private void fixParam(int ub)
    {
        if (get_Frequency(ub) < CDevice.FREQ_MIN || get_Frequency(ub) > CDevice.FREQ_MAX)
        {
            set_Frequency(ub, CDevice.FREQ_DFLT + ub * 40);
        }
        if (get_Power(ub) < -35 || get_Power(ub) > -20)
        {
            set_Power(ub, -25);
        }
        if (get_Bandwidth(ub) < 24 || get_Bandwidth(ub) > 60)
        {
            set_Bandwidth(ub, 36);
        }
        // police ub
        set_Group(ub, get_Group(ub) & DiseqcMask);

        if (get_Transponder(ub) < 10700 || get_Transponder(ub) >= 12900)
        {
            set_Polarization(ub, POLARIZATION.VERTICAL);
            set_Position(ub, POSITION.A);
            set_Transponder(ub, 10700);
        }

    }

    /// <summary>
    /// Counts consecutive set bits starting from bit 0 and stops at the first clear bit: 0b0111
    /// gives 3, 0b0110 gives 0.
    /// </summary>
    private int contiguousBits(uint mask)
    {
        int i;
        int count = 0;

        for (i = 0; i < 32; i++)
        {
            if ((mask & (1 << i)) != 0)
            {
                count++;
            }
            else
            {
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// Builds a new 12-byte, zero-terminated name from the template 'NNNN-Tx' followed by two
    /// letters. The item number replaces the first four bytes only if it has exactly four digits.
    /// The LNB type sets byte 5 and bytes 7-8; with null src they stay '0' and spaces. Example:
    /// item 5151 with QUATTRO gives '5151-1xKU'.
    /// </summary>
    private sbyte[] getDefaultName(Input src)
    {
        string itemString= null;
        sbyte[] defName = null;
        sbyte[] value;

        //name 
        itemString = Item.ToString();
        defName = new sbyte[12] { (sbyte)'0', (sbyte)'0', (sbyte)'0', (sbyte)'0', 
                                  (sbyte)'-', 
                                  (sbyte)'0', (sbyte)'x', 
                                  (sbyte)' ', (sbyte)' ', 
                                  (sbyte)'\0', (sbyte)'\0', (sbyte)'\0'};
        value = defName;

        if (itemString.Length == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                value[i] = (sbyte)(itemString[i] & 0x0ff);
            }
        }

        if (src != null)
        {
            switch (src.Lnb)
            {
                case Input.LNB.QUATTRO:
                    value[5] = (sbyte)'1';
                    value[7] = (sbyte)'K';
                    value[8] = (sbyte)'U';
                    break;
                case Input.LNB.WIDEBAND:
                    value[5] = (sbyte)'2';
                    value[7] = (sbyte)'W';
                    value[8] = (sbyte)'B';
                    break;
                default:
                    value[5] = (sbyte)'0';
                    value[7] = (sbyte)'K';
                    value[8] = (sbyte)'U';
                    break;
            }
        }
        return value;
    }


    /// <summary>
    /// Turns a mask into a 1-based list. Runs of one or two set bits are listed singly, and runs of
    /// three or more become a range. Example: 0x3B (bits 0,1,3,4,5) gives '1,2,4-6'. An empty mask
    /// gives '0'.
    /// </summary>
    private string get_odu_css_X(uint mask)
    {
        string list_text = null;
        list_text = null;
        for (int i = 0; i < 32; )
        {
            int count = contiguousBits(mask >> i);
            switch(count)
            {
                case 0:
                    i++;
                    continue;
                case 1:
                case 2:
                    list_text += ((list_text != null) ? "," : "")+(i+1);
                    i++;
                    continue;
                default:
                    int i1 = i + count;
                    list_text += ((list_text != null) ? "," : "")+(i+1) +"-"+i1;
                    break;
            }
            i += count;
        }
        if (list_text == null)
        {
            list_text = "0";
        }
        return list_text;
    }

    /// <summary>
    /// Formats frequency, group, bandwidth and pin; the group is masked by the record's DiSEqC
    /// mask, not the device's.
    /// </summary>
    private string get_odu_UBX(CDbLornerex database, int ub)
    {
        string list_text = null;
        int pin = database.get_odu_ubx_pin(ub);
        int bandwidth = database.get_odu_ubx_bandwidth(ub);
        int group = database.get_odu_ubx_group(ub) & database.odu_boot_diseqc_mask;
        int frequency = database.get_odu_ubx_freq(ub);

        list_text = "" + frequency + "," + group + "," + bandwidth + "," + pin;

        return list_text;
    }

    /// <summary>
    /// Formats frequency, AGC value and bandwidth from the alignment slot.
    /// </summary>
    private string get_odu_align(CDbLornerex database, int ub)
    {
        string list_text = null;
        int bandwidth = database.get_odu_align_bandwidth(ub);
        int agc = database.get_odu_align_agc_value(ub);
        int frequency = database.get_odu_align_freq(ub);

        list_text = "" + frequency + "," + agc + "," + bandwidth;

        return list_text;
    }

    /// <summary>
    /// Formats the position's enum name, the transponder, and H or V; any polarization other than
    /// HORIZONTAL prints V. Example: 'A,10700,V'.
    /// </summary>
    private string get_odu_odu_freqx(CDbLornerex database, int ub)
    {
        string polstring;

        if (database.get_odu_freqx_polarity(ub) == POLARIZATION.HORIZONTAL)
        {
            polstring = "H";
        }
        else
        {
            polstring = "V";
        }
        
        int transponder = database[ub];
        string list_text = "" + ((POSITION)database.get_odu_freqx_pos(ub)) + "," + transponder + "," + polstring;
        
        return list_text;
    }


}
