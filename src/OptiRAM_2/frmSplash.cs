/*
 * Builds a borderless splash window, kept out of the taskbar and centred on the screen, whose only
 * content is a bold label filling it with the product name and a loading line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Miteno.OptiRAM
{
	/// <summary>
	/// The splash screen shown while OptiRAM loads.
	/// </summary>
	public class frmSplash : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTitle;

		public frmSplash()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
			// The \n splits the label into two lines: the name above and the loading text below.
			this.lblTitle.Text = Application.ProductName + "\nLoading...";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 320 by 120 pixels of client area, which is the whole window because it has no
			// border.
			this.ClientSize = new System.Drawing.Size(320, 120);
			this.Controls.Add(this.lblTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		}
	}
}
