/*
 * Builds and recognises checksummed customer command frames laid out as command byte, total-length
 * byte, payload and a final byte holding the 8-bit sum of all bytes before it. The base
 * constructors lay out and seal the frame, subclasses fill the payload through set, and check
 * unpacks a reply into m_rcv for the Data-based response properties. Each probe builds a default
 * instance and returns it only when the candidate frame matches, otherwise null.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

// ********************************************************************************************************************
// Filter classes for parsing transparent command (customer).
// ********************************************************************************************************************
//
class CCustomerCmd : CUnicableII
{
    /// <summary>
    /// Returns the payload length, 0 for a lone 0xAE byte or for a null reply when m_nb is 0, and
    /// -1 for any rejection; arr must hold exactly m_nb bytes. Replies of up to three bytes pass
    /// only as 0xAE alone or as 0x74 plus one data byte. Longer ones must start with 0xBF and end
    /// with their checksum, and the payload is what lies between the first two bytes and the last:
    /// a six-byte reply BF xx a b c cs yields {a, b, c}.
    /// </summary>
    public override int check(byte[] arr, int size)
    {
        if (arr == null)
            return m_nb == 0 ? 0 : -1;
        if (arr.Length != m_nb || size > arr.Length)
            return -1;
        if (size <= 3)
        {
            if (size == 1 && arr[0] == 0xAE)
                return 0;
            if (size != 2 || arr[0] != 0x74)
                return -1;
            byte[] data = new byte[1];
            data[0] = arr[1];
            m_rcv = data;
            return m_rcv.Length;
        }

        if (arr[0] != 0xBF)
            return -1;
        if (arr[size - 1] != checksum(arr, size))
            return -1;
        m_rcv = new byte[size - 3];
        for (int i = 0; i < m_rcv.Length; i++)
            m_rcv[i] = arr[i + 2];
        return m_rcv.Length;
    }

    [Browsable(false)]
    public byte[] Data { get { return m_rcv; } }


    [return: MarshalAs(UnmanagedType.U1)]
    public static bool sanityCheck(byte[] data)
    {
        // True when the last byte equals the wrapped sum of every byte before it; data must hold
        // at least one byte.
        return checksum(data) == data[data.Length - 1];
    }


    /// <summary>
    /// The frame is sendMax payload bytes plus command, length and checksum bytes. The length byte
    /// is written before the checksum because it is one of the summed bytes.
    /// </summary>
    protected CCustomerCmd(string name, byte cmd, int sendMax, int rcvMax)
        : base(name, cmd, sendMax + 3, rcvMax)
    {
        m_type |= 0x100;
        m_send[1] = (byte)m_send.Length;
        m_send[m_send.Length - 1] = checksum(m_send);
    }

    /// <summary>
    /// Fixed four-byte request {cmd, 4, 90, checksum} for commands with no settable payload.
    /// </summary>
    protected CCustomerCmd(string name, byte cmd, int rcvMax)
        : base(name, cmd, 4, rcvMax)
    {
        m_type |= 0x100;
        m_send[1] = (byte)m_send.Length;
        m_send[2] = 90;
        m_send[3] = checksum(m_send);
    }

    protected override String Name { get { return m_name; } }

    /// <summary>
    /// Copies data into the payload only when its length equals the frame length minus 3;
    /// otherwise, null included, the payload is kept. The checksum is recomputed in every case, so
    /// set(null) just reseals the frame.
    /// </summary>
    protected void set(byte[] data)
    {
        if (data != null && data.Length + 3 == m_send.Length)
        {
            for (int i = 0; i < data.Length; i++)
                m_send[i + 2] = data[i];
        }
        m_send[m_send.Length - 1] = checksum(m_send);
    }

    /// <summary>
    /// Matches a candidate by shape only: same length, same command byte, length byte equal to the
    /// frame length and a correct checksum. Payload bytes are not compared and m_send is left
    /// unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool checkCustomCmd(byte[] data)
    {
        // apply and check sizes
        if (data.Length != m_send.Length || data[0] != m_send[0]) return false;
        if (data[1] != m_send.Length || checksum(data) != data[data.Length - 1]) return false;
        return true;
    }

    /// <summary>
    /// Sums data[0] to data[count-2] into a byte, so the result wraps modulo 256 and the last
    /// counted byte, where the checksum sits, is left out. Example: {0x90, 0x80, 0x05, cs} with
    /// count 4 gives 0x15.
    /// </summary>
    protected static byte checksum(byte[] data, int count)
    {
        byte sum = (byte)0;
        if (count <= data.Length || count > 0)
        {
            for (int i = 0; i < count - 1; i++)
                sum += data[i];
        }
        return sum;
    }

    protected static byte checksum(byte[] data)
    {
        return checksum(data, data.Length);
    }
};


/* Filter used to check a frame aims at getting chip temperature. */
class CFrameGetTemperature : CCustomerCmd
{
    public CFrameGetTemperature()
        : base("Get Temperature", 0x91, 4)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x02010119;
        Support[DEVICE.ENTROPIC] = 0x0000000B;
        Support[DEVICE.BROADCOM] = 0x00100000;
    }

    /// <summary>
    /// First received byte as a value from 0 to 255; 0 before any reply.
    /// </summary>
    [Category("Response")]
    public int Temperature { get { return (Data == null) ? 0 : (Data[0]); } }

    public static CFrameGetTemperature probe(byte[] data)
    {
        CFrameGetTemperature x = new CFrameGetTemperature();
        return x.compare(data) ? x : null;
    }
};

/* Filter used to check a frame aims at getting the power read by the chip. */
class CFrameGetChannelPower : CCustomerCmd
{
    /// <summary>
    /// One payload byte carries the user band, giving the frame {0x93, 4, ub, checksum}.
    /// </summary>
    public CFrameGetChannelPower(int ub)
        : base("Get Channel Power", 0x93, 1, 5)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x02010119;
        Support[DEVICE.BROADCOM] = 0x00100000;

        UserBand = ub;
    }

    /// <summary>
    /// The setter keeps only the low byte and goes through set, so the checksum follows the new
    /// value.
    /// </summary>
    [Category("Properties"), Description("Typical value in the range: [1-32]")]
    public int UserBand { get { return m_send[2]; } set { byte[] data = new byte[1]; data[0] = (byte)value; set(data); } }

    /// <summary>
    /// Two received bytes as a big-endian signed 16-bit count of tenths: 0xFF 0x9C is -100, giving
    /// -10.0.
    /// </summary>
    [Category("Response"), Description("Value in dBm")]
    public double Power { get { return (Data == null) ? (0) : (((short)((Data[0] << 8) | Data[1])) / (double)10); } }

    /// <summary>
    /// checkCustomCmd ignores payload bytes, so a frame for any user band with command 0x93, length
    /// byte 4 and a valid checksum is accepted before apply loads it.
    /// </summary>
    public static CFrameGetChannelPower probe(byte[] data)
    {
        CFrameGetChannelPower x = new CFrameGetChannelPower(0);
        if (!x.checkCustomCmd(data)) return null;
        x.apply(data);
        return x;
    }
};

/* Filter used to check a frame aims at getting the GPADC read by the chip. */
class CFrameGetGPADC : CCustomerCmd
{
    public CFrameGetGPADC()
        : base("Get GPADC Value", 0x94, 5)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x02010119;
        Support[DEVICE.BROADCOM] = 0x00100000;
    }

    /// <summary>
    /// First received byte is the high byte and second the low byte: 0x0C 0x80 reads as 3200.
    /// </summary>
    [Category("Response"), Description("Value in mV")]
    public int GPADC { get { return (Data == null) ? (0) : (((short)Data[0] << 8) | ((short)m_rcv[1])); } }

    public static CFrameGetGPADC probe(byte[] data)
    {
        CFrameGetGPADC x = new CFrameGetGPADC();
        return x.compare(data) ? x : null;
    }
};


/* Filter used to check a frame aims at getting sw version from customer point of view (1/2). */
class CFrameGetCustFactory1 : CCustomerCmd
{
    public CFrameGetCustFactory1()
        : base("Get Customer Factory Version-1", 0x95, 19)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x02010119;
        Support[DEVICE.ENTROPIC] = 0x0000000B;
        Support[DEVICE.BROADCOM] = 0x00100000;
    }

    [Category("Response"), DisplayName("Data")]
    public string Hex { get { return CStringConverter.ToHex(Data); } }

    public static CFrameGetCustFactory1 probe(byte[] data)
    {
        CFrameGetCustFactory1 x = new CFrameGetCustFactory1();
        return x.compare(data) ? x : null;
    }
};

/* Filter used to check a frame aims at getting sw version from customer point of view (2/2). */
class CFrameGetCustFactory2 : CCustomerCmd
{
    public CFrameGetCustFactory2()
        : base("Get Customer Factory Version-2", 0x96, 19)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x02010119;
        Support[DEVICE.ENTROPIC] = 0x0000000B;
        Support[DEVICE.BROADCOM] = 0x00100000;
    }

    [Category("Response"), DisplayName("Data")]
    public string Hex { get { return CStringConverter.ToHex(Data); } }

    public static CFrameGetCustFactory2 probe(byte[] data)
    {
        CFrameGetCustFactory2 x = new CFrameGetCustFactory2();
        return x.compare(data) ? x : null;
    }
};

/* Filter used to check a frame aims at getting custo config version from customer point of view. */
class CFrameGetCfgVersion : CCustomerCmd
{
    public CFrameGetCfgVersion()
        : base("Get Config Version", 0xa0, 7)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x0201010C;
        Support[DEVICE.ENTROPIC] = 0x00000008;
        Support[DEVICE.BROADCOM] = 0x000C0000;
    }

    [Category("Response")]
    public string Version
    {
        get {
            return CStringConverter.firmware(Data);
        }
    }

    public static CFrameGetCfgVersion probe(byte[] data)
    {
        CFrameGetCfgVersion x = new CFrameGetCfgVersion();
        return x.compare(data) ? x : null;
    }
};

/* Filter used to check a frame aims at rebooting the LNB chip. */
class CFrameReset : CCustomerCmd
{
    /// <summary>
    /// Four payload bytes give a seven-byte frame; the fixed bytes are written after the base
    /// constructor has sealed it, so set must recompute the checksum over them.
    /// </summary>
    public CFrameReset()
        : base("Reset Device", 0xaa, 4, 1)
    {
        // device capabilities
        Support[DEVICE.MAXLINEAR] = 0x0201010C;
        Support[DEVICE.ENTROPIC] = 0x00000008;
        Support[DEVICE.BROADCOM] = 0x000C0000;

        byte[] data = null;
        data = new byte[4];
        data[0] = 0xDE;
        data[1] = 0xAD;
        data[2] = 0xBE;
        data[3] = 0xEF;
        set(data);
    }

    public static CFrameReset probe(byte[] data)
    {
        CFrameReset x = new CFrameReset();
        return x.compare(data) ? x : null;
    }
};
