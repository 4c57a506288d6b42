namespace Miteno.OptiRAM
{
	public partial class frmMain
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menuControl1 = new Miteno.UI.Menus.MenuControl();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.cbOptLevel = new System.Windows.Forms.ComboBox();
			this.btnOptimize = new System.Windows.Forms.Button();
			this.label12 = new System.Windows.Forms.Label();
			this.lblPages = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.lblBytes = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.lblAddress = new System.Windows.Forms.Label();
			this.Paper = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lblPercentFree = new System.Windows.Forms.Label();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnSpeed = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.label16 = new System.Windows.Forms.Label();
			this.lblTotalPageFile = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.lblTotalVirtual = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.lblTotalPhysical = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.lblAvailableVirtual = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.lblMemoryCapacity = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.lblMemoryDevices = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.lblMemoryECC = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.lblAvailableKB = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.lblCommitLimit = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.lblCommittedBytes = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.lblPercentageFree = new System.Windows.Forms.Label();
			this.btnUpdateStats = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.lblCurrentVersion = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lblUpdateStatus = new System.Windows.Forms.Label();
			this.btnCheckUpdates = new System.Windows.Forms.Button();
			this.cbStartWithWindows = new System.Windows.Forms.CheckBox();
			this.cbStartMinimized = new System.Windows.Forms.CheckBox();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.appUpdater1 = new Miteno.PMDUpdate.AppUpdater();
			this.myIcon = new Miteno.Windows.NotifyIconEx();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.popupItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.popupItem2 = new System.Windows.Forms.MenuItem();
			this.popupItem3 = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.imageList3 = new System.Windows.Forms.ImageList(this.components);
			// 
			// statusBar1
			// 
			this.statusBar1.Panels.Add(this.statusBarPanel1);
			this.statusBar1.ShowPanels = true;
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {this.tabPage1, this.tabPage2, this.tabPage4, this.tabPage3, this.tabPage5});
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			this.tabPage1.Text = Share.m_ResourceManager.GetString("view1");
			this.tabPage2.Text = Share.m_ResourceManager.GetString("view2");
			this.tabPage4.Text = Share.m_ResourceManager.GetString("view3");
			this.tabPage3.Text = Share.m_ResourceManager.GetString("view4");
			this.tabPage5.Text = Share.m_ResourceManager.GetString("view5");
			// 
			// tabPage1: Optimize
			// 
			this.panel3.Location = new System.Drawing.Point(8, 8);
			this.panel3.Size = new System.Drawing.Size(424, 112);
			this.tabPage1.Controls.Add(this.panel3);
			this.label1.Location = new System.Drawing.Point(8, 11);
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.Text = "Optimization level:";
			this.cbOptLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOptLevel.Items.AddRange(new object[] {Share.m_ResourceManager.GetString("optimize1"), Share.m_ResourceManager.GetString("optimize2"), Share.m_ResourceManager.GetString("optimize3"), Share.m_ResourceManager.GetString("optimize4")});
			this.cbOptLevel.Location = new System.Drawing.Point(120, 8);
			this.cbOptLevel.Size = new System.Drawing.Size(180, 21);
			this.cbOptLevel.SelectedIndex = 0;
			this.btnOptimize.Location = new System.Drawing.Point(312, 7);
			this.btnOptimize.Size = new System.Drawing.Size(104, 23);
			this.btnOptimize.Text = "Optimize";
			this.btnOptimize.Click += new System.EventHandler(this.btnOptimize_Click);
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {this.label1, this.cbOptLevel, this.btnOptimize});
			this.AddRow(this.panel3, this.label12, "Pages:", this.lblPages, 36);
			this.AddRow(this.panel3, this.label13, "Bytes:", this.lblBytes, 52);
			this.AddRow(this.panel3, this.label14, "Address:", this.lblAddress, 68);
			// 
			// tabPage2: Monitor
			// 
			this.Paper.BackColor = System.Drawing.Color.White;
			this.Paper.Location = new System.Drawing.Point(8, 8);
			this.Paper.Size = new System.Drawing.Size(360, 160);
			this.Paper.Paint += new System.Windows.Forms.PaintEventHandler(this.Paper_Paint);
			this.btnStart.Location = new System.Drawing.Point(376, 8);
			this.btnStart.Size = new System.Drawing.Size(56, 23);
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			this.btnStop.Location = new System.Drawing.Point(376, 40);
			this.btnStop.Size = new System.Drawing.Size(56, 23);
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			this.btnSpeed.Location = new System.Drawing.Point(376, 72);
			this.btnSpeed.Size = new System.Drawing.Size(56, 23);
			this.btnSpeed.Text = "Speed";
			this.btnSpeed.Click += new System.EventHandler(this.btnSpeed_Click);
			this.btnClear.Location = new System.Drawing.Point(376, 104);
			this.btnClear.Size = new System.Drawing.Size(56, 23);
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {this.Paper, this.btnStart, this.btnStop, this.btnSpeed, this.btnClear});
			this.AddRow(this.tabPage2, this.label4, "Free memory:", this.lblPercentFree, 176);
			// 
			// tabPage4: Statistics
			// 
			this.AddRow(this.tabPage4, this.label16, "Page file:", this.lblTotalPageFile, 8);
			this.AddRow(this.tabPage4, this.label18, "Virtual memory:", this.lblTotalVirtual, 26);
			this.AddRow(this.tabPage4, this.label25, "Physical memory:", this.lblTotalPhysical, 44);
			this.AddRow(this.tabPage4, this.label17, "Available virtual:", this.lblAvailableVirtual, 62);
			this.AddRow(this.tabPage4, this.label24, "Capacity:", this.lblMemoryCapacity, 80);
			this.AddRow(this.tabPage4, this.label21, "Devices:", this.lblMemoryDevices, 98);
			this.AddRow(this.tabPage4, this.label23, "Error correction:", this.lblMemoryECC, 116);
			this.AddRow(this.tabPage4, this.label20, "Available:", this.lblAvailableKB, 134);
			this.AddRow(this.tabPage4, this.label26, "Commit limit:", this.lblCommitLimit, 152);
			this.AddRow(this.tabPage4, this.label27, "Committed:", this.lblCommittedBytes, 170);
			this.AddRow(this.tabPage4, this.label22, "Free:", this.lblPercentageFree, 188);
			this.btnUpdateStats.Location = new System.Drawing.Point(328, 8);
			this.btnUpdateStats.Size = new System.Drawing.Size(104, 23);
			this.btnUpdateStats.Text = "Update";
			this.btnUpdateStats.Click += new System.EventHandler(this.btnUpdateStats_Click);
			this.tabPage4.Controls.Add(this.btnUpdateStats);
			// 
			// tabPage3: Update
			// 
			this.AddRow(this.tabPage3, this.label8, "Installed version:", this.lblCurrentVersion, 8);
			this.AddRow(this.tabPage3, this.label9, "Status:", this.lblUpdateStatus, 26);
			this.btnCheckUpdates.Location = new System.Drawing.Point(8, 52);
			this.btnCheckUpdates.Size = new System.Drawing.Size(136, 23);
			this.btnCheckUpdates.Text = "Check for updates";
			this.btnCheckUpdates.Click += new System.EventHandler(this.btnCheckUpdates_Click);
			this.tabPage3.Controls.Add(this.btnCheckUpdates);
			// 
			// tabPage5: Settings
			// 
			this.cbStartWithWindows.Location = new System.Drawing.Point(8, 8);
			this.cbStartWithWindows.Size = new System.Drawing.Size(240, 20);
			this.cbStartWithWindows.Text = "Start with Windows";
			this.cbStartWithWindows.CheckedChanged += new System.EventHandler(this.cbStartWithWindows_CheckedChanged);
			this.cbStartMinimized.Location = new System.Drawing.Point(8, 32);
			this.cbStartMinimized.Size = new System.Drawing.Size(240, 20);
			this.cbStartMinimized.Text = "Start minimized";
			this.cbStartMinimized.CheckedChanged += new System.EventHandler(this.cbStartMinimized_CheckedChanged);
			this.tabPage5.Controls.AddRange(new System.Windows.Forms.Control[] {this.cbStartWithWindows, this.cbStartMinimized});
			// 
			// timer, appUpdater1
			// 
			this.timer.Tick += new System.EventHandler(this.TimerOnTick);
			this.appUpdater1.OnCheckForUpdate += new Miteno.PMDUpdate.CheckForUpdateEventHandler(this.appUpdater1_OnCheckForUpdate);
			this.appUpdater1.OnUpdateDetected += new System.EventHandler(this.appUpdater1_OnUpdateDetected);
			this.appUpdater1.OnUpdateComplete += new Miteno.PMDUpdate.UpdateCompleteEventHandler(this.appUpdater1_OnUpdateComplete);
			// 
			// myIcon, contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.popupItem1, this.menuItem2, this.popupItem2, this.popupItem3});
			this.menuItem2.Text = "-";
			this.popupItem1.Click += new System.EventHandler(this.popupItem1_Click);
			this.popupItem2.Click += new System.EventHandler(this.popupItem2_Click);
			this.popupItem3.Click += new System.EventHandler(this.popupItem3_Click);
			this.myIcon.Icon = this.Icon;
			this.myIcon.Text = "OptiRAM 2";
			this.myIcon.ContextMenu = this.contextMenu1;
			this.myIcon.Visible = true;
			this.myIcon.Click += new System.EventHandler(this.myIcon_Click);
			this.myIcon.DoubleClick += new System.EventHandler(this.myIcon_DoubleClick);
			this.myIcon.BalloonClick += new System.EventHandler(this.myIcon_BalloonClick);
			// 
			// frmMain
			// 
			this.ClientSize = new System.Drawing.Size(448, 300);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.tabControl1, this.statusBar1, this.menuControl1});
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "OptiRAM 2";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmMain_Paint);
		}

		private void AddRow(System.Windows.Forms.Control parent, System.Windows.Forms.Label caption, string text, System.Windows.Forms.Label value, int y)
		{
			caption.Location = new System.Drawing.Point(8, y);
			caption.Size = new System.Drawing.Size(112, 16);
			caption.Text = text;
			value.Location = new System.Drawing.Point(120, y);
			value.Size = new System.Drawing.Size(200, 16);
			parent.Controls.AddRange(new System.Windows.Forms.Control[] {caption, value});
		}
		#endregion
	}
}
