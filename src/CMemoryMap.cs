/*
 * Models a flash layout as typed address ranges and tracks which 4096-byte sectors each range
 * owns. CMemoryMap splits each added range into sectors in a fixed table of 128 slots. It tags
 * every sector of one range with the same bank number and counts the sectors per bank. accept
 * allows another map only if it covers whole banks and does not touch both firmware and recovery.
 */
using System;

public class Memory
{
    public enum TYPE
    {
        BOOTCODE        = 0,
        FIRMWARE        = 1,
        RECOVERY        = 2,
        DATABASE        = 3,
        UPDATABLE       = 4,
    }

    public Memory(uint begin, uint end, TYPE type)
    {
        Begin = begin;
        End = end;
        Type = type;
    }

    public uint Begin
    {
        get
        {
            uint retVal = m_begin;
            return retVal;
        }
        
        set
        {
            m_begin = value;
        }
    }
    
    public uint End
    { 
        get
        {
            uint retVal = m_end;
            return retVal;
        }
        
        set
        {
            m_end = value;
        }
    }

    public TYPE Type
    {
        get
        {
            TYPE retVal = m_type;
            return retVal;
        }
        
        set
        {
            m_type = value;
        }
    }

    private uint m_begin;
    private uint m_end;
    private TYPE m_type;
}

public class CMemoryMap
{
    private static int SECTOR_SHIFT = 12;
    /// <summary>
    /// Serves both as the mask for the low twelve address bits and as the distance from a sector's
    /// first byte to its last.
    /// </summary>
    private static int SECTOR_SIZE = 4095;
    
    private class Sector : Memory
    {
        /// <summary>
        /// End is the sector's last byte: begin 0x3000 gives end 0x3FFF.
        /// </summary>
        public Sector(int id, uint begin, Memory.TYPE type) : base(begin, begin + (uint)SECTOR_SIZE, type)
        {
            ID = id;
        }

        public int ID
        {
            get
            {
                int retVal = m_id;
                return retVal;
            }
            
            set
            {
                m_id = value;
            }
        }

        private int m_id;
    }

    /// <summary>
    /// m_map is indexed by sector number, address &gt;&gt; 12, so it spans addresses 0x00000 to
    /// 0x7FFFF.
    /// </summary>
    private Sector[] m_map;
    /// <summary>
    /// m_cnt[n] counts the sectors of bank n; a zero means that bank number is free.
    /// </summary>
    private int[] m_cnt;

    public CMemoryMap(Memory[] mem)
    {
        m_map = new Sector[128];
        m_cnt = new int[m_map.Length];
        
        if (mem != null)
        {
            for (int block = 0; block < mem.Length; block++)
            {
                add(mem[block]);
            }
        }
    }

    public int add(Memory block)
    {
        int n = 0;
        int ret, begin, end;
        
        begin = (int)(block.Begin >> SECTOR_SHIFT);
        end = (int)(block.End >> SECTOR_SHIFT);

        // Begin must be sector-aligned and End the last byte of a sector: 0x1000 to 0x2FFF passes
        // as sectors 1 and 2, while 0x1000 to 0x2000 is refused.
        if (((int)block.Begin & SECTOR_SIZE) != 0 || ((int)block.End & SECTOR_SIZE) != SECTOR_SIZE)
        {
            ret = -1;
        }
        else if (begin > end || end >= m_map.Length)
        {
            ret = -1;
        }
        else
        {
            // Takes the lowest bank number that still holds no sectors.
            for (n = 0; n < m_cnt.Length; n++)
            {
                if (m_cnt[n] == 0)
                {
                    break;
                }
            }
            
            ret = 0;

            // If an occupied sector is met, the sectors already placed for this range stay in the
            // map and in m_cnt although -1 is returned.
            for (int i = begin; i <= end; i++)
            {
                if (m_map[i] != null)
                {
                    ret = -1;
                    break;
                }

                m_map[i] = new Sector(n, (uint)(i << SECTOR_SHIFT), block.Type);
                m_cnt[n]++;
            }
        }

        return ret;
    }

    public bool accept(CMemoryMap update)
    {
        int[] bank = null;
        bool proceed = false;
        bool update_firmware = false;
        bool update_recovery = false;
        bank = new int[m_cnt.Length];
        
        // Only sectors present in both maps count; bank numbers and types come from this map, not
        // from the update.
        for (int n = 0; n < m_cnt.Length; n++)
        {
            if (update.m_map[n] != null && m_map[n] != null)
            {
                bank[m_map[n].ID]++;

                if (m_map[n].Type == Memory.TYPE.FIRMWARE)
                {
                    update_firmware = true;
                }
                
                if (m_map[n].Type == Memory.TYPE.RECOVERY)
                {
                    update_recovery = true;
                }
            }
        }

        // Touching firmware and recovery together is refused whatever the bank coverage.
        if (update_firmware && update_recovery)
        {
            proceed = false;
        }
        else
        {
            proceed = true;

            for (int n = 0; n < m_cnt.Length; n++)
            {
                // Each touched bank must be covered completely: a bank of four sectors with two
                // touched gives 2 != 4 and refuses the update.
                if (bank[n] != 0 && bank[n] != m_cnt[n])
                {
                    proceed = false;
                    break;
                }
            }
        }

        return proceed;
    }
}
