/*
 * Binds a DataGridView to the per-channel settings of a CDevice, one row per channel for 32 rows,
 * with rows filtered by a group mask. The constructor builds thirteen columns in a fixed order
 * that the COLUMN_ constants index, fills channel names and blank icons, then hooks the grid
 * events. visibility and onMap detach the edit handlers while they rewrite cells and reattach them
 * afterwards, so their own writes never reach onEvent; onMap refreshes rows through
 * tab_group_update, which calls update per shown channel. A user edit is committed by
 * onCurrentCellDirtyStateChanged, raises onCellValueChanged and goes to onEvent, which writes it
 * into the device and triggers the callback's updateMapping for standard and UB map changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public partial class CTabGroup: ICtxMenu
{
    /// <summary>
    /// Cell indices into the grid. Each must equal the slot its column gets in the array handed to
    /// AddRange, not the order of the field declarations: transponder is slot 6 although its field
    /// follows bandwidth, and the image column is the last slot, 12.
    /// </summary>
    private const int COLUMN_IMAGE_VALID = 12;
    private const int COLUMN_TEXT_CHANNEL = 0;
    private const int COLUMN_COMBO_STANDARD = 1;
    private const int COLUMN_TEXT_UB_EN50494 = 2;
    private const int COLUMN_TEXT_UB_EN50607 = 3;
    private const int COLUMN_COMBO_UB_MAP = 4;
    private const int COLUMN_COMBO_FREQUENCY = 5;
    private const int COLUMN_COMBO_TRANSPONDER = 6;
    private const int COLUMN_COMBO_POLARIZATION = 7;
    private const int COLUMN_COMBO_POSITION = 8;
    private const int COLUMN_COMBO_BANDWIDTH = 9;
    private const int COLUMN_COMBO_POWER = 10;
    private const int COLUMN_COMBO_PIN = 11;

    /// <summary>
    /// Source of the Define tables (channel names, UB labels, standards, images) and of the Device
    /// that the event handlers edit.
    /// </summary>
    private IProperties m_properties = null;
    /// <summary>
    /// Its updateMapping is called after an edit to the standard or UB map column.
    /// </summary>
    private ITabGrpCb m_grpcb = null;

    private DataGridView m_dataGridView = null;
    private DataGridViewTextBoxColumn m_column_text_channel = null;
    private DataGridViewComboBoxColumn m_column_combo_standard = null;
    private DataGridViewTextBoxColumn m_column_text_EN50494 = null;
    private DataGridViewTextBoxColumn m_column_text_EN50607 = null;
    private DataGridViewComboBoxColumn m_column_combo_ub_map = null;
    private DataGridViewComboBoxColumn m_column_combo_frequency = null;
    private DataGridViewComboBoxColumn m_column_combo_bandwidth = null;
    private DataGridViewComboBoxColumn m_column_combo_power = null;
    private DataGridViewComboBoxColumn m_column_combo_pin = null;
    private DataGridViewComboBoxColumn m_column_combo_transponder = null;
    private DataGridViewComboBoxColumn m_column_combo_polarization = null;
    private DataGridViewComboBoxColumn m_column_combo_position = null;
    private DataGridViewImageColumn m_column_image_valid = null;

    /// <summary>
    /// onEvent passes cell text to their get and hands the result to the device setters; update
    /// passes device values to their getItem and stores the result in the cell.
    /// </summary>
    private CWWDataGridView.y m_ub = null;
    private CWWDataGridView.y m_standard = null;
    private CWWDataGridView.z m_frequency = null;
    private CWWDataGridView.z m_bandwidth = null;
    private CWWDataGridView.z m_power = null;
    private CWWDataGridView.z m_pin = null;
    private CWWDataGridView.z m_transponder = null;
    private CWWDataGridView.aa m_polarization = null;
    private CWWDataGridView.ab m_position = null;

    /// <summary>
    /// Group bits: a channel's row is shown only when dev.get_Group(i) &amp; Mask is nonzero.
    /// </summary>
    private int m_mask = 0;

    /// <summary>
    /// Appends its columns with AddRange, so the grid must start with no columns or every COLUMN_
    /// index would be off by the number already there.
    /// </summary>
    public CTabGroup(IProperties properties, ITabGrpCb grpcb, DataGridView dataGridView, int mask)
    {
        DataGridViewColumn[] columns = null;

        m_properties = properties;
        m_grpcb = grpcb;
        m_dataGridView = dataGridView;
        Mask = mask;
        m_column_text_channel = new DataGridViewTextBoxColumn();
        m_column_combo_standard = new DataGridViewComboBoxColumn();
        m_column_text_EN50494 = new DataGridViewTextBoxColumn();
        m_column_text_EN50607 = new DataGridViewTextBoxColumn();
        m_column_combo_ub_map = new DataGridViewComboBoxColumn();
        m_column_combo_frequency = new DataGridViewComboBoxColumn();
        m_column_combo_bandwidth = new DataGridViewComboBoxColumn();
        m_column_combo_power = new DataGridViewComboBoxColumn();
        m_column_combo_pin = new DataGridViewComboBoxColumn();
        m_column_combo_transponder = new DataGridViewComboBoxColumn();
        m_column_combo_polarization = new DataGridViewComboBoxColumn();
        m_column_combo_position = new DataGridViewComboBoxColumn();
        m_column_image_valid = new DataGridViewImageColumn();

        m_dataGridView.AllowUserToAddRows = false;
        m_dataGridView.AllowUserToDeleteRows = false;
        m_dataGridView.AllowUserToResizeRows = false;
        m_dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        // Slot order here defines the column indices used everywhere else; keep it in step with
        // the COLUMN_ constants.
        columns = new DataGridViewColumn[13];
        columns[0] = m_column_text_channel;
        columns[1] = m_column_combo_standard;
        columns[2] = m_column_text_EN50494;
        columns[3] = m_column_text_EN50607;
        columns[4] = m_column_combo_ub_map;
        columns[5] = m_column_combo_frequency;
        columns[6] = m_column_combo_transponder;
        columns[7] = m_column_combo_polarization;
        columns[8] = m_column_combo_position;
        columns[9] = m_column_combo_bandwidth;
        columns[10] = m_column_combo_power;
        columns[11] = m_column_combo_pin;
        columns[12] = m_column_image_valid;
        m_dataGridView.Columns.AddRange(columns);
        // Editing starts as soon as a cell gets focus, so a combo opens on the first click.
        m_dataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
        m_dataGridView.RowHeadersVisible = false;
        
        m_column_text_channel.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
        m_column_text_channel.HeaderText = "Channel";
        m_column_text_channel.ReadOnly = true;
        m_column_text_channel.SortMode = DataGridViewColumnSortMode.NotSortable;
        m_column_combo_standard.HeaderText = "Standard";
        m_column_combo_standard.SortMode = DataGridViewColumnSortMode.NotSortable;
        m_column_text_EN50494.HeaderText = "Unicable I";
        m_column_text_EN50494.ReadOnly = true;
        m_column_text_EN50494.SortMode = DataGridViewColumnSortMode.NotSortable;
        m_column_text_EN50607.HeaderText = "Unicable II";
        m_column_text_EN50607.ReadOnly = true;
        m_column_text_EN50607.SortMode = DataGridViewColumnSortMode.NotSortable;
        m_column_combo_ub_map.HeaderText = "Unicable II";
        m_column_combo_frequency.HeaderText = "Frequency";
        m_column_combo_bandwidth.HeaderText = "Bandwidth";
        m_column_combo_power.HeaderText = "Power";
        m_column_combo_pin.HeaderText = "PIN";
        m_column_combo_transponder.HeaderText = "Transponder";
        m_column_combo_polarization.HeaderText = "Polarization";
        m_column_combo_position.HeaderText = "Position";
        m_column_image_valid.HeaderText = "";

        m_ub = new CWWDataGridView.y(m_column_combo_ub_map, m_properties.Define.UB, true);
        m_standard = new CWWDataGridView.y(m_column_combo_standard, m_properties.Define.Standard, true);
        // Numeric ranges per column, for example bandwidth 24 to 60 and power -35 to -20, each
        // with its unit suffix; the PIN column gets 0 to 255 and no suffix.
        m_frequency = new CWWDataGridView.z(m_column_combo_frequency, CDevice.FREQ_MIN, CDevice.FREQ_MAX, " MHz");
        m_bandwidth = new CWWDataGridView.z(m_column_combo_bandwidth, 24, 60, " MHz");
        m_power = new CWWDataGridView.z(m_column_combo_power, -35, -20, " dBm");
        m_pin = new CWWDataGridView.z(m_column_combo_pin, 0, 255, null);
        m_transponder = new CWWDataGridView.z(m_column_combo_transponder, 10700, 12900, " MHz");
        m_polarization = new CWWDataGridView.aa(m_column_combo_polarization, m_properties.Define.Polarization);
        m_position = new CWWDataGridView.ab(m_column_combo_position, m_properties.Define.Position);

        // Rows are created once and later hidden rather than removed, so a row index is always the
        // channel index.
        for (int i = 0; i < 32; i++)
        {
            dataGridView.Rows.Add();
            dataGridView[COLUMN_TEXT_CHANNEL, i].Value = m_properties.Define.Channel[i];
            dataGridView[COLUMN_IMAGE_VALID, i].Value = m_properties.Define.get_Image("blank");
        }

        // Attached only after the rows are filled, so the initial values written above do not run
        // onEvent.
        m_dataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.onCellValueChanged);
        m_dataGridView.CellContentClick += new DataGridViewCellEventHandler(this.onCellContentClick);
        m_dataGridView.CurrentCellDirtyStateChanged += new EventHandler(this.onCurrentCellDirtyStateChanged);
        m_dataGridView.DataError += new DataGridViewDataErrorEventHandler(this.onDataError);
    }

    public Cursor Cursor
    {
        set
        {
            m_dataGridView.Cursor = value;
        }
    }

    public int Mask
    {
        get
        {
            return m_mask;
        }

        set
        {
            m_mask = value;
        }
    }

    /// <summary>
    /// Detaching uses new delegates; they still remove the earlier ones because delegates compare
    /// equal by target and method.
    /// </summary>
    public void visibility(CDevice dev)
    {
        m_dataGridView.CellValueChanged -= new DataGridViewCellEventHandler(this.onCellValueChanged);
        m_dataGridView.CellContentClick -= new DataGridViewCellEventHandler(this.onCellContentClick);
        m_dataGridView.CurrentCellDirtyStateChanged -= new EventHandler(this.onCurrentCellDirtyStateChanged);

        m_column_text_channel.Visible = true;
        // Standard and PIN apply only in MODE.Unicable; transponder, polarization and position
        // only in MODE.Static. The UB text and map columns are hidden here and reopened by update
        // and onMap.
        m_column_combo_standard.Visible = (dev.Mode == CDevice.MODE.Unicable);
        m_column_text_EN50494.Visible = false;
        m_column_text_EN50607.Visible = false;
        m_column_combo_ub_map.Visible = false;
        m_column_combo_frequency.Visible = true;
        m_column_combo_transponder.Visible = (dev.Mode == CDevice.MODE.Static);
        m_column_combo_polarization.Visible = ((dev.Mode == CDevice.MODE.Static) && dev.SupportSwitchPolarity);
        m_column_combo_position.Visible = ((dev.Mode == CDevice.MODE.Static) && dev.SupportSwitchPosition);
        m_column_combo_bandwidth.Visible = dev.IndividualBandwidth;
        m_column_combo_power.Visible = dev.IndividualPower;
        m_column_combo_pin.Visible = (dev.Mode == CDevice.MODE.Unicable);
        m_column_image_valid.Visible = true;

        for (int i = 0; i < 32; i++)
        {
            // Fills the hidden EN50607 text column with the UB label of the row index; update
            // overwrites it for channels shown later.
            m_dataGridView[COLUMN_TEXT_UB_EN50607, i].Value = m_properties.Define.UB[i];
            // For example UserBandCount 8 hides rows 8 to 31 whatever their group.
            m_dataGridView.Rows[i].Visible = (i < dev.UserBandCount) && ((dev.get_Group(i) & Mask) != 0);

            // Changes the device itself, not the grid: any channel whose standard equals
            // CDef.get_Standard(false, false) is moved to CDef.get_Standard(false, true).
            if (dev.get_Standard(i) == CDef.get_Standard(false, false))
            {
                dev.set_Standard(i, CDef.get_Standard(false, true));
            }
        }

        m_dataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.onCellValueChanged);
        m_dataGridView.CellContentClick += new DataGridViewCellEventHandler(this.onCellContentClick);
        m_dataGridView.CurrentCellDirtyStateChanged += new EventHandler(this.onCurrentCellDirtyStateChanged);
    }

    /// <summary>
    /// Builds the UB map mask. When enabled, dev.CssMask is kept if its set-bit count equals count,
    /// otherwise it becomes the lowest count bits, e.g. count 3 gives binary 111 = 7. When disabled
    /// the mask is 0.
    /// </summary>
    public void onMap(CDevice dev, bool enabled, int count)
    {
        m_dataGridView.CellValueChanged -= new DataGridViewCellEventHandler(this.onCellValueChanged);
        m_dataGridView.CellContentClick -= new DataGridViewCellEventHandler(this.onCellContentClick);
        m_dataGridView.CurrentCellDirtyStateChanged -= new EventHandler(this.onCurrentCellDirtyStateChanged);

        uint mask = 0;

        if (enabled == true)
        {
            if (count != bitcount((uint)dev.CssMask))
            {
                for (int i = 0; i < count; i++)
                {
                    mask |= ((uint)1 << i);
                }
            }
            else
            {
                mask = (uint)dev.CssMask;
            }
        }

        {
            // Exactly one of the two EN50607 columns shows in MODE.Unicable: the plain text column
            // when no mask is set, the editable map combo otherwise.
            m_column_text_EN50607.Visible = ((dev.Mode == CDevice.MODE.Unicable) && (mask == 0));
            m_column_combo_ub_map.Visible = ((dev.Mode == CDevice.MODE.Unicable) && (mask != 0));
        }

        // Written back before tab_group_update because update reads dev.CssMask to build the map
        // choices.
        dev.CssMask = (int)mask;

        tab_group_update(dev, count);

        m_dataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.onCellValueChanged);
        m_dataGridView.CellContentClick += new DataGridViewCellEventHandler(this.onCellContentClick);
        m_dataGridView.CurrentCellDirtyStateChanged += new EventHandler(this.onCurrentCellDirtyStateChanged);
    }

    /// <summary>
    /// Builds comma-separated text with a header line and puts it on the clipboard; returns without
    /// action when sender is not this grid.
    /// </summary>
    public virtual void copy(Object sender)
    {
        string str = null;

        if (m_dataGridView != sender)
        {
            return;
        }

        // A column is included when it is visible, is not the status icon column, and has a
        // non-null value in some row.
        bool[] valid = new bool[m_dataGridView.ColumnCount];
        str = null;
        for (int i = 0; i < valid.Length; i++)
        {
            valid[i] = false;
            if ((m_dataGridView.Columns[i].Visible == false) || (i == COLUMN_IMAGE_VALID))
            {
                continue;
            }

            // Scans every row, hidden ones too, so a column whose values sit only in hidden rows
            // still gets a header.
            for (int j = 0; j < m_dataGridView.RowCount; j++)
            {
                if (m_dataGridView[i, j].Value != null)
                {
                    valid[i] = true;
                    if (str != null)
                    {
                        str += ",";
                    }
                    str += m_dataGridView.Columns[i].HeaderText;
                    break;
                }
            }
        }

        // With no included column str is still null here; C# treats null as empty in
        // concatenation, so the header line becomes just "\n".
        str += "\n";

        for (int i = 0; i < m_dataGridView.RowCount; i++)
        {
            // Rows hidden by the group mask or the band count are left out of the body.
            if (m_dataGridView.Rows[i].Visible == false)
            {
                continue;
            }

            for (int j = 0; j < m_dataGridView.ColumnCount; j++)
            {
                if (valid[j] == false)
                {
                    continue;
                }

                // A separator goes before each included column except column 0, the channel
                // column.
                if (j != 0)
                {
                    str += ",";
                }

                var obj = m_dataGridView[j, i].Value;
                if ((obj != null) && (m_dataGridView.Columns[j].Visible))
                {
                    str += obj.ToString();
                }
            }

            str += "\n";
        }

        // The second argument keeps the text on the clipboard after the application exits.
        Clipboard.SetDataObject(str, true);
    }

    /// <summary>
    /// Counts set bits by testing the low bit and shifting right, e.g. 1011 gives 3. The argument
    /// is unsigned so the shift brings in zeros and the loop reaches 0.
    /// </summary>
    private int bitcount(uint num)
    {
        int c = 0;

        while (num != 0)
        {
            c += (int)(num & 1);
            num = (num >> 1);
        }

        return c;
    }

    /// <summary>
    /// Commits a pending combo edit at once, so CellValueChanged fires on selection rather than
    /// only when the cell loses focus.
    /// </summary>
    private void onCurrentCellDirtyStateChanged(Object sender, EventArgs e)
    {
        if (m_dataGridView.IsCurrentCellDirty)
        {
            m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
    }

    /// <summary>
    /// Edits go to m_properties.Device, the device current at the time of the edit.
    /// </summary>
    private void onCellValueChanged(Object sender, DataGridViewCellEventArgs e)
    {
        if (onEvent(m_properties.Device, e.ColumnIndex, e.RowIndex))
        {
            m_grpcb.updateMapping();
        }
    }

    /// <summary>
    /// Clicking a row's status icon shows that channel's error text from the device.
    /// </summary>
    private void onCellContentClick(Object sender, DataGridViewCellEventArgs e)
    {
        if (e.ColumnIndex == COLUMN_IMAGE_VALID)
        {
            CPopUp.warn(m_properties.Device.get_Error(e.RowIndex));
        }
    }

    /// <summary>
    /// Handling DataError keeps the grid from showing its default error dialog; the problem is only
    /// logged to the console.
    /// </summary>
    private void onDataError(Object sender, DataGridViewDataErrorEventArgs e)
    {
        Console.WriteLine("{0}: ERROR column({1}) row({2})", m_dataGridView.Name, e.ColumnIndex, e.RowIndex);
    }

    /// <summary>
    /// Applies one edited cell to dev. Out-of-range indices, a null value or empty text return
    /// false with no change. Returns true only for the standard and UB map columns, the two that
    /// need updateMapping.
    /// </summary>
    private bool onEvent(CDevice dev, int ColumnIndex, int RowIndex)
    {
        string value = null;
        bool update = false;

        if (m_dataGridView == null)
        {
            return update;
        }

        if ((ColumnIndex < 0) || (ColumnIndex >= m_dataGridView.ColumnCount))
        {
            return update;
        }

        if ((RowIndex < 0) || (RowIndex >= m_dataGridView.RowCount))
        {
            return update;
        }

        if (m_dataGridView[ColumnIndex, RowIndex].Value == null)
        {
            return update;
        }

        value = m_dataGridView[ColumnIndex, RowIndex].Value.ToString();
        if ((value == null) || (value == ""))
        {
            return update;
        }

        bool _updcfg = false;
        switch (ColumnIndex)
        {
            case COLUMN_COMBO_STANDARD:
                {
                    // The standard is stored as the cell's text as it stands.
                    dev.set_Standard(RowIndex, value);
                    update = true;
                }
                break;
            case COLUMN_TEXT_UB_EN50494:
                {
                }
                break;
            case COLUMN_COMBO_UB_MAP:
                {
                    // get_UB turns the selected label back into a UB index before the mask is
                    // changed for this channel.
                    updateCssMask(dev, RowIndex, m_properties.Define.get_UB(value));
                    update = true;
                }
                break;
            case COLUMN_COMBO_FREQUENCY:
                {
                    dev.set_Frequency(RowIndex, m_frequency.get(value));
                    // Frequency and bandwidth set _updcfg so the icons are recomputed below; the
                    // other setters change only the device.
                    _updcfg = true;
                }
                break;
            case COLUMN_COMBO_TRANSPONDER:
                {
                    dev.set_Transponder(RowIndex, m_transponder.get(value));
                }
                break;
            case COLUMN_COMBO_POLARIZATION:
                {
                    dev.set_Polarization(RowIndex, m_polarization.get(value));
                }
                break;
            case COLUMN_COMBO_POSITION:
                {
                    dev.set_Position(RowIndex, m_position.get(value));
                }
                break;
            case COLUMN_COMBO_BANDWIDTH:
                {
                    dev.set_Bandwidth(RowIndex, m_bandwidth.get(value));
                    _updcfg = true;
                }
                break;
            case COLUMN_COMBO_POWER:
                {
                    dev.set_Power(RowIndex, m_power.get(value));
                }
                break;
            case COLUMN_COMBO_PIN:
                {
                    dev.set_Pin(RowIndex, m_pin.get(value));
                }
                break;
        }

        // Frequency and bandwidth edits can change whether any channel is flagged, so every
        // channel's icon is refreshed, not just the edited row. get_Error(i) null means no warning and
        // shows a tick.
        if (_updcfg)
        {
            // Runs to UserBandCount, so channels of other groups, whose rows are hidden, get their
            // icons refreshed too.
            for (int i = 0; i < dev.UserBandCount; i++)
            {
                string image;

                if (dev.get_Error(i) == null)
                {
                    image = "tick";
                }
                else
                {
                    image = "wrench";
                }

                m_dataGridView[COLUMN_IMAGE_VALID, i].Value = m_properties.Define.get_Image(image);
            }
        }

        return update;
    }

    /// <summary>
    /// Writes one channel's row from dev. en50494 and en50607 are the running indices that
    /// tab_group_update computes, and count is the map size passed to onMap.
    /// </summary>
    private void update(CDevice dev, int channel, int en50494, int en50607, int count)
    {
        string vb = null;
        string vb_50607 = null;
        DataGridViewComboBoxCell combo = null;

        m_dataGridView.SuspendLayout();
        vb = null;
        vb_50607 = null;
        combo = null;

        // An EN50607 channel gets a fresh combo cell so its item list can differ from other rows.
        if (dev.get_EN50607(channel))
        {
            combo = new DataGridViewComboBoxCell();
            uint mask = (uint)dev.CssMask;
            int numchanged = 0;
            if (mask != 0)
            {
                // Offers labels en50607 up to en50607 + 32 - count, e.g. en50607 2 and count 30
                // add UB[2], UB[3] and UB[4].
                for (int j = 0; j <= 32 - count; j++)
                {
                    combo.Items.Add(m_properties.Define.UB[en50607 + j]);
                    numchanged++;
                }

                // Picks the label of the en50607-th set bit in the mask, counting from 0. For mask
                // 10110 and en50607 1: bit 1 is set and counts down to 0, then bit 2 is chosen,
                // giving UB[2].
                for (int j = 0; j < 32; j++)
                {
                    if ((mask & ((uint)1 << j)) != 0)
                    {
                        if (en50607 == 0)
                        {
                            vb_50607 = m_properties.Define.UB[j];
                            break;
                        }

                        en50607--;
                    }
                }
            }
            else
            {
                // Without a mask the list holds one item, the label at the running index itself.
                vb_50607 = m_properties.Define.UB[en50607];
                combo.Items.Add(vb_50607);
            }

            setCell(channel, combo);
            // Editable only with more than one choice; numchanged stays 0 when the mask is 0, so
            // that cell is read-only.
            m_dataGridView[COLUMN_COMBO_UB_MAP, channel].ReadOnly = (numchanged > 1) ? false : true;
        }
        else
        {
            // Other channels get a text cell, so the map column shows no drop-down for them.
            setCell(channel, new DataGridViewTextBoxCell());
            m_dataGridView[COLUMN_COMBO_UB_MAP, channel].ReadOnly = true;
        }

        if (dev.get_EN50494(channel))
        {
            vb = m_properties.Define.UB[en50494];
        }

        // Only shows the EN50494 column, never hides it; visibility hides it before each refresh.
        if (vb != null)
        {
            m_column_text_EN50494.Visible = (dev.Mode == CDevice.MODE.Unicable);
        }

        m_dataGridView[COLUMN_COMBO_STANDARD, channel].Value = dev.get_Standard(channel);
        m_dataGridView[COLUMN_TEXT_UB_EN50494, channel].Value = vb;
        m_dataGridView[COLUMN_TEXT_UB_EN50607, channel].Value = vb_50607;
        // Both EN50607 columns get the same label, and onMap decides which one is visible.
        m_dataGridView[COLUMN_COMBO_UB_MAP, channel].Value = vb_50607;
        m_dataGridView[COLUMN_COMBO_FREQUENCY, channel].Value = m_frequency.getItem(dev.get_Frequency(channel));
        m_dataGridView[COLUMN_COMBO_BANDWIDTH, channel].Value = m_bandwidth.getItem(dev.get_Bandwidth(channel));
        m_dataGridView[COLUMN_COMBO_POWER, channel].Value = m_power.getItem(dev.get_Power(channel));
        m_dataGridView[COLUMN_COMBO_PIN, channel].Value = m_pin.getItem(dev.get_Pin(channel));
        m_dataGridView[COLUMN_COMBO_TRANSPONDER, channel].Value = m_transponder.getItem(dev.get_Transponder(channel));
        m_dataGridView[COLUMN_COMBO_POLARIZATION, channel].Value = m_polarization.getItem(dev.get_Polarization(channel));
        m_dataGridView[COLUMN_COMBO_POSITION, channel].Value = m_position.getItem(dev.get_Position(channel));

        {
            string image;

            if (dev.get_Error(channel) == null)
            {
                image = "tick";
            }
            else
            {
                image = "wrench";
            }

            // The icon is a tick when the device reports no error for this channel and a wrench
            // otherwise.
            m_dataGridView[COLUMN_IMAGE_VALID, channel].Value = m_properties.Define.get_Image(image);
        }

        m_dataGridView.ResumeLayout();
    }

    /// <summary>
    /// Puts a new cell in the UB map column. Mono's grid inserts a cell set through its indexer
    /// instead of replacing the old one, which then shifts the cells after it; it is dropped here.
    /// </summary>
    private void setCell(int channel, DataGridViewCell cell)
    {
        // The row is taken before the swap so its cell count can be checked afterwards.
        DataGridViewRow row = m_dataGridView.Rows[channel];
        m_dataGridView[COLUMN_COMBO_UB_MAP, channel] = cell;
        if (row.Cells.Count > m_dataGridView.ColumnCount)
        {
            // Removes the displaced old cell just after the new one, e.g. 14 cells go back to 13.
            row.Cells.RemoveAt(COLUMN_COMBO_UB_MAP + 1);
        }
    }

    /// <summary>
    /// Refreshes every channel below UserBandCount. Channels outside Mask are hidden with their map
    /// value cleared and skipped by continue, so they use no running index.
    /// </summary>
    private void tab_group_update(CDevice dev, int map_size)
    {
        int en50607 = 0;
        int en50494 = 0;

        for (int i = 0; i < dev.UserBandCount; i++)
        {
            if ((dev.get_Group(i) & Mask) == 0)
            {
                m_dataGridView.Rows[i].Visible = false;
                m_dataGridView[COLUMN_COMBO_UB_MAP, i].Value = null;
                continue;
            }

            update(dev, i, en50494, en50607, map_size);

            // On chips other than MaxLinear each standard keeps its own running index that advances only for channels
            // using that standard; on other types both indices simply follow the row position, i +
            // 1.
            if (dev.Type != DEVICE.MAXLINEAR)
            {
                // For example EN50494 flags true, false, true on channels 0 to 2 give channel 2
                // the EN50494 index 1.
                en50494 += dev.get_EN50494(i) ? (1) : (0);
                en50607 += dev.get_EN50607(i) ? (1) : (0);
            }
            else
            {
                en50494 = en50607 = (i + 1);
            }
        }
    }
}
