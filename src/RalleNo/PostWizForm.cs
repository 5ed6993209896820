using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalleNo.Properties;

namespace RalleNo
{
	/// <summary>
	/// A form holding one posting panel, filled by it; closing or disposing the form disposes the
	/// panel once.
	/// </summary>
	public class PostWizForm<TPanel> : HookForm where TPanel : PostWiz, new()
	{
		public TPanel Panel;

		public PostWizForm(string title)
		{
			Panel = new TPanel();
			this.SuspendLayout();
			Panel.Dock = DockStyle.Fill;
			Panel.Name = "Panel";
			Panel.TabIndex = 0;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			ClientSize = Panel.Size;
			this.Controls.Add(Panel);
			SizeGripStyle = SizeGripStyle.Show;
			this.Text = title;
			Icon = Resources.SolidWorksIcon;
			this.ResumeLayout(false);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (!e.Cancel)
			{
				Cleanup();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Cleanup();
			}
			base.Dispose(disposing);
		}

		private void Cleanup()
		{
			if (Panel != null)
			{
				if (!Panel.IsDisposed)
				{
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
	}

	/// <summary>
	/// A form for posting a video to Facebook.
	/// </summary>
	public class FacebookVideoForm : PostWizForm<FacebookVideoPanel>
	{
		public FacebookVideoForm() : base(Lang.Resources.PostToFacebook)
		{
		}
	}

	/// <summary>
	/// A form for posting a video to YouTube.
	/// </summary>
	public class YouTubeVideoForm : PostWizForm<YouTubeVideoPanel>
	{
		public YouTubeVideoForm() : base(Lang.Resources.PostToYoutube)
		{
		}
	}
}
