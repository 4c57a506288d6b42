/*
 * Runs the update cycle through events. CheckForUpdates asks the OnCheckForUpdate handler whether
 * an update exists and raises OnUpdateDetected when it does. DownloadUpdate then fetches UpdateUrl
 * on a new thread and reports the outcome through OnUpdateComplete; frmMain sets UpdateUrl from
 * inside its check handler.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;

namespace Miteno.PMDUpdate
{
	public delegate bool CheckForUpdateEventHandler(object sender, EventArgs e);
	public delegate void UpdateCompleteEventHandler(object sender, UpdateCompleteEventArgs e);

	public class UpdateCompleteEventArgs : EventArgs
	{
		private bool _UpdateSucceeded;

		public UpdateCompleteEventArgs(bool updateSucceeded)
		{
			this._UpdateSucceeded = updateSucceeded;
		}

		public bool UpdateSucceeded
		{
			get { return this._UpdateSucceeded; }
		}
	}

	/// <summary>
	/// Asks its owner whether an update is out, and downloads it into the application's folder.
	/// </summary>
	public class AppUpdater : Component
	{
		private bool _AutoFileLoad = false;
		private string _UpdateUrl;

		public event CheckForUpdateEventHandler OnCheckForUpdate;
		public event EventHandler OnUpdateDetected;
		public event UpdateCompleteEventHandler OnUpdateComplete;

		public bool AutoFileLoad
		{
			get { return this._AutoFileLoad; }
			set { this._AutoFileLoad = value; }
		}

		public string UpdateUrl
		{
			get { return this._UpdateUrl; }
			set { this._UpdateUrl = value; }
		}

		public bool CheckForUpdates()
		{
			// With no subscriber the answer is false; with several, only the last handler's return
			// value counts.
			bool detected = this.OnCheckForUpdate != null && this.OnCheckForUpdate(this, EventArgs.Empty);
			if (detected && this.OnUpdateDetected != null)
				this.OnUpdateDetected(this, EventArgs.Empty);
			return detected;
		}

		public void DownloadUpdate()
		{
			// A foreground thread, so the process stays alive until the download returns.
			new Thread(new ThreadStart(this.Download)).Start();
		}

		private void Download()
		{
			bool succeeded = true;
			try
			{
				// Saves beside the application under the URL's last path segment, e.g. a URL
				// ending in /files/setup.exe becomes BaseDirectory\setup.exe.
				string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(new Uri(this._UpdateUrl).LocalPath));
				using (WebClient client = new WebClient())
					client.DownloadFile(this._UpdateUrl, file);
			}
			catch (Exception)
			{
				// Any failure, an unset UpdateUrl or a network error alike, is reported only as
				// false.
				succeeded = false;
			}
			// Raised on the download thread, so handlers that touch controls must marshal to the
			// UI thread.
			if (this.OnUpdateComplete != null)
				this.OnUpdateComplete(this, new UpdateCompleteEventArgs(succeeded));
		}

		public static Version GetLatestInstalledVersion()
		{
			return typeof(AppUpdater).Assembly.GetName().Version;
		}
	}
}
