/*
 * Edits three Settings values through text boxes. The constructor copies them in once, and
 * WriteSettings copies all three back as typed. VerifySettings checks only the mail address. The
 * hosting forms call VerifySettings before WriteSettings, and a value changed in Settings after
 * construction is not picked up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// ユーザ設定のためのユーザーコントロールです。
    /// </summary>
    public class UserSettingsControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox mailAddressTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox ifaxUserIdTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox ifaxPasswordTextBox;
        private System.Windows.Forms.Label label5;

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
            this.mailAddressTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ifaxUserIdTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ifaxPasswordTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "メールアドレス";
            // 
            // mailAddressTextBox
            // 
            this.mailAddressTextBox.Location = new System.Drawing.Point(144, 0);
            this.mailAddressTextBox.MaxLength = 256;
            this.mailAddressTextBox.Name = "mailAddressTextBox";
            this.mailAddressTextBox.Size = new System.Drawing.Size(207, 19);
            this.mailAddressTextBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(39, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(238, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "送信者(あなた)のメールアドレスを指定します。";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 12);
            this.label3.TabIndex = 3;
            this.label3.Text = "iFax ユーザID";
            // 
            // ifaxUserIdTextBox
            // 
            this.ifaxUserIdTextBox.Location = new System.Drawing.Point(144, 50);
            this.ifaxUserIdTextBox.MaxLength = 256;
            this.ifaxUserIdTextBox.Name = "ifaxUserIdTextBox";
            this.ifaxUserIdTextBox.Size = new System.Drawing.Size(207, 19);
            this.ifaxUserIdTextBox.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 78);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "iFax パスワード";
            // 
            // ifaxPasswordTextBox
            // 
            this.ifaxPasswordTextBox.Location = new System.Drawing.Point(144, 75);
            this.ifaxPasswordTextBox.MaxLength = 256;
            this.ifaxPasswordTextBox.Name = "ifaxPasswordTextBox";
            this.ifaxPasswordTextBox.PasswordChar = '*';
            this.ifaxPasswordTextBox.Size = new System.Drawing.Size(207, 19);
            this.ifaxPasswordTextBox.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(39, 98);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(260, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "インターネットFAXサービスのユーザIDとパスワードです。";
            // 
            // UserSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.ifaxPasswordTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ifaxUserIdTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.mailAddressTextBox);
            this.Controls.Add(this.label1);
            this.Name = "UserSettingsControl";
            this.Size = new System.Drawing.Size(354, 282);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public UserSettingsControl()
        {
            InitializeComponent();
            this.ReadSettings();
        }

        private void ReadSettings()
        {
            this.mailAddressTextBox.Text = Settings.MailAddress;
            this.ifaxUserIdTextBox.Text = Settings.IfaxUserId;
            this.ifaxPasswordTextBox.Text = Settings.IfaxPassword;
        }

        public void WriteSettings()
        {
            Settings.MailAddress = this.mailAddressTextBox.Text;
            Settings.IfaxUserId = this.ifaxUserIdTextBox.Text;
            // Raw text is written, including empty strings; the user ID and password are not
            // checked anywhere in this control.
            Settings.IfaxPassword = this.ifaxPasswordTextBox.Text;
        }

        /// <summary>
        /// 設定の値を検証する
        /// </summary>
        public bool VerifySettings()
        {
            // On failure a warning is shown and focus returns to the address box; the false result
            // keeps the hosting form open for correction.
            if (!Settings.VerifyMailAddress(this.mailAddressTextBox.Text))
            {
                MessageForm.ShowDialog(
                    this,
                    "メールアドレスを正しく入力してください",
                    "EVDEFEN Driver ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                this.mailAddressTextBox.Focus();
                return false;
            }
            return true;
        }
    }
}
