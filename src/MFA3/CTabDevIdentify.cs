using System;
using System.Windows.Forms;

namespace MFA3
{
	/// <summary>
	/// Asks the connected device to identify itself, or goes to the manual selection.
	/// </summary>
	public class CTabDevIdentify : CWWPanel
	{
		private Button[] m_buttons;

		public CTabDevIdentify(Panel panel, IProperties properties, Button[] buttons) : base(panel)
		{
			m_buttons = buttons;
			m_buttons[0].Text = "Identify the connected device";
			m_buttons[0].Click += delegate { properties.Request = new CRequest(CRequest.TYPE.DEVICE_PROBE); };
			m_buttons[1].Text = "Select the device";
			m_buttons[1].Click += delegate { properties.View = VIEW.DEVICE_SELECTION; };
		}

		public void onConnection(bool programmer, bool device)
		{
			m_buttons[0].Enabled = programmer;
			m_buttons[1].Enabled = programmer;
		}
	}
}
