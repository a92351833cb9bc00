/*
 * Shared constants and small enums: relative registry key paths and the value names stored under
 * them, file names, numeric defaults and limits, wizard page captions, result and setting codes,
 * and Win32 window-message identifiers. Everything here is a compile-time constant or an enum, so
 * the file holds no state and imposes no call order.
 */
using System;

namespace Meldaria
{
    public static class Const
    {
        /// <summary>
        /// Relative key path with no hive prefix, so it has to be opened beneath a root key such as
        /// HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE.
        /// </summary>
        public const string REG_SUBKEY = @"Software\CALTEVEX Communications\EVDEFEN Driver";
        /// <summary>
        /// Standard Windows key whose subkeys describe installed programs; it is also relative to a
        /// root hive.
        /// </summary>
        public const string UNINSTALL_BASEKEY = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string PRODUCT_GUID = @"{39C25432-BADE-4B06-A417-FF568E8AC976}";
        /// <summary>
        /// Both titles end with a space, so any text concatenated after them stays separated.
        /// </summary>
        public const string MAIN_TITLE = @"EVDEFEN Driver ";
        public const string DEFAULT_TITLE = @"EVDEFEN Driver ";
        public const string TEMPDIR = @"Temp";
        public const string DATFILE_NAME = @"TGDRIVER.DAT";
        public const string SEND_LOG_FILE_NAME = @"tgdriver.log";
        public const string PROCESS_LOG_FILE_NAME = @"process.log";
        public const string MANUFACTURER = @"CALTEVEX Communications";
        public const string PRODUCT_NAME = @"EVDEFEN Driver";

        public const int DEFAULT_SMTP_PORT = 25;
        public const int DEFAULT_WARNING_SIZE = 1000;

        public const int MAX_PAGE_COUNT = 32;
        /// <summary>
        /// 60 * 1000 gives 60000 milliseconds, one minute.
        /// </summary>
        public const int PROCESS_WAIT_TIMEOUT = 60 * 1000; // ミリ秒

        public const string DRIVER_SETUP = @"Setup.exe";
        public const string ACCESS_SWITCH = @"-f";
        public const string INIFILENAME = @"EVDEFEN Driver.ini";
        public const string INIFILE_SECTION = @"SpecialWords";
        public const string INIFILE_ITEM_BEFORE = @"before";
        public const string INIFILE_ITEM_AFTER = @"after";

        /// <summary>
        /// The struct holds only constants and no instance fields, so it acts purely as a grouping
        /// for the value names.
        /// </summary>
        public struct REGNAME
        {
            public const string DEBUG = @"Debug";
            public const string INSTALL_PATH = @"InstallPath";
            public const string APP_DATA = @"ApplicationData";
            public const string FIRST_RUN = @"FirstRun";

            public const string SEND_COUNT = @"SendCount";
            public const string SUBJECT_MODE = @"SubjectMode";
            public const string TEMPLATE_FILE_PATH = @"TemplateFilePath";
            public const string MAIL_ADDRESS = @"MailAddress";
            public const string IFAX_USER_ID = @"IfaxUserId";
            public const string IFAX_PASSWORD = @"IfaxPassword";
            public const string DEST_FILE_DIRECTORY = @"DestFileDirectory";
            public const string SMTP_SERVER = @"SmtpServer";
            public const string SMTP_PORT = @"SmtpPort";
            public const string USE_SMTP_AUTH = @"UseSmtpAuth";
            public const string SMTP_AUTH_USER_ID = @"SmtpAuthUserId";
            public const string SMTP_AUTH_PASSWORD = @"SmtpAuthPassword";
            public const string WARNING_SIZE = @"WarningSize";
            public const string COLLECT_DATA = @"CollectData";
            public const string SEND_LOG_FILE = @"SendLogFile";
            public const string SEND_FILE_DIRECTORY = @"SendFileDirectory";
            public const string OUTPUT_PROCESS_LOG = @"OutputProcessLog";
            public const string PROCESS_LOG_FILE = @"ProcessLogFile";
            public const string USE_ENCRYPT = @"UseEncrypt";
            public const string CER_FILE_PATH = @"CerFilePath";
        }

        /// <summary>
        /// Page captions in Japanese, one per wizard step from start to completion.
        /// </summary>
        public struct WIZARD_TITLE
        {
            public const string START = @"プロパティウィザードの開始";
            public const string USER = @"ユーザ";
            public const string MAIL = @"メール";
            public const string CONNECTION = @"接続";
            public const string LOG = @"ログ";
            public const string COMPLETE = @"プロパティウィザードの完了";
        }
    }

    /// <summary>
    /// Explicit int values, so a cast to int yields 0, 100 or 999.
    /// </summary>
    public enum ExecResult : int
    {
        OK = 0,
        Error = 100,
        Cancel = 999
    }

    public enum SubjectType : int
    {
        None    = 0,
        Counter = 1,
        FileName = 2
    }

    public enum UseSmtpAuthType
    {
        Nouse = 0,
        Use   = 1
    }

    public enum RunType
    {
        Normal   = 0,
        First    = 1,
        Wizard   = 2,
        ArgError = 3
    }

    /// <summary>
    /// Each 0/1 enum lets a stored integer flag be cast straight to a member; any other integer
    /// still casts but matches no named member.
    /// </summary>
    public enum FirstRunType
    {
        False = 0,
        True  = 1
    }

    public enum UseEncryptType
    {
        False = 0,
        True  = 1
    }

    public enum OutputProcessLogType
    {
        False = 0,
        True  = 1
    }

    // メッセージ
    internal struct MESSAGES
    {
        /// <summary>
        /// WM_COPYDATA lets one window pass a block of data to another window.
        /// </summary>
        public const Int32 WM_COPYDATA = 0X4A;
        public const Int32 WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// SC_MINIMIZE and SC_RESTORE are sent as the wParam of WM_SYSCOMMAND.
        /// </summary>
        public const Int32 SC_MINIMIZE = 0xF020;
        public const Int32 SC_RESTORE = 0xF120;
    }
}
