/*
 * Main window of a device programmer that switches between full-window panels, shows one at a time
 * through the View property, and hands each panel to a tab helper built in the constructor. User
 * actions become CRequest objects, which the Request setter posts to the shared-memory channel.
 * Replies come back as CNotifyMsg objects from the event source. onNotification moves them onto
 * the UI thread and dispatches them by type; probe results go to identify, which acts on the
 * current view (write the configuration, restore, update, show status). A configuration can be
 * read from a file, from a drag-and-drop or from the device, and each DevList entry is tried in
 * turn until one accepts it.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace MFA3
{
	/// <summary>
	/// Passes itself to CMenu, the tab helpers, Programmer and FrameGen, so those objects read and
	/// drive this window's state through its public members.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form, IMenuCb, IProperties
	{
		/// <summary>
		/// Outgoing channel; a negative result from post is reported as "busy" by the Request
		/// setter.
		/// </summary>
		private CShMem m_shmem;
		/// <summary>
		/// Subscribed in the constructor and unsubscribed in releaseResources; every notification
		/// arrives through onNotification.
		/// </summary>
		private CEventSource m_source;
		private CMenu m_menu;
		/// <summary>
		/// Created lazily by ProgWnd; the PROG_TIMING, PROG_STATUS and PROG_VOLTAGES handlers write
		/// into it, so they expect ProgWnd to have been read first.
		/// </summary>
		private Programmer m_prog;
		/// <summary>
		/// Created lazily by the FrameGen property; received frames are dropped while it is still
		/// null.
		/// </summary>
		private FrameGen m_frameGen;
		private Progress m_progress;
		private CTabDevIdentify m_tabDevIdentify;
		private CTabDevSelect m_tabDevSelect;
		private CTabDevConfig m_tabDevConfig;
		private CTabDevStatus m_tabDevStatus;
		private CTabUbCmd m_tabUbCmd;
		/// <summary>
		/// One slot per user band index; USER_BAND messages whose idx is 32 or more are ignored.
		/// </summary>
		private UserBand[] m_ub;
		private byte[] m_dev_sw_version;
		private System.Windows.Forms.MenuStrip menu;
		private System.Windows.Forms.Panel panel_dev_config;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button0;
		private System.Windows.Forms.DataGridView dataGridView3;
		private System.Windows.Forms.DataGridView dataGridView2;
		private System.Windows.Forms.DataGridView dataGridView1;
		private System.Windows.Forms.DataGridView dataGridView0;
		private System.Windows.Forms.StatusStrip worker_statusStrip;
		private System.Windows.Forms.ToolStripProgressBar worker_toolStripProgressBar;
		private System.Windows.Forms.ToolStripStatusLabel worker_toolStripStatusLabel;
		private System.Windows.Forms.Panel panel_dev_select;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Panel panel_start;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button8;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Panel panel_dev_status;
		private System.Windows.Forms.Panel panel_ub_cmd;
		private System.Windows.Forms.DataGridView dataGridView4;
		private System.Windows.Forms.DataGridView dataGridView5;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Button button10;
		private System.Windows.Forms.Button button11;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button button12;
		private System.Windows.Forms.CheckedListBox checkedListBox1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckedListBox checkedListBox2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel_dev_identify;
		private System.Windows.Forms.Button button14;
		private System.Windows.Forms.Button button13;
		private System.Windows.Forms.Panel panel_update;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip0;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem0;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip3;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem3;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem2;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Panel panel_restore;
		private System.Windows.Forms.PictureBox pictureBox6;
		private System.Windows.Forms.Button button15;
		private System.Windows.Forms.Panel panel_sat;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Candidate device models, tried in array order by identify and loadDevice.
		/// </summary>
		private CDevice[] m_devList;
		private CDef m_define;
		private CDevice m_device;
		private CPopUp.File m_file;
		private string m_dll;
		private string m_firmware;
		/// <summary>
		/// True while the programmer last reported a firmware above zero; it starts true so
		/// requests are accepted before the first report arrives.
		/// </summary>
		private bool m_pingProgrammer;
		/// <summary>
		/// Filled on DragEnter and used on DragDrop; any other drag event clears it.
		/// </summary>
		private string m_dragDropFile;

		/// <summary>
		/// Order matters: InitializeComponent must run first because the property setters touch the
		/// panels, and the tab helpers must exist before onConnection calls them.
		/// </summary>
		public Form1(CShMem shmem, CEventSource source, CDevice[] devList)
		{
			m_shmem  = shmem;
			m_source = source;

			// If anything below throws, the finally block disposes through base.Dispose rather
			// than this class's override, so releaseResources is not run on that path.
			bool initialized = false;
			try
			{
				InitializeComponent();

				DevList    = devList;
				Define     = new CDef();
				Device     = null;
				// Device is still null here, so load_default_config is not reached. m_tabDevConfig
				// is also null, so the setter does not touch m_menu, which has not been created
				// yet.
				View       = VIEW.START;
				File       = new CPopUp.File("", CPopUp.EXT.LAST);
				Dll        = "Unknown";
				Firmware   = "";
				DragDropFile = null;
				PingProgrammer = true;
				
				Icon = Define.Icon;
			
				pictureBox2.Image = Define.get_Image("start");

				// The menu strip and this form are passed in separate argument slots.
				m_menu = new CMenu(this, menu, this);

				m_ub = new UserBand[32];
				m_progress = new Progress();

				{
					// Index 0 is button13 and index 1 is button14; CTabDevIdentify relies on this
					// order.
					Button[] m_buttons = new Button[2];
					m_buttons[0] = button13;
					m_buttons[1] = button14;
					m_tabDevIdentify = new CTabDevIdentify(panel_dev_identify, this, m_buttons);
				}

				{
					Button[] m_buttons = new Button[2];
					m_buttons[0] = button4;
					m_buttons[1] = button5;
					m_tabDevSelect = new CTabDevSelect(panel_dev_select, this, listBox1, pictureBox6, m_buttons);
				}

				DataGridView[] m_dataGridViews = new DataGridView[4];
				m_dataGridViews[0] = dataGridView0;
				m_dataGridViews[1] = dataGridView1;
				m_dataGridViews[2] = dataGridView2;
				m_dataGridViews[3] = dataGridView3;
				Button[] m_removeButtons = new Button[4];
				m_removeButtons[0] = button0;
				m_removeButtons[1] = button1;
				m_removeButtons[2] = button2;
				m_removeButtons[3] = button3;
				Button[] m_satelliteButtons = new Button[3];
				m_satelliteButtons[0] = button6;
				m_satelliteButtons[1] = button7;
				m_satelliteButtons[2] = button8;
				// Only indexes 0 to 2 are assigned, so slot 3 stays null when it is passed on.
				Label[] m_satelliteLabels   = new Label[4];
				m_satelliteLabels[0] = label12;
				m_satelliteLabels[1] = label13;
				m_satelliteLabels[2] = label14;
				// The order is not designer numbering: pictureBox1 (the large diagram) comes
				// first, then pictureBox5, pictureBox3 and pictureBox4.
				PictureBox[] m_pictureBox = new PictureBox[4];
				m_pictureBox[0] = pictureBox1;
				m_pictureBox[1] = pictureBox5;
				m_pictureBox[2] = pictureBox3;
				m_pictureBox[3] = pictureBox4;

				m_tabDevConfig = new CTabDevConfig(panel_dev_config, 
					panel_sat, this, m_dataGridViews, m_removeButtons,
					m_satelliteButtons, m_satelliteLabels, m_pictureBox);

				CheckedListBox[] m_checkedListBox = new CheckedListBox[2];
				m_checkedListBox[0] = checkedListBox1;
				m_checkedListBox[1] = checkedListBox2;
				Button[] uButtons = new Button[4];
				uButtons[0] = button9;
				uButtons[1] = button10;
				uButtons[2] = button11;
				uButtons[3] = button12;
				
				m_tabUbCmd = new CTabUbCmd(panel_ub_cmd, 
					this, dataGridView5, m_checkedListBox, uButtons, checkBox1);

				// labels[0,k] is the caption that spans both columns in table row 2k; labels[1,k]
				// is the value in the right column of row 2k+1. For example, labels[1,2] is label7
				// at row 5.
				Label[,] labels = new Label[2, 5];
				labels[0, 0] = label2;
				labels[0, 1] = label4;
				labels[0, 2] = label6;
				labels[0, 3] = label8;
				labels[0, 4] = label10;
				labels[1, 0] = label3;
				labels[1, 1] = label5;
				labels[1, 2] = label7;
				labels[1, 3] = label9;
				labels[1, 4] = label11;
				
				m_tabDevStatus = new CTabDevStatus(panel_dev_status, this,
					dataGridView4, button15, labels);

				// Subscribing before onConnection means a notification raised during start-up
				// already reaches this form.
				m_source.subscribe(new Notification(onNotification));
				// Pushes the initial PingProgrammer value (true) to the menu and to the identify
				// and config tabs.
				onConnection();
				initialized = true;
			} finally {
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Unsubscribes with a new delegate that wraps the same instance method that was subscribed
		/// in the constructor.
		/// </summary>
		private void releaseResources()
		{
			m_source.unsubscribe(new Notification(onNotification));
			if (components != null)
			{
				components.Dispose();
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is used by WinFormsUI designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = null;
			components = new System.ComponentModel.Container();
			resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			menu = new System.Windows.Forms.MenuStrip();
			panel_dev_config = new System.Windows.Forms.Panel();
			label14 = new System.Windows.Forms.Label();
			label13 = new System.Windows.Forms.Label();
			label12 = new System.Windows.Forms.Label();
			pictureBox5 = new System.Windows.Forms.PictureBox();
			pictureBox4 = new System.Windows.Forms.PictureBox();
			pictureBox3 = new System.Windows.Forms.PictureBox();
			button8 = new System.Windows.Forms.Button();
			button7 = new System.Windows.Forms.Button();
			button6 = new System.Windows.Forms.Button();
			dataGridView3 = new System.Windows.Forms.DataGridView();
			contextMenuStrip3 = new System.Windows.Forms.ContextMenuStrip(components);
			copyToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			dataGridView2 = new System.Windows.Forms.DataGridView();
			contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(components);
			copyToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			dataGridView1 = new System.Windows.Forms.DataGridView();
			contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
			copyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			dataGridView0 = new System.Windows.Forms.DataGridView();
			contextMenuStrip0 = new System.Windows.Forms.ContextMenuStrip(components);
			copyToolStripMenuItem0 = new System.Windows.Forms.ToolStripMenuItem();
			button3 = new System.Windows.Forms.Button();
			button2 = new System.Windows.Forms.Button();
			button1 = new System.Windows.Forms.Button();
			button0 = new System.Windows.Forms.Button();
			label15 = new System.Windows.Forms.Label();
			pictureBox1 = new System.Windows.Forms.PictureBox();
			worker_statusStrip = new System.Windows.Forms.StatusStrip();
			worker_toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			worker_toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			panel_dev_select = new System.Windows.Forms.Panel();
			pictureBox6 = new System.Windows.Forms.PictureBox();
			button5 = new System.Windows.Forms.Button();
			button4 = new System.Windows.Forms.Button();
			listBox1 = new System.Windows.Forms.ListBox();
			label1 = new System.Windows.Forms.Label();
			panel_start = new System.Windows.Forms.Panel();
			tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			pictureBox2 = new System.Windows.Forms.PictureBox();
			panel_dev_status = new System.Windows.Forms.Panel();
			button15 = new System.Windows.Forms.Button();
			tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			label11 = new System.Windows.Forms.Label();
			label10 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			label8 = new System.Windows.Forms.Label();
			label7 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			dataGridView4 = new System.Windows.Forms.DataGridView();
			panel_ub_cmd = new System.Windows.Forms.Panel();
			checkBox1 = new System.Windows.Forms.CheckBox();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			groupBox2 = new System.Windows.Forms.GroupBox();
			checkedListBox2 = new System.Windows.Forms.CheckedListBox();
			groupBox1 = new System.Windows.Forms.GroupBox();
			checkedListBox1 = new System.Windows.Forms.CheckedListBox();
			button9 = new System.Windows.Forms.Button();
			button10 = new System.Windows.Forms.Button();
			button11 = new System.Windows.Forms.Button();
			button12 = new System.Windows.Forms.Button();
			dataGridView5 = new System.Windows.Forms.DataGridView();
			panel_dev_identify = new System.Windows.Forms.Panel();
			button14 = new System.Windows.Forms.Button();
			button13 = new System.Windows.Forms.Button();
			panel_update = new System.Windows.Forms.Panel();
			panel_restore = new System.Windows.Forms.Panel();
			panel_sat = new System.Windows.Forms.Panel();
			panel_dev_config.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(dataGridView3)).BeginInit();
			contextMenuStrip3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(dataGridView2)).BeginInit();
			contextMenuStrip2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(dataGridView1)).BeginInit();
			contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(dataGridView0)).BeginInit();
			contextMenuStrip0.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			worker_statusStrip.SuspendLayout();
			panel_dev_select.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox6)).BeginInit();
			panel_start.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
			panel_dev_status.SuspendLayout();
			tableLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(dataGridView4)).BeginInit();
			panel_ub_cmd.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			groupBox2.SuspendLayout();
			groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(dataGridView5)).BeginInit();
			panel_dev_identify.SuspendLayout();
			panel_sat.SuspendLayout();
			this.SuspendLayout();
			// menu
			// 
			menu.Location = new System.Drawing.Point(0, 0);
			menu.Name = "menu";
			menu.Size = new System.Drawing.Size(1124, 24);
			menu.TabIndex = 0;
			menu.Text = "menu";
			// 
			// panel_dev_config
			// 
			panel_dev_config.Controls.Add(panel_sat);
			panel_dev_config.Controls.Add(button8);
			panel_dev_config.Controls.Add(button7);
			panel_dev_config.Controls.Add(button6);
			panel_dev_config.Controls.Add(dataGridView3);
			panel_dev_config.Controls.Add(dataGridView2);
			panel_dev_config.Controls.Add(dataGridView1);
			panel_dev_config.Controls.Add(dataGridView0);
			panel_dev_config.Controls.Add(button3);
			panel_dev_config.Controls.Add(button2);
			panel_dev_config.Controls.Add(button1);
			panel_dev_config.Controls.Add(button0);
			panel_dev_config.Controls.Add(label15);
			panel_dev_config.Controls.Add(pictureBox1);
			panel_dev_config.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_dev_config.Location = new System.Drawing.Point(0, 24);
			panel_dev_config.Name = "panel_dev_config";
			panel_dev_config.Size = new System.Drawing.Size(1124, 504);
			panel_dev_config.TabIndex = 1;
			panel_dev_config.Visible = false;
			// 
			// label14
			// 
			label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label14.Location = new System.Drawing.Point(112, 3);
			label14.Name = "label14";
			label14.Size = new System.Drawing.Size(116, 40);
			label14.TabIndex = 17;
			label14.Text = "Wideband LNB\r\n(Satellite B)";
			label14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			label14.Visible = false;
			// 
			// label13
			// 
			label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label13.Location = new System.Drawing.Point(0, 3);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(116, 40);
			label13.TabIndex = 16;
			label13.Text = "Wideband LNB\r\n(Satellite A)";
			label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			label13.Visible = false;
			// 
			// label12
			// 
			label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label12.Location = new System.Drawing.Point(6, 9);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(217, 20);
			label12.TabIndex = 13;
			label12.Text = "Quattro LNB (Satellite A or B)";
			label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			label12.Visible = false;
			// 
			// pictureBox5
			// 
			pictureBox5.BackColor = System.Drawing.Color.Transparent;
			pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
			pictureBox5.Location = new System.Drawing.Point(13, 32);
			pictureBox5.Name = "pictureBox5";
			pictureBox5.Size = new System.Drawing.Size(202, 26);
			pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			pictureBox5.TabIndex = 15;
			pictureBox5.TabStop = false;
			pictureBox5.Visible = false;
			// 
			// pictureBox4
			// 
			pictureBox4.BackColor = System.Drawing.Color.Transparent;
			pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
			pictureBox4.Location = new System.Drawing.Point(125, 43);
			pictureBox4.Name = "pictureBox4";
			pictureBox4.Size = new System.Drawing.Size(90, 15);
			pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			pictureBox4.TabIndex = 14;
			pictureBox4.TabStop = false;
			pictureBox4.Visible = false;
			// 
			// pictureBox3
			// 
			pictureBox3.BackColor = System.Drawing.Color.Transparent;
			pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
			pictureBox3.Location = new System.Drawing.Point(13, 43);
			pictureBox3.Name = "pictureBox3";
			pictureBox3.Size = new System.Drawing.Size(90, 15);
			pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			pictureBox3.TabIndex = 12;
			pictureBox3.TabStop = false;
			pictureBox3.Visible = false;
			// 
			// button8
			// 
			button8.Location = new System.Drawing.Point(295, 478);
			button8.Name = "button8";
			button8.Size = new System.Drawing.Size(120, 23);
			button8.TabIndex = 11;
			button8.UseVisualStyleBackColor = true;
			// 
			// button7
			// 
			button7.Location = new System.Drawing.Point(169, 478);
			button7.Name = "button7";
			button7.Size = new System.Drawing.Size(120, 23);
			button7.TabIndex = 10;
			button7.UseVisualStyleBackColor = true;
			// 
			// button6
			// 
			button6.Location = new System.Drawing.Point(43, 478);
			button6.Name = "button6";
			button6.Size = new System.Drawing.Size(120, 23);
			button6.TabIndex = 9;
			button6.UseVisualStyleBackColor = true;
			// 
			// dataGridView3
			// 
			dataGridView3.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView3.ContextMenuStrip = contextMenuStrip3;
			dataGridView3.Location = new System.Drawing.Point(12, 462);
			dataGridView3.MultiSelect = false;
			dataGridView3.Name = "dataGridView3";
			dataGridView3.Size = new System.Drawing.Size(474, 215);
			dataGridView3.TabIndex = 8;
			contextMenuStrip3.Items.AddRange(new ToolStripItem[] {copyToolStripMenuItem3});
			contextMenuStrip3.Name = "contextMenu";
			contextMenuStrip3.Size = new System.Drawing.Size(103, 26);
			copyToolStripMenuItem3.Name = "copyToolStripMenuItem3";
			copyToolStripMenuItem3.Size = new System.Drawing.Size(102, 22);
			copyToolStripMenuItem3.Text = "Copy";
			copyToolStripMenuItem3.Click += copyToolStripMenuItem_Click;
			// 
			// dataGridView2
			// 
			dataGridView2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
			                        | AnchorStyles.Right);
			dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView2.ContextMenuStrip = contextMenuStrip2;
			dataGridView2.Location = new System.Drawing.Point(492, 462);
			dataGridView2.MultiSelect = false;
			dataGridView2.Name = "dataGridView2";
			dataGridView2.Size = new System.Drawing.Size(624, 215);
			dataGridView2.TabIndex = 7;
			contextMenuStrip2.Items.AddRange(new ToolStripItem[] {copyToolStripMenuItem2});
			contextMenuStrip2.Name = "contextMenu";
			contextMenuStrip2.Size = new System.Drawing.Size(103, 26);
			copyToolStripMenuItem2.Name = "copyToolStripMenuItem2";
			copyToolStripMenuItem2.Size = new System.Drawing.Size(102, 22);
			copyToolStripMenuItem2.Text = "Copy";
			copyToolStripMenuItem2.Click += copyToolStripMenuItem_Click;
			// 
			// dataGridView1
			// 
			dataGridView1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
			                        | AnchorStyles.Right);
			dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView1.ContextMenuStrip = contextMenuStrip1;
			dataGridView1.Location = new System.Drawing.Point(492, 241);
			dataGridView1.MultiSelect = false;
			dataGridView1.Name = "dataGridView1";
			dataGridView1.Size = new System.Drawing.Size(624, 215);
			dataGridView1.TabIndex = 6;
			contextMenuStrip1.Items.AddRange(new ToolStripItem[] {copyToolStripMenuItem1});
			contextMenuStrip1.Name = "contextMenu";
			contextMenuStrip1.Size = new System.Drawing.Size(103, 26);
			copyToolStripMenuItem1.Name = "copyToolStripMenuItem1";
			copyToolStripMenuItem1.Size = new System.Drawing.Size(102, 22);
			copyToolStripMenuItem1.Text = "Copy";
			copyToolStripMenuItem1.Click += copyToolStripMenuItem_Click;
			// 
			// dataGridView0
			// 
			dataGridView0.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
			                        | AnchorStyles.Right);
			dataGridView0.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView0.ContextMenuStrip = contextMenuStrip0;
			dataGridView0.Location = new System.Drawing.Point(492, 20);
			dataGridView0.MultiSelect = false;
			dataGridView0.Name = "dataGridView0";
			dataGridView0.Size = new System.Drawing.Size(624, 215);
			dataGridView0.TabIndex = 5;
			contextMenuStrip0.Items.AddRange(new ToolStripItem[] {copyToolStripMenuItem0});
			contextMenuStrip0.Name = "contextMenu";
			contextMenuStrip0.Size = new System.Drawing.Size(103, 26);
			copyToolStripMenuItem0.Name = "copyToolStripMenuItem0";
			copyToolStripMenuItem0.Size = new System.Drawing.Size(102, 22);
			copyToolStripMenuItem0.Text = "Copy";
			copyToolStripMenuItem0.Click += copyToolStripMenuItem_Click;
			// 
			// button3
			// 
			button3.Location = new System.Drawing.Point(12, 146);
			button3.Name = "button3";
			button3.Size = new System.Drawing.Size(24, 24);
			button3.TabIndex = 4;
			button3.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			button2.Location = new System.Drawing.Point(12, 116);
			button2.Name = "button2";
			button2.Size = new System.Drawing.Size(24, 24);
			button2.TabIndex = 3;
			button2.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			button1.Location = new System.Drawing.Point(12, 86);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(24, 24);
			button1.TabIndex = 2;
			button1.UseVisualStyleBackColor = true;
			// 
			// button0
			// 
			button0.Location = new System.Drawing.Point(12, 56);
			button0.Name = "button0";
			button0.Size = new System.Drawing.Size(24, 24);
			button0.TabIndex = 1;
			button0.UseVisualStyleBackColor = true;
			// 
			// label15
			// 
			label15.AutoSize = true;
			label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label15.Location = new System.Drawing.Point(620, 425);
			label15.Name = "label15";
			label15.Size = new System.Drawing.Size(83, 20);
			label15.TabIndex = 1;
			label15.Text = "Universal";
			// 
			// pictureBox1
			// 
			pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			pictureBox1.Location = new System.Drawing.Point(12, 56);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new System.Drawing.Size(600, 400);
			pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			pictureBox1.TabIndex = 0;
			pictureBox1.TabStop = false;
			// 
			// worker_statusStrip
			// 
			worker_statusStrip.Items.AddRange(new ToolStripItem[] {worker_toolStripProgressBar, worker_toolStripStatusLabel});
			worker_statusStrip.Location = new System.Drawing.Point(0, 528);
			worker_statusStrip.Name = "worker_statusStrip";
			worker_statusStrip.Size = new System.Drawing.Size(1124, 22);
			worker_statusStrip.TabIndex = 9;
			worker_statusStrip.Text = "Worker";
			// 
			// worker_toolStripProgressBar
			// 
			worker_toolStripProgressBar.Name = "worker_toolStripProgressBar";
			worker_toolStripProgressBar.Size = new System.Drawing.Size(490, 16);
			worker_toolStripProgressBar.Visible = false;
			// 
			// worker_toolStripStatusLabel
			// 
			worker_toolStripStatusLabel.Name = "worker_toolStripStatusLabel";
			worker_toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
			// 
			// panel_dev_select
			// 
			panel_dev_select.Controls.Add(pictureBox6);
			panel_dev_select.Controls.Add(button5);
			panel_dev_select.Controls.Add(button4);
			panel_dev_select.Controls.Add(listBox1);
			panel_dev_select.Controls.Add(label1);
			panel_dev_select.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_dev_select.Location = new System.Drawing.Point(0, 24);
			panel_dev_select.Name = "panel_dev_select";
			panel_dev_select.Size = new System.Drawing.Size(1124, 504);
			panel_dev_select.TabIndex = 9;
			// 
			// pictureBox6
			// 
			pictureBox6.Location = new System.Drawing.Point(502, 60);
			pictureBox6.Name = "pictureBox6";
			pictureBox6.Size = new System.Drawing.Size(400, 400);
			pictureBox6.TabIndex = 4;
			pictureBox6.TabStop = false;
			// 
			// button5
			// 
			button5.Location = new System.Drawing.Point(304, 437);
			button5.Name = "button5";
			button5.Size = new System.Drawing.Size(75, 23);
			button5.TabIndex = 3;
			button5.UseVisualStyleBackColor = true;
			// 
			// button4
			// 
			button4.Location = new System.Drawing.Point(385, 437);
			button4.Name = "button4";
			button4.Size = new System.Drawing.Size(75, 23);
			button4.TabIndex = 2;
			button4.UseVisualStyleBackColor = true;
			// 
			// listBox1
			// 
			listBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			listBox1.FormattingEnabled = true;
			listBox1.ItemHeight = 20;
			listBox1.Location = new System.Drawing.Point(60, 60);
			listBox1.Name = "listBox1";
			listBox1.Size = new System.Drawing.Size(400, 364);
			listBox1.TabIndex = 1;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label1.Location = new System.Drawing.Point(40, 35);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(134, 20);
			label1.TabIndex = 0;
			label1.Text = "Select the device:";
			// 
			// panel_start
			// 
			panel_start.Controls.Add(tableLayoutPanel2);
			panel_start.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_start.Location = new System.Drawing.Point(0, 24);
			panel_start.Name = "panel_start";
			panel_start.Size = new System.Drawing.Size(1124, 504);
			panel_start.TabIndex = 3;
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.ColumnCount = 4;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.Controls.Add(pictureBox2, 1, 1);
			tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 4;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
			tableLayoutPanel2.Size = new System.Drawing.Size(1124, 504);
			tableLayoutPanel2.TabIndex = 0;
			// 
			// pictureBox2
			// 
			tableLayoutPanel2.SetColumnSpan(pictureBox2, 2);
			pictureBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			pictureBox2.Location = new System.Drawing.Point(284, 129);
			pictureBox2.Name = "pictureBox2";
			tableLayoutPanel2.SetRowSpan(pictureBox2, 2);
			pictureBox2.Size = new System.Drawing.Size(556, 246);
			pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			pictureBox2.TabIndex = 0;
			pictureBox2.TabStop = false;
			// 
			// panel_dev_status
			// 
			panel_dev_status.Controls.Add(button15);
			panel_dev_status.Controls.Add(tableLayoutPanel3);
			panel_dev_status.Controls.Add(dataGridView4);
			panel_dev_status.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_dev_status.Location = new System.Drawing.Point(0, 24);
			panel_dev_status.Name = "panel_dev_status";
			panel_dev_status.Size = new System.Drawing.Size(1124, 504);
			panel_dev_status.TabIndex = 12;
			// 
			// button15
			// 
			button15.Location = new System.Drawing.Point(38, 469);
			button15.Name = "button15";
			button15.Size = new System.Drawing.Size(75, 23);
			button15.TabIndex = 2;
			button15.Text = "Refresh";
			button15.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel3
			// 
			tableLayoutPanel3.ColumnCount = 2;
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 90.0F));
			tableLayoutPanel3.Controls.Add(label11, 1, 9);
			tableLayoutPanel3.Controls.Add(label10, 0, 8);
			tableLayoutPanel3.Controls.Add(label9, 1, 7);
			tableLayoutPanel3.Controls.Add(label8, 0, 6);
			tableLayoutPanel3.Controls.Add(label7, 1, 5);
			tableLayoutPanel3.Controls.Add(label6, 0, 4);
			tableLayoutPanel3.Controls.Add(label5, 1, 3);
			tableLayoutPanel3.Controls.Add(label4, 0, 2);
			tableLayoutPanel3.Controls.Add(label3, 1, 1);
			tableLayoutPanel3.Controls.Add(label2, 0, 0);
			tableLayoutPanel3.Location = new System.Drawing.Point(38, 40);
			tableLayoutPanel3.Name = "tableLayoutPanel3";
			tableLayoutPanel3.RowCount = 10;
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 10.0F));
			tableLayoutPanel3.Size = new System.Drawing.Size(280, 273);
			tableLayoutPanel3.TabIndex = 1;
			// 
			// label11
			// 
			label11.AutoSize = true;
			label11.Dock = System.Windows.Forms.DockStyle.Fill;
			label11.Location = new System.Drawing.Point(31, 243);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(246, 30);
			label11.TabIndex = 9;
			// 
			// label10
			// 
			label10.AutoSize = true;
			tableLayoutPanel3.SetColumnSpan(label10, 2);
			label10.Dock = System.Windows.Forms.DockStyle.Fill;
			label10.Location = new System.Drawing.Point(3, 216);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(274, 27);
			label10.TabIndex = 8;
			label10.Text = "label10";
			// 
			// label9
			// 
			label9.AutoSize = true;
			label9.Dock = System.Windows.Forms.DockStyle.Fill;
			label9.Location = new System.Drawing.Point(31, 189);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(246, 27);
			label9.TabIndex = 7;
			// 
			// label8
			// 
			label8.AutoSize = true;
			tableLayoutPanel3.SetColumnSpan(label8, 2);
			label8.Dock = System.Windows.Forms.DockStyle.Fill;
			label8.Location = new System.Drawing.Point(3, 162);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(274, 27);
			label8.TabIndex = 3;
			label8.Text = "label8";
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.Dock = System.Windows.Forms.DockStyle.Fill;
			label7.Location = new System.Drawing.Point(31, 135);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(246, 27);
			label7.TabIndex = 6;
			// 
			// label6
			// 
			label6.AutoSize = true;
			tableLayoutPanel3.SetColumnSpan(label6, 2);
			label6.Dock = System.Windows.Forms.DockStyle.Fill;
			label6.Location = new System.Drawing.Point(3, 108);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(274, 27);
			label6.TabIndex = 2;
			label6.Text = "label6";
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Dock = System.Windows.Forms.DockStyle.Fill;
			label5.Location = new System.Drawing.Point(31, 81);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(246, 27);
			label5.TabIndex = 5;
			// 
			// label4
			// 
			label4.AutoSize = true;
			tableLayoutPanel3.SetColumnSpan(label4, 2);
			label4.Dock = System.Windows.Forms.DockStyle.Fill;
			label4.Location = new System.Drawing.Point(3, 54);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(274, 27);
			label4.TabIndex = 1;
			label4.Text = "label4";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Dock = System.Windows.Forms.DockStyle.Fill;
			label3.Location = new System.Drawing.Point(31, 27);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(246, 27);
			label3.TabIndex = 4;
			// 
			// label2
			// 
			label2.AutoSize = true;
			tableLayoutPanel3.SetColumnSpan(label2, 2);
			label2.Dock = System.Windows.Forms.DockStyle.Fill;
			label2.Location = new System.Drawing.Point(3, 0);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(274, 27);
			label2.TabIndex = 0;
			label2.Text = "label2";
			// 
			// dataGridView4
			// 
			dataGridView4.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) 
			                          | AnchorStyles.Left) 
			                         | AnchorStyles.Right));
			dataGridView4.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView4.Location = new System.Drawing.Point(323, 0);
			dataGridView4.Name = "dataGridView4";
			dataGridView4.Size = new System.Drawing.Size(801, 492);
			dataGridView4.TabIndex = 0;
			// 
			// panel_ub_cmd
			// 
			panel_ub_cmd.Controls.Add(checkBox1);
			panel_ub_cmd.Controls.Add(tableLayoutPanel1);
			panel_ub_cmd.Controls.Add(dataGridView5);
			panel_ub_cmd.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_ub_cmd.Location = new System.Drawing.Point(0, 24);
			panel_ub_cmd.Name = "panel_ub_cmd";
			panel_ub_cmd.Size = new System.Drawing.Size(1124, 504);
			panel_ub_cmd.TabIndex = 0;
			// 
			// checkBox1
			// 
			checkBox1.AutoSize = true;
			checkBox1.Location = new System.Drawing.Point(44, 9);
			checkBox1.Name = "checkBox1";
			checkBox1.Size = new System.Drawing.Size(77, 17);
			checkBox1.TabIndex = 2;
			checkBox1.Text = "Apply to all";
			checkBox1.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
			                            | AnchorStyles.Left);
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100.0F));
			tableLayoutPanel1.Controls.Add(groupBox2, 0, 0);
			tableLayoutPanel1.Controls.Add(groupBox1, 0, 1);
			tableLayoutPanel1.Controls.Add(button9, 0, 2);
			tableLayoutPanel1.Controls.Add(button10, 0, 3);
			tableLayoutPanel1.Controls.Add(button11, 0, 4);
			tableLayoutPanel1.Controls.Add(button12, 0, 5);
			tableLayoutPanel1.Location = new System.Drawing.Point(38, 32);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 6;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			tableLayoutPanel1.Size = new System.Drawing.Size(191, 460);
			tableLayoutPanel1.TabIndex = 1;
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(checkedListBox2);
			groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBox2.Location = new System.Drawing.Point(3, 3);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(185, 70);
			groupBox2.TabIndex = 5;
			groupBox2.TabStop = false;
			groupBox2.Text = "LNB Local Oscillator";
			// 
			// checkedListBox2
			// 
			checkedListBox2.BackColor = System.Drawing.SystemColors.Control;
			checkedListBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			checkedListBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			checkedListBox2.FormattingEnabled = true;
			checkedListBox2.Location = new System.Drawing.Point(3, 16);
			checkedListBox2.Name = "checkedListBox2";
			checkedListBox2.Size = new System.Drawing.Size(179, 45);
			checkedListBox2.TabIndex = 0;
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(checkedListBox1);
			groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBox1.Location = new System.Drawing.Point(3, 79);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(185, 70);
			groupBox1.TabIndex = 3;
			groupBox1.TabStop = false;
			groupBox1.Text = "Standard";
			// 
			// checkedListBox1
			// 
			checkedListBox1.BackColor = System.Drawing.SystemColors.Control;
			checkedListBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			checkedListBox1.FormattingEnabled = true;
			checkedListBox1.Location = new System.Drawing.Point(3, 16);
			checkedListBox1.Name = "checkedListBox1";
			checkedListBox1.Size = new System.Drawing.Size(179, 45);
			checkedListBox1.TabIndex = 0;
			// 
			// button9
			// 
			button9.Dock = System.Windows.Forms.DockStyle.Fill;
			button9.Location = new System.Drawing.Point(3, 155);
			button9.Name = "button9";
			button9.Size = new System.Drawing.Size(185, 70);
			button9.TabIndex = 0;
			button9.UseVisualStyleBackColor = true;
			// 
			// button10
			// 
			button10.Dock = System.Windows.Forms.DockStyle.Fill;
			button10.Location = new System.Drawing.Point(3, 231);
			button10.Name = "button10";
			button10.Size = new System.Drawing.Size(185, 70);
			button10.TabIndex = 1;
			button10.UseVisualStyleBackColor = true;
			// 
			// button11
			// 
			button11.Dock = System.Windows.Forms.DockStyle.Fill;
			button11.Location = new System.Drawing.Point(3, 307);
			button11.Name = "button11";
			button11.Size = new System.Drawing.Size(185, 70);
			button11.TabIndex = 2;
			button11.UseVisualStyleBackColor = true;
			// 
			// button12
			// 
			button12.Dock = System.Windows.Forms.DockStyle.Fill;
			button12.Location = new System.Drawing.Point(3, 383);
			button12.Name = "button12";
			button12.Size = new System.Drawing.Size(185, 74);
			button12.TabIndex = 4;
			button12.UseVisualStyleBackColor = true;
			// 
			// dataGridView5
			// 
			dataGridView5.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) 
			                          | AnchorStyles.Left) 
			                         | AnchorStyles.Right));
			dataGridView5.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView5.Location = new System.Drawing.Point(266, 0);
			dataGridView5.MultiSelect = false;
			dataGridView5.Name = "dataGridView5";
			dataGridView5.Size = new System.Drawing.Size(858, 492);
			dataGridView5.TabIndex = 0;
			// 
			// panel_dev_identify
			// 
			panel_dev_identify.Controls.Add(button14);
			panel_dev_identify.Controls.Add(button13);
			panel_dev_identify.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_dev_identify.Location = new System.Drawing.Point(0, 24);
			panel_dev_identify.Name = "panel_dev_identify";
			panel_dev_identify.Size = new System.Drawing.Size(1124, 504);
			panel_dev_identify.TabIndex = 1;
			// 
			// button14
			// 
			button14.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
			                   | AnchorStyles.Right);
			button14.Location = new System.Drawing.Point(100, 202);
			button14.Name = "button14";
			button14.Size = new System.Drawing.Size(924, 104);
			button14.TabIndex = 1;
			button14.UseVisualStyleBackColor = true;
			// 
			// button13
			// 
			button13.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
			                   | AnchorStyles.Right);
			button13.Location = new System.Drawing.Point(100, 70);
			button13.Name = "button13";
			button13.Size = new System.Drawing.Size(924, 104);
			button13.TabIndex = 0;
			button13.UseVisualStyleBackColor = true;
			// 
			// panel_update
			// 
			panel_update.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_update.Location = new System.Drawing.Point(0, 24);
			panel_update.Name = "panel_update";
			panel_update.Size = new System.Drawing.Size(1124, 504);
			panel_update.TabIndex = 1;
			// 
			// panel_restore
			// 
			panel_restore.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_restore.Location = new System.Drawing.Point(0, 24);
			panel_restore.Name = "panel_restore";
			panel_restore.Size = new System.Drawing.Size(1124, 504);
			panel_restore.TabIndex = 1;
			// 
			// panel_sat
			// 
			panel_sat.Controls.Add(label12);
			panel_sat.Controls.Add(label14);
			panel_sat.Controls.Add(label13);
			panel_sat.Controls.Add(pictureBox5);
			panel_sat.Controls.Add(pictureBox4);
			panel_sat.Controls.Add(pictureBox3);
			panel_sat.Location = new System.Drawing.Point(78, 0);
			panel_sat.Name = "panel_sat";
			panel_sat.Size = new System.Drawing.Size(233, 55);
			panel_sat.TabIndex = 18;
			// 
			// Form1
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1124, 550);
			this.Controls.Add(panel_dev_config);
			this.Controls.Add(panel_start);
			this.Controls.Add(panel_dev_identify);
			this.Controls.Add(panel_dev_select);
			this.Controls.Add(panel_ub_cmd);
			this.Controls.Add(panel_dev_status);
			this.Controls.Add(panel_restore);
			this.Controls.Add(panel_update);
			this.Controls.Add(menu);
			this.Controls.Add(worker_statusStrip);
			this.MainMenuStrip = menu;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Unicable II Programmer (V0.0.15)";
			this.DragLeave += form_DragLeave;
			this.DragDrop += form_DragDrop;
			this.DragEnter += form_DragEnter;
			panel_dev_config.ResumeLayout(false);
			panel_dev_config.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(dataGridView3)).EndInit();
			contextMenuStrip3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(dataGridView2)).EndInit();
			contextMenuStrip2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(dataGridView1)).EndInit();
			contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(dataGridView0)).EndInit();
			contextMenuStrip0.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			worker_statusStrip.ResumeLayout(false);
			worker_statusStrip.PerformLayout();
			panel_dev_select.ResumeLayout(false);
			panel_dev_select.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox6)).EndInit();
			panel_start.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
			panel_dev_status.ResumeLayout(false);
			tableLayoutPanel3.ResumeLayout(false);
			tableLayoutPanel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(dataGridView4)).EndInit();
			panel_ub_cmd.ResumeLayout(false);
			panel_ub_cmd.PerformLayout();
			tableLayoutPanel1.ResumeLayout(false);
			groupBox2.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(dataGridView5)).EndInit();
			panel_dev_identify.ResumeLayout(false);
			panel_sat.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public virtual CDevice[] DevList {
			get { return m_devList; }
			set { m_devList = value; }
		}
		public virtual CDef Define {
			get { return m_define; }
			set { m_define = value; }
		}
		public virtual CDevice Device {
			get { return m_device; }
			set { m_device = value; }
		}
		/// <summary>
		/// Checks the panels in a fixed order and falls back to START, so panel_start itself is
		/// never checked.
		/// </summary>
		public virtual VIEW View
		{
			get
			{
				VIEW result = default(VIEW);
				if (panel_dev_identify.Visible)
				{
					result = VIEW.DEVICE_IDENTIFY;
				}
				else if (panel_dev_select.Visible)
				{
					result = VIEW.DEVICE_SELECTION;
				}
				else if (panel_dev_config.Visible)
				{
					result = VIEW.DEVICE_CONFIG;
				}
				else if (panel_dev_status.Visible)
				{
					result = VIEW.DEVICE_STATUS;
				}
				else if (panel_ub_cmd.Visible)
				{
					result = VIEW.UB_COMMAND;
				}
				else if (panel_restore.Visible)
				{
					result = VIEW.DEVICE_RESTORE;
				}
				else if (panel_update.Visible)
				{
					result = VIEW.DEVICE_UPDATE;
				}
				else
				{
					result = VIEW.START;
				}
				return result;
			}
			set
			{
				// All panels are hidden first, so exactly one is visible when the setter returns.
				panel_start.Visible = false;
				panel_dev_identify.Visible = false;
				panel_dev_select.Visible = false;
				panel_dev_config.Visible = false;
				panel_dev_status.Visible = false;
				panel_ub_cmd.Visible = false;
				panel_restore.Visible = false;
				panel_update.Visible = false;

				// DEVICE_IDENTIFY is turned into DEVICE_SELECTION, so this setter never shows
				// panel_dev_identify and the getter then reports DEVICE_SELECTION.
				if (value == VIEW.DEVICE_IDENTIFY)
				{
					value = VIEW.DEVICE_SELECTION;
				}

				// Before the config panel is shown, the current device gets its built-in default
				// configuration; this does nothing if Device is null or already Loaded.
				if (value == VIEW.DEVICE_CONFIG)
				{
					load_default_config(Device);
				}
				switch (value)
				{
					case VIEW.DEVICE_IDENTIFY:
						panel_dev_identify.Visible = true;
						break;
					case VIEW.DEVICE_SELECTION:
						panel_dev_select.Visible = true;
						break;
					case VIEW.DEVICE_CONFIG:
						panel_dev_config.Visible = true;
						break;
					case VIEW.DEVICE_STATUS:
						panel_dev_status.Visible = true;
						break;
					case VIEW.UB_COMMAND:
						panel_ub_cmd.Visible = true;
						break;
					case VIEW.DEVICE_RESTORE:
						panel_restore.Visible = true;
						break;
					case VIEW.DEVICE_UPDATE:
						panel_update.Visible = true;
						break;
					default:
						panel_start.Visible = true;
						break;
				}
				// After every view change the menu's Setup is refreshed from the config tab,
				// except during the first assignment in the constructor, when that tab does not
				// exist yet.
				if (!(m_tabDevConfig == null))
				{
					m_menu.Setup = m_tabDevConfig.Setup;
				}
			}
		}
		/// <summary>
		/// Write-only: a request is refused with a warning when no programmer answers, or when post
		/// returns below zero. It is never queued or retried.
		/// </summary>
		public virtual CRequest Request
		{
			set
			{
				if (!PingProgrammer)
				{
					CPopUp.warn("No device detected");
				}
				else if (m_shmem.post(value) < 0)
				{
					CPopUp.warn("The device is busy");
				}
			}
		}
		public virtual CPopUp.File File {
			get { return m_file; }
			set { m_file = value; }
		}
		/// <summary>
		/// Forwarded to the event source; this form keeps no copy.
		/// </summary>
		public virtual bool Console {
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_source.Console = value; }
		}
		public virtual string Dll {
			get { return m_dll; }
			set { m_dll = value; }
		}
		public virtual string Firmware {
			get { return m_firmware; }
			set { m_firmware = value; }
		}
		private bool PingProgrammer {
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_pingProgrammer; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_pingProgrammer = value; }
		}
		#region FrameGenerator Window
		/// <summary>
		/// Returns the same Programmer window on every read, creating it on first use.
		/// </summary>
		public virtual System.Windows.Forms.Form ProgWnd
		{
			get
			{
				if (m_prog == null)
				{
					m_prog = new Programmer(this);
				}
				return m_prog;
			}
		}
		/// <summary>
		/// Same lazy single-instance pattern as ProgWnd; the RECEIVED_FRAME handler checks the
		/// field for null before using it.
		/// </summary>
		public virtual System.Windows.Forms.Form FrameGen
		{
			get
			{
				if (m_frameGen == null)
				{
					m_frameGen = new FrameGen(this);
				}
				return m_frameGen;
			}
		}
		#endregion
		
		#region DragDrop
		private string DragDropFile {
			get { return m_dragDropFile; }
			set { m_dragDropFile = value; }
		}
		#endregion DragDrop
		/// <summary>
		/// Message 537 posts a programmer-firmware request straight to shared memory, without the
		/// PingProgrammer check in the Request setter. The reply can therefore switch
		/// PingProgrammer back to true. The post result is ignored, and base processing always
		/// follows.
		/// </summary>
		protected override void WndProc(ref Message m) 
		{
			if (m.Msg == 537)
			{
				m_shmem.post(new CRequest(CRequest.TYPE.PROGRAMMER_FIRMWARE));
			}
			base.WndProc(ref m);

		}

		  #region device-specific configuration file
		
		/// <summary>
		/// Gives a device its default configuration by writing the text from Define to a temporary
		/// file and loading that file through the device's file loader.
		/// </summary>
		protected void load_default_config(CDevice dev)
		{
			string filename = null;
			StreamWriter stream = null;
			string e = null;
			System.IO.FileInfo fi = null;
			// A null device or one that is already Loaded is left alone, so a user-edited
			// configuration is not overwritten when the config view is shown again.
			if ((object)dev == null || dev.Loaded)
			{
				return;
			}
			try
			{
				// Path.GetTempFileName creates an empty file. If that step or setting its
				// attribute fails, the error is logged and the device stays unloaded.
				filename = Path.GetTempFileName();
				fi = new FileInfo(filename);
				fi.Attributes = FileAttributes.Temporary;
			}
			catch (Exception err)
			{
				System.Console.WriteLine("Exception: ({0})", err);
				return;
			}
			// Looks up the text by the device's Item. When it is null, nothing is written and the
			// device loads the empty temporary file.
			e = Define[dev.Item];
			if (!(e == null))
			{
				stream = new StreamWriter(filename);
				stream.Write(e);
				stream.Flush();
				stream.Close();
			}
			dev.load(filename);
			// The temporary file is removed once dev.load has returned.
			System.IO.File.Delete(filename);
		}

		/// <summary>
		/// Returns the first DevList entry whose load of the bytes returns 0. If none accepts them,
		/// or DevList is empty, it warns and returns null.
		/// </summary>
		protected CDevice loadDevice(byte[] param)
		{
			for (int i = 0; i < DevList.Length; i++)
			{
				if (DevList[i].load(param) == 0)
				{
					return DevList[i];
				}
			}
			CPopUp.warn("Loading the configuration failed");
			return null;
		}
		/// <summary>
		/// Same search as the byte overload, but each entry loads from the file name.
		/// </summary>
		protected CDevice loadDevice(string param)
		{
			for (int i = 0; i < DevList.Length; i++)
			{
				if (DevList[i].load(param) == 0)
				{
					return DevList[i];
				}
			}
			CPopUp.warn("Loading the configuration failed");
			return null;
		}

		/// <summary>
		/// A null buffer means the device read failed: the user is warned and Device is cleared.
		/// </summary>
		private void loadFromDevice(byte[] cfg)
		{
			if ((object)cfg == null)
			{
				CPopUp.warn("The configuration could not be read");
				Device = null;
			}
			else
			{
				Device = loadDevice(cfg);
			}
		}

		/// <summary>
		/// Tries the file as a DSQ file first. If CDiSEqC.loadDsqFile returns bytes, the devices
		/// load those; otherwise each device parses the file by name.
		/// </summary>
		public virtual void load_from_file(string filename)
		{
			byte[] Buf = null;
			if(filename != null)
			{
				Buf = CDiSEqC.loadDsqFile(filename);
				if (Buf != null)
				{
					Device = loadDevice(Buf);
				}
				else
				{
					Device = loadDevice(filename);
				}
			}
			
			// Runs even when filename is null. Device is then unchanged, so a device loaded
			// earlier still leads to the config view.
			View = (Device == null) ? VIEW.START : VIEW.DEVICE_CONFIG;
		}

		/// <summary>
		/// Asks for a DSQ file and sends it for the given device type; if the dialog is cancelled
		/// and returns null, no request is sent.
		/// </summary>
		private void send_dsq_file(DEVICE type)
		{
			CRequest rq = null;
			rq = new CRequest(CRequest.TYPE.DEVICE_SEND_DSQ);
			rq.filename = CPopUp.open("Select DSQ File", "DSQ File|*.dsq");
			rq.device = type;
			if(rq.filename  == null)
			{
				return;
			}
			Request = rq;
		}
		#endregion device-specific configuration file
		#region sw - progress
		/// <summary>
		/// Applies a global progress update to the status strip. The wait cursor follows the bar's
		/// visibility, and a null text keeps the previous status message.
		/// </summary>
		private void updateProgressBar(CNotifyMsg.progressBar pb)
		{
			this.UseWaitCursor = pb.visible;
			if (pb.text != null)
			{
				worker_toolStripStatusLabel.Text = pb.text;
			}
			// The percent must lie within the bar's range (0 to 100 by default), or the
			// ToolStripProgressBar throws.
			worker_toolStripProgressBar.Value = pb.percent;
			worker_toolStripProgressBar.Visible = pb.visible;
		}
		#endregion sw - progress
		#region communication up
		/// <summary>
		/// Only the menu and the identify and config tabs are told about the programmer's state;
		/// the status and user-band tabs are not.
		/// </summary>
		private void onConnection()
		{
			m_menu.onConnection(PingProgrammer, true);
			m_tabDevIdentify.onConnection(PingProgrammer, true);
			m_tabDevConfig.onConnection(PingProgrammer, true);
		}

		/// <summary>
		/// Works out which DevList model answered the probe, then acts on it according to the
		/// current view.
		/// </summary>
		private void identify(ProbeData pd)
		{
			CDevice dev = null;
			int devCount;
			int i;
			bool ok;
			
			CDevice[] tmp = null;
			tmp = new CDevice[DevList.Length];
			dev = null;

			// With pd null no probing takes place, dev stays null, and the view handling below
			// runs with no identified device.
			if (pd != null)
			{
				if (!pd.ping)
				{
					// Device is not answering
					popup(POPUP_TYPE.WARN, POPUP_MSG.DEVICE_NOT_FOUND);
					// Keeps the config view so the user's unsaved configuration is not lost; any
					// other view goes back to START.
					if (View != VIEW.DEVICE_CONFIG)
					{
						View = VIEW.START;
					}
					return;
				}
				else
				{
					devCount = 0;
					i = 0;
					for (i = 0; i < tmp.Length; i += 1)
					{
						if (DevList[i].probe(pd))
						{
							tmp[i] = DevList[i];
							devCount += 1;
							dev = DevList[i];
						}
					}
					
					// A device counts as identified only when exactly one model's probe matches.
					// Zero matches or, for example, two matching models both leave dev null.
					if (devCount != 1)
					{
						dev = null;
					}
				}
			}

			if (View == VIEW.START)
			{
				popup(POPUP_TYPE.INFO, POPUP_MSG.DEVICE_FOUND);
			}
			else if (View == VIEW.DEVICE_IDENTIFY)
			{
				Device = dev;
				if ((object)dev == null)
				{
					CPopUp.warn("Device identification failed");
				}
				else
				{
					View = VIEW.DEVICE_CONFIG;
				}
			}
			else if (View == VIEW.DEVICE_CONFIG)
			{
				CDevice.WORKAROUND workaround = CDevice.WORKAROUND.NONE;
				// The configuration is written without a prompt only when Device and the probed
				// dev pass this != check (the same DevList entry). Otherwise the user must
				// confirm, and cancelling aborts the write.
				if ((Device != dev))
				{
					String msg = (dev != null) ?
						"The connected device does not seem to be compatible with the current configuration." :
						"The connected device was not recognized.";
					if (!CPopUp.okCancel(msg + "\r\n" + "By clicking 'Yes', the device may become unusable.\r\n\r\nDo you really want to program the device with the current configuration ?"))
					{
						return;
					}
				}
				else if ((pd != null))
				{
					// A Quattro input chained to a single satellite (Sat other than AB) needs a
					// firmware feature that is checked per chip type; any other type fails this
					// check, and the write is abandoned with a warning.
					if ((Device.InputSrc != null &&
						(Device.InputSrc.Sat != Input.SAT.AB)))
					{
						ok = false;
						switch (Device.Type)
						{
							case DEVICE.ENTROPIC:
								ok = CFilter.Feature(Device.Type, pd.firmware, 0x00000Au);
								break;
							case DEVICE.BROADCOM:
								ok = CFilter.Feature(Device.Type, pd.firmware, 0x0F0000u);
								break;
							default:
								ok = false;
								break;
						}

						if (!ok)
						{
							CPopUp.warn("The setup option \"Quattro LNB input\" -> \"Chained SAT " + Device.InputSrc.Sat.ToString() + "\" is not supported by the current firmware version of your Unicable II device.\n" + 
						                        		"Please contact Lornerex support for the latest firmware of your device.");
							return;
						}
					}

					// Static mode on Item 5151 without that firmware feature does not abort: the
					// write goes ahead with a serialization workaround, and the user is warned
					// that only the static output will work.
					if ((Device.Mode == CDevice.MODE.Static) &&
					    (Device.Item == 5151) &&
					    !CFilter.Feature(Device.Type, pd.firmware, 0x00000Au))
					{
						workaround = CDevice.WORKAROUND._5151_V7_STATIC;
						CPopUp.warn("The setup option \"Static + Legacy\" is not supported by the current firmware version of your Unicable II device.\n" + 
						            		"Only the Static output will work.\n" + 
						            		"Please contact Lornerex support for the latest firmware of your device.");
					}

				}

				// Device.serialize receives the chosen workaround, which is NONE unless the 5151
				// case above applied.
				Request = new CRequest(CRequest.TYPE.DEVICE_WRITE_CONFIG, Device.Type, Device.DB_Compression, Device.serialize(workaround));
				
			}
			else if (View == VIEW.UB_COMMAND)
			{
				// The user-band tab receives the probe result even when it is null.
				m_tabUbCmd.Device = dev;
			}
			else if (View == VIEW.DEVICE_STATUS)
			{
				if (dev != null)
				{
					m_tabDevStatus.DeviceName = dev.Name;
					if ((dev.Type == DEVICE.ENTROPIC && pd.firmware == null))
					{
						m_tabDevStatus[VERSION.DEV_FIRMWARE] = "0.0.0.7";
					}
				}
				else
				{
					m_tabDevStatus.DeviceName = "";
				}
			}
			else if (View == VIEW.DEVICE_RESTORE)
			{
				// The database reset is sent only if the identified device's firmware passes the
				// feature test for a CNvramResetDB command; otherwise the user is warned and the
				// view returns to START.
				if ((dev != null && CFilter.Feature(dev.Type, pd.firmware, new CNvramResetDB(null))))
				{
					Request = new CRequest(CRequest.TYPE.DEVICE_RESET_DB);
				}
				else
				{
					CPopUp.warn("This operation is not supported on the current device");
					View = VIEW.START;
				}
			}
			else if (View == VIEW.DEVICE_UPDATE)
			{
				// The DSQ upload is offered only if the firmware passes the feature test for a
				// CNvramEnterProgWo command; otherwise the view returns to START.
				if ((dev != null && CFilter.Feature(dev.Type, pd.firmware, 
				                                    new CNvramEnterProgWo(0))))
				{
					send_dsq_file(dev.Type);
				}
				else
				{
					CPopUp.warn("This operation is not supported on the current device");
					View = VIEW.START;
				}
			}
		}

		/// <summary>
		/// Turns a message code into text and shows it as info or warning. An unknown code or an
		/// unknown type shows nothing.
		/// </summary>
		private void popup(POPUP_TYPE type, POPUP_MSG msg)
		{
			string message = null;
			switch (msg)
			{
				case POPUP_MSG.PROGRAMMER_NOT_FOUND:
					message = "Programmer is not answering";
					break;
				case POPUP_MSG.PROGRAMMER_FOUND:
					message = "Communication with programmer established";
					break;
				case POPUP_MSG.PROGRAMMER_NOT_POWERED:
					message = "The programmer does not seem to be properly powered\nPlease check the power supply";
					break;
				case POPUP_MSG.DEVICE_NOT_FOUND:
					message = "No Unicable II device answering";
					break;
				case POPUP_MSG.DEVICE_FOUND:
					message = "Communication with Unicable II device established";
					break;
			}

			if (!(message == null))
			{
				switch (type)
				{
						
					case POPUP_TYPE.INFO:
						CPopUp.info(message);
						break;
					case POPUP_TYPE.WARN:
						CPopUp.warn(message);
						break;
				}
			}
		}

		private delegate void NotificationDelegate(CNotifyMsg msg);
		/// <summary>
		/// May be called from a thread other than the UI thread. Invoke re-enters this method on
		/// the UI thread and blocks the caller until it has finished, so controls are only touched
		/// from the UI thread.
		/// </summary>
		public void onNotification(CNotifyMsg msg)
		{
			if ((InvokeRequired))
			{
				NotificationDelegate d = new NotificationDelegate(onNotification);
				CNotifyMsg cast1 = msg;
				this.Invoke(d, new object[] {cast1});
			}
			else
			{
				switch (msg.type)
				{
					case CNotifyMsg.TYPE.PROGRESS_BAR:
						// A message with no elementary part updates the main status strip; one
						// with an elementary part goes to the Progress window.
						if (msg.pb.elementary == null)
						{
							updateProgressBar(msg.pb.@global);
						}
						else
						{
							m_progress.Data = msg.pb;
						}
						break;
					case CNotifyMsg.TYPE.DLL_VERSION:
						Dll = CStringConverter.firmware(msg.version);
						break;
					case CNotifyMsg.TYPE.PROG_FIRMWARE:
						Firmware = CStringConverter.firmware(msg.firmware);
						// Firmware is refreshed on every report, but popups and onConnection run
						// only when the answering state changes. For example, two reports of 0 in
						// a row give one warning.
						if (PingProgrammer != (msg.firmware > 0))
						{
							PingProgrammer = msg.firmware > 0;
							if (PingProgrammer == false)
							{
								popup(POPUP_TYPE.WARN, POPUP_MSG.PROGRAMMER_NOT_FOUND);
							}
							else
							{
								popup(POPUP_TYPE.INFO, POPUP_MSG.PROGRAMMER_FOUND);
							}
							onConnection();
						}
						break;
					case CNotifyMsg.TYPE.PROG_TIMING:
						m_prog.Timings = msg.timings;
						break;
					case CNotifyMsg.TYPE.PROG_STATUS:
						m_prog.Line = msg.status;
						break;
					case CNotifyMsg.TYPE.PROG_VOLTAGES:
						m_prog.Voltages = msg.voltages;
						break;
					case CNotifyMsg.TYPE.PROG_NOT_POWERED:
						popup(POPUP_TYPE.WARN, POPUP_MSG.PROGRAMMER_NOT_POWERED);
						break;
					case CNotifyMsg.TYPE.DEV_PROBE:
						identify(msg.probeData);
						break;
					case CNotifyMsg.TYPE.DEV_GET_CONFIG:
						loadFromDevice(msg.data);
						// After a read-back, the config view opens if a DevList model accepted the
						// data; otherwise START is shown.
						View = (Device == null) ? VIEW.START : VIEW.DEVICE_CONFIG;
						break;
					case CNotifyMsg.TYPE.DEV_SW_VERSION:
						m_tabDevStatus[VERSION.DEV_FIRMWARE] = CStringConverter.firmware(msg.data);
						break;
					case CNotifyMsg.TYPE.DEV_CFG_VERSION:
						m_tabDevStatus[VERSION.DEV_CONFIG] = CStringConverter.firmware(msg.data);
						break;
					case CNotifyMsg.TYPE.DEV_TEMPERATURE:
						m_tabDevStatus.Temperature = msg.temperature;
						break;
					case CNotifyMsg.TYPE.DEV_PORT:
						break;
					case CNotifyMsg.TYPE.DEV_FACT_DFLTS:						
						View = VIEW.START;
						break;
					case CNotifyMsg.TYPE.USER_BAND:
						// The index is checked against the 32 slots before the update is stored
						// and passed to the status and user-band tabs.
						if (!(msg.ub == null) && (msg.ub.idx < m_ub.Length))
						{
							m_ub[msg.ub.idx] = msg.ub;
							m_tabDevStatus.update(msg.ub);
							m_tabUbCmd.update(msg.ub);
						}
						break;
					case CNotifyMsg.TYPE.RECEIVED_FRAME:
						if (m_frameGen != null)
						{
							m_frameGen.Data = msg.data;
						}
						break;
					default:
						System.Console.WriteLine("[Form1] onNotification {0}", msg.type);
						break;
				}
			}
		}

		/// <summary>
		/// Accepts a drag only if Copy is allowed and exactly one non-null file name arrives in the
		/// "FileNameW" format. Otherwise Effect keeps its default, and the drop is refused.
		/// </summary>
		private void form_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string[] files = null;
			DragDropFile = null;
			if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
			{
				files = (string[])e.Data.GetData("FileNameW");
				if (files != null && files.Length == 1 && files[0] != null)
				{
					e.Effect = DragDropEffects.Copy;
					DragDropFile = files[0];
				}
			}
		}

		/// <summary>
		/// Drops are ignored in the status, user-band, restore and update views; elsewhere the file
		/// is loaded, which can change the view. The stored name is cleared either way.
		/// </summary>
		private void form_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string s = null;
			s = DragDropFile;
			if (s == null)
			{
				return;
			}
			switch (View)
			{
				case VIEW.DEVICE_STATUS:
				case VIEW.UB_COMMAND:
				case VIEW.DEVICE_RESTORE:
				case VIEW.DEVICE_UPDATE:
					break;
				default:
					load_from_file(s);
					break;
			}
			DragDropFile = null;
		}

		private void form_DragLeave(object sender, System.EventArgs e)
		{
			DragDropFile = null;
		}

		#endregion
		
		/// <summary>
		/// One handler serves all four context menus, and the sender decides which grid the config
		/// tab copies.
		/// </summary>
		private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if( sender == copyToolStripMenuItem0) {
				m_tabDevConfig.copy(dataGridView0);
			} else if (sender == copyToolStripMenuItem1 ) {
				m_tabDevConfig.copy(dataGridView1);
			} else if (sender == copyToolStripMenuItem2 ) {
				m_tabDevConfig.copy(dataGridView2);
			} else if (sender == copyToolStripMenuItem3 ) {
				m_tabDevConfig.copy(dataGridView3);
			}
		}

		/// <summary>
		/// On the managed path, releaseResources runs first and base disposal follows in finally,
		/// so the form is disposed even if unsubscribing throws; the finalizer path only calls
		/// base.Dispose(false).
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool a)
		{
			if(a){
				try{
					releaseResources();
				}finally{
					base.Dispose(true);
				}
			}else{
				base.Dispose(false);
			}
		}
	}
}
