/*
 * Lists the devices from properties.DevList and enables Select and shows a preview only while a
 * row is selected. Select or a double-click stores the selected entry as the shared Device and
 * switches the view to device configuration. Back returns to the start view. All effects go
 * through the IProperties setters; the panel keeps no selection of its own.
 */
using System;
using System.Windows.Forms;

namespace MFA3
{
	/// <summary>
	/// Manual device selection: the devices the program knows, the preview of the selected one,
	/// a button to take it and one to go back.
	/// </summary>
	public class CTabDevSelect : CWWPanel
	{
		private IProperties m_properties;
		private CWWListBox<CDevice> m_list;
		private PictureBox m_preview;
		private Button[] m_buttons;

		public CTabDevSelect(Panel panel, IProperties properties, ListBox listBox, PictureBox preview, Button[] buttons) : base(panel)
		{
			m_properties = properties;
			m_preview = preview;
			m_buttons = buttons;
			m_list = new CWWListBox<CDevice>(listBox, properties.DevList);
			m_list.register_SelectedIndexChanged(new EventHandler(selection_Changed));
			m_list.register_DoubleClick(new EventHandler(select_Click));

			m_buttons[0].Text = "Select";
			m_buttons[0].Enabled = false;
			m_buttons[0].Click += new EventHandler(select_Click);
			m_buttons[1].Text = "Back";
			m_buttons[1].Click += delegate { m_properties.View = VIEW.START; };
		}

		private void selection_Changed(object sender, EventArgs e)
		{
			bool selected = (m_list.SelectedIndex >= 0);
			m_buttons[0].Enabled = selected;
			// The preview is looked up by the text of the selected entry's Item; it is cleared to
			// null as soon as no row is selected.
			m_preview.Image = selected ? m_properties.Define.get_Preview(m_list.Item.Item.ToString()) : null;
		}

		private void select_Click(object sender, EventArgs e)
		{
			// The double-click path reaches here too, and the Select button's Enabled state does
			// not gate it, so the index is checked again.
			if (m_list.SelectedIndex < 0)
			{
				return;
			}
			m_properties.Device = m_list.Item;
			m_properties.View = VIEW.DEVICE_CONFIG;
		}
	}
}
