/*
 * Holds application-wide state: the main form, the resource manager, the current language, the
 * edition and the licence code, plus the helper that identifies the Windows version.
 * myMessage_Result and ApplicationResponseHandler finish what an Alert started by acting on the
 * stored Alert.myBalloonFlag.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;
namespace Miteno.OptiRAM
{
	/// <summary>
	/// Share has all the members and constants that are used by all the forms and classes in the application.
	/// </summary>
	public class Share
	{
		public enum WindowsVersion
		{
			Windows95,
			Windows98,
			WindowsME,
			WindowsNT4,
			Windows2000,
			WindowsXP
		}
		/// <summary>
		/// These numbers are passed as event ids when entries are written to the event log.
		/// </summary>
		public enum EventCode
		{
			Information = 0,
			Exception = 1,
			NullReferenceException = 2,
			IOException = 3,
			ArgumentException = 4,
			ArgumentOutOfRangeException = 5,
			XMLException = 6,
			Warning = 7,
			FileNotFoundException = 8,
			DirectoryNotFoundException = 9
		}
		/// <summary>
		/// The values equal the check_purchase_status results that frmMain.PerformSoftwrapCheck
		/// maps onto them.
		/// </summary>
		public enum SoftwrapCode
		{
			NotRegistered = 0,
			Registered = 1,
			HackDetected = 2,
			FileMissing = 3,
			FileError = 4,
			Expired = 5
		}
		public enum UnloadMode
		{
			ControlMenu = 0,
			Code = 1,
			SessionClosing = 2,
			TaskManager = 3,
			MDIParentClosing = 4,
			OwnerClosing = 5
		}
		/// <summary>
		/// Set in the frmMain constructor; Alert and ApplicationResponseHandler reach the form's
		/// controls through it.
		/// </summary>
		public static frmMain frmMain = null;
		public static frmAbout frmAbout = null;
		public static string c_RegistryKey = @"Software\Miteno\OptiRAM";
		/// <summary>
		/// Replaced during startup by PerformSoftwrapCheck, and read by frmAbout when it is built.
		/// </summary>
		public static string c_Edition = "Standard";
		public static string c_EnglishCultureName = "";
		public static string c_FrenchCultureName = "fr";
		public static string c_GermanCultureName= "de";
		public static string c_SpanishCultureName = "es";
		public static string c_ItalianCultureName = "it";
		/// <summary>
		/// Created in the frmMain constructor before InitializeComponent, which already reads tab
		/// and combo texts from it.
		/// </summary>
		public static ResourceManager m_ResourceManager;
		public static string c_CurrentLanguage = "";
		public static SoftwrapCode c_SoftwrapCode;

		public static WindowsVersion GetWindowsVersion()
		{
			OperatingSystem os = System.Environment.OSVersion;
			// Matches exact major and minor pairs; the & operator evaluates both sides but gives
			// the same result as &&.
			if(os.Platform == PlatformID.Win32NT)
			{
				if(os.Version.Major == 4)
					return WindowsVersion.WindowsNT4;
				else if((os.Version.Major == 5)&(os.Version.Minor == 0))
					return WindowsVersion.Windows2000;
				else if((os.Version.Major == 5)&(os.Version.Minor == 1))
					return WindowsVersion.WindowsXP;
			}
			else if(os.Platform == PlatformID.Win32Windows)
			{
				if((os.Version.Major == 4)&(os.Version.Minor == 0))
					return WindowsVersion.Windows95;
				else if((os.Version.Major == 4)&(os.Version.Minor == 10))
					return WindowsVersion.Windows98;
				else if((os.Version.Major == 4)&(os.Version.Minor == 90))
					return WindowsVersion.WindowsME;
			}
			// Every unmatched version, newer Windows included, is reported as WindowsXP.
			return WindowsVersion.WindowsXP;
		}
		/// <summary>
		/// Yes or OK runs the stored flag's action; No, Cancel and any other result do nothing.
		/// </summary>
		public static void myMessage_Result(System.Windows.Forms.DialogResult myResult)
		{
			if(myResult == System.Windows.Forms.DialogResult.Yes)
			{
				ApplicationResponseHandler(Alert.myBalloonFlag);
			}
			else if(myResult == System.Windows.Forms.DialogResult.OK)
			{
				ApplicationResponseHandler(Alert.myBalloonFlag);
			} 
		}
		public static void ApplicationResponseHandler(Alert.BalloonFlag myResponse)
		{
			switch (myResponse)
			{
				case Alert.BalloonFlag.LangRestart:          
					// Exit code 2 becomes the process exit code through Main; UpdateRestart below
					// does the same.
					Share.frmMain.returnCode = 2;
					Share.frmMain.ApplicationExit();
					break;
				case Alert.BalloonFlag.UpdateDownload:
					Share.frmMain.appUpdater1.DownloadUpdate();
					Share.frmMain.lblUpdateStatus.Text = Share.m_ResourceManager.GetString("update4");
					Share.frmMain.statusBarPanel1.Text = Share.m_ResourceManager.GetString("update4");
					break;
				case Alert.BalloonFlag.UpdateRestart:
					Share.frmMain.returnCode = 2;
					Share.frmMain.ApplicationExit();
					break;
				case Alert.BalloonFlag.Softwrap:
					Share.frmMain.myEventLog.WriteInformation("Attempted use of registered-only feature.",(int)Share.EventCode.Information);
					break;
			}       
		}
	}
}
