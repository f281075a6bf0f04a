// Stand-in for the Unicable II device on the programmer's DiSEqC line: a device, not rebuilt.
// It keeps a 448-byte personalisation database, a flash, and 32 user bands, and answers the frames
// it knows from that state; it stays silent on any other frame.
// Settings: MFA3_STUB_DEVICE=maxlinear answers as a MaxLinear-type device (its config frames,
// which want no answer, are taken silently; no NVRAM or friendly-name answers); otherwise a
// Lornerex-type device whose item number is MFA3_STUB_ITEM (default 5151).
using System;
using System.Collections.Generic;

internal class StubDevice
{
    private const int DB_SIZE = 448;
    private const byte ACK = 0xAE;
    private const byte REPLY = 0x74;

    private bool m_maxlinear;
    private string m_item;
    private int m_ubCount;
    private byte[] m_firmware;
    private byte[] m_db = new byte[DB_SIZE];
    private byte[] m_flash = new byte[0x80000];
    private uint m_available;
    private uint m_inUse;
    private int[] m_t = new int[32];
    private byte[] m_s = new byte[32];
    private int m_mode = -1;
    private int m_pointer;
    private List<byte> m_written = new List<byte>();

    public StubDevice()
    {
        m_maxlinear = Environment.GetEnvironmentVariable("MFA3_STUB_DEVICE") == "maxlinear";
        m_item = Environment.GetEnvironmentVariable("MFA3_STUB_ITEM") ?? "5151";
        m_ubCount = m_maxlinear ? 24 : 32;
        m_available = (m_ubCount == 32) ? 0xFFFFFFFF : ((1u << m_ubCount) - 1);
        m_firmware = m_maxlinear ? new byte[] { 0x02, 0x01, 0x01, 0x19 } : new byte[] { 0x00, 0x10, 0x00, 0x00 };
        resetDb();
    }

    /// <summary>
    /// The factory database of a Lornerex-type device: the program's own default configuration of
    /// its item, as the catalogue device serializes it; zero otherwise.
    /// </summary>
    private void resetDb()
    {
        CDevice device = Array.Find(CCatalogue.create(), d => !m_maxlinear && d is CDeviceLornerex && d.Item.ToString() == m_item);
        m_db = (device != null) ? device.serialize(CDevice.WORKAROUND.NONE) : new byte[DB_SIZE];
    }

    private byte[] name()
    {
        byte[] name = new byte[12];
        string text = m_item.PadLeft(4, '0') + "-1xKU";
        for (int i = 0; i < text.Length && i < 12; i++) name[i] = (byte)text[i];
        return name;
    }

    private static byte checksum(byte[] data, int count)
    {
        byte sum = 0;
        for (int i = 0; i < count; i++) sum += data[i];
        return sum;
    }

    /// <summary>
    /// A customer answer: 0xBF, its length, the data, and the byte sum of all before it.
    /// </summary>
    private static byte[] answer(byte[] data)
    {
        byte[] frame = new byte[data.Length + 3];
        frame[0] = 0xBF;
        frame[1] = (byte)frame.Length;
        Array.Copy(data, 0, frame, 2, data.Length);
        frame[frame.Length - 1] = checksum(frame, frame.Length - 1);
        return frame;
    }

    private static byte[] mask(uint mask)
    {
        return new byte[] { REPLY, (byte)(mask >> 24), (byte)(mask >> 16), (byte)(mask >> 8), (byte)mask };
    }

    /// <summary>
    /// Takes one frame; returns its answer, or null when it gives none.
    /// </summary>
    public byte[] receive(byte[] frame)
    {
        if (frame.Length == 0) return null;
        bool custom = frame.Length >= 3 && frame[1] == frame.Length && checksum(frame, frame.Length - 1) == frame[frame.Length - 1];
        switch (frame[0])
        {
        case 0x70: case 0x71: return channel(frame);
        case 0x7A: return mask(m_available);
        case 0x7B: return mask(pins());
        case 0x7C: return mask(m_inUse);
        case 0x7D: case 0x7E:
            int ub = frame[1] >> 3;
            return (frame[0] == 0x7D)
                ? new byte[] { REPLY, (byte)((ub << 3) | (m_t[ub] >> 8)), (byte)m_t[ub] }
                : new byte[] { REPLY, (byte)(ub << 3), m_s[ub] };
        case 0x7F: return m_maxlinear ? null : nvram(frame);
        case 0xE0: return unicable(frame);
        }
        if (!custom) return null;
        switch (frame[0])
        {
        case 0xB0: return answer(m_firmware);
        case 0xA0: return answer(new byte[] { m_db[0], m_db[1], m_db[2], m_db[3] });
        case 0xAA: m_inUse = 0; return new byte[] { ACK };
        case 0xBF: return m_maxlinear ? null : answer(name());
        case 0xA1: return m_maxlinear ? null : new byte[] { REPLY, 35 };
        case 0xA2: return m_maxlinear ? null : new byte[] { REPLY, 0 };
        case 0xA3:
            if (m_maxlinear) return null;
            resetDb();
            return new byte[] { ACK };
        case 0xB1: return m_maxlinear ? answer(new byte[8]) : null;
        case 0x91: return m_maxlinear ? answer(new byte[] { 35 }) : null;
        }
        return null;
    }

    /// <summary>
    /// The PIN of a user band: the top byte of its word in the database (bytes 64 on, four a
    /// band); 0 is none.
    /// </summary>
    private byte pin(int ub)
    {
        return m_maxlinear ? (byte)0 : m_db[64 + ub * 4 + 3];
    }

    private uint pins()
    {
        uint mask = 0;
        for (int ub = 0; ub < m_ubCount; ub++) mask |= (pin(ub) != 0) ? 1u << ub : 0;
        return mask;
    }

    /// <summary>
    /// Sets one user band on with its tuning word and switches, or off with a tuning word of 0;
    /// a PIN-protected band takes only the frame that carries its PIN.
    /// </summary>
    private void set(int ub, int t, int s, int pin)
    {
        if (ub >= m_ubCount || this.pin(ub) != 0 && pin != this.pin(ub)) return;
        if (t == 0)
        {
            m_inUse &= ~(1u << ub);
            return;
        }
        m_inUse |= 1u << ub;
        m_t[ub] = t;
        m_s[ub] = (byte)s;
    }

    private byte[] channel(byte[] frame)
    {
        if (frame.Length != ((frame[0] == 0x71) ? 5 : 4)) return null;
        set(frame[1] >> 3, ((frame[1] & 7) << 8) | frame[2], frame[3], (frame[0] == 0x71) ? frame[4] : -1);
        return null;
    }

    private byte[] unicable(byte[] frame)
    {
        if (frame.Length != ((frame[2] == 0x5C) ? 6 : 5) || (frame[2] != 0x5A && frame[2] != 0x5C)) return null;
        set(frame[3] >> 5, ((frame[3] & 3) << 8) | frame[4], (frame[3] >> 2) & 7, (frame[2] == 0x5C) ? frame[5] : -1);
        return null;
    }

    /// <summary>
    /// Enter opens the database (modes 0, 1, 4) or the flash (modes 2, 3) at an offset; writes
    /// gather until the confirm, which stores them when their count is the one it carries; reads
    /// answer from the pointer on.
    /// </summary>
    private byte[] nvram(byte[] frame)
    {
        if (frame.Length < 2) return null;
        switch (frame[1])
        {
        case 0x00: case 0x01: case 0x02: case 0x03: case 0x04:
            if (frame.Length != 5) return null;
            m_mode = frame[1];
            m_pointer = (frame[2] << 16) | (frame[3] << 8) | frame[4];
            m_written.Clear();
            return null;
        case 0x10:
            if (m_mode == 0 || m_mode == 2 || m_mode == 4) m_written.AddRange(new ArraySegment<byte>(frame, 2, frame.Length - 2));
            return null;
        case 0x11:
            byte[] memory = (m_mode == 1) ? m_db : (m_mode == 3) ? m_flash : null;
            if (frame.Length != 3 || memory == null || m_pointer + frame[2] > memory.Length) return null;
            byte[] reply = new byte[frame[2] + 1];
            reply[0] = REPLY;
            Array.Copy(memory, m_pointer, reply, 1, frame[2]);
            m_pointer += frame[2];
            return reply;
        case 0x20:
            if (frame.Length != 5) return null;
            int length = (frame[2] << 16) | (frame[3] << 8) | frame[4];
            byte[] data = m_written.ToArray();
            if (m_mode == 4) data = CRle.decode(data);
            byte[] target = (m_mode == 2) ? m_flash : m_db;
            bool ok = length == m_written.Count && (m_mode == 0 || m_mode == 2 || m_mode == 4) && m_pointer + data.Length <= target.Length;
            if (ok) Array.Copy(data, 0, target, m_pointer, data.Length);
            m_mode = -1;
            return new byte[] { REPLY, (byte)(ok ? 1 : 0) };
        }
        return null;
    }
}
