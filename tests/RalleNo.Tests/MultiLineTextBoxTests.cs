using System;
using System.Windows.Forms;
using Xunit;

namespace RalleNo.Tests
{
    public class MultiLineTextBoxTests
    {
        class Box : MultiLineTextBox
        {
            /// <summary>
            /// Feeds the key to ProcessCmdKey as a window message with the key in wParam, and
            /// returns whether the box handled it.
            /// </summary>
            public bool Key(int msg, Keys key)
            {
                Message m = Message.Create(Handle, msg, (IntPtr)key, IntPtr.Zero);
                return ProcessCmdKey(ref m, key);
            }
        }

        static void OnForm(Action<Box> test)
        {
            using (Form form = new Form())
            {
                Box box = new Box { Text = "line" };
                form.Controls.Add(box);
                form.Show();
                // Message.Create needs the box's handle, and DoEvents lets pending messages run
                // before the test starts.
                Ui.Pump(() => form.Visible && box.IsHandleCreated);
                Application.DoEvents();
                test(box);
                form.Close();
            }
        }

        [Fact]
        public void ReturnInsertsALineBreak()
        {
            OnForm(box =>
            {
                box.SelectionStart = 2;
                // 0x100 is WM_KEYDOWN. Return with the caret at 2 inserts CRLF there, so "line"
                // becomes "li\r\nne".
                Assert.True(box.Key(0x100, Keys.Return));
                Assert.Equal("li\r\nne", box.Text);
            });
        }

        /// <summary>
        /// 0x101 is WM_KEYUP. Neither that nor a key-down of another key is handled, and the text
        /// stays as it was.
        /// </summary>
        [Theory]
        [InlineData(0x100, Keys.A)]
        [InlineData(0x101, Keys.Return)]
        public void OtherKeysAreNotHandledThere(int msg, Keys key)
        {
            OnForm(box =>
            {
                Assert.False(box.Key(msg, key));
                Assert.Equal("line", box.Text);
            });
        }
    }
}
