/*
 * Encodes and recognises EN50607 commands and replies. Outgoing frames start with the command
 * byte; CUbFilterII packs a 5-bit user band and an 11-bit T into bytes 1 and 2, switches into byte
 * 3 and, in PIN variants, the PIN into the last byte. Probes for commands 0x70 and 0x71 build a
 * bare filter and accept a candidate only when checkUnicableII finds the same length and command
 * and a T inside that class's range, so the range alone selects the command. Replies pass through
 * check, which strips a leading 0x74 and keeps the rest in m_rcv for the response properties.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

// ********************************************************************************************************************
// Filter classes for parsing and controlling EN50607 Unicable II command.
// ********************************************************************************************************************
//
class CUnicableII : CFilter
{
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool sanityCheck(byte[] data)
    {
        // Accepts any first byte from 0x70 to 0x7E; data must hold at least one byte.
        bool success = data[0] >= 0x70 && data[0] <= 0x7E;
        return success;
    }

    /// <summary>
    /// Returns the payload length after dropping the leading 0x74, 0 for a null reply when m_nb is
    /// 0, and -1 when the length differs from m_nb, size exceeds the array or the first byte is not
    /// 0x74. Example: a five-byte reply 74 a b c d leaves {a, b, c, d}.
    /// </summary>
    public override int  check(byte[] arr, int size)
    {
        if (arr == null)
            return m_nb == 0 ? 0 : -1;
        if (arr.Length != m_nb || size > arr.Length || arr[0] != 0x74)
            return -1;
        m_rcv = new byte[size - 1];
        for (int i = 0; i < m_rcv.Length; i++)
            m_rcv[i] = arr[i + 1];
        return m_rcv.Length;
    }

    /// <summary>
    /// Copies the received payload into arr from offset, cut at the end of arr, and returns the
    /// count copied, or -1 before any reply. Example: four received bytes, a six-byte arr and
    /// offset 4 copy two bytes.
    /// </summary>
    public int data(byte[] arr, int offset)
    {
        if (m_rcv == null)
            return -1;
        int size = m_rcv.Length;
        if (offset + size > arr.Length)
            size = arr.Length - offset;
        int i = 0;
        for (; i < size; i++)
            arr[offset + i] = m_rcv[i];
        return i;
    }

    protected CUnicableII(string name, byte cmd, int sendMax, int rcvMax)
        : base(name, sendMax, rcvMax)
    {
        // Flag 0x2 is combined with whatever bits the base has set.
        m_type |= 0x2;
        m_send[0] = cmd;
    }

    protected override String Name { get { return ("[50607] ") + m_name; } }
};


/* Filter used to check a received EN50607 query answer
 * */
class CUnicableQuery : CUnicableII
{
    /// <summary>
    /// First four received bytes as a big-endian 32-bit mask; 0 before any reply.
    /// </summary>
    [Browsable(false)]
    public uint Mask { get { return (m_rcv == null) ? (0) : (((uint)m_rcv[0] << 24) | ((uint)m_rcv[1] << 16) | ((uint)m_rcv[2] << 8) | ((uint)m_rcv[3])); } }

    [Category("Response"), DisplayName("Mask")]
    public string Hex { get { return CStringConverter.ToHex(m_rcv); } }

    /// <summary>
    /// The request is the command byte alone.
    /// </summary>
    protected CUnicableQuery(string name, byte cmd)
        : base(name, cmd, 1, 5)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x0201010C;
        Support[DEVICE.ENTROPIC] = 0x00000007;
        Support[DEVICE.BROADCOM] = 0x000A0000;
    }
};

/* Filter used to check a received EN50607 query answer
 * */
class CFrameUbAvail : CUnicableQuery
{
    public CFrameUbAvail()
        : base("User Band Available", 0x7A)
    {
    }

    public static CFrameUbAvail probe(byte[] data)
    {
        CFrameUbAvail x = new CFrameUbAvail();
        return x.compare(data) ? x : null;
    }
};

/* Filter used to check a received EN50607 query answer
 * */
class CFrameUbPin : CUnicableQuery
{
    public CFrameUbPin()
        : base("User Band pin protected", 0x7B)
    {
    }

    public static CFrameUbPin probe(byte[] data)
    {
        CFrameUbPin x = new CFrameUbPin();
        return x.compare(data) ? x : null;
    }
};

/* Filter used to check a received EN50607 query answer
 * */
class CFrameUbInUse : CUnicableQuery
{
    public CFrameUbInUse()
        : base("User Band in use", 0x7C)
    {
    }

    public static CFrameUbInUse probe(byte[] data)
    {
        CFrameUbInUse x = new CFrameUbInUse();
        return x.compare(data) ? x : null;
    }
};


/* Filter used to check a received EN50607 commands (without Long code PIN).
 * */
class CUbFilterII : CUnicableII
{
    protected int m_Tmin;
    protected int m_Tmax;

    /// <summary>
    /// Returns 0 rather than a length on success. A null reply with m_nb 0 passes the base check
    /// without filling m_rcv, so the m_nb guard keeps it from being read; otherwise the top five
    /// bits of the first payload byte must equal the user band in request byte 1.
    /// </summary>
    public override int check(byte[] arr, int size)
    {
        if (base.check(arr, size) < 0)
            return -1;

        // check if UB is equal to the request one
        if (m_nb != 0 && (m_rcv[0] >> 3) != (m_send[1] >> 3))
            return -1;
        return 0;
    }

    [Category("Properties"), Description("Value stored on 11 bits")]
    public virtual int T
    {
        get
        {
            // Example: UB 5 and T 1000 (0x3E8) give byte 1 as 0x2B and byte 2 as 0xE8.
            return ((((m_send[1] & 0x7) << 8)) | m_send[2]);
        }
        set
        {
            // Values outside [m_Tmin, m_Tmax] are ignored; the mask keeps the user-band bits of
            // byte 1.
            if (value < m_Tmin || value > m_Tmax || m_send.Length < 3) return;
            m_send[1] = (byte)((m_send[1] & ~(byte)0x7) | (value >> 8));
            m_send[2] = (byte)(value & 0xFF);
        }
    }

    [Category("Properties"), Description("Value stored on 8 bits")]
    public virtual int Switches
    {
        get
        {
            return ((m_send[3]));
        }
        set
        {
            if (m_send.Length < 4) return;
            m_send[3] = (byte)value;
        }
    }

    [Category("Properties"), Description("Value stored on 5 bits")]
    public int UB
    {
        get
        {
            return ((m_send[1] >> 3));
        }
        set
        {
            // Accepts 0 to 31 and rewrites only the top five bits of byte 1, leaving the high T
            // bits.
            if (value < 0 || value > 0x1F || m_send.Length < 2) return;
            m_send[1] = (byte)((value << 3) | (m_send[1] & (Byte)0x07));
        }
    }

    /// <summary>
    /// Setters run in the order UB, T, Switches. T and Switches are virtual, so in CFrameUbFreq and
    /// CFrameUbSwitches these calls reach the empty overrides and leave the two-byte frame as it
    /// is.
    /// </summary>
    protected CUbFilterII(UserBand ub, string name, byte cmd, int sendMax, int rcvMax, int Tmin, int Tmax)
        : base(name, cmd, sendMax, rcvMax)
    {
        m_Tmin = Tmin;
        m_Tmax = Tmax;

        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x0201010C;
        Support[DEVICE.ENTROPIC] = 0x00000007;
        Support[DEVICE.BROADCOM] = 0x000A0000;

        UB = ((ub != null) ? ub.idx : (int)0x00);
        T = Tmin;
        Switches = ((ub != null) ? ub.s : (int)0x00);
    }

    /// <summary>
    /// The candidate must have this frame's length and command byte; it is then copied into m_send,
    /// so T is read from the candidate and a rejected candidate still overwrites this filter's
    /// frame. T 0 matches power-off, 1 and 2 the CW tone classes, 3 all-on and 200 to 2047 channel
    /// change; other values match none.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool checkUnicableII(byte[] data, [MarshalAs(UnmanagedType.U1)] bool pin)
    {
        // apply and check sizes
        if (data.Length != m_send.Length || data[0] != m_send[0]) return false;
        for (int i = 0; i < data.Length; i++) m_send[i] = data[i];
        // check values
        if (T < m_Tmin || T > m_Tmax) return false;

        return true;
    }
};

class CFramePowerOffII : CUbFilterII
{
    /// <summary>
    /// Four-byte frame {0x70, UB and high T bits, low T bits, switches} with T fixed at 0.
    /// </summary>
    public CFramePowerOffII(UserBandRequest ub)
        : base(ub, "Power OFF", 0x70, 4, 0, 0, 0)
    {
    }

    public static CFramePowerOffII probe(byte[] data)
    {
        CFramePowerOffII x = new CFramePowerOffII(null);
        if (!x.checkUnicableII(data, false)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameSwitchOnCwCenterII : CUbFilterII
{
    /// <summary>
    /// Same command and length as the other 0x70 classes; only T fixed at 1 sets it apart.
    /// </summary>
    public CFrameSwitchOnCwCenterII(UserBandRequest ub)
        : base(ub, "Switch ON CW tone a the center", 0x70, 4, 0, 1, 1)
    {
    }

    public static CFrameSwitchOnCwCenterII probe(byte[] data)
    {
        CFrameSwitchOnCwCenterII x = new CFrameSwitchOnCwCenterII(null);
        if (!x.checkUnicableII(data, false)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameSwitchOnCwCenter20MHZII : CUbFilterII
{
    public CFrameSwitchOnCwCenter20MHZII(UserBandRequest ub)
        : base(ub, "Switch ON CW tone a the center + 20MHz", 0x70, 4, 0, 2, 2)
    {
    }

    public static CFrameSwitchOnCwCenter20MHZII probe(byte[] data)
    {
        CFrameSwitchOnCwCenter20MHZII x = new CFrameSwitchOnCwCenter20MHZII(null);
        if (!x.checkUnicableII(data, false)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameSwitchAllOnII : CUbFilterII
{
    public CFrameSwitchAllOnII(UserBandRequest ub)
        : base(ub, "Switch ON All the UBs", 0x70, 4, 0, 3, 3)
    {
    }

    public static CFrameSwitchAllOnII probe(byte[] data)
    {
        CFrameSwitchAllOnII x = new CFrameSwitchAllOnII(null);
        if (!x.checkUnicableII(data, false)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameChannelChangeII : CUbFilterII
{
    public CFrameChannelChangeII(UserBandRequest ub)
        : base(ub, "Channel Change", 0x70, 4, 0, 200, 2047)
    {
        // A T outside 200 to 2047 is ignored, leaving Tmin 200.
        if (null != ub)
        {
            T = ub.t;
        }
    }

    public static CFrameChannelChangeII probe(byte[] data)
    {
        CFrameChannelChangeII x = new CFrameChannelChangeII(null);
        if (!x.checkUnicableII(data, false)) return null;
        x.apply(data);
        return x;
    }
};


/* Filter used to check a received EN50607 command reply (ubx freq).
 * */
class CFrameUbFreq : CUbFilterII
{
    /// <summary>
    /// Two-byte request {0x7D, UB shifted left by 3}; check compares the reply's user band with
    /// byte 1.
    /// </summary>
    public CFrameUbFreq(UserBand ub)
        : base(ub, "User Band frequency", 0x7D, 2, 3, 0, 0)
    {
    }

    /// <summary>
    /// Fixed at 0 with empty setters because this frame has no T or switch bytes.
    /// </summary>
    [Browsable(false)]
    public override int T { get { return 0; } set { } }
    [Browsable(false)]
    public override int Switches { get { return 0; } set { } }


    /// <summary>
    /// 11-bit value from the low three bits of the first received byte and all of the second: 0x03
    /// 0x20 gives 800.
    /// </summary>
    [Category("Response")]
    public int Value
    { get { return (m_rcv == null) ? 0 : (((m_rcv[0] & 0x7) << 8) | ((m_rcv[1]))); } }


    /// <summary>
    /// Matched without checkUnicableII: length 2, command 0x7D and the low three bits of byte 1
    /// clear, with any user band accepted.
    /// </summary>
    public static CFrameUbFreq probe(byte[] data)
    {
        CFrameUbFreq x = new CFrameUbFreq(null);
        if (data.Length != x.m_send.Length || data[0] != x.m_send[0] || (data[1] & 7) != 0) return null;
        x.apply(data);
        return x;
    }
};

/* Filter used to check a received EN50607 command reply (ubx switches).
 * */
class CFrameUbSwitches : CUbFilterII
{
    public CFrameUbSwitches(UserBand ub)
        : base(ub, "User Band switches", 126, 2, 3, 0, 0)
    {
    }

    [Browsable(false)]
    public override int T { get { return 0; } set { } }
    [Browsable(false)]
    public override int Switches { get { return 0; } set { } }


    /// <summary>
    /// Second received byte only; the first carries the user band compared in check.
    /// </summary>
    [Category("Response")]
    public int Value
    { get { return (m_rcv == null) ? 0 : ((m_rcv[1])); } }


    /// <summary>
    /// Same shape test as CFrameUbFreq, with command 126.
    /// </summary>
    public static CFrameUbSwitches probe(byte[] data)
    {
        CFrameUbSwitches x = new CFrameUbSwitches(null);
        if (data.Length != x.m_send.Length || data[0] != x.m_send[0] || (data[1] & 7) != 0) return null;
        x.apply(data);
        return x;
    }
};


/* Filter used to check a received EN50607 commands (with PIN).
 * */
class CUbPinFilterII : CUbFilterII
{
    /// <summary>
    /// Last byte, index 4 in the five-byte PIN frames, after switches at index 3.
    /// </summary>
    [Category("Properties"), Description("Value stored on 8 bits")]
    public int Pin { get { int v = m_send[m_send.Length - 1]; return v; } set { m_send[m_send.Length - 1] = (byte)value; } }

    protected CUbPinFilterII(UserBand ub, string name, byte cmd, int sendMax, int rcvMax, int Tmin, int Tmax)
        : base(ub, name, cmd, sendMax, rcvMax, Tmin, Tmax)
    {
        // Set after the base constructor, so it follows UB, T and switches.
        Pin = (ub != null) ? ub.pin : (int)0;
    }
};

class CFramePowerOffPinII : CUbPinFilterII
{
    /// <summary>
    /// Five-byte frame {0x71, UB and high T bits, low T bits, switches, PIN} with T fixed at 0.
    /// </summary>
    public CFramePowerOffPinII(UserBandRequest ub)
        : base(ub, "Power OFF (PIN)", 0x71, 5, 0, 0, 0)
    {
    }

    public static CFramePowerOffPinII probe(byte[] data)
    {
        CFramePowerOffPinII x = new CFramePowerOffPinII(null);
        if (!x.checkUnicableII(data, true)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameSwitchOnCwCenterPinII : CUbPinFilterII
{
    public CFrameSwitchOnCwCenterPinII(UserBandRequest ub)
        : base(ub, "Switch ON CW tone a the center (PIN)", 0x71, 5, 0, 1, 1)
    {
    }

    public static CFrameSwitchOnCwCenterPinII probe(byte[] data)
    {
        CFrameSwitchOnCwCenterPinII x = new CFrameSwitchOnCwCenterPinII(null);
        if (!x.checkUnicableII(data, true)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameSwitchOnCwCenter20MHZPinII : CUbPinFilterII
{
    public CFrameSwitchOnCwCenter20MHZPinII(UserBandRequest ub)
        : base(ub, "Switch ON CW tone a the center + 20MHz (PIN)", 0x71, 5, 0, 2, 2)
    {
    }

    public static CFrameSwitchOnCwCenter20MHZPinII probe(byte[] data)
    {
        CFrameSwitchOnCwCenter20MHZPinII x = new CFrameSwitchOnCwCenter20MHZPinII(null);
        if (!x.checkUnicableII(data, true)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameSwitchAllOnPinII : CUbPinFilterII
{
    public CFrameSwitchAllOnPinII(UserBandRequest ub)
        : base(ub, "Switch ON All the UBs (PIN)", 0x71, 5, 0, 3, 3)
    {
    }

    public static CFrameSwitchAllOnPinII probe(byte[] data)
    {
        CFrameSwitchAllOnPinII x = new CFrameSwitchAllOnPinII(null);
        if (!x.checkUnicableII(data, true)) return null;
        x.apply(data);
        return x;
    }
};

class CFrameChannelChangePinII : CUbPinFilterII
{
    public CFrameChannelChangePinII(UserBandRequest ub)
        : base(ub, "Channel Change (PIN)", 0x71, 5, 0, 200, 2047)
    {
        // A T outside 200 to 2047 is ignored, leaving Tmin 200.
        if (null != ub)
        {
            T = ub.t;
        }
    }

    public static CFrameChannelChangePinII probe(byte[] data)
    {
        CFrameChannelChangePinII x = new CFrameChannelChangePinII(null);
        if (!x.checkUnicableII(data, true)) return null;
        x.apply(data);
        return x;
    }
};
