/*
 * Shows a message-box style dialog with an optional system icon, a wrapping message label and a
 * row of right-aligned buttons, then sizes itself to fit them. The static ShowDialog overloads
 * create the form and show it modally. They log the caption, text and result, then dispose the
 * form before returning the DialogResult of the pressed button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// メッセージを表示し、押されたボタンを返すダイアログです。
    /// </summary>
    public class MessageForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.PictureBox iconPictureBox;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.FlowLayoutPanel buttonPanel;

        #region デザイナによって生成されたコード

        private void InitializeComponent()
        {
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // iconPictureBox
            // 
            this.iconPictureBox.Location = new System.Drawing.Point(12, 12);
            this.iconPictureBox.Name = "iconPictureBox";
            this.iconPictureBox.Size = new System.Drawing.Size(32, 32);
            this.iconPictureBox.TabIndex = 0;
            this.iconPictureBox.TabStop = false;
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new System.Drawing.Point(56, 16);
            this.messageLabel.MaximumSize = new System.Drawing.Size(420, 0);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(0, 12);
            this.messageLabel.TabIndex = 1;
            // 
            // buttonPanel
            // 
            this.buttonPanel.AutoSize = true;
            this.buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonPanel.Location = new System.Drawing.Point(12, 60);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(0, 0);
            this.buttonPanel.TabIndex = 2;
            // 
            // MessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 100);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.iconPictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public MessageForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            InitializeComponent();

            this.Text = caption;
            this.messageLabel.Text = text;
            // MessageBoxIcon aliases share values with these four cases, so Exclamation shows the
            // warning icon and Hand or Stop shows the error icon. None falls to the default
            // branch.
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    this.iconPictureBox.Image = SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Warning:
                    this.iconPictureBox.Image = SystemIcons.Warning.ToBitmap();
                    break;
                case MessageBoxIcon.Information:
                    this.iconPictureBox.Image = SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.Question:
                    this.iconPictureBox.Image = SystemIcons.Question.ToBitmap();
                    break;
                default:
                    // アイコンなしの場合はメッセージを左に詰める
                    this.iconPictureBox.Visible = false;
                    this.messageLabel.Left = this.iconPictureBox.Left;
                    break;
            }

            // 右から順に並ぶので、最後のボタンから追加する
            DialogResult[] results = GetResults(buttons);
            for (int i = results.Length - 1; i >= 0; i--)
            {
                Button button = new Button();
                button.DialogResult = results[i];
                button.Text = GetButtonText(results[i]);
                button.Size = new Size(75, 23);
                this.buttonPanel.Controls.Add(button);
                // The first result, Yes or OK, answers Enter, and the last, No or OK, answers
                // Escape. With a single OK button, both refer to the same button.
                if (i == 0)
                {
                    this.AcceptButton = button;
                }
                if (i == results.Length - 1)
                {
                    this.CancelButton = button;
                }
            }

            // The icon's bottom stays at 12 + 32 = 44 even when it is hidden, so the buttons sit
            // at y = 56 or lower; a taller wrapped message pushes them further down.
            int textBottom = Math.Max(this.iconPictureBox.Bottom, this.messageLabel.Bottom);
            // The label wraps at 420 pixels, so with the icon shown the width is at most 56 + 420
            // + 12 = 488 unless the button row is wider. It is never narrower than the current
            // client width.
            int width = Math.Max(this.messageLabel.Right, this.buttonPanel.Width) + 12;
            // The height leaves a 12-pixel gap above the button row and another below it.
            this.ClientSize = new Size(Math.Max(width, this.ClientSize.Width), textBottom + this.buttonPanel.Height + 24);
            this.buttonPanel.Location = new Point(this.ClientSize.Width - this.buttonPanel.Width - 12, textBottom + 12);
        }

        /// <summary>
        /// メッセージを表示し、押されたボタンを返します。
        /// </summary>
        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowDialog(null, text, caption, buttons, icon);
        }

        /// <summary>
        /// ownerの前面にメッセージを表示し、押されたボタンを返します。
        /// </summary>
        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Logger.Debug("caption=" + caption + ", text=" + text);
            // The using block disposes the form once ShowDialog returns, because closing a modal
            // form does not dispose it.
            using (MessageForm form = new MessageForm(text, caption, buttons, icon))
            {
                DialogResult result = form.ShowDialog(owner);
                Logger.Debug("DialogResult=" + result);
                return result;
            }
        }

        private static DialogResult[] GetResults(MessageBoxButtons buttons)
        {
            // Only YesNo gets two buttons; every other MessageBoxButtons value, such as OKCancel,
            // falls back to a single OK.
            if (buttons == MessageBoxButtons.YesNo)
            {
                return new DialogResult[] { DialogResult.Yes, DialogResult.No };
            }
            return new DialogResult[] { DialogResult.OK };
        }

        private static string GetButtonText(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Yes:
                    // The & makes Y the button's underlined access key.
                    return "はい(&Y)";
                case DialogResult.No:
                    return "いいえ(&N)";
                default:
                    return "OK";
            }
        }
    }
}
