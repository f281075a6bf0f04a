/*
 * Drives the configuration tab from the current device in m_properties. repaint shows a grid for
 * each DiSEqC group the device uses, shows the LNB input labels and pictures, and rebuilds the
 * Setup menu. Each grid has a CTabGroup with its own group bit. Remove and satellite buttons carry
 * their index or Input in Tag, and their handlers change the device before redrawing. A Setup menu
 * choice applies its change through a closure, then repaints, so the menu is rebuilt with new
 * checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Configuration tab: one grid for each DiSEqC group (masks 1, 2, 4, 8), the LNB input choice and
/// the setup menu of the current device.
/// </summary>
public class CTabDevConfig : CWWPanel, ITabGrpCb
{
	/// <summary>
	/// One Input for each satellite button, in the order of the button texts set in the
	/// constructor.
	/// </summary>
	private static Input[] INPUTS = {
		new Input(Input.LNB.QUATTRO, Input.SAT.AB),
		new Input(Input.LNB.WIDEBAND, Input.SAT.A),
		new Input(Input.LNB.WIDEBAND, Input.SAT.B) };
	/// <summary>
	/// The choices of the quattro input submenu, in menu order.
	/// </summary>
	private static Input.SAT[] CHAINED = { Input.SAT.AB, Input.SAT.A, Input.SAT.B, Input.SAT.C, Input.SAT.D, Input.SAT.CD };

	private IProperties m_properties = null;
	private Panel m_sat = null;
	private DataGridView[] m_grid = null;
	private CTabGroup[] m_group = null;
	private Button[] m_remove = null;
	private Button[] m_satellite = null;
	private Label[] m_label = null;
	private PictureBox[] m_picture = null;
	private ToolStripMenuItem m_setup = null;

	public CTabDevConfig(Panel panel,
		Panel sat,
		IProperties properties,
		DataGridView[] grid,
		Button[] remove,
		Button[] satellite,
		Label[] label,
		PictureBox[] picture) : base(panel)
	{
		m_properties = properties;
		m_sat = sat;
		m_grid = grid;
		m_remove = remove;
		m_satellite = satellite;
		m_label = label;
		m_picture = picture;
		m_setup = new ToolStripMenuItem("Setup");

		// Group i gets bit 1 << i, so the grids stand for masks 1, 2, 4 and 8 in order; the remove
		// array must be at least as long as grid.
		m_group = new CTabGroup[grid.Length];
		for (int i = 0; i < grid.Length; i++)
		{
			m_group[i] = new CTabGroup(properties, this, grid[i], 1 << i);
			m_remove[i].Text = "-";
			// The Tag holds the grid index that remove_Click reads back.
			m_remove[i].Tag = i;
			m_remove[i].Click += new EventHandler(remove_Click);
			m_properties.Define.setTip(m_remove[i], "Remove the selected channel from DiSEqC group " + (i + 1));
		}

		// texts and INPUTS each hold three entries, so the satellite array must have no more than
		// three buttons.
		string[] texts = { "Quattro LNB", "Wideband LNB A", "Wideband LNB B" };
		for (int i = 0; i < satellite.Length; i++)
		{
			m_satellite[i].Text = texts[i];
			m_satellite[i].Tag = INPUTS[i];
			m_satellite[i].Click += new EventHandler(satellite_Click);
		}
	}

	/// <summary>
	/// Editing a configuration needs no programmer, so nothing here waits for one.
	/// </summary>
	public void onConnection(bool programmer, bool device)
	{
	}

	/// <summary>
	/// The setup options of the current device, built when the view shows it.
	/// </summary>
	public ToolStripMenuItem Setup
	{
		get
		{
			return m_setup;
		}
	}

	private void build(CDevice dev)
	{
		// The menu is rebuilt from empty on every call, so its checks follow the device; with no
		// device it stays empty and disabled.
		m_setup.DropDownItems.Clear();
		m_setup.Enabled = (dev != null);
		if (dev == null) return;

		// Makes four options: Unicable, Unicable + Legacy, Static and Static + Legacy. The one
		// matching both the mode and the legacy flag is checked.
		foreach (CDevice.MODE mode in new CDevice.MODE[] { CDevice.MODE.Unicable, CDevice.MODE.Static })
		{
			foreach (bool legacy in new bool[] { false, true })
			{
				// Each delegate captures its own copies of the loop values.
				CDevice.MODE m = mode;
				bool l = legacy;
				item(m_setup, mode + (legacy ? " + Legacy" : ""), dev.Mode == mode && dev.ModeLegacy == legacy,
					delegate { dev.setMode(m, l); });
			}
		}
		// The chained input choice exists only while a quattro LNB feeds the device.
		if (dev.SupportSatelliteInput && dev.InputSrc != null && dev.InputSrc.Lnb == Input.LNB.QUATTRO)
		{
			ToolStripMenuItem input = new ToolStripMenuItem("Quattro LNB input");
			m_setup.DropDownItems.Add(input);
			foreach (Input.SAT sat in CHAINED)
			{
				Input.SAT s = sat;
				item(input, (sat == Input.SAT.AB) ? "SAT A and B" : "Chained SAT " + sat, dev.InputSrc.Sat == sat,
					delegate { dev.InputSrc = new Input(Input.LNB.QUATTRO, s); });
			}
		}
		if (dev.SupportRemap)
		{
			bool map = dev.CssMask != 0;
			// map is read at build time. Each click repaints and rebuilds the menu, so the toggle
			// sets the mask to 0 while a map is on and to 1 while it is off.
			item(m_setup, "UB map", map, delegate { dev.CssMask = map ? 0 : 1; });
		}
		if (dev.SupportDacParam)
		{
			ToolStripMenuItem dac = new ToolStripMenuItem("DAC attenuation");
			m_setup.DropDownItems.Add(dac);
			// One option for each dB step from the minimum to the maximum, both included.
			for (int db = CDevice.DAC_ATTENUATION_MIN; db <= CDevice.DAC_ATTENUATION_MAX; db++)
			{
				int d = db;
				item(dac, db + " dB", dev.DacAttenuation == db, delegate { dev.DacAttenuation = d; });
			}
		}
		if (dev.Type == DEVICE.MAXLINEAR)
		{
			item(m_setup, "RS232", dev.RS232, delegate { dev.RS232 = !dev.RS232; });
		}
	}

	/// <summary>
	/// Adds one option; choosing it applies the change, then refreshes the grids and this menu.
	/// </summary>
	private void item(ToolStripMenuItem parent, string text, bool check, Action change)
	{
		ToolStripMenuItem option = new ToolStripMenuItem(text);
		option.Checked = check;
		option.Click += delegate {
			change();
			repaint();
		};
		parent.DropDownItems.Add(option);
	}

	public void copy(DataGridView grid)
	{
		foreach (CTabGroup group in m_group)
		{
			group.copy(grid);
		}
	}

	public void updateMapping()
	{
		refresh(m_properties.Device);
	}

	protected override void repaint()
	{
		CDevice dev = m_properties.Device;
		refresh(dev);
		showInput(dev);
		build(dev);
		if (dev != null)
		{
			// Picture 0 holds the device preview; the other pictures belong to the input choice.
			m_picture[0].Image = m_properties.Define.get_Preview(dev.Item.ToString());
		}
	}

	/// <summary>
	/// Shows a grid for each DiSEqC group of the device, filled from the device.
	/// </summary>
	private void refresh(CDevice dev)
	{
		for (int i = 0; i < m_group.Length; i++)
		{
			// A grid shows only when the device's DiSEqC mask has its group bit; mask 5 shows
			// grids 0 and 2.
			bool visible = (dev != null) && ((dev.DiseqcMask & m_group[i].Mask) != 0);
			m_grid[i].Visible = visible;
			m_remove[i].Visible = visible;
			if (!visible) continue;

			int count = 0;
			for (int ub = 0; ub < dev.UserBandCount; ub++)
			{
				// Counts this group's user bands that use EN50607; the count is handed to onMap.
				if (((dev.get_Group(ub) & m_group[i].Mask) != 0) && dev.get_EN50607(ub)) count++;
			}
			m_group[i].visibility(dev);
			m_group[i].onMap(dev, dev.SupportRemap && dev.CssMask != 0, count);
		}
	}

	/// <summary>
	/// The input choice, for the devices that take a wideband LNB: the quattro LNB on its label and
	/// picture, or a wideband LNB on those of each satellite it feeds.
	/// </summary>
	private void showInput(CDevice dev)
	{
		bool wideband = (dev != null) && dev.SupportWideBand;
		Input input = (dev != null) ? dev.InputSrc : null;
		bool quattro = wideband && input.Lnb == Input.LNB.QUATTRO;
		// satA shows unless only B is fed, and satB unless only A is, so input AB shows both.
		bool satA = wideband && !quattro && input.Sat != Input.SAT.B;
		bool satB = wideband && !quattro && input.Sat != Input.SAT.A;

		m_sat.Visible = wideband;
		foreach (Button button in m_satellite) button.Visible = wideband;
		bool[] shown = { quattro, satA, satB };
		for (int i = 0; i < shown.Length; i++)
		{
			m_label[i].Visible = shown[i];
			// Pictures are shifted by one because picture 0 is the device preview.
			m_picture[i + 1].Visible = shown[i];
		}
	}

	private void remove_Click(object sender, EventArgs e)
	{
		int i = (int)((Button)sender).Tag;
		CDevice dev = m_properties.Device;
		if (dev == null || m_grid[i].CurrentCell == null) return;
		int row = m_grid[i].CurrentCell.RowIndex;
		// The selected row is taken as the user band index, and only this grid's group bit is
		// cleared from it.
		dev.set_Group(row, dev.get_Group(row) & ~m_group[i].Mask);
		refresh(dev);
	}

	private void satellite_Click(object sender, EventArgs e)
	{
		CDevice dev = m_properties.Device;
		if (dev == null) return;
		dev.InputSrc = (Input)((Button)sender).Tag;
		// A full repaint follows, since the input choice changes the pictures and the Setup menu
		// as well as the grids.
		repaint();
	}
}
