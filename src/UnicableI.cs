/*
 * Encodes and recognises EN50494 user-band commands whose byte 3 packs the user band in bits 5-7,
 * the bank in bits 2-4 and, with byte 4, a 10-bit T value; PIN variants keep the PIN in the final
 * byte. Frames sharing a command byte and length are told apart only by their allowed T range,
 * which checkUnicableI tests after loading the candidate into m_send.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

// ********************************************************************************************************************
// Filter classes for parsing and configuring EN50494 command.
// ********************************************************************************************************************
//

class CUbFilterI : CUnicableI
{
    /// <summary>
    /// UB accepts 0 to 7, the values that fit in the top three bits of byte 3.
    /// </summary>
    private static int MAX_UB_SUPPORTED = 8;

    protected int m_Tmin;
    protected int m_Tmax;

    [Category("Properties"), Description("Value stored on 10 bits")]
    public int T
    {
        // Example: UB 3, bank 2 and T 500 (0x1F4) pack byte 3 as 0x69 and byte 4 as 0xF4.
        get
        {
            return ((((m_send[3] & 0x3) << 8)) | m_send[4]);
        }
        set
        {
            // Out-of-range values are dropped silently; the mask keeps the UB and bank bits of
            // byte 3.
            if (value < m_Tmin || value > m_Tmax || m_send.Length < 5) return;
            m_send[3] = (byte)((m_send[3] & ~(byte)0x3) | (value >> 8));
            m_send[4] = (byte)(value & 0xFF);
        }
    }

    [Category("Properties"), Description("Value stored on 3 bits")]
    public int Bank
    {
        get
        {
            return (((m_send[3] >> 2) & 0x07));
        }
        set
        {
            if ((value & ~0x07) != 0 || m_send.Length < 4) return;
            m_send[3] = (byte)((value << 2) | (m_send[3] & ~(Byte)0x1C));
        }
    }

    [Category("Properties"), Description("Value stored on 3 bits")]
    public int UB
    {
        get
        {
            return ((m_send[3] >> 5));
        }
        set
        {
            if (value < 0 || value >= MAX_UB_SUPPORTED || m_send.Length < 4) return;
            m_send[3] = (byte)((value << 5) | (m_send[3] & (Byte)0x1F));
        }
    }

    /// <summary>
    /// UB is written first and T then starts at Tmin, so a bare instance holds T 0 for power-off
    /// and 1 for channel change.
    /// </summary>
    protected CUbFilterI(UserBand ub, string name, byte cmd, int sendMax, int Tmin, int Tmax)
        : base(name, cmd, sendMax)
    {
        m_Tmin = Tmin;
        m_Tmax = Tmax;

        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x0201010C;
        Support[DEVICE.ENTROPIC] = 0x00000007;
        Support[DEVICE.BROADCOM] = 0x000A0000;

        UB = ((ub != null) ? ub.idx : (int)0x00);
        T = Tmin;
    }

    /// <summary>
    /// Requires this frame's length and byte 2, then copies the candidate into m_send before
    /// testing T, so a rejected candidate still overwrites this filter's bytes. T 0 matches
    /// power-off and 1 to 1023 channel change.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool checkUnicableI(byte[] data, [MarshalAs(UnmanagedType.U1)] bool pin)
    {
        // apply and check sizes
        if (data.Length != m_send.Length || data[2] != m_send[2]) return false;
        for (int i = 0; i < data.Length; i++) m_send[i] = data[i];
        // check values
        if (T < m_Tmin || T > m_Tmax) return false;

        return true;
    }
};

/* Filter used to check a received frame as power-off or on unicable 1 protocol.
 * */
class CFramePowerOffI : CUbFilterI
{
    public CFramePowerOffI(UserBandRequest ub)
        : base(ub, "Power OFF", 0x5A, 5, 0, 0)
    {
    }

    public static CFramePowerOffI probe(byte[] data)
    {
        CFramePowerOffI x = new CFramePowerOffI(null);
        if (!x.checkUnicableI(data, false)) return null;
        x.apply(data);
        return x;
    }
};


/* Filter used to check a received frame as channel change on unicable 1 protocol.
 * */
class CFrameChannelChangeI : CUbFilterI
{
    public CFrameChannelChangeI(UserBandRequest ub)
        : base(ub, "Channel Change", 0x5A, 5, 1, 1023)
    {
        // Applied after the base constructor; a T outside 1 to 1023 is ignored and stays at 1.
        if (null != ub)
        {
            Bank = ub.s;
            T = ub.t;
        }
    }

    public static CFrameChannelChangeI probe(byte[] data)
    {
        CFrameChannelChangeI x = new CFrameChannelChangeI(null);
        if (!x.checkUnicableI(data, false)) return null;
        x.apply(data);
        return x;
    }
};

class CUbPinFilterI : CUbFilterI
{
    /// <summary>
    /// Last frame byte, index 5 in the six-byte PIN frames; the setter keeps the low eight bits.
    /// </summary>
    [Category("Properties"), Description("Value stored on 8 bits")]
    public int Pin { get { int v = m_send[m_send.Length - 1]; return v; } set { m_send[m_send.Length - 1] = (byte)value; } }

    protected CUbPinFilterI(UserBand ub, string name, byte cmd, int sendMax, int Tmin, int Tmax)
        : base(ub, name, cmd, sendMax, Tmin, Tmax)
    {
        // Set after the base constructor, which has already packed UB and T into the earlier
        // bytes.
        Pin = (ub != null) ? ub.pin : (int)0;
    }
};

class CFramePowerOffPinI : CUbPinFilterI
{
    public CFramePowerOffPinI(UserBandRequest ub)
        : base(ub, "Power OFF (PIN)", 0x5C, 6, 0, 0)
    {
    }

    public static CFramePowerOffPinI probe(byte[] data)
    {
        CFramePowerOffPinI x = new CFramePowerOffPinI(null);
        if (!x.checkUnicableI(data, true)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameChannelChangePinI : CUbPinFilterI
{
    public CFrameChannelChangePinI(UserBandRequest ub)
        : base(ub, "Channel Change (PIN)", 0x5C, 6, 1, 1023)
    {
        if (null != ub)
        {
            Bank = ub.s;
            T = ub.t;
        }
    }

    public static CFrameChannelChangePinI probe(byte[] data)
    {
        CFrameChannelChangePinI x = new CFrameChannelChangePinI(null);
        if (!x.checkUnicableI(data, true)) return null;
        x.apply(data);
        return x;
    }
};
