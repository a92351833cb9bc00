/*
 * Starts the program from a command line that must contain the -f flag, keeps the remaining
 * arguments that are usable file paths, loads settings, and opens either the setup wizard or the
 * main sending form. SetRunType writes the run type into a static field, and Main reads it right
 * after each call. Settings are loaded and the run type is chosen twice: once before
 * ProcessController decides whether another instance blocks this run, and again after it allows
 * the run. The temporary directory is removed through Settings only when Main reaches its end;
 * every early return skips that step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace Meldaria
{
    static class Program
    {
        /// <summary>
        /// Holds the value written by the most recent SetRunType call, so it reflects the settings
        /// as they were loaded at that moment.
        /// </summary>
        private static RunType runType;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] arguments)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Logger.Init();
            Logger.Debug("args=" + String.Join(" ", arguments));
            
            // The arguments are copied into an ArrayList so that "-f" can be removed before the
            // rest are treated as file paths.
            ArrayList defaultArguments = new ArrayList(arguments);

            // Without -f the program exits before it logs anything further, loads settings or
            // shows any window.
            if (!defaultArguments.Contains("-f"))
            {
                return;
            }
            // Only the first "-f" is removed, so "-f a.tif" leaves just "a.tif".
            defaultArguments.Remove("-f");

            string[] TiffFiles = GetCheckedTiffFileList(defaultArguments);
            // Ends the run when nothing is left, for example when "-f" was the only argument or
            // every listed file was zero bytes.
            if (TiffFiles == null || TiffFiles.Length == 0)
            {
                return;
            }

            // 設定チェック0バイトのファイルを削除してから
            if (!InitSettings()) 
            {
                return;
            }
            // SetRunType reads element 0, which the length check above guarantees exists.
            SetRunType(TiffFiles);

            if (runType == RunType.ArgError)
            {
                Logger.Debug("Invalid Argument");
                return;
            }


            ProcessController processController = new ProcessController();

            // 起動済チェック
            if (!processController.IsInhibitRun(TiffFiles, runType))
            {
                //再チェック(※重要) 起動済だが、処理リストに入ってない場合など
                if (!InitSettings())
                {
                    return;
                }
                SetRunType(TiffFiles);

                // 初回起動
                if (runType == RunType.First)
                {
                    SettingWizardForm wizardForm = new SettingWizardForm();
                    Application.Run(wizardForm);

                    // The main form opens only if the wizard left FirstRun at False; otherwise the
                    // run ends without sending.
                    if (Settings.FirstRun == FirstRunType.False)
                    {
                        // SendCount is incremented before the main form opens, whatever the user
                        // then does in that form.
                        Settings.SendCount++;

                        MainForm mainForm = new MainForm(TiffFiles);
                        Application.Run(mainForm);
                    }
                }
                // 通常起動
                else if (runType == RunType.Normal)
                {
                    Settings.SendCount++;

                    MainForm mainForm = new MainForm(TiffFiles);
                    Application.Run(mainForm);
                }
                // 設定ウィザードから起動
                else if (runType == RunType.Wizard)
                {
                    // The "/w" argument opens only the wizard, so no main form is shown and
                    // nothing is sent in this run.
                    SettingWizardForm wizardForm = new SettingWizardForm();
                    Application.Run(wizardForm);
                }
                else if (runType == RunType.ArgError)
                {
                    Logger.Debug("Invalid Argument");
                    return;
                }
            }
            else
            {
                Logger.Debug("Process 重複 -> アプリケーション終了");
                return;
            }

            RemoveDirectory();
        }

        /// <summary>
        /// Shows the SettingException's own message, title, buttons and icon, then returns false so
        /// Main stops; other exception types are not caught here.
        /// </summary>
        private static bool InitSettings()
        {
            try
            {
                Settings.InitSettings();
            }
            catch (SettingException ex)
            {
                
                MessageForm.ShowDialog(ex.msg, ex.title, ex.buttons, ex.icon);
                
                return false;
            }
            return true;
        }

        /// <summary>
        /// "/w" in the first position overrides the first-run flag, so ["/w"] gives Wizard even
        /// when FirstRun is True.
        /// </summary>
        private static void SetRunType(string[] args)
        {
            //引数判定
            if (args[0] == "/w")
            {
                runType = RunType.Wizard;
            }
            else if (Settings.FirstRun == FirstRunType.True)
            {
                runType = RunType.First;
            }
            else
            {
                runType = RunType.Normal;
            }
        }

        /// <summary>
        /// 引数から先頭の要素を除いたファイル一覧を取得
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string[] GetFiles(string[] args)
        {
            // Copies every argument except the first, so [x, a, b] gives [a, b] and an empty input
            // gives an empty array.
            List<string> files = new List<string>();

            bool extraArg = true;
            foreach (string arg in args)
            {
                if (extraArg)
                {
                    extraArg = false;
                    continue;
                }
                files.Add(arg);
            }

            return files.ToArray();
        }

        /// <summary>
        /// テンポラリディレクトリの削除
        /// </summary>
        private static void RemoveDirectory()
        {
            // A failure here is only logged, so it does not stop the program from ending.
            try
            {
                Settings.RemoveDirectory();
            }
            catch(Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// ファイル一覧から、0バイトのファイルを除いて返す
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string[] GetCheckedTiffFileList(ArrayList args)
        {
            // Paths that do not exist are kept unchanged, which is how a "/w" argument reaches
            // SetRunType. Existing zero-byte files are deleted from disk and dropped from the
            // list.
            ArrayList checkedTiffFileList = new ArrayList();

            foreach (string tiffFilePath in args)
            {
                // If checking or deleting a path throws, that path is dropped and the loop
                // continues.
                try
                {
                    if (File.Exists(tiffFilePath))
                    {
                        FileInfo tiffFile = new FileInfo(tiffFilePath);
                        if (tiffFile.Length != 0)
                        {
                            checkedTiffFileList.Add(tiffFilePath);
                        }
                        else
                        {
                            File.Delete(tiffFilePath);
                        }
                    }
                    else
                    {
                        checkedTiffFileList.Add(tiffFilePath);
                    }
                }
                catch{}
            }

            // Any dropped path makes the counts differ, for example 3 arguments with one empty
            // file leaves 2 and shows the warning.
            if (args.Count != checkedTiffFileList.Count)
            {
                MessageBox.Show(null, "0バイトのファイルが含まれています。",
                        "EVDEFEN Driver ",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
            }

            return (string[])checkedTiffFileList.ToArray(typeof(string));
        }

    }
}
