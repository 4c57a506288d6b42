/*
 * Builds the about dialog in code: a label with the product name, version and Share.c_Edition, and
 * an OK button that closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Miteno.OptiRAM
{
	/// <summary>
	/// The about box: product, version and edition.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAbout;
		private System.Windows.Forms.Button btnOK;

		public frmAbout()
		{
			this.lblAbout = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblAbout.Location = new System.Drawing.Point(12, 12);
			this.lblAbout.Size = new System.Drawing.Size(256, 64);
			// Reads c_Edition once, at construction, so it shows the edition that
			// PerformSoftwrapCheck set before the dialog was opened.
			this.lblAbout.Text = Application.ProductName + "\nVersion " + Application.ProductVersion + "\n" + Share.c_Edition + " Edition";
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(193, 80);
			this.btnOK.Text = "OK";
			// MenuHelpAbout shows this form with Show, not ShowDialog, so the button's
			// DialogResult alone would not close it; the Click handler does.
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.AcceptButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(280, 112);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.lblAbout, this.btnOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About " + Application.ProductName;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
