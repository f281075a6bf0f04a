/*
 * Models single-cable user bands (EN50494 and EN50607) and turns a requested transponder into a
 * tuning word t and selector bits s. UserBand holds the raw fields, with s packing the band in bit
 * 0, polarization in bit 1 and position in bits 2 and 3. UserBandConfig is a plain settings record
 * with value comparison and copying. UserBandRequest is built from a config and keeps s in step
 * through setParam and setTransponder. Its set method then computes t from the transponder, the
 * oscillator for the selected band and the user band frequency.
 */
using System;

public class UserBand
{
    public static int MAX_PORT_ENTRIES = 8;
    public static int MAX_INSTANCE = 32;
    
    /// <summary>
    /// Band edges used by setTransponder: from 10700 up to but not including 11700 is low band, and
    /// 11700 through 12900 is high band.
    /// </summary>
    public static int TRANSPONDER_MIN = 10700; // MHz
    public static int TRANSPONDER_SPLIT = 11700; // MHz
    public static int TRANSPONDER_MAX = 12900; // MHz
    
    public static int LO_FREQ_LOW = 9750; // MHz
    public static int LO_FREQ_HIGH = 10600; // MHz
    
    /// <summary>
    /// T_OFFSET_I is subtracted in the EN50494 branch of UserBandRequest.set, and T_OFFSET_II in
    /// the EN50607 branch.
    /// </summary>
    public static int T_OFFSET_I = 350; // MHz
    public static int T_OFFSET_II = 100; // MHz
    
    /// <summary>
    /// Inclusive limits checked by setPin.
    /// </summary>
    public static int PIN_MIN = 0;
    public static int PIN_MAX = 255;

    public UserBand(int index)
    {
        // New bands start as EN50607 and not available.
        standard = STANDARD.EN50607;
        idx = index;
        available = false;
    }

    /// <summary>
    /// t holds value - 100 below 2148 and value - 2148 from 2148 on, and the getter tells them
    /// apart by t &lt; 200; so it round-trips only for 300 to 2347, e.g. 1210 gives t 1110 and
    /// back, and 2200 gives t 52 and back.
    /// </summary>
    public int Frequency
    {
        set
        {
            if (value < 2148)
            {
                t = (ushort)(value - 100);
            }
            else
            {
                t = (ushort)(value - 2148);
            }
        }
        get
        {
            int retVal;
            
            if (t < 200)
            {
                retVal = t + 2148;
            }
            else
            {
                retVal = t + 100;
            }
            
            return retVal;
        }
    }

    public bool supportBandSwitch()
    {
        bool retVal;
        // Bit 0 of s, which index sets for the high band.
        if ((s & 1) != 0)
        {
            retVal = true;
        }
        else
        {
            retVal = false;
        }

        return retVal;
    }

    public bool supportPolaritySwitch()
    {
        bool retVal;
        // Bit 1 of s, which index sets for horizontal polarization.
        if ((s & 2) != 0)
        {
            retVal = true;
        }
        else
        {
            retVal = false;
        }

        return retVal;
    }

    public bool supportPositionSwitch()
    {
        bool retVal;
        // Bit 2 of s, which index sets for positions B and D.
        if ((s & 4) != 0)
        {
            retVal = true;
        }
        else
        {
            retVal = false;
        }

        return retVal;
    }

    public class Transponder
    {
        public POLARIZATION polarization;
        public POSITION position;
        public int frequency;
    }

    public enum STANDARD
    {
        EN50494 = 0,
        EN50607 = 1,
    }
    
    public STANDARD standard;
    public int idx;
    public bool available;
    public bool used;
    public int pin;
    /// <summary>
    /// t is the tuning word written by set or by the Frequency setter; s holds the selector bits
    /// built by index.
    /// </summary>
    public ushort t;
    public byte s;
}

public class UserBandConfig
{
    /// <summary>
    /// Defaults describe an available, unused slot at the lowest transponder, 10700, horizontal,
    /// position A, pin 0.
    /// </summary>
    public UserBandConfig(int index)
    {
        Index = index;
        Available = true;
        Used = false;
        Frequency = 950;
        Transponder = 10700;
        Polarization = POLARIZATION.HORIZONTAL;
        Position = POSITION.A;
        Pin = 0;            
    }

    /// <summary>
    /// Copies all eight properties into a separate object that compares equal with ==.
    /// </summary>
    public UserBandConfig Clone()
    {
        UserBandConfig @out = null;

        @out = new UserBandConfig(Index);
        @out.Available = Available;
        @out.Used = Used;
        @out.Frequency = Frequency;
        @out.Transponder = Transponder;
        @out.Polarization = Polarization;
        @out.Position = Position;
        @out.Pin = Pin;

        return @out;
    }

    /// <summary>
    /// Value equality over all eight properties; two nulls are equal, but a null and a non-null are
    /// not.
    /// </summary>
    public static bool operator ==(UserBandConfig a, UserBandConfig b)
    {
        bool ret;
        if (object.ReferenceEquals(a, null) && object.ReferenceEquals(b, null))
        {
            ret = true;
        }
        else if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
        {
            ret = false;
        }
        else if (a.Index != b.Index)
        {
            ret = false;
        }
        else if (a.Available != b.Available)
        {
            ret = false;
        }
        else if (a.Used != b.Used)
        {
            ret = false;
        }
        else if (a.Frequency != b.Frequency)
        {
            ret = false;
        }
        else if (a.Transponder != b.Transponder)
        {
            ret = false;
        }
        else if (a.Polarization != b.Polarization)
        {
            ret = false;
        }
        else if (a.Position != b.Position)
        {
            ret = false;
        }
        else if (a.Pin != b.Pin)
        {
            ret = false;
        }
        else
        {
            ret = true;
        }

        return ret;
    }

    public static bool operator !=(UserBandConfig a, UserBandConfig b)
    {
        bool ret = !(a == b);
        return ret;
    }

    public int Index
    {
        get
        {
            int retVal = m_index;
            return retVal;
        }
        
        set
        {
            m_index = value;
        }
    }
    
    public bool Available
    {
        get
        {
            bool retVal = m_available;
            return retVal;
        }
        
        set
        {
            m_available = value;
        }
    }
    
    public bool Used
    {
        get
        {
            bool retVal = m_used;
            return retVal;
        }
        
        set
        {
            m_used = value;
        }
    }
    
    public int Frequency
    {
        get
        {
            int retVal = m_frequency;
            return retVal;
        }
        
        set
        {
            m_frequency = value;
        }
    }
    
    public int Transponder
    {
        get
        {
            int retVal = m_transponder;
            return retVal;
        }
        
        set
        {
            m_transponder = value;
        }
    }
    
    public POLARIZATION Polarization
    {
        get
        {
            POLARIZATION retVal = m_polarization;
            return retVal;
        }
        
        set
        {
            m_polarization = value;
        }
    }

    public POSITION Position
    {
        get
        {
            POSITION retVal = m_position;
            return retVal;
        }
        
        set
        {
            m_position = value;
        }
    }    

    public int Pin
    {
        get
        {
            int retVal = m_pin;
            return retVal;
        }
        
        set
        {
            m_pin = value;
        }
    }

    private int m_index;
    private bool m_available;
    private bool m_used;
    private int m_frequency;
    private int m_transponder;
    private POLARIZATION m_polarization;
    private POSITION m_position;
    private int m_pin;
}

public class UserBandRequest : UserBand
{
    /// <summary>
    /// Each setter rebuilds s from the bits already in it, so polarization goes in first, then
    /// position, and setTransponder finally sets the band bit. An invalid pin leaves pin at 0, and
    /// an out-of-range transponder leaves m_transponder at 0 with the band bit low.
    /// </summary>
    public UserBandRequest(UserBandConfig cfg) : base(cfg.Index)
    {
        available = cfg.Available;
        used = cfg.Used;
        setPin(cfg.Pin);
        setParam(cfg.Polarization);
        setParam(cfg.Position);
        setFrequency(cfg.Frequency);
        setTransponder(cfg.Transponder);
    }

    public UserBandRequest(int index) : base(index)
    {}

    /// <summary>
    /// Uses m_transponder, m_freq and the band bit of s, so setFrequency and setTransponder must
    /// run first; it always returns 0.
    /// </summary>
    public int set(STANDARD std, int lo_low, int lo_high)
    {
        int[] lo = null;

        // Eight entries indexed by s for positions A and B; for positions C and D, s is masked to
        // 0..7, which gives the same oscillators.
        lo = new int[8];
        lo[index(POSITION.A, POLARIZATION.VERTICAL, BAND.LOW)] = lo_low;
        lo[index(POSITION.A, POLARIZATION.HORIZONTAL, BAND.LOW)] = lo_low;
        lo[index(POSITION.A, POLARIZATION.VERTICAL, BAND.HIGH)] = lo_high;
        lo[index(POSITION.A, POLARIZATION.HORIZONTAL, BAND.HIGH)] = lo_high;
        lo[index(POSITION.B, POLARIZATION.VERTICAL, BAND.LOW)] = lo_low;
        lo[index(POSITION.B, POLARIZATION.HORIZONTAL, BAND.LOW)] = lo_low;
        lo[index(POSITION.B, POLARIZATION.VERTICAL, BAND.HIGH)] = lo_high;
        lo[index(POSITION.B, POLARIZATION.HORIZONTAL, BAND.HIGH)] = lo_high;
        
        standard = std;
    
        if (std == STANDARD.EN50494)
        {
            int delta = 0;
            delta = m_transponder - lo[(int)(s & 7)];
                
            if (delta < 0)
            {
                delta = delta * -1;
            }

            // Integer division truncates: transponder 11000, low oscillator 9750 and user band
            // 1210 give |11000 - 9750| = 1250, (1250 + 1210) / 4 = 615, t = 265.
            t = (ushort)((delta + m_freq) / 4 - T_OFFSET_I);
        }
        else
        {
            // The user band frequency plays no part here: 11000 - 9750 - 100 gives t = 1150.
            t = (ushort)(m_transponder - lo[(int)(s & 7)] - T_OFFSET_II);
        }

        return 0;
    }

    public int getTransponder()
    {
        int ret = m_transponder;
        return ret;
    }

    /// <summary>
    /// Each setParam rebuilds s from one new field and the two others read back from s, so the
    /// other selections are kept.
    /// </summary>
    public int setParam(POSITION position)
    {
        s = (byte)index(position, getPolarization(), getBand());
        return 0;
    }

    public int setParam(POLARIZATION polarization)
    {
        s = (byte)index(getPosition(), polarization, getBand());
        return 0;
    }

    public int setParam(BAND band)
    {
        s = (byte)index(getPosition(), getPolarization(), band);
        return 0;
    }

    public BAND getBand()
    {
        BAND ret;
        if ((s & 1) != 0)
        {
            ret = BAND.HIGH;
        }
        else
        {
            ret = BAND.LOW;
        }
        
        return ret;
    }

    public POLARIZATION getPolarization()
    {
        POLARIZATION ret;
        if ((s & 2) != 0)
        {
            ret = POLARIZATION.HORIZONTAL;
        }
        else
        {
            ret = POLARIZATION.VERTICAL;
        }

        return ret;
    }

    public POSITION getPosition()
    {
        POSITION pos = POSITION.A;

        // s & 12 can only be 0, 4, 8 or 12, giving A, B, C or D.
        switch (s & 12)
        {
        case 0:
            pos = POSITION.A;
            break;
        case 1:
        case 2:
        case 3:
            break;
        case 4:
            pos = POSITION.B;
            break;
        case 5:
        case 6:
        case 7:
            break;
        case 8:
            pos = POSITION.C;
            break;
        case 9:
        case 10:
        case 11:
            break;
        case 12:
            pos = POSITION.D;
            break;
        }

        return pos;
    }

    public int setPin(int p)
    {
        int ret;
        
        // An out-of-range pin returns -1 and leaves pin unchanged.
        if (p >= PIN_MIN && p <= PIN_MAX)
        {
            pin = p;
            ret = 0;
        }
        else
        {
            ret = -1;
        }
        
        return ret;
    }
    
    public int setFrequency(int freq)
    {
        // m_freq feeds only the EN50494 formula in set.
        m_freq = freq;
        return 0;
    }

    public int getFrequency()
    {
        int ret = m_freq;
        return ret;
    }
	
    public int setTransponder(int freq)
    {
        int ret = 0;
        
        // 11699 selects low band and 11700 high band; outside 10700 to 12900 the call returns -1
        // and changes neither s nor m_transponder.
        if (freq >= TRANSPONDER_MIN && freq < TRANSPONDER_SPLIT)
        {
            s = (byte)index(getPosition(), getPolarization(), BAND.LOW);
        }
        else if (freq >= TRANSPONDER_SPLIT && freq <= TRANSPONDER_MAX)
        {
            s = (byte)index(getPosition(), getPolarization(), BAND.HIGH);
        }
        else
        {
            ret = -1;
        }

        if (ret == 0)
        {
            m_transponder = freq;
        }
        
        return ret;
    }
    
    private int index(POSITION position, POLARIZATION polarization, BAND band)
    {
        int idx = 0;
        
        // Example: position C, horizontal, high band gives 8 | 2 | 1 = 11; position A, vertical,
        // low band gives 0.
        idx |= ((position == POSITION.D) ? 12 : 0);
        idx |= ((position == POSITION.C) ? 8 : 0);
        idx |= ((position == POSITION.B) ? 4 : 0);
        idx |= ((position == POSITION.A) ? 0 : 0);
        idx |= ((polarization == POLARIZATION.HORIZONTAL) ? 2 : 0);
        idx |= ((band == BAND.HIGH) ? 1 : 0);

        return idx;
    }

    /// <summary>
    /// User band and transponder frequencies in MHz, both read by set.
    /// </summary>
    private int m_freq;
    private int m_transponder;
}
