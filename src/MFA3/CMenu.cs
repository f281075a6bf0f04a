/*
 * Builds the main menu bar and keeps its items enabled to match the program's state. update sets
 * each item from three things: the programmer flag given to onConnection, whether a device is
 * loaded, and whether the configuration view is shown. It runs when a top menu opens, when the
 * connection changes and when a setup menu is set. Most items act by setting m_properties.View or
 * posting a CRequest to m_properties.Request; opening a file goes through the IMenuCb callback.
 */
using System;
using System.Windows.Forms;

namespace MFA3
{
	/// <summary>
	/// The main menu. Each item is enabled only when it can act: a device loaded, the programmer
	/// answering, the view it needs.
	/// </summary>
	public class CMenu
	{
		private IMenuCb m_cb;
		private MenuStrip m_menu;
		private IProperties m_properties;
		/// <summary>
		/// Whether a programmer is connected, as last reported to onConnection; false until then.
		/// </summary>
		private bool m_programmer;
		private ToolStripMenuItem m_setup;
		private ToolStripMenuItem m_save;
		private ToolStripMenuItem m_read;
		private ToolStripMenuItem m_write;
		private ToolStripMenuItem m_status;
		private ToolStripMenuItem m_userBands;
		private ToolStripMenuItem m_restore;
		private ToolStripMenuItem m_update;
		private ToolStripMenuItem m_readProgrammer;
		private ToolStripMenuItem m_writeProgrammer;
		private ToolStripMenuItem m_script;
		private ToolStripMenuItem m_console;

		public CMenu(IMenuCb cb, MenuStrip menu, IProperties properties)
		{
			m_cb = cb;
			m_menu = menu;
			m_properties = properties;
			m_programmer = false;

			ToolStripMenuItem file = top("&File");
			item(file, "&Open...", "Open a configuration file (text, binary or DSQ)", open_Click);
			m_save = item(file, "&Save...", "Save the configuration as a text or binary file", save_Click);
			// Exit closes the form that holds the menu strip.
			item(file, "E&xit", null, delegate { m_menu.FindForm().Close(); });

			ToolStripMenuItem device = top("&Device");
			item(device, "&New configuration", "Choose a device and start from its defaults",
				delegate { m_properties.View = VIEW.DEVICE_IDENTIFY; });
			m_read = item(device, "&Read from device", "Read the configuration of the connected device",
				delegate { m_properties.Request = new CRequest(CRequest.TYPE.DEVICE_READ_CONFIG); });
			m_write = item(device, "&Write to device", "Write the configuration to the connected device", write_Click);
			m_status = item(device, "&Status", "Show the status of the connected device",
				delegate { m_properties.View = VIEW.DEVICE_STATUS; });
			m_userBands = item(device, "&User bands", "Switch the user bands of the connected device",
				delegate { m_properties.View = VIEW.UB_COMMAND; });
			m_restore = item(device, "Restore &factory defaults", "Reset the connected device to its factory defaults",
				delegate { probe(VIEW.DEVICE_RESTORE); });
			m_update = item(device, "Update f&irmware", "Send a DSQ update file to the connected device",
				delegate { probe(VIEW.DEVICE_UPDATE); });

			ToolStripMenuItem programmer = top("&Programmer");
			m_readProgrammer = item(programmer, "&Read configuration from programmer", "Read the configuration stored in the programmer's EEPROM",
				delegate { m_properties.Request = new CRequest(CRequest.TYPE.PROGRAMMER_READ_CONFIG); });
			m_writeProgrammer = item(programmer, "&Write configuration to programmer", "Store the configuration in the programmer's EEPROM", writeProgrammer_Click);
			item(programmer, "&Programmer window", null, delegate { m_properties.ProgWnd.Show(); });
			item(programmer, "&Frame generator", null, delegate { m_properties.FrameGen.Show(); });
			m_script = item(programmer, "Run &script...", "Run a test script", script_Click);
			m_console = item(programmer, "&Console", "Show the frames sent and received", console_Click);

			ToolStripMenuItem help = top("&Help");
			item(help, "&About", null, delegate {
				CPopUp.info("Unicable II Programmer\nDLL: " + m_properties.Dll + "\nProgrammer firmware: " + m_properties.Firmware);
			});
		}

		private ToolStripMenuItem top(string text)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem(text);
			// Enabled states are recomputed each time a top menu drops down, so they reflect any
			// state changed since the last update.
			menu.DropDownOpening += delegate { update(); };
			m_menu.Items.Add(menu);
			return menu;
		}

		private ToolStripMenuItem item(ToolStripMenuItem parent, string text, string tip, EventHandler click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			item.Click += click;
			if (tip != null)
			{
				// Items without a tip get none.
				m_properties.Define.setTip(item, tip);
			}
			parent.DropDownItems.Add(item);
			return item;
		}

		/// <summary>
		/// The setup menu of the configuration view, shown beside the others while there is one.
		/// </summary>
		public ToolStripMenuItem Setup
		{
			set
			{
				if (m_setup != null)
				{
					// The previous setup menu is taken off the bar before the new one goes in.
					m_menu.Items.Remove(m_setup);
				}
				m_setup = value;
				if (m_setup != null)
				{
					// Visibility is set from the view at the moment the menu is given; update does
					// not change it.
					m_setup.Visible = (m_properties.View == VIEW.DEVICE_CONFIG);
					// Index 2 places it after File and Device and before Programmer.
					m_menu.Items.Insert(2, m_setup);
				}
				update();
			}
		}

		public void onConnection(bool programmer, bool device)
		{
			m_programmer = programmer;
			update();
		}

		private void update()
		{
			bool loaded = (m_properties.Device != null);
			// config is true only while a device is loaded and the configuration view is shown.
			bool config = loaded && m_properties.View == VIEW.DEVICE_CONFIG;

			m_save.Enabled = loaded;
			m_read.Enabled = m_programmer;
			// Writing to the device needs both the programmer and the configuration view. Save and
			// writing to the programmer need a loaded device. The other device and programmer
			// items need only the connection.
			m_write.Enabled = m_programmer && config;
			m_status.Enabled = m_programmer;
			m_userBands.Enabled = m_programmer;
			m_restore.Enabled = m_programmer;
			m_update.Enabled = m_programmer;
			m_readProgrammer.Enabled = m_programmer;
			m_writeProgrammer.Enabled = m_programmer && loaded;
			m_script.Enabled = m_programmer;
		}

		/// <summary>
		/// Shows the view, then asks the device to identify itself; Form1 acts on the answer there.
		/// </summary>
		private void probe(VIEW view)
		{
			m_properties.View = view;
			// The view is set first, then the probe request is posted.
			m_properties.Request = new CRequest(CRequest.TYPE.DEVICE_PROBE);
		}

		private void open_Click(object sender, EventArgs e)
		{
			string name = CPopUp.open("Open Configuration", "Configuration (*.txt;*.bin;*.dsq)|*.txt;*.bin;*.dsq|All Files (*.*)|*.*");
			// A cancelled dialog gives null, and nothing is loaded.
			if (name != null)
			{
				m_cb.load_from_file(name);
			}
		}

		private void save_Click(object sender, EventArgs e)
		{
			CDevice dev = m_properties.Device;
			// Nothing is saved while no device is loaded or the device reports an error.
			if (dev == null || dev.Error)
			{
				return;
			}
			// The dialog starts from the last saved file and offers text and binary; the chosen
			// file is remembered before the configuration is generated into it.
			CPopUp.File file = CPopUp.save("Save Configuration", new CPopUp.EXT[] { CPopUp.EXT.TXT, CPopUp.EXT.BIN }, m_properties.File);
			if (file != null)
			{
				m_properties.File = file;
				dev.generate(file);
			}
		}

		private void write_Click(object sender, EventArgs e)
		{
			CDevice dev = m_properties.Device;
			if (dev == null || dev.Error)
			{
				return;
			}
			// Writing posts the same probe request as restore and update, without changing the
			// view.
			m_properties.Request = new CRequest(CRequest.TYPE.DEVICE_PROBE);
		}

		private void writeProgrammer_Click(object sender, EventArgs e)
		{
			CDevice dev = m_properties.Device;
			// update disables this item while no device is loaded and runs each time its menu
			// opens. The request carries the device type, its compression setting and its
			// configuration serialized with no workaround.
			m_properties.Request = new CRequest(CRequest.TYPE.PROGRAMMER_WRITE_CONFIG, dev.Type, dev.DB_Compression, dev.serialize(CDevice.WORKAROUND.NONE));
		}

		private void script_Click(object sender, EventArgs e)
		{
			CRequest request = new CRequest(CRequest.TYPE.TEST);
			// The request is built first but posted only when a script file was chosen.
			request.filename = CPopUp.open("Run Script", "Script (*.txt)|*.txt|All Files (*.*)|*.*");
			if (request.filename != null)
			{
				m_properties.Request = request;
			}
		}

		private void console_Click(object sender, EventArgs e)
		{
			// The check mark flips, and the console property follows it.
			m_console.Checked = !m_console.Checked;
			m_properties.Console = m_console.Checked;
		}
	}
}
