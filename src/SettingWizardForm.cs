/*
 * Six-step wizard whose pages are a start label, the four settings controls and a completion
 * label, stacked in one panel with only the current page visible. ShowPage is the one place that
 * sets the page index, visibility, caption and button states. Next advances only when the current
 * page passes its check. Back moves without checking. Finish writes all four controls and then
 * clears the first-run flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// 初回起動時(または -f /w)に設定を順に入力するウィザードです。
    /// 完了で全ページの設定を書き込み、キャンセルでは何も書き込みません。
    /// </summary>
    public class SettingWizardForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Display order of the steps; titles must match it in length and order, because ShowPage
        /// indexes both arrays with one value.
        /// </summary>
        private Control[] pages;
        private string[] titles;
        /// <summary>
        /// Index of the visible page. It stays within 0..5 because Back is disabled on page 0 and
        /// Next is disabled on the last page.
        /// </summary>
        private int pageIndex;

        private System.Windows.Forms.Panel pagePanel;
        private System.Windows.Forms.Label startLabel;
        private Meldaria.UserSettingsControl userSettingsControl;
        private Meldaria.MailSettingsControl mailSettingsControl;
        private Meldaria.ConnectionSettingsControl connectionSettingsControl;
        private Meldaria.LogSettingsControl logSettingsControl;
        private System.Windows.Forms.Label completeLabel;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Button finishButton;
        private System.Windows.Forms.Button cancelButton;

        #region デザイナによって生成されたコード

        private void InitializeComponent()
        {
            this.pagePanel = new System.Windows.Forms.Panel();
            this.startLabel = new System.Windows.Forms.Label();
            this.userSettingsControl = new Meldaria.UserSettingsControl();
            this.mailSettingsControl = new Meldaria.MailSettingsControl();
            this.connectionSettingsControl = new Meldaria.ConnectionSettingsControl();
            this.logSettingsControl = new Meldaria.LogSettingsControl();
            this.completeLabel = new System.Windows.Forms.Label();
            this.backButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.finishButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.pagePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pagePanel
            // 
            this.pagePanel.Controls.Add(this.completeLabel);
            this.pagePanel.Controls.Add(this.logSettingsControl);
            this.pagePanel.Controls.Add(this.connectionSettingsControl);
            this.pagePanel.Controls.Add(this.mailSettingsControl);
            this.pagePanel.Controls.Add(this.userSettingsControl);
            this.pagePanel.Controls.Add(this.startLabel);
            this.pagePanel.Location = new System.Drawing.Point(12, 12);
            this.pagePanel.Name = "pagePanel";
            this.pagePanel.Size = new System.Drawing.Size(354, 282);
            this.pagePanel.TabIndex = 0;
            // 
            // startLabel
            // 
            this.startLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.startLabel.Name = "startLabel";
            this.startLabel.TabIndex = 0;
            this.startLabel.Text = "プロパティウィザードを開始します。\r\n\r\nユーザ、メール、接続、ログの設定を順に行います。\r\n[次へ] を押して進んでください。";
            // 
            // userSettingsControl
            // 
            this.userSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userSettingsControl.Name = "userSettingsControl";
            this.userSettingsControl.TabIndex = 1;
            // 
            // mailSettingsControl
            // 
            this.mailSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailSettingsControl.Name = "mailSettingsControl";
            this.mailSettingsControl.TabIndex = 2;
            // 
            // connectionSettingsControl
            // 
            this.connectionSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectionSettingsControl.Name = "connectionSettingsControl";
            this.connectionSettingsControl.TabIndex = 3;
            // 
            // logSettingsControl
            // 
            this.logSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logSettingsControl.Name = "logSettingsControl";
            this.logSettingsControl.TabIndex = 4;
            // 
            // completeLabel
            // 
            this.completeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.completeLabel.Name = "completeLabel";
            this.completeLabel.TabIndex = 5;
            this.completeLabel.Text = "プロパティの設定が終わりました。\r\n\r\n[完了] を押すと設定を保存します。";
            // 
            // backButton
            // 
            this.backButton.Location = new System.Drawing.Point(48, 306);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(75, 23);
            this.backButton.TabIndex = 6;
            this.backButton.Text = "< 戻る";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Location = new System.Drawing.Point(129, 306);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(75, 23);
            this.nextButton.TabIndex = 7;
            this.nextButton.Text = "次へ >";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // finishButton
            // 
            this.finishButton.Location = new System.Drawing.Point(210, 306);
            this.finishButton.Name = "finishButton";
            this.finishButton.Size = new System.Drawing.Size(75, 23);
            this.finishButton.TabIndex = 8;
            this.finishButton.Text = "完了";
            this.finishButton.UseVisualStyleBackColor = true;
            this.finishButton.Click += new System.EventHandler(this.finishButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(291, 306);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // SettingWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(378, 341);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.finishButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.pagePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SettingWizardForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.pagePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public SettingWizardForm()
        {
            Logger.Debug("called");
            InitializeComponent();

            // ページの順番は Const.WIZARD_TITLE の順
            this.pages = new Control[] {
                this.startLabel,
                this.userSettingsControl,
                this.mailSettingsControl,
                this.connectionSettingsControl,
                this.logSettingsControl,
                this.completeLabel };
            this.titles = new string[] {
                Const.WIZARD_TITLE.START,
                Const.WIZARD_TITLE.USER,
                Const.WIZARD_TITLE.MAIL,
                Const.WIZARD_TITLE.CONNECTION,
                Const.WIZARD_TITLE.LOG,
                Const.WIZARD_TITLE.COMPLETE };
            // ShowPage must run after both arrays are built, since it reads them.
            this.ShowPage(0);
        }

        /// <summary>
        /// 指定したページを表示し、タイトルとボタンの状態を合わせる
        /// </summary>
        private void ShowPage(int index)
        {
            Logger.Debug("page=" + index);
            this.pageIndex = index;
            for (int i = 0; i < this.pages.Length; i++)
            {
                this.pages[i].Visible = (i == index);
            }
            this.Text = this.titles[index];
            this.backButton.Enabled = index > 0;
            // With six pages, index 0 gives Back off, Next on and Finish off, while index 5 gives
            // Back on, Next off and Finish on.
            this.nextButton.Enabled = index < this.pages.Length - 1;
            this.finishButton.Enabled = index == this.pages.Length - 1;
            this.AcceptButton = this.nextButton.Enabled ? this.nextButton : this.finishButton;
        }

        /// <summary>
        /// 表示中のページの設定値を検証する(開始ページと完了ページは常に正常)
        /// </summary>
        private bool VerifyPage()
        {
            Control page = this.pages[this.pageIndex];
            if (page == this.userSettingsControl)
            {
                return this.userSettingsControl.VerifySettings();
            }
            if (page == this.mailSettingsControl)
            {
                return this.mailSettingsControl.VerifySettings();
            }
            if (page == this.connectionSettingsControl)
            {
                return this.connectionSettingsControl.VerifySettings();
            }
            if (page == this.logSettingsControl)
            {
                return this.logSettingsControl.VerifySettings();
            }
            return true;
        }

        ////////////////////////// //////////////////////////
        #region event methods
        ////////////////////////// //////////////////////////

        private void backButton_Click(object sender, EventArgs e)
        {
            // No check runs here; a page left this way is checked again only when Next later
            // passes forward over it.
            this.ShowPage(this.pageIndex - 1);
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            if (this.VerifyPage())
            {
                this.ShowPage(this.pageIndex + 1);
            }
        }

        private void finishButton_Click(object sender, EventArgs e)
        {
            Logger.Debug("write settings");
            // Reaching the last page requires passing Next's check on every settings page on the
            // way forward, so no separate check runs before writing.
            this.userSettingsControl.WriteSettings();
            this.mailSettingsControl.WriteSettings();
            this.connectionSettingsControl.WriteSettings();
            this.logSettingsControl.WriteSettings();
            // The flag is set after the writes; the cancel path does not touch it.
            Settings.FirstRun = FirstRunType.False;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Logger.Debug("cancel");
            this.Close();
        }

        #endregion
    }
}
