/*
 * A WinForms user control for viewing and editing log-collection settings. The constructor loads
 * values from Settings into the controls, the checkbox and folder-button handlers update the two
 * enum properties and the path text boxes, and WriteSettings copies everything back to Settings
 * when the host calls it. The CollectData and OutputProcessLog setters are the single place that
 * turns an enum value into check and enabled states. The check handlers turn check states back
 * into enum values, so the two directions can call each other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace Meldaria
{
	/// <summary>
	///  ログ設定用コントロール
	/// </summary>
	public class LogSettingsControl: System.Windows.Forms.UserControl
	{
		/// <summary>
		///  ログ収集データ種別
		/// </summary>
		CollectDataType collectData;
		/// <summary>
		///  ログ収集データ種別
		/// </summary>
		CollectDataType CollectData
		{
			get
			{
				return collectData;
			}
			set
			{
				// Assigning Checked below raises CheckedChanged whenever the value really changes,
				// which re-enters CheckChanged and this setter. The outer call then finishes with
				// the same assignments, so the controls end up matching the stored value. A value
				// matching none of the four branches is stored but leaves the controls as they
				// were.
				collectData = value;
				if (collectData == CollectDataType.None)
				{
					sendLogCheckBox.Checked = false;
					sendFileCheckBox.Checked = false;
					sendFileCheckBox.Enabled = false;
					sendLogFileTextBox.Enabled = false;
					sendFileDirectoryTextBox.Enabled = false;
					sendLogFileSetButton.Enabled = false;
					sendFileDirectorySetButton.Enabled = false;
				}
				else if (collectData == CollectDataType.Log)
				{
					sendLogCheckBox.Checked = true;
					sendFileCheckBox.Checked = false;
					sendFileCheckBox.Enabled = true;
					sendLogFileTextBox.Enabled = true;
					sendFileDirectoryTextBox.Enabled = false;
					sendLogFileSetButton.Enabled = true;
					sendFileDirectorySetButton.Enabled = false;
				}
				else if (collectData == CollectDataType.Files)
				{
					sendLogCheckBox.Checked = false;
					sendFileCheckBox.Checked = true;
					// In the Files state the send-file box is checked but disabled, so it cannot
					// be unchecked on its own. The directory box and its button are disabled as
					// well.
					sendFileCheckBox.Enabled = false;
					sendLogFileTextBox.Enabled = false;
					sendFileDirectoryTextBox.Enabled = false;
					sendLogFileSetButton.Enabled = false;
					sendFileDirectorySetButton.Enabled = false;
				}
				else if (collectData == CollectDataType.LogAndFiles)
				{
					sendLogCheckBox.Checked = true;
					sendFileCheckBox.Checked = true;
					sendFileCheckBox.Enabled = true;
					sendLogFileTextBox.Enabled = true;
					sendFileDirectoryTextBox.Enabled = true;
					sendLogFileSetButton.Enabled = true;
					sendFileDirectorySetButton.Enabled = true;
				}
			}
		}

		/// <summary>
		///  処理ログ出力有無
		/// </summary>
		OutputProcessLogType outputProcessLog;
		/// <summary>
		///  処理ログ出力有無
		/// </summary>
		OutputProcessLogType OutputProcessLog
		{
			get
			{
				return outputProcessLog;
			}
			set
			{
				// As with CollectData, setting Checked can raise
				// processLogCheckBox_CheckedChanged, which assigns the same value again and ends
				// there.
				outputProcessLog = value;
				if (outputProcessLog == OutputProcessLogType.True)
				{
					processLogCheckBox.Checked = true;
					processLogTextBox.Enabled = true;
					processLogFileSetButton.Enabled = true;
				}
				else if (outputProcessLog == OutputProcessLogType.False)
				{
					processLogCheckBox.Checked = false;
					processLogTextBox.Enabled = false;
					processLogFileSetButton.Enabled = false;
				}
			}
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LogSettingsControl()
		{
			// InitializeComponent must run first, because ReadSettings writes to controls it
			// creates.
			InitializeComponent();

			// 設定を読み込む
			ReadSettings();
		}
		/// <summary>
		///  設定値を読み込みコントロールに反映する
		/// </summary>
		private void ReadSettings()
		{
			// CollectData goes through its setter so the check and enabled states follow the
			// stored value before the path texts are filled in.
			CollectData = Settings.CollectData;
			sendLogFileTextBox.Text = Settings.SendLogFile;
			sendFileDirectoryTextBox.Text = Settings.SendFileDirectory;
			OutputProcessLog = Settings.OutputProcessLog;
			processLogTextBox.Text = Settings.ProcessLogFile;
		}
		/// <summary>
		///  入力値を設定値へ反映する
		/// </summary>
		public void WriteSettings()
		{
			// Values are copied as they are, with no check, so callers that want validation must
			// call VerifySettings first.
			Settings.CollectData = CollectData;
			Settings.SendLogFile = sendLogFileTextBox.Text;
			Settings.SendFileDirectory = sendFileDirectoryTextBox.Text;
			Settings.OutputProcessLog = OutputProcessLog;
			Settings.ProcessLogFile = processLogTextBox.Text;
		}
		/// <summary>
		///  設定値を確認する。
		/// </summary>
		public bool VerifySettings()
		{
			// すべて正常値！
			return true;
		}
		/// <summary>
		///  入力チェックを行う。
		/// </summary>
		private void CheckChanged()
		{
			// The four conditions cover every combination of the two boxes, so exactly one
			// applies. For example, log checked and file unchecked gives Log.
			if ((!sendLogCheckBox.Checked) && (!sendFileCheckBox.Checked))
			{
				CollectData = CollectDataType.None;
			}
			if ((sendLogCheckBox.Checked) && (!sendFileCheckBox.Checked))
			{
				CollectData = CollectDataType.Log;
			}
			if ((!sendLogCheckBox.Checked) && (sendFileCheckBox.Checked))
			{
				CollectData = CollectDataType.Files;
			}
			if ((sendLogCheckBox.Checked) && (sendFileCheckBox.Checked))
			{
				CollectData = CollectDataType.LogAndFiles;
			}
		}

		private void sendLogCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckChanged();
		}

		private void sendFileCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckChanged();
		}

		private void sendLogFileSetButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.Description = "フォルダを選択してください";
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				Logger.Debug("select folder path=" + dialog.SelectedPath);
				// Only a folder is chosen; the file name is fixed. For example, choosing C:\logs
				// yields C:\logs\tgdriver.log.
				sendLogFileTextBox.Text = Path.Combine(dialog.SelectedPath, "tgdriver.log");
			}
		}

		private void sendFileDirectorySetButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.Description = "フォルダを選択してください";
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				Logger.Debug("select folder path=" + dialog.SelectedPath);
				// The selected folder is stored as is, with no file name appended.
				sendFileDirectoryTextBox.Text = dialog.SelectedPath;
			}
		}

		private void processLogCheckBox_CheckedChanged(object sender, EventArgs e)
		{
            // Only two states are produced here, so OutputProcessLog never receives any other
            // value from the UI.
            if (processLogCheckBox.Checked)
			{
				OutputProcessLog = OutputProcessLogType.True;
			}
			else
			{
				OutputProcessLog = OutputProcessLogType.False;
			}
		}

		private void processLogFileSetButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.Description = "フォルダを選択してください";
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				Logger.Debug("select folder path=" + dialog.SelectedPath);
				// The same pattern as the send log, with process.log appended to the chosen
				// folder.
				processLogTextBox.Text = Path.Combine(dialog.SelectedPath, "process.log");
			}
		}
		/// <summary>
		/// 使用しているすべてのリソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			// When disposing is true, the designer container is disposed if one exists. The base
			// class then handles the child controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.sendLogCheckBox = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.sendLogFileTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.sendFileCheckBox = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.sendFileDirectoryTextBox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.sendLogFileSetButton = new System.Windows.Forms.Button();
			this.sendFileDirectorySetButton = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.processLogTextBox = new System.Windows.Forms.TextBox();
			this.processLogFileSetButton = new System.Windows.Forms.Button();
			this.processLogCheckBox = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// sendLogCheckBox
			// 
			this.sendLogCheckBox.AutoSize = true;
			this.sendLogCheckBox.Location = new System.Drawing.Point(3, 3);
			this.sendLogCheckBox.Name = "sendLogCheckBox";
			this.sendLogCheckBox.Size = new System.Drawing.Size(99, 16);
			this.sendLogCheckBox.TabIndex = 0;
			this.sendLogCheckBox.Text = "送信ログを収集";
			this.sendLogCheckBox.UseVisualStyleBackColor = true;
			this.sendLogCheckBox.CheckedChanged += new System.EventHandler(this.sendLogCheckBox_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(39, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(197, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "送信履歴が必要な場合にチェックします。";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(21, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(57, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "ログファイル";
			// 
			// sendLogFileTextBox
			// 
			this.sendLogFileTextBox.Location = new System.Drawing.Point(144, 37);
			this.sendLogFileTextBox.Name = "sendLogFileTextBox";
			this.sendLogFileTextBox.ReadOnly = true;
			this.sendLogFileTextBox.Size = new System.Drawing.Size(156, 19);
			this.sendLogFileTextBox.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(39, 59);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(271, 24);
			this.label3.TabIndex = 4;
			this.label3.Text = "ログファイル名をフルパスで指定します。\r\nログはここで指定したファイルにCSV形式で記録されます。";
			// 
			// sendFileCheckBox
			// 
			this.sendFileCheckBox.AutoSize = true;
			this.sendFileCheckBox.Location = new System.Drawing.Point(3, 101);
			this.sendFileCheckBox.Name = "sendFileCheckBox";
			this.sendFileCheckBox.Size = new System.Drawing.Size(115, 16);
			this.sendFileCheckBox.TabIndex = 5;
			this.sendFileCheckBox.Text = "送信ファイルも収集";
			this.sendFileCheckBox.UseVisualStyleBackColor = true;
			this.sendFileCheckBox.CheckedChanged += new System.EventHandler(this.sendFileCheckBox_CheckedChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(39, 120);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(263, 12);
			this.label4.TabIndex = 6;
			this.label4.Text = "送信済みファイルの履歴も必要な場合にチェックします。";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(21, 138);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(72, 12);
			this.label5.TabIndex = 7;
			this.label5.Text = "ログディレクトリ";
			// 
			// sendFileDirectoryTextBox
			// 
			this.sendFileDirectoryTextBox.Location = new System.Drawing.Point(144, 135);
			this.sendFileDirectoryTextBox.Name = "sendFileDirectoryTextBox";
			this.sendFileDirectoryTextBox.ReadOnly = true;
			this.sendFileDirectoryTextBox.Size = new System.Drawing.Size(156, 19);
			this.sendFileDirectoryTextBox.TabIndex = 8;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(39, 157);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(312, 24);
			this.label6.TabIndex = 9;
			this.label6.Text = "送信済みファイルを収集する既存のディレクトリをフルパスで指定します。ファイルはここで指定したディレクトリに保存されます。";
			// 
			// sendLogFileSetButton
			// 
			this.sendLogFileSetButton.Location = new System.Drawing.Point(306, 35);
			this.sendLogFileSetButton.Name = "sendLogFileSetButton";
			this.sendLogFileSetButton.Size = new System.Drawing.Size(45, 23);
			this.sendLogFileSetButton.TabIndex = 4;
			this.sendLogFileSetButton.Text = "参照";
			this.sendLogFileSetButton.UseVisualStyleBackColor = true;
			this.sendLogFileSetButton.Click += new System.EventHandler(this.sendLogFileSetButton_Click);
			// 
			// sendFileDirectorySetButton
			// 
			this.sendFileDirectorySetButton.Location = new System.Drawing.Point(306, 133);
			this.sendFileDirectorySetButton.Name = "sendFileDirectorySetButton";
			this.sendFileDirectorySetButton.Size = new System.Drawing.Size(45, 23);
			this.sendFileDirectorySetButton.TabIndex = 11;
			this.sendFileDirectorySetButton.Text = "参照";
			this.sendFileDirectorySetButton.UseVisualStyleBackColor = true;
			this.sendFileDirectorySetButton.Click += new System.EventHandler(this.sendFileDirectorySetButton_Click);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(21, 236);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(81, 12);
			this.label7.TabIndex = 12;
			this.label7.Text = "処理ログファイル";
			// 
			// processLogTextBox
			// 
			this.processLogTextBox.Location = new System.Drawing.Point(144, 233);
			this.processLogTextBox.Name = "processLogTextBox";
			this.processLogTextBox.ReadOnly = true;
			this.processLogTextBox.Size = new System.Drawing.Size(156, 19);
			this.processLogTextBox.TabIndex = 13;
			// 
			// processLogFileSetButton
			// 
			this.processLogFileSetButton.Location = new System.Drawing.Point(306, 231);
			this.processLogFileSetButton.Name = "processLogFileSetButton";
			this.processLogFileSetButton.Size = new System.Drawing.Size(45, 23);
			this.processLogFileSetButton.TabIndex = 14;
			this.processLogFileSetButton.Text = "参照";
			this.processLogFileSetButton.UseVisualStyleBackColor = true;
			this.processLogFileSetButton.Click += new System.EventHandler(this.processLogFileSetButton_Click);
			// 
			// processLogCheckBox
			// 
			this.processLogCheckBox.AutoSize = true;
			this.processLogCheckBox.Location = new System.Drawing.Point(4, 199);
			this.processLogCheckBox.Name = "processLogCheckBox";
			this.processLogCheckBox.Size = new System.Drawing.Size(99, 16);
			this.processLogCheckBox.TabIndex = 15;
			this.processLogCheckBox.Text = "処理ログを収集";
			this.processLogCheckBox.UseVisualStyleBackColor = true;
			this.processLogCheckBox.CheckedChanged += new System.EventHandler(this.processLogCheckBox_CheckedChanged);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(39, 218);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(197, 12);
			this.label8.TabIndex = 16;
			this.label8.Text = "処理履歴が必要な場合にチェックします。";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(39, 255);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(271, 24);
			this.label9.TabIndex = 17;
			this.label9.Text = "ログファイル名をフルパスで指定します。\r\nログはここで指定したファイルにCSV形式で記録されます。";
			// 
			// LogSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.processLogCheckBox);
			this.Controls.Add(this.processLogFileSetButton);
			this.Controls.Add(this.processLogTextBox);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.sendFileDirectorySetButton);
			this.Controls.Add(this.sendLogFileSetButton);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.sendFileDirectoryTextBox);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.sendFileCheckBox);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.sendLogFileTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.sendLogCheckBox);
			this.Name = "LogSettingsControl";
			this.Size = new System.Drawing.Size(354, 282);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox sendLogCheckBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// The three path text boxes are read-only, so their text changes only through ReadSettings
		/// or the folder buttons.
		/// </summary>
		private System.Windows.Forms.TextBox sendLogFileTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox sendFileCheckBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox sendFileDirectoryTextBox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button sendLogFileSetButton;
		private System.Windows.Forms.Button sendFileDirectorySetButton;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox processLogTextBox;
		private System.Windows.Forms.Button processLogFileSetButton;
		private System.Windows.Forms.CheckBox processLogCheckBox;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
	}
}
