/*
 * Shows a read-only status view of one device: a grid of 32 user-band rows with availability, use,
 * frequency, PIN lock and switch columns, and a two-column label table whose column 0 holds
 * captions and column 1 the values. Opening the tab (repaint) blanks everything and posts one
 * compound request for probe, temperature, both version numbers and user-band status through
 * m_properties.Request. Answers come back through the DeviceName, Temperature and Version setters
 * and through update, which fills one grid row per call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public class CTabDevStatus : CWWPanel
{
	/// <summary>
	/// Column indices must follow the order of the AddRange call in the constructor, because the
	/// grid indexer uses them as positions.
	/// </summary>
	private static int COLUMN_TEXT_USERBAND = 0;
	private static int COLUMN_IMAGE_AVAILABLE = 1;
	private static int COLUMN_IMAGE_USED = 2;
	private static int COLUMN_TEXT_FREQUENCY = 3;
	private static int COLUMN_IMAGE_PIN = 4;
	private static int COLUMN_TEXT_SWITCHES = 5;

	/// <summary>
	/// Row indices into m_label, whose first index picks caption (0) or value (1), so the array
	/// must be at least 2 by 5.
	/// </summary>
	private static int LABEL_MODEL = 0;
	private static int LABEL_TEMPERATURE = 1;
	private static int LABEL_FIRMWARE = 2;
	private static int LABEL_CONFIG = 3;
	private static int LABEL_UNUSED = 4;

	private IProperties m_properties = null;
	private DataGridView m_dataGridView = null;
	private Button m_button = null;
	private Label[,] m_label = null;

	private DataGridViewTextBoxColumn m_column_text_userband = null;
	private DataGridViewImageColumn m_column_image_available = null;
	private DataGridViewImageColumn m_column_image_used = null;
	private DataGridViewTextBoxColumn m_column_text_frequency = null;
	private DataGridViewImageColumn m_column_image_pin = null;
	private DataGridViewTextBoxColumn m_column_text_switches = null;

	public CTabDevStatus(Panel panel,
		IProperties properties,
		DataGridView dataGridView,
		Button button,
		Label[,] label) : base(panel)
	{
		int i;

		m_properties = properties;
		m_dataGridView = dataGridView;
		m_button = button;
		m_label = label;
	
		m_column_text_userband = new DataGridViewTextBoxColumn();
		m_column_image_available = new DataGridViewImageColumn();
		m_column_image_used = new DataGridViewImageColumn();
		m_column_text_frequency = new DataGridViewTextBoxColumn();
		m_column_image_pin = new DataGridViewImageColumn();
		m_column_text_switches = new DataGridViewTextBoxColumn();

		// The refresh button starts hidden, and this class never makes it visible.
		m_button.Visible = false;
		m_button.Click += new EventHandler(button_Click);

		m_dataGridView.AllowUserToAddRows = false;
		m_dataGridView.AllowUserToDeleteRows = false;
		m_dataGridView.AllowUserToResizeRows = false;
		m_dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
		m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		m_dataGridView.Columns.AddRange(new DataGridViewColumn[] {
			m_column_text_userband,
			m_column_image_available,
			m_column_image_used,
			m_column_text_frequency,
			m_column_image_pin,
			m_column_text_switches});
		m_dataGridView.RowHeadersVisible = false;

		m_column_text_userband.HeaderText = "User Band";
		m_column_text_userband.ReadOnly = true;
		m_column_text_userband.SortMode = DataGridViewColumnSortMode.NotSortable;
		m_column_image_available.HeaderText = "Available";
		m_column_image_available.ReadOnly = true;
		m_column_image_used.HeaderText = "Used";
		m_column_image_used.ReadOnly = true;
		m_column_text_frequency.HeaderText = "Frequency";
		m_column_text_frequency.ReadOnly = true;
		m_column_text_frequency.SortMode = DataGridViewColumnSortMode.NotSortable;
		m_column_image_pin.HeaderText = "PIN";
		m_column_image_pin.ReadOnly = true;
		m_column_text_switches.HeaderText = "Switches";
		m_column_text_switches.ReadOnly = true;
		m_column_text_switches.SortMode = DataGridViewColumnSortMode.NotSortable;

		m_label[0, 0].Text = "Model:";
		m_label[0, 1].Text = "Temperature:";
		m_label[0, 2].Text = "Firmware Version:";
		m_label[0, 3].Text = "Configuration Version:";
		m_label[0, 4].Text = "";

		// One row per user band, 32 in all, labelled from Define.UB, which must hold at least 32
		// entries; update relies on a row existing at index ub.idx.
		for(i=0; i<32; i++) {
			m_dataGridView.Rows.Add();
			m_dataGridView[COLUMN_TEXT_USERBAND, i].Value = m_properties.Define.UB[i];
		}

		// Fills the image cells with the blank image so new rows don't show the image column's
		// default placeholder.
		clean();
	}	

	public Cursor Cursor
	{
		set
		{
			m_dataGridView.Cursor = value;
		}
	}

	public string DeviceName
	{
		set
		{
			m_label[1, LABEL_MODEL].Text = value;
		}
	}

	/// <summary>
	/// Only DEV_FIRMWARE and DEV_CONFIG map to labels; any other VERSION reads as null, and writes
	/// to it are ignored.
	/// </summary>
	[IndexerName("Version")]
	public String this[VERSION version]
	{
		get
		{
			switch(version) {
			case VERSION.DEV_FIRMWARE:
				return m_label[1, LABEL_FIRMWARE].Text;

			case VERSION.DEV_CONFIG:
				return m_label[1, LABEL_CONFIG].Text;
			}
			return null;
		}
		set
		{
			switch(version) {
			case VERSION.DEV_FIRMWARE:
				m_label[1, LABEL_FIRMWARE].Text = value;
				break;

			case VERSION.DEV_CONFIG:
				m_label[1, LABEL_CONFIG].Text = value;
				break;
			}
		}
	}

	public int Temperature
	{
		set
		{
			// Appends the unit, e.g. 42 becomes "42°C".
			m_label[1, LABEL_TEMPERATURE].Text = value.ToString() + "°C";
		}
	}

	public void update(UserBand ub)
	{
		// ub.idx picks the row and must be 0 to 31, or the grid indexer throws. Layout is
		// suspended so the five cell writes are laid out once.
		m_dataGridView.SuspendLayout();

		m_dataGridView[COLUMN_IMAGE_AVAILABLE, ub.idx].Value = m_properties.Define.get_Image((ub.available ? "tick" : "cross"));
		m_dataGridView[COLUMN_IMAGE_USED, ub.idx].Value = m_properties.Define.get_Image((ub.used ? "tick" : "cross"));
		// Frequency is shown only for available bands, e.g. 1210 becomes "1210 MHz"; unavailable
		// bands get an empty cell.
		m_dataGridView[COLUMN_TEXT_FREQUENCY, ub.idx].Value = (ub.available ? String.Concat(ub.Frequency, " MHz") : null);
		m_dataGridView[COLUMN_IMAGE_PIN, ub.idx].Value = m_properties.Define.get_Image((ub.pin != 0 ? "lock" : "unlock"));
			m_dataGridView[COLUMN_TEXT_SWITCHES, ub.idx].Value = ub.s;

		m_dataGridView.ResumeLayout();
	}

	protected override void repaint()
	{
		clean();
		m_properties.Request = new CRequest(new CRequest[] {
			new CRequest(CRequest.TYPE.DEVICE_PROBE),
			new CRequest(CRequest.TYPE.DEVICE_TEMPERATURE),
			new CRequest(CRequest.TYPE.DEVICE_SW_VERSION),
			new CRequest(CRequest.TYPE.DEVICE_CFG_VERSION),
			new CRequest(CRequest.TYPE.UB_STATUS)
		});
	}

	/// <summary>
	/// Resets every value label, including the unused one, and blanks all cells except the
	/// user-band name column, which keeps its fixed label.
	/// </summary>
	private void clean()
	{
		int i;

		m_label[1, LABEL_MODEL].Text = "";
		m_label[1, LABEL_TEMPERATURE].Text = "";
		m_label[1, LABEL_FIRMWARE].Text = "";
		m_label[1, LABEL_CONFIG].Text = "";
		m_label[1, LABEL_UNUSED].Text = "";

		for(i=0; i<m_dataGridView.Rows.Count; i++) {
			m_dataGridView[COLUMN_IMAGE_AVAILABLE, i].Value = m_properties.Define.get_Image("blank");
			m_dataGridView[COLUMN_IMAGE_USED, i].Value = m_properties.Define.get_Image("blank");
			m_dataGridView[COLUMN_IMAGE_PIN, i].Value = m_properties.Define.get_Image("blank");
			m_dataGridView[COLUMN_TEXT_FREQUENCY, i].Value = "";
			m_dataGridView[COLUMN_TEXT_SWITCHES, i].Value = "";
		}
	}

	/// <summary>
	/// Same request as repaint but without UB_STATUS, so the grid stays blank after clean until
	/// update is called again.
	/// </summary>
	void button_Click(object sender, EventArgs e)
	{
		clean();
		m_properties.Request = new CRequest(new CRequest[] {
			new CRequest(CRequest.TYPE.DEVICE_PROBE),
			new CRequest(CRequest.TYPE.DEVICE_TEMPERATURE),
			new CRequest(CRequest.TYPE.DEVICE_SW_VERSION),
			new CRequest(CRequest.TYPE.DEVICE_CFG_VERSION)
		});
	}
}
