namespace RalleNo.Lang.cs_CZ {
    /// <summary>
    ///   Třída zdroje prostředků pro hledání lokalizovaných řetězců atd.
    /// </summary>
    // Tato třída byla automaticky vygenerována programem StronglyTypedResourceBuilder
    // class pomocí nástroje jako ResGen nebo Visual Studio.
    // Chcete-li přidat nebo odebrat člena, upravte soubor .ResX a pak program ResGen
    // spusťte znovu s parametrem /str nebo znovu sestavte vaše VS projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class cs_CZ {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal cs_CZ() {
        }
        
        /// <summary>
        ///   Vrací nalezenou mezipaměť již prostředků ResourceManager těchto.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RalleNo.Lang.cs_CZ.cs_CZ", typeof(cs_CZ).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Přepisuje vlastnost CurrentUICulture aktuálního vlákna pro všechna
        ///   hledání prostředků pomocí této třídy silného typu.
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
        
        internal static string AllFiles {
            get {
                return ResourceManager.GetString("AllFiles", resourceCulture);
            }
        }
        
        internal static string Authenticate {
            get {
                return ResourceManager.GetString("Authenticate", resourceCulture);
            }
        }
        
        internal static string AWCreateFailed {
            get {
                return ResourceManager.GetString("AWCreateFailed", resourceCulture);
            }
        }
        
        internal static string AWDeleteFailed {
            get {
                return ResourceManager.GetString("AWDeleteFailed", resourceCulture);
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
        
        internal static string Bitmap {
            get {
                return ResourceManager.GetString("Bitmap", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Cancelled {
            get {
                return ResourceManager.GetString("Cancelled", resourceCulture);
            }
        }
        
        internal static string Capture {
            get {
                return ResourceManager.GetString("Capture", resourceCulture);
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
        
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        internal static string Comments {
            get {
                return ResourceManager.GetString("Comments", resourceCulture);
            }
        }
        
        internal static string Crop {
            get {
                return ResourceManager.GetString("Crop", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string Desktop {
            get {
                return ResourceManager.GetString("Desktop", resourceCulture);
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
        
        internal static string ErrorPrefix {
            get {
                return ResourceManager.GetString("ErrorPrefix", resourceCulture);
            }
        }
        
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        internal static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        internal static string Film {
            get {
                return ResourceManager.GetString("Film", resourceCulture);
            }
        }
        
        internal static string FindUsOn {
            get {
                return ResourceManager.GetString("FindUsOn", resourceCulture);
            }
        }
        
        internal static string FlipHorizontally {
            get {
                return ResourceManager.GetString("FlipHorizontally", resourceCulture);
            }
        }
        
        internal static string FlipVertically {
            get {
                return ResourceManager.GetString("FlipVertically", resourceCulture);
            }
        }
        
        internal static string Hello {
            get {
                return ResourceManager.GetString("Hello", resourceCulture);
            }
        }
        
        internal static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
        internal static string ImageFiles {
            get {
                return ResourceManager.GetString("ImageFiles", resourceCulture);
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
        
        internal static string LoadingEtc {
            get {
                return ResourceManager.GetString("LoadingEtc", resourceCulture);
            }
        }
        
        internal static string LoadingVideo {
            get {
                return ResourceManager.GetString("LoadingVideo", resourceCulture);
            }
        }
        
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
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
        
        internal static string Movie {
            get {
                return ResourceManager.GetString("Movie", resourceCulture);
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
        
        internal static string NoModel {
            get {
                return ResourceManager.GetString("NoModel", resourceCulture);
            }
        }
        
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        internal static string NoVideo {
            get {
                return ResourceManager.GetString("NoVideo", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string OpenEtc {
            get {
                return ResourceManager.GetString("OpenEtc", resourceCulture);
            }
        }
        
        internal static string OpenFile {
            get {
                return ResourceManager.GetString("OpenFile", resourceCulture);
            }
        }
        
        internal static string OpenWith {
            get {
                return ResourceManager.GetString("OpenWith", resourceCulture);
            }
        }
        
        internal static string OperationFailed {
            get {
                return ResourceManager.GetString("OperationFailed", resourceCulture);
            }
        }
        
        internal static string Paint {
            get {
                return ResourceManager.GetString("Paint", resourceCulture);
            }
        }
        
        internal static string Photo {
            get {
                return ResourceManager.GetString("Photo", resourceCulture);
            }
        }
        
        internal static string PhotoHelp {
            get {
                return ResourceManager.GetString("PhotoHelp", resourceCulture);
            }
        }
        
        internal static string Picture {
            get {
                return ResourceManager.GetString("Picture", resourceCulture);
            }
        }
        
        internal static string Post {
            get {
                return ResourceManager.GetString("Post", resourceCulture);
            }
        }
        
        internal static string Posted {
            get {
                return ResourceManager.GetString("Posted", resourceCulture);
            }
        }
        
        internal static string PostFailed {
            get {
                return ResourceManager.GetString("PostFailed", resourceCulture);
            }
        }
        
        internal static string PostingEtc {
            get {
                return ResourceManager.GetString("PostingEtc", resourceCulture);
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
        
        internal static string PostToFacebookEtc {
            get {
                return ResourceManager.GetString("PostToFacebookEtc", resourceCulture);
            }
        }
        
        internal static string PostToLinkedIn {
            get {
                return ResourceManager.GetString("PostToLinkedIn", resourceCulture);
            }
        }
        
        internal static string PostToLinkedInEtc {
            get {
                return ResourceManager.GetString("PostToLinkedInEtc", resourceCulture);
            }
        }
        
        internal static string PostToTwitter {
            get {
                return ResourceManager.GetString("PostToTwitter", resourceCulture);
            }
        }
        
        internal static string PostToTwitterEtc {
            get {
                return ResourceManager.GetString("PostToTwitterEtc", resourceCulture);
            }
        }
        
        internal static string PostToYoutube {
            get {
                return ResourceManager.GetString("PostToYoutube", resourceCulture);
            }
        }
        
        internal static string PostToYouTubeEtc {
            get {
                return ResourceManager.GetString("PostToYouTubeEtc", resourceCulture);
            }
        }
        
        internal static string ProcessingEtc {
            get {
                return ResourceManager.GetString("ProcessingEtc", resourceCulture);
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
        
        internal static string RequestError {
            get {
                return ResourceManager.GetString("RequestError", resourceCulture);
            }
        }
        
        internal static string Rotate {
            get {
                return ResourceManager.GetString("Rotate", resourceCulture);
            }
        }
        
        internal static string Rotate180 {
            get {
                return ResourceManager.GetString("Rotate180", resourceCulture);
            }
        }
        
        internal static string RotateLeft90 {
            get {
                return ResourceManager.GetString("RotateLeft90", resourceCulture);
            }
        }
        
        internal static string RotateRight90 {
            get {
                return ResourceManager.GetString("RotateRight90", resourceCulture);
            }
        }
        
        internal static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        internal static string SaveAsEtc {
            get {
                return ResourceManager.GetString("SaveAsEtc", resourceCulture);
            }
        }
        
        internal static string Share {
            get {
                return ResourceManager.GetString("Share", resourceCulture);
            }
        }
        
        internal static string SnapshotError {
            get {
                return ResourceManager.GetString("SnapshotError", resourceCulture);
            }
        }
        
        internal static string SolidWorks {
            get {
                return ResourceManager.GetString("SolidWorks", resourceCulture);
            }
        }
        
        internal static string SolidWorksModel {
            get {
                return ResourceManager.GetString("SolidWorksModel", resourceCulture);
            }
        }
        
        internal static string SolidWorksRecorder {
            get {
                return ResourceManager.GetString("SolidWorksRecorder", resourceCulture);
            }
        }
        
        internal static string SolidWorksSocial {
            get {
                return ResourceManager.GetString("SolidWorksSocial", resourceCulture);
            }
        }
        
        internal static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        internal static string StayUpdated {
            get {
                return ResourceManager.GetString("StayUpdated", resourceCulture);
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
        
        internal static string UploadFailed {
            get {
                return ResourceManager.GetString("UploadFailed", resourceCulture);
            }
        }
        
        internal static string Video {
            get {
                return ResourceManager.GetString("Video", resourceCulture);
            }
        }
        
        internal static string VideoHelp {
            get {
                return ResourceManager.GetString("VideoHelp", resourceCulture);
            }
        }
        
        internal static string ViewerContainsNoImage {
            get {
                return ResourceManager.GetString("ViewerContainsNoImage", resourceCulture);
            }
        }
        
        internal static string Visibility {
            get {
                return ResourceManager.GetString("Visibility", resourceCulture);
            }
        }
        
        internal static string WhatsNew {
            get {
                return ResourceManager.GetString("WhatsNew", resourceCulture);
            }
        }
        
        internal static string WindowsMediaCenter {
            get {
                return ResourceManager.GetString("WindowsMediaCenter", resourceCulture);
            }
        }
    }
}
