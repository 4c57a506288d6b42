/*
 * Shows a message as a tray balloon or as a modal message box, always on the main form's thread.
 * It first stores the flag that Share.ApplicationResponseHandler acts on when the user accepts:
 * balloon clicks reach that handler through frmMain.myIcon_BalloonClick, and message box answers
 * reach it through Share.myMessage_Result.
 */
using System;
using System.Windows.Forms;
using Miteno.Windows;

namespace Miteno.OptiRAM
{
	/// <summary>
	/// Alert tells the user something: a balloon on the tray icon, or a message box on older Windows.
	/// The flag remembers what a click on it must do (Share.ApplicationResponseHandler).
	/// </summary>
	public class Alert
	{
		public enum BalloonFlag
		{
			EmptyFlag,
			LangRestart,
			UpdateDownload,
			UpdateRestart,
			Softwrap
		}

		/// <summary>
		/// A single shared flag: a newer message replaces the flag of a balloon still on screen, so
		/// a click on the older balloon runs the newer action.
		/// </summary>
		public static BalloonFlag myBalloonFlag = BalloonFlag.EmptyFlag;

		private delegate void ShowMessageHandler(string title, string text, NotifyIconEx.NotifyInfoFlags type, int timeout, MessageBoxButtons buttons, BalloonFlag flag);

		public static void ShowMessage(string title, string text, NotifyIconEx.NotifyInfoFlags type, int timeout, MessageBoxButtons buttons, BalloonFlag flag)
		{
			myBalloonFlag = flag;
			if (Share.frmMain.InvokeRequired)
			{
				Share.frmMain.BeginInvoke(new ShowMessageHandler(ShowMessage), new object[] {title, text, type, timeout, buttons, flag});
				return;
			}
			Share.WindowsVersion version = Share.GetWindowsVersion();
			// GetWindowsVersion reports every version it does not match as WindowsXP, so the
			// message box is used only on 95, 98, ME and NT4.
			if (version == Share.WindowsVersion.Windows2000 || version == Share.WindowsVersion.WindowsXP)
			{
				Share.frmMain.myIcon.ShowBalloon(title, text, type, timeout);
			}
			else
			{
				Share.myMessage_Result(MessageBox.Show(Share.frmMain, text, title, buttons));
			}
		}
	}
}
