namespace Meldaria
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.procedureGroupBox = new System.Windows.Forms.GroupBox();
            this.selectDestFileButton = new System.Windows.Forms.Button();
            this.destFilePathTextBox = new System.Windows.Forms.TextBox();
            this.fileRadioButton = new System.Windows.Forms.RadioButton();
            this.destNameTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.selectDestButton = new System.Windows.Forms.Button();
            this.procedureTextBox = new System.Windows.Forms.TextBox();
            this.dialRadioButton = new System.Windows.Forms.RadioButton();
            this.conditionGroupBox = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.hourNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.dayNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.selectSendTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.topPageCheckBox = new System.Windows.Forms.CheckBox();
            this.sendButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.settingButton = new System.Windows.Forms.Button();
            this.detailButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.attachmentListBox = new System.Windows.Forms.ListBox();
            this.upButton = new System.Windows.Forms.Button();
            this.downButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.renameButton = new System.Windows.Forms.Button();
            this.viewButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.subjectTextBox = new System.Windows.Forms.TextBox();
            this.procedureGroupBox.SuspendLayout();
            this.conditionGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hourNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dayNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // procedureGroupBox
            // 
            this.procedureGroupBox.Controls.Add(this.selectDestFileButton);
            this.procedureGroupBox.Controls.Add(this.destFilePathTextBox);
            this.procedureGroupBox.Controls.Add(this.fileRadioButton);
            this.procedureGroupBox.Controls.Add(this.destNameTextBox);
            this.procedureGroupBox.Controls.Add(this.label1);
            this.procedureGroupBox.Controls.Add(this.selectDestButton);
            this.procedureGroupBox.Controls.Add(this.procedureTextBox);
            this.procedureGroupBox.Controls.Add(this.dialRadioButton);
            this.procedureGroupBox.Location = new System.Drawing.Point(13, 13);
            this.procedureGroupBox.Name = "procedureGroupBox";
            this.procedureGroupBox.Size = new System.Drawing.Size(426, 97);
            this.procedureGroupBox.TabIndex = 0;
            this.procedureGroupBox.TabStop = false;
            this.procedureGroupBox.Text = "送信手順";
            // 
            // selectDestFileButton
            // 
            this.selectDestFileButton.Location = new System.Drawing.Point(317, 64);
            this.selectDestFileButton.Name = "selectDestFileButton";
            this.selectDestFileButton.Size = new System.Drawing.Size(100, 23);
            this.selectDestFileButton.TabIndex = 7;
            this.selectDestFileButton.Text = "宛先ファイル参照";
            this.selectDestFileButton.UseVisualStyleBackColor = true;
            this.selectDestFileButton.Click += new System.EventHandler(this.selectDestFileButton_Click);
            // 
            // destFilePathTextBox
            // 
            this.destFilePathTextBox.Enabled = false;
            this.destFilePathTextBox.Location = new System.Drawing.Point(98, 66);
            this.destFilePathTextBox.Name = "destFilePathTextBox";
            this.destFilePathTextBox.Size = new System.Drawing.Size(213, 19);
            this.destFilePathTextBox.TabIndex = 6;
            // 
            // fileRadioButton
            // 
            this.fileRadioButton.AutoSize = true;
            this.fileRadioButton.Location = new System.Drawing.Point(7, 67);
            this.fileRadioButton.Name = "fileRadioButton";
            this.fileRadioButton.Size = new System.Drawing.Size(81, 16);
            this.fileRadioButton.TabIndex = 5;
            this.fileRadioButton.TabStop = true;
            this.fileRadioButton.Text = "宛先ファイル";
            this.fileRadioButton.UseVisualStyleBackColor = true;
            this.fileRadioButton.CheckedChanged += new System.EventHandler(this.fileRadioButton_CheckedChanged);
            // 
            // destNameTextBox
            // 
            this.destNameTextBox.Enabled = false;
            this.destNameTextBox.Location = new System.Drawing.Point(133, 41);
            this.destNameTextBox.Name = "destNameTextBox";
            this.destNameTextBox.Size = new System.Drawing.Size(178, 19);
            this.destNameTextBox.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(98, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "名称";
            // 
            // selectDestButton
            // 
            this.selectDestButton.Location = new System.Drawing.Point(317, 16);
            this.selectDestButton.Name = "selectDestButton";
            this.selectDestButton.Size = new System.Drawing.Size(100, 23);
            this.selectDestButton.TabIndex = 2;
            this.selectDestButton.Text = "宛先参照";
            this.selectDestButton.UseVisualStyleBackColor = true;
            this.selectDestButton.Click += new System.EventHandler(this.selectDestButton_Click);
            // 
            // procedureTextBox
            // 
            this.procedureTextBox.Location = new System.Drawing.Point(98, 18);
            this.procedureTextBox.Name = "procedureTextBox";
            this.procedureTextBox.Size = new System.Drawing.Size(213, 19);
            this.procedureTextBox.TabIndex = 1;
            this.procedureTextBox.TextChanged += new System.EventHandler(this.procedureTextBox_TextChanged);
            // 
            // dialRadioButton
            // 
            this.dialRadioButton.AutoSize = true;
            this.dialRadioButton.Checked = true;
            this.dialRadioButton.Location = new System.Drawing.Point(7, 19);
            this.dialRadioButton.Name = "dialRadioButton";
            this.dialRadioButton.Size = new System.Drawing.Size(85, 16);
            this.dialRadioButton.TabIndex = 0;
            this.dialRadioButton.TabStop = true;
            this.dialRadioButton.Text = "ダイヤル手順";
            this.dialRadioButton.UseVisualStyleBackColor = true;
            this.dialRadioButton.CheckedChanged += new System.EventHandler(this.dialRadioButton_CheckedChanged);
            // 
            // conditionGroupBox
            // 
            this.conditionGroupBox.Controls.Add(this.label3);
            this.conditionGroupBox.Controls.Add(this.hourNumericUpDown);
            this.conditionGroupBox.Controls.Add(this.label2);
            this.conditionGroupBox.Controls.Add(this.dayNumericUpDown);
            this.conditionGroupBox.Controls.Add(this.selectSendTimeCheckBox);
            this.conditionGroupBox.Controls.Add(this.topPageCheckBox);
            this.conditionGroupBox.Location = new System.Drawing.Point(13, 117);
            this.conditionGroupBox.Name = "conditionGroupBox";
            this.conditionGroupBox.Size = new System.Drawing.Size(426, 69);
            this.conditionGroupBox.TabIndex = 1;
            this.conditionGroupBox.TabStop = false;
            this.conditionGroupBox.Text = "送信条件";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(208, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "時";
            // 
            // hourNumericUpDown
            // 
            this.hourNumericUpDown.Location = new System.Drawing.Point(158, 41);
            this.hourNumericUpDown.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.hourNumericUpDown.Name = "hourNumericUpDown";
            this.hourNumericUpDown.ReadOnly = true;
            this.hourNumericUpDown.Size = new System.Drawing.Size(44, 19);
            this.hourNumericUpDown.TabIndex = 4;
            this.hourNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(135, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "日";
            // 
            // dayNumericUpDown
            // 
            this.dayNumericUpDown.Location = new System.Drawing.Point(85, 41);
            this.dayNumericUpDown.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.dayNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.dayNumericUpDown.Name = "dayNumericUpDown";
            this.dayNumericUpDown.ReadOnly = true;
            this.dayNumericUpDown.Size = new System.Drawing.Size(44, 19);
            this.dayNumericUpDown.TabIndex = 2;
            this.dayNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.dayNumericUpDown.Value = new decimal(new int[] {
            22,
            0,
            0,
            0});
            // 
            // selectSendTimeCheckBox
            // 
            this.selectSendTimeCheckBox.AutoSize = true;
            this.selectSendTimeCheckBox.Location = new System.Drawing.Point(7, 42);
            this.selectSendTimeCheckBox.Name = "selectSendTimeCheckBox";
            this.selectSendTimeCheckBox.Size = new System.Drawing.Size(72, 16);
            this.selectSendTimeCheckBox.TabIndex = 1;
            this.selectSendTimeCheckBox.Text = "時刻指定";
            this.selectSendTimeCheckBox.UseVisualStyleBackColor = true;
            this.selectSendTimeCheckBox.CheckedChanged += new System.EventHandler(this.selectSendTimeCheckBox_CheckedChanged);
            // 
            // topPageCheckBox
            // 
            this.topPageCheckBox.AutoSize = true;
            this.topPageCheckBox.Location = new System.Drawing.Point(7, 19);
            this.topPageCheckBox.Name = "topPageCheckBox";
            this.topPageCheckBox.Size = new System.Drawing.Size(60, 16);
            this.topPageCheckBox.TabIndex = 0;
            this.topPageCheckBox.Text = "送付状";
            this.topPageCheckBox.UseVisualStyleBackColor = true;
            this.topPageCheckBox.CheckedChanged += new System.EventHandler(this.topPageCheckBox_CheckedChanged);
            // 
            // sendButton
            // 
            this.sendButton.Location = new System.Drawing.Point(13, 193);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(75, 23);
            this.sendButton.TabIndex = 2;
            this.sendButton.Text = "送信";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(94, 193);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // settingButton
            // 
            this.settingButton.Location = new System.Drawing.Point(283, 193);
            this.settingButton.Name = "settingButton";
            this.settingButton.Size = new System.Drawing.Size(75, 23);
            this.settingButton.TabIndex = 4;
            this.settingButton.Text = "プロパティ";
            this.settingButton.UseVisualStyleBackColor = true;
            this.settingButton.Click += new System.EventHandler(this.settingButton_Click);
            // 
            // detailButton
            // 
            this.detailButton.Location = new System.Drawing.Point(364, 193);
            this.detailButton.Name = "detailButton";
            this.detailButton.Size = new System.Drawing.Size(75, 23);
            this.detailButton.TabIndex = 5;
            this.detailButton.Text = "詳細 >>";
            this.detailButton.UseVisualStyleBackColor = true;
            this.detailButton.Click += new System.EventHandler(this.detailButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(104, 270);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "label4";
            // 
            // attachmentListBox
            // 
            this.attachmentListBox.FormattingEnabled = true;
            this.attachmentListBox.ItemHeight = 12;
            this.attachmentListBox.Location = new System.Drawing.Point(13, 227);
            this.attachmentListBox.Name = "attachmentListBox";
            this.attachmentListBox.Size = new System.Drawing.Size(338, 136);
            this.attachmentListBox.TabIndex = 7;
            this.attachmentListBox.DoubleClick += new System.EventHandler(this.attachmentListBox_DoubleClick);
            this.attachmentListBox.SelectedIndexChanged += new System.EventHandler(this.attachmentListBox_SelectedIndexChanged);
            // 
            // upButton
            // 
            this.upButton.Location = new System.Drawing.Point(356, 227);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(83, 23);
            this.upButton.TabIndex = 8;
            this.upButton.Text = "上へ↑";
            this.upButton.UseVisualStyleBackColor = true;
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // downButton
            // 
            this.downButton.Location = new System.Drawing.Point(356, 256);
            this.downButton.Name = "downButton";
            this.downButton.Size = new System.Drawing.Size(83, 23);
            this.downButton.TabIndex = 9;
            this.downButton.Text = "下へ↓";
            this.downButton.UseVisualStyleBackColor = true;
            this.downButton.Click += new System.EventHandler(this.downButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(356, 285);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(83, 23);
            this.removeButton.TabIndex = 10;
            this.removeButton.Text = "削除";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // renameButton
            // 
            this.renameButton.Location = new System.Drawing.Point(356, 314);
            this.renameButton.Name = "renameButton";
            this.renameButton.Size = new System.Drawing.Size(83, 23);
            this.renameButton.TabIndex = 11;
            this.renameButton.Text = "ファイル名変更";
            this.renameButton.UseVisualStyleBackColor = true;
            this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
            // 
            // viewButton
            // 
            this.viewButton.Location = new System.Drawing.Point(356, 343);
            this.viewButton.Name = "viewButton";
            this.viewButton.Size = new System.Drawing.Size(83, 23);
            this.viewButton.TabIndex = 12;
            this.viewButton.Text = "表示";
            this.viewButton.UseVisualStyleBackColor = true;
            this.viewButton.Click += new System.EventHandler(this.viewButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 375);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 12);
            this.label5.TabIndex = 13;
            this.label5.Text = "件名";
            // 
            // subjectTextBox
            // 
            this.subjectTextBox.Location = new System.Drawing.Point(47, 372);
            this.subjectTextBox.Name = "subjectTextBox";
            this.subjectTextBox.Size = new System.Drawing.Size(392, 19);
            this.subjectTextBox.TabIndex = 14;
            // 
            // MainForm
            // 
            this.AcceptButton = this.sendButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(450, 403);
            this.Controls.Add(this.subjectTextBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.viewButton);
            this.Controls.Add(this.renameButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.downButton);
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.attachmentListBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.detailButton);
            this.Controls.Add(this.settingButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.sendButton);
            this.Controls.Add(this.conditionGroupBox);
            this.Controls.Add(this.procedureGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.procedureGroupBox.ResumeLayout(false);
            this.procedureGroupBox.PerformLayout();
            this.conditionGroupBox.ResumeLayout(false);
            this.conditionGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hourNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dayNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox procedureGroupBox;
        private System.Windows.Forms.RadioButton dialRadioButton;
        private System.Windows.Forms.Button selectDestButton;
        private System.Windows.Forms.TextBox procedureTextBox;
        private System.Windows.Forms.TextBox destNameTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox destFilePathTextBox;
        private System.Windows.Forms.RadioButton fileRadioButton;
        private System.Windows.Forms.Button selectDestFileButton;
        private System.Windows.Forms.GroupBox conditionGroupBox;
        private System.Windows.Forms.CheckBox selectSendTimeCheckBox;
        private System.Windows.Forms.CheckBox topPageCheckBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown hourNumericUpDown;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown dayNumericUpDown;
        private System.Windows.Forms.Button sendButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button settingButton;
        private System.Windows.Forms.Button detailButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox attachmentListBox;
        private System.Windows.Forms.Button upButton;
        private System.Windows.Forms.Button downButton;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button renameButton;
        private System.Windows.Forms.Button viewButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox subjectTextBox;
    }
}
