/*
 * Lets the user configure and switch 32 user bands and sends the results to the device as
 * requests. Each grid row mirrors one UserBandConfig in m_config. Cell edits are committed at once
 * and parsed back into that config by onGridEvent. The Apply and Off buttons build a
 * UserBandRequest from the config, stamped with the standard and the low and high oscillator
 * values chosen in the two checked lists. Choosing a standard hides rows and columns and trims the
 * position list, update refreshes a row from band status, and the Device setter can preload PINs
 * and hide unsupported columns.
 */
using System;

using System.Collections.Generic;
using System.Windows.Forms;

using System.Runtime.CompilerServices;

public class CTabUbCmd : CWWPanel
{
	/// <summary>
	/// Indices into the control array and the checked-list array, so the arrays passed in must be
	/// in this order. COLUMN must match the AddRange order in the constructor.
	/// </summary>
	enum BUTTON { READ_UB=0, ALL_UB_ON, ALL_UB_OFF, RESET };
	enum COLUMN { TEXT_USERBAND=0, IMAGE_AVAILABLE, IMAGE_USED, IMAGE_PIN, COMBO_FREQUENCY, COMBO_TRANSPONDER, COMBO_POLARIZATION, COMBO_POSITION, COMBO_PIN, BUTTON_APPLY, BUTTON_OFF };
	enum CB { STANDARD=0, OSCILLATOR };

	private IProperties m_properties = null;

	private DataGridView m_dataGridView = null;
	private CheckBox m_checkBox = null;

	/// <summary>
	/// One config per grid row, indexed by row. It holds the values that requests are built from,
	/// while the grid only displays them.
	/// </summary>
	private UserBandConfig[] m_config = null;
	private Button[] m_ctrl = null;

	private CWWCheckedListBox<UserBand.STANDARD> m_standard = null;
	private CWWCheckedListBox<LocalOscillator> m_oscillator = null;

	private DataGridViewTextBoxColumn	m_column_text_userband		= null;
	private DataGridViewImageColumn		m_column_image_available	= null;
	private DataGridViewImageColumn		m_column_image_used		= null;
	private DataGridViewImageColumn		m_column_image_pin		= null;
	private DataGridViewComboBoxColumn	m_column_combo_frequency	= null;
	private DataGridViewComboBoxColumn	m_column_combo_pin		= null;
	private DataGridViewComboBoxColumn	m_column_combo_transponder	= null;
	private DataGridViewComboBoxColumn	m_column_combo_polarization	= null;
	private DataGridViewComboBoxColumn	m_column_combo_position		= null;
	private DataGridViewButtonColumn	m_column_button_apply		= null;
	private DataGridViewButtonColumn	m_column_button_off		= null;

	private CWWDataGridView.z		m_frequency		= null;
	private CWWDataGridView.z		m_pin			= null;
	private CWWDataGridView.z		m_transponder		= null;
	private CWWDataGridView.aa	m_polarization		= null;
	private CWWDataGridView.ab		m_position		= null;

	public CTabUbCmd(Panel panel,
		IProperties properties,
		DataGridView dataGridView,
		CheckedListBox[] checkedListBox,
		Button[] control,
		CheckBox checkBox) : base(panel)
	{
		int i;
		UserBand.STANDARD[] standard = null;
		m_properties = properties;
		m_dataGridView = dataGridView;
		m_checkBox = checkBox;
		m_ctrl = control;

		m_column_text_userband = new DataGridViewTextBoxColumn();
		m_column_image_available = new DataGridViewImageColumn();
		m_column_image_used = new DataGridViewImageColumn();
		m_column_image_pin = new DataGridViewImageColumn();
		m_column_combo_frequency = new DataGridViewComboBoxColumn();
		m_column_combo_pin = new DataGridViewComboBoxColumn();
		m_column_combo_transponder = new DataGridViewComboBoxColumn();
		m_column_combo_polarization = new DataGridViewComboBoxColumn();
		m_column_combo_position = new DataGridViewComboBoxColumn();
		m_column_button_apply = new DataGridViewButtonColumn();
		m_column_button_off = new DataGridViewButtonColumn();

		standard = new UserBand.STANDARD[] { UserBand.STANDARD.EN50494, UserBand.STANDARD.EN50607 };
		m_standard = new CWWCheckedListBox<UserBand.STANDARD>(checkedListBox[(int)CB.STANDARD], standard, 1);
		m_standard.register_SelectedIndexChanged(new EventHandler(onStandardChanged));
		m_oscillator = new CWWCheckedListBox<LocalOscillator>(checkedListBox[(int)CB.OSCILLATOR], m_properties.Define.Oscillator, 0);

		m_ctrl[(int)BUTTON.READ_UB].Text = "Read UBs from Device";
		m_ctrl[(int)BUTTON.ALL_UB_ON].Text = "Switch All UBs ON";
		m_ctrl[(int)BUTTON.ALL_UB_OFF].Text = "Switch All UBs OFF";
		m_ctrl[(int)BUTTON.RESET].Text = "Reset";

		// Every control button shares one handler, which tells them apart by reference.
		for(i=0; i<m_ctrl.Length; i++) {
			m_ctrl[i].Click += new EventHandler(control_Click);
		}
		m_dataGridView.AllowUserToAddRows = false;
		m_dataGridView.AllowUserToDeleteRows = false;
		m_dataGridView.AllowUserToResizeRows = false;
		m_dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
		m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		m_dataGridView.Columns.AddRange(new DataGridViewColumn[] {
			m_column_text_userband,
			m_column_image_available,
			m_column_image_used,
			m_column_image_pin,
			m_column_combo_frequency,
			m_column_combo_transponder,
			m_column_combo_polarization,
			m_column_combo_position,
			m_column_combo_pin,
			m_column_button_apply,
			m_column_button_off});
		// EditOnEnter begins editing as soon as a cell gets focus, so one click is enough to pick
		// a combo value.
		m_dataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
		m_dataGridView.RowHeadersVisible = false;

		m_column_text_userband.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
		m_column_text_userband.HeaderText = "User Band";
		m_column_text_userband.ReadOnly = true;
		m_column_text_userband.SortMode = DataGridViewColumnSortMode.NotSortable;
		m_column_image_available.HeaderText = "Available";
		m_column_image_available.ReadOnly = true;
		m_column_image_used.HeaderText = "Used";
		m_column_image_used.ReadOnly = true;
		m_column_image_pin.HeaderText = "PIN";
		m_column_image_pin.ReadOnly = true;
		m_column_combo_frequency.HeaderText = "Frequency";
		// The frequency combo starts hidden, and onStandardChanged shows it only for EN50607.
		m_column_combo_frequency.Visible = false;
		m_column_combo_pin.HeaderText = "PIN";
		m_column_combo_transponder.HeaderText = "Transponder";
		m_column_combo_polarization.HeaderText = "Polarization";
		m_column_combo_position.HeaderText = "Position";
		m_column_button_apply.HeaderText = "";
		m_column_button_off.HeaderText = "";

		m_frequency = new CWWDataGridView.z(m_column_combo_frequency, CDevice.FREQ_MIN, CDevice.FREQ_MAX, " MHz");
		m_pin = new CWWDataGridView.z(m_column_combo_pin, 0x00, 0xFF, null);
		m_transponder = new CWWDataGridView.z(m_column_combo_transponder, 10700, 12900, " MHz");
		m_polarization = new CWWDataGridView.aa(m_column_combo_polarization, m_properties.Define.Polarization);
		m_position = new CWWDataGridView.ab(m_column_combo_position, m_properties.Define.Position);

		// Rows are created with blank images and with combo values taken from each fresh
		// UserBandConfig, so the grid and m_config agree from the start.
		m_config = new UserBandConfig[32];
		for(i=0; i<32; i++) {
			m_config[i] = new UserBandConfig(i);

			m_dataGridView.Rows.Add();
			m_dataGridView[(int)COLUMN.TEXT_USERBAND, i].Value = m_properties.Define.UB[i];
			m_dataGridView[(int)COLUMN.IMAGE_AVAILABLE, i].Value = m_properties.Define.get_Image("blank");
			m_dataGridView[(int)COLUMN.IMAGE_USED, i].Value = m_properties.Define.get_Image("blank");
			m_dataGridView[(int)COLUMN.IMAGE_PIN, i].Value = m_properties.Define.get_Image("blank");
			m_dataGridView[(int)COLUMN.COMBO_FREQUENCY, i].Value = m_frequency.getItem(m_config[i].Frequency);
			m_dataGridView[(int)COLUMN.COMBO_TRANSPONDER, i].Value = m_transponder.getItem(m_config[i].Transponder);
			m_dataGridView[(int)COLUMN.COMBO_POLARIZATION, i].Value = m_polarization.getItem(m_config[i].Polarization);
			m_dataGridView[(int)COLUMN.COMBO_POSITION, i].Value = m_position.getItem(m_config[i].Position);
			m_dataGridView[(int)COLUMN.COMBO_PIN, i].Value = m_pin.getItem(m_config[i].Pin);
			m_dataGridView[(int)COLUMN.BUTTON_APPLY, i].Value = "Apply";
			m_dataGridView[(int)COLUMN.BUTTON_OFF, i].Value = "Off";
		}
		// Handlers are attached after the rows are filled, so the initial writes above don't run
		// onCellValueChanged.
		m_dataGridView.CellValueChanged += new DataGridViewCellEventHandler(onCellValueChanged);
		m_dataGridView.CurrentCellDirtyStateChanged += new EventHandler(onCurrentCellDirtyStateChanged);
		m_dataGridView.CellContentClick += new DataGridViewCellEventHandler(onCellContentClick);
		m_dataGridView.DataError += new DataGridViewDataErrorEventHandler(onDataError);
	}

	public Cursor Cursor
	{
		set
		{
			m_dataGridView.Cursor = value;
		}
	}

	public CDevice Device
	{
		set
		{
			onDevice(value);
		}
	}

	public UserBand.STANDARD Standard
	{
		get
		{
			return m_standard.Item;
		}
	}

	[IndexerName("Oscillator")]
	public int this[BAND band]
	{
		get
		{
			// Returns the int held by the selected LocalOscillator for the given band; requests
			// read both LOW and HIGH.
			return m_oscillator.Item[band];
		}
	}

	public void update(UserBand ub)
	{
		// Only availability and use are stored from ub. ub.pin drives the lock image but is not
		// kept, and the combos are redrawn from m_config, so values the user picked stay in place.
		m_config[ub.idx].Available = ub.available;
		m_config[ub.idx].Used = ub.used;

		m_dataGridView.SuspendLayout();

		m_dataGridView[(int)COLUMN.IMAGE_AVAILABLE, ub.idx].Value = m_properties.Define.get_Image((ub.available ? "tick" : "cross"));
		m_dataGridView[(int)COLUMN.IMAGE_USED, ub.idx].Value = m_properties.Define.get_Image((ub.used ? "tick" : "cross"));
		m_dataGridView[(int)COLUMN.IMAGE_PIN, ub.idx].Value = m_properties.Define.get_Image((ub.pin != 0 ? "lock" : "unlock"));
		m_dataGridView[(int)COLUMN.COMBO_FREQUENCY, ub.idx].Value = m_frequency.getItem(m_config[ub.idx].Frequency);
		m_dataGridView[(int)COLUMN.COMBO_TRANSPONDER, ub.idx].Value = m_transponder.getItem(m_config[ub.idx].Transponder);
		m_dataGridView[(int)COLUMN.COMBO_POLARIZATION, ub.idx].Value = m_polarization.getItem(m_config[ub.idx].Polarization);
		m_dataGridView[(int)COLUMN.COMBO_POSITION, ub.idx].Value = m_position.getItem(m_config[ub.idx].Position);
		m_dataGridView[(int)COLUMN.COMBO_PIN, ub.idx].Value = m_pin.getItem(m_config[ub.idx].Pin);

		m_dataGridView.ResumeLayout();
	}

	protected override void repaint()
	{
		// Resets column visibility as if no device were known, then asks for a probe.
		onDevice(null);
		m_properties.Request = new CRequest(CRequest.TYPE.DEVICE_PROBE);
	}

	// dataGridView Events
	void onCurrentCellDirtyStateChanged(object sender, EventArgs e)
	{
		// Committing right away makes CellValueChanged fire as soon as a combo selection changes,
		// instead of when the cell loses focus.
		if(m_dataGridView.IsCurrentCellDirty) {
			m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}
	}

	void onCellValueChanged(object sender, DataGridViewCellEventArgs e)
	{
		bool copy = false;

		int i;

		if(m_dataGridView == null) return;
		// Detached while running because the copy loop below writes cells, which would re-enter
		// this handler for each row; it is reattached at the end.
		m_dataGridView.CellValueChanged -= onCellValueChanged;
		// With the check box ticked, an edit in any combo column is copied to every row, hidden
		// ones included, and each row's config is updated. Example: picking position B in row 3
		// sets B in all 32 rows.
		if(m_checkBox.Checked == true)
		{
			switch(e.ColumnIndex) {
			case (int)COLUMN.COMBO_FREQUENCY:
			case (int)COLUMN.COMBO_TRANSPONDER:
			case (int)COLUMN.COMBO_POLARIZATION:
			case (int)COLUMN.COMBO_POSITION:
			case (int)COLUMN.COMBO_PIN:
				copy = true;
				break;
			}
		}

		if(copy == true) {
			for(i=0; i<m_dataGridView.RowCount; i++) {
				m_dataGridView[e.ColumnIndex, i].Value = m_dataGridView[e.ColumnIndex, e.RowIndex].Value;
				onGridEvent(e.ColumnIndex, i);
			}
		} else {
			onGridEvent(e.ColumnIndex, e.RowIndex);
		}
		m_dataGridView.CellValueChanged += onCellValueChanged;
	}

	// Events for Switching UBs On/Off
	void onCellContentClick(object sender, DataGridViewCellEventArgs e)
	{
		UserBandRequest[] request;

		// Runs first so that a click on Apply or Off sets Used in the row's config before the
		// request is built from it; clicks on other cells just re-read that cell.
		onGridEvent(e.ColumnIndex, e.RowIndex);
		if(e.ColumnIndex == (int)COLUMN.BUTTON_APPLY || e.ColumnIndex == (int)COLUMN.BUTTON_OFF) {
			request = new UserBandRequest[1];
			request[0] = new UserBandRequest(m_config[e.RowIndex]);
			// Every request carries the current standard and both oscillator values, read at click
			// time.
			request[0].set(Standard, this[BAND.LOW], this[BAND.HIGH]);
			m_properties.Request = new CRequest(request);
		}
	}

	void onDataError(object sender, DataGridViewDataErrorEventArgs e)
	{
		// Having any handler stops the grid's default error dialog; this one only logs the cell
		// position to the console.
		Console.WriteLine("{0}: column({1}) row({2})", m_dataGridView.Name, e.ColumnIndex, e.RowIndex);
	}

	// Internal Stuff
	void onGridEvent(int ColumnIndex, int RowIndex)
	{
		string val = null;

		// The guards drop header cells (index -1), out-of-range positions and empty cells, so
		// callers may pass raw event indices.
		if(m_dataGridView == null) return;

		if(ColumnIndex < 0 || ColumnIndex >= m_dataGridView.ColumnCount) return;
		if(RowIndex < 0 || RowIndex >= m_dataGridView.RowCount) return;
		if(m_dataGridView[ColumnIndex, RowIndex].Value == null) return;
		val = m_dataGridView[ColumnIndex, RowIndex].Value.ToString();
		if(val == null || val == "") return;

		// Each combo column parses its display text back into the matching config field; the image
		// and name columns have no case and change nothing.
		switch(ColumnIndex) {
		case (int)COLUMN.COMBO_FREQUENCY:
			m_config[RowIndex].Frequency = m_frequency.get(val);
			break;

		case (int)COLUMN.COMBO_TRANSPONDER:
			m_config[RowIndex].Transponder = m_transponder.get(val);
			break;

		case (int)COLUMN.COMBO_POLARIZATION:
			m_config[RowIndex].Polarization = m_polarization.get(val);
			break;

		case (int)COLUMN.COMBO_POSITION:
			m_config[RowIndex].Position = m_position.get(val);
			break;

		case (int)COLUMN.COMBO_PIN:
			m_config[RowIndex].Pin = m_pin.get(val);
			break;

		// Button cells hold "Apply" or "Off", which are non-empty, so they pass the guards, reach
		// this switch and set Used.
		case (int)COLUMN.BUTTON_APPLY:
			m_config[RowIndex].Used = true;
			break;

		case (int)COLUMN.BUTTON_OFF:
			m_config[RowIndex].Used = false;
			break;
		}
	}

	void onStandardChanged(object sender, EventArgs e)
	{
		int rows;
		int i;
		bool visible;

		m_dataGridView.SuspendLayout();

		// EN50607 shows only the first 8 rows and any other standard shows all 32. For example,
		// switching to EN50607 hides rows 8 to 31 but keeps their configs.
		rows = (Standard == UserBand.STANDARD.EN50607 ? 8 : 32);

		// The availability, use and PIN images appear only under EN50494, and the frequency combo
		// only under EN50607.
		m_column_image_available.Visible = (Standard == UserBand.STANDARD.EN50494 ? true : false);
		m_column_image_used.Visible = (Standard == UserBand.STANDARD.EN50494 ? true : false);
		m_column_image_pin.Visible = (Standard == UserBand.STANDARD.EN50494 ? true : false);
		m_column_combo_frequency.Visible = (Standard == UserBand.STANDARD.EN50607 ? true : false);

		for(i=0; i<m_dataGridView.Rows.Count; i++) {
			visible = (i < rows ? true : false);
			m_dataGridView.Rows[i].Visible = visible;
		}

		// Positions C and D are moved to A and B before those items are removed from the list. A
		// cell holding a value that is no longer in the list would raise DataError. Each row is
		// moved alone, so the copy to every row does not apply here.
		if(Standard == UserBand.STANDARD.EN50607) {
			m_dataGridView.CellValueChanged -= onCellValueChanged;
			for(i=0; i<32; i++)
			{
				if(m_config[i].Position == POSITION.C) m_dataGridView[(int)COLUMN.COMBO_POSITION, i].Value = m_position.getItem(POSITION.A);
				if(m_config[i].Position == POSITION.D) m_dataGridView[(int)COLUMN.COMBO_POSITION, i].Value = m_position.getItem(POSITION.B);
				// Stores the moved position, or re-reads the unchanged one, into the row's config.
				onGridEvent((int)COLUMN.COMBO_POSITION, i);
			}
			m_dataGridView.CellValueChanged += onCellValueChanged;
			m_position.remove(POSITION.C);
			m_position.remove(POSITION.D);
		} else {
			// Going back to a standard other than EN50607 restores C and D; configs already moved
			// to A or B stay there.
			m_position.add(POSITION.C);
			m_position.add(POSITION.D);
		}

		m_dataGridView.ResumeLayout();
	}

	/// <summary>
	/// Sets Used on every config, not only on the visible rows. It returns one request per band, 32
	/// in all, each stamped like the single-row requests.
	/// </summary>
	UserBandRequest[] setAllUB(bool on)
	{
		int i;
		UserBandRequest[] request = null;

		request = new UserBandRequest[m_config.Length];
		for(i=0; i<request.Length; i++) {
			m_config[i].Used = on;
			request[i] = new UserBandRequest(m_config[i]);
			request[i].set(Standard, this[BAND.LOW], this[BAND.HIGH]);
		}
		return request;
	}

	void control_Click(object sender, EventArgs e)
	{
		CRequest request = null;

		// Senders are matched by reference against the control array; a sender not in it does
		// nothing.
		if(sender == m_ctrl[(int)BUTTON.READ_UB]) {
			m_properties.Request = new CRequest(CRequest.TYPE.UB_STATUS);
		} else if(sender == m_ctrl[(int)BUTTON.ALL_UB_ON]) {
			m_properties.Request = new CRequest(setAllUB(true));
		} else if(sender == m_ctrl[(int)BUTTON.ALL_UB_OFF]) {
			m_properties.Request = new CRequest(setAllUB(false));
		} else if(sender == m_ctrl[(int)BUTTON.RESET]) {
			request = new CRequest(CRequest.TYPE.DEVICE_RESET);
			request.forceReset = true;
			m_properties.Request = request;
		}
	}

	void onDevice(CDevice device)
	{
		int i;

		// Answering no to the preload prompt treats the device as unknown, so every column is
		// shown and no PINs are loaded.
		if(device != null && CPopUp.yesNo("Device recognized as " + device.Name + "\nDo you want to preload the device settings ?") == false) {
			device = null;
		}

		// Set column visibility
		m_column_combo_polarization.Visible = (device != null ? device.SupportSwitchPolarity : true);
		m_column_combo_position.Visible = (device != null ? device.SupportSwitchPosition : true);

		if(device != null) {
			// PINs for all 32 bands go into m_config only; the PIN combos show them when update
			// next runs for each band.
			for(i=0; i<32; i++) {
				m_config[i].Pin = device.get_Pin(i);
			}
		}
	}
}
