/*
 * The main window: startup order, tray behaviour, a scrolling free-memory chart, memory statistics
 * from WMI, the optimize run, update checks, language switching, plug-in tabs and registry
 * settings. Chart data flows from TimerOnTick into the da buffer and is painted by Paper_Paint,
 * and every percentage divides by totalPhysical, which UpdateMemoryStatistics sets during Load.
 * Long work such as the optimize run and the update check runs on worker threads and returns to
 * controls through Invoke or through Alert.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Management;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Data;
using System.Globalization;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System.Diagnostics;
using System.Threading;
using Miteno.Common;
using Miteno.UI.Controls;
using Miteno.UI.Menus;
using Miteno.Windows;
using Miteno.Common.PluginLib;
using Miteno.OptiRAM;
using Miteno.PMDUpdate;

namespace Miteno.OptiRAM
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Declarations
		private System.Windows.Forms.StatusBar statusBar1;
		/// <summary>
		/// Share.ApplicationResponseHandler starts downloads through this field and writes
		/// lblUpdateStatus and statusBarPanel1 directly, so these members are reachable from
		/// outside the form.
		/// </summary>
		public Miteno.PMDUpdate.AppUpdater appUpdater1;
		private System.Windows.Forms.TabControl tabControl1;
		internal System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label10;
		internal System.Windows.Forms.PictureBox PictureBox2;
		internal System.Windows.Forms.PictureBox pictureBox1;
		private Miteno.UI.Menus.MenuControl menuControl1;
		private Miteno.UI.Controls.ProgressBarEx pbxOptimize;
		/// <summary>
		/// Created in the constructor before InitializeComponent; every catch block in the form
		/// writes to it.
		/// </summary>
		internal Miteno.Windows.Events myEventLog;
	
		/// <summary>
		/// Sample history with the newest at index 0 and the oldest at bufferSize - 1; DataUpdate
		/// shifts it, and DrawChart and DrawGrid read it.
		/// </summary>
		private dataArray[] da;
		/// <summary>
		/// Set to 1200 by ResetBuffer; DrawChart reads up to index Paper.Width + 4, so the size
		/// must stay above that.
		/// </summary>
		private int bufferSize;
		/// <summary>
		/// Total physical memory in kilobytes, filled by UpdateMemoryStatistics and used as the
		/// divisor for every free-memory percentage.
		/// </summary>
		private float totalPhysical = 0;
		private float yValue;
		private string xValue;
		/// <summary>
		/// The chart's value range in percent; DrawChart clamps samples to it, and DrawScaleY
		/// labels it in quarters.
		/// </summary>
		private float yMax = 100,yMin = 0,xDivSize,yDivSize;
		private float gridBot,gridTop;
		/// <summary>
		/// Scroll offsets of the major (100 px) and minor (10 px) grid lines; DrawGrid advances
		/// them by one per call and wraps them.
		/// </summary>
		private float xIndexBig = 0,xIndexSmall = 0;
		/// <summary>
		/// Y position of the newest sample, set by DrawChart and used by DrawPen.
		/// </summary>
		private float penPos;
		private float clockTick = 0;
		/// <summary>
		/// Monitor timer interval in milliseconds.
		/// </summary>
		private int tickTime;
		private bool DrawFlag = false;
		private bool chartSpeed = false;
		private string timeStamp = "";
		private Color penColor = Color.Blue;
		private System.Windows.Forms.ImageList imageList2;
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Gap in pixels kept above and below the chart area.
		/// </summary>
		private float PaperMargin = 8;
		private float scaleWidth = 72;
		/// <summary>
		/// Width of the black strip at the right of Paper, where the red pen marker sits.
		/// </summary>
		private int PenBckgndWidth = 8;
		/// <summary>
		/// Returned by Main as the process exit code; ApplicationResponseHandler sets it to 2.
		/// </summary>
		public int returnCode = 0;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label15;
		internal System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox1;
		internal System.Windows.Forms.Label lblUpdateStatus;
		private System.Windows.Forms.Label lblCurrentVersion;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button btnCheckUpdates;
		private System.Windows.Forms.PictureBox Paper;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lblPercentFree;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.Button btnSpeed;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label lblPages;
		private System.Windows.Forms.Label lblBytes;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.Button btnOptimize;
		private System.Windows.Forms.ComboBox cbOptLevel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.GroupBox groupBox3;
		public Miteno.Windows.NotifyIconEx myIcon;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ImageList imageList3;
		private System.Windows.Forms.MenuItem popupItem1;
		private System.Windows.Forms.MenuItem popupItem2;
		private System.Windows.Forms.MenuItem popupItem3;
		private System.Windows.Forms.Button btnUpdateStats;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.Label label30;
		internal System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.PictureBox pictureBox6;
		internal System.Windows.Forms.Label lblCommittedBytes;
		internal System.Windows.Forms.Label label27;
		internal System.Windows.Forms.Label lblCommitLimit;
		internal System.Windows.Forms.Label label26;
		internal System.Windows.Forms.Label lblTotalPhysical;
		internal System.Windows.Forms.Label label25;
		internal System.Windows.Forms.Label lblMemoryECC;
		internal System.Windows.Forms.Label label23;
		internal System.Windows.Forms.Label lblMemoryCapacity;
		internal System.Windows.Forms.Label label24;
		internal System.Windows.Forms.Label lblMemoryDevices;
		internal System.Windows.Forms.Label label21;
		internal System.Windows.Forms.Label lblAvailableVirtual;
		internal System.Windows.Forms.Label label17;
		internal System.Windows.Forms.Label lblTotalVirtual;
		internal System.Windows.Forms.Label label18;
		internal System.Windows.Forms.Label lblTotalPageFile;
		internal System.Windows.Forms.Label label16;
		internal System.Windows.Forms.Label lblPercentageFree;
		internal System.Windows.Forms.Label label22;
		internal System.Windows.Forms.Label lblAvailableKB;
		internal System.Windows.Forms.Label label20;
		private System.Windows.Forms.CheckBox cbStartMinimized;
		private System.Windows.Forms.CheckBox cbStartWithWindows;

		#endregion

		#region Startup

		public frmMain()
		{
			//load the language, either from the registry or set it to the currentculture
			string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
			// OpenSubKey returns null when the key has never been written, as on the first run;
			// the null checks below cover that case.
			Microsoft.Win32.RegistryKey key = Registry.CurrentUser.OpenSubKey(Share.c_RegistryKey);
			try 
			{
				// A saved language overrides the system UI language. Without one, lang keeps the
				// system value, and both the culture and c_CurrentLanguage stay unchanged.
				if((key!=null)&&key.GetValue("Language")!=null)
				{
					lang = key.GetValue("Language").ToString();
					Share.c_CurrentLanguage=lang;
					// Setting the UI culture here decides which localized resources every later
					// GetString call returns.
					System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
				}
				if(key!=null)
				{
					key.Close();
				}
				// Setup static variables
				Share.frmMain=this;
				// The resource manager and Share.frmMain must exist before InitializeComponent,
				// which reads tab and combo texts through the manager.
				Share.m_ResourceManager = new System.Resources.ResourceManager("Miteno.OptiRAM.Localize",System.Reflection.Assembly.GetExecutingAssembly());
				// Setup local variables
				this.SetupEventLog();
				this.tickTime=200;
				this.yMax=100;
				this.yMin=0;
				this.xIndexBig =0;
				this.xIndexSmall =0;
				this.penColor=Color.Blue;
				this.DrawFlag = false;
				this.chartSpeed = false;
				// Fills the buffer before any paint can read it.
				this.ResetBuffer();
				InitializeComponent();
			
				// The monitor starts at 200 ms per sample; btnSpeed_Click later switches it
				// between 20 and 100.
				timer.Interval = this.tickTime;
				this.SetStyle(ControlStyles.DoubleBuffer, true);
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				this.SetStyle(ControlStyles.UserPaint, true);
				this.SetStyle(ControlStyles.ResizeRedraw, true);
			}
			catch (Exception ex) 
			{
				// An exception in any step above, such as an unknown culture name read from the
				// registry, skips the steps after it and only shows the exception text.
				System.Windows.Forms.MessageBox.Show(this, ex.ToString());
			}
		}

		#endregion
		#region Components

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					// myIcon is created without the components container, so it is disposed here
					// explicitly, which removes the tray icon along with the form.
					this.myIcon.Dispose();
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Singleton
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static int Main() 
		{				
			// Single Instance
			using (SingleProgramInstance spi = new
					   SingleProgramInstance("PMDOptiRAM2"))
			{
				// Only the instance that owns the loopback port runs the form. Its exit code comes
				// from returnCode, which is 2 after a language or update restart was accepted.
				if (spi.IsSingleInstance)
				{
					System.Windows.Forms.Application.Run(new frmMain());
					return Share.frmMain.returnCode;
				}
				else
				{
					// A second start only asks the first instance to show its window, then ends
					// with exit code 0.
					spi.RaiseOtherProcess();
				}       
			}
			return 0;
		}
		#endregion

		#region Setup
		private void SetupRegistry() 
		{
			try 
			{
				Microsoft.Win32.RegistryKey key = Registry.CurrentUser.CreateSubKey(Share.c_RegistryKey);
				// Records the folder the program runs from under the application key on every
				// start.
				key.SetValue("Location", System.Windows.Forms.Application.StartupPath);
				key.Close();
			}
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
		}

		private void SetupProgressBar() 
		{
			try 
			{
				// progress bar
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
				
				// create a progress bar object and configure it to your 
				// liking  
				this.pbxOptimize = new ProgressBarEx(SystemColors.ActiveCaptionText,
					SystemColors.ActiveCaption,true);
				this.pbxOptimize.Location = new System.Drawing.Point(8, 88);
				this.pbxOptimize.Name = "pbxOptimize";
				this.pbxOptimize.Size = new System.Drawing.Size(408, 16);
				this.pbxOptimize.TabIndex = 0;
				this.pbxOptimize.Enabled = true;
				// Value 50 is never seen from btnOptimize_Click, which always starts waiting mode
				// before the bar shows.
				this.pbxOptimize.Value = 50;
				this.pbxOptimize.BorderColor = Color.Black;
				this.pbxOptimize.BackgroundColor = SystemColors.Highlight;
				this.pbxOptimize.ForegroundColor = SystemColors.Highlight;
				this.pbxOptimize.Smooth = true;
				// With the 3D border on, the sunken edge is drawn instead of BorderColor.
				this.pbxOptimize.Enable3DBorder = true;
				this.pbxOptimize.Border3D = System.Windows.Forms.Border3DStyle.Sunken;
				this.pbxOptimize.Visible = false;
				// The anchor comes from the form's resource file under the pictureBox6 entry; if
				// that entry is missing, the cast fails into the catch before the bar is added to
				// panel3.
				this.pbxOptimize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBox6.Anchor")));

				// add the progress bar to a parent control (like a form)
				this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {this.pbxOptimize});
			}
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
		}

		private void SetupFormDisplay()
		{
			try
			{
				// title
				this.lblCurrentVersion.Text = Application.ProductVersion;
				
				//systray menu items
				popupItem1.Text = Share.m_ResourceManager.GetString("popup1");
				// The tray menu texts are set here, not in the designer, so they follow the UI
				// culture chosen in the constructor.
				popupItem2.Text = Share.m_ResourceManager.GetString("popup2");
				popupItem3.Text = Share.m_ResourceManager.GetString("popup3");

				//update softwrap status
				this.statusBarPanel1.Text = Share.m_ResourceManager.GetString("status2");
			}
			catch (Exception ex)
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
		}

		private void SetupEventLog() 
		{
			// Entries appear under this source name in the Application log; Events registers the
			// source if it is absent.
			this.myEventLog = new Miteno.Windows.Events("OptiRAM 2");
			this.myEventLog.WriteInformation("OptiRAM started successfully at "+DateAndTime.Now.ToString(), 
				(int)Share.EventCode.Information);
		}

		private void CloseEventLog() 
		{
			this.myEventLog.WriteInformation("OptiRAM exiting at "+DateAndTime.Now.ToString(), 
				(int)Share.EventCode.Information);
			// After this call the log object is closed, so it runs only on the exit path through
			// ApplicationExit.
			this.myEventLog.CloseEventLog();
		}
		#endregion

		#region Application Dynamics
		private void ApplicationFromTray() 
		{ 
			try 
			{
				// Undoes ApplicationToTray: the form is shown, restored to normal size and given
				// its taskbar button back.
				this.Show();
				this.WindowState = FormWindowState.Normal;
				this.ShowInTaskbar = true;
			}
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
		}

		private void ApplicationToTray() 
		{
			// When another tab was open, selecting the first tab raises SelectedIndexChanged,
			// which stops the monitor timer while the window is hidden.
			this.tabControl1.SelectedTab = this.tabPage1;
			this.WindowState = FormWindowState.Minimized;
			this.Hide();
		}

		private void ApplicationToTray(object sender, System.ComponentModel.CancelEventArgs e) 
		{
			this.tabControl1.SelectedTab = this.tabPage1;
			this.WindowState = FormWindowState.Minimized;
			this.Hide();
			// Cancelling the close keeps the process running in the tray instead of ending it.
			e.Cancel = true;
		}

		public void ApplicationExit() 
		{ 
			// Writes the exit entry and closes the log before Application.Exit, which closes the
			// forms and ends Application.Run in Main.
			this.CloseEventLog();
			Application.Exit();
		}

		#endregion 

		#region Form Events
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// The splash form is shown, and DoEvents lets it paint before the slower setup steps
			// below.
			frmSplash f = new frmSplash();
			f.Show();
			Application.DoEvents();
			
			try 
			{
				// sub-forms
				this.AddPluginsToApp();

				// menu
				this.CreateMenu();
				// Must run before the monitor or an optimize run, since it sets totalPhysical.
				this.UpdateMemoryStatistics();

				// main form
				this.SetupFormDisplay();
				this.SetupRegistry();
				this.SetupProgressBar();
			} 
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
			finally
			{
				
				// The finally block closes the splash, checks the licence and applies saved
				// settings even when a setup step failed.
				f.Close();
				this.PerformSoftwrapCheck();
				// With OnStartup true, UpdateSettings restores the window from the designer's
				// Minimized state unless StartMinimized is set.
				this.UpdateSettings(true);
			}
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The close is classified from the current call stack. A control-menu close hides the
			// form to the tray and cancels; shutdown and Task Manager run ApplicationExit; Code
			// and Unknown let the close go ahead unchanged.
			ClosingSource cs = GetClosingSource(new System.Diagnostics.StackTrace(true));

			if( cs == ClosingSource.FormControlMenu )
			{
				ApplicationToTray(sender, e);
			}
			else if( cs == ClosingSource.SystemShutdown )
			{
				ApplicationExit();
			}
			else if( cs ==  ClosingSource.TaskManager )
			{
				ApplicationExit();
			}
		}

		private ClosingSource GetClosingSource( StackTrace stack )
		{
			// The result depends only on method names at fixed stack depths. SendMessage at depth
			// 7 means Code and DispatchMessageW means TaskManager; CallWindowProc defers to depth
			// 14, where WndProc means SystemShutdown and WmSysCommand means FormControlMenu.
			StackFrame sf = stack.GetFrame(7);
			if( sf.GetMethod().Name == "SendMessage" )
			{
				return ClosingSource.Code;
			}
			else if( sf.GetMethod().Name == "DispatchMessageW")
			{
				return ClosingSource.TaskManager;
			}
			else if( sf.GetMethod().Name == "CallWindowProc")
			{
				StackFrame sf2 = stack.GetFrame(14);
				if( sf2.GetMethod().Name == "WndProc")
				{
					return ClosingSource.SystemShutdown;
				}
				else if( sf2.GetMethod().Name == "WmSysCommand")
				{
					return ClosingSource.FormControlMenu;
				}
			}
			return ClosingSource.Unknown;
		}

		private enum ClosingSource : int
		{
			Unknown = -1,
			Code = 0,
			TaskManager = 1,
			SystemShutdown = 2,
			FormControlMenu = 3,
		}
		#endregion

		#region Paper Methods

		private void TimerOnTick( object obj, EventArgs ea )
		{
			// monitor ot max
			this.yValue = (this.GetLastFreeKB()/totalPhysical)*100;	
			
			// Both counts are in kilobytes, so 131072 free of 524288 gives 25, shown as 25%.
			lblPercentFree.Text = Math.Round(this.yValue, 2).ToString() + "%";

			// DataUpdate stores yValue as the newest sample; Invalidate then makes Paper_Paint
			// scroll the grid and redraw the trace.
			this.DrawFlag = true;
			this.DataUpdate();
			this.Paper.Invalidate();
		}

		private void ResetBuffer()
		{
			// Every slot gets 0 and the placeholder time, so the trace starts flat at zero and the
			// grid labels show the placeholder until real samples scroll in.
			bufferSize = 1200;
			da = new dataArray[bufferSize];
			yValue = 0;
			xValue = "??:??:??";
			for(int icntr=0; icntr<bufferSize; icntr++)
			{
				da[icntr].y = yValue;
				da[icntr].x = xValue;
			}
		}

		private void DrawGrid( Graphics g ) 
		{ 
			float xPos, xFixedDisplace;
			// The drawable width leaves out the 8 px pen strip at the right.
			float width = Paper.Width - PenBckgndWidth;
			float height = Paper.Height;
			float xRight = width - 1;
			float xSmallDivSize;
			float[] dashVals = {1,2,1,2};
			int lastPos;
			Font f = new Font("Microsoft Sans Serif",6);

			// gridTop and gridBot are stored for DrawChart, which must therefore run after this
			// method in the same paint; for Paper 160 px high they are 7 and 151.
			this.gridTop = PaperMargin - 1;
			this.gridBot = height - PaperMargin - 1;

			StringFormat format = new StringFormat(StringFormatFlags.DirectionVertical);
			PointF point = new PointF();
			
			SolidBrush ltGraybrush = new SolidBrush(Color.Silver);
			SolidBrush blackBrush = new SolidBrush(Color.Black);
			SolidBrush whiteBrush = new SolidBrush(Color.White);

			Pen ltGrayPen = new Pen(Color.Silver);
			Pen ltGrayDashPen = new Pen(Color.Silver);
			ltGrayDashPen.DashPattern = dashVals;
			Pen blackPen = new Pen(Color.Black);
		
			// For the 160 px Paper this is (151 - 7) / 4 = 36, so horizontal lines fall at 7, 43,
			// 79, 115 and 151.
			yDivSize = (gridBot -gridTop)/4;  // 4 horizontal dividers
			xDivSize = 100;  
			xSmallDivSize = xDivSize/10; // minimum

			// The offsets wrap at one division, so the lines move left one pixel per call and then
			// repeat; for example, xIndexBig 100 becomes 0.
			if(xIndexBig >= xDivSize )
			{
				xIndexBig = 0;
			}
			if(xIndexSmall >= xSmallDivSize )
			{
				xIndexSmall = 0;
			}

			point.Y = gridTop + 2;

			for(xPos = 0; xPos <= Paper.Bottom; xPos += yDivSize)
			{
				g.DrawLine(ltGrayPen,0 ,gridTop + xPos ,xRight,gridTop + xPos);
			}
			for(xPos = 0; xPos <= width; xPos += xSmallDivSize)
			{
				// Minor lines are placed from the right edge leftwards and shifted by xIndexSmall,
				// which makes the dashed grid scroll.
				g.DrawLine(ltGrayDashPen, xRight - xPos - xIndexSmall, gridTop, xRight - xPos - xIndexSmall, gridBot);
			}
			for(xPos = 0; xPos < width; xPos += xDivSize)
			{
				xFixedDisplace = xPos + xIndexBig;
				// One pixel is one sample, so the label beside each major line is the time of the
				// sample that many pixels from the right: xPos 200 with offset 30 reads da[230].
				lastPos = (int)xFixedDisplace;
				g.DrawLine(ltGrayPen, xRight - xFixedDisplace, gridTop, xRight - xFixedDisplace, gridBot);
				// A white patch clears room for the vertical time label.
				g.FillRectangle(whiteBrush,xRight - xFixedDisplace - 3, gridTop + 3, 8,43);

				point.X = width - xFixedDisplace - 8;
				timeStamp = da[lastPos].x;
				g.DrawString(timeStamp, f, ltGraybrush, point, format);
			}

			if(DrawFlag)
			{
				clockTick = clockTick + 1;
			}
			// The offsets advance on every paint of Paper, including repaints that the timer did
			// not cause.
			xIndexBig = xIndexBig + 1;
			xIndexSmall = xIndexSmall + 1;

			// The black strip on which DrawPen places the marker.
			g.FillRectangle(blackBrush, Paper.Width - 8, 0, 8, Paper.Height);

			//Dispose of objects
			whiteBrush.Dispose();
			blackBrush.Dispose();
			ltGraybrush.Dispose();
			f.Dispose();
			ltGrayPen.Dispose();
			ltGrayDashPen.Dispose();
			blackPen.Dispose();
			format.Dispose();
		}
		
		private void DrawScaleY( Graphics g )
		{
			// Drawn on the form itself, starting scaleWidth (72) px left of the form's right edge.
			float width = this.Width - scaleWidth;
			float scaleSpacing;
			float yPos;
			float height =  Paper.Bottom - PaperMargin;
			float divSpacing;
			float divSize;
			string p;
			float frac;

			Pen blackPen = new Pen(Color.Black);
			Font labelFont = new Font("Microsoft Sans Serif",7);
			SolidBrush controlBrush = new SolidBrush(SystemColors.Control);
			SolidBrush blueBrush = new SolidBrush(Color.Blue);
			SolidBrush blackBrush = new SolidBrush(Color.Black);

			// For Paper 160 px high: a 144 px span, minor ticks every 7.2 px and labelled ticks
			// every 36 px.
			divSize = this.Paper.Height - (2 * PaperMargin);
			divSpacing = divSize/20;
			scaleSpacing = divSpacing * 5;
			// Labels step by a quarter of the range: 0, 25, 50, 75, 100.
			frac = (yMax - yMin)/4;
			for(yPos = 0; yPos <= divSize; yPos += divSpacing)
			{
				g.DrawLine(blackPen, width+3, height-yPos, width+6, height-yPos);
			}

			float step =0;

			for(yPos = 0; yPos <= divSize; yPos += scaleSpacing)
			{
				g.DrawLine(blackPen, width+3, height-yPos, width+10, height-yPos);
				p = (yMin + step).ToString();
				g.DrawString(p, labelFont, blackBrush, width + 12, height-yPos -9);
				step += frac;
			}
			
			//Dispose of objects 
			blackBrush.Dispose();
			blueBrush.Dispose();
			controlBrush.Dispose();
			labelFont.Dispose();
			blackPen.Dispose();
		}

		private void DrawChart( Graphics g )
		{
			
			int ctr;
			float yPlot1, yPlot2, xPos;
			float height = Paper.Height;
			float chartHgt = gridBot - gridTop;
			
			// y0 is the chart bottom measured from gridTop; with yMin 0 it equals chartHgt, e.g.
			// 144, and yScale is then 1.44 px per percent.
			float y0=chartHgt*(yMax/(yMax-yMin));
			float yScale = (chartHgt)/(yMax - yMin);

			float xLeft, xRight, y1, y2;
			float width = this.Paper.Width - PenBckgndWidth-1;
			
			Pen gridPen = new Pen(Color.Silver);
			Pen penPen = new Pen(penColor);

			// Draws one segment per sample, from the right edge leftwards, joining da[ctr] to
			// da[ctr+1]; the loop reads up to index Paper.Width + 4.
			for(ctr = 0; ctr < (Paper.Width + 4); ctr ++)
			{
				// Samples outside yMin..yMax are clamped so the trace stays inside the grid.
				if(da[ctr].y > yMax)
				{
					y1 = yMax;
				}
				else 
				{
					if(da[ctr].y < yMin)
					{
						y1 = yMin;
					}
					else
					{
						y1 = da[ctr].y;
					}
				}
				if(da[ctr + 1].y > yMax)
				{
					y2 = yMax;
				}
				else 
				{
					if(da[ctr + 1].y < yMin)
					{
						y2 = yMin;
					}
					else
					{
						y2 = da[ctr + 1].y;
					}
				}
				
				// 25% maps to 144 - 36 = 108 and is drawn at gridTop + 108 = 115.
				yPlot1 = y0 - (y1 * yScale);
				yPlot2 = y0 - (y2 * yScale);

				xPos = ctr;

				g.DrawLine(penPen, width - xPos, gridTop + yPlot1, width - xPos - 1, gridTop + yPlot2);
			}

			// The newest sample, clamped in the same way, sets the height of the pen marker.
			if(da[0].y > yMax)
			{
				yValue = yMax;
			}
			else
			{
				if(da[0].y < yMin)
				{
					yValue = yMin;
				}
				else
				{
					yValue = da[0].y;
				}
			}
			yPlot1 = y0 - yValue * yScale;
			penPos = gridTop + yPlot1;
			this.DrawPen(g);

			//Dispose of objects
			gridPen.Dispose();
			penPen.Dispose();
		}

		private void DrawPen( Graphics g )
		{
			Brush br = new SolidBrush(Color.Red);  					
			PointF[] pt = new PointF[3];
			// A red triangle with its tip where the black strip starts and its 8 px base on the
			// right edge, centred on penPos.
			pt[0].X = this.Paper.Width - 8;
			pt[0].Y = this.penPos;
			pt[1].X = this.Paper.Width - 1;
			pt[1].Y = this.penPos - 4;
			pt[2].X = this.Paper.Width - 1;
			pt[2].Y = this.penPos + 4;

			g.FillPolygon(br, pt);
			br.Dispose();
		}

		private void DataUpdate()
		{
			int ii;
			// Copies from the end towards the front, so each slot moves up one place before it is
			// overwritten; the oldest sample falls off.
			for(ii=1; ii<bufferSize; ii++)
			{
				da[bufferSize - ii] = da[bufferSize - ii - 1];
			}
			da[0].y = yValue;
			// The long time pattern of the current culture labels the sample.
			this.xValue = System.DateTime.Now.ToString("T");
			da[0].x = this.xValue;
		}
		#endregion
		
		#region Main UI Methods

		/// <summary>
		/// A value type: writes such as da[i].y change the array slot itself, and assignment
		/// between slots copies both fields.
		/// </summary>
		public struct dataArray
		{
			public string x;
			public float y;
		}

		private void Paper_Paint( object sender, System.Windows.Forms.PaintEventArgs e )
		{
			Graphics g = e.Graphics;
			// DrawGrid must come first: it sets gridTop and gridBot for DrawChart and advances the
			// scroll offsets.
			this.DrawGrid(g);
			this.DrawChart(g);
		}

		private void PrintDocumentOnPrintPage(object obj, PrintPageEventArgs ppea)
		{
			Graphics g = ppea.Graphics;
			// Same sequence as on screen plus the scale; drawing the grid here also advances its
			// scroll offsets.
			this.DrawScaleY(g);
			this.DrawGrid(g);
			this.DrawChart(g);
		}

		private void frmMain_Paint( object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			this.DrawScaleY(g);
		}
		#endregion

		#region Menu Items
		protected void CreateMenu() 
		{
			try
			{
				MenuCommand file = this.CreateFileMenu();
				MenuCommand view = this.CreateViewMenu();
				MenuCommand language = this.CreateLanguageMenu();
				MenuCommand help = this.CreateHelpMenu();	
	
				// All menu texts come from the resource manager, so they follow the UI culture set
				// in the constructor.
				menuControl1.MenuCommands.AddRange(new MenuCommand[]{file,view,language,help} );
			}
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
		}

		#region File menu
		protected Miteno.UI.Menus.MenuCommand CreateFileMenu() 
		{		
			MenuCommand file = new MenuCommand(Share.m_ResourceManager.GetString("file0"));			
			// Ctrl+X runs MenuFileExit, which ends the program.
			MenuCommand mc = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("file1"),
				imageList1,
				10,
				Shortcut.CtrlX,
				new System.EventHandler(this.MenuFileExit));
			file.MenuCommands.AddRange(new MenuCommand[]{mc});
			return file;
		}
		#endregion

		#region View menu
		protected Miteno.UI.Menus.MenuCommand CreateViewMenu() 
		{
			MenuCommand view = new MenuCommand(Share.m_ResourceManager.GetString("view0"));

			MenuCommand optimize = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("view1"), 
				imageList1,
				0, 
				new System.EventHandler(this.MenuViewOptimize));
			MenuCommand monitor = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("view2"), 
				imageList1,
				1, 
				new System.EventHandler(this.MenuViewMonitor));
			MenuCommand memstats = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("view3"), 
				imageList1,
				4, 
				new System.EventHandler(this.MenuViewStatistics));
			MenuCommand update = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("view4"), 
				imageList1,
				2, 
				new System.EventHandler(this.MenuViewUpdate));
			MenuCommand settings = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("view5"),
				imageList1,
				5,
				new System.EventHandler(this.MenuViewSettings));

			// The menu order follows the tab order, Statistics before Update, matching tabPage4
			// before tabPage3 in the designer.
			view.MenuCommands.AddRange(new MenuCommand[]{optimize,monitor,memstats,update,settings});
			return view;
		}
		#endregion

		#region Language menu
		protected Miteno.UI.Menus.MenuCommand CreateLanguageMenu() 
		{
			MenuCommand lang = new MenuCommand(Share.m_ResourceManager.GetString("lang0"));	
			MenuCommand mc0 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("lang1"), 
				imageList3, 
				0, 
				new System.EventHandler(this.MenuLangEnglish));
			MenuCommand mc1 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("lang2"), 
				imageList3, 
				1, 
				new System.EventHandler(this.MenuLangFrench));
			MenuCommand mc2 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("lang3"), 
				imageList3, 
				2, 
				new System.EventHandler(this.MenuLangGerman));
			MenuCommand mc3 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("lang4"), 
				imageList3, 
				3, 
				new System.EventHandler(this.MenuLangSpanish));
			MenuCommand mc4 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("lang5"), 
				imageList3, 
				4, 
				new System.EventHandler(this.MenuLangItalian));	
			lang.MenuCommands.AddRange(new MenuCommand[]{mc0,mc1,mc2,mc3,mc4});
			return lang;
		}
		#endregion

		#region Help menu
		protected Miteno.UI.Menus.MenuCommand CreateHelpMenu() 
		{
			MenuCommand help = new MenuCommand(Share.m_ResourceManager.GetString("help0"));
			// Contents and Website both open the same site in the default browser.
			MenuCommand mc0 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("help1"), 
				imageList1, 
				8, 
				Shortcut.F1,
				new System.EventHandler(this.MenuHelpContents));	
			MenuCommand mc1 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("help2"), 
				imageList1, 
				7, 
				Shortcut.F2,
				new System.EventHandler(this.MenuHelpWebsite));
			MenuCommand mc2 = new Miteno.UI.Menus.MenuCommand(Share.m_ResourceManager.GetString("help3"), 
				imageList1, 
				9, 
				Shortcut.CtrlA,
				new System.EventHandler(this.MenuHelpAbout));
			help.MenuCommands.AddRange(new MenuCommand[]{mc0,mc1,mc2});
			return help;			
		}
		#endregion
		
		#region Menu handlers
		protected void MenuFileAdd(object sender, System.EventArgs e) 
		{
			try 
			{	
				// CreateSubKey opens the key, creating it if absent, so on a first run the loop
				// finds no subkeys.
				Microsoft.Win32.RegistryKey key = Registry.CurrentUser.CreateSubKey(Share.c_RegistryKey);
				string[] subKeys = key.GetSubKeyNames();
				string Location="";
				string Name="";

				for (int i = 0; i<subKeys.Length;i++)
				{
					string subKeyName = Share.c_RegistryKey+"\\"+subKeys[i];
					Microsoft.Win32.RegistryKey plkey = Registry.CurrentUser.CreateSubKey(subKeyName);
					// Each subkey describes one plug-in; a missing Location or Name reads as the
					// default "0", and the entry is skipped.
					Location = (string)plkey.GetValue("Location" , "0");
					Name = (string)plkey.GetValue("Name" , "0");
					if (Location!="0" && Name!="0") 
					{
						// Unlike AddPluginsToApp, this uses Location as given, without the
						// start-up folder in front.
						this.AddPlugIn(Location, Name);
					}
					plkey.Close();
				}
				key.Close();
			} 
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
		}

		protected void MenuFileExit(object sender, System.EventArgs e) 
		{
			this.ApplicationExit();	
		}

		protected void MenuLangEnglish(object sender, System.EventArgs e) 
		{
			// Each language handler acts only when the language differs from the current one; it
			// then records the new language and calls SetLanguage.
			if(Share.c_CurrentLanguage!="")
			{
				Share.c_CurrentLanguage="";
				this.SetLanguage(Share.c_EnglishCultureName);
			}
		}
		
		protected void MenuLangFrench(object sender, System.EventArgs e) 
		{
			if(Share.c_CurrentLanguage!="fr")
			{
				Share.c_CurrentLanguage="fr";
				this.SetLanguage(Share.c_FrenchCultureName);
			}	
		}
		
		protected void MenuLangGerman(object sender, System.EventArgs e) 
		{
			if(Share.c_CurrentLanguage!="de")
			{
				Share.c_CurrentLanguage="de";
				this.SetLanguage(Share.c_GermanCultureName);
			}
		}

		protected void MenuLangSpanish(object sender, System.EventArgs e) 
		{
			if(Share.c_CurrentLanguage!="es")
			{
				Share.c_CurrentLanguage="es";
				this.SetLanguage(Share.c_SpanishCultureName);
			}
		}
		
		protected void MenuLangItalian(object sender, System.EventArgs e) 
		{
			if(Share.c_CurrentLanguage!="it")
			{
				Share.c_CurrentLanguage="it";
				this.SetLanguage(Share.c_ItalianCultureName);
			}
		}
		
		protected void MenuViewOptimize(object sender, System.EventArgs e) 
		{
			this.tabControl1.SelectedTab = this.tabPage1;
		}
			
		protected void MenuViewMonitor(object sender, System.EventArgs e) 
		{
			this.tabControl1.SelectedTab = this.tabPage2;
		}

		protected void MenuViewStatistics(object sender, System.EventArgs e)
		{
			this.tabControl1.SelectedTab = this.tabPage4;
		}

		protected void MenuViewUpdate(object sender, System.EventArgs e) 
		{
			this.tabControl1.SelectedTab = this.tabPage3;
		}

		protected void MenuViewSettings(object sender, System.EventArgs e)
		{
			this.tabControl1.SelectedTab = this.tabPage5;
		}
		
		protected void MenuHelpContents(object sender, System.EventArgs e) 
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.vendor.example");
			} 
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
		}
		
		protected void MenuHelpWebsite(object sender, System.EventArgs e) 
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.vendor.example");
			} 
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
		}

		protected void MenuHelpAbout(object sender, System.EventArgs e) 
		{
			frmAbout frm = new frmAbout();
			frm.Owner = this;
			frm.Show();
		}
		#endregion

		#region Language changes

		private void SetLanguage(string cultureName) 
		{ 
			// set the culture, this method sets the culture and saves it to the 
			// registry
			try 
			{
				Microsoft.Win32.RegistryKey key = Registry.CurrentUser.CreateSubKey(Share.c_RegistryKey);
				// The constructor reads this saved name on the next start; the change takes effect
				// only after a restart.
				key.SetValue("Language", cultureName);
				key.Close();
				// The prompt carries LangRestart: accepting it sets exit code 2 and exits.
				Alert.ShowMessage("OptiRAM",
					Share.m_ResourceManager.GetString("prompt1"),
					NotifyIconEx.NotifyInfoFlags.Info,
					120,System.Windows.Forms.MessageBoxButtons.YesNo,
					Alert.BalloonFlag.LangRestart);
			}
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
		}
		#endregion
		
		#region Plugins
		private void AddPluginsToApp()
		{
			try
			{
				DataSet ds = new DataSet();
				// get a list of plugins from the XML file
				ds.ReadXml(Path.Combine(Application.StartupPath, "Config.xml"));
				// Location is appended to the start-up folder with no separator, so entries must
				// begin with one, e.g. \plugins\Sample.dll. A missing Plug-In table makes Tables
				// return null, which the first catch treats as having no plug-ins; a missing
				// Config.xml is logged instead.
				foreach (DataRow dr in ds.Tables["Plug-In"].Rows)
				{
					// Add any xml specified plugins to the app
					this.AddPlugIn(Application.StartupPath+dr["Location"].ToString(),dr["Name"].ToString());
				}
			}
			catch (NullReferenceException)
			{
				//don't throw an error here because this just means that there are no plugin applications
			}
			catch (Exception ex)
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
		}

		private void AddPlugIn(string Location, string ControlName)
		{
			try 
			{			
				// Create plugin(s)
				System.Reflection.Assembly plugin = 
					System.Reflection.Assembly.LoadFrom(Location);
				// ControlName must be the full type name, namespace included; CreateInstance
				// returns null for an unknown name, and the next line then fails into the log.
				Miteno.Common.PluginLib.PlugIn pui = 
					(PlugIn)plugin.CreateInstance(ControlName);
				pui.Location = new System.Drawing.Point(0, 0);
				pui.Dock = DockStyle.Fill;
				pui.Visible = true;
				System.Windows.Forms.TabPage tabPlugin = new TabPage();
				tabPlugin.Text = pui.Caption;
				tabPlugin.Controls.Add(pui);
				// Plug-in tabs come after the five built-in pages, so the first one sits at index
				// 5.
				this.tabControl1.TabPages.Add(tabPlugin);
				// Wire up events
				pui.Clicked += new ClickDelegate(this.PlugIn_Clicked);
				pui.SetMenu += new SetMenuDelegate(this.PlugIn_SetMenu);
				// Each plug-in gets the form's status panel and reports clicks and menu changes
				// back through the two events above.
				pui.StatusPanel = this.statusBarPanel1;
			}
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
		}

		private void PlugIn_SetMenu(bool Install, Miteno.UI.Menus.MenuCommand[] MenuItems)
		{
			// Add and remove menus from the app
			if(Install)
			{
				this.menuControl1.MenuCommands.AddRange(MenuItems);
			}
			else
			{
				foreach(Miteno.UI.Menus.MenuCommand mi in MenuItems)
				{
					// Removal works by reference, so the plug-in must pass the same MenuCommand
					// objects it installed.
					this.menuControl1.MenuCommands.Remove(mi);
				}
			}
		}

		private void PlugIn_Clicked(object sender, System.EventArgs e) 
		{
		}
		#endregion
		#endregion

		#region Plugin Update UI
		private void btnCheckUpdates_Click(object sender, System.EventArgs e)
		{
			// Only a registered licence may check; otherwise an error message appears whose
			// acceptance logs the attempt.
			if(Share.c_SoftwrapCode == Share.SoftwrapCode.Registered)
			{
				this.lblUpdateStatus.Text = Share.m_ResourceManager.GetString("status3");
				this.statusBarPanel1.Text = Share.m_ResourceManager.GetString("status3");
				// The web service call runs on a worker thread so the window stays responsive.
				System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(this.ApplicationCheckForUpdates));
				t.Start();
			}
			else
			{
				Alert.ShowMessage(Share.m_ResourceManager.GetString("prompttitle"), 
					Share.m_ResourceManager.GetString("softwrap1"), 
					NotifyIconEx.NotifyInfoFlags.Error,
					120,System.Windows.Forms.MessageBoxButtons.OK, 
					Alert.BalloonFlag.Softwrap);
			}
		}

		private void ApplicationCheckForUpdates() 
		{ 
			// Runs on the worker thread: CheckForUpdates calls appUpdater1_OnCheckForUpdate here
			// and, on success, appUpdater1_OnUpdateDetected, whose Alert marshals itself.
			if (this.appUpdater1.CheckForUpdates()==true)
			{
				// Controls are touched only through Invoke, which waits for the UI thread.
				this.Invoke(new MethodInvoker(delegate
				{
					this.lblUpdateStatus.Text = Share.m_ResourceManager.GetString("status4");
					this.statusBarPanel1.Text = Share.m_ResourceManager.GetString("status2");
				}));
			}
			else
			{
				this.Invoke(new MethodInvoker(delegate
				{
					this.lblUpdateStatus.Text = Share.m_ResourceManager.GetString("status5");
					this.statusBarPanel1.Text = Share.m_ResourceManager.GetString("status2");
				}));
				Alert.ShowMessage(Share.m_ResourceManager.GetString("prompttitle"), 
					Share.m_ResourceManager.GetString("update5"), 
					NotifyIconEx.NotifyInfoFlags.Info,
					120,System.Windows.Forms.MessageBoxButtons.OK, 
					Alert.BalloonFlag.EmptyFlag);
			}
		}

		private bool appUpdater1_OnCheckForUpdate(object sender, System.EventArgs e) 
		{ 
			Miteno.OptiRAM.pmor2ws.PMOR2WS updateServ = new Miteno.OptiRAM.pmor2ws.PMOR2WS(); 
			// The endpoint comes from the UpdateServiceUrl entry of the application configuration.
			updateServ.Url = System.Configuration.ConfigurationManager.AppSettings["UpdateServiceUrl"];
			string url;
			bool result = updateServ.CheckForUpdate(Miteno.PMDUpdate.AppUpdater.GetLatestInstalledVersion().ToString(), out url);
			if(result==true)
			{
				appUpdater1.UpdateUrl=url;
			}

			return result;
		}

		private void appUpdater1_OnUpdateDetected(object sender, System.EventArgs e)
		{
			// OK or a balloon click runs DownloadUpdate through the UpdateDownload flag.
			Alert.ShowMessage(Share.m_ResourceManager.GetString("updatetitle1"),
				Share.m_ResourceManager.GetString("update1"),  NotifyIconEx.NotifyInfoFlags.Info, 120, MessageBoxButtons.OKCancel, Alert.BalloonFlag.UpdateDownload);
		}

		private void appUpdater1_OnUpdateComplete(object sender, UpdateCompleteEventArgs e)
		{
			// Raised on the download thread, so the handler calls itself again on the UI thread
			// before touching controls.
			if (this.InvokeRequired)
			{
				this.Invoke(new UpdateCompleteEventHandler(this.appUpdater1_OnUpdateComplete), new object[]{sender, e});
				return;
			}
			this.statusBarPanel1.Text = Share.m_ResourceManager.GetString("status2");
			this.lblUpdateStatus.Text = Share.m_ResourceManager.GetString("status4");
			if(e.UpdateSucceeded==true)
			{
				// Accepting this prompt sets exit code 2 and exits through UpdateRestart.
				Alert.ShowMessage(Share.m_ResourceManager.GetString("updatetitle2"), Share.m_ResourceManager.GetString("update2"), 
					NotifyIconEx.NotifyInfoFlags.Info,
					120,System.Windows.Forms.MessageBoxButtons.OKCancel, 
					Alert.BalloonFlag.UpdateRestart);
			}
			else
			{
				Alert.ShowMessage(Share.m_ResourceManager.GetString("prompttitle"), 
					Share.m_ResourceManager.GetString("update3"), 
					NotifyIconEx.NotifyInfoFlags.Error,
					120,System.Windows.Forms.MessageBoxButtons.OK, 
					Alert.BalloonFlag.EmptyFlag);
			}
		}

		#endregion

		#region Optimize UI

		private void btnOptimize_Click(object sender, System.EventArgs e)
		{
			// pbxOptimize exists only after SetupProgressBar has run in Load.
			this.pbxOptimize.Visible = true;
			this.pbxOptimize.StartWaiting();
			this.statusBarPanel1.Text = Share.m_ResourceManager.GetString("status1");
			this.lblPages.Text = "";
			this.lblBytes.Text = "";
			this.lblAddress.Text = "";
			// The run happens off the UI thread; setupOptimize reports back when it ends.
			System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(this.setupOptimize));
			t.Start();
		}

		private void setupOptimize()
		{
			System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(this.callOptimize));
			t.Start();
			// Join waits for callOptimize, so the bar is hidden and the finished message shown
			// only after the memory run and its label update.
			t.Join();
			this.Invoke(new MethodInvoker(delegate
			{
				this.pbxOptimize.StopWaiting();
				this.pbxOptimize.Visible = false;
				this.statusBarPanel1.Text = Share.m_ResourceManager.GetString("status2");
			}));
			// The completion message appears even when callOptimize failed and only logged the
			// error.
			Alert.ShowMessage(Share.m_ResourceManager.GetString("prompttitle"), 
				Share.m_ResourceManager.GetString("optimize5") + DateTime.Now.ToString(), 
				NotifyIconEx.NotifyInfoFlags.Info,
				120,System.Windows.Forms.MessageBoxButtons.OK, 
				Alert.BalloonFlag.EmptyFlag);
		}

		private void callOptimize()
		{
			string retPages = null;
			string retBytes = null;
			string retAddress = null;
			float sz = 0;
			float currFree = 0;
			int amountToFreeMB = 0;

			try
			{
				//create instance of dll
				OptiRAMFreeMemory.FreeMemoryClass objFreeMemClass = 
					new OptiRAMFreeMemory.FreeMemoryClass();
				
				// from our constant memory check, get the latest amount free in KB
				currFree = GetLastFreeKB();
				
				// how does this value differ from what we will configure?
				sz = (totalPhysical - currFree);

				// our possible settings are done this way
				if(this.cbOptLevel.Text == Share.m_ResourceManager.GetString("optimize1")) 
				{
					// The target is used memory plus a share of free memory: 524288 KB total with
					// 131072 free gives 393216 + 32768 = 425984 KB at this first level.
					sz += (currFree) * 0.25f;
				}
				else if(this.cbOptLevel.Text == Share.m_ResourceManager.GetString("optimize2"))
				{ 
					sz += (currFree) * 0.4f;
				}
				else if(this.cbOptLevel.Text == Share.m_ResourceManager.GetString("optimize3")) 
				{ 
					sz += (currFree) * 0.6f;
				} 
				else if(this.cbOptLevel.Text == Share.m_ResourceManager.GetString("optimize4")) 
				{ 
					sz += (currFree) * 0.7f;
				}
				else 
				{
					// Text that matches none of the four levels falls back to 30%.
					sz += (currFree) * 0.3f;
				}

				// convert to MB
				sz /= 1024;
				// Truncates to whole megabytes: 425984 / 1024 = 416.
				amountToFreeMB = (int)sz;

				// call dll function - size, pass results
				objFreeMemClass.FreeMem(amountToFreeMB.ToString(), 
					ref retPages, 
					ref retBytes, 
					ref retAddress);
				
				// set labels based on response from api call
				this.Invoke(new MethodInvoker(delegate
				{
					lblPages.Text = retPages;
					lblBytes.Text = retBytes;
					lblAddress.Text = retAddress;
				}));
			}
			catch (Exception ex) 
			{
				// Errors such as a failed allocation end here; the labels then stay as
				// btnOptimize_Click cleared them.
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
		}
		#endregion

		#region Monitor UI

		private void btnClear_Click(object sender, System.EventArgs e)
		{
			// Every sample goes back to zero; the chart shows this on its next repaint.
			this.ResetBuffer();
		}

		private void btnSpeed_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Starts from the constructor's 200 ms; the first press gives 20 ms, and later
				// presses alternate between 100 and 20 ms.
				if (chartSpeed)
				{
					chartSpeed = false;
					this.tickTime = 100;
				}
				else
				{
					chartSpeed = true;
					this.tickTime = 20;
				}
				this.timer.Interval = tickTime;
			}
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			// The tab handler also switches this timer on and off, but without changing these
			// buttons.
			timer.Enabled = false;
			this.btnStart.Enabled = true;
			this.btnStop.Enabled = false;
		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			timer.Enabled = true;
			this.btnStart.Enabled = false;
			this.btnStop.Enabled = true;
		}

		#endregion

		#region Memory Statistics UI

		private void btnUpdateStats_Click( object sender, System.EventArgs e )
		{
			this.UpdateMemoryStatistics();
		}
		#endregion

		#region Memory Retrieval Methods

		private float GetLastFreeKB()
		{
			ManagementObjectSearcher searcher = null;
			ManagementObjectCollection collection = null;
			//local
			ObjectQuery oQuery;
			// Queries WMI on the local machine through its own name.
			string machineName = System.Environment.MachineName;
			ConnectionOptions connOpt = new ConnectionOptions();
			ManagementScope scope = new ManagementScope(@"\\" +
														machineName +
														@"\root\cimv2",
														connOpt);

			oQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
			searcher = new ManagementObjectSearcher(scope,oQuery);
			collection = searcher.Get();
			
			// Stays 0 if the query returns no row; with several rows, the last one wins.
			float currFree = 0;
			
			// should only be one record, so this foreach will only iterate once
			foreach (ManagementObject searchObj in collection)
			{
				// these attributes are located in the 
				// win32 operating system class, and are 
				// each in terms of the kilobyte
				currFree = float.Parse(searchObj["FreePhysicalMemory"].ToString());
			}
			return currFree;
		}

		private void UpdateMemoryStatistics()
		{
			ManagementObjectSearcher searcher = null;
			ManagementObjectCollection collection = null;
			//local
			ObjectQuery oQuery;
			string machineName = System.Environment.MachineName;
			ConnectionOptions connOpt = new ConnectionOptions();
			ManagementScope scope = new ManagementScope(@"\\" +
				machineName +
				@"\root\cimv2",
				connOpt);

			// generic 
			oQuery = new ObjectQuery("SELECT * FROM Win32_LogicalMemoryConfiguration");
			searcher = new ManagementObjectSearcher(scope,oQuery);
			collection = searcher.Get();

			foreach (ManagementObject searchObj in collection)
			{
				// page file
				this.lblTotalPageFile.Text = this.formatSize(long.Parse(searchObj["TotalPageFileSpace"].ToString()),true);
				// virtual memory pool
				this.lblTotalVirtual.Text = this.formatSize(long.Parse(searchObj["TotalVirtualMemory"].ToString()),true);
				// physical memory
				this.lblTotalPhysical.Text = this.formatSize(long.Parse(searchObj["TotalPhysicalMemory"].ToString()),true);
				// Kept as a number for the percentage divisions; TotalPhysicalMemory here is in
				// kilobytes, like FreePhysicalMemory.
				totalPhysical =  long.Parse(searchObj["TotalPhysicalMemory"].ToString());
				// free virtual 
				this.lblAvailableVirtual.Text = this.formatSize(long.Parse(searchObj["AvailableVirtualMemory"].ToString()),true);
			}

			// Memory Specifications
			oQuery = new ObjectQuery("SELECT * FROM Win32_PhysicalMemoryArray");
			searcher = new ManagementObjectSearcher(scope,oQuery);
			collection = searcher.Get();
			
			foreach (ManagementObject searchObj in collection)
			{
				// MaxCapacity is passed as kilobytes, without division.
				this.lblMemoryCapacity.Text = this.formatSize(long.Parse(searchObj["MaxCapacity"].ToString()),true);
				this.lblMemoryDevices.Text = searchObj["MemoryDevices"].ToString();
				this.lblMemoryECC.Text = searchObj["MemoryErrorCorrection"].ToString();
			}

			// Status - Realtime
			if(Share.GetWindowsVersion() == Share.WindowsVersion.WindowsXP) 
			{
				// GetWindowsVersion reports unmatched versions as WindowsXP, so this
				// performance-counter branch also runs on every version it does not recognise.
				oQuery = new ObjectQuery("SELECT * FROM Win32_PerfFormattedData_PerfOS_Memory");
				searcher = new ManagementObjectSearcher(scope,oQuery);
				collection = searcher.Get();
				
				// AvailableKBytes is already in kilobytes and is formatted as is, while
				// CommitLimit and CommittedBytes are in bytes and formatSize divides them by 1024.
				// The percentage is not rounded, unlike the monitor's two decimals.
				foreach (ManagementObject searchObj in collection)
				{
					// free memory
					this.lblAvailableKB.Text = this.formatSize(long.Parse(searchObj["AvailableKBytes"].ToString()),true);
					// actual memory limit
					this.lblCommitLimit.Text = this.formatSize(long.Parse(searchObj["CommitLimit"].ToString()),false);
					// committed memory	
					this.lblCommittedBytes.Text = this.formatSize(long.Parse(searchObj["CommittedBytes"].ToString()),false);
					// percent free
					this.lblPercentageFree.Text = 
						((long.Parse(searchObj["AvailableKBytes"].ToString())/totalPhysical)*100) + "%";
				}
			}
			else
			{
				// Free memory comes from Win32_OperatingSystem here, the same source GetLastFreeKB
				// uses.
				oQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
				searcher = new ManagementObjectSearcher(scope,oQuery);
				collection = searcher.Get();
				
				// will only be one result...
				foreach(ManagementObject searchObj in collection)
				{
					// free memory
					this.lblAvailableKB.Text = this.formatSize(long.Parse(searchObj["FreePhysicalMemory"].ToString()),true);
					// percent free
					this.lblPercentageFree.Text = 
						((long.Parse(searchObj["FreePhysicalMemory"].ToString())/totalPhysical)*100) + "%";
					// these stats are not available on pre-XP windows systems
					this.lblCommitLimit.Visible = false;
					this.lblCommittedBytes.Visible = false;
					this.label26.Visible = false;
					this.label27.Visible = false;
				}

			}
		}

		private string formatSize(long lSize,bool bFormatOnly)
		{
			string result="";
			NumberFormatInfo numFormat = new NumberFormatInfo();
			long lSizeKB = 0;

			// Sizes under 1024 ignore bFormatOnly and read as 0 KB or 1 KB; for example, 512 gives
			// 1 KB.
			if(lSize < 1024) 
			{ 
				if(lSize == 0) 
				{
					result = "0";
				}
				else 
				{
					result = "1"; 
				}
			} 
			else 
			{
				// bFormatOnly true means the value is already in kilobytes; false divides bytes by
				// 1024, so 1073741824 gives 1,048,576 KB.
				if(bFormatOnly == false) 
				{
					lSizeKB = lSize / 1024; 
				}
				else
				{
					lSizeKB = lSize;
				}
					
				// A new NumberFormatInfo uses invariant separators, so 524288 formats as
				// 524,288.00, and the .00 is then stripped.
				result = lSizeKB.ToString("n", numFormat);
				result = result.Replace(".00", ""); 
			}
			return result + " KB";
		}

		private string formatSpeed(long lSpeed)
		{
			float mhz = 0;
			string result="";
			NumberFormatInfo numFormat = new NumberFormatInfo();

			// Below 1000 the value is printed as megahertz; otherwise it is divided by 1000, so
			// 2400 gives 2.4G Hz.
			if(lSpeed < 1000)
			{
				result = lSpeed.ToString() + "M Hz";
			}
			else
			{
				mhz = (float)lSpeed / 1000;
				result = mhz.ToString() + "G Hz";
			}
			return result;
		}
		#endregion

		#region TabPage Events for Direct Button Access
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// If the monitor tab is open, start timer
			// else stop the monitor
			if(this.tabControl1.SelectedIndex == 1)
			{
				// Indexes follow the page order in tabControl1: 0 Optimize (tabPage1), 1 Monitor
				// (tabPage2), 2 Statistics (tabPage4), 3 Update (tabPage3), 4 Settings (tabPage5),
				// then plug-in tabs from 5.
				this.timer.Enabled = true;
			}
			else
			{
				this.timer.Enabled = false;
			}

			// If the statistics tab is open, update the 
			// information automatically
			if(this.tabControl1.SelectedIndex == 2)
			{
				UpdateMemoryStatistics();
			}

			// If the auto-update tab is open, update the 
			// version information automatically
			if(this.tabControl1.SelectedIndex == 3)
			{
				this.lblCurrentVersion.Text = Application.ProductVersion;
			}

			if(this.tabControl1.SelectedIndex == 5)
			{
				// Index 5 is the sixth tab; UpdateSettings(false) reloads the check boxes without
				// touching the window state.
				this.UpdateSettings(false);
			}
		}
		#endregion

		#region myIcon Events
		private void myIcon_Click(object sender, System.EventArgs e)
		{
		}

		private void myIcon_DoubleClick(object sender, System.EventArgs e)
		{
			this.ApplicationFromTray();
		}

		private void myIcon_BalloonClick(object sender, System.EventArgs e)
		{
			// A balloon click counts as acceptance for any flag, whatever buttons the message was
			// given.
			Share.ApplicationResponseHandler(Alert.myBalloonFlag);
		}
		#endregion

		#region Systray context menu
		private void popupItem2_Click(object sender, System.EventArgs e)
		{
			this.ApplicationFromTray();
		}

		private void popupItem3_Click(object sender, System.EventArgs e)
		{
			this.ApplicationExit();
		}

		private void popupItem1_Click(object sender, System.EventArgs e)
		{
			// The first tray menu item runs the same optimize sequence as the button.
			this.btnOptimize_Click(sender, e);
		}
		#endregion

		#region Config
		private void SettingsMinimizeToTray() 
		{
			this.Hide();
			this.WindowState = FormWindowState.Minimized;
		}

		private void UpdateSettings(bool OnStartup)
		{

			// CreateSubKey opens the per-user Run key, creating it if needed.
			Microsoft.Win32.RegistryKey key =
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");

			try 
			{
				// get StartOnBoot value, set checkbox to correct value
				if((string)key.GetValue("OptiRAM2", "0") != "0") 
				{
					// Setting Checked raises CheckedChanged when the value changes, so loading a
					// saved true rewrites the Run entry with the current executable path.
					this.cbStartWithWindows.Checked = true;
				}
				else 
				{
					this.cbStartWithWindows.Checked = false;
				}
					
				key.Close();
				// The first key is closed above; key now holds the application key, which the
				// finally block closes.
				key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Share.c_RegistryKey);

				// get StartInTray value, set checkbox to correct value 
				// and minimize if coming from startup
				if((string)key.GetValue("StartMinimized", "0") != "0") 
				{
					// Any value other than "0" counts as on; cbStartMinimized_CheckedChanged
					// writes "1" or "0".
					this.cbStartMinimized.Checked = true;
				} 
				else 
				{
					this.cbStartMinimized.Checked = false;
					// The designer leaves the form minimized, so on startup it is restored and put
					// on the taskbar only when StartMinimized is off.
					if(OnStartup == true) 
					{
						// display normally
						this.WindowState = FormWindowState.Normal;
						this.ShowInTaskbar = true;
					}
				}
			} 
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			}
			finally
			{
				key.Close();
			}
		}

		private void cbStartWithWindows_CheckedChanged(object sender, System.EventArgs e)
		{
			Microsoft.Win32.RegistryKey  key =
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
			try 
			{		
				if(this.cbStartWithWindows.Checked == true) 
				{
					// The Run entry holds the executable path, so the program starts at logon.
					key.SetValue("OptiRAM2", System.Windows.Forms.Application.ExecutablePath);
				} 
				else 
				{
					// With false, deleting a value that does not exist raises no error.
					key.DeleteValue("OptiRAM2", false);
				}
			} 
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
			finally
			{
				key.Close();
			}
		}

		private void cbStartMinimized_CheckedChanged(object sender, System.EventArgs e)
		{
			Microsoft.Win32.RegistryKey key =
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Share.c_RegistryKey);

			try 
			{
				if(this.cbStartMinimized.Checked == true) 
				{
					key.SetValue("StartMinimized", "1");
				}
				else 
				{
					key.SetValue("StartMinimized", "0");
				}
			} 
			catch (Exception ex) 
			{
				myEventLog.WriteError(ex.ToString(), (int)Share.EventCode.Exception);
			} 
			finally
			{
				key.Close();
			}
		}
		#endregion

		#region Softwrap Licensing

		private void PerformSoftwrapCheck()
		{
			PMDRX.SWRX obj = new PMDRX.SWRX();
			// The library and its data file are looked up in the start-up folder.
			string dll = Application.StartupPath+"\\SWRX.dll";
			string data = Application.StartupPath+"\\optiram 2.sw";
			int result = obj.check_purchase_status(dll, data);
			// Results 0-5 map onto SoftwrapCode values with the same numbers. Only 1 sets
			// AutoFileLoad and the Standard edition; every other result, unknown ones included,
			// gives the Softwrap edition.
			switch(result)
			{
				case 0:
					//not registered
					Share.c_SoftwrapCode = Share.SoftwrapCode.NotRegistered;
					this.appUpdater1.AutoFileLoad = false;
					Share.c_Edition = "Softwrap";
					break;
				case 1:
					//registered
					Share.c_SoftwrapCode = Share.SoftwrapCode.Registered;
					this.appUpdater1.AutoFileLoad = true;
					Share.c_Edition = "Standard";
					break;
				case 2:
					//hack attempt detected
					Share.c_SoftwrapCode = Share.SoftwrapCode.HackDetected;
					this.appUpdater1.AutoFileLoad = false;
					Share.c_Edition = "Softwrap";
					break;
				case 3:
					//key file missing
					Share.c_SoftwrapCode = Share.SoftwrapCode.FileMissing;
					this.appUpdater1.AutoFileLoad = false;
					Share.c_Edition = "Softwrap";
					break;
				case 4:
					//key file modified
					Share.c_SoftwrapCode = Share.SoftwrapCode.FileError;
					this.appUpdater1.AutoFileLoad = false;
					Share.c_Edition = "Softwrap";
					break;
				case 5:
					//trial license expired
					Share.c_SoftwrapCode = Share.SoftwrapCode.Expired;
					this.appUpdater1.AutoFileLoad = false;
					Share.c_Edition = "Softwrap";
					break;
				default:
					//no known result - not registered
					Share.c_SoftwrapCode = Share.SoftwrapCode.NotRegistered;
					this.appUpdater1.AutoFileLoad = false;
					Share.c_Edition = "Softwrap";
					break;
			}	
		}

		#endregion
		}

}
