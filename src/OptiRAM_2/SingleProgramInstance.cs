/*
 * Claims a loopback port derived from the name. Binding succeeds only for the first instance,
 * whose listener then treats each connection as a request to restore its first open form. A later
 * instance finds the port taken and connects once through RaiseOtherProcess.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Miteno.Common
{
	/// <summary>
	/// Tells whether this is the only running instance of a program: the first one listens on a port of 127.0.0.1
	/// that the name gives, and a later one connects to it to bring the first one's main window back.
	/// </summary>
	public class SingleProgramInstance : IDisposable
	{
		private int port = 0;
		private TcpListener listener;

		public SingleProgramInstance(string name)
		{
			// The port lies in 49152-65151: for "ab" the loop gives 97, then 97*31+98 = 3105, so
			// the port is 52257.
			foreach (char c in name)
				this.port = (this.port * 31 + c) % 16000;
			this.port += 49152;
			try
			{
				this.listener = new TcpListener(IPAddress.Loopback, this.port);
				this.listener.Start();
				this.listener.BeginAcceptTcpClient(new AsyncCallback(this.OnRaise), null);
			}
			catch (SocketException)
			{
				this.listener = null;
			}
		}

		public bool IsSingleInstance
		{
			get { return this.listener != null; }
		}

		public void RaiseOtherProcess()
		{
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, this.port);
			}
		}

		private void OnRaise(IAsyncResult result)
		{
			try
			{
				this.listener.EndAcceptTcpClient(result).Close();
				// Re-arms the accept so later instances can raise the window again; once Dispose
				// stops the listener, EndAcceptTcpClient throws and the loop ends in the catch.
				this.listener.BeginAcceptTcpClient(new AsyncCallback(this.OnRaise), null);
			}
			catch (Exception)
			{
				return;
			}
			if (Application.OpenForms.Count > 0)
			{
				Form main = Application.OpenForms[0];
				main.BeginInvoke(new MethodInvoker(delegate
				{
					main.Show();
					main.WindowState = FormWindowState.Normal;
					main.ShowInTaskbar = true;
					main.Activate();
				}));
			}
		}

		public void Dispose()
		{
			if (this.listener != null)
				this.listener.Stop();
			this.listener = null;
		}
	}
}
