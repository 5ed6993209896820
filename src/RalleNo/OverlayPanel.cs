using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RalleNo
{
	/// <summary>
	/// A user control with no drawing of its own; its paint handler only runs the base behaviour.
	/// </summary>
	public class OverlayPanel : System.Windows.Forms.UserControl
	{
        public Size BorderSize; 

		private System.ComponentModel.IContainer components = null;
        
        public OverlayPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only when disposing explicitly and when one
			// exists.
			if( disposing )
			{
				if (components != null) 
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
			this.SuspendLayout();
			// 
			// OverlayPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.Name = "OverlayPanel";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
