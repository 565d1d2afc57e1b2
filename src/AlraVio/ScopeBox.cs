/*
 * Draws oscilloscope-style traces inside a PlotBox. A child panel fills the box minus fixed
 * margins. Each resize resizes the panel, moves the vertical origin to mid-height and rebuilds a
 * linked list of ScopeBuffer traces with one Point per pixel column. The paint handler shifts the
 * origin and draws every non-empty trace with rayPen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Threading;

namespace AlraVio {
	public class ScopeBox : PlotBox {
		Color backColor = Color.LightGreen;
		Color axisColor = Color.Green;
		Color rayColor = Color.DarkGreen;
		Pen rayPen;

		/// <summary>
		/// Created disabled with a 0.04 s interval, which is 25 ticks per second.
		/// </summary>
		DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
		TimeSpan timeSpan = TimeSpan.FromSeconds(0.04);

		Panel scope = null;
		int rayCount = 2;

		int yOffset = 0;
		ScopeBuffer buffer = null;

		public ScopeBox(Point location) {
			boxType = BoxType.Scope;
			left = location.X;
			top = location.Y;

			scope = new Panel();
			scope.BackColor = Color.LightGreen;
			Controls.Add(scope);
			scope.Left = 8;
			scope.Top = 8;
			RefreshSize();
			scope.Show();
			scope.BackColor = Color.LightGreen;
			rayPen = new Pen(new SolidBrush(rayColor));

			timer.IsEnabled = false;
			timer.Interval = timeSpan;

			this.Resize += new System.EventHandler(this.ScopeBox_Resize);
			scope.Paint += new System.Windows.Forms.PaintEventHandler(this.scope_Paint);
		}

		private void scope_Paint(object sender, PaintEventArgs e) {
			e.Graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
			var translation = new System.Drawing.Drawing2D.Matrix();
			translation.Translate(0, yOffset);
			e.Graphics.Transform = translation;
			translation.Dispose();

			// buffer stays null until a resize builds the list, and until then nothing is drawn.
			for (ScopeBuffer buf = buffer; buf != null; buf = buf.next) {
				if (buf.ray.Length != 0)
					e.Graphics.DrawLines(rayPen, buf.ray);
			}
		}

		private void ScopeBox_Resize(object sender, EventArgs e) {
			RefreshSize();
			// For example, a scope 100 pixels high gives a yOffset of 50, so a point with Y 0 is
			// drawn on row 50 and a point with Y -20 on row 30.
			yOffset = scope.Height / 2;

			NewBuffer(rayCount);
		}

		private void NewBuffer(int n) {
			ScopeBuffer buf = null;
			buffer = null;
			for (int i = 0; i < n; i++) {
				buf = new ScopeBuffer();
				buf.ray = new Point[scope.Width];
				for (int j = 0; j < buf.ray.Length; j++) {
					buf.ray[j].X = j;
				}
				// Each new node is prepended. With n of 2 the list holds two traces, each Width
				// points long, with X set to 0..Width-1 and Y left at 0.
				buf.next = buffer;
				buffer = buf;
			}
		}

		protected void RefreshSize() {
			scope.Width = width - 24;
			scope.Height = Height - 40;
		}
	}
}
