/*
 * Builds a plug-in tab for the host: frmMain.AddPlugIn uses Caption as the tab text, and the
 * single menu command and the button both run btnHello_Click.
 */
using System;
using System.Windows.Forms;
using Miteno.Common.PluginLib;
using Miteno.UI.Menus;

namespace SamplePlugIn
{
	/// <summary>
	/// An example plug-in tab: a caption, one menu command and a button that writes the status bar.
	/// </summary>
	public class SamplePlugIn : PlugIn
	{
		private System.Windows.Forms.Button btnHello;

		public SamplePlugIn()
		{
			this.Caption = "Sample";
			// The menu command and the button share btnHello_Click, so either one gives the same
			// ShowStatus and DoClick calls.
			this.MenuItems = new MenuCommand[] {new MenuCommand("&Sample", null, -1, new EventHandler(this.btnHello_Click))};
			this.btnHello = new System.Windows.Forms.Button();
			this.btnHello.Location = new System.Drawing.Point(8, 8);
			this.btnHello.Size = new System.Drawing.Size(120, 23);
			this.btnHello.Text = "Say hello";
			this.btnHello.Click += new EventHandler(this.btnHello_Click);
			this.Controls.Add(this.btnHello);
		}

		private void btnHello_Click(object sender, EventArgs e)
		{
			this.ShowStatus("Hello from the sample plug-in");
			this.DoClick(e);
		}
	}
}
