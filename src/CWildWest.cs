/*
 * Thin wrappers that bind WinForms controls to typed arrays, plus a few pieces of satellite
 * command code. The list, combo and checked-list wrappers keep a backing array in the same order
 * as the control's items, so a selected index is also an index into the array. CWWListView lays
 * out a CList as one tile group per row and records how many tiles each row made, so a flat tile
 * index can be mapped back to its row. CFilter holds a send buffer and options, and turns into a
 * CFrame through build or the implicit conversion. CPopUp wraps file dialogs and message boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection.Emit;

/// <summary>
/// Mirrors arr into the list box as strings in the same order, so the control's index addresses
/// m_arr directly.
/// </summary>
public class CWWListBox<T>
{
	private System.Windows.Forms.ListBox m_lb;
	private T[] m_arr;
	public int SelectedIndex { get { return m_lb.SelectedIndex; } }
	public int Count { get { return m_arr.Length; } }
	/// <summary>
	/// Needs a selected entry; the selected index is used directly as the array index.
	/// </summary>
	public T Item { get { return m_arr[m_lb.SelectedIndex]; } }
	
	public CWWListBox(System.Windows.Forms.ListBox lb, T[] arr)
	{
		m_lb = lb;
		m_arr = arr;
	
		for (int i1 = 0; i1 < arr.Length; i1 += 1)
		{
			lb.Items.Add(arr[i1].ToString());
		}
	}
	
	public void register_SelectedIndexChanged(System.EventHandler handler)
	{
		m_lb.SelectedIndexChanged += handler;
	}
	
	public void register_DoubleClick(System.EventHandler handler)
	{
		m_lb.DoubleClick += handler;
	}
} // class CWWListBox<T>

public class CWWCheckBox
{
	private CheckBox m_cb;
	
	public CWWCheckBox(CheckBox cb)
	{
		m_cb = cb;
	}
	
	/// <summary>
	/// Always returns 0.
	/// </summary>
	public int set(bool @checked)
	{
		m_cb.Checked = @checked;
		
		return 0;
	}
	
	public bool get()
	{
		return m_cb.Checked;
	}
	
	public void register_CheckedChanged(System.EventHandler handler)
	{
		m_cb.CheckedChanged += handler;
	}
} // class CWWCheckBox

/// <summary>
/// Keeps at most one item checked: the constructor checks only idx, and every selection change or
/// double click leaves only the selected item checked.
/// </summary>
public class CWWCheckedListBox<T>
{
	private System.Windows.Forms.CheckedListBox m_clb;
	private T[] m_arr;
	private EventHandler m_handler;
	/// <summary>
	/// Indexes by the first checked item, so at least one item must be checked.
	/// </summary>
	public T Item { get { return m_arr[getItemChecked()]; } }
	public int Index { get { return getItemChecked(); } }

	public CWWCheckedListBox(System.Windows.Forms.CheckedListBox clb, T[] arr, int idx)
	{
		m_clb = clb;
		m_arr = arr;
		m_handler = null;
	
		clb.Items.Clear();
		for (int i1 = 0; i1 < arr.Length; i1 += 1)
		{
			clb.Items.Add(arr[i1]);
		}
		
		// Only the item at idx ends up checked; an idx outside the range leaves none checked.
		for (int i2 = 0; i2 < m_clb.Items.Count; i2 += 1)
		{
			m_clb.SetItemChecked(i2, (i2 == idx));
		}
		
		// Both events go to the same private handler, which enforces the single check and then
		// forwards to the handler registered by the caller.
		m_clb.SelectedIndexChanged += new System.EventHandler(this.selectedIndexChanged);
		m_clb.DoubleClick += new System.EventHandler(this.selectedIndexChanged);
	}
	
	/// <summary>
	/// Replaces any earlier handler instead of adding to it.
	/// </summary>
	public void register_SelectedIndexChanged(System.EventHandler handler)
	{
		m_handler = handler;
	}
	
	/// <summary>
	/// Returns the lowest checked index, or -1 when nothing is checked.
	/// </summary>
	private int getItemChecked()
	{
		int index;
	
		for (index = 0; index < m_clb.Items.Count; index += 1)
		{
			if (m_clb.GetItemChecked(index))
			{
				return index;
			}
		}
	
		return -1;
	}
	
	private void selectedIndexChanged(object sender, System.EventArgs e)
	{
		for (int i1 = 0; i1 < m_clb.Items.Count; i1 += 1)
		{
			// Checks the selected item and unchecks the rest; with no selection (-1) every item is
			// unchecked.
			m_clb.SetItemChecked(i1, (i1 == m_clb.SelectedIndex));
		}
		
		if (m_handler != null) m_handler(sender, e);
	}
} // class CWWCheckedListBox<T>

public abstract class CList
{
	public abstract string[] getColumn();
	public abstract int getNbEntries();
	public abstract string getRowName(int idx);
	public abstract string[] getRow(int idx);
	public abstract bool[] isVisible();
} // class CList

/// <summary>
/// Shows each CList row as a tile group; m_entries[i] counts the tiles made for row i, which getRow
/// and refresh need to turn a flat tile index back into a row.
/// </summary>
public class CWWListView
{
	private System.Windows.Forms.ListView m_lw;
	private CList m_list;
	private int[] m_entries;
	private int m_columnsNb;

	public CWWListView(System.Windows.Forms.ListView lw)
	{
		m_lw = lw;
		m_list = null;
		
		m_lw.Items.Clear();
		m_lw.Columns.Clear();
		m_lw.Groups.Clear();
		m_lw.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
		// Two headers, because each tile carries two texts: the column name and the row's value.
		System.Windows.Forms.ColumnHeader[] aColumnHeader = new System.Windows.Forms.ColumnHeader[2];
		aColumnHeader[0] = new System.Windows.Forms.ColumnHeader();
		aColumnHeader[1] = new System.Windows.Forms.ColumnHeader();
		m_lw.Columns.AddRange(aColumnHeader);
		m_lw.MultiSelect = false;
		m_lw.UseCompatibleStateImageBehavior = false;
		m_lw.View = System.Windows.Forms.View.Tile;
	} // CWWListView()
	
	public void register_ItemSelectionChanged(ListViewItemSelectionChangedEventHandler handler)
	{
		m_lw.ItemSelectionChanged += handler;
	} // register_ItemSelectionChanged()

	/// <summary>
	/// Rebuilds all groups and tiles from the list. The CList must return arrays of getColumn's
	/// length from isVisible and getRow.
	/// </summary>
	public void setList(CList list)
	{
		System.Windows.Forms.ListViewGroup group;
		System.Windows.Forms.ListViewItem item;
		bool[] visible = null;
		string[] strings = null;
		string[] array = null;
		
		m_list = list;
		
		m_lw.Items.Clear();
		m_lw.Groups.Clear();

		array = m_list.getColumn();

		m_columnsNb = array.Length;

		visible = m_list.isVisible();
		// When the visibility array does not match the column count, the view is left empty.
		if (visible.Length != m_columnsNb) return;
		
		m_entries = new int[list.getNbEntries()];
		for (int i1 = 0; i1 < (m_entries.Length); i1++)
		{
			strings = m_list.getRow(i1);

			m_entries[i1] = 0;
			
			group = new System.Windows.Forms.ListViewGroup(m_list.getRowName(i1), System.Windows.Forms.HorizontalAlignment.Left);
			m_lw.Groups.Add(group);
			 
			for (int i2 = 0; i2 < m_columnsNb; i2++)
			{
				// A null row still gets its group, but no tiles, so its count stays 0.
				if ((strings != null) && (visible[i2]))
				{
					string[] texts = new string[] { array[i2], strings[i2] };
					item = new System.Windows.Forms.ListViewItem(texts, -1);
					item.Group = group;
					m_lw.Items.Add(item);
					m_entries[i1] += 1;
				}
			}
		}
    } // setList()
    
    /// <summary>
    /// Subtracts each row's tile count until idx goes negative. Example: counts {2,3}, idx 3 gives
    /// 3-2=1, then 1-3=-2, so row 1. Returns -1 past the last tile.
    /// </summary>
    public int getRow(int idx)
    {
		int i1;

		for (i1 = 0; i1 < m_entries.Length; i1++)
		{
		   idx -= m_entries[i1];
		   
		   if (idx < 0) return i1;
		}

		return -1;
    } // getRow()
    
    /// <summary>
    /// Re-reads the row that owns tile idx and rewrites the value text of that row's tiles in
    /// place, without rebuilding the view.
    /// </summary>
    public void refresh(int idx)
    {
    	int listIndex;
    	int itemIndex;
    	int realIndex = getRow(idx);
		string[] array = null;
		bool[] visible = null;

		if (realIndex < 0) return;

    	array = m_list.getRow(realIndex);
    	if (array.Length != m_columnsNb) return;
    	
    	visible = m_list.isVisible();
    	if (visible.Length != m_columnsNb) return;
    	
    	// Finds the flat index of the row's first tile. With counts {2,3} and idx 3, the loop adds
    	// 2, then stops because 2+3>3, so listIndex is 2.
    	listIndex = 0;
    	for (itemIndex = 0; itemIndex < m_entries.Length; itemIndex += 1)
    	{
    		if (listIndex + m_entries[itemIndex] > idx) break;
    		listIndex += m_entries[itemIndex];
    	}
    	
    	// Tiles were created only for visible columns, in column order, so walking the visible
    	// columns again visits the row's tiles one by one.
    	for (int i1 = 0; i1 < m_columnsNb; i1++)
		{
			if (visible[i1])
			{
				int i2 = listIndex;
				m_lw.Items[i2].SubItems[1].Text = array[i1]; listIndex += 1;
			}
		}
    } // refresh()

} // class CWWListView

public class CWWDataGridView
{
	/// <summary>
	/// Fills a combo column with the strings in arr.
	/// </summary>
	public class y
	{
		private DataGridViewComboBoxColumn m_cb;
		private String m_ext;
		private String[] m_arr;

		public bool Visible
		{
			get { return ((DataGridViewColumn)m_cb).Visible; }
			set { ((DataGridViewColumn)m_cb).Visible = value; }
		} // Visible
		
		public y(DataGridViewComboBoxColumn cb, String[] arr, bool useless)
		{
			m_cb = cb;
			m_ext = null;
			m_arr = arr;
			
			m_cb.Items.Clear();
			for (int i1 = 0; i1 < m_arr.Length; i1++)
			{
				m_cb.Items.Add(m_arr[i1]);
			}
		} // y()
	} // class y

	/// <summary>
	/// Fills a combo column with the integers first..last inclusive, each followed by ext. Example:
	/// first 1, last 3, ext "x" gives "1x", "2x", "3x".
	/// </summary>
	public class z
	{
		private DataGridViewComboBoxColumn m_cb;
		private String m_ext;
		private int[] m_arr;

		public bool Visible
		{
			get { return ((DataGridViewColumn)m_cb).Visible; }
			set { ((DataGridViewColumn)m_cb).Visible = value; }
		} // Visible

		public z(DataGridViewComboBoxColumn cb, int first, int last, String ext)
		{
			m_cb = cb;
			// A null suffix becomes an empty string, so the item texts never contain "null".
			m_ext = ext; if (m_ext == null) m_ext = "";
			m_arr = new int[last - first + 1];
			
			for (int i1 = 0; i1 < m_arr.Length; i1++)
			{
				m_arr[i1] = first + i1;
			}
			
			m_cb.Items.Clear();
			for (int i2 = 0; i2 < m_arr.Length; i2++)
			{
				int i3 = m_arr[i2];
				m_cb.Items.Add(i3.ToString() + m_ext);
			}
		}
		
		
		/// <summary>
		/// Returns the displayed combo item for a value, found by its position in the parallel
		/// array, or null when the value is not in the range.
		/// </summary>
		public Object getItem(int key)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1 += 1)
			{
				if (key == m_arr[i1])
				{
					return m_cb.Items[i1];
				}
			}
			
			return null;
		} // getItem()
		
		/// <summary>
		/// Maps a displayed text back to its value; text that matches no item gives the first
		/// value.
		/// </summary>
		public int get(String str)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1 += 1)
			{
				if (str == m_cb.Items[i1].ToString())
				{
					return m_arr[i1];
				}
			}
			
			return m_arr[0];
		} // get()
	} // class z
	
	/// <summary>
	/// Shows each POLARIZATION value by its ToString text; getItem and get convert between values
	/// and texts through the shared index.
	/// </summary>
	public class aa
	{
		private DataGridViewComboBoxColumn m_cb;
		private String m_ext;
		private POLARIZATION[] m_arr;

		public bool Visible
		{
			get { return ((DataGridViewColumn)m_cb).Visible; }
			set { ((DataGridViewColumn)m_cb).Visible = value; }
		} // Visible

		public aa(DataGridViewComboBoxColumn cb, POLARIZATION[] arr)
		{
			m_cb = cb;
			m_ext = null;
			m_arr = arr;
			
			m_cb.Items.Clear();
			for (int i1 = 0; i1 < m_arr.Length; i1++)
			{
				m_cb.Items.Add(((POLARIZATION)m_arr[i1]).ToString());
			}
		} // aa()
		
		public Object getItem(POLARIZATION key)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1 += 1)
			{
				if (key == m_arr[i1])
				{
					return m_cb.Items[i1];
				}
			}
			
			return null;
		} // getItem()
		
		public POLARIZATION get(String str)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1 += 1)
			{
				if (str == m_cb.Items[i1].ToString())
				{
					return m_arr[i1];
				}
			}
			
			return m_arr[0];
		} // get()
	} // class aa
	
	/// <summary>
	/// Same mapping for POSITION values, except the set of values can grow and shrink after
	/// construction.
	/// </summary>
	public class ab
	{
		private DataGridViewComboBoxColumn m_cb;
		private String m_ext;
		private POSITION[] m_arr;

		public bool Visible
		{
			get { return ((DataGridViewColumn)m_cb).Visible; }
			set { ((DataGridViewColumn)m_cb).Visible = value; }
		} // Visible

		public ab(DataGridViewComboBoxColumn cb, POSITION[] arr)
		{
			m_cb = cb;
			m_ext = null;
			m_arr = arr;
			
			m_cb.Items.Clear();
			for (int i1 = 0; i1 < m_arr.Length; i1++)
			{
				m_cb.Items.Add(((POSITION)((Object)m_arr[i1])).ToString());
			}
		} // ab()
		
		/// <summary>
		/// Ignores a duplicate key; otherwise it copies the array into one that is one longer and
		/// appends the key to the array and to the combo items.
		/// </summary>
		public void add(POSITION key)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1++)
			{
				if (key == m_arr[i1])
				{
					return; // key already exists
				}
			}
			
			POSITION[] real = new POSITION[m_arr.Length + 1];
			
			for (int i2 = 0; i2 < m_arr.Length; i2++)
			{
				real[i2] = m_arr[i2];
			}
			
			real[m_arr.Length] = key;
			
			m_cb.Items.Add((System.Object)key);
			
			m_arr = real;
		}
		
		/// <summary>
		/// Removes only the first matching key, shifting later entries down one place, and removes
		/// the combo item at the same index; a missing key changes nothing.
		/// </summary>
		public void remove(POSITION key)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1++)
			{
				if (key == m_arr[i1])
				{
					POSITION[] real = new POSITION[m_arr.Length - 1];
					
					for (int i2 = 0; i2 < i1; i2++)
					{
						real[i2] = m_arr[i2];
					}
					
					for (int i3 = i1; i3 < real.Length; i3++)
					{
						real[i3] = m_arr[i3 + 1];
					}
					
					// The item is removed at the same index as the array entry so the two stay in
					// step.
					m_cb.Items.RemoveAt(i1);
					m_arr = real;
					return;
				}
			}
		}
		
		public Object getItem(POSITION key)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1 += 1)
			{
				if (key == m_arr[i1])
				{
					return m_cb.Items[i1];
				}
			}
			
			return null;
		} // getItem()
		
		public POSITION get(String str)
		{
			for (int i1 = 0; i1 < m_arr.Length; i1 += 1)
			{
				if (str == m_cb.Items[i1].ToString())
				{
					return m_arr[i1];
				}
			}
			
			return m_arr[0];
		} // get()
	} // class ab
} // class CWWDataGridView

/// <summary>
/// Calls repaint each time the panel becomes visible; subclasses override repaint to refresh their
/// contents.
/// </summary>
public class CWWPanel
{
	protected System.Windows.Forms.Panel m_panel;

	public CWWPanel(System.Windows.Forms.Panel panel)
	{
		m_panel = panel;
		panel.VisibleChanged += new System.EventHandler(this.VisibleChanged);
	}
	
	protected virtual void repaint() {}
	
	private void VisibleChanged(object sender, EventArgs e)
	{
		if (m_panel.Visible)
		{
			repaint();
		}
	}
} // class CWWPanel

public unsafe partial class CMicroChip : IDisposable
{
	private HINSTANCE__* m_dll;
	private mpUsbApiDll* m_api;

	/// <summary>
	/// Frees the API object before the library it was loaded from.
	/// </summary>
	private void destroy()
	{
		if (m_api != null)
		{
			Module1.delete(m_api);
		}
		
		if (m_dll != null)
		{
			Module1.FreeLibrary(m_dll);
		}
	}
	
	/// <summary>
	/// Forwards to the three-argument overload with fixed ids.
	/// </summary>
	private void* open(uint direction)
	{
		return open((ushort)1240, (ushort)12, direction);
	}

	/// <summary>
	/// Releases only on the disposing path; there is no finalizer here that would call it with
	/// false.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			destroy();
		}
	}
	
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
} // class CMicroChip

public class CPopUp
{
	public enum EXT
	{
		TXT = 0,
		BIN = 1,
		DSQ = 2,
		LAST = 3
	}

	public static String open(String title, String filter)
	{
		using (OpenFileDialog dialog = new OpenFileDialog())
		{
			dialog.Filter = filter;
			dialog.Title = title;
			if (dialog.ShowDialog() != DialogResult.OK) return null;
			return dialog.FileName;
		}
	}
	
	public class File
	{
		public String name;
		public EXT ext;
		
		public File(String filename, EXT extension)
		{
			name = filename;
			ext = extension;
		}
	} // File
	
	/// <summary>
	/// previous must not be null. It preselects the filter that matches previous.ext, and the
	/// returned extension comes from the filter the user ends with.
	/// </summary>
	public static File save(String title, EXT[] ext, File previous)
	{
		using (SaveFileDialog dialog = new SaveFileDialog())
		{
			dialog.Filter = filter(ext);
			dialog.Title = title;
			dialog.FileName = previous.name;
			for (int i1 = 0; i1 < ext.Length; i1++)
			{
				// FilterIndex is 1-based. Example: ext {TXT, DSQ} and a previous DSQ file give
				// FilterIndex 2.
				if (previous.ext == ext[i1])
					dialog.FilterIndex = i1 + 1;
			}
			if (dialog.ShowDialog() == DialogResult.OK && dialog.FileName != "")
			{
				return new File(dialog.FileName, ext[dialog.FilterIndex - 1]);
			}
			else
			{
				return null;
			}
		}
	}
	
	public static void warn(String msg)
	{
		// A null message shows nothing.
		if (msg == null) return;
		System.Windows.Forms.MessageBox.Show(msg, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
	
	public static void info(String msg)
	{
		System.Windows.Forms.MessageBox.Show(msg, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
	}
	
	public static bool okCancel(String msg)
	{
		if (System.Windows.Forms.MessageBox.Show(msg, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
		{
			return true;
		}
		return false;
	}
	
	public static bool yesNo(String msg)
	{
		if (System.Windows.Forms.MessageBox.Show(msg, "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Joins one "description|pattern" pair per extension with "|". An unsupported value such as
	/// LAST makes the whole result null.
	/// </summary>
	private static String filter(EXT[] ext)
	{
		String filter = null;
	
		for (int i1 = 0; i1 < ext.Length; i1++)
		{
			if (i1 > 0) filter += "|";
			switch (ext[i1])
			{
			case EXT.TXT: filter += "Text File (*.txt)|*.txt"; break;
			case EXT.BIN: filter += "Binary File (*.bin)|*.bin"; break;
			case EXT.DSQ: filter += "DiSEqC File (*.dsq)|*.dsq"; break;
			default: return null;
			}
		}
		
		return filter;
	}
} // class CPopUp

public class CFrame
{
	private String m_name;
	private CMD m_cmd;
	private byte[] m_send;
	private byte[] m_receive;
	private bool m_init;
	private bool m_term;

	/// <summary>
	/// toggle picks the toggling or non-toggling variant. A nonzero receive switches to the 2.0
	/// command and allocates a reply buffer of that many bytes.
	/// </summary>
	public CFrame(String name, bool toggle, byte[] frame, int receive, bool init, bool term)
	{
		m_name = name;
		m_cmd = (toggle) ? CMD.CMD_DISEQC_1_x : CMD.CMD_DISEQC_1_x_NO_TOGGLING;
		m_send = frame;
		m_receive = null;
		m_init = init;
		m_term = term;
	
		if (receive != 0)
		{
			m_cmd = (toggle) ? CMD.CMD_DISEQC_2_0 : CMD.CMD_DISEQC_2_0_NO_TOGGLING;
			m_receive = new byte[receive];
		}
	}
	
	public String Name { get { return m_name; } }
	public CMD Cmd { get { return m_cmd; } }
	public byte[] Send { get { return m_send; } }
	public byte[] Receive { get { return m_receive; } }
	public bool Init { get { return m_init; } }
	public bool Term { get { return m_term; } }
	
	public override String ToString() { return Name; }
} // class CFrame

public class CFilter
{
	protected string m_name;
	protected int m_nb;
	protected byte[] m_send;
	protected byte[] m_rcv;

	protected bool m_init;
	protected bool m_term;

	private bool m_toggle;

	protected uint m_type;	

	/// <summary>
	/// Lets a filter be passed wherever a CFrame is expected; the result is null when the send
	/// buffer is empty.
	/// </summary>
	public static implicit operator CFrame(CFilter filter)
	{
		return filter.build();
	}
	
	public virtual CFrame build()
	{
		if (m_send.Length < 1) return null;
		
		return new CFrame(Name, Toggle, m_send, m_nb, m_init, m_term);
	}
	
	/// <summary>
	/// The base filter accepts only a missing reply: null with size 0 gives 0, anything else gives
	/// -1.
	/// </summary>
	public virtual int check(byte[] arr, int size)
	{
		if ((arr == null) && (size == 0))
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}
	
	public override String ToString() { return Name; }
	
	public void clear()
	{
		m_rcv = null;
	}
	
	/// <summary>
	/// Support maps each device to the minimum firmware version it needs. Starting every entry at 0
	/// means Feature passes for any firmware until a subclass raises it.
	/// </summary>
	protected CFilter(String name, int sendMax, int rcvMax)
	{
		m_name = name;
		m_nb = rcvMax;
		m_rcv = null;
		m_init = false;
		m_term = false;
		m_type = 0;
		Support = new Dictionary<DEVICE, uint>();
		Support.Add(DEVICE.MAXLINEAR, 0x00000000);
		Support.Add(DEVICE.ENTROPIC, 0x00000000);
		Support.Add(DEVICE.BROADCOM, 0x00000000);
		m_send = new byte[sendMax];
		Toggle = true;
	}

	/// <summary>
	/// Flag values are distinct powers of two, so several can be OR-ed into m_type.
	/// </summary>
	public enum TYPE
	{
		UNICABLE_I = 1,
		UNICABLE_II = 2,
		OPEN = 16,
		READ = 32,
		WRITE = 64,
		CLOSE = 128,
		CUSTOM = 256,
		PASSWORD = 4096
	}

	protected virtual String Name
	{
		get { return m_name; }
	}

	[System.ComponentModel.Browsable(false)]
	public uint Type
	{
		get { return m_type; }
	} // Type

	[System.ComponentModel.Browsable(false)]
	public virtual bool Toggle
	{
		get { return m_toggle; }
		set { m_toggle = value; }
	} // Toggle

	[System.ComponentModel.Browsable(false)]
	public bool Rising
	{
		get { return m_init; }
	} // Rising

	[System.ComponentModel.Browsable(false)]
	public bool Falling
	{
		get { return m_term; }
	} // Falling
	
	private Dictionary<DEVICE, uint> m_support;
	protected Dictionary<DEVICE, uint> Support
	{
		get { return m_support; }
		set { m_support = value; }
	}
	
	/// <summary>
	/// A 4-byte firmware array is packed big-endian, so {0,1,2,3} becomes 0x00010203. Otherwise a
	/// fixed per-device default is used, which is 0 for devices not listed. True when the result is
	/// at least version.
	/// </summary>
	public static bool Feature(DEVICE type, byte[] firmware, uint version)
	{
		uint feature = 0;
	
		if ((firmware == null) || (firmware.Length != 4))
		{
			if (type == DEVICE.ENTROPIC)
			{
				feature = 0x00000007;
			}
			else if (type == DEVICE.BROADCOM)
			{
				feature = 0x000A0000;
			}
		}
		else
		{
			feature = (uint)((firmware[0] << 24) | (firmware[1] << 16) | (firmware[2] << 8) | (firmware[3]));
		}
	
		return (feature >= version);
	}
	
	public static bool Feature(DEVICE type, byte[] firmware, CFilter filter)
	{
		// False when there is no filter or the device has no entry in its Support table.
		if ((filter == null) || (filter.Support.ContainsKey(type) == false)) return false;
		
		return Feature(type, firmware, filter.Support[type]);
	}
	
	/// <summary>
	/// True when the first size bytes of data equal the send buffer; false for null data or when
	/// size is larger than the buffer.
	/// </summary>
	protected bool compare(byte[] data, int size)
	{
		if ((data == null) || (m_send.Length < size)) return false;
	
		for (int i1 = 0; i1 < size; i1++)
		{
			if (data[i1] != m_send[i1]) return false;
		}
		
		return true;
	}
	
	protected bool compare(byte[] data)
	{
		return compare(data, m_send.Length);
	}
	
	/// <summary>
	/// Overwrites the send buffer with data, then resizes it to data's length, so a shorter data
	/// array also shortens the buffer.
	/// </summary>
	protected void apply(byte[] data)
	{
		for (int i1 = 0; i1 < data.Length; i1++)
		{
			m_send[i1] = data[i1];
		}
		
		if (data.Length != m_send.Length)
		{
			Array.Resize(ref m_send, data.Length);
		}
	}
} // class CFilter

class CUnicableI : CFilter
{
	/// <summary>
	/// Requires at least three bytes, 0xE0 first, and 0x00, 0x10 or 0x11 second.
	/// </summary>
	public static bool sanityCheck(byte[] data)
	{
		if (data.Length <= 2) return false;
		if (data[0] != 0xE0) return false;
		if ((data[1] != 0x00) && (data[1] != 0x10) && (data[1] != 0x11)) return false;
		return true;
	}
	
	/// <summary>
	/// Passes 0 as the receive size, so frames built from this filter never expect a reply. sendMax
	/// must be at least 3 for the three header bytes written below.
	/// </summary>
	protected CUnicableI(String name, byte cmd, int sendMax) : base(name, sendMax, 0)
	{
		m_type |= (uint)TYPE.UNICABLE_I;
		
		m_send[0] = 0xE0;
		m_send[1] = 0x00;
		m_send[2] = cmd;
	}
	
	protected override String Name
	{
		get { return "[50494] " + m_name; }
	}
} // class CUnicableI
