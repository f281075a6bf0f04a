using System;
using System.Runtime.InteropServices;

/// <summary>
/// The USB link to the programmer, through the Microchip USB library.
/// </summary>
public unsafe partial class CMicroChip
{
    private const uint DIRECTION_OUT = 0;
    private const uint DIRECTION_IN = 1;

    /// <summary>
    /// Loads the USB library; without it every transfer fails and version() gives 0.
    /// </summary>
    public CMicroChip()
    {
        m_dll = HINSTANCE__.LoadLibrary("mpusbapi.dll");
        m_api = null;
        if (m_dll != null)
        {
            m_api = (mpUsbApiDll*)Marshal.AllocHGlobal(sizeof(mpUsbApiDll));
            *m_api = new mpUsbApiDll(m_dll);
        }
    }

    public uint version()
    {
        return (m_api != null) ? m_api->version() : 0;
    }

    /// <summary>
    /// Opens one pipe to the programmer; null when no programmer with that vendor and product id is
    /// connected.
    /// </summary>
    public void* open(ushort vid, ushort pid, uint direction)
    {
        return (m_api != null) ? m_api->open(vid, pid, direction) : null;
    }

    /// <summary>
    /// Sends a command and reads its answer into receive; returns the count of bytes read, or -1
    /// when the programmer does not take the command.
    /// </summary>
    public int transfer(byte[] send, byte[] receive)
    {
        int count = -1;
        void* output = open(DIRECTION_OUT);
        void* input = open(DIRECTION_IN);

        if (output != null && input != null)
        {
            fixed (byte* data = send)
            {
                count = (m_api->write(output, data, send.Length) == send.Length) ? 0 : -1;
            }
            if (count == 0 && receive.Length > 0)
            {
                fixed (byte* data = receive)
                {
                    count = m_api->read(input, data, receive.Length);
                }
            }
        }
        if (output != null) m_api->close(output);
        if (input != null) m_api->close(input);
        return count;
    }
}
