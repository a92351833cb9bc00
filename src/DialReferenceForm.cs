/*
 * Dialog for searching, adding, changing and deleting destinations, each a name paired with a dial
 * sequence, and for choosing one to pass to the MainForm. Data work goes through a
 * DialReferenceController created with this form. The form exposes public methods that replace,
 * insert, move or remove list entries and update the count label. The list holds names only, and
 * the dial sequence for a name is fetched from the controller whenever it is needed. Choosing a
 * destination calls MainForm.SetDial and closes the dialog with OK; the close button cancels it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// 宛先(名称とダイヤル手順)を検索、登録、変更、削除、選択するダイアログです。
    /// </summary>
    public class DialReferenceForm : System.Windows.Forms.Form
    {
        private MainForm mainForm;
        private DialReferenceController dialReferenceController;

        private System.Windows.Forms.TextBox searchTextBox;
        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.ListBox nameListBox;
        private System.Windows.Forms.Label countLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox dialTextBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button updateButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button selectButton;
        private System.Windows.Forms.Button closeButton;

        #region デザイナによって生成されたコード

        private void InitializeComponent()
        {
            this.searchTextBox = new System.Windows.Forms.TextBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.nameListBox = new System.Windows.Forms.ListBox();
            this.countLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dialTextBox = new System.Windows.Forms.TextBox();
            this.addButton = new System.Windows.Forms.Button();
            this.updateButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.selectButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // searchTextBox
            // 
            this.searchTextBox.Location = new System.Drawing.Point(12, 12);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(237, 19);
            this.searchTextBox.TabIndex = 0;
            // 
            // searchButton
            // 
            this.searchButton.Location = new System.Drawing.Point(255, 10);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(75, 23);
            this.searchButton.TabIndex = 1;
            this.searchButton.Text = "検索";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // nameListBox
            // 
            this.nameListBox.FormattingEnabled = true;
            this.nameListBox.ItemHeight = 12;
            this.nameListBox.Location = new System.Drawing.Point(12, 39);
            this.nameListBox.Name = "nameListBox";
            this.nameListBox.Size = new System.Drawing.Size(237, 160);
            this.nameListBox.TabIndex = 2;
            this.nameListBox.SelectedIndexChanged += new System.EventHandler(this.nameListBox_SelectedIndexChanged);
            this.nameListBox.DoubleClick += new System.EventHandler(this.nameListBox_DoubleClick);
            // 
            // countLabel
            // 
            this.countLabel.AutoSize = true;
            this.countLabel.Location = new System.Drawing.Point(12, 205);
            this.countLabel.Name = "countLabel";
            this.countLabel.Size = new System.Drawing.Size(0, 12);
            this.countLabel.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 229);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "名称";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(93, 226);
            this.nameTextBox.MaxLength = 255;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(237, 19);
            this.nameTextBox.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 254);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "ダイヤル手順";
            // 
            // dialTextBox
            // 
            this.dialTextBox.Location = new System.Drawing.Point(93, 251);
            this.dialTextBox.MaxLength = 255;
            this.dialTextBox.Name = "dialTextBox";
            this.dialTextBox.Size = new System.Drawing.Size(237, 19);
            this.dialTextBox.TabIndex = 7;
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(255, 39);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 8;
            this.addButton.Text = "追加";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // updateButton
            // 
            this.updateButton.Enabled = false;
            this.updateButton.Location = new System.Drawing.Point(255, 68);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(75, 23);
            this.updateButton.TabIndex = 9;
            this.updateButton.Text = "変更";
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new System.EventHandler(this.updateButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Enabled = false;
            this.deleteButton.Location = new System.Drawing.Point(255, 97);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 10;
            this.deleteButton.Text = "削除";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // selectButton
            // 
            this.selectButton.Enabled = false;
            this.selectButton.Location = new System.Drawing.Point(174, 282);
            this.selectButton.Name = "selectButton";
            this.selectButton.Size = new System.Drawing.Size(75, 23);
            this.selectButton.TabIndex = 11;
            this.selectButton.Text = "選択";
            this.selectButton.UseVisualStyleBackColor = true;
            this.selectButton.Click += new System.EventHandler(this.selectButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(255, 282);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 12;
            this.closeButton.Text = "閉じる";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // DialReferenceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(342, 317);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.selectButton);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.updateButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.dialTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.countLabel);
            this.Controls.Add(this.nameListBox);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.searchTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialReferenceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "宛先参照";
            this.Load += new System.EventHandler(this.DialReferenceForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public DialReferenceForm(MainForm mainForm)
        {
            InitializeComponent();

            this.mainForm = mainForm;
            this.dialReferenceController = new DialReferenceController(this);
        }

        /// <summary>
        /// 件数の表示を更新する
        /// </summary>
        /// <param name="matchCount">検索に一致した件数</param>
        /// <param name="allCount">全件数</param>
        public void SetCountLabel(int matchCount, int allCount)
        {
            Logger.Debug("matchCount=" + matchCount + ", allCount=" + allCount);
            // For example, 3 matches out of 10 entries reads "3 / 10 件".
            this.countLabel.Text = matchCount + " / " + allCount + " 件";
        }

        /// <summary>
        /// 一覧を入れ替える
        /// </summary>
        public void RefreshAllItem(object[] names)
        {
            Logger.Debug("count=" + names.Length);
            // Replaces the whole list with the given names, in the order given; any previous
            // selection is lost.
            this.nameListBox.Items.Clear();
            this.nameListBox.Items.AddRange(names);
        }

        public void AddItem(int index, string name)
        {
            Logger.Debug("index=" + index + ", name=" + name);
            // Inserts at the given position rather than appending, so the caller decides where the
            // name falls in the list order.
            this.nameListBox.Items.Insert(index, name);
        }

        public void RenameItem(int oldIndex, int newIndex, string name)
        {
            Logger.Debug("oldIndex=" + oldIndex + ", newIndex=" + newIndex + ", name=" + name);
            // Removes before inserting, so newIndex counts positions after the removal. Renaming
            // entry 0 of [A, B, C] to D with newIndex 2 gives [B, C] and then [B, C, D].
            this.nameListBox.Items.RemoveAt(oldIndex);
            // When the index changes, assigning SelectedIndex below raises SelectedIndexChanged,
            // which refills the name and dial boxes from the controller.
            this.nameListBox.Items.Insert(newIndex, name);
            // 変更した宛先を選択したままにする
            this.nameListBox.SelectedIndex = newIndex;
        }

        public void RemoveItem(int index)
        {
            Logger.Debug("index=" + index);
            this.nameListBox.Items.RemoveAt(index);
        }

        /// <summary>
        /// 選択中の宛先をダイヤル手順、名称として送信画面に設定して閉じる
        /// </summary>
        private void SelectDial()
        {
            // The cast yields null when nothing is selected. Both callers arrive here only with an
            // entry selected: through the select button, which is enabled only then, or through
            // the index check on double-click.
            string name = (string)this.nameListBox.SelectedItem;
            this.mainForm.SetDial(this.dialReferenceController.SelectDialByName(name), name);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        ////////////////////////// //////////////////////////
        #region event methods
        ////////////////////////// //////////////////////////

        private void DialReferenceForm_Load(object sender, EventArgs e)
        {
            // Calls Select with no search text to fill the list when the dialog opens.
            this.dialReferenceController.Select();
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            this.dialReferenceController.Select(this.searchTextBox.Text);
        }

        private void nameListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Update, delete and select all need a current entry, so they follow the selection.
            // When the selection clears, the name and dial boxes keep their last text.
            bool selected = this.nameListBox.SelectedIndex >= 0;
            this.updateButton.Enabled = selected;
            this.deleteButton.Enabled = selected;
            this.selectButton.Enabled = selected;
            if (selected)
            {
                string name = (string)this.nameListBox.SelectedItem;
                this.nameTextBox.Text = name;
                this.dialTextBox.Text = this.dialReferenceController.SelectDialByName(name);
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Only DialReferenceException is caught and shown; any other exception leaves the
                // handler.
                this.dialReferenceController.Insert(this.nameTextBox.Text, this.dialTextBox.Text);
            }
            catch (DialReferenceException ex)
            {
                MessageForm.ShowDialog(this, ex.Message, "EVDEFEN Driver ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void updateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The selected name identifies the entry to change, while the two boxes carry its
                // new name and dial sequence.
                this.dialReferenceController.Update((string)this.nameListBox.SelectedItem, this.nameTextBox.Text, this.dialTextBox.Text);
            }
            catch (DialReferenceException ex)
            {
                MessageForm.ShowDialog(this, ex.Message, "EVDEFEN Driver ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            string name = (string)this.nameListBox.SelectedItem;
            DialogResult dr = MessageForm.ShowDialog(this,
                name + "\n\nを削除します。\n\nよろしいですか？",
                "EVDEFEN Driver ",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation);
            // Anything but Yes leaves the entry untouched, including Escape, which MessageForm
            // maps to its last button, No.
            if (dr != DialogResult.Yes)
            {
                return;
            }
            try
            {
                this.dialReferenceController.Delete(name);
            }
            catch (DialReferenceException ex)
            {
                MessageForm.ShowDialog(this, ex.Message, "EVDEFEN Driver ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void selectButton_Click(object sender, EventArgs e)
        {
            this.SelectDial();
        }

        private void nameListBox_DoubleClick(object sender, EventArgs e)
        {
            if (this.nameListBox.SelectedIndex >= 0)
            {
                this.SelectDial();
            }
        }

        #endregion
    }
}
