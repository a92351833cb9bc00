/*
 * Checks the send window's attachment list (moving, renaming and removing files), the cover page
 * made from the template, the subject for each subject mode, and closing without a send. It also
 * checks the TIFF preview's paging, zoom, inversion, rotation and help. Each test works the
 * controls by name as a user would. Dialogs answers the message boxes they raise and records the
 * texts for the asserts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static Meldaria.Tests.TestEnvironment;

namespace Meldaria.Tests
{
    public class SendWindowTests
    {
        [Fact]
        public void TheAttachmentsAreMovedRenamedAndRemoved()
        {
            Init();
            string[] tiffs = CopyTiffs("page1.tif", "page2.tif");
            using (MainForm form = new MainForm(tiffs))
            {
                form.Show();
                ListBox list = Find<ListBox>(form, "attachmentListBox");
                list.SelectedIndex = 0;
                // The first item cannot move up. Moving it down swaps it with the next item, and
                // the selection follows, which disables down at the last index.
                Assert.False(Find<Button>(form, "upButton").Enabled);
                Click(form, "downButton");
                Assert.Equal(new[] { "page2", "page1" }, ListItems(form, "attachmentListBox"));
                Assert.Equal(1, list.SelectedIndex);
                Assert.False(Find<Button>(form, "downButton").Enabled);
                Click(form, "upButton");
                Assert.Equal(new[] { "page1", "page2" }, ListItems(form, "attachmentListBox"));
                Assert.Equal(0, list.SelectedIndex);

                // The rename dialog refuses an empty name and one that cannot be a file name.
                string[] refused = null;
                // warnings answers the message boxes, and the inner Dialogs handles the rename
                // window. Their texts are copied inside the handler, while the rename window is
                // still open.
                using (Dialogs warnings = new Dialogs(DialogResult.OK))
                using (new Dialogs(dialog => dialog is RenameFileForm, dialog =>
                {
                    // An empty name and one with '/' are each refused with a message and leave the
                    // window open; the third name is taken.
                    foreach (string name in new[] { "", "a/b", "請求書" })
                    {
                        Find<TextBox>(dialog, "nameTextBox").Text = name;
                        Click(dialog, "okButton");
                    }
                    refused = warnings.Texts.ToArray();
                }))
                {
                    Click(form, "renameButton");
                }
                Assert.Equal(new[] { "ファイル名を入力してください", "ファイル名に使用できない文字が含まれています" }, refused);
                Assert.Equal(new[] { "請求書", "page2" }, ListItems(form, "attachmentListBox"));
                // Renaming changes the file's name but keeps its .tif extension, which the list
                // does not show.
                Assert.Equal(new[] { "請求書.tif", "page2.tif" }, form.AttachmentController.GetAllFileName());

                using (new Dialogs(DialogResult.No))
                {
                    // Answering No keeps the file. Yes removes it from the list, deletes it from
                    // disk and selects the item that moved up to index 0.
                    Click(form, "removeButton");
                }
                Assert.Equal(2, ListItems(form, "attachmentListBox").Length);
                using (new Dialogs(DialogResult.Yes))
                {
                    Click(form, "removeButton");
                }
                Assert.Equal(new[] { "page2" }, ListItems(form, "attachmentListBox"));
                Assert.False(File.Exists(tiffs[0]));
                Assert.Equal(0, list.SelectedIndex);
            }
        }

        [Fact]
        public void TheCoverPageComesFirstFromTheTemplateAndStaysThere()
        {
            Init();
            Settings.TemplateFilePath = Path.Combine(Root, "template.txt");
            File.WriteAllText(Settings.TemplateFilePath, "送付状です", Encoding.GetEncoding("shift_jis"));
            using (new Dialogs(DialogResult.Yes))
            using (MainForm form = new MainForm(CopyTiffs("page1.tif")))
            {
                form.Show();
                Find<CheckBox>(form, "topPageCheckBox").Checked = true;
                Assert.Equal(new[] { "送付状", "page1" }, ListItems(form, "attachmentListBox"));
                // The cover text is the template's text with a line break put in front.
                Assert.Equal("\r\n送付状です", form.AttachmentController.ReadTopPage());
                AttachmentController attachments = form.AttachmentController;
                // The cover page is fixed at the top: it cannot be removed, renamed or moved down,
                // and nothing can move above it.
                Assert.False(attachments.IsItemRemovable(0) || attachments.IsItemRenamable(0) || attachments.IsItemDownMovable(0));
                Assert.False(attachments.IsItemUpMovable(1));

                Find<CheckBox>(form, "topPageCheckBox").Checked = false;
                Assert.Equal(new[] { "page1" }, ListItems(form, "attachmentListBox"));
            }
        }

        /// <summary>
        /// Counter subjects use English ordinals, with 11 to 13 taking th: 112 gives 112th, while
        /// 21, 22 and 3 take st, nd and rd. FileName uses the first file without its extension, and
        /// None gives an empty subject.
        /// </summary>
        [Theory]
        [InlineData(SubjectType.None, 5, "")]
        [InlineData(SubjectType.FileName, 5, "page2")]
        [InlineData(SubjectType.Counter, 21, "The 21st mail sent by TGDriver.")]
        [InlineData(SubjectType.Counter, 22, "The 22nd mail sent by TGDriver.")]
        [InlineData(SubjectType.Counter, 3, "The 3rd mail sent by TGDriver.")]
        [InlineData(SubjectType.Counter, 112, "The 112th mail sent by TGDriver.")]
        public void TheSubjectFollowsTheSubjectMode(SubjectType mode, int sendCount, string subject)
        {
            Init();
            Settings.SubjectMode = mode;
            Settings.SendCount = sendCount;
            using (MainForm form = new MainForm(CopyTiffs("page2.tif", "page1.tif")))
            {
                Assert.Equal(subject, form.Subject);
            }
        }

        [Fact]
        public void ClosingWithoutSendingAsksThenLogsTheCancelAndDeletesTheFiles()
        {
            Init();
            Settings.OutputProcessLog = OutputProcessLogType.True;
            Settings.ProcessLogFile = Path.Combine(Root, "cancel-process.log");
            string[] tiffs = CopyTiffs("page1.tif");
            MainForm form = new MainForm(tiffs);
            form.Show();

            // No keeps the window, the file and an empty log. Yes closes the window, deletes the
            // TIFF and logs one line with status 999 and the recipient built from an empty dial.
            using (Dialogs dialogs = new Dialogs(DialogResult.No))
            {
                form.Close();
                Assert.Equal(new[] { "送信せずに終了しますか？" }, dialogs.Texts);
            }
            Assert.True(form.Visible);
            Assert.True(File.Exists(tiffs[0]));
            Assert.False(File.Exists(Settings.ProcessLogFile));

            using (new Dialogs(DialogResult.Yes))
            {
                form.Close();
            }
            Assert.True(form.IsDisposed);
            Assert.False(File.Exists(tiffs[0]));
            string line = File.ReadAllLines(Settings.ProcessLogFile, Encoding.GetEncoding("Shift_JIS")).Single();
            Assert.Matches("^" + Settings.SendCount + ",\"[0-9/]+ [0-9:]+\",999,\"0\",\"9x@ifax-gateway.example\",0,\"page1.tif\"$", line);
        }

        [Fact]
        public void ThePreviewPagesZoomsFitsAndRotatesATwoPageTiff()
        {
            using (TiffViewer viewer = new TiffViewer(CopyTiffs("page2.tif")[0], "EVDEFEN Driver "))
            {
                ToolStrip tools = viewer.Controls.OfType<ToolStrip>().Single(strip => !(strip is StatusStrip));
                ToolStripItem status = viewer.Controls.OfType<StatusStrip>().Single().Items[0];
                Func<string, ToolStripItem> button = name => tools.Items[name];

                // page2.tif has two pages; previous is disabled on the first page and next on the
                // last.
                Assert.Equal(2, viewer.getPages());
                Assert.Equal("1/2 ページ   100% 表示", status.Text);
                Assert.False(button("toolStripButtonMovePrePage").Enabled);
                button("toolStripButtonMovePostPage").PerformClick();
                Assert.Equal("2/2 ページ   100% 表示", status.Text);
                Assert.False(button("toolStripButtonMovePostPage").Enabled);

                button("toolStripButtonZoomSize").PerformClick();
                // One zoom step goes from 100% to 120%.
                Assert.Equal("2/2 ページ   120% 表示", status.Text);

                // A redraw releases the bitmaps it replaces, an inverted copy too.
                PictureBox picture = Find<PictureBox>(viewer, "pictureBox1");
                Image shown = picture.Image;
                button("toolStripButtonReverse").PerformClick();
                Image inverted = picture.Image;
                button("toolStripButtonReverse").PerformClick();
                // Reading Width from a disposed Image throws ArgumentException, so these asserts
                // see whether both bitmaps were freed.
                Assert.Throws<ArgumentException>(() => shown.Width);
                Assert.Throws<ArgumentException>(() => inverted.Width);

                // 400x300 pixels at 204x98 dpi stand about twice as high as wide.
                int width = viewer.getWidth(), height = viewer.getHeight();
                // At 100% the 400-pixel width is kept. 300 rows at 98 dpi scaled to 204 dpi give
                // 300 × 204 / 98 ≈ 624, inside 600 to 630.
                Assert.Equal(400, width);
                Assert.InRange(height, 600, 630);
                button("toolStripButtonTurnRight").PerformClick();
                // Turning right swaps the shown width and height.
                Assert.Equal(new[] { height, width }, new[] { viewer.getWidth(), viewer.getHeight() });
                button("toolStripButtonAdjustHeight").PerformClick();
                Assert.False(button("toolStripButtonAdjustHeight").Enabled);
                Panel panel = viewer.Controls.OfType<Panel>().Single();
                // Fitting to height sets the zoom to the panel height over the page's height at
                // 100%, which after the turn is the old width of 400. The fit button is then
                // disabled.
                Assert.Equal("2/2 ページ   " + panel.Height * 100 / width + "% 表示", status.Text);

                using (Dialogs help = new Dialogs(DialogResult.OK))
                {
                    button("toolStripButtonHelp").PerformClick();
                    // Help shows a message that starts with the F1 key.
                    Assert.StartsWith("F1: ヘルプ", help.Texts.Single());
                }
            }
        }
    }
}
