/*
 * Parses the hex line into bytes and posts one of two requests. Send posts the bytes as a custom
 * frame with the toggle flag and the expected reply size. The other button posts the known filter
 * that CDiSEqC.probe recognises in the bytes. The answer label is cleared at each send and filled
 * later through Data. A user close only hides the window, so its fields keep their values.
 */
using System;
using System.Windows.Forms;

namespace MFA3
{
	/// <summary>
	/// The frame generator: sends a DiSEqC frame typed as hex bytes, as it is or as the known frame
	/// those bytes make, and shows the answer. Closing only hides it.
	/// </summary>
	public class FrameGen : System.Windows.Forms.Form
	{
		private IProperties m_properties;
		private TextBox m_frame;
		private CWWCheckBox m_toggle;
		private CWWNumericUpDown m_receive;
		private Label m_answer;

		public FrameGen(IProperties properties)
		{
			m_properties = properties;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			CheckBox toggle = new CheckBox();
			NumericUpDown receive = new NumericUpDown();
			Button send = new Button();
			Button known = new Button();

			m_frame = new TextBox();
			m_frame.Width = 300;
			toggle.Text = "Toggle";
			toggle.AutoSize = true;
			receive.Width = 50;
			send.Text = "Send";
			send.AutoSize = true;
			send.Click += new EventHandler(send_Click);
			known.Text = "Send as known frame";
			known.AutoSize = true;
			known.Click += new EventHandler(known_Click);
			m_answer = new Label();
			m_answer.AutoSize = true;

			panel.Dock = DockStyle.Fill;
			panel.Controls.Add(new Label() { Text = "Frame (hex):", AutoSize = true });
			panel.Controls.Add(m_frame);
			panel.Controls.Add(toggle);
			panel.Controls.Add(new Label() { Text = "Reply bytes:", AutoSize = true });
			panel.Controls.Add(receive);
			panel.Controls.Add(send);
			panel.Controls.Add(known);
			panel.SetFlowBreak(known, true);
			panel.Controls.Add(new Label() { Text = "Answer:", AutoSize = true });
			panel.Controls.Add(m_answer);

			m_toggle = new CWWCheckBox(toggle);
			m_toggle.set(true);
			m_receive = new CWWNumericUpDown(receive);
			m_receive.set(0, 0, CMaxlinearFilter.DISEQC_MAX_FRAME);

			this.ClientSize = new System.Drawing.Size(560, 100);
			this.Controls.Add(panel);
			this.Name = "FrameGen";
			this.Text = "Frame Generator";
			this.FormClosing += new FormClosingEventHandler(FrameGen_FormClosing);
		}

		/// <summary>
		/// The typed bytes, or null after a warning when the line does not parse.
		/// </summary>
		private byte[] frame()
		{
			// Bytes are parsed from token 0 of the split line; a null or empty result is rejected,
			// so no empty frame is ever posted.
			byte[] data = CDiseqcFile.parse(CStringConverter.split(m_frame.Text), 0);
			if (data == null || data.Length == 0)
			{
				CPopUp.warn("Invalid frame: type bytes as two hex digits each");
				return null;
			}
			return data;
		}

		private void send_Click(object sender, EventArgs e)
		{
			byte[] data = frame();
			if (data == null) return;
			m_answer.Text = "";
			// The reply size comes from m_receive, limited to 0..DISEQC_MAX_FRAME.
			m_properties.Request = new CRequest(new CFrame("Custom Frame", m_toggle.get(), data, m_receive.get(), false, false));
		}

		private void known_Click(object sender, EventArgs e)
		{
			byte[] data = frame();
			if (data == null) return;
			// A null filter means the bytes match no known frame, and nothing is posted.
			CFilter filter = CDiSEqC.probe(data);
			if (filter == null)
			{
				CPopUp.warn("Unknown frame");
				return;
			}
			m_answer.Text = "";
			m_properties.Request = new CRequest(filter);
		}

		public byte[] Data
		{
			// A null answer shows "none", which sets it apart from the empty text left by a send
			// still in progress.
			set { m_answer.Text = (value != null) ? CStringConverter.ToHex(value) : "none"; }
		}

		private void FrameGen_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only a user close is cancelled; any other close reason lets the form close normally.
			if (e.CloseReason != CloseReason.UserClosing) return;
			e.Cancel = true;
			Hide();
		}
	}
}
