/*
 * Wraps a NotifyIcon. Its properties and its Click, DoubleClick and balloon-click events pass
 * straight through to the inner icon, while ShowBalloon converts the timeout and the icon kind.
 * Disposing the component disposes the inner icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Miteno.Windows
{
	/// <summary>
	/// A tray icon with a context menu and balloons whose click is reported as BalloonClick.
	/// </summary>
	public class NotifyIconEx : Component
	{
		/// <summary>
		/// Must keep the order None, Info, Warning, Error, because ShowBalloon casts it to
		/// ToolTipIcon, whose values follow that order.
		/// </summary>
		public enum NotifyInfoFlags
		{
			None,
			Info,
			Warning,
			Error
		}

		private NotifyIcon icon = new NotifyIcon();

		public event EventHandler Click
		{
			add { this.icon.Click += value; }
			remove { this.icon.Click -= value; }
		}

		public event EventHandler DoubleClick
		{
			add { this.icon.DoubleClick += value; }
			remove { this.icon.DoubleClick -= value; }
		}

		public event EventHandler BalloonClick
		{
			add { this.icon.BalloonTipClicked += value; }
			remove { this.icon.BalloonTipClicked -= value; }
		}

		public Icon Icon
		{
			get { return this.icon.Icon; }
			set { this.icon.Icon = value; }
		}

		public string Text
		{
			get { return this.icon.Text; }
			set { this.icon.Text = value; }
		}

		public ContextMenu ContextMenu
		{
			get { return this.icon.ContextMenu; }
			set { this.icon.ContextMenu = value; }
		}

		public bool Visible
		{
			get { return this.icon.Visible; }
			set { this.icon.Visible = value; }
		}

		public void ShowBalloon(string title, string text, NotifyInfoFlags type, int timeout)
		{
			// The timeout is taken in seconds: 120 becomes 120000 ms.
			this.icon.ShowBalloonTip(timeout * 1000, title, text, (ToolTipIcon)type);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.icon.Dispose();
			base.Dispose(disposing);
		}
	}
}
