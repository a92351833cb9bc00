/*
 * Tabbed settings dialog that hosts the four settings controls, one per page. OK verifies the
 * pages in tab order and calls WriteSettings on all four only after every check passes, so a
 * rejected value causes no write. Cancel or Esc closes with DialogResult.Cancel and writes
 * nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// 送信画面の[プロパティ]から開く設定ダイアログです。
    /// </summary>
    public class SettingForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage userTabPage;
        private System.Windows.Forms.TabPage mailTabPage;
        private System.Windows.Forms.TabPage connectionTabPage;
        private System.Windows.Forms.TabPage logTabPage;
        private Meldaria.UserSettingsControl userSettingsControl;
        private Meldaria.MailSettingsControl mailSettingsControl;
        private Meldaria.ConnectionSettingsControl connectionSettingsControl;
        private Meldaria.LogSettingsControl logSettingsControl;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        #region デザイナによって生成されたコード

        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.userTabPage = new System.Windows.Forms.TabPage();
            this.mailTabPage = new System.Windows.Forms.TabPage();
            this.connectionTabPage = new System.Windows.Forms.TabPage();
            this.logTabPage = new System.Windows.Forms.TabPage();
            this.userSettingsControl = new Meldaria.UserSettingsControl();
            this.mailSettingsControl = new Meldaria.MailSettingsControl();
            this.connectionSettingsControl = new Meldaria.ConnectionSettingsControl();
            this.logSettingsControl = new Meldaria.LogSettingsControl();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.userTabPage.SuspendLayout();
            this.mailTabPage.SuspendLayout();
            this.connectionTabPage.SuspendLayout();
            this.logTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.userTabPage);
            this.tabControl.Controls.Add(this.mailTabPage);
            this.tabControl.Controls.Add(this.connectionTabPage);
            this.tabControl.Controls.Add(this.logTabPage);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(376, 320);
            this.tabControl.TabIndex = 0;
            // 
            // userTabPage
            // 
            this.userTabPage.Controls.Add(this.userSettingsControl);
            this.userTabPage.Location = new System.Drawing.Point(4, 22);
            this.userTabPage.Name = "userTabPage";
            this.userTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.userTabPage.Size = new System.Drawing.Size(368, 294);
            this.userTabPage.TabIndex = 0;
            this.userTabPage.Text = "ユーザ";
            this.userTabPage.UseVisualStyleBackColor = true;
            // 
            // mailTabPage
            // 
            this.mailTabPage.Controls.Add(this.mailSettingsControl);
            this.mailTabPage.Location = new System.Drawing.Point(4, 22);
            this.mailTabPage.Name = "mailTabPage";
            this.mailTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.mailTabPage.Size = new System.Drawing.Size(368, 294);
            this.mailTabPage.TabIndex = 1;
            this.mailTabPage.Text = "メール";
            this.mailTabPage.UseVisualStyleBackColor = true;
            // 
            // connectionTabPage
            // 
            this.connectionTabPage.Controls.Add(this.connectionSettingsControl);
            this.connectionTabPage.Location = new System.Drawing.Point(4, 22);
            this.connectionTabPage.Name = "connectionTabPage";
            this.connectionTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.connectionTabPage.Size = new System.Drawing.Size(368, 294);
            this.connectionTabPage.TabIndex = 2;
            this.connectionTabPage.Text = "接続";
            this.connectionTabPage.UseVisualStyleBackColor = true;
            // 
            // logTabPage
            // 
            this.logTabPage.Controls.Add(this.logSettingsControl);
            this.logTabPage.Location = new System.Drawing.Point(4, 22);
            this.logTabPage.Name = "logTabPage";
            this.logTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.logTabPage.Size = new System.Drawing.Size(368, 294);
            this.logTabPage.TabIndex = 3;
            this.logTabPage.Text = "ログ";
            this.logTabPage.UseVisualStyleBackColor = true;
            // 
            // userSettingsControl
            // 
            this.userSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userSettingsControl.Name = "userSettingsControl";
            this.userSettingsControl.TabIndex = 0;
            // 
            // mailSettingsControl
            // 
            this.mailSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailSettingsControl.Name = "mailSettingsControl";
            this.mailSettingsControl.TabIndex = 0;
            // 
            // connectionSettingsControl
            // 
            this.connectionSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectionSettingsControl.Name = "connectionSettingsControl";
            this.connectionSettingsControl.TabIndex = 0;
            // 
            // logSettingsControl
            // 
            this.logSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logSettingsControl.Name = "logSettingsControl";
            this.logSettingsControl.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(232, 338);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(313, 338);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // SettingForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(400, 373);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "プロパティ";
            this.tabControl.ResumeLayout(false);
            this.userTabPage.ResumeLayout(false);
            this.mailTabPage.ResumeLayout(false);
            this.connectionTabPage.ResumeLayout(false);
            this.logTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public SettingForm()
        {
            Logger.Debug("called");
            InitializeComponent();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // 最初にエラーとなったページを表示したまま閉じない
            if (!Verify(this.userTabPage, this.userSettingsControl.VerifySettings)
                || !Verify(this.mailTabPage, this.mailSettingsControl.VerifySettings)
                || !Verify(this.connectionTabPage, this.connectionSettingsControl.VerifySettings)
                || !Verify(this.logTabPage, this.logSettingsControl.VerifySettings))
            {
                // The || chain stops at the first failing page, so later pages are not checked on
                // this click and the failing tab stays selected.
                return;
            }

            Logger.Debug("write settings");
            this.userSettingsControl.WriteSettings();
            this.mailSettingsControl.WriteSettings();
            this.connectionSettingsControl.WriteSettings();
            this.logSettingsControl.WriteSettings();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The page is selected before the check even when it passes, so after a fully valid OK the
        /// log tab is the one selected as the dialog closes.
        /// </summary>
        private bool Verify(TabPage page, Func<bool> verifySettings)
        {
            // 警告の前にページを表示する
            this.tabControl.SelectedTab = page;
            return verifySettings();
        }
    }
}
