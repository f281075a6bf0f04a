/*
 * Maps a progress message onto two label and bar pairs, then shows or hides the window by its
 * visible flag. The window has no control box, so only the messages close it.
 */
using System;
using System.Windows.Forms;

namespace MFA3
{
	/// <summary>
	/// Shows a long job's progress: the elementary bar for the current step and the global bar for
	/// the whole job, each with its text.
	/// </summary>
	public class Progress : System.Windows.Forms.Form
	{
		private Label m_elementaryText;
		private ProgressBar m_elementary;
		private Label m_globalText;
		private ProgressBar m_global;

		public Progress()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			m_elementaryText = new Label();
			m_elementary = new ProgressBar();
			m_globalText = new Label();
			m_global = new ProgressBar();

			foreach (Control control in new Control[] { m_elementaryText, m_elementary, m_globalText, m_global })
			{
				control.Width = 360;
				panel.Controls.Add(control);
			}
			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;

			this.ClientSize = new System.Drawing.Size(380, 120);
			this.ControlBox = false;
			this.Controls.Add(panel);
			this.Name = "Progress";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Progress";
		}

		private static void show(Label label, ProgressBar bar, CNotifyMsg.progressBar data)
		{
			label.Text = (data != null) ? data.text : "";
			// The percent is clamped because the bar takes only 0..100: 120 shows 100, and -5
			// shows 0. Null data gives empty text and an empty bar.
			bar.Value = (data != null) ? Math.Max(0, Math.Min(100, data.percent)) : 0;
		}

		public CNotifyMsg.progressBars Data
		{
			set
			{
				show(m_elementaryText, m_elementary, value.elementary);
				show(m_globalText, m_global, value.global);
				if (value.visible)
				{
					Show();
				}
				else
				{
					Hide();
				}
			}
		}
	}
}
