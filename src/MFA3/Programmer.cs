/*
 * Builds command buttons that each post a fresh request, and five timing fields bounded by
 * TIMING_MAX. Replies come back through the Line, Voltages and Timings setters. A user close only
 * hides the window.
 */
using System;
using System.Windows.Forms;

namespace MFA3
{
	/// <summary>
	/// The programmer window: its supply, tone, loop and EEPROM commands, its status line, voltages
	/// and timings. Closing only hides it.
	/// </summary>
	public class Programmer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Range of each timing; the fourth, the flash erase delay, takes two bytes.
		/// </summary>
		private static int[] TIMING_MAX = { 255, 255, 255, 65535, 255 };

		private IProperties m_properties;
		private Label m_line;
		private Label m_voltages;
		private CWWNumericUpDown[] m_timings;

		public Programmer(IProperties properties)
		{
			m_properties = properties;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			FlowLayoutPanel commands = new FlowLayoutPanel();
			FlowLayoutPanel timings = new FlowLayoutPanel();
			TableLayoutPanel table = new TableLayoutPanel();

			commands.AutoSize = true;
			button(commands, "0 V", () => new CRequest(CFG.CFG_SET_0V));
			button(commands, "13 V", () => new CRequest(CFG.CFG_SET_13V));
			button(commands, "18 V", () => new CRequest(CFG.CFG_SET_18V));
			button(commands, "22 kHz ON", () => new CRequest(CFG.CFG_SET_22kHz_ON));
			button(commands, "22 kHz OFF", () => new CRequest(CFG.CFG_SET_22kHz_OFF));
			button(commands, "LNB loop ON", () => new CRequest(CFG.CFG_SET_LNB_LOOP_ON));
			button(commands, "LNB loop OFF", () => new CRequest(CFG.CFG_SET_LNB_LOOP_OFF));
			button(commands, "EEPROM I2C", () => new CRequest(CFG.CFG_SET_SRC_EEPROM_I2C));
			button(commands, "EEPROM emulated", () => new CRequest(CFG.CFG_SET_SRC_EEPROM_EMULATED));
			button(commands, "Read status", () => new CRequest(CRequest.TYPE.PROGRAMMER_STATUS));
			button(commands, "Read voltages", () => new CRequest(CRequest.TYPE.PROGRAMMER_GET_VOLTAGES));
			button(commands, "Reset programmer", () => new CRequest(CRequest.TYPE.PROGRAMMER_RESET));

			timings.AutoSize = true;
			m_timings = new CWWNumericUpDown[TIMING_MAX.Length];
			for (int i = 0; i < m_timings.Length; i++)
			{
				NumericUpDown nud = new NumericUpDown();
				nud.Width = 70;
				timings.Controls.Add(nud);
				m_timings[i] = new CWWNumericUpDown(nud);
				m_timings[i].set(0, 0, TIMING_MAX[i]);
			}
			button(timings, "Read timings", () => new CRequest(CRequest.TYPE.PROGRAMMER_GET_TIMINGS));
			button(timings, "Set timings", () => new CRequest(readTimings()));

			m_line = new Label();
			m_line.AutoSize = true;
			m_voltages = new Label();
			m_voltages.AutoSize = true;

			table.Dock = DockStyle.Fill;
			table.ColumnCount = 2;
			table.Controls.Add(new Label() { Text = "Status:", AutoSize = true }, 0, 0);
			table.Controls.Add(m_line, 1, 0);
			table.Controls.Add(new Label() { Text = "Voltages:", AutoSize = true }, 0, 1);
			table.Controls.Add(m_voltages, 1, 1);
			table.Controls.Add(new Label() { Text = "Timings:", AutoSize = true }, 0, 2);
			table.Controls.Add(timings, 1, 2);
			table.Controls.Add(commands, 0, 3);
			table.SetColumnSpan(commands, 2);

			this.ClientSize = new System.Drawing.Size(640, 240);
			this.Controls.Add(table);
			this.Name = "Programmer";
			this.Text = "Programmer";
			this.FormClosing += new FormClosingEventHandler(Programmer_FormClosing);
		}

		/// <summary>
		/// A button that posts the request it makes at each click.
		/// </summary>
		private void button(Control parent, string text, Func<CRequest> request)
		{
			Button button = new Button();
			button.Text = text;
			button.AutoSize = true;
			// request() runs at each click rather than once, so "Set timings" sends the field
			// values as they are at that moment.
			button.Click += delegate { m_properties.Request = request(); };
			parent.Controls.Add(button);
		}

		public Status Line
		{
			// A null status clears the line.
			set { m_line.Text = (value != null) ? value.ToString() : ""; }
		}

		public double[] Voltages
		{
			set { m_voltages.Text = CStringConverter.ToReal(value); }
		}

		public int[] Timings
		{
			set
			{
				// The loop stops at the shorter of the two arrays, so a reply with fewer values
				// leaves the remaining fields unchanged.
				for (int i = 0; i < m_timings.Length && i < value.Length; i++)
				{
					m_timings[i].set(value[i]);
				}
			}
		}

		private int[] readTimings()
		{
			// One entry per field, in field order; index 3 can reach 65535.
			int[] timings = new int[m_timings.Length];
			for (int i = 0; i < timings.Length; i++)
			{
				timings[i] = m_timings[i].get();
			}
			return timings;
		}

		private void Programmer_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason != CloseReason.UserClosing) return;
			e.Cancel = true;
			Hide();
		}
	}
}
