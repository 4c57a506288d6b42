/*
 * xUnit tests that drive frmMain through the Harness; every class derives from it, so each test
 * gets its own freshly loaded form over the fixed memory figures. They cover start-up, the
 * single-instance guard, optimising, the monitor and statistics, and the update check with and
 * without the licence. They also cover language, settings, the View menu and plug-ins listed in
 * Config.xml. Private handlers are called by name through reflection, and work done on other
 * threads is awaited with PumpUntil. The update tests start a local Python service on port 18093
 * and wait until it accepts connections.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using Miteno.Common;
using Miteno.OptiRAM;
using Miteno.UI.Menus;
using Xunit;

namespace OptiRAM.Tests
{
	public class StartTests : Harness
	{
		[Fact]
		public void LoadShowsMenusTabsStatusAndStoresLocation()
		{
			MenuControl menu = this.Field<MenuControl>("menuControl1");
			Assert.Equal(new string[] {"&File", "&View", "&Language", "&Help"}, Texts(menu.Items));
			TabControl tabs = this.Field<TabControl>("tabControl1");
			Assert.Equal(new string[] {"Optimize", "Monitor", "Statistics", "Update", "Settings"}, Texts(tabs.TabPages));
			Assert.Equal("Ready", this.form.statusBarPanel1.Text);
			// Loading stores the program's folder in the registry under Location.
			Assert.Equal(Application.StartupPath, RegistryValue(Share.c_RegistryKey, "Location"));
			Assert.True(EventLogged("OptiRAM started successfully"));
		}

		[Fact]
		public void SecondInstanceIsNotSingleAndRaisesTheFirst()
		{
			// Both guards use the same name, and the second is made while the first is still held,
			// so only the first is expected to be single.
			using (SingleProgramInstance first = new SingleProgramInstance("OptiRAMTests"))
			using (SingleProgramInstance second = new SingleProgramInstance("OptiRAMTests"))
			{
				Assert.True(first.IsSingleInstance);
				Assert.False(second.IsSingleInstance);
				// Hiding the form first lets the poll tell that RaiseOtherProcess brought it back,
				// visible and in normal state.
				this.form.Hide();
				second.RaiseOtherProcess();
				PumpUntil(() => this.form.Visible && this.form.WindowState == FormWindowState.Normal);
			}
		}
	}
}

namespace OptiRAM.Tests
{
	public class MemoryTests : Harness
	{
		[Fact]
		public void OptimizeFreesUsedPlusTheLevelsShareOfFree()
		{
			ComboBox level = this.Field<ComboBox>("cbOptLevel");
			level.SelectedIndex = 1;
			// Set beforehand so the poll can tell that the optimize run cleared the flag back to
			// EmptyFlag.
			Alert.myBalloonFlag = Alert.BalloonFlag.Softwrap;
			Click(this.form, "btnOptimize_Click");
			// Right after the click, the busy picture shows and status1 is set, so the work
			// finishes elsewhere and the poll waits for status2.
			Assert.True(this.Field<Control>("pbxOptimize").Visible);
			Assert.Equal(Text("status1"), this.form.statusBarPanel1.Text);
			PumpUntil(() => Alert.myBalloonFlag == Alert.BalloonFlag.EmptyFlag && this.form.statusBarPanel1.Text == Text("status2") && !this.Field<Control>("pbxOptimize").Visible);
			// 128 MB used + 40% of 128 MB free = 179.2 MB
			Assert.Equal((179 * 1048576 / Environment.SystemPageSize).ToString(), this.Field<Label>("lblPages").Text);
			// Whole megabytes only: 179 × 1048576 = 187695104 bytes, which with 4096-byte pages
			// gives the 45824 pages expected above.
			Assert.Equal((179 * 1048576).ToString(), this.Field<Label>("lblBytes").Text);
			Assert.StartsWith("0x", this.Field<Label>("lblAddress").Text);
		}

		[Fact]
		public void MonitorShowsPercentFreeAndItsButtonsAct()
		{
			Timer timer = this.Field<Timer>("timer");
			// Selecting the Monitor tab is what starts the timer.
			this.Field<TabControl>("tabControl1").SelectedIndex = 1;
			Assert.True(timer.Enabled);
			Click(this.form, "btnStop_Click");
			Assert.False(timer.Enabled);
			Click(this.form, "btnStart_Click");
			Assert.True(timer.Enabled);
			Click(this.form, "btnSpeed_Click");
			Assert.Equal(20, timer.Interval);
			// One tick is run by hand rather than left to the timer; the figures are half free, so
			// it shows 50% and stores 50 as the first point's y.
			Call(this.form, "TimerOnTick", null, EventArgs.Empty);
			Assert.Equal("50%", this.Field<Label>("lblPercentFree").Text);
			Assert.Equal(50f, this.Field<frmMain.dataArray[]>("da")[0].y);
			Click(this.form, "btnClear_Click");
			Assert.Equal(0f, this.Field<frmMain.dataArray[]>("da")[0].y);
		}

		[Fact]
		public void StatisticsTabShowsTheFigures()
		{
			// Emptied first, so the assertion proves that selecting the tab fills the labels
			// again.
			this.form.lblTotalPageFile.Text = "";
			this.Field<TabControl>("tabControl1").SelectedIndex = 2;
			// The figures are in KB with comma separators. The page file, 524288, is SwapTotal,
			// and total virtual, 786432, is MemTotal plus SwapTotal. Available virtual, 458752, is
			// MemAvailable 196608 plus SwapFree 262144. 655360 and 327680 come back to KB after
			// the stub multiplied them by 1024, and 1 and 2 are the stub's fixed device and ECC
			// values.
			Assert.Equal(new string[] {"524,288 KB", "786,432 KB", "262,144 KB", "458,752 KB", "262,144 KB", "1", "2", "196,608 KB", "655,360 KB", "327,680 KB", "75%"},
				new string[] {this.form.lblTotalPageFile.Text, this.form.lblTotalVirtual.Text, this.form.lblTotalPhysical.Text, this.form.lblAvailableVirtual.Text,
					this.form.lblMemoryCapacity.Text, this.form.lblMemoryDevices.Text, this.form.lblMemoryECC.Text, this.form.lblAvailableKB.Text,
					this.form.lblCommitLimit.Text, this.form.lblCommittedBytes.Text, this.form.lblPercentageFree.Text});
		}
	}
}

namespace OptiRAM.Tests
{
	public class UpdateTests : Harness
	{
		[Fact]
		public void UnregisteredCheckShowsTheRegisteredOnlyBalloon()
		{
			Assert.Contains(Share.c_SoftwrapCode, new Share.SoftwrapCode[] {Share.SoftwrapCode.NotRegistered, Share.SoftwrapCode.FileMissing});
			Assert.Equal("Softwrap", Share.c_Edition);
			Assert.False(this.form.appUpdater1.AutoFileLoad);
			// Unregistered, the check stops at the Softwrap balloon and never reaches status3.
			Click(this.form, "btnCheckUpdates_Click");
			Assert.Equal(Alert.BalloonFlag.Softwrap, Alert.myBalloonFlag);
			Assert.NotEqual(Text("status3"), this.form.lblUpdateStatus.Text);
			Click(this.form, "myIcon_BalloonClick");
			Assert.True(EventLogged("Attempted use of registered-only feature."));
		}

		[Fact]
		public void BehindTheLicenceANewerUpdateIsFoundAndDownloaded()
		{
			// Deleted first, so the comparison below can only pass on a fresh download.
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OptiRAM_2.1.0.0.exe");
			File.Delete(file);
			using (UpdateService service = new UpdateService("OptiRAM_2.1.0.0.exe"))
			{
				// Runs the check itself, skipping the licence test that the button click applies.
				CheckForUpdates();
				Assert.Equal(Alert.BalloonFlag.UpdateDownload, Alert.myBalloonFlag);
				Assert.Equal("http://127.0.0.1:18093/OptiRAM_2.1.0.0.exe", this.form.appUpdater1.UpdateUrl);
				Assert.Equal(Text("status4"), this.form.lblUpdateStatus.Text);
				// Clicking the UpdateDownload balloon starts the download, and UpdateRestart marks
				// its end.
				Click(this.form, "myIcon_BalloonClick");
				PumpUntil(() => Alert.myBalloonFlag == Alert.BalloonFlag.UpdateRestart);
				Assert.Equal(service.Content, File.ReadAllText(file));
			}
		}

		[Fact]
		public void BehindTheLicenceNoNewerUpdateShowsNoUpdate()
		{
			using (new UpdateService("OptiRAM_2.0.0.0.exe"))
			{
				// Set first, so the assertion proves that a check finding nothing newer clears the
				// balloon flag.
				Alert.myBalloonFlag = Alert.BalloonFlag.Softwrap;
				CheckForUpdates();
				Assert.Equal(Text("status5"), this.form.lblUpdateStatus.Text);
				Assert.Equal(Alert.BalloonFlag.EmptyFlag, Alert.myBalloonFlag);
			}
		}

		/// <summary>Checks on a thread of its own, as btnCheckUpdates_Click does behind the licence.</summary>
		private void CheckForUpdates()
		{
			System.Threading.Thread thread = new System.Threading.Thread(() => Call(this.form, "ApplicationCheckForUpdates"));
			thread.Start();
			// Polled rather than joined: a Join would block the message loop that the thread's
			// calls onto the form wait for.
			PumpUntil(() => !thread.IsAlive);
		}

		/// <summary>The update service stand-in of stubs/, on the port that this project's App.config names, offering one file.</summary>
		private class UpdateService : IDisposable
		{
			public string Content;
			private System.Diagnostics.Process process;

			static UpdateService()
			{
				// under Mono the proxy's first use puts the entry program's configuration in place: the test names its service there
				new Miteno.OptiRAM.pmor2ws.PMOR2WS();
				System.Configuration.ConfigurationManager.AppSettings["UpdateServiceUrl"] = "http://127.0.0.1:18093/PMOR2WS/UpdateService.asmx";
			}

			public UpdateService(string update)
			{
				// A fresh folder holds only the one offered file, whose text is kept in Content
				// for the comparison after download.
				string folder = Path.Combine(Path.GetTempPath(), "optiram-tests-updates");
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
				Directory.CreateDirectory(folder);
				this.Content = "update " + update;
				File.WriteAllText(Path.Combine(folder, update), this.Content);
				// Five levels up from the test output folder to the repository's stubs folder.
				string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/update_service.py"));
				// The script gets the port and the folder to serve.
				this.process = System.Diagnostics.Process.Start("python3", "\"" + script + "\" 18093 \"" + folder + "\"");
				// Waits until the port accepts a connection, for at most about 15 seconds.
				PumpUntil(() =>
				{
					try
					{
						new System.Net.Sockets.TcpClient("127.0.0.1", 18093).Close();
						return true;
					}
					catch (System.Net.Sockets.SocketException)
					{
						return false;
					}
				});
			}

			public void Dispose()
			{
				// Killed and waited on, so the port is free again for the next test.
				this.process.Kill();
				this.process.WaitForExit();
			}
		}
	}
}

namespace OptiRAM.Tests
{
	public class TrayLanguageSettingsMenuTests : Harness
	{
		[Fact]
		public void FrenchIsStoredAndTheBalloonRestarts()
		{
			// The finally block removes the stored language even when an assertion fails, so it
			// does not outlive this test.
			try
			{
				Click(this.form, "MenuLangFrench");
				Assert.Equal("fr", RegistryValue(Share.c_RegistryKey, "Language"));
				Assert.Equal(Alert.BalloonFlag.LangRestart, Alert.myBalloonFlag);
				Click(this.form, "myIcon_BalloonClick");
				Assert.Equal(2, this.form.returnCode);
				// The French resources are read directly, because the running form keeps its
				// language until it restarts.
				Assert.Equal("&Fichier", new ResourceManager("Miteno.OptiRAM.Localize", typeof(frmMain).Assembly).GetString("file0", new CultureInfo("fr")));
			}
			finally
			{
				Registry.CurrentUser.CreateSubKey(Share.c_RegistryKey).DeleteValue("Language", false);
			}
		}

		[Fact]
		public void SettingsWriteTheRegistryAndStartMinimizedKeepsTheWindowMinimized()
		{
			CheckBox withWindows = this.Field<CheckBox>("cbStartWithWindows");
			CheckBox minimized = this.Field<CheckBox>("cbStartMinimized");
			string run = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
			// Checking writes the program path under the Run key as OptiRAM2, and unchecking
			// removes that value.
			withWindows.Checked = true;
			Assert.Equal(Application.ExecutablePath, RegistryValue(run, "OptiRAM2"));
			withWindows.Checked = false;
			Assert.Null(RegistryValue(run, "OptiRAM2"));
			minimized.Checked = true;
			// A second form stands for the next start; it is never shown, so UpdateSettings(true)
			// is called by hand to apply the stored setting.
			using (frmMain next = new frmMain())
			{
				// the next start, before its window shows
				Call(next, "UpdateSettings", true);
				Assert.Equal(FormWindowState.Minimized, next.WindowState);
				minimized.Checked = false;
				// Unchecking stores the string "0" instead of deleting the value.
				Assert.Equal("0", RegistryValue(Share.c_RegistryKey, "StartMinimized"));
				Call(next, "UpdateSettings", true);
				Assert.Equal(FormWindowState.Normal, next.WindowState);
			}
		}

		[Fact]
		public void ViewStatisticsSelectsItsTab()
		{
			MenuControl menu = this.Field<MenuControl>("menuControl1");
			((ToolStripMenuItem)menu.Items[1]).DropDownItems[2].PerformClick();
			Assert.Same(this.Field<TabPage>("tabPage4"), this.Field<TabControl>("tabControl1").SelectedTab);
		}
	}
}

namespace OptiRAM.Tests
{
	public class PlugInTests : Harness
	{
		/// <summary>
		/// The first row names a DLL that does not exist. The second names the sample plug-in by
		/// its path relative to the program's folder, with a leading slash and unescaped so that
		/// spaces stay spaces.
		/// </summary>
		public PlugInTests() : base("<Plug-In><Location>/Missing.dll</Location><Name>Missing.PlugIn</Name></Plug-In><Plug-In><Location>/" +
			Uri.UnescapeDataString(new Uri(Application.StartupPath + "/").MakeRelativeUri(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/SamplePlugIn.dll")).ToString()) +
			"</Location><Name>SamplePlugIn.SamplePlugIn</Name></Plug-In>")
		{
		}

		[Fact]
		public void ConfigRowsBecomeTabsWithTheirMenuAndStatus()
		{
			TabControl tabs = this.Field<TabControl>("tabControl1");
			MenuControl menu = this.Field<MenuControl>("menuControl1");
			// Five built-in tabs plus the sample; the missing row adds no tab and only logs its
			// name.
			Assert.Equal(6, tabs.TabCount);
			Assert.Equal("Sample", tabs.TabPages[5].Text);
			Assert.True(EventLogged("Missing.dll"));
			// Showing the plug-in's tab installs its menu through SetMenu, and leaving the tab
			// removes the menu again.
			tabs.SelectedIndex = 5;
			Assert.Equal(new string[] {"&File", "&View", "&Language", "&Help", "&Sample"}, Texts(menu.Items));
			tabs.SelectedIndex = 0;
			Assert.Equal(new string[] {"&File", "&View", "&Language", "&Help"}, Texts(menu.Items));
			tabs.SelectedIndex = 5;
			((Button)tabs.TabPages[5].Controls[0].Controls[0]).PerformClick();
			Assert.Equal("Hello from the sample plug-in", this.form.statusBarPanel1.Text);
		}
	}
}
