/*
 * Dialog that renames one attachment, chosen by its position in the attachment controller. The
 * constructor fills the text box from that item. OK checks the typed name in two steps and calls
 * RenameItem only after both pass. Cancel or Esc closes with DialogResult.Cancel and renames
 * nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// 添付ファイル名を変更するダイアログです。
    /// </summary>
    public class RenameFileForm : System.Windows.Forms.Form
    {
        private AttachmentController attachmentController;
        /// <summary>
        /// Position of the item to rename; it is used both to fill the text box and in the
        /// RenameItem call.
        /// </summary>
        private int index;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        #region デザイナによって生成されたコード

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "ファイル名";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(71, 12);
            this.nameTextBox.MaxLength = 200;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(261, 19);
            this.nameTextBox.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(176, 43);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(257, 43);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // RenameFileForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(344, 78);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameFileForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ファイル名変更";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public RenameFileForm(AttachmentController attachmentController, int index)
        {
            Logger.Debug("index=" + index);
            InitializeComponent();

            this.attachmentController = attachmentController;
            this.index = index;
            this.nameTextBox.Text = this.attachmentController.GetItem(index).ToString();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string name = this.nameTextBox.Text;
            // On either failed check the dialog stays open with focus back in the text box, so the
            // user can correct the name without reopening.
            if (!Settings.VerifyAttachmentFileName(name))
            {
                MessageForm.ShowDialog(this, "ファイル名を入力してください", "EVDEFEN Driver ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.nameTextBox.Focus();
                return;
            }
            if (!this.attachmentController.IsValidFileName(name))
            {
                MessageForm.ShowDialog(this, "ファイル名に使用できない文字が含まれています", "EVDEFEN Driver ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.nameTextBox.Focus();
                return;
            }

            this.attachmentController.RenameItem(this.index, name);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
