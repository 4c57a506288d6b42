/*
 * Gives every test class a freshly loaded main form, built by the constructor and disposed by
 * Dispose, which xUnit calls around each test. The static constructor runs once per run. It writes
 * a fixed meminfo file and points MEMINFO at it, empties the event-log folder that
 * MONO_EVENTLOG_TYPE names, and makes cross-thread control access throw. The remaining members are
 * reflection and polling helpers that reach private members of frmMain and wait on other threads.
 * Parallel runs are off for the assembly because tests share the registry, environment variables,
 * static Share and Alert fields, and files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Miteno.OptiRAM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OptiRAM.Tests
{
	/// <summary>
	/// Each test gets a main form created and loaded as Main does, over memory figures of its own
	/// (256 MB, half free), an event log in a folder of its own and the registry without language or start-minimized.
	/// </summary>
	public abstract class Harness : IDisposable
	{
		protected static readonly string EventLogFolder = Path.Combine(Path.GetTempPath(), "optiram-tests-eventlog");
		protected frmMain form;

		static Harness()
		{
			string meminfo = Path.Combine(Path.GetTempPath(), "optiram-tests-meminfo");
			File.WriteAllText(meminfo, "MemTotal: 262144 kB\nMemFree: 131072 kB\nMemAvailable: 196608 kB\nSwapTotal: 524288 kB\n" +
				"SwapFree: 262144 kB\nCommitLimit: 655360 kB\nCommitted_AS: 327680 kB\n");
			Environment.SetEnvironmentVariable("MEMINFO", meminfo);
			// The folder is cleared once per run, so EventLogged finds only entries written during
			// this run.
			if (Directory.Exists(EventLogFolder))
				Directory.Delete(EventLogFolder, true);
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + EventLogFolder);
			// as under a debugger: a control touched from another thread than its own throws
			Control.CheckForIllegalCrossThreadCalls = true;
		}

		private string config;

		protected Harness() : this(null)
		{
		}

		/// <summary>With plug-in rows, Config.xml beside the program lists them while the test runs.</summary>
		protected Harness(string plugInRows)
		{
			// Without rows no Config.xml is written, and Dispose then has nothing to delete.
			if (plugInRows != null)
			{
				this.config = Path.Combine(Application.StartupPath, "Config.xml");
				File.WriteAllText(this.config, "<Config>" + plugInRows + "</Config>");
			}
			// The two values are removed rather than set, so each test starts from the program's
			// defaults; false means a missing value is no error.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(Share.c_RegistryKey);
			key.DeleteValue("Language", false);
			key.DeleteValue("StartMinimized", false);
			key.Close();
			// Static fields survive from one test to the next in the same process, so the language
			// and balloon flag are reset before the form is built.
			Share.c_CurrentLanguage = "";
			Alert.myBalloonFlag = Alert.BalloonFlag.EmptyFlag;
			this.form = new frmMain();
			// Show followed by DoEvents lets the form's load handling run before the test body
			// starts.
			this.form.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			this.form.Dispose();
			if (this.config != null)
				File.Delete(this.config);
		}

		protected T Field<T>(string name)
		{
			// Only instance fields, public or not, are found; a wrong name makes GetField return
			// null and the call throw.
			return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(this.form);
		}

		protected static void Call(object target, string name, params object[] args)
		{
			// Only non-public instance methods are found, looked up on the runtime type of target.
			target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
		}

		protected static void Click(object target, string name)
		{
			// Passes a null sender and empty arguments, the shape every event handler takes.
			Call(target, name, null, EventArgs.Empty);
		}

		protected static object RegistryValue(string key, string name)
		{
			RegistryKey opened = Registry.CurrentUser.OpenSubKey(key);
			return opened == null ? null : opened.GetValue(name);
		}

		protected static string[] Texts(System.Collections.IList items)
		{
			string[] texts = new string[items.Count];
			for (int i = 0; i < texts.Length; i++)
				texts[i] = items[i] is Control ? ((Control)items[i]).Text : ((ToolStripItem)items[i]).Text;
			return texts;
		}

		protected static string Text(string key)
		{
			return Share.m_ResourceManager.GetString(key);
		}

		/// <summary>Runs the message loop until the condition holds (work of other threads lands through it).</summary>
		protected static void PumpUntil(Func<bool> condition)
		{
			// At most 300 rounds of 50 ms, about 15 seconds; after that the assertion fails the
			// test if the condition still does not hold.
			for (int i = 0; i < 300 && !condition(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Assert.True(condition());
		}

		protected static bool EventLogged(string text)
		{
			// Matches by substring over the whole Application log, so an entry written by an
			// earlier test in the run also counts.
			foreach (EventLogEntry entry in new EventLog("Application").Entries)
				if (entry.Message.Contains(text))
					return true;
			return false;
		}
	}
}
