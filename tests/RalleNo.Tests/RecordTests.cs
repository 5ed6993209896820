using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RalleNo.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// The parts of an AVI file that tell whether it holds the frames written.
        /// </summary>
        class AviFile
        {
            public int TotalFrames, Width, Height, IndexEntries, MoviChunks;
            public byte[] Bytes;
            public int FirstFrame;

            public AviFile(string path)
            {
                Bytes = File.ReadAllBytes(path);
                Assert.Equal("RIFF", Tag(0));
                // The RIFF size counts everything after the 8 bytes of the tag and the size field.
                Assert.Equal(Bytes.Length - 8, Int(4));
                Assert.Equal("AVI ", Tag(8));
                // The + 8 skips avih's tag and size. In AVIMAINHEADER, the total frames are at
                // offset 16, the width at 32 and the height at 36.
                int avih = Find("avih") + 8;
                TotalFrames = Int(avih + 16);
                Width = Int(avih + 32);
                Height = Int(avih + 36);
                int idx1 = Find("idx1");
                // Each idx1 entry is 16 bytes, so the chunk size divided by 16 gives the number of
                // entries.
                IndexEntries = Int(idx1 + 4) / 16;
                // The + 4 skips the "movi" type to reach the first chunk. Each chunk is 8 header
                // bytes plus its data padded to an even length, so a 7-byte chunk advances by 16.
                // This assumes idx1 comes after movi.
                for (int pos = Find("movi") + 4; pos < idx1; pos += 8 + ((Int(pos + 4) + 1) & ~1))
                {
                    // Every chunk must be an uncompressed video frame of stream 0.
                    Assert.Equal("00db", Tag(pos));
                    if (MoviChunks++ == 0) FirstFrame = pos + 8;
                }
            }

            string Tag(int pos) { return Encoding.ASCII.GetString(Bytes, pos, 4); }
            int Int(int pos) { return BitConverter.ToInt32(Bytes, pos); }
            int Find(string tag)
            {
                // Returns the first match from the start of the file.
                for (int i = 0; i < Bytes.Length - 4; i++) if (Tag(i) == tag) return i;
                throw new Exception(tag + " missing");
            }

            /// <summary>
            /// A pixel of the first frame; rows are stored bottom-up.
            /// </summary>
            public Color Pixel(int x, int y)
            {
                // Rows of 24-bit pixels are padded to a multiple of 4 bytes. For example, a width
                // of 1366 gives 4098 bytes, padded to 4100.
                int stride = (Width * 3 + 3) & ~3;
                int pos = FirstFrame + (Height - 1 - y) * stride + x * 3;
                // Each pixel is stored as blue, green, red.
                return Color.FromArgb(Bytes[pos + 2], Bytes[pos + 1], Bytes[pos]);
            }
        }

        [Fact]
        public void RecordThenStopLeavesAnAviOfTheScreenAndOffersThePosts()
        {
            // The marker covers 200 to 400 on both axes, so pixel (300, 300) is red. The main form
            // starts at x 600 so it does not cover the marker.
            using (Form marker = new Form { BackColor = Color.Red, StartPosition = FormStartPosition.Manual, Location = new Point(200, 200), Size = new Size(200, 200), FormBorderStyle = FormBorderStyle.None })
            using (SocialForm form = new SocialForm { StartPosition = FormStartPosition.Manual, Location = new Point(600, 0) })
            {
                marker.Show();
                form.Show();
                // Waits a second so both windows are painted before recording starts.
                DateTime painted = DateTime.Now.AddSeconds(1);
                Ui.Pump(() => DateTime.Now > painted);
                Button record = Ui.Find<Button>(form, "RecordButton");
                record.PerformClick();
                Assert.Equal("Stop", record.Text);
                DateTime until = DateTime.Now.AddSeconds(2);
                Ui.Pump(() => DateTime.Now > until);
                record.PerformClick();
                // VideoFile is set only after stopping has finished the file, and the file is read
                // only then.
                Ui.Pump(() => form.VideoPanel.VideoFile != null);

                AviFile avi = new AviFile(form.VideoPanel.VideoFile);
                string shown = Ui.Find<Label>(form, "InfoLabel").Text;
                // The info label starts with the frame count followed by " (".
                Assert.StartsWith(avi.TotalFrames + " (", shown);
                Assert.True(avi.TotalFrames > 1);
                Assert.Equal(avi.TotalFrames, avi.IndexEntries);
                Assert.Equal(avi.TotalFrames, avi.MoviChunks);
                // Each frame is the size of the whole primary screen.
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, new Size(avi.Width, avi.Height));
                Assert.Equal(Color.Red.ToArgb(), avi.Pixel(300, 300).ToArgb());
                Assert.Equal("Record", record.Text);
                Assert.True(Ui.Find<Button>(form, "FacebookButton").Visible);
                Assert.Equal(YouTubeUtil.ShowYouTube, Ui.Find<Button>(form, "YouTubeButton").Visible);
                form.Close();
            }
        }

        [Fact]
        public void RecorderRefusesAStartWhileRecordingAndResumesIntoTheSameFileAfterStop()
        {
            using (ScreenRecorder recorder = new ScreenRecorder())
            {
                int closedFrames = -1;
                recorder.FileClosed += (s, info) => closedFrames = info.FrameCount;
                recorder.Start();
                string file = recorder.AviWriter.AviFile;
                // A second Start while recording throws, with InvalidRequest as its message.
                Exception refused = Assert.Throws<Exception>(() => recorder.Start());
                Assert.Equal(Lang.Resources.InvalidRequest, refused.Message);
                Ui.Pump(() => recorder.FrameCount > 0);
                recorder.Stop();
                Assert.Equal(ScreenRecorder.RecorderState.Stopped, recorder.State);
                int paused = recorder.FrameCount;
                // Stop only pauses: the next Start continues in the same file.
                recorder.Start();
                Assert.Equal(file, recorder.AviWriter.AviFile);
                Ui.Pump(() => recorder.FrameCount > paused);
                recorder.Close();
                Ui.Pump(() => closedFrames != -1);
                // The frame count reported on close must equal the header's count, which includes
                // the frames from both runs.
                Assert.Equal(closedFrames, new AviFile(file).TotalFrames);
                // Stop after Close throws.
                Assert.Throws<Exception>(() => recorder.Stop());
            }
        }

        [Fact]
        public void ANewFileAfterCloseCountsItsTimeFromZero()
        {
            using (ScreenRecorder recorder = new ScreenRecorder())
            {
                ScreenRecorder.RecordingInfo closed = null;
                recorder.FileClosed += (s, info) => closed = info;
                recorder.Start();
                DateTime until = DateTime.Now.AddSeconds(2);
                Ui.Pump(() => DateTime.Now > until && recorder.FrameCount > 0);
                recorder.Close();
                Ui.Pump(() => closed != null);
                Assert.True(closed.Time.TotalSeconds > 1);

                // Disposing and clearing AviWriter makes the next Start open a new file. That
                // file's time must start from zero, so it cannot exceed the stopwatch started just
                // before it, unlike the earlier run of over a second.
                recorder.AviWriter.Dispose();
                recorder.AviWriter = null;
                closed = null;
                System.Diagnostics.Stopwatch second = System.Diagnostics.Stopwatch.StartNew();
                recorder.Start();
                Ui.Pump(() => recorder.FrameCount > 0);
                recorder.Close();
                Ui.Pump(() => closed != null);
                Assert.True(closed.Time <= second.Elapsed);
                recorder.AviWriter.Dispose();
            }
        }

        [Fact]
        public void DisposeWhileRecordingFinishesTheFile()
        {
            ScreenRecorder recorder = new ScreenRecorder();
            recorder.Start();
            string file = recorder.AviWriter.AviFile;
            Ui.Pump(() => recorder.FrameCount > 1);
            // Disposing while recording must still write a file whose header and index agree.
            recorder.Dispose();
            AviFile avi = new AviFile(file);
            Assert.True(avi.TotalFrames > 0);
            Assert.Equal(avi.TotalFrames, avi.IndexEntries);
            // The writer is still reachable after the recorder is disposed and is disposed here.
            recorder.AviWriter.Dispose();
        }

        [Fact]
        public void AWriterErrorCarriesItsCode()
        {
            // The folder is a new GUID that does not exist, so opening the file fails with
            // AVIERR_FILEOPEN.
            using (Avi.AviWriter writer = new Avi.AviWriter { AviFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "x.avi") })
            {
                Avi.AviException error = Assert.Throws<Avi.AviException>(() => writer.OpenFile());
                Assert.Equal(Avi.AviLib.AviError.AVIERR_FILEOPEN, error.ErrorCode);
            }
        }
    }
}
