/*
 * Post content carrying a temporary file and its name; explicit disposal releases the file,
 * ignoring failures, then clears it.
 */
namespace RalleNo {
  public class PhotoContent : PostContent {
    public TempFile File;
    public string FileName;

    protected override void Dispose(bool disposing) {
      if (disposing && File != null) {
        try {
          File.Dispose();
        } catch {
        }
        File = null;
      }
      base.Dispose(disposing);
    }
  }
}
