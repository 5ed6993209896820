namespace RalleNo
{
    using AutomaticProxy;
    using RalleNo.Lang;

    /// <summary>
    /// The program's shared state: its settings and the proxy every web request goes through.
    /// Creating it sets up the UI language once.
    /// </summary>
    public class SocialContext
    {
        private static SocialContext instance;

        public AppConfig Config = new AppConfig();
        public AutoProxy UserProxy = new AutoProxy();

        private SocialContext()
        {
            LangResourceManager.Instance.Initialize();
        }

        public static SocialContext Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SocialContext();
                }
                return instance;
            }
        }
    }
}
