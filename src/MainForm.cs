/*
 * Hosts the send dialog, where the user picks a destination (dial procedure text or a destination
 * file), send conditions and an ordered list of attachments. Attachments come in from the
 * command-line arguments and later from WM_COPYDATA messages, and are handed to
 * AttachmentController, which is built with a reference to this form. The public list methods
 * (RefreshAllListView, AlternateListBoxItem, RemoveItem, RenameItem, InsertItem) edit the list box
 * directly. Each mode property setter stores the value and also updates the affected controls.
 * Sending goes through a fresh SmtpController, and FormClosing uses SendableMode to decide what to
 * log, whether to confirm, and whether to save files before the attachment files are removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace Meldaria
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Normal shows only the controls above the attachment list; Detail enlarges the client
        /// area to reveal the list, its buttons and the subject box.
        /// </summary>
        public enum ViewType
        {
            Normal,
            Detail,
        };

        /// <summary>
        /// Selects which destination input is active: the dial procedure text box or the
        /// destination file path box.
        /// </summary>
        public enum ProcedureType
        {
            Dial,
            File,
        };

        public enum SelectSendTimeType
        {
            Off,
            On,
        };

        /// <summary>
        /// Enable and Disable drive the send button; SendOK and SendNG record a send outcome, leave
        /// the button as it is, and are read by MainForm_FormClosing.
        /// </summary>
        public enum SendableType
        {
            Enable,
            Disable,
            SendOK,
            SendNG,
        };

        /// <summary>
        /// Only stored; the setter changes no control, and the checkbox handler keeps it in step
        /// with the top page attachment.
        /// </summary>
        public enum UseTopPageType
        {
            Use,
            NotUse,
        };

        private AttachmentController attachmentController;
        private SmtpController smtpController;

        private ViewType viewMode;
        private ProcedureType procedureMode;
        private SelectSendTimeType selectSendTimeMode;
        private SendableType sendableMode;
        private UseTopPageType useTopPage;
        /// <summary>
        /// The three sizes are captured in the constructor straight after InitializeComponent,
        /// before ViewMode first shrinks the form.
        /// </summary>
        private int normalWidth;
        private int normalHeight;
        private int detailHeight;

        public AttachmentController AttachmentController
        {
            get
            {
                return this.attachmentController;
            }
            set
            {
                this.attachmentController = value;
            }
        }

        public SmtpController SmtpController
        {
            get
            {
                return this.smtpController;
            }
            set
            {
                this.smtpController = value;
            }
        }

        public ViewType ViewMode
        {
            get
            {
                return this.viewMode;
            }
            // Besides resizing, the setter toggles TabStop on the detail controls so that Tab
            // cannot move focus onto controls clipped out of the Normal view. A value outside the
            // two cases only updates the field.
            set
            {
                this.viewMode = value;
                if (this.viewMode == ViewType.Normal)
                {
                    Logger.Debug("ViewMode=Normal");
                    this.detailButton.Text = "詳細 >>";
                    this.ClientSize = new Size(this.normalWidth, this.normalHeight);
                    this.attachmentListBox.TabStop = false;
                    this.upButton.TabStop = false;
                    this.downButton.TabStop = false;
                    this.removeButton.TabStop = false;
                    this.renameButton.TabStop = false;
                    this.viewButton.TabStop = false;
                    this.subjectTextBox.TabStop = false;
                }
                else if (this.viewMode == ViewType.Detail)
                {
                    Logger.Debug("ViewMode=Detail");
                    this.detailButton.Text = "詳細 <<";
                    this.ClientSize = new Size(this.normalWidth, this.detailHeight);
                    this.attachmentListBox.TabStop = true;
                    this.upButton.TabStop = true;
                    this.downButton.TabStop = true;
                    this.removeButton.TabStop = true;
                    this.renameButton.TabStop = true;
                    this.viewButton.TabStop = true;
                    this.subjectTextBox.TabStop = true;
                }
            }
        }

        public ProcedureType ProcedureMode
        {
            get
            {
                return this.procedureMode;
            }
            // Enables exactly one of the two input boxes and keeps the radio buttons in step, so
            // callers may set the mode from code as well as from the radios.
            set
            {
                this.procedureMode = value;
                if (this.procedureMode == ProcedureType.Dial)
                {
                    Logger.Debug("ProcedureMode=Dial");
                    this.procedureTextBox.Enabled = true;
                    this.destFilePathTextBox.Enabled = false;
                    // The Checked guard ends the re-entry: checking a radio raises its
                    // CheckedChanged, which sets this property again, and on that nested call the
                    // radio is already checked, so nothing further happens.
                    if (this.dialRadioButton.Checked == false)
                    {
                        this.dialRadioButton.Checked = true;
                    }
                }
                else if (this.procedureMode == ProcedureType.File)
                {
                    Logger.Debug("ProcedureType=File");
                    this.procedureTextBox.Enabled = false;
                    this.destFilePathTextBox.Enabled = true;
                    if (this.fileRadioButton.Checked == false)
                    {
                        this.fileRadioButton.Checked = true;
                    }
                }
            }

        }

        public SelectSendTimeType SelectSendTimeMode
        {
            get
            {
                return this.selectSendTimeMode;
            }
            // On enables the day and hour pickers and Off disables them; the picker values are
            // kept either way.
            set
            {
                this.selectSendTimeMode = value;
                if (this.selectSendTimeMode == SelectSendTimeType.On)
                {
                    Logger.Debug("SelectSendTimeMode=On");
                    this.dayNumericUpDown.Enabled = true;
                    this.hourNumericUpDown.Enabled = true;
                }
                else if (this.selectSendTimeMode == SelectSendTimeType.Off)
                {
                    Logger.Debug("SelectSendTimeMode=Off");
                    this.dayNumericUpDown.Enabled = false;
                    this.hourNumericUpDown.Enabled = false;
                }
            }
        }

        public SendableType SendableMode
        {
            get
            {
                return this.sendableMode;
            }
            // Only Enable and Disable touch the send button; assigning SendOK or SendNG leaves it
            // as the previous state set it.
            set
            {
                this.sendableMode = value;
                if (this.sendableMode == SendableType.Enable)
                {
                    Logger.Debug("SendableMode=Enable");
                    this.sendButton.Enabled = true;
                }
                else if (this.sendableMode == SendableType.Disable)
                {
                    Logger.Debug("SendableMode=Disable");
                    this.sendButton.Enabled = false;
                }
            }
        }

        public UseTopPageType UseTopPage
        {
            get
            {
                return this.useTopPage;
            }
            set
            {
                this.useTopPage = value;
            }
        }

        public string ProcedureText
        {
            get
            {
                return this.procedureTextBox.Text;
            }
        }

        public string DestFilePath
        {
            get
            {
                return this.destFilePathTextBox.Text;
            }
        }

        public string Subject
        {
            get
            {
                return this.subjectTextBox.Text;
            }
        }

        /// <summary>
        /// Day of the month only; month and year are not captured. The range is bounded by the
        /// picker's 1 to Maximum limits.
        /// </summary>
        public int SendTimeDay
        {
            get
            {
                return (int)this.dayNumericUpDown.Value;
            }
        }

        public int SendTimeHour
        {
            get
            {
                // Hour of day from 0 to 23, cast from the picker's decimal value.
                return (int)this.hourNumericUpDown.Value;
            }
        }

        /// <summary>
        /// The order of steps matters: sizes must be read before ViewMode shrinks the form, and the
        /// subject is set after the attachments are added because the FileName subject reads the
        /// first list box entry.
        /// </summary>
        public MainForm(String[] args)
        {
            Logger.Debug("called (argument=" + String.Join(" ", args) +")");
            // フォームコントロールの初期化
            InitializeComponent();

            // クライアント領域の初期値の保持
            this.normalWidth = this.ClientSize.Width;
            // The full designer height is the detail height, and the normal height stops at the
            // top of the attachment list. With the designer values 450x403 and the list at Y 227,
            // Normal is 450x227 and Detail is 450x403.
            this.detailHeight = this.ClientSize.Height;
            this.normalHeight = this.attachmentListBox.Location.Y;

            // フォームの表示をセット
            this.Text = Settings.MainTitle;
            this.ViewMode = ViewType.Normal;
            this.ProcedureMode = ProcedureType.Dial;
            this.SelectSendTimeMode = SelectSendTimeType.Off;
            this.UseTopPage = UseTopPageType.NotUse;

            // 送信時刻の初期化
            this.SetInitSendTime();

            // 添付データを取得
            this.AttachmentController = new AttachmentController(this);
            // Each command-line argument is passed as one attachment entry.
            this.AttachmentController.Add(args);

            // 件名を初期化
            this.SetSubjectText();

            // リストボックス操作ボタンの更新
            this.SetListBoxOperationButton();

            Logger.Debug("AutoScaleDimentions=" + this.AutoScaleDimensions);
        }

        protected override void WndProc(ref Message m)
        {
            // Another process can push more attachments through WM_COPYDATA. The payload is one
            // newline-separated string, and RemoveEmptyEntries drops blank lines, so
            // "a.pdf\nb.pdf\n" yields two entries. The send button is enabled unconditionally
            // afterwards. Every message, including this one, still goes to base.WndProc.
            if (m.Msg == MESSAGES.WM_COPYDATA)
            {
                Logger.Debug("receive WM_COPYDATA");
                COPYDATASTRUCT cds = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                String message = cds.lpData;
                Logger.Debug("message=" + message);
                this.AttachmentController.Add(message.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                this.SendableMode = MainForm.SendableType.Enable;
            }
            base.WndProc(ref m);
        }


        /// <summary>
        /// 送信時刻を現在時刻の2時間後に初期化
        /// </summary>
        private void SetInitSendTime()
        {
            // Both values come from the same DateTime so that day and hour stay consistent across
            // midnight. For example, 23:30 on the 31st gives 01:30 on the 1st, so day 1 and hour
            // 1.
            DateTime now = DateTime.Now;
            Logger.Debug(now.ToString());
            DateTime two_hours_later = now.AddHours(2);
            this.dayNumericUpDown.Value = two_hours_later.Day;
            this.hourNumericUpDown.Value = two_hours_later.Hour;
            Logger.Debug("SendTime day=" + this.dayNumericUpDown.Value + ", hour=" + this.hourNumericUpDown.Value);

            // 送信時刻設定の日付最大値を 4日後（5日以降になる場合は月末）までに設定
            DateTime four_days_later = now.AddDays(4);
            // If four days ahead falls on day 1 to 4, it is in the next month, so the maximum is
            // capped at the last day of the current month. That day is found by stepping back by
            // the day number: from Jan 30, four days later is Feb 3, minus 3 days is Jan 31, so
            // the maximum is 31. From Feb 28 in a non-leap year, Mar 4 minus 4 gives 28. Otherwise
            // the designer maximum of 31 stays.
            if (four_days_later.Day <= 4)
            {
                this.dayNumericUpDown.Maximum = four_days_later.AddDays(-(four_days_later.Day)).Day;
            }
            Logger.Debug("SendTime max day=" + this.dayNumericUpDown.Maximum);
        }

        /// <summary>
        /// 件名をセットする
        /// </summary>
        private void SetSubjectText()
        {
            this.subjectTextBox.Text = "";
            Logger.Debug("SubjectMode=" + Settings.SubjectMode);
			switch (Settings.SubjectMode)
			{
				case SubjectType.Counter:
					String suffix;
					// English ordinal suffix from the last one and two digits, with 11, 12 and 13
					// forced to "th". For example, 21 gives "21st", 112 gives "112th" (the last
					// digit is 2 but the last two are 12), and 103 gives "103rd".
					int suffixNum = Settings.SendCount % 10;
					int suffixNum2 = Settings.SendCount % 100;
					if (suffixNum == 1 && suffixNum2 != 11)
					{
						suffix = "st";
					}
					else if (suffixNum == 2 && suffixNum2 != 12)
					{
						suffix = "nd";
					}
					else if (suffixNum == 3 && suffixNum2 != 13)
					{
						suffix = "rd";
					}
					else
					{
						suffix = "th";
					}
					this.subjectTextBox.Text = string.Format("The {0}{1} mail sent by TGDriver.", Settings.SendCount, suffix);
					break;
				// Uses the display text of the first list entry, or an empty subject when the list
				// is empty.
				case SubjectType.FileName:
					if (this.attachmentListBox.Items.Count == 0)
					{
						this.subjectTextBox.Text = "";
					}
					else
					{
						this.subjectTextBox.Text = this.attachmentListBox.Items[0].ToString();
					}
					break;
				default:
					this.subjectTextBox.Text = "";
					break;

			}
        }

        /// <summary>
        /// リストボックスの表示を更新する
        /// </summary>
        public void RefreshAllListView()
        {
            Logger.Debug("refresh all ListViewItem ");

            // The index is saved before Clear, which drops the selection, and restored after
            // refilling; an index of -1 restores no selection.
            Int32 index = this.attachmentListBox.SelectedIndex;

            this.attachmentListBox.Items.Clear();
            this.attachmentListBox.Items.AddRange(this.AttachmentController.GetAllItems());
            this.attachmentListBox.SelectedIndex = index;

            // 添付データが0件の場合は送信ボタンを無効にする
            this.SendableMode = this.attachmentListBox.Items.Count > 0 ? SendableType.Enable : SendableType.Disable;
        }

        /// <summary>
        /// 指定された２つのリストボックスアイテムを入れ替える
        /// </summary>
        /// <param name="index1">リストボックスインデックス</param>
        /// <param name="index2">リストボックスインデックス</param>
        public void AlternateListBoxItem(int index1, int index2)
        {
            // The item from index1 is written to index2 and selected before index1 is overwritten,
            // so the selection ends on the moved item. For example, with [A,B,C], index1 2 and
            // index2 1, the list becomes [A,C,B] with C selected. Selecting raises
            // SelectedIndexChanged, which refreshes the move buttons.
            Logger.Debug("alternate index=" + index1 + " and index=" + index2);

            // 画面操作によるコントロールイベント抑止
            this.SetAllTabStop(this, false);

            // 入れ替え対象のリストボックスアイテム（ItemはObjectクラス）
            object fromItem = this.attachmentListBox.Items[index1];
            object toItem = this.attachmentListBox.Items[index2];

            // リストボックスアイテムの入れ替え
            this.attachmentListBox.Items[index2] = fromItem;
            this.attachmentListBox.SelectedIndex = index2;
            this.attachmentListBox.Items[index1] = toItem;

            // 画面操作によるコントロールイベント再開
            this.SetAllTabStop(this, true);
        }

        /// <summary>
        /// 指定された行のリストボックスアイテムを削除する
        /// </summary>
        /// <param name="index">リストボックスインデックス</param>
        public void RemoveItem(int index)
        {
            // The new selection is chosen from the current SelectedIndex while `index` is the
            // entry removed; callers pass the selected index. For example, with 3 entries and the
            // last (2) selected, removing leaves entry 1 selected. With entry 1 selected, removing
            // lets the following entry slide up into 1 and stay selected. A single entry is simply
            // removed, leaving the list empty.
            Logger.Debug("remove (index=" + index + ", Items.Coout=" + this.attachmentListBox.Items.Count + ")");

            // 画面操作によるコントロールイベント抑止
            this.SetAllTabStop(this, false);

            // アイテムを削除する
            if (this.attachmentListBox.Items.Count == 1)
            {
                this.attachmentListBox.Items.RemoveAt(index);
            }
            else if (this.attachmentListBox.SelectedIndex == this.attachmentListBox.Items.Count - 1)
            {
                // 最後の行が選択されている場合
                this.attachmentListBox.Items.RemoveAt(index);
				this.attachmentListBox.SelectedIndex = index - 1;
            }
            else if (this.attachmentListBox.SelectedIndex >= 0)
            {
                // 2番目以降が選択されている場合
                this.attachmentListBox.Items.RemoveAt(index);
                this.attachmentListBox.SelectedIndex = index;
            }
            else
            {
                // 選択されていない場合
                this.attachmentListBox.Items.RemoveAt(index);
            }

            // 画面操作によるコントロールイベント再開
            this.SetAllTabStop(this, true);
            this.attachmentListBox.Focus();	// 見た目は残っているのに全てのタブインデックスがTrue?になってしまっているので正す

            // 添付データが0件の場合は送信ボタンを無効にする
            this.SendableMode = this.attachmentListBox.Items.Count > 0 ? SendableType.Enable : SendableType.Disable;
        }

        /// <summary>
        /// 指定された行のリストボックスアイテムを変更する
        /// </summary>
        /// <param name="index">リストボックスインデックス</param>
        public void RenameItem(int index, String name)
        {
            Logger.Debug("rename (index=" + index + ", name=" + name + ")");
            // Replaces the displayed entry in place; the selection index is not changed here.
            this.attachmentListBox.Items[index] = name;
        }

        /// <summary>
        /// 指定された行のリストボックスアイテムを挿入する
        /// </summary>
        /// <param name="index">リストボックスインデックス</param>
        public void InsertItem(int index, object item)
        {
            Logger.Debug("insert (index=" + index + ", item=" + item + ")");
            // Inserts at the given position; entries at and after it shift down by one.
            this.attachmentListBox.Items.Insert(index, item);
        }

        /// <summary>
        /// リストボックス操作ボタンの状態
        /// リストボックスに何も選択されていない場合はボタンを非活性にする
        /// リストボックスが選択されている場合は選択状態に合わせてボタンの活性非活性を切り替える
        /// </summary>
        private void SetListBoxOperationButton()
        {
            // リストボックスの選択状態を取得
            int index = attachmentListBox.SelectedIndex;
            // With a selection, each button asks the controller whether its action applies to that
            // entry; with none, every list button is disabled. The user can only click these
            // buttons while an entry is selected, so their handlers receive a non-negative index
            // from that path.
            Logger.Debug("item is selected (index=" + index + ")");

            // 選択状態によりボタンの状態を切り替える
            if (index >= 0)
            {
                this.upButton.Enabled = this.attachmentController.IsItemUpMovable(index);
                this.downButton.Enabled = this.attachmentController.IsItemDownMovable(index);
                this.removeButton.Enabled = this.attachmentController.IsItemRemovable(index);
                this.renameButton.Enabled = this.attachmentController.IsItemRenamable(index);
                this.viewButton.Enabled = this.attachmentController.IsItemViewable(index);
            }
            else
            {
                this.upButton.Enabled = false;
                this.downButton.Enabled = false;
                this.removeButton.Enabled = false;
                this.renameButton.Enabled = false;
                this.viewButton.Enabled = false;
            }
        }

        /// <summary>
        /// 引数のフォーム上にあるコントロールの TabStop プロパティを有効/無効にする
        /// </summary>
        /// <param name="control">TabStop プロパティを有効/無効にするフォーム</param>
        /// <param name="b">有効:True,無効:False</param>
        private void SetAllTabStop(Control control, Boolean b)
        {
            // Depth-first over the whole control tree, so children of the group boxes are reached
            // as well as the group boxes themselves.
            foreach (Control ctl in control.Controls)
            {
                this.SetAllTabStop(ctl, b);
                ctl.TabStop = b;
            }
        }

        /// <summary>
        /// ダイヤル手順、宛先名称をテキストボックスに設定する
        /// </summary>
        /// <param name="dial">ダイヤル手順</param>
        /// <param name="name">宛先名称</param>
        public void SetDial(String dial, String name)
        {
            this.procedureTextBox.Text = dial;
            this.destNameTextBox.Text = name;
        }

        ////////////////////////// //////////////////////////
        #region event methods
        ////////////////////////// //////////////////////////

        private void settingButton_Click(object sender, EventArgs e)
        {
            // Opens the settings dialog modally with no owner form passed.
            SettingForm sf = new SettingForm();
            sf.ShowDialog();
        }

        private void detailButton_Click(object sender, EventArgs e)
        {
            this.ViewMode = this.ViewMode == ViewType.Normal ? ViewType.Detail : ViewType.Normal;
        }

        /// <summary>
        /// Unchecking the other radio also raises CheckedChanged, so each handler acts only when
        /// its own button becomes checked.
        /// </summary>
        private void dialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.dialRadioButton.Checked == true)
            {
                this.ProcedureMode = ProcedureType.Dial;
            }
        }

        private void fileRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.fileRadioButton.Checked == true)
            {
                this.ProcedureMode = ProcedureType.File;
            }
        }

        private void selectSendTimeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.SelectSendTimeMode = this.selectSendTimeCheckBox.Checked == true ? SelectSendTimeType.On : SelectSendTimeType.Off;
        }

        private void attachmentListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Logger.Debug("Items.Count=" + this.attachmentListBox.Items.Count + ", SelectedIndex=" + this.attachmentListBox.SelectedIndex);
            this.SetListBoxOperationButton();
        }

        /// <summary>
        /// PreSend decides whether sending goes ahead at all. The progress form is shown modeless
        /// while Send runs on this thread. On success SendOK is set before Close, because
        /// MainForm_FormClosing branches on it to log the success and save files. On an exception
        /// the error is shown and logged, and SendNG is set so that closing later asks for
        /// confirmation.
        /// </summary>
        private void sendButton_Click(object sender, EventArgs e)
        {
            SmtpController sc = new SmtpController(this, attachmentController);
            if (sc.PreSend())
            {
                SendingForm form = new SendingForm(this);
                form.Show(this);
                try
                {
                    sc.Send();
                    form.Close();
                    this.SendableMode = SendableType.SendOK;
                    this.Close();
                }
                catch (Exception ex)
                {
                    MessageForm.ShowDialog(this, ex.Message, "TG Driver ", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logger.Process(Settings.SendCount, ExecResult.Error, ex.Message, SmtpController.GetSendTo(this), Settings.UseEncrypt == UseEncryptType.True ? 1 : 0, attachmentController.GetAllFileName());
                    form.Close();
                    this.SendableMode = SendableType.SendNG;
                }
            }
        }

        private void upButton_Click(object sender, EventArgs e)
        {
            this.attachmentController.UpItem(this.attachmentListBox.SelectedIndex);
        }

        private void downButton_Click(object sender, EventArgs e)
        {
            this.attachmentController.DownItem(this.attachmentListBox.SelectedIndex);
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // The confirmation text embeds the selected entry's display text; only a Yes answer
            // removes it through the controller.
            DialogResult dr = MessageForm.ShowDialog(this,
                this.attachmentListBox.Items[this.attachmentListBox.SelectedIndex] + "\n\nを削除します。\n\nよろしいですか？",
                "TG Driver ",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation);
            if (dr == DialogResult.Yes)
            {
                this.attachmentController.RemoveItem(this.attachmentListBox.SelectedIndex);
            }
        }

        private void renameButton_Click(object sender, EventArgs e)
        {
            // Modal rename dialog owned by this form, working on the selected entry through the
            // controller.
            RenameFileForm renameFileForm = new RenameFileForm(this.attachmentController, this.attachmentListBox.SelectedIndex);
            renameFileForm.ShowDialog(this);
        }

        private void viewButton_Click(object sender, EventArgs e)
        {
            this.attachmentController.ViewItem(this.attachmentListBox.SelectedIndex);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closing goes through MainForm_FormClosing, which may ask for confirmation and
            // cancel. The Escape key also reaches this button because it is the form's
            // CancelButton.
            this.Close();
        }

        private void topPageCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox adds or removes the top page attachment through the controller, then
            // recomputes send availability from the list box count.
            if (topPageCheckBox.Checked == true)
            {
                this.attachmentController.AddTopPage();
                this.UseTopPage = UseTopPageType.Use;
            }
            else
            {
                this.attachmentController.RemoveTopPage();
                this.UseTopPage = UseTopPageType.NotUse;
            }

            // 添付データが0件の場合は送信ボタンを無効にする
            this.SendableMode = this.attachmentListBox.Items.Count > 0 ? SendableType.Enable : SendableType.Disable;
        }

        private void selectDestFileButton_Click(object sender, EventArgs e)
        {
            // The mode switches to File before the dialog opens, so it stays File even if the user
            // cancels.
            this.ProcedureMode = ProcedureType.File;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*";
            // The configured directory is applied only when one is set; otherwise the dialog's
            // default location is used.
            if (string.IsNullOrEmpty(Settings.DestFileDirectory) == false)
            {
                fileDialog.InitialDirectory = Settings.DestFileDirectory;
            }
            DialogResult r = fileDialog.ShowDialog(this);
            if (r == DialogResult.OK)
            {
                this.destFilePathTextBox.Text = fileDialog.FileName;
            }
        }

        private void selectDestButton_Click(object sender, EventArgs e)
        {
            // Switches to Dial mode first, then opens the reference dialog with this form, whose
            // public SetDial can fill the procedure and name boxes.
            this.ProcedureMode = ProcedureType.Dial;
            Form form = new DialReferenceForm(this);
            form.ShowDialog();
        }

        /// <summary>
        /// SendOK logs the success and the send record and saves files. Enable and SendNG ask
        /// whether to quit unsent, and a No cancels the close, while a Yes logs a cancelled run.
        /// Disable closes with no prompt and no log. Attachment files are removed whenever the
        /// close is not cancelled, whichever path was taken.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Debug("called");
            if (this.SendableMode != SendableType.SendOK)
            {
                if (this.SendableMode == SendableType.Enable
                    || this.SendableMode == SendableType.SendNG)
                {
                    DialogResult result = MessageForm.ShowDialog(this,
                        "送信せずに終了しますか？",
                        "TG Driver ",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation);
                    if (result == DialogResult.No)
                    {
                        Logger.Debug("event cancel");
                        e.Cancel = true;
                    }
                    else
                    {
                        Logger.Debug("event not cancel");
                        Logger.Process(Settings.SendCount, ExecResult.Cancel, "0"
                            , SmtpController.GetSendTo(this)
                            , Settings.UseEncrypt == UseEncryptType.True ? 1 : 0
                            , attachmentController.GetAllFileName());
                    }
                }
            }
            else if (this.SendableMode == SendableType.SendOK)
            {
                Logger.Process(Settings.SendCount, ExecResult.OK, "0"
                    , SmtpController.GetSendTo(this)
                    , Settings.UseEncrypt == UseEncryptType.True ? 1 : 0
                    , attachmentController.GetAllFileName());
                Logger.Send(Settings.SendCount
                    , SmtpController.GetSendTo(this)
                    , Settings.UseEncrypt == UseEncryptType.True ? 1 : 0
                    , attachmentController.GetAllFileName());
                this.attachmentController.SaveFiles();
            }
            if (e.Cancel != true)
            {
                this.attachmentController.RemoveAllFiles();
            }
        }

        private void attachmentListBox_DoubleClick(object sender, EventArgs e)
        {
            // ダブルクリックした時のマウスのから カーソルの位置を取得する
            Point posMousePoint =
                attachmentListBox.PointToClient(System.Windows.Forms.Control.MousePosition);

            // 現在のポインタの下のアイテムのインデックスを取得する
            int number = this.attachmentListBox.IndexFromPoint(posMousePoint);
            // IndexFromPoint returns -1 when the double-click lands below the last entry, and in
            // that case nothing opens.
            Logger.Debug("IndexFromPoint=" + number);
            if (number >= 0)
            {
                RenameFileForm renameFileForm
                    = new RenameFileForm(this.attachmentController, this.attachmentListBox.IndexFromPoint(posMousePoint));
                renameFileForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Editing the dial text clears the destination name. SetDial writes the procedure text
        /// before the name, so this clearing runs before the new name is set and does not wipe it.
        /// </summary>
        private void procedureTextBox_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.destNameTextBox.Text) == false)
            {
                this.destNameTextBox.Text = "";
            }
        }

        #endregion

	}
}
