/*
 * Holds the device's log window and a driver object, and offers chunked EEPROM reads and writes,
 * power checks and a reset sequence. The read and write calls loop over overloads that handle one
 * chunk each, stopping when a chunk reports zero bytes. The eeprom helper builds the command
 * header for those chunk transfers. Disposing the object closes the log window.
 */
using System;

public partial class CPic : IDisposable
{
    private MFA3.Log m_log;
    private CMicroChip m_driver;

    public CPic()
    {
        m_log = new MFA3.Log();
        m_driver = new CMicroChip();
    }

    private void closeLog()
    {
        m_log.Close();
    }

    /// <summary>
    /// Shows or hides the log window, and reports whether it is showing.
    /// </summary>
    public bool Console
    {
        get
        {
            if (m_log != null)
            {
                return m_log.Visible;
            }
            return false;
        }
        set
        {
            if (value)
            {
                m_log.Show();
            }
            else
            {
                m_log.Hide();
            }
        }
    }

    public bool Powered
    {
        get
        {
            double[] voltages = Voltages;
            // Reports false only when a reading exists and its first voltage is below 6.0. A null
            // reading counts as powered.
            if (voltages != null && voltages[0] < 6.0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Writes the command header into buffer and sets *available to the region's capacity. For
    /// example, EXTERNAL, a read and address 0x1234 give [60, 0x12, 0x34], a count of 3 and 32768
    /// available. EEPROM_PIC sends no high address byte. An unknown kind writes only the low byte
    /// and sets available to 0.
    /// </summary>
    private unsafe int eeprom(EEPROM eeprom, bool read, ushort addr, int *available, byte *buffer)
    {
        int count = 0;
        switch (eeprom)
        {
        case EEPROM.EEPROM_PIC:
            buffer[count++] = (byte) (read ? 56 : 55); // 38 : 37;
            *available = 256;
            break;
        case EEPROM.EEPROM_EMULATED:
            buffer[count++] = (byte) (read ? 58 : 57); // 3A : 39;
            buffer[count++] = (byte) ((addr >> 8) & 0xff);
            *available = 2040;
            break;
        case EEPROM.EEPROM_EXTERNAL:
            buffer[count++] = (byte) (read ? 60 : 59);
            buffer[count++] = (byte) ((addr >> 8) & 0xff);
            *available = 32768;
            break;
        default:
            *available = 0;
            break;
        }
        buffer[count++] = (byte) (addr & 0xff);
        return count;
    }

    public IFile eeprom()
    {
        IFile file = new CEeprom(this);
        return file;
    }

    public uint driver()
    {
        uint result = m_driver.version();
        return result;
    }

    public void resetDevice()
    {
        sendCmd(CFG.CFG_SET_LNB_LOOP_OFF);
        // The output is switched to 0V with the loop off, held through Sleep(500), and then
        // restored to 13V before the loop is turned back on.
        sendCmd(CFG.CFG_SET_0V);
        Module1.Sleep(500);
        sendCmd(CFG.CFG_SET_13V);
        sendCmd(CFG.CFG_SET_LNB_LOOP_ON);
    }

    /**
    * Implementation of read operation from an eeprom
    */
    public byte[] read(EEPROM eeprom, int addr, int size)
    {
        int count = 0;
        byte[] data = null;

        data = new byte[size];
        int len;
        // count moves both the device address and the buffer offset. For example, chunks of 256,
        // then 44, then 0 from addr 0 read addresses 0 to 299 into data[0..299].
        do
        {
            len = read(eeprom, (UInt16)(addr + count), data, count);
            count += len;
        } while (len != 0);
        // Trims the result when fewer than size bytes arrived, so callers get exactly the bytes
        // that were read.
        if (data.Length > count)
        {
            Array.Resize(ref data, count);
        }
        return data;
    }

    /**
     * Implementation of write operation into an eeprom
     */
    public int write(EEPROM eeprom, int addr, byte[] data)
    {
        int count = 0;
        int len;
        do
        {
            len = write(eeprom, (UInt16)(addr + count), data, count);
            count += len;
        } while (len != 0);
        return count;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            closeLog();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
