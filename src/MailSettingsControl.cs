/*
 * A settings panel that loads mail options from the static Settings class into its controls when
 * constructed and copies them back only when a caller invokes WriteSettings. Browse buttons fill
 * the path boxes through folder or file dialogs, and delete buttons blank them. Toggling the
 * encryption checkbox goes through the UseEncrypt property, which enables or disables the three
 * certificate controls and records the state that VerifySettings checks. A caller is expected to
 * call VerifySettings before WriteSettings, since only the former reports a missing certificate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// メール設定のためのユーザーコントロールです。
    /// </summary>
    public class MailSettingsControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox subjectComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox destFileDirectoryTextBox;
        private System.Windows.Forms.Button destFileDirectorySetButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button destFileDirectoryResetButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox topPageFilePathTextBox;
        private System.Windows.Forms.Button topPageSetButton;
        private System.Windows.Forms.Button topPageResetButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox useEncryptCheckBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button cerFileResetButton;
        private System.Windows.Forms.Button cerFileSetButton;
        private System.Windows.Forms.TextBox cerFilePathTextBox;
        /// <summary>
        /// Backing field for UseEncrypt; it is assigned only through the checkbox's CheckedChanged
        /// handler, so until that event fires it keeps the enum's default value.
        /// </summary>
        private UseEncryptType useEncrypt;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region デザイナによって生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。 
        /// このメソッドの内容はコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.subjectComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.destFileDirectoryTextBox = new System.Windows.Forms.TextBox();
            this.destFileDirectorySetButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.destFileDirectoryResetButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.topPageFilePathTextBox = new System.Windows.Forms.TextBox();
            this.topPageSetButton = new System.Windows.Forms.Button();
            this.topPageResetButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.useEncryptCheckBox = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cerFileResetButton = new System.Windows.Forms.Button();
            this.cerFileSetButton = new System.Windows.Forms.Button();
            this.cerFilePathTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "件名の設定";
            // 
            // subjectComboBox
            // 
            this.subjectComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.subjectComboBox.FormattingEnabled = true;
            this.subjectComboBox.Location = new System.Drawing.Point(144, 0);
            this.subjectComboBox.Name = "subjectComboBox";
            this.subjectComboBox.Size = new System.Drawing.Size(207, 20);
            this.subjectComboBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(39, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(250, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "標準の件名(サブジェクト)の設定方法を指定します。";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 12);
            this.label3.TabIndex = 3;
            this.label3.Text = "宛先ファイルディレクトリ";
            // 
            // destFileDirectoryTextBox
            // 
            this.destFileDirectoryTextBox.Location = new System.Drawing.Point(144, 50);
            this.destFileDirectoryTextBox.MaxLength = 512;
            this.destFileDirectoryTextBox.Name = "destFileDirectoryTextBox";
            this.destFileDirectoryTextBox.Size = new System.Drawing.Size(156, 19);
            this.destFileDirectoryTextBox.TabIndex = 4;
            // 
            // destFileDirectorySetButton
            // 
            this.destFileDirectorySetButton.Location = new System.Drawing.Point(306, 48);
            this.destFileDirectorySetButton.Name = "destFileDirectorySetButton";
            this.destFileDirectorySetButton.Size = new System.Drawing.Size(45, 23);
            this.destFileDirectorySetButton.TabIndex = 5;
            this.destFileDirectorySetButton.Text = "参照";
            this.destFileDirectorySetButton.Click += new System.EventHandler(this.destFileDirectorySetButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(39, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(227, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "宛先ファイルの格納先ディレクトリを指定します。";
            // 
            // destFileDirectoryResetButton
            // 
            this.destFileDirectoryResetButton.Location = new System.Drawing.Point(306, 72);
            this.destFileDirectoryResetButton.Name = "destFileDirectoryResetButton";
            this.destFileDirectoryResetButton.Size = new System.Drawing.Size(45, 23);
            this.destFileDirectoryResetButton.TabIndex = 7;
            this.destFileDirectoryResetButton.Text = "削除";
            this.destFileDirectoryResetButton.UseVisualStyleBackColor = true;
            this.destFileDirectoryResetButton.Click += new System.EventHandler(this.destFileDirectoryResetButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 106);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "送付状";
            // 
            // topPageFilePathTextBox
            // 
            this.topPageFilePathTextBox.Location = new System.Drawing.Point(144, 103);
            this.topPageFilePathTextBox.Name = "topPageFilePathTextBox";
            this.topPageFilePathTextBox.ReadOnly = true;
            this.topPageFilePathTextBox.Size = new System.Drawing.Size(156, 19);
            this.topPageFilePathTextBox.TabIndex = 9;
            // 
            // topPageSetButton
            // 
            this.topPageSetButton.Location = new System.Drawing.Point(306, 101);
            this.topPageSetButton.Name = "topPageSetButton";
            this.topPageSetButton.Size = new System.Drawing.Size(45, 23);
            this.topPageSetButton.TabIndex = 10;
            this.topPageSetButton.Text = "参照";
            this.topPageSetButton.UseVisualStyleBackColor = true;
            this.topPageSetButton.Click += new System.EventHandler(this.topPageSetButton_Click);
            // 
            // topPageResetButton
            // 
            this.topPageResetButton.Location = new System.Drawing.Point(306, 125);
            this.topPageResetButton.Name = "topPageResetButton";
            this.topPageResetButton.Size = new System.Drawing.Size(45, 23);
            this.topPageResetButton.TabIndex = 11;
            this.topPageResetButton.Text = "削除";
            this.topPageResetButton.UseVisualStyleBackColor = true;
            this.topPageResetButton.Click += new System.EventHandler(this.topPageResetButton_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(39, 125);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(222, 12);
            this.label6.TabIndex = 12;
            this.label6.Text = "送付状の雛形(テキストファイル)を指定します。";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 160);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(41, 12);
            this.label7.TabIndex = 13;
            this.label7.Text = "暗号化";
            // 
            // useEncryptCheckBox
            // 
            this.useEncryptCheckBox.AutoSize = true;
            this.useEncryptCheckBox.Location = new System.Drawing.Point(41, 178);
            this.useEncryptCheckBox.Name = "useEncryptCheckBox";
            this.useEncryptCheckBox.Size = new System.Drawing.Size(125, 16);
            this.useEncryptCheckBox.TabIndex = 14;
            this.useEncryptCheckBox.Text = "S/MIMEを利用する。";
            this.useEncryptCheckBox.UseVisualStyleBackColor = true;
            this.useEncryptCheckBox.CheckedChanged += new System.EventHandler(this.useEncryptCheckBox_CheckedChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(96, 201);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 12);
            this.label8.TabIndex = 15;
            this.label8.Text = "証明書";
            // 
            // cerFileResetButton
            // 
            this.cerFileResetButton.Enabled = false;
            this.cerFileResetButton.Location = new System.Drawing.Point(305, 220);
            this.cerFileResetButton.Name = "cerFileResetButton";
            this.cerFileResetButton.Size = new System.Drawing.Size(45, 23);
            this.cerFileResetButton.TabIndex = 18;
            this.cerFileResetButton.Text = "削除";
            this.cerFileResetButton.UseVisualStyleBackColor = true;
            this.cerFileResetButton.Click += new System.EventHandler(this.cerFileResetButton_Click);
            // 
            // cerFileSetButton
            // 
            this.cerFileSetButton.Enabled = false;
            this.cerFileSetButton.Location = new System.Drawing.Point(305, 196);
            this.cerFileSetButton.Name = "cerFileSetButton";
            this.cerFileSetButton.Size = new System.Drawing.Size(45, 23);
            this.cerFileSetButton.TabIndex = 17;
            this.cerFileSetButton.Text = "参照";
            this.cerFileSetButton.UseVisualStyleBackColor = true;
            this.cerFileSetButton.Click += new System.EventHandler(this.cerFileSetButton_Click);
            // 
            // cerFilePathTextBox
            // 
            this.cerFilePathTextBox.Enabled = false;
            this.cerFilePathTextBox.Location = new System.Drawing.Point(143, 198);
            this.cerFilePathTextBox.Name = "cerFilePathTextBox";
            this.cerFilePathTextBox.ReadOnly = true;
            this.cerFilePathTextBox.Size = new System.Drawing.Size(156, 19);
            this.cerFilePathTextBox.TabIndex = 16;
            // 
            // MailSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cerFileResetButton);
            this.Controls.Add(this.cerFileSetButton);
            this.Controls.Add(this.cerFilePathTextBox);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.useEncryptCheckBox);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.topPageResetButton);
            this.Controls.Add(this.topPageSetButton);
            this.Controls.Add(this.topPageFilePathTextBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.destFileDirectoryResetButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.destFileDirectorySetButton);
            this.Controls.Add(this.destFileDirectoryTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.subjectComboBox);
            this.Controls.Add(this.label1);
            this.Name = "MailSettingsControl";
            this.Size = new System.Drawing.Size(354, 282);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public MailSettingsControl()
        {
            // InitializeComponent must run first because it creates the controls that ReadSettings
            // fills; reversing the calls would dereference null fields.
            InitializeComponent();
            this.ReadSettings();
        }

        private void ReadSettings()
        {
            // Clearing first keeps the three entries from being duplicated if the items were
            // already present.
            this.subjectComboBox.Items.Clear();
            this.subjectComboBox.Items.AddRange(new Object[]{
                                                                    "なし",
                                                                    "カウンタ形式",
                                                                    "ファイル名"});
            // The cast assumes SubjectType values line up with the item order: 0 none, 1 counter
            // format, 2 file name. A value outside 0..2 makes the ComboBox throw
            // ArgumentOutOfRangeException.
            this.subjectComboBox.SelectedIndex = (int)Settings.SubjectMode;
            this.destFileDirectoryTextBox.Text = Settings.DestFileDirectory;
            this.topPageFilePathTextBox.Text = Settings.TemplateFilePath;
            // Setting Checked raises CheckedChanged only when the value actually changes, so a
            // stored True enables the certificate controls, while False leaves them disabled as
            // the designer created them.
            this.useEncryptCheckBox.Checked = (Settings.UseEncrypt == UseEncryptType.True);
            this.cerFilePathTextBox.Text = Settings.CerFilePath;
        }
        public void WriteSettings()
        {
            // The index is cast back to SubjectType with the same positional mapping used in
            // ReadSettings; for example, choosing the file name entry stores value 2.
            Settings.SubjectMode = (SubjectType)this.subjectComboBox.SelectedIndex;
            Settings.DestFileDirectory = destFileDirectoryTextBox.Text;
            Settings.TemplateFilePath = topPageFilePathTextBox.Text;
            // The checkbox state is written back as the two-valued enum, regardless of the
            // useEncrypt field.
            Settings.UseEncrypt = (useEncryptCheckBox.Checked ? UseEncryptType.True : UseEncryptType.False);
            Settings.CerFilePath = this.cerFilePathTextBox.Text;
        }
        /// <summary>
        /// 設定の値を検証する
        /// </summary>
        public bool VerifySettings() 
        {
            // This tests the field kept by the UseEncrypt property rather than reading the
            // checkbox directly.
            if (this.useEncrypt == UseEncryptType.True) 
            {
                if (string.IsNullOrEmpty(this.cerFilePathTextBox.Text))
                {
                    MessageForm.ShowDialog(
                        this,
                        "証明書ファイルを選択してください",
                        "EVDEFEN Driver ",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    // Focus goes to the browse button because the path box itself is read-only and
                    // can only be filled through the dialog.
                    this.cerFileSetButton.Focus();
                    return false;
                }
            }
            return true;
        }

        private void destFileDirectorySetButton_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "フォルダを選択してください";

            // The text box changes only when the user confirms; cancelling keeps the previous
            // path.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                Logger.Debug("select folder path=" + dialog.SelectedPath);
                destFileDirectoryTextBox.Text = dialog.SelectedPath;
            }
            dialog.Dispose();
        }

        private void destFileDirectoryResetButton_Click(object sender, System.EventArgs e)
        {
            // An empty path is what WriteSettings stores for this setting, which effectively
            // clears it.
            destFileDirectoryTextBox.Text = "";
        }

        private void topPageSetButton_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Filter entries are description and pattern pairs separated by bars, so the dialog
            // offers two choices, .txt files and everything.
            dialog.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*";

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                Logger.Debug("select folder path=" + dialog.FileName);
                topPageFilePathTextBox.Text = dialog.FileName;
            }
            dialog.Dispose();
        }

        private void topPageResetButton_Click(object sender, System.EventArgs e)
        {
            topPageFilePathTextBox.Text = "";
        }

        private UseEncryptType UseEncrypt
        {
            get
            {
                return this.useEncrypt;
            }
            set
            {
                this.useEncrypt = value;
                // Only False disables the certificate path box and its two buttons; any other
                // value enables all three.
                if (useEncrypt == UseEncryptType.False) 
                {
                    this.cerFilePathTextBox.Enabled = false;
                    this.cerFileSetButton.Enabled = false;
                    this.cerFileResetButton.Enabled = false;
                }
                else 
                {
                    this.cerFilePathTextBox.Enabled = true;
                    this.cerFileSetButton.Enabled = true;
                    this.cerFileResetButton.Enabled = true;
                }
            }
        }

        private void useEncryptCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            UseEncrypt = (useEncryptCheckBox.Checked ? UseEncryptType.True : UseEncryptType.False);
        }

        private void cerFileSetButton_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "証明書ファイルを選択してください";
            // The starting folder comes from the saved setting, not from the current text box; for
            // example, a saved path C:\certs\a.cer opens the dialog in C:\certs.
            if (!string.IsNullOrEmpty(Settings.CerFilePath)) 
            {
                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(Settings.CerFilePath);
            }
            // A single filter is offered, so every file is listed and any extension can be picked
            // as the certificate.
            dialog.Filter = "All Files (*.*)|*";

            DialogResult result = dialog.ShowDialog(this);
            if (result == DialogResult.OK) 
            {
                this.cerFilePathTextBox.Text = dialog.FileName;
            }
            dialog.Dispose();
        }

        private void cerFileResetButton_Click(object sender, System.EventArgs e)
        {
            this.cerFilePathTextBox.Text = "";
        }

    }
}
