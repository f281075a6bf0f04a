/*
 * Abstract model of a Unicable or static-mode distribution device, built over a DevIni property
 * set and shown as a table through the CList overrides. The constructor picks the input source
 * from the LNB entries present, and the mapping, LO and capability members read through that
 * source, so they need a non-null InputSrc. Per-user-band accessors return fixed defaults and
 * ignore writes unless a subclass overrides them; get_Error and the Error property validate bands
 * through those accessors. generate saves either as text via the subclass or as the serialized
 * bytes. The Entropic and Broadcom classes are DevIni presets that fill in compression, DAC flags
 * and masks.
 */
using MFA3;

using System;
using System.IO;
using System.Windows.Forms;

#region class CDevice;
/*----------------------------------------------*
 * Definition of generic device
 *----------------------------------------------*/
public abstract class CDevice : CList
{
    #region constants
    /// <summary>
    /// Power limits in dBm, the unit getRow appends; these are mutable statics, not constants.
    /// </summary>
    public static int POWER_MIN       = -35;
    public static int POWER_MAX       = -20;
    public static int POWER_DFLT      = -25;
    /// <summary>
    /// Frequency limits in MHz; the default works out to 950 + 30 = 980.
    /// </summary>
    public static int FREQ_MIN        = 950;
    public static int FREQ_MAX        = 2300;
    public static int FREQ_DFLT       = FREQ_MIN + 30;
    /// <summary>
    /// Bandwidth limits in MHz; the base Bandwidth members return a literal 36 that equals
    /// BANDWIDTH_DFLT.
    /// </summary>
    public static int BANDWIDTH_MIN   = 24;
    public static int BANDWIDTH_MAX   = 60;
    public static int BANDWIDTH_DFLT  = 36;
    /// <summary>
    /// DacAttenuation returns this default only when the properties enable DAC attenuation,
    /// otherwise 0.
    /// </summary>
    public static int DAC_ATTENUATION_MIN  = 0;
    public static int DAC_ATTENUATION_MAX  = 25;
    public static int DAC_ATTENUATION_DFLT = 15;
    #endregion
    #region enum
    public enum MODE {
        Unicable = 0,
        Static = 1
    }
    /// <summary>
    /// Selector passed to serialize; the binary save in generate always passes NONE.
    /// </summary>
    public enum WORKAROUND {
        NONE = 0,

        #region Broadcom BCM5151 (V7 Static mode)
        _5151_V7_STATIC = 1
        #endregion
    }
    #endregion

    #region Fields
    /// <summary>
    /// Which LNB kind feeds the device; chosen in the constructor and read by get_Mapping and
    /// get_LNB_LO.
    /// </summary>
    private Input m_input;
    private DevIni m_properties;
    /// <summary>
    /// Mode and legacy flag are only written by setMode; Mode decides the standard check in
    /// get_Error and the visible columns.
    /// </summary>
    private MODE m_mode;
    private Boolean m_legacy;
    #endregion

    #region Abstract
    public abstract Boolean probe(ProbeData pd);
    public abstract int load(byte[] cfg);
    public abstract int load(String file);
    public abstract byte[] serialize(WORKAROUND wa);
    protected abstract int generate(String filename);
    #endregion

    #region Constructor
    /// <summary>
    /// Slot 0 of ini.Lnb gives a QUATTRO input and slot 1 a WIDEBAND one, both on SAT.AB; when both
    /// exist the later assignment wins, so WIDEBAND is used. With neither, InputSrc stays null and
    /// get_Mapping, get_LNB_LO and the SupportSwitch properties throw.
    /// </summary>
    public CDevice(DevIni ini) {
        m_properties = ini;
        Loaded = false;

        for (int i = 0; i < 2; i++) {
            if (ini.Lnb[i] != null) {
                Input.LNB lnb = (i == 0) ? Input.LNB.QUATTRO : Input.LNB.WIDEBAND;
                InputSrc = new Input(lnb, Input.SAT.AB);
            }
        }
    }
    #endregion

    #region Properties
    #region Device Loaded (not exported)
    /// <summary>
    /// Set false by the constructor; nothing in this class sets it true.
    /// </summary>
    private Boolean m_loaded = false;
    public Boolean Loaded {
        get { return m_loaded; }
        set { m_loaded = value; }
    }
    #endregion
    #region Type
    public DEVICE Type {
        get { return m_properties.Device; }
    }
    #endregion
    #region Family
    public FAMILY Family {
        get { return m_properties.Family; }
    }
    #endregion
    #region Item
    public int Item {
        get { return m_properties.Item; }
    }
    #endregion
    #region UserBandCount
    public int UserBandCount {
        get { return m_properties.Ub; }
    }
    #endregion
    #region Name (not exported)
    /// <summary>
    /// Family picks the middle word, e.g. Ub 8 on a SWITCH family with name N gives "8 UB Switch
    /// N"; other families get "8 UB N".
    /// </summary>
    public String Name {
        get {
            String name;

            if (m_properties.Family == FAMILY.LNB) {
                name = m_properties.Ub.ToString() + " UB LNB " + m_properties.Name;
            } else if (m_properties.Family == FAMILY.SWITCH) {
                name = m_properties.Ub.ToString() + " UB Switch " + m_properties.Name;
            } else {
                name = m_properties.Ub.ToString() + " UB " + m_properties.Name;
            }

            return name;
        }
    }
    #endregion
    #region DB Compression (not exported)
    public COMPRESSION DB_Compression {
        get { return m_properties.DB_Compression; }
    }
    #endregion
    #region Lnb[index] (not exported)
    /// <summary>
    /// Maps an LNB kind to its ini slot; any other kind gives null, which get_Mapping and
    /// get_LNB_LO dereference without a check.
    /// </summary>
    public LnbInput get_Lnb(Input.LNB lnb) {
        LnbInput source;

        switch (lnb) {
        case Input.LNB.QUATTRO:
            source = m_properties.Lnb[0];
            break;
        case Input.LNB.WIDEBAND:
            source = m_properties.Lnb[1];
            break;
        default:
            source = null;
            break;
        }

        return source;
    }
    #endregion
    #region Mapping[index] (not exported)
    /// <summary>
    /// index is an input port code from getInputPort, 0 to 7.
    /// </summary>
    public int get_Mapping(int index) {
        return get_Lnb(InputSrc.Lnb).Map[index];
    }
    #endregion
    #region LNB_LO[band] (not exported)
    public int get_LNB_LO(BAND band) {
        return get_Lnb(InputSrc.Lnb).Lo[band];
    }
    #endregion
    #region InputPort
    /// <summary>
    /// Packs the selection into three bits: position B is 4, horizontal is 2, high band is 1. For
    /// example B, horizontal, low band gives 4 | 2 | 0 = 6; A, vertical, low band gives 0.
    /// </summary>
    public int getInputPort(POSITION position, POLARIZATION polarization, BAND band) {
        int source = 0;

        source |= (position == POSITION.B) ? 0x4 : 0x0;
        source |= (polarization == POLARIZATION.HORIZONTAL) ? 0x2 : 0x0;
        source |= (band == BAND.HIGH) ? 0x1 : 0x0;

        return source;
    }
    #endregion
    #region Supported Switch Band (not exported)
    /// <summary>
    /// Port 1 differs from port 0 only in the band bit, so equal mappings mean the band cannot be
    /// switched.
    /// </summary>
    public Boolean SupportSwitchBand {
        get { return (get_Mapping(0) != get_Mapping(1)); }
    }
    #endregion
    #region Supported Switch Polarity (not exported)
    /// <summary>
    /// Port 2 differs from port 0 only in the polarization bit.
    /// </summary>
    public Boolean SupportSwitchPolarity {
        get { return (get_Mapping(0) != get_Mapping(2)); }
    }
    #endregion
    #region Support Switch Position (not exported)
    /// <summary>
    /// Port 4 differs from port 0 only in the position bit.
    /// </summary>
    public Boolean SupportSwitchPosition {
        get { return (get_Mapping(0) != get_Mapping(4)); }
    }
    #endregion
    #region Supported Reset (not exported)
    public Boolean SupportReset {
        get { return (Type == DEVICE.ENTROPIC); }
    }
    #endregion
    #region Supported Remap Mask (not exported)
    public Boolean SupportRemap {
        get { return (Type == DEVICE.ENTROPIC || Type == DEVICE.BROADCOM); }
    }
    #endregion
    #region Supported Gpadc (not exported)
    public Boolean SupportGPADC {
        get { return false; }
    }
    #endregion
    #region Supported AGC Freeze (not exported)
    public Boolean SupportAGCFreeze {
        get { return false; }
    }
    #endregion
    #region Supported Shared Output  (not exported)
    public Boolean SupportStaticSharedOutput {
        get { return (Type == DEVICE.BROADCOM); }
    }
    #endregion
    #region STB_LO[band] (not exported)
    public int get_STB_LO(BAND band) {
        return m_properties.STB_lo[band];
    }
    #endregion
    #region Individual Power (not exported)
    /// <summary>
    /// Also decides whether the Power column is visible in isVisible.
    /// </summary>
    public virtual Boolean IndividualPower {
        get { return m_properties.Power; }
    }
    #endregion
    #region Power
    /// <summary>
    /// The base holds no per-band power: reads give POWER_DFLT and writes are dropped.
    /// </summary>
    public virtual int get_Power(int index)
    {
        return POWER_DFLT;
    }
    public virtual int Power
    {
        get { return POWER_DFLT; }
        set {;}
    }
    public virtual void set_Power(int index, int value)
    {
    }
    #endregion
    #region Input
    public Input InputSrc {
        get { return m_input; }
        set { m_input = value; }
    }
    #endregion
    #region Supported Satellite Input (not exported)
    public Boolean SupportSatelliteInput {
        get { return (Type == DEVICE.ENTROPIC || Type == DEVICE.BROADCOM); }
    }
    #endregion
    #region Supported Wideband LNB (not exported)
    public Boolean SupportWideBand {
        get { return (m_properties.Lnb[1] != null); }
    }
    #endregion
    #region Supported DAC parameters (not exported)
    public Boolean SupportDacParam {
        get { return m_properties.DAC_attenuation; }
    }
    #endregion
    #region DacAttenuation
    public virtual int DacAttenuation
    {
        get { return SupportDacParam ? (DAC_ATTENUATION_DFLT) : 0; }
        set {;}
    }
    #endregion
    #region Supported hsamp_in (not exported)
    public Boolean DAC_hsamp_in {
        get { return m_properties.DAC_hsamp_in; }
    }
    #endregion
    #region Diseqc_mask
    public virtual int DiseqcMask {
        get { return m_properties.Diseqc_mask; }
    }
    #endregion
    #region Output_mask
    public virtual int OutputMask {
        get { return m_properties.Output_mask; }
    }
    #endregion
    #region Legacy_mask
    public int LegacyMask {
        get { return m_properties.Legacy_mask; }
    }
    #endregion
    #region CSS Mask
    public virtual int CssMask {
        get { return 0; }
        set {;}
    }
    #endregion
    #region RS232
    public virtual Boolean RS232 {
        get { return false; }
        set {;}
    }
    #endregion

    #region setMode(MODE mode, Boolean legacy)
    /// <summary>
    /// Stores both values and returns 0; overrides can return another code.
    /// </summary>
    public virtual int setMode(MODE mode, Boolean legacy) {
        m_mode = mode;
        m_legacy = legacy;

        return 0;
    }
    #endregion
    #region Current Mode
    public MODE Mode {
        get { return m_mode; }
    }
    #endregion
    #region Legacy Mode
    public Boolean ModeLegacy {
        get { return m_legacy; }
    }
    #endregion
    #region Individual Bandwidth (not exported)
    public virtual Boolean IndividualBandwidth {
        get { return true; }
    }
    #endregion
    #region Standard
    /// <summary>
    /// The text comes from CDef built from the two standard flags of the band.
    /// </summary>
    public String get_Standard(int index)
    {
        return CDef.get_Standard(get_EN50494(index), get_EN50607(index));
    }
    /// <summary>
    /// Matches str against the CDef texts of the three combinations with a standard set; any other
    /// string, including the one for neither, leaves the flags untouched. With the base no-op
    /// setters nothing changes.
    /// </summary>
    public void set_Standard(int index, String str)
    {
        if (str == CDef.get_Standard(true, false))
        {
            set_EN50494(index, true);
            set_EN50607(index, false);
        }
        else if (str == CDef.get_Standard(false, true))
        {
            set_EN50494(index, false);
            set_EN50607(index, true);
        }
        else if (str == CDef.get_Standard(true, true))
        {
            set_EN50494(index, true);
            set_EN50607(index, true);
        }
    }
    public virtual Boolean get_EN50494(int index)
    {
        return false;
    }
    public virtual void set_EN50494(int index, Boolean value)
    {
    }
    /// <summary>
    /// The base reports every band as EN50607 only.
    /// </summary>
    public virtual Boolean get_EN50607(int index)
    {
        return true;
    }
    public virtual void set_EN50607(int index, Boolean value)
    {
    }
    #endregion
    #region Group
    /// <summary>
    /// The base gives every band the device DiSEqC mask, so with a nonzero mask all bands share a
    /// group in the overlap check of get_Error.
    /// </summary>
    public virtual int get_Group(int index)
    {
        return m_properties.Diseqc_mask;
    }
    public virtual void set_Group(int index, int value)
    {
    }
    #endregion
    #region Frequency
    public virtual int get_Frequency(int index)
    {
        return 0;
    }
    public virtual void set_Frequency(int index, int value)
    {
    }
    #endregion
    #region Bandwidth
    public virtual int get_Bandwidth(int index)
    {
        return 36;
    }
    public virtual int Bandwidth
    {
        get { return 36; }
        set {;}
    }
    public virtual void set_Bandwidth(int index, int value)
    {
    }
    #endregion
    #region Pin
    public virtual int get_Pin(int index)
    {
        return 0;
    }
    public virtual void set_Pin(int index, int value)
    {
    }
    #endregion
    #region Transponder
    public virtual int get_Transponder(int index)
    {
        return 0;
    }
    public virtual void set_Transponder(int index, int value)
    {
    }
    #endregion
    #region Position
    public virtual POSITION get_Position(int index)
    {
        return POSITION.A;
    }
    public virtual void set_Position(int index, POSITION value)
    {
    }
    #endregion
    #region Polarization
    public virtual POLARIZATION get_Polarization(int index)
    {
        return POLARIZATION.VERTICAL;
    }
    public virtual void set_Polarization(int index, POLARIZATION value)
    {
    }
    #endregion

    #region Error
    /// <summary>
    /// Returns null when the band is valid, else a message. The band is only compared with lower
    /// indexes, so a conflict is reported on the later band of a pair. The standard check applies
    /// only in Unicable mode.
    /// </summary>
    public virtual String get_Error(int index)
    {
        double spacing;
        int overlapcount = 0;

        // Check non sense
        if (Mode == MODE.Unicable && !get_EN50494(index) && !get_EN50607(index))
        {
            return "Invalid Standard";
        }

        // Check overlap
        for (int i = 0; i < index; i++)
        {
            // Bands sharing no group bit cannot clash, so spacing and the EN50494 count are
            // skipped for them.
            if ((get_Group(index) & get_Group(i)) != 0)
            {
                // Counted before the spacing test, so an earlier EN50494 band in a shared group
                // counts even when it is far enough away.
                if (get_EN50494(i))
                {
                    overlapcount++;
                }
                spacing = get_Frequency(index) - get_Frequency(i);
                if (spacing < 0)
                {
                    spacing = -spacing;
                }
                // Gap between the two band edges less a 3 MHz guard. For example 1210 and 1250
                // with bandwidth 36 each: 40 - 3 - 36 = 1, no overlap; with 1245: 35 - 3 - 36 =
                // -4, overlap.
                spacing -= 3;
                // Dividing by 2.0 keeps half MHz, e.g. 36 + 25 gives 30.5.
                spacing -= (get_Bandwidth(index) + get_Bandwidth(i)) / 2.0;
                if (spacing < 0)
                {
                    return "Overlap with Channel " + (i + 1);
                }
            }
        }

        // Check EN50494 counter
        if (get_EN50494(index) && overlapcount >= 8)
        {
            return "Too many User Band configured in EN50494";
        }

        return null;
    }
    /// <summary>
    /// Checks bands 0 to UserBandCount - 1, shows a warning popup at the first invalid one and
    /// returns true; reading it has that side effect.
    /// </summary>
    public Boolean Error
    {
        get
        {
            int i;

            for (i = 0; i < UserBandCount; i++)
            {
                if (get_Error(i) != null)
                {
                    CPopUp.warn("Operation canceled: Invalid configuration");
                    return true;
                }
            }

            return false;
        }
    }
    #endregion

    #endregion

    #region Methods
    #region Save Configuration to File
    /// <summary>
    /// TXT goes to the subclass generate with the file name and returns its code; BIN creates or
    /// overwrites the file with the serialized bytes and returns 0; any other extension returns -1
    /// without touching the file.
    /// </summary>
    public int generate(CPopUp.File file) {
        int source;

        switch (file.ext) {
        case CPopUp.EXT.TXT :
            source = generate(file.name);
            break;
        case CPopUp.EXT.BIN : {
                BinaryWriter ptr = null;
                // File.Open exceptions, such as a missing directory, propagate to the caller.
                ptr = new BinaryWriter(File.Open(file.name, FileMode.Create));
                ptr.Write(serialize(WORKAROUND.NONE));
                ptr.Close();
                source = 0;
            }
            break;
        default :
            source = -1;
            break;
        }

        return source;
    }
    #endregion
    #region WinForms
    /// <summary>
    /// An Item of 0 prints as "XXXX", e.g. "XXXX: 8 UB LNB N"; otherwise the number comes first.
    /// </summary>
    public override String ToString()
    {
        String itemName = null;

        if (m_properties.Item != 0)
        {
            itemName = m_properties.Item.ToString();
        }
        else
        {
            itemName = "XXXX";
        }

        return itemName + ": " + Name;
    }
    public override int getNbEntries()
    {
        return UserBandCount;
    }
    public override String[] getColumn()
    {
        return new String[] {
            "Frequency",
            "Standard",
            "Power",
            "Transponder",
            "Polarization",
            "Position"
        };
    }
    /// <summary>
    /// Order must match getColumn: frequency always, standard only in Unicable mode, power when
    /// IndividualPower, and transponder, polarization and position only in Static mode.
    /// </summary>
    public override Boolean[] isVisible()
    {
        return new Boolean[] {
            true,
            Mode == MODE.Unicable,
            IndividualPower,
            Mode == MODE.Static,
            Mode == MODE.Static,
            Mode == MODE.Static
        };
    }
    /// <summary>
    /// Row labels are one-based, so index 0 shows as "UB 1".
    /// </summary>
    public override String getRowName(int idx)
    {
        String name = null;

        name = "UB " + (idx + 1);

        return name;
    }
    /// <summary>
    /// Cells follow the getColumn order, with units appended to frequency, power and transponder.
    /// </summary>
    public override String[] getRow(int idx)
    {
        return new String[] {
            get_Frequency(idx) + " MHz",
            get_Standard(idx),
            get_Power(idx) + " dBm",
            get_Transponder(idx) + " MHz",
            get_Polarization(idx).ToString(),
            get_Position(idx).ToString()
        };
    }
    #endregion
    #region Fill parameters (only [S]witch mode)
    /// <summary>
    /// The base writes -1 to the EN50494 slot and the channel itself to the EN50607 slot; both
    /// pointers must be valid and the caller needs an unsafe context.
    /// </summary>
    public virtual unsafe void getUb(int channel, int index, int* UB50494, int* UB50607)
    {
        *UB50494 = -1;
        *UB50607 = channel;
    }
    #endregion
    #endregion
}
#endregion

// ---- TestBed ----
# region TestBed

#region class Entropic
/*----------------------------------------------*
 * Definition of Entropic device
 *----------------------------------------------*/
public class Entropic : DevIni
{
    /// <summary>
    /// Uses RLE database compression and the maximum number of user bands from CDbLornerex.
    /// </summary>
    public Entropic(int item, FAMILY family, String name, int diseqc_mask, int output_mask, int legacy_mask)
      : base(DEVICE.ENTROPIC, item, family, name, CDbLornerex.UB_MAX) {
          // The three masks become the DiseqcMask, OutputMask and LegacyMask that CDevice reads.
          DB_Compression = COMPRESSION.RLE;
          Diseqc_mask = diseqc_mask;
          Output_mask = output_mask;
          Legacy_mask = legacy_mask;
    }
}
#endregion
#region class Broadcom
/*----------------------------------------------*
 * Definition of Broadcom device
 *----------------------------------------------*/
public class Broadcom : DevIni
{
    /// <summary>
    /// Like Entropic, but also sets DAC_attenuation, which drives SupportDacParam and
    /// DacAttenuation, and DAC_hsamp_in, read back through CDevice.DAC_hsamp_in.
    /// </summary>
    public Broadcom(int item, FAMILY family, String name, int diseqc_mask, int output_mask, int legacy_mask)
      : base(DEVICE.BROADCOM, item, family, name, CDbLornerex.UB_MAX) {
          DB_Compression = COMPRESSION.RLE;
          DAC_attenuation = true;
          DAC_hsamp_in = true;

          Diseqc_mask = diseqc_mask;
          Output_mask = output_mask;
          Legacy_mask = legacy_mask;
    }
}
#endregion
#endregion
