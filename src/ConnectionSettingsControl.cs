/*
 * Lets the user edit the SMTP server, the port, optional SMTP authentication credentials and a
 * send-size warning threshold, all held in the static Settings class. The constructor fills the
 * controls from Settings. The host should call VerifySettings and, only when it returns true, call
 * WriteSettings to store the edited values. The authentication check box turns the user ID and
 * password boxes on and off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// SMTPサーバへの接続設定のためのユーザーコントロールです。
    /// </summary>
    public class ConnectionSettingsControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox smtpServerTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox smtpPortTextBox;
        private System.Windows.Forms.CheckBox useSmtpAuthCheckBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox smtpAuthUserIdTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox smtpAuthPasswordTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox warningSizeTextBox;
        private System.Windows.Forms.Label label6;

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
            this.smtpServerTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.smtpPortTextBox = new System.Windows.Forms.TextBox();
            this.useSmtpAuthCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.smtpAuthUserIdTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.smtpAuthPasswordTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.warningSizeTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "SMTPサーバ";
            // 
            // smtpServerTextBox
            // 
            this.smtpServerTextBox.Location = new System.Drawing.Point(144, 0);
            this.smtpServerTextBox.MaxLength = 256;
            this.smtpServerTextBox.Name = "smtpServerTextBox";
            this.smtpServerTextBox.Size = new System.Drawing.Size(207, 19);
            this.smtpServerTextBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "ポート番号";
            // 
            // smtpPortTextBox
            // 
            this.smtpPortTextBox.Location = new System.Drawing.Point(144, 25);
            this.smtpPortTextBox.MaxLength = 5;
            this.smtpPortTextBox.Name = "smtpPortTextBox";
            this.smtpPortTextBox.Size = new System.Drawing.Size(60, 19);
            this.smtpPortTextBox.TabIndex = 3;
            // 
            // useSmtpAuthCheckBox
            // 
            this.useSmtpAuthCheckBox.AutoSize = true;
            this.useSmtpAuthCheckBox.Location = new System.Drawing.Point(5, 60);
            this.useSmtpAuthCheckBox.Name = "useSmtpAuthCheckBox";
            this.useSmtpAuthCheckBox.Size = new System.Drawing.Size(132, 16);
            this.useSmtpAuthCheckBox.TabIndex = 4;
            this.useSmtpAuthCheckBox.Text = "SMTP認証を使用する";
            this.useSmtpAuthCheckBox.UseVisualStyleBackColor = true;
            this.useSmtpAuthCheckBox.CheckedChanged += new System.EventHandler(this.useSmtpAuthCheckBox_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 85);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "ユーザID";
            // 
            // smtpAuthUserIdTextBox
            // 
            this.smtpAuthUserIdTextBox.Enabled = false;
            this.smtpAuthUserIdTextBox.Location = new System.Drawing.Point(144, 82);
            this.smtpAuthUserIdTextBox.MaxLength = 256;
            this.smtpAuthUserIdTextBox.Name = "smtpAuthUserIdTextBox";
            this.smtpAuthUserIdTextBox.Size = new System.Drawing.Size(207, 19);
            this.smtpAuthUserIdTextBox.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 110);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "パスワード";
            // 
            // smtpAuthPasswordTextBox
            // 
            this.smtpAuthPasswordTextBox.Enabled = false;
            this.smtpAuthPasswordTextBox.Location = new System.Drawing.Point(144, 107);
            this.smtpAuthPasswordTextBox.MaxLength = 256;
            this.smtpAuthPasswordTextBox.Name = "smtpAuthPasswordTextBox";
            this.smtpAuthPasswordTextBox.PasswordChar = '*';
            this.smtpAuthPasswordTextBox.Size = new System.Drawing.Size(207, 19);
            this.smtpAuthPasswordTextBox.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 145);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(89, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "警告サイズ(KB)";
            // 
            // warningSizeTextBox
            // 
            this.warningSizeTextBox.Location = new System.Drawing.Point(144, 142);
            this.warningSizeTextBox.MaxLength = 9;
            this.warningSizeTextBox.Name = "warningSizeTextBox";
            this.warningSizeTextBox.Size = new System.Drawing.Size(60, 19);
            this.warningSizeTextBox.TabIndex = 10;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(39, 165);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(281, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "送信データがこのサイズを超えると送信前に確認します。";
            // 
            // ConnectionSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.warningSizeTextBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.smtpAuthPasswordTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.smtpAuthUserIdTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.useSmtpAuthCheckBox);
            this.Controls.Add(this.smtpPortTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.smtpServerTextBox);
            this.Controls.Add(this.label1);
            this.Name = "ConnectionSettingsControl";
            this.Size = new System.Drawing.Size(354, 282);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public ConnectionSettingsControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the CheckedChanged handler is already wired. When
            // Settings.UseSmtpAuth is Use, setting Checked raises the event and enables the
            // credential boxes; otherwise they keep the disabled state set in the designer.
            this.ReadSettings();
        }

        private void ReadSettings()
        {
            this.smtpServerTextBox.Text = Settings.SmtpServer;
            this.smtpPortTextBox.Text = Settings.SmtpPort.ToString();
            this.useSmtpAuthCheckBox.Checked = (Settings.UseSmtpAuth == UseSmtpAuthType.Use);
            this.smtpAuthUserIdTextBox.Text = Settings.SmtpAuthUserId;
            this.smtpAuthPasswordTextBox.Text = Settings.SmtpAuthPassword;
            this.warningSizeTextBox.Text = Settings.WarningSize.ToString();
        }

        /// <summary>
        /// VerifySettings が true を返した後に呼ぶこと(数値の変換は検証済みの前提)
        /// </summary>
        public void WriteSettings()
        {
            Settings.SmtpServer = this.smtpServerTextBox.Text;
            // int.Parse throws FormatException on text such as "" or "abc", which is why
            // VerifySettings must pass first.
            Settings.SmtpPort = int.Parse(this.smtpPortTextBox.Text);
            Settings.UseSmtpAuth = (this.useSmtpAuthCheckBox.Checked ? UseSmtpAuthType.Use : UseSmtpAuthType.Nouse);
            Settings.SmtpAuthUserId = this.smtpAuthUserIdTextBox.Text;
            Settings.SmtpAuthPassword = this.smtpAuthPasswordTextBox.Text;
            Settings.WarningSize = int.Parse(this.warningSizeTextBox.Text);
        }

        /// <summary>
        /// 設定の値を検証する
        /// </summary>
        public bool VerifySettings()
        {
            int port;
            // Text that cannot be parsed and a value rejected by Settings.VerifySmtpPort both
            // produce the same warning.
            if (!int.TryParse(this.smtpPortTextBox.Text, out port) || !Settings.VerifySmtpPort(port))
            {
                return Warn("ポート番号は1～65535の数値を入力してください", this.smtpPortTextBox);
            }
            int size;
            // Reached only once the port passes, so one call shows at most one warning and focus
            // goes to the first invalid box. The 9-character limit keeps any all-digit entry, at
            // most 999999999, within int range.
            if (!int.TryParse(this.warningSizeTextBox.Text, out size) || !Settings.VerifyWarningSize(size))
            {
                return Warn("警告サイズは1以上の数値を入力してください", this.warningSizeTextBox);
            }
            return true;
        }

        /// <summary>
        /// Shows a modal warning owned by this control, focuses the offending box and returns
        /// false, so VerifySettings can report a failure and return in a single statement.
        /// </summary>
        private bool Warn(string message, Control control)
        {
            MessageForm.ShowDialog(this, message, "EVDEFEN Driver ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            control.Focus();
            return false;
        }

        private void useSmtpAuthCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the boxes leaves their text in place, as MailSettingsControl does.
            this.smtpAuthUserIdTextBox.Enabled = this.useSmtpAuthCheckBox.Checked;
            this.smtpAuthPasswordTextBox.Enabled = this.useSmtpAuthCheckBox.Checked;
        }
    }
}
