namespace RalleNo.Lang {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc. These are the
    ///   English texts; LangResourceManager puts itself in resourceMan and falls back to them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RalleNo.Lang.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AWCreateFailed {
            get {
                return ResourceManager.GetString("AWCreateFailed", resourceCulture);
            }
        }
        
        internal static string AWGetFileFailed {
            get {
                return ResourceManager.GetString("AWGetFileFailed", resourceCulture);
            }
        }
        
        internal static string AWSetFileFailed {
            get {
                return ResourceManager.GetString("AWSetFileFailed", resourceCulture);
            }
        }
        
        internal static string Authenticate {
            get {
                return ResourceManager.GetString("Authenticate", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string ClickHereToStopRecording {
            get {
                return ResourceManager.GetString("ClickHereToStopRecording", resourceCulture);
            }
        }
        
        internal static string ClickToStopRecording {
            get {
                return ResourceManager.GetString("ClickToStopRecording", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string FacebookVideoInfoFailed {
            get {
                return ResourceManager.GetString("FacebookVideoInfoFailed", resourceCulture);
            }
        }
        
        internal static string FacebookVideoTimeout {
            get {
                return ResourceManager.GetString("FacebookVideoTimeout", resourceCulture);
            }
        }
        
        internal static string InvalidRequest {
            get {
                return ResourceManager.GetString("InvalidRequest", resourceCulture);
            }
        }
        
        internal static string Link {
            get {
                return ResourceManager.GetString("Link", resourceCulture);
            }
        }
        
        internal static string MissingPhotoId {
            get {
                return ResourceManager.GetString("MissingPhotoId", resourceCulture);
            }
        }
        
        internal static string MissingVideoId {
            get {
                return ResourceManager.GetString("MissingVideoId", resourceCulture);
            }
        }
        
        internal static string MySolidWorksPhoto {
            get {
                return ResourceManager.GetString("MySolidWorksPhoto", resourceCulture);
            }
        }
        
        internal static string MySolidWorksVideo {
            get {
                return ResourceManager.GetString("MySolidWorksVideo", resourceCulture);
            }
        }
        
        internal static string MyWall {
            get {
                return ResourceManager.GetString("MyWall", resourceCulture);
            }
        }
        
        internal static string OperationFailed {
            get {
                return ResourceManager.GetString("OperationFailed", resourceCulture);
            }
        }
        
        internal static string Photo {
            get {
                return ResourceManager.GetString("Photo", resourceCulture);
            }
        }
        
        internal static string Post {
            get {
                return ResourceManager.GetString("Post", resourceCulture);
            }
        }
        
        internal static string PostLocationRequired {
            get {
                return ResourceManager.GetString("PostLocationRequired", resourceCulture);
            }
        }
        
        internal static string PostTo {
            get {
                return ResourceManager.GetString("PostTo", resourceCulture);
            }
        }
        
        internal static string PostToFacebook {
            get {
                return ResourceManager.GetString("PostToFacebook", resourceCulture);
            }
        }
        
        internal static string PostToYoutube {
            get {
                return ResourceManager.GetString("PostToYoutube", resourceCulture);
            }
        }
        
        internal static string Posted {
            get {
                return ResourceManager.GetString("Posted", resourceCulture);
            }
        }
        
        internal static string Posting {
            get {
                return ResourceManager.GetString("Posting", resourceCulture);
            }
        }
        
        internal static string Record {
            get {
                return ResourceManager.GetString("Record", resourceCulture);
            }
        }
        
        internal static string RecorderFailed {
            get {
                return ResourceManager.GetString("RecorderFailed", resourceCulture);
            }
        }
        
        internal static string SnapshotError {
            get {
                return ResourceManager.GetString("SnapshotError", resourceCulture);
            }
        }
        
        internal static string SolidWorksRecorder {
            get {
                return ResourceManager.GetString("SolidWorksRecorder", resourceCulture);
            }
        }
        
        internal static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        internal static string TheSolidWorksPage {
            get {
                return ResourceManager.GetString("TheSolidWorksPage", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
