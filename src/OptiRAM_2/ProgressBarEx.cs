/*
 * Paints its own bar in one of two modes chosen by waitPos. At -1 it shows Value as a filled share
 * of the width; at 0 or more it shows a block that a 50 ms timer slides rightwards and wraps.
 * StartWaiting and StopWaiting switch between the modes, and every property setter invalidates so
 * changes repaint at once. Visible and StopWaiting may be called from worker threads, and they
 * re-post themselves through BeginInvoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Miteno.UI.Controls
{
	/// <summary>
	/// A progress bar with its own colours and border; while waiting, a block moves along it.
	/// </summary>
	public class ProgressBarEx : Control
	{
		private int _Value = 0;
		private Color _BorderColor = Color.Black;
		private Color _BackgroundColor;
		private Color _ForegroundColor;
		private bool _Smooth;
		private bool _Enable3DBorder = false;
		private Border3DStyle _Border3D = Border3DStyle.Flat;
		private Timer waitTimer = new Timer();
		/// <summary>
		/// -1 marks value mode; any value of 0 or more is the block's left edge in pixels.
		/// </summary>
		private int waitPos = -1;

		public ProgressBarEx(Color foreground, Color background, bool smooth)
		{
			this._ForegroundColor = foreground;
			this._BackgroundColor = background;
			this._Smooth = smooth;
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			this.waitTimer.Interval = 50;
			this.waitTimer.Tick += new EventHandler(this.waitTimer_Tick);
		}

		public int Value
		{
			get { return this._Value; }
			set { this._Value = value; this.Invalidate(); }
		}

		public Color BorderColor
		{
			get { return this._BorderColor; }
			set { this._BorderColor = value; this.Invalidate(); }
		}

		public Color BackgroundColor
		{
			get { return this._BackgroundColor; }
			set { this._BackgroundColor = value; this.Invalidate(); }
		}

		public Color ForegroundColor
		{
			get { return this._ForegroundColor; }
			set { this._ForegroundColor = value; this.Invalidate(); }
		}

		public bool Smooth
		{
			get { return this._Smooth; }
			set { this._Smooth = value; this.Invalidate(); }
		}

		public bool Enable3DBorder
		{
			get { return this._Enable3DBorder; }
			set { this._Enable3DBorder = value; this.Invalidate(); }
		}

		public Border3DStyle Border3D
		{
			get { return this._Border3D; }
			set { this._Border3D = value; this.Invalidate(); }
		}

		/// <summary>
		/// Hides Control.Visible with new, so the marshalling applies only to calls made through a
		/// ProgressBarEx reference.
		/// </summary>
		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				if (this.InvokeRequired)
					this.BeginInvoke(new MethodInvoker(delegate { base.Visible = value; }));
				else
					base.Visible = value;
			}
		}

		public void StartWaiting()
		{
			this.waitPos = 0;
			this.waitTimer.Start();
		}

		public void StopWaiting()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(this.StopWaiting));
				return;
			}
			this.waitTimer.Stop();
			this.waitPos = -1;
			this.Invalidate();
		}

		private void waitTimer_Tick(object sender, EventArgs e)
		{
			// Moves 4 px per tick: on a 408 px bar the block wraps after 102 ticks, about 5 s.
			// Math.Max keeps the modulus at least 1 when the control has no width.
			this.waitPos = (this.waitPos + 4) % Math.Max(this.Width, 1);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = this.ClientRectangle;
			using (SolidBrush back = new SolidBrush(this._BackgroundColor))
				g.FillRectangle(back, r);
			if (this.waitPos >= 0)
			{
				// the block is darker than the bar, so that it shows whatever the colours
				using (SolidBrush block = new SolidBrush(ControlPaint.Dark(this._ForegroundColor)))
					g.FillRectangle(block, this.waitPos, 2, r.Width / 5, r.Height - 4);
			}
			else
			{
				// Value is read as a percentage: a width of 408 with Value 50 gives 204 px.
				int width = r.Width * this._Value / 100;
				using (SolidBrush fore = new SolidBrush(this._ForegroundColor))
				{
					if (this._Smooth)
						g.FillRectangle(fore, 0, 0, width, r.Height);
					else
						for (int x = 0; x < width; x += 10)
							g.FillRectangle(fore, x, 2, 8, r.Height - 4);
				}
			}
			if (this._Enable3DBorder)
				ControlPaint.DrawBorder3D(g, r, this._Border3D);
			else
				ControlPaint.DrawBorder(g, r, this._BorderColor, ButtonBorderStyle.Solid);
		}
	}
}
