/*
 * Binds a WinForms ComboBox to an array of values. The constructor fills the box with each value's
 * ToString text in array order, so a selected index is also an index into the array. set selects
 * the first element whose text matches, get returns the element at the current selection, and
 * isSet reports whether a valid item is selected.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public class CWWComboBox<T>
{
    private ComboBox m_cb;
    private T[] m_arr;

    public int count
    {
        get
        {
            int count;
            
            if (m_arr == null)
            {
                count = 0;
            }
            else
            {
                count = m_arr.Length;
            }
            
            return count;
        }
    }

    [IndexerName("list")]
    public T this[int index]
    {
        get
        {
            T ret = m_arr[index];
            return ret;
        }
    }
    
    public CWWComboBox(ComboBox cb, T[] arr)
    {
        int i;

        m_cb = cb;
        m_arr = arr;
        // Clearing first makes the box's item indexes line up with m_arr from 0.
        cb.Items.Clear();
            
        for (i = 0; i < arr.Length; ++i)
        {
            cb.Items.Add(arr[i].ToString());
        }
    }

    public int set(T value)
    {
        int i;
        int ret = -1;
        
        for (i = 0; i < m_arr.Length; ++i)
        {
            // Matches by ToString text, not Equals, so distinct values with the same text select
            // the first one.
            if (m_arr[i].ToString() == value.ToString())
            {
                m_cb.SelectedIndex = i;
                ret = 0;
                break;
            }
        }

        return ret;
    }

    public bool isSet()
    {
        bool ret;

        if (m_cb.SelectedIndex >= 0 && m_cb.SelectedIndex < m_arr.Length)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }
        
        return ret;
    }

    public T get()
    {
        // Call isSet first; with no selection SelectedIndex is -1 and indexing the array throws.
        T ret = m_arr[m_cb.SelectedIndex];
        return ret;
    }

    public void register_SelectedIndexChanged(EventHandler handler)
    {
        m_cb.SelectedIndexChanged += handler;
    }
}
