using System;

/// <summary>
/// The programmer's commands over USB: each one is a command byte with its arguments, answered
/// by the bytes it reads back.
/// </summary>
public partial class CPic
{
    private const byte PIC_FIRMWARE = 0x20;
    private const byte PIC_PING = 0x21;
    private const byte PIC_STATUS = 0x22;
    private const byte PIC_VOLTAGES = 0x23;
    private const byte PIC_GET_TIMINGS = 0x24;
    private const byte PIC_SET_TIMINGS = 0x25;
    private const byte PIC_RESET = 0x26;
    private const byte PIC_CONFIG = 0x27;
    private const int EEPROM_CHUNK = 32;
    private const int VOLTAGES = 2;

    private EEPROM m_source = EEPROM.EEPROM_EXTERNAL;

    private byte[] command(byte[] cmd, int size)
    {
        byte[] answer = new byte[size];
        return (m_driver.transfer(cmd, answer) == size) ? answer : null;
    }

    public int sendCmd(CFG cfg)
    {
        // The I2C memory that the program reads and writes is the one the programmer is set to.
        if (cfg == CFG.CFG_SET_SRC_EEPROM_I2C) m_source = EEPROM.EEPROM_EXTERNAL;
        if (cfg == CFG.CFG_SET_SRC_EEPROM_EMULATED) m_source = EEPROM.EEPROM_EMULATED;
        return (command(new byte[] { PIC_CONFIG, (byte)cfg }, 1) != null) ? 0 : -1;
    }

    /// <summary>
    /// Returns 0 when no programmer answers.
    /// </summary>
    public ushort firmware()
    {
        byte[] answer = command(new byte[] { PIC_FIRMWARE }, 2);
        return (answer != null) ? (ushort)((answer[0] << 8) | answer[1]) : (ushort)0;
    }

    public bool ping()
    {
        byte[] answer = command(new byte[] { PIC_PING }, 1);
        return answer != null && answer[0] == PIC_PING;
    }

    public Status status()
    {
        byte[] answer = command(new byte[] { PIC_STATUS }, 1);
        if (answer == null) return null;
        Status status = new Status();
        status.sta_18V = (answer[0] & 0x01) != 0;
        status.sta_22kHz = (answer[0] & 0x02) != 0;
        status.sta_lnb_loop = (answer[0] & 0x04) != 0;
        return status;
    }

    /// <summary>
    /// The LNB supply, then the programmer's own input, in volts; null when no programmer answers.
    /// </summary>
    public double[] Voltages
    {
        get
        {
            byte[] answer = command(new byte[] { PIC_VOLTAGES }, VOLTAGES * 2);
            if (answer == null) return null;
            double[] voltages = new double[VOLTAGES];
            for (int i = 0; i < VOLTAGES; i++)
            {
                voltages[i] = ((answer[i * 2] << 8) | answer[i * 2 + 1]) / 1000.0;
            }
            return voltages;
        }
    }

    /// <summary>
    /// Five timings of one byte each, but the fourth, the flash erase delay, takes two.
    /// </summary>
    public int[] Timings
    {
        get
        {
            byte[] answer = command(new byte[] { PIC_GET_TIMINGS }, 6);
            if (answer == null) return null;
            return new int[] { answer[0], answer[1], answer[2], (answer[3] << 8) | answer[4], answer[5] };
        }
        set
        {
            command(new byte[] { PIC_SET_TIMINGS, (byte)value[0], (byte)value[1], (byte)value[2],
                (byte)(value[3] >> 8), (byte)value[3], (byte)value[4] }, 1);
        }
    }

    public void resetProgrammer()
    {
        command(new byte[] { PIC_RESET }, 1);
    }

    /// <summary>
    /// Sends one DiSEqC frame and fills frame.Receive with the answer; returns the count of bytes
    /// received, or -1 when the frame was not sent or an expected answer did not come.
    /// </summary>
    public int sendFrame(CFrame frame)
    {
        int size = (frame.Receive != null) ? frame.Receive.Length : 0;
        byte[] cmd = new byte[frame.Send.Length + 3];
        int count = -1;

        if (frame.Init) burst_init();
        m_log.Request(frame);
        cmd[0] = (byte)frame.Cmd;
        cmd[1] = (byte)frame.Send.Length;
        Array.Copy(frame.Send, 0, cmd, 2, frame.Send.Length);
        cmd[cmd.Length - 1] = (byte)size;
        byte[] answer = new byte[size + 1];
        int received = m_driver.transfer(cmd, answer);
        wait(frame);
        if (received > 0 && answer[0] < received)
        {
            count = answer[0];
            Array.Copy(answer, 1, frame.Receive ?? new byte[0], 0, count);
            if (count > 0) m_log.Answer(frame);
        }
        if (frame.Term) burst_term();
        return count;
    }

    private unsafe int transfer(EEPROM eeprom, bool read, ushort addr, byte[] data, int offset)
    {
        int available;
        byte* header = stackalloc byte[3];
        int count = this.eeprom((eeprom == EEPROM.EEPROM_I2C) ? m_source : eeprom, read, addr, &available, header);
        int len = Math.Min(Math.Min(EEPROM_CHUNK, data.Length - offset), available - addr);

        if (len <= 0) return 0;
        byte[] cmd = new byte[count + (read ? 1 : len)];
        for (int i = 0; i < count; i++) cmd[i] = header[i];
        if (read)
        {
            cmd[count] = (byte)len;
            byte[] answer = command(cmd, len);
            if (answer == null) return 0;
            Array.Copy(answer, 0, data, offset, len);
            return len;
        }
        Array.Copy(data, offset, cmd, count, len);
        byte[] written = command(cmd, 1);
        return (written != null) ? written[0] : 0;
    }

    /// <summary>
    /// Reads one chunk at addr into data from offset; returns the bytes read, 0 at the end.
    /// </summary>
    public int read(EEPROM eeprom, ushort addr, byte[] data, int offset)
    {
        return transfer(eeprom, true, addr, data, offset);
    }

    /// <summary>
    /// Writes one chunk of data from offset at addr; returns the bytes written, 0 at the end.
    /// </summary>
    public int write(EEPROM eeprom, ushort addr, byte[] data, int offset)
    {
        return transfer(eeprom, false, addr, data, offset);
    }
}
