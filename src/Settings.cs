/*
 * Holds the driver's per-user configuration in static fields, loaded from a registry key under the
 * current user and written back to it. InitSettings must run before anything else uses these
 * values. It reads the installed version from the machine's uninstall entries, resolves the
 * install and data folders, creates the Temp folder, loads each value and replaces out-of-range
 * values through the checking methods. It then reads two strings from an ini file in the install
 * folder. Getters return only the cached fields, each setter writes to the registry at once with
 * the two passwords encrypted, and path properties are rebuilt from the two folders on every read.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Data;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// レジストリ情報格納用クラス
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Full key path starting with the hive name, which is the form Registry.GetValue and
        /// Registry.SetValue take; SetValue creates the key if it does not exist yet.
        /// </summary>
        private static String registryPath = Registry.CurrentUser.Name + "\\Software\\CALTEVEX Communications\\TG Driver";

        /// <summary>
        /// Install folder, read from the InstallPath value; InitSettings replaces it with a default
        /// under Program Files when that folder does not exist.
        /// </summary>
        private static String applicationRoot;
        /// <summary>
        /// Per-user data folder, read from the ApplicationData value; TemporaryDirectory and
        /// DatFilePath are built from it.
        /// </summary>
        private static String applicationData;

        /// <summary>
        /// Cached copies of the registry values. Each one is filled by InitSettings and changed
        /// through its property, whose setter also writes the registry, so memory and registry
        /// agree after every assignment through a property.
        /// </summary>
        private static FirstRunType firstRun;
        private static int sendCount;
        private static SubjectType subjectMode;
        private static String templateFilePath;
        private static String mailAddress;
        private static String ifaxUserId;
        private static String ifaxPassword;
        private static String destFileDirectory;
        private static String smtpServer;
        private static int smtpPort;
        private static UseSmtpAuthType useSmtpAuth;
        private static String smtpAuthUserId;
        private static String smtpAuthPassword;
        private static int warningSize;
        private static CollectDataType collectData;
        private static String sendLogFile;
        private static String sendFileDirectory;
        private static OutputProcessLogType outputProcessLog;
        private static String processLogFile;
        /// <summary>
        /// Filled only by InitSettings from the uninstall entry; there is no setter, and the value
        /// is never written to the registry.
        /// </summary>
        private static String version;

        /// <summary>
        /// These two strings come from the SpecialWords section of the ini file rather than from
        /// the registry, and they have no setters.
        /// </summary>
        private static String beforeString;
        private static String afterString;
        private static UseEncryptType useEncrypt;
        private static String cerFilePath;

        /// <summary>
        /// iniファイル読み込み
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// ドライバ-インストールパス(アンインストールレジストリから取得する。アプリケーションルートの代わり)
        /// </summary>

        public static String ApplicationRoot
        {
            // Empty or null until InitSettings has run.
            get { return applicationRoot; }
        }

        /// <summary>
        /// アプリケーションデータパス(ユーザーごとのアプリケーションフォルダー)
        /// </summary>
        public static String ApplicationData
        {
            get { return applicationData; }
        }

        /// <summary>
        /// 実行時ファイルパス(ユーザーごとのアプリケーションフォルダー\Temp)
        /// </summary>
        public static String TemporaryDirectory
        {
            // Computed on every read, so it follows ApplicationData: for a data folder D the
            // result is D\Temp.
            get { return Path.Combine(ApplicationData, "Temp"); }
        }

        /// <summary>
        /// 表紙ファイルパス
        /// </summary>
        public static String TopPageFilePath
        {
            // Example: with SendCount 42 the file is _TG00000042_P01.txt in the Temp folder. D8
            // pads the count with zeros to eight digits, and a count with more digits just makes
            // the name longer.
            get { return Path.Combine(TemporaryDirectory, String.Format("_TG{0:D8}_P01.txt", SendCount)); }
        }

        /// <summary>
        /// DATファイルパス
        /// </summary>
        public static String DatFilePath
        {
            // Working copy in the per-user data folder; DatTemplatePath below uses the same file
            // name in the install folder.
            get { return Path.Combine(ApplicationData, "TGDRIVER.DAT"); }
        }

        /// <summary>
        /// DATテンプレートファイルパス
        /// </summary>
        public static String DatTemplatePath
        {
            get { return Path.Combine(ApplicationRoot, "TGDRIVER.DAT"); }
        }

        /// <summary>
        /// 初回起動(true/false)
        /// </summary>
        public static FirstRunType FirstRun
        {
            get { return firstRun; }
            // The enum is stored as its int value, so SetRegistry writes it as a DWORD.
            set { firstRun = value; SetRegistry<int>("FirstRun", (int)firstRun); }
        }

        /// <summary>
        /// 送信件数
        /// </summary>
        public static int SendCount
        {
            get { return sendCount; }
            // Each assignment is written to the registry immediately, so a changed count survives
            // a restart without a separate save step.
            set { sendCount = value; SetRegistry<int>("SendCount", sendCount); }
        }

        /// <summary>
        /// 題名モード(0:連番、1:添付ファイル)
        /// </summary>
        public static SubjectType SubjectMode
        {
            get { return subjectMode; }
            set { subjectMode = value; SetRegistry<int>("SubjectMode", (int)subjectMode); }
        }

        /// <summary>
        /// テンプレートファイルパス
        /// </summary>
        public static String TemplateFilePath
        {
            get { return templateFilePath; }
            set { templateFilePath = value; SetRegistry<String>("TemplateFilePath", templateFilePath); }
        }

        /// <summary>
        /// メールアドレス
        /// </summary>
        public static String MailAddress
        {
            get { return mailAddress; }
            set { mailAddress = value; SetRegistry<String>("MailAddress", mailAddress); }
        }

        /// <summary>
        /// ifax ユーザーID
        /// </summary>
        public static String IfaxUserId
        {
            get { return ifaxUserId; }
            // IfaxUserId reads back the field that was just assigned, so the stored value equals
            // the assigned one.
            set { ifaxUserId = value; SetRegistry<String>("IfaxUserId", IfaxUserId); }
        }

        /// <summary>
        /// ifax パスワード
        /// </summary>
        public static String IfaxPassword
        {
            get { return ifaxPassword; }
            set
            {
                // The field keeps the plain text, and only the registry copy is encrypted.
                ifaxPassword = value;
                try
                {
                    Logger.Debug("set ifaxPassword");
                    SetRegistry<String>("IfaxPassword", Meldaria.Utils.Encrypt.EncryptData(ifaxPassword));
                }
                catch (Exception ex)
                {
                    // If encryption throws, an empty string is stored in the registry, while the
                    // field still holds the new password.
                    Logger.Debug(ex.Message);
                    SetRegistry<String>("IfaxPassword", "");
                }
            }
        }

        /// <summary>
        /// 送信ファイル出力ディレクトリ
        /// </summary>
        public static String DestFileDirectory
        {
            get { return destFileDirectory; }
            set { destFileDirectory = value; SetRegistry<String>("DestFileDirectory", destFileDirectory); }
        }

        /// <summary>
        /// SMTPサーバーアドレス
        /// </summary>
        public static String SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; SetRegistry<String>("SmtpServer", smtpServer); }
        }

        /// <summary>
        /// SMTPポート番号
        /// </summary>
        public static int SmtpPort
        {
            get { return smtpPort; }
            set { smtpPort = value; SetRegistry<int>("SmtpPort", smtpPort); }
        }

        /// <summary>
        /// SMTP認証使用区分
        /// </summary>
        public static UseSmtpAuthType UseSmtpAuth
        {
            get { return useSmtpAuth; }
            set { useSmtpAuth = value; SetRegistry<int>("UseSmtpAuth", (int)useSmtpAuth); }
        }

        /// <summary>
        /// SMTP認証ユーザーID
        /// </summary>
        public static String SmtpAuthUserId
        {
            get { return smtpAuthUserId; }
            set { smtpAuthUserId = value; SetRegistry<String>("SmtpAuthUserId", smtpAuthUserId); }
        }

        /// <summary>
        /// SMTP認証パスワード
        /// </summary>
        public static String SmtpAuthPassword
        {
            get { return smtpAuthPassword; }
            set
            {
                // Same pattern as IfaxPassword: plain text in the field and an encrypted copy in
                // the registry.
                smtpAuthPassword = value;
                try
                {
                    Logger.Debug("set smtpAuthPassword");
                    SetRegistry<String>("SmtpAuthPassword", Meldaria.Utils.Encrypt.EncryptData(smtpAuthPassword));
                }
                catch (Exception ex)
                {
                    // When encryption fails, the registry value becomes an empty string and the
                    // field keeps the assigned value.
                    Logger.Debug(ex.Message);
                    SetRegistry<String>("SmtpAuthPassword", "");
                }
            }
        }

        /// <summary>
        /// 送信データ警告サイズ(KB)
        /// </summary>
        public static int WarningSize
        {
            get { return warningSize; }
            // Size in KB; InitSettings replaces zero or negative stored values with
            // Const.DEFAULT_WARNING_SIZE.
            set { warningSize = value; SetRegistry<int>("WarningSize", warningSize); }
        }

        /// <summary>
        /// 管理者機能区分(送信ファイル情報の出力方式)
        /// </summary>
        public static CollectDataType CollectData
        {
            get { return collectData; }
            set { collectData = value; SetRegistry<int>("CollectData", (int)collectData); }
        }

        /// <summary>
        /// 送信ログファイルパス
        /// </summary>
        public static String SendLogFile
        {
            get { return sendLogFile; }
            set { sendLogFile = value; SetRegistry<String>("SendLogFile", sendLogFile); }
        }

        /// <summary>
        /// 送信ファイル(パラ、ビット、Tiff)出力ディレクトリ
        /// </summary>
        public static String SendFileDirectory
        {
            get { return sendFileDirectory; }
            set { sendFileDirectory = value; SetRegistry<String>("SendFileDirectory", sendFileDirectory); }
        }

        /// <summary>
        /// 管理者機能区分(ログ出力区分(処理ログ出力の要否を設定)
        /// </summary>
        public static OutputProcessLogType OutputProcessLog
        {
            get { return outputProcessLog; }
            set { outputProcessLog = value; SetRegistry<int>("OutputProcessLog", (int)outputProcessLog); }
        }

        /// <summary>
        /// 処理ログファイルパス
        /// </summary>
        public static String ProcessLogFile
        {
            get { return processLogFile; }
            set { processLogFile = value; SetRegistry<String>("ProcessLogFile", processLogFile); }
        }

        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        public static String Version
        {
            // Empty when GetVersion found no matching uninstall entry or failed while reading.
            get { return version; }
        }

        /// <summary>
        /// タイトルバー文字列
        /// </summary>
        public static String MainTitle
        {
            get
            {
                // Example: a version x gives the fixed title followed by " [Ver.x]"; an empty or
                // null version gives the title with a trailing space and no version part.
                if (!String.IsNullOrEmpty(Version))
                {
                    return "TG Driver" + " [Ver." + Version + "]";
                }
                else
                {
                    return "TG Driver ";
                }
            }
        }

        /// <summary>
        /// Registry.GetValue returns defaultValue when the value name is missing. A value stored as
        /// another registry type, such as a string read as int, makes the cast throw, and
        /// InitSettings turns that into a SettingException.
        /// </summary>
        private static T GetRegistry<T>(String valueName, T defaultValue)
        {
            return (T)Registry.GetValue(registryPath, valueName, defaultValue);
        }

        /// <summary>
        /// The runtime type decides the registry kind: strings are written as REG_SZ and everything
        /// else as REG_DWORD. Every call in this class passes either a string or an int, and enums
        /// are cast to int before the call.
        /// </summary>
        private static void SetRegistry<T>(String valueName, T value)
        {
            if (value.GetType().FullName == "System.String")
            {
                Logger.Debug("set registry String (path=" + registryPath + ", name=" + valueName + ", value=" + value + ")");
                Registry.SetValue(registryPath, valueName, value, RegistryValueKind.String);
            }
            else
            {
                Logger.Debug("set registry DWord (path=" + registryPath + ", name=" + valueName + ", value=" + value + ")");
                Registry.SetValue(registryPath, valueName, value, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Scans every subkey of the machine-wide uninstall key for one whose ProductGuid equals
        /// the fixed product GUID and returns its DisplayVersion. The loop does not stop at a
        /// match, so the last matching subkey wins; with no match the result stays empty.
        /// </summary>
        private static String GetVersion()
        {
            string ver = "";
            RegistryKey regUninst = Registry.LocalMachine;
            try
            {
                Logger.Debug("PRODUCT_CODE={39C25432-BADE-4B06-A417-FF568E8AC976}");
                regUninst = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
                foreach (string subkeyName in regUninst.GetSubKeyNames())
                {
                    RegistryKey subkey = regUninst.OpenSubKey(subkeyName);
                    try
                    {
                        // The cast to string throws if ProductGuid holds another type; after the
                        // subkey is disposed, the outer catch returns an empty version.
                        if ((string)subkey.GetValue("ProductGuid") == "{39C25432-BADE-4B06-A417-FF568E8AC976}")
                        {
                            Logger.Debug("ProductGuid is match");
                            ver = (string)subkey.GetValue("DisplayVersion");
                        }
                    } finally {
                        subkey.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while opening or reading the uninstall entries gives an empty version
                // instead of ending initialisation.
                Logger.Debug(ex.Message);
                ver = "";
            }
            regUninst.Close();

            return ver;
        }

        public static String BeforeString
        {
            get { return beforeString; }
        }

        public static String AfterString
        {
            get { return afterString; }
        }

        public static UseEncryptType UseEncrypt
        {
            get { return useEncrypt; }
            // Stored as a DWORD; InitSettings reads it without any range check.
            set { useEncrypt = value; SetRegistry<int>("UseEncrypt", (int)useEncrypt); }
        }

        public static String CerFilePath
        {
            get { return cerFilePath; }
            set { cerFilePath = value; SetRegistry<String>("CerFilePath", cerFilePath); }
        }

        /// <summary>
        ///  初期化時用
        /// </summary>
        /// <exception cref="SettingException"></exception>
        public static void InitSettings()
        {
            // Steps run in a fixed order: version, per-user key, install folder, data folder, Temp
            // folder, the individual values, and finally the ini strings, which depend on the
            // install folder.
            try
            {
                version = GetVersion();
                Logger.Debug("Application Version=" + Version);

                //レジストリ（TG Driver）がなければ作る
                Registry.CurrentUser.CreateSubKey("Software\\CALTEVEX Communications\\TG Driver").Close();
                // The key is created before the reads below, so GetRegistry finds it and missing
                // values come back as the given defaults.
                Logger.Debug("CreateSubKey (Software\\CALTEVEX Communications\\TG Driver)");

                //ドライバインストールパス
                applicationRoot = GetRegistry<String>("InstallPath", "");

                Logger.Debug("applicationRoot=" + applicationRoot);
                // Example: if InstallPath is absent it reads as empty, Directory.Exists returns
                // false, and the default folder under Program Files is stored back into the
                // registry.
                if (VerifyApplicationRoot(applicationRoot) == false)
                {
                    applicationRoot = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\NTT Communications\TG Driver";
                    SetRegistry<String>("InstallPath", applicationRoot);
                    Logger.Debug("reset applicationRoot=" + applicationRoot);
                }

                //アプリケーションデータパス(PC、ユーザーで異なる)
                applicationData = GetRegistry<String>("ApplicationData", "");

                Logger.Debug("applicationData=" + applicationData);
                // Same fallback for the data folder, this time under the current user's roaming
                // application data folder; it is written back so the next start finds it.
                if (VerifyApplicationData(applicationData) == false)
                {
                    applicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\NTT Communications\TG Driver";
                    SetRegistry<String>("ApplicationData", applicationData);
                    Logger.Debug("reset applicationData=" + applicationData);
                }

                //アプリケーションデータパスにTempディレクトリを作る
                CreateDirectory();

                //初回起動
                firstRun = (FirstRunType)GetRegistry<int>("FirstRun", (int)FirstRunType.True);
                Logger.Debug("firstRun=" + firstRun);
                // Enum values are cast straight from stored ints, so a stored value such as 7
                // becomes an undefined enum that the check rejects. The fix goes through the
                // property, so the default is written back to the registry.
                if (VerifyFirstRun(firstRun) == false)
                {
                    // データがおかしい場合、初回起動にする
                    FirstRun = FirstRunType.True;
                    Logger.Debug("reset firstRun=" + firstRun);
                }

                //送信件数
                sendCount = GetRegistry<int>("SendCount", 0);
                Logger.Debug("sendCount=" + sendCount);
                // Example: a stored -1 fails the check, and the SendCount setter writes 0 back to
                // the registry.
                if (VerifySendCount(sendCount) == false)
                {
                    // データがおかしい場合、0作成にする
                    SendCount = 0;
                    Logger.Debug("reset SendCount=" + SendCount);
                }

                //題名モード
                subjectMode = (SubjectType)GetRegistry<int>("SubjectMode", (int)SubjectType.Counter);

                Logger.Debug("subjectMode=" + subjectMode);
                // The check also accepts SubjectType.None, but a rejected value is always replaced
                // with Counter.
                if (VerifySubjectMode(subjectMode) == false)
                {
                    // データがおかしい場合、デフォルトにする
                    SubjectMode = SubjectType.Counter;
                    Logger.Debug("reset subjectMode=" + subjectMode);
                }

                //送信ファイル出力ディレクトリ
                destFileDirectory = GetRegistry<String>("DestFileDirectory", "");
                // Folder and path values such as this one are taken as stored without any check.
                Logger.Debug("destFileDirectory=" + destFileDirectory);

                //テンプレートのファイルパス
                TemplateFilePath = GetRegistry<String>("TemplateFilePath", "");
                // The assignment above goes through the property, so the value just read is
                // written straight back to the registry.
                Logger.Debug("templatePath=" + templateFilePath);

                //操作者のメールアドレス
                mailAddress = GetRegistry<String>("MailAddress", "");
                Logger.Debug("mailAddress=" + mailAddress);

                //送信者メールアドレスの形式チェック
                if (VerifyMailAddress(mailAddress) == false)
                {
                    // データがおかしい場合、空にする
                    MailAddress = "";
                    // A stored address without exactly one @, or without a dot after it, is
                    // replaced with an empty string, which the MailAddress setter also writes
                    // back.
                    Logger.Debug("reset mailAddress=" + mailAddress);
                }

                //ifax ユーザーID
                IfaxUserId = GetRegistry<String>("IfaxUserId", "");

                // Like TemplateFilePath, the user id was assigned through its property and written
                // back to the registry on load.
                Logger.Debug("ifaxUserId=" + ifaxUserId);

                //ifax パスワード
                string regIfaxPassword = GetRegistry<String>("IfaxPassword", "");

                //暗号化解除
                try
                {
                    // DecryptData gets the stored text unchanged. If it throws, the password is
                    // cleared through the property, which encrypts and stores the empty string.
                    ifaxPassword = Meldaria.Utils.Encrypt.DecryptData(regIfaxPassword);
                    Logger.Debug("ifaxPassword loaded");
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    // データがおかしい場合、空にする
                    IfaxPassword = "";
                    Logger.Debug("reset ifaxPassword=" + ifaxPassword);
                }

                //SMTPサーバーアドレス
                smtpServer = GetRegistry<String>("SmtpServer", "");
                Logger.Debug("smtpServer=" + smtpServer);

                //SMTPポート番号
                smtpPort = GetRegistry<int>("SmtpPort", Const.DEFAULT_SMTP_PORT);
                Logger.Debug("smtpPort=" + smtpPort);

                // データがおかしい場合、デフォルトにする
                if (VerifySmtpPort(smtpPort) == false)
                {
                    // Example: a stored 0 or 70000 lies outside 1 to 65535 and is replaced by
                    // Const.DEFAULT_SMTP_PORT, which the setter writes back.
                    SmtpPort = Const.DEFAULT_SMTP_PORT;
                    Logger.Debug("reset smtpPort=" + smtpPort);
                }

                //SMTP認証使用区分
                useSmtpAuth = (UseSmtpAuthType)GetRegistry<int>("UseSmtpAuth", (int)UseSmtpAuthType.Nouse);

                Logger.Debug("useSmtpAuth=" + useSmtpAuth);

                // データがおかしい場合、デフォルトにする
                if (VerifyUseSmtpAuth(useSmtpAuth) == false)
                {
                    UseSmtpAuth = UseSmtpAuthType.Nouse;
                    Logger.Debug("reset useSmtpAuth=" + useSmtpAuth);
                }

                //SMTP認証ユーザーID
                smtpAuthUserId = GetRegistry<String>("SmtpAuthUserId", "");
                Logger.Debug("smtpAuthUserId=" + smtpAuthUserId);

                //SMTP認証パスワード
                string regSmtpAuthPassword = GetRegistry<String>("SmtpAuthPassword", "");

                //暗号化解除
                try
                {
                    // Same decrypt-or-clear handling as the ifax password above.
                    smtpAuthPassword = Meldaria.Utils.Encrypt.DecryptData(regSmtpAuthPassword);
                    Logger.Debug("smtpAuthPassword loaded");
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    // データがおかしい場合、空にする
                    SmtpAuthPassword = "";
                    Logger.Debug("reset ifaxPassword=" + smtpAuthPassword);
                }

                //送信データ警告サイズ(KB)
                warningSize = GetRegistry<int>("WarningSize", 0);
                Logger.Debug("warningSize=" + warningSize);

                // データがおかしい場合、デフォルトにする
                if (VerifyWarningSize(warningSize) == false)
                {
                    // The read default of 0 fails VerifyWarningSize, so a missing value also ends
                    // up as Const.DEFAULT_WARNING_SIZE and is stored through the setter.
                    WarningSize = Const.DEFAULT_WARNING_SIZE;
                    Logger.Debug("reset warningSize=" + WarningSize);
                }

                //管理者機能区分(送信ファイル情報の出力方式)
                collectData = (CollectDataType)GetRegistry<int>("CollectData", (int)CollectDataType.None);

                Logger.Debug("collectData=" + collectData);
                // Only None, Log and LogAndFiles pass; anything else falls back to None and is
                // written back.
                if (VerifyCollectData(collectData) == false)
                {
                    // データがおかしい場合、デフォルトにする
                    CollectData = CollectDataType.None;
                    Logger.Debug("reset collectData=" + collectData);
                }

                //送信ログファイルパス
                sendLogFile = GetRegistry<String>("SendLogFile", "");
                Logger.Debug("sendLogFile=" + sendLogFile);

                //送信ファイルディレクトリ
                sendFileDirectory = GetRegistry<String>("SendFileDirectory", "");
                Logger.Debug("sendFileDirectory" + sendFileDirectory);

                //管理者機能区分(アプリケーションの処理ログ出力の可否を指定する)
                outputProcessLog = (OutputProcessLogType)GetRegistry<int>("OutputProcessLog", (int)OutputProcessLogType.False);

                Logger.Debug("outputProcessLog=" + outputProcessLog);
                if (VerifyOutputProcessLog(outputProcessLog) == false)
                {
                    // データがおかしい場合、Falseにする
                    outputProcessLog = OutputProcessLogType.False;
                    Logger.Debug("reset outputProcessLog=" + outputProcessLog);
                }

                //処理ログファイルパス
                processLogFile = GetRegistry<String>("ProcessLogFile", "");
                Logger.Debug("processLogFile=" + processLogFile);

                // 暗号化使用区分
                useEncrypt = (UseEncryptType)GetRegistry<int>("UseEncrypt", (int)UseEncryptType.False);
                // UseEncrypt and CerFilePath are loaded without a check.
                Logger.Debug("useEncrypt=" + useEncrypt);

                // 証明書ファイルパス
                cerFilePath = GetRegistry<String>("CerFilePath", "");

                // iniファイル情報取得
                StringBuilder str = new System.Text.StringBuilder(256);
                // The ini file sits in the install folder resolved at the start, so that step must
                // come first.
                string iniFilePath = ApplicationRoot + @"\TG Driver.ini";

                // 暗号化前文字列取得
                GetPrivateProfileString("SpecialWords", "before", "", str, 256, iniFilePath);
                // GetPrivateProfileString copies at most 256 characters of the key into the buffer
                // and uses the empty default when the file or key is missing.
                beforeString = str.ToString();
                Logger.Debug("beforeString=" + beforeString);

                // 暗号化後文字列取得
                GetPrivateProfileString("SpecialWords", "after", "", str, 256, iniFilePath);
                // The same buffer is reused, and the second call replaces its content with the
                // after value.
                afterString = str.ToString();
                Logger.Debug("afterString=" + afterString);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                // Every exception from the steps above is logged with its own message and replaced
                // by one SettingException with a generic text, an error icon and an OK button.
                throw new SettingException("TG Driver ", "初期化処理に失敗しました。", MessageBoxIcon.Error, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Makes sure the data folder and its Temp subfolder exist. InitSettings calls it only
        /// after ApplicationData is resolved, since both paths derive from it.
        /// </summary>
        public static void CreateDirectory()
        {
            //Appファイル有無
            if (!Directory.Exists(ApplicationData))
            {
                Directory.CreateDirectory(ApplicationData);
            }

            //Temporaryファイル有無
            if (!Directory.Exists(TemporaryDirectory))
            {
                Directory.CreateDirectory(TemporaryDirectory);
            }
        }

        /// <summary>
        /// Deletes the Temp folder with all its contents. Errors such as a file still in use are
        /// only logged, so the caller never receives an exception.
        /// </summary>
        public static void RemoveDirectory()
        {
            try
            {
                //Temporaryファイル有無
                if (Directory.Exists(TemporaryDirectory))
                {
                    Directory.Delete(TemporaryDirectory, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// 実行ディレクトリのチェック
        /// </summary>
        /// <param name="path"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyApplicationRoot(String path)
        {
            // Directory.Exists returns false for a null, empty or malformed path, so an unset
            // registry value fails the check and triggers the fallback folder.
            Logger.Debug("path=" + path);
            // パス存在チェック
            return Directory.Exists(path);
        }

        /// <summary>
        /// データ格納ディレクトリのチェック
        /// </summary>
        /// <param name="path"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyApplicationData(String path)
        {
            Logger.Debug("path=" + path);
            // パス存在チェック
            return Directory.Exists(path);
        }

        /// <summary>
        /// 初回起動チェック
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyFirstRun(FirstRunType mode)
        {
            Logger.Debug("mode=" + mode);
            // 初回起動状態のチェック
            if (mode == FirstRunType.True || mode == FirstRunType.False)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 送信件数チェック
        /// </summary>
        /// <param name="count"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifySendCount(int count)
        {
            // Accepts 0 up to Int32.MaxValue - 1; negative counts and the top value are rejected.
            Logger.Debug("count=" + count);

            // 送信件数の数字チェック
            if (count >= 0 && count < Int32.MaxValue)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 題名モードチェック
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifySubjectMode(SubjectType mode)
        {
            // Only the three defined modes pass; any other cast int is rejected.
            Logger.Debug("mode=" + mode);

            // 題名モードのチェック
            if (mode == SubjectType.None || mode == SubjectType.Counter || mode == SubjectType.FileName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 添付ファイル名のチェック
        /// </summary>
        /// <param name="name"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyAttachmentFileName(String name)
        {
            // Only null or empty names fail; a name made of spaces passes.
            Logger.Debug("name=" + name);

            // 空の場合、エラー
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 送信者アドレスの形式チェック
        /// </summary>
        /// <param name="address"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyMailAddress(String address)
        {
            // Checks only the shape: exactly one @, and at least one dot somewhere after it. An
            // empty part before the @ or a dot at the very end still passes.
            Logger.Debug("address=" + address);

            //送信者メールアドレスの形式チェック
            if (String.IsNullOrEmpty(address))
            {
                return false;
            }

            String[] addressParts = address.Split('@');

            // @のチェック(@がちょうど1つ)
            if (addressParts.Length != 2)
            {
                return false;
            }

            // ドメイン「.(ドット)」のチェック
            if (addressParts[1].Contains(".") == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// SMTPポート番号形式チェック
        /// </summary>
        /// <param name="port"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifySmtpPort(int port)
        {
            // Valid range is 1 to 65535; unlike the other checks, this one logs nothing.
            if (port <= 0 || port > 65535)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// SMTP認証使用区分形式チェック
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyUseSmtpAuth(UseSmtpAuthType mode)
        {
            Logger.Debug("mode=" + mode);

            // SMTP認証使用区分のチェック
            if (mode == UseSmtpAuthType.Nouse || mode == UseSmtpAuthType.Use)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 送信データ警告サイズ(KB)形式チェック
        /// </summary>
        /// <param name="size"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyWarningSize(int size)
        {
            // Any positive size passes, and there is no upper limit.
            Logger.Debug("size=" + size);

            // 警告サイズの数字チェック
            if (size > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 管理者機能区分(送信ファイル情報の出力方式)形式チェック
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyCollectData(CollectDataType mode)
        {
            Logger.Debug("mode=" + mode);

            // 出力方式のチェック
            if (mode == CollectDataType.None || mode == CollectDataType.Log || mode == CollectDataType.LogAndFiles)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 管理者機能区分(ログ出力区分(処理ログ出力の要否を設定)形式チェック
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>true:正常、false:異常</returns>
        public static bool VerifyOutputProcessLog(OutputProcessLogType mode)
        {
            Logger.Debug("mode=" + mode);

            // ログ出力区分のチェック
            if (mode == OutputProcessLogType.True || mode == OutputProcessLogType.False)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
