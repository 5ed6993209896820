namespace RalleNo
{
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swpublished;

    /// <summary>
    /// The add-in the CAD program loads: connecting opens the main window, disconnecting closes
    /// it.
    /// </summary>
    [SwAddinInfo(Title = "Screen Recorder", Description = "Records the screen and posts videos and snapshots.", LoadAtStartup = true)]
    public class SwAddin : ISwAddin
    {
        public SldWorks SwApp;
        public SocialForm Form;

        public bool ConnectToSW(object ThisSW, int Cookie)
        {
            SwApp = ThisSW as SldWorks;
            Form = new SocialForm();
            Form.Show();
            return true;
        }

        public bool DisconnectFromSW()
        {
            if (Form != null)
            {
                Form.Close();
                Form.Dispose();
                Form = null;
            }
            SwApp = null;
            return true;
        }
    }
}
