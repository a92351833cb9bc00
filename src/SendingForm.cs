/*
 * Wait window with no control box that shows a fixed message while sending runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// 送信中に表示するウィンドウです。
    /// </summary>
    public class SendingForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label messageLabel;

        #region デザイナによって生成されたコード

        private void InitializeComponent()
        {
            this.messageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageLabel.Location = new System.Drawing.Point(0, 0);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(264, 61);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "送信中です。しばらくお待ちください。";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SendingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 61);
            this.ControlBox = false;
            this.Controls.Add(this.messageLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SendingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "TG Driver ";
            this.VisibleChanged += new System.EventHandler(this.SendingForm_VisibleChanged);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// StartPosition is Manual, so the form is centred over mainForm by arithmetic: with Left
        /// 100, Width 800 and a form width of 280, Left becomes 100 + 520/2 = 360.
        /// </summary>
        public SendingForm(MainForm mainForm)
        {
            InitializeComponent();

            // 送信画面の中央に表示する
            this.Location = new Point(mainForm.Left + (mainForm.Width - this.Width) / 2,
                                      mainForm.Top + (mainForm.Height - this.Height) / 2);
        }

        private void SendingForm_VisibleChanged(object sender, EventArgs e)
        {
            // 送信が終わるまでメッセージループが回らないため、表示したときに描画しておく
            if (this.Visible)
            {
                this.Refresh();
            }
        }
    }
}
