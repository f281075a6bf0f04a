/*
 * Wraps a WinForms NumericUpDown with an integer range, a default and clamped setting. set(min,
 * val, max) should come before set(value), because min and max start at 0 and every value would
 * otherwise clamp to 0. Values reach the control as decimals built from the bits layout that
 * get(int) produces.
 */
using System;
using System.Windows.Forms;

public class CWWNumericUpDown
{
    private NumericUpDown m_nud;
    private int m_min;
    private int m_max;
    private int m_dflt;

    public CWWNumericUpDown(NumericUpDown nud)
    {
        m_nud = nud;
        m_min = 0;
        m_max = 0;
    }

    public int Min
    {
        get
        {
            int ret = m_min;
            return ret;
        }
    }

    public int Max
    {
        get
        {
            int ret = m_max;
            return ret;
        }
    }

    public int Default
    {
        get
        {
            int ret = m_dflt;
            return ret;
        }
    }

    public int set(int value)
    {
        int ret;
        
        // Out-of-range values are clamped to the stored limits rather than rejected, and the call
        // always returns 0.
        if (value < m_min)
        {
            m_nud.Value = new decimal(get(m_min));
        }
        else if (value > m_max)
        {
            m_nud.Value = new decimal(get(m_max));
        }
        else
        {
            m_nud.Value = new decimal(get(value));
        }
                    
        ret = 0;
        
        return ret;
    }

    public int set(int min, int val, int max)
    {
        int ret;
        
        // max below min returns -1 and leaves the range, the default and the control unchanged;
        // equal limits are accepted.
        if (max < min)
        {
            ret = -1;
        }
        else
        {
            m_min = min;
            m_max = max;
            // The default is stored as given, even when set then clamps it.
            m_dflt = val;
            m_nud.Maximum = new decimal(get(m_max));
            m_nud.Minimum = new decimal(get(m_min));
            ret = set(val);
        }
        
        return ret;
    }

    /// <summary>
    /// Builds the four-int bits array that the decimal(int[]) constructor takes: magnitude in the
    /// low 96 bits, sign in bit 31 of the last word, scale 0; -5 gives {5, 0, 0, 0x80000000}.
    /// </summary>
    private int[] get(int value)
    {
        int[] ret;
        int[] neg = null;
        int[] pos = null;

        ret = null;
        
        if (value < 0)
        {
            neg = new int[4];
            neg[0] = -value;
            neg[1] = 0;
            neg[2] = 0;
            neg[3] = unchecked((int)0x80000000);
            ret = neg;
        }
        else
        {
            pos = new int[4];
            pos[0] = value;
            pos[1] = 0;
            pos[2] = 0;
            pos[3] = 0;
            ret = pos;
        }

        return ret;
    }

    public int get()
    {
        // Decimal.ToInt32 truncates any fractional part toward zero.
        int val = Decimal.ToInt32(m_nud.Value);
        return val;
    }

    public void register_ValueChanged(EventHandler handler)
    {
        m_nud.ValueChanged += handler;
    }

    public void unregister_ValueChanged(EventHandler handler)
    {
        m_nud.ValueChanged -= handler;
    }
}
