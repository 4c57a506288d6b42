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
			Assert.Equal(Application.StartupPath, Registry.CurrentUser.OpenSubKey(Share.c_RegistryKey).GetValue("Location"));
			Assert.True(EventLogged("OptiRAM started successfully"));
		}

		[Fact]
		public void SecondInstanceIsNotSingleAndRaisesTheFirst()
		{
			using (SingleProgramInstance first = new SingleProgramInstance("OptiRAMTests"))
			using (SingleProgramInstance second = new SingleProgramInstance("OptiRAMTests"))
			{
				Assert.True(first.IsSingleInstance);
				Assert.False(second.IsSingleInstance);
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
			Alert.myBalloonFlag = Alert.BalloonFlag.Softwrap;
			Click("btnOptimize_Click", this.form);
			Assert.True(this.Field<Control>("pbxOptimize").Visible);
			Assert.Equal(Text("status1"), this.form.statusBarPanel1.Text);
			PumpUntil(() => Alert.myBalloonFlag == Alert.BalloonFlag.EmptyFlag && this.form.statusBarPanel1.Text == Text("status2") && !this.Field<Control>("pbxOptimize").Visible);
			// 128 MB used + 40% of 128 MB free = 179.2 MB
			Assert.Equal((179 * 1048576 / Environment.SystemPageSize).ToString(), this.Field<Label>("lblPages").Text);
			Assert.Equal((179 * 1048576).ToString(), this.Field<Label>("lblBytes").Text);
			Assert.StartsWith("0x", this.Field<Label>("lblAddress").Text);
		}

		[Fact]
		public void MonitorShowsPercentFreeAndItsButtonsAct()
		{
			Timer timer = this.Field<Timer>("timer");
			this.Field<TabControl>("tabControl1").SelectedIndex = 1;
			Assert.True(timer.Enabled);
			Click("btnStop_Click", this.form);
			Assert.False(timer.Enabled);
			Click("btnStart_Click", this.form);
			Assert.True(timer.Enabled);
			Click("btnSpeed_Click", this.form);
			Assert.Equal(20, timer.Interval);
			this.Call("TimerOnTick", null, EventArgs.Empty);
			Assert.Equal("50%", this.Field<Label>("lblPercentFree").Text);
			Assert.Equal(50f, this.Field<frmMain.dataArray[]>("da")[0].y);
			Click("btnClear_Click", this.form);
			Assert.Equal(0f, this.Field<frmMain.dataArray[]>("da")[0].y);
		}

		[Fact]
		public void StatisticsTabShowsTheFigures()
		{
			this.form.lblPageAvailable.Text = "";
			this.Field<TabControl>("tabControl1").SelectedIndex = 2;
			Assert.Equal(new string[] {"524,288 KB", "786,432 KB", "262,144 KB", "458,752 KB", "262,144 KB", "1", "2", "196,608 KB", "655,360 KB", "327,680 KB", "75%"},
				new string[] {this.form.lblPageAvailable.Text, this.form.lblVirtualAvailable.Text, this.form.lblTotalPhyiscal.Text, this.form.lblAvailableVirtual.Text,
					this.form.lblMemoryCapacity.Text, this.form.lblMemoryDevices.Text, this.form.lblMemoryECC.Text, this.form.lblAvailableMB.Text,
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
			Click("btnCheckUpdates_Click", this.form);
			Assert.Equal(Alert.BalloonFlag.Softwrap, Alert.myBalloonFlag);
			Assert.NotEqual(Text("status3"), this.form.lblUpdateStatus.Text);
			Click("myIcon_BalloonClick", this.form);
			Assert.True(EventLogged("Attempted use of registered-only feature."));
		}

		[Fact]
		public void BehindTheLicenceANewerUpdateIsFoundAndDownloaded()
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OptiRAM_2.1.0.0.exe");
			File.Delete(file);
			using (UpdateService service = new UpdateService("OptiRAM_2.1.0.0.exe"))
			{
				this.Call("ApplicationCheckForUpdates");
				Assert.Equal(Alert.BalloonFlag.UpdateDownload, Alert.myBalloonFlag);
				Assert.Equal("http://127.0.0.1:18093/OptiRAM_2.1.0.0.exe", this.form.appUpdater1.UpdateUrl);
				Assert.Equal(Text("status4"), this.form.lblUpdateStatus.Text);
				Click("myIcon_BalloonClick", this.form);
				PumpUntil(() => Alert.myBalloonFlag == Alert.BalloonFlag.UpdateRestart);
				Assert.Equal(service.Content, File.ReadAllText(file));
			}
		}

		[Fact]
		public void BehindTheLicenceNoNewerUpdateShowsNoUpdate()
		{
			using (new UpdateService("OptiRAM_2.0.0.0.exe"))
			{
				Alert.myBalloonFlag = Alert.BalloonFlag.Softwrap;
				this.Call("ApplicationCheckForUpdates");
				Assert.Equal(Text("status5"), this.form.lblUpdateStatus.Text);
				Assert.Equal(Alert.BalloonFlag.EmptyFlag, Alert.myBalloonFlag);
			}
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
				string folder = Path.Combine(Path.GetTempPath(), "optiram-tests-updates");
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
				Directory.CreateDirectory(folder);
				this.Content = "update " + update;
				File.WriteAllText(Path.Combine(folder, update), this.Content);
				string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/update_service.py"));
				this.process = System.Diagnostics.Process.Start("python3", "\"" + script + "\" 18093 \"" + folder + "\"");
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
				this.process.Kill();
				this.process.WaitForExit();
			}
		}
	}
}
