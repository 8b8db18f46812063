/*
 * Draws a panel as a rounded rectangle with a black outline. The overridden BackColor holds the
 * fill inside the outline. The base control's background colour, exposed as BackColorOutside, is
 * painted over the whole client area first, so it shows only at the cut-off corners. Resizing
 * triggers a repaint so the shape follows the new size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RegCompact.NET
{
	public class RoundPanel : System.Windows.Forms.Panel
	{
		private System.ComponentModel.Container components;
		private Color MyBackColor = System.Drawing.SystemColors.Info;

		public RoundPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			CreateControlsInstance();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// RoundPanel
			// 
			this.Resize += new System.EventHandler(this.RoundPanel_Resize);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.RoundPanel_Paint);
		}
		#endregion

		/// <summary>
		/// Kept apart from the base background, so setting it changes only the inner fill, and the
		/// setter repaints at once.
		/// </summary>
		public override System.Drawing.Color BackColor
		{
			get
			{
				return MyBackColor;
			}
			set
			{
				MyBackColor=value;
				this.Refresh();
			}
		}

		public System.Drawing.Color BackColorOutside
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		private void RoundPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// These are the last pixel coordinates, so the outline lies inside the bounds; for a
			// 100 by 50 panel the right edge is x=99 and the bottom is y=49.
			int x1 = this.Width - 1;
			int y1 = this.Height - 1;

			using (Brush myOutsideBrush = new SolidBrush(this.BackColorOutside))
				e.Graphics.FillRectangle(myOutsideBrush,0,0, this.Width, this.Height);
			
			GraphicsPath myPath = new GraphicsPath();

			//top
			myPath.AddLine(16, 0, x1 - 16, 0);
			// Each corner arc uses a 16 by 16 box, which gives an 8-pixel radius, and the path
			// joins each arc to the next straight edge.
			myPath.AddArc(x1 - 16, 0, 16, 16, -90f, 90f);

			//right
			myPath.AddLine(x1, 16, x1, y1 - 16);
			myPath.AddArc(x1 - 16, y1 - 16, 16, 16, 0f, 90f);

			// bottom
			myPath.AddLine(x1 - 16, y1, 16, y1);
			myPath.AddArc(0, y1 - 16, 16, 16, 90f, 90f);

			// left
			myPath.AddLine(0, y1 - 16, 0, 16);
			myPath.AddArc(0, 0, 16, 16, 180f, 90f);

			myPath.CloseFigure();

			Pen myPen = new Pen(Color.Black);
			myPen.LineJoin = LineJoin.Round;

			Brush myBrush = new SolidBrush(this.BackColor);
			

			e.Graphics.FillPath(myBrush, myPath);
			e.Graphics.DrawPath(myPen, myPath);

			myBrush.Dispose();
			myPen.Dispose();
			myPath.Dispose();
		}

		private void RoundPanel_Resize(object sender, System.EventArgs e)
		{
			this.Refresh();
		}
	}
}
