/*
 * Shows a borderless, topmost window whose fuchsia background is made see-through by
 * TransparencyKey, drawing translucent yellow L-shaped marks at the corners of a target rectangle.
 * Display grows the target into a box, clips the box at the left and top screen edges to get the
 * window bounds, then shows the window there. OnPaint draws eight blocks in screen coordinates,
 * which DrawBlock clips and shifts into window coordinates. WndProc answers every hit test as
 * transparent, so clicks reach the windows beneath.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RalleNo
{
	/// <summary>
	/// Implements a click-through form that marks the corners of a specified area.
	/// </summary>
	public class OverlayForm : System.Windows.Forms.Form
	{
	    public Rectangle TargetRectangle; 
	    /// <summary>
	    /// Width is the length of each corner arm and Height its thickness; Height is also the gap
	    /// between target and box.
	    /// </summary>
	    public Size BorderSize = new Size(150, 20); 
	    public Padding FramePadding = new Padding(0); 

		public OverlayPanel Panel;
		private System.ComponentModel.IContainer components = null; 

		public OverlayForm()
		{
		    InitializeComponent();

		    BackColor = Color.Fuchsia;
		    TransparencyKey = Color.Fuchsia;
		    Opacity = 0.75d;
		}

        /// <summary>
        /// BoxRectangle is the unclipped box in screen coordinates; FrameRectangle is that box
        /// clipped at zero and serves as the window bounds.
        /// </summary>
        public Rectangle BoxRectangle = new Rectangle(); 
        public Rectangle FrameRectangle = new Rectangle();

        public void Display(Rectangle rect)
        {
            TargetRectangle = rect; 

            int borderSize = BorderSize.Height; 

            int frameLeft = rect.X - borderSize - FramePadding.Left; 
            int frameTop = rect.Y - borderSize - FramePadding.Top; 
            int frameWidth = rect.Width + borderSize * 2 + FramePadding.Horizontal; 
            int frameHeight = rect.Height + borderSize * 2 + FramePadding.Vertical;

            BoxRectangle = new Rectangle(frameLeft, frameTop, frameWidth, frameHeight); 

            // Example: target (10,50,200,100) with thickness 20 gives box (-10,30,240,140), which
            // is clipped here to frame (0,30,230,140).
            if (frameLeft < 0)
            {
                frameWidth -= -frameLeft; 
                frameLeft = 0; 
            } 

            if (frameTop < 0)
            {
                frameHeight -= -frameTop; 
                frameTop = 0; 
            }

            FrameRectangle = new Rectangle(frameLeft, frameTop, frameWidth, frameHeight); 

		    // OnLoad runs during the first Show, so the bounds are applied both there and after
		    // Show returns.
		    Show();
            Location = FrameRectangle.Location;
            Size = FrameRectangle.Size;

		    TopMost = true;
        }

	    protected override void OnLoad(EventArgs e)
	    {
	        base.OnLoad(e);
	        Location = FrameRectangle.Location;
	        Size = FrameRectangle.Size;

            TopMost = true;
        }

	    protected override void OnPaint(PaintEventArgs e)
	    {
	        base.OnPaint(e);

	        // A non-positive arm length disables all drawing.
	        if (BorderSize.Width <= 0)
	            return; 

	        var r = BoxRectangle;
	        var bs = BorderSize.Height;
	        var g = e.Graphics;
	        var b = new SolidBrush(Color.FromArgb(191, Color.Yellow));

	        // Each pair draws the horizontal and vertical arm of one corner: top-left,
	        // bottom-left, bottom-right, then top-right.
	        DrawBlock(r.X, r.Y, BorderSize.Width, bs, g, b);
            DrawBlock(r.X, r.Y, bs, BorderSize.Width, g, b);

            DrawBlock(r.X, r.Bottom - bs, BorderSize.Width, bs, g, b);
            DrawBlock(r.X, r.Bottom - BorderSize.Width, bs, BorderSize.Width, g, b);

            DrawBlock(r.Right - BorderSize.Width, r.Bottom - bs, BorderSize.Width, bs, g, b);
            DrawBlock(r.Right - bs, r.Bottom - BorderSize.Width, bs, BorderSize.Width, g, b);

            DrawBlock(r.Right - BorderSize.Width, r.Y, BorderSize.Width, bs, g, b);
            DrawBlock(r.Right - bs, r.Y, bs, BorderSize.Width, g, b);
            b.Dispose();
        }     
		
		const int WM_NCHITTEST = 0x84;
		const int HTTRANSPARENT = (-1);
		protected override void WndProc(ref Message m) 
		{
			if(m.Msg == WM_NCHITTEST) 
			{
			    m.Result = (IntPtr)HTTRANSPARENT;
			    return; 
			}
			base.WndProc(ref m);
		}

        /// <summary>
        /// Clips a screen-space block to the frame and fills it in client coordinates. Example:
        /// block (-10,30,150,20) becomes (0,30,140,20), and with frame origin (0,30) it is filled
        /// at (0,0,140,20).
        /// </summary>
        private void DrawBlock(int x, int y, int w, int h, Graphics g, Brush b)
        {
            var rBlock = new Rectangle(x, y, w, h);

            if (rBlock.X < 0)
            {
                rBlock.Width = Math.Max(rBlock.Width - -rBlock.X, 0); 
                rBlock.X = 0; 
            }
            if (rBlock.Y < 0)
            {
                rBlock.Height = Math.Max(rBlock.Height - -rBlock.Y, 0); 
                rBlock.Y = 0; 
            }

            var screenBlock = Rectangle.Intersect(rBlock, FrameRectangle); 

            // Intersect yields an empty rectangle when the block lies outside the frame, so
            // nothing is drawn.
            if (screenBlock.Width <= 0)
                return; 

            screenBlock.X -= FrameRectangle.X; 
            screenBlock.Y -= FrameRectangle.Y; 

	        g.FillRectangle(b, screenBlock); 
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OverlayForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide; 
			this.ResumeLayout(false);
		}
		#endregion
	} 
}
