/*
 * Shows a FacebookPhotoPanel that fills the form, with the title and icon taken from resources.
 * The panel is released in Cleanup, which runs when a close is not cancelled and again on
 * disposal.
 */
using System.ComponentModel;
using System.Windows.Forms;

using RalleNo.Properties;

namespace RalleNo
{
	/// <summary>
	/// A form for uploading a photo to Facebook
	/// </summary>
	public class FacebookPhotoForm : HookForm
	{
		private IContainer components;
		public FacebookPhotoPanel Panel;

		/// <summary>
		/// Create a new upload photo form.
		/// </summary>
		public FacebookPhotoForm()
		{
			InitializeComponent();

			this.Text = Lang.Resources.PostToFacebook;
			Icon = Resources.SolidWorksIcon;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// A cancelled close leaves the form open, so the panel must stay alive.
			if (!e.Cancel)
			{
				Cleanup();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					try
					{
						components.Dispose();
					}
					catch
					{
					}
					// Clearing the field keeps a second Dispose(true) call from disposing the
					// container again.
					components = null;
				}

				Cleanup();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Both callers may reach this; setting Panel to null makes any later call do nothing.
		/// </summary>
		private void Cleanup()
		{
			if (Panel != null)
			{
				if (!Panel.IsDisposed)
				{
					// Errors from disposing the panel are swallowed so that closing or disposing
					// the form still completes.
					try
					{
						Panel.Dispose();
					}
					catch
					{
					}
				}
				Panel = null;
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// This method initializes the upload photos form.
		/// </summary>
		private void InitializeComponent()
		{
			Panel = new FacebookPhotoPanel();
			this.SuspendLayout();
			// 
			// Panel
			// 
			Panel.Dock = DockStyle.Fill;
			Panel.Location = new System.Drawing.Point(0, 0);
			Panel.Name = "Panel";
			Panel.Size = new System.Drawing.Size(509, 385);
			Panel.TabIndex = 0;
			// 
			// FacebookPhotoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			ClientSize = new System.Drawing.Size(509, 385);
			this.Controls.Add(Panel);
			this.Name = "FacebookPhotoForm";
			SizeGripStyle = SizeGripStyle.Show;
			this.Text = Lang.Resources.PostToFacebook;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
