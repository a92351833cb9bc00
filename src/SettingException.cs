/*
 * Exception that carries everything needed to show a message box for a settings failure: title,
 * text, icon and buttons, stored in public fields. The text is also passed to the base class as
 * the exception's Message. Settings.InitSettings throws it when initialisation fails.
 */
using System;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// ドライバ起動時における各種設定のエラーの情報
    /// </summary>
    public class SettingException : Exception
    {
        public MessageBoxIcon icon;
        public MessageBoxButtons buttons;
        public String title;
        public String msg;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        /// <param name="icon"></param>
        /// <param name="buttons"></param>
        public SettingException(String title, String msg, MessageBoxIcon icon, MessageBoxButtons buttons) : base(msg)
        {
            // エラー内容
            this.title = title;
            this.msg = msg;
            this.icon = icon;
            this.buttons = buttons;
        }
    }
}
