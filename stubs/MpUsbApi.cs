// Stand-in for the Microchip USB library (mpusbapi) and the USB programmer behind it: a device,
// not rebuilt. The library's handles live in native memory; the programmer keeps its state in
// memory and hands DiSEqC frames to the stand-in Unicable device (UnicableDevice.cs).
// Settings: MFA3_STUB_PROGRAMMER=none leaves no programmer connected.
using System;
using System.Runtime.InteropServices;

public unsafe struct HINSTANCE__
{
    private IntPtr m_programmer;

    /// <summary>
    /// Loads the library; a programmer is plugged in unless MFA3_STUB_PROGRAMMER is "none".
    /// </summary>
    public static HINSTANCE__* LoadLibrary(string name)
    {
        HINSTANCE__* library = (HINSTANCE__*)Marshal.AllocHGlobal(sizeof(HINSTANCE__));
        bool none = Environment.GetEnvironmentVariable("MFA3_STUB_PROGRAMMER") == "none";
        library->m_programmer = none ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(new StubProgrammer()));
        return library;
    }

    public static int FreeLibrary(HINSTANCE__* library)
    {
        if (library->m_programmer != IntPtr.Zero) GCHandle.FromIntPtr(library->m_programmer).Free();
        Marshal.FreeHGlobal((IntPtr)library);
        return 1;
    }

    internal StubProgrammer Programmer
    {
        get { return (m_programmer == IntPtr.Zero) ? null : (StubProgrammer)GCHandle.FromIntPtr(m_programmer).Target; }
    }
}

public unsafe struct mpUsbApiDll
{
    private HINSTANCE__* m_dll;

    public mpUsbApiDll(HINSTANCE__* dll)
    {
        m_dll = dll;
    }

    public uint version()
    {
        return 0x01000000;
    }

    /// <summary>
    /// A pipe is 1 for output, 2 for input; null when the programmer is not there.
    /// </summary>
    public void* open(ushort vid, ushort pid, uint direction)
    {
        if (m_dll->Programmer == null || vid != 0x04D8 || pid != 0x000C) return null;
        return (void*)(direction + 1);
    }

    public int write(void* pipe, byte* data, int length)
    {
        byte[] cmd = new byte[length];
        for (int i = 0; i < length; i++) cmd[i] = data[i];
        return m_dll->Programmer.write(cmd) ? length : -1;
    }

    public int read(void* pipe, byte* data, int length)
    {
        byte[] answer = m_dll->Programmer.read();
        if (answer == null) return -1;
        int count = Math.Min(length, answer.Length);
        for (int i = 0; i < count; i++) data[i] = answer[i];
        return count;
    }

    public void close(void* pipe)
    {
    }
}

/// <summary>
/// The programmer: LNB supply, 22 kHz tone, LNB loop, five timings, three EEPROM memories, and
/// the DiSEqC line to the device.
/// </summary>
internal class StubProgrammer
{
    private static readonly int[] DEFAULT_TIMINGS = { 15, 25, 50, 30, 20 };

    private int m_voltage;
    private bool m_22kHz;
    private bool m_loop;
    private int[] m_timings;
    private byte[] m_answer;
    private byte[] m_pic = filled(256);
    private byte[] m_emulated = filled(2040);
    private byte[] m_external = filled(32768);
    private StubDevice m_device = new StubDevice();

    public StubProgrammer()
    {
        reset();
    }

    private static byte[] filled(int size)
    {
        byte[] memory = new byte[size];
        for (int i = 0; i < size; i++) memory[i] = 0xFF;
        return memory;
    }

    private void reset()
    {
        m_voltage = 13;
        m_22kHz = false;
        m_loop = true;
        m_timings = (int[])DEFAULT_TIMINGS.Clone();
    }

    /// <summary>
    /// Takes one command; its answer waits for the next read. An unknown command is refused.
    /// </summary>
    public bool write(byte[] cmd)
    {
        m_answer = answer(cmd);
        return m_answer != null;
    }

    public byte[] read()
    {
        byte[] answer = m_answer;
        m_answer = null;
        return answer;
    }

    private byte[] answer(byte[] cmd)
    {
        switch (cmd[0])
        {
        case 0x20: return new byte[] { 0x01, 0x02 };
        case 0x21: return new byte[] { 0x21 };
        case 0x22: return new byte[] { (byte)((m_voltage == 18 ? 1 : 0) | (m_22kHz ? 2 : 0) | (m_loop ? 4 : 0)) };
        case 0x23: return new byte[] { (byte)(m_voltage * 1000 >> 8), (byte)(m_voltage * 1000), 20000 >> 8, 20000 & 0xFF };
        case 0x24: return new byte[] { (byte)m_timings[0], (byte)m_timings[1], (byte)m_timings[2],
                (byte)(m_timings[3] >> 8), (byte)m_timings[3], (byte)m_timings[4] };
        case 0x25:
            m_timings = new int[] { cmd[1], cmd[2], cmd[3], (cmd[4] << 8) | cmd[5], cmd[6] };
            return new byte[] { 0x25 };
        case 0x26:
            reset();
            return new byte[] { 0x26 };
        case 0x27: return configure(cmd[1]) ? new byte[] { 0x27 } : null;
        case 0x31: case 0x32: case 0x33: case 0x34: case 0x35: case 0x36: return diseqc(cmd);
        case 55: case 56: return eeprom(m_pic, cmd[0] == 56, cmd[1], cmd, 2);
        case 57: case 58: return eeprom(m_emulated, cmd[0] == 58, (cmd[1] << 8) | cmd[2], cmd, 3);
        case 59: case 60: return eeprom(m_external, cmd[0] == 60, (cmd[1] << 8) | cmd[2], cmd, 3);
        default: return null;
        }
    }

    private bool configure(byte cfg)
    {
        switch (cfg)
        {
        case 1: m_voltage = 0; break;
        case 2: m_voltage = 13; break;
        case 3: m_voltage = 18; break;
        case 4: m_22kHz = true; break;
        case 5: m_22kHz = false; break;
        case 6: m_loop = true; break;
        case 7: m_loop = false; break;
        case 8: case 9: break;
        default: return false;
        }
        return true;
    }

    /// <summary>
    /// A read answers the bytes asked for; a write answers the count written.
    /// </summary>
    private byte[] eeprom(byte[] memory, bool read, int addr, byte[] cmd, int header)
    {
        int len = read ? cmd[header] : cmd.Length - header;
        if (addr + len > memory.Length) return null;
        if (read)
        {
            byte[] data = new byte[len];
            Array.Copy(memory, addr, data, 0, len);
            return data;
        }
        Array.Copy(cmd, header, memory, addr, len);
        return new byte[] { (byte)len };
    }

    /// <summary>
    /// Sends the frame on the line, unless the device has no supply; answers the count of bytes
    /// heard and those bytes, or 0xFF when an expected answer did not come.
    /// </summary>
    private byte[] diseqc(byte[] cmd)
    {
        int size = cmd[cmd.Length - 1];
        byte[] frame = new byte[cmd[1]];
        Array.Copy(cmd, 2, frame, 0, frame.Length);
        byte[] reply = (m_voltage != 0) ? m_device.receive(frame) : null;
        if (size == 0) return new byte[] { 0 };
        if (reply == null || reply.Length > size) return new byte[] { 0xFF };
        byte[] answer = new byte[reply.Length + 1];
        answer[0] = (byte)reply.Length;
        Array.Copy(reply, 0, answer, 1, reply.Length);
        return answer;
    }
}
