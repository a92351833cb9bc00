/*
 * Runs an external Setup.exe as a custom installer step. The constructor fixes the program folder
 * once. Install and Uninstall each start Setup.exe from that folder with fixed command-line
 * switches, wait for it to exit and map its exit code to success or an InstallException. Exit
 * codes 0 and 2 count as success; every other code, including the cancel code, fails the step.
 * Commit and Rollback only add logging around the base behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace Meldaria
{
    /// <summary>
    /// The attribute makes the installer tooling find this class and run it as a custom action
    /// installer.
    /// </summary>
    [RunInstaller(true)]
    public class MeldariaInstaller : Installer
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Folder that holds Setup.exe. It is set once in the constructor, and Install and
        /// Uninstall use it both as the executable's location and as the process working directory.
        /// </summary>
        private string programDirectory = null;

        /// <summary>
        /// Exit codes Setup.exe can return, compared against Process.ExitCode in Install and
        /// Uninstall; any code not listed here falls to the default branch of the switch and fails
        /// the step.
        /// </summary>
        public struct DRIVER_CODE
        {
            public const int SETUP_SUCCESS = 0;                 // 正常終了
            public const int SETUP_USER_CANCEL = 1;             // ユーザ中止
            public const int SETUP_INVALID_OPERATION = 2;       // 無効な操作
            public const int SETUP_READINIFILE_ERROR = 3;       // setup.iniの読み込みエラー
            public const int SETUP_INTERNAL_ERROR = -1;         // 内部エラー
        }

        /// <summary>
        /// Releases the container created in InitializeComponent before the base installer disposes
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナのサポートに必要なメソッドです。 
        /// このメソッドの内容をコード エディタで変更しないでください。 
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MeldariaInstaller()
        {
            // Runs first so that the container exists by the time Dispose may be called.
            InitializeComponent();
            // Setup.exe is looked up under Program Files\CALTEVEX Communications\TG Driver.
            // Settings resets InstallPath to a different folder name, so the two paths do not
            // match.
            programDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // The three steps give the Program Files path followed by two fixed subfolder levels,
            // with Path.Combine inserting the separators.
            programDirectory = Path.Combine(programDirectory, "CALTEVEX Communications");
            programDirectory = Path.Combine(programDirectory, "TG Driver");

            // Logger.Init is called before the first Logger.Debug, so the folder line and every
            // later installer phase can be logged.
            Logger.Init();
            Logger.Debug("ProgramDirectory=" + programDirectory);
        }

        /// <summary>
        /// ドライバインストール
        /// </summary>
        /// <param name="savedState"></param>
        public override void Install(IDictionary savedState)
        {
            Logger.Debug("Install start");
            // The base Install runs before Setup.exe starts, so nested installers and the saved
            // state are handled first.
            base.Install(savedState);

            //プロセスを作成するとき、Processクラスを使う
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            // Every failure inside this block ends up in the catch below, including the
            // InstallException thrown by the exit-code switch. The catch logs the message and
            // throws a new InstallException with the same text.
            try
            {
                //起動するファイル名を指定する（拡張子exeは省略できない）
                System.Diagnostics.ProcessStartInfo psInfo = new System.Diagnostics.ProcessStartInfo(Path.Combine(programDirectory, "Setup.exe"), "/NoStartMsg /NoFinishMsg /NoErrMsg");

                Logger.Debug("WorkingDirectory=" + programDirectory);
                // Setup.exe runs with its own folder as the working directory, so relative paths
                // it opens resolve there instead of in the installer host's folder.
                psInfo.WorkingDirectory = programDirectory;
                p.StartInfo = psInfo;

                Logger.Debug("Process Start");
                // If Setup.exe is missing or cannot be started, Start throws, and the catch turns
                // that into an InstallException.
                p.Start();

                //プロセスが終了するまで待機する
                p.WaitForExit();
                Logger.Debug("Process End");

                // ExitCode can only be read after the process has exited, which is why WaitForExit
                // above comes first; WaitForExit has no timeout and blocks until Setup.exe ends.
                Logger.Debug("Process ExitCode=" + p.ExitCode);
                // Example: exit code 1 throws the cancel message; 3, -1 or an unlisted value such
                // as 5 throws the general error message; 0 or 2 reach the break, and Install
                // finishes normally.
                switch (p.ExitCode)
                {
                    case DRIVER_CODE.SETUP_USER_CANCEL:
                        throw new InstallException("キャンセルされたためインストールを終了します (code=" + p.ExitCode + ")");
                    case DRIVER_CODE.SETUP_READINIFILE_ERROR:
                    case DRIVER_CODE.SETUP_INTERNAL_ERROR:
                    default:
                        throw new InstallException("ドライバのインストール中にエラーが発生しました (code=" + p.ExitCode + ")");
                    // Case order has no effect in a C# switch, so 0 and 2 still reach the break
                    // even though they are listed after default.
                    case DRIVER_CODE.SETUP_SUCCESS:
                    case DRIVER_CODE.SETUP_INVALID_OPERATION:
                        break;
                }
            }
            catch(Exception ex){
                Logger.Debug(ex.Message);
                // Only the message text is carried over; the original exception is not attached as
                // an inner exception.
                throw new InstallException(ex.Message);
            }
            finally
            {
                // Releases the process resources whether Setup.exe succeeded, failed or never
                // started.
                p.Dispose();
            }
            Logger.Debug("Install end");
        }

        /// <summary>
        /// ドライバーアンインストール
        /// </summary>
        /// <param name="savedState"></param>
        public override void Uninstall(IDictionary savedState)
        {
            Logger.Debug("Uninstall start");
            // Mirrors Install: base.Uninstall runs first, then Setup.exe is started with the extra
            // /UnInstall switch in front of the same switches, so a cancelled uninstall also
            // throws.
            base.Uninstall(savedState);

            //プロセスを作成するとき、Processクラスを使う
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                //起動するファイル名を指定する（拡張子exeは省略できない）
                System.Diagnostics.ProcessStartInfo psInfo = new System.Diagnostics.ProcessStartInfo(Path.Combine(programDirectory, "Setup.exe"), "/UnInstall /NoStartMsg /NoFinishMsg /NoErrMsg");

                Logger.Debug("WorkingDirectory=" + programDirectory);
                psInfo.WorkingDirectory = programDirectory;
                p.StartInfo = psInfo;

                Logger.Debug("Process Start");
                p.Start();

                //プロセスが終了するまで待機する
                p.WaitForExit();
                Logger.Debug("Process End");

                Logger.Debug("Process ExitCode=" + p.ExitCode);
                // Same mapping as Install: 0 and 2 succeed, 1 reports a cancel, and any other code
                // reports an error.
                switch (p.ExitCode)
                {
                    case DRIVER_CODE.SETUP_USER_CANCEL:
                        throw new InstallException("キャンセルされたためアンインストールを終了します (code=" + p.ExitCode + ")");
                    case DRIVER_CODE.SETUP_READINIFILE_ERROR:
                    case DRIVER_CODE.SETUP_INTERNAL_ERROR:
                    default:
                        throw new InstallException("ドライバのアンインストール中にエラーが発生しました (code=" + p.ExitCode + ")");
                    case DRIVER_CODE.SETUP_SUCCESS:
                    case DRIVER_CODE.SETUP_INVALID_OPERATION:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Debug(ex.Message);
                throw new InstallException(ex.Message);
            }
            finally
            {
                p.Dispose();
            }
            Logger.Debug("Uninstall end");
        }

        /// <summary>
        /// Only logs around the base Commit; no external program runs at this stage.
        /// </summary>
        public override void Commit(IDictionary savedState)
        {
            Logger.Debug("Commit start");
            base.Commit(savedState);
            Logger.Debug("Commit end");
        }

        /// <summary>
        /// Only logs around the base Rollback; Setup.exe is not called here.
        /// </summary>
        public override void Rollback(IDictionary savedState)
        {
            Logger.Debug("Rollback start");
            base.Rollback(savedState);
            Logger.Debug("Rollback end");
        }
    }
}
