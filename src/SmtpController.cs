/*
 * Sends the current MainForm job as an email through the shared SmtpClient. PreSend checks the
 * destination input, asks the user to confirm the page count and any oversize total, copies the
 * attachments to a temporary directory, and sets the port and credentials on the client. Send then
 * sets the host, builds the message from MainForm and AttachmentController, optionally encrypts
 * it, and sends it. Port and credentials are set only in PreSend, so Send uses them only when
 * PreSend has run first. GetSendTo builds the recipient address and is used for the To header and
 * for matching the encryption certificate.
 */
using System;
using System.Windows.Forms;
using System.Net.Mail;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Meldaria
{
    public class SmtpController
    {
        private MainForm mainForm;
        private AttachmentController attachmentController;

        /// <summary>
        /// One client serves the whole instance: PreSend sets Port and Credentials, and SmtpSend
        /// sets Host.
        /// </summary>
        private SmtpClient smtpClient;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mainForm">MainFormのインスタンス</param>
        /// <param name="attachmentController">AttachmentControllerのインスタンス</param>
        public SmtpController(MainForm mainForm, AttachmentController attachmentController)
        {
            this.mainForm = mainForm;
            this.attachmentController = attachmentController;

            smtpClient = new SmtpClient();
        }

        /// <summary>
        /// Stops at the first failed check or declined dialog, showing a message and returning
        /// false. Returns true only after all checks pass, the temp copy succeeds and the client is
        /// configured.
        /// </summary>
        public bool PreSend()
        {
            // 宛先入力チェック
            if (mainForm.ProcedureMode == MainForm.ProcedureType.Dial &&
                Regex.Replace(mainForm.ProcedureText, "[-()]", "").Equals(""))
            {
                MessageForm.ShowDialog(mainForm, "手順を入力してください",
                    "EVDEFEN Driver ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }
            // ファイル存在チェック
            if (mainForm.ProcedureMode == MainForm.ProcedureType.File)
            {
                //ファイルの存在をチェック
                if (mainForm.DestFilePath == "")
                {
                    MessageForm.ShowDialog(mainForm, "宛先ファイルを指定してください",
                        "EVDEFEN Driver ",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
                else if (!System.IO.File.Exists(mainForm.DestFilePath))
                {
                    MessageForm.ShowDialog(mainForm, "指定されたファイルが見つかりません",
                        "EVDEFEN Driver ",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
            }

            try
            {
                // 全添付ファイル枚数
                int allPageCount = attachmentController.GetAllPageCount();

                // 添付ファイルの一番目が送付状付か判断
                Item file = (Item)attachmentController.GetItem(0);
                if (file.TopPage == true)
                {
                    allPageCount--;
                }

                // 頁数確認
                DialogResult result = MessageForm.ShowDialog(mainForm, allPageCount + "頁を送信します。よろしいですか？\n(送付状含まず)", 
                                                                "EVDEFEN Driver ",
                                                                MessageBoxButtons.YesNo,
                                                                MessageBoxIcon.Asterisk);

                // Only an explicit No cancels here; any other result continues.
                if (result == DialogResult.No)
                {
                    return false;
                }
            }
            catch (AttachmentException ex)
            {
                MessageForm.ShowDialog(mainForm, ex.msg, ex.title, ex.buttons, ex.icon);
                return false;
            }

            try
            {
                // 全添付ファイルのサイズ
                if (attachmentController.GetAllPageSize() > Settings.WarningSize)
                {
                    DialogResult result = MessageForm.ShowDialog(mainForm,
                        "ファイルサイズが" + Settings.WarningSize + "KByteを超えています。\n\n送信しますか？",
                        "EVDEFEN Driver ",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Asterisk);

                    if (result != DialogResult.Yes)
                    {
                        return false;
                    }
                }
            }
            catch (AttachmentException ex)
            {
                MessageForm.ShowDialog(mainForm, ex.msg, ex.title, ex.buttons, ex.icon);
                return false;
            }

            try
            {
                // テンポラリーフォルダの作成
                attachmentController.CopyFilesToTempDirectory();
            }
            catch (AttachmentException ex)
            {
                MessageForm.ShowDialog(mainForm, ex.msg, ex.title, ex.buttons, ex.icon);
                return false;

            }

            Logger.Debug("ProcedureType=" + mainForm.ProcedureMode);
            smtpClient.Port = Settings.SmtpPort;
            // With authentication off, Credentials is left as it was.
            if (Settings.UseSmtpAuth == UseSmtpAuthType.Use)
            {
                smtpClient.Credentials = new NetworkCredential(Settings.SmtpAuthUserId, Settings.SmtpAuthPassword);
            }

            return true;
        }

        /// <summary>
        /// メッセージの作成
        /// </summary>
        /// <returns></returns>
        private SecureMailMessage CreateMessage()
        {
            // Every address, the subject and the body are passed through HalfKanaToFull before
            // they are used.
            SecureMailMessage message = new SecureMailMessage();
            //送信元アドレス
            message.From = new MailAddress(Utils.HalfKanaToFull(Settings.MailAddress));
            Logger.Debug("from=" + message.From.ToString());

            message.To = new MailAddress(Utils.HalfKanaToFull(GetSendTo(mainForm)));
            Logger.Debug("To=" + message.To.ToString());

            //件名
            message.Subject = Utils.HalfKanaToFull(mainForm.Subject);
            Logger.Debug("subject=" + message.Subject);

            //本文
            message.Body = Utils.HalfKanaToFull("#userid=" + Settings.IfaxUserId + "\r\n#passwd=" + Settings.IfaxPassword);
            if (mainForm.UseTopPage == MainForm.UseTopPageType.Use)
            {
                //送付状付
                message.Body += Utils.HalfKanaToFull(attachmentController.ReadTopPage());
            }
            Logger.Debug("body length=" + message.Body.Length);

            //添付リスト
            foreach (String attachmentPath in attachmentController.GetAttachment())
            {
                message.Attachments.Add(new SecureAttachment(attachmentPath));
            }

            return message;
        }

        /// <summary>
        /// Chooses one of four formats from the dial or file mode and whether a send time is set.
        /// Every format wraps the local part in BeforeString and AfterString.
        /// </summary>
        public static string GetSendTo(MainForm mainForm)
        {
            // Strips hyphens and parentheses, so "03-1234-5678" becomes "0312345678".
            string sendTo = Regex.Replace(mainForm.ProcedureText, "[-()]", "");
            string beforeString = Settings.BeforeString;
            string afterString = Settings.AfterString;

            if (mainForm.ProcedureMode == MainForm.ProcedureType.Dial &&
                mainForm.SelectSendTimeMode == MainForm.SelectSendTimeType.On)
            {
                int length = sendTo.Length;
                // The length guards keep Substring from throwing on "" or "#".
                bool startsWithSharp = length >= 1 && sendTo.Substring(0, 1) == "#";
                bool endsWithDoubleSharp = length >= 2 && sendTo.Substring(length - 2, 2) == "##";

                // A trailing "##" is cut and then added back after the time suffix. With empty
                // before and after strings, day 5 and hour 9, "#123##" becomes "#123.d05.h09##"
                // before the domain.
                if (startsWithSharp && endsWithDoubleSharp)
                {
                    sendTo = String.Format("{0}{1}.d{2:D2}.h{3:D2}{4}##@ifax-gateway.example",
                                           beforeString,
                                           sendTo.Substring(0, length - 2),
                                           mainForm.SendTimeDay,
                                           mainForm.SendTimeHour,
                                           afterString);
                }
                else if (startsWithSharp)
                {
                    // A leading "#" means no "#213" is inserted, and "##" is appended after the
                    // time suffix.
                    sendTo = String.Format("{0}{1}.d{2:D2}.h{3:D2}{4}##@ifax-gateway.example",
                                           beforeString,
                                           sendTo,
                                           mainForm.SendTimeDay,
                                           mainForm.SendTimeHour,
                                           afterString);
                }
                else if (endsWithDoubleSharp)
                {
                    // Without a leading "#", "#213" is inserted before the number. D2 pads single
                    // digits, so day 5 prints as "05".
                    sendTo = String.Format("{0}#213{1}.d{2:D2}.h{3:D2}{4}##@ifax-gateway.example",
                                           beforeString,
                                           sendTo.Substring(0, length - 2),
                                           mainForm.SendTimeDay,
                                           mainForm.SendTimeHour,
                                           afterString);
                }
                else
                {
                    sendTo = String.Format("{0}#213{1}.d{2:D2}.h{3:D2}{4}##@ifax-gateway.example",
                                           beforeString,
                                           sendTo,
                                           mainForm.SendTimeDay,
                                           mainForm.SendTimeHour,
                                           afterString);
                }
            }
            else if (mainForm.ProcedureMode == MainForm.ProcedureType.Dial &&
                     mainForm.SelectSendTimeMode == MainForm.SelectSendTimeType.Off)
            {
                int length = sendTo.Length;
                bool endsWithDoubleSharp = length >= 2 && sendTo.Substring(length - 2, 2) == "##";

                // With no send time, a trailing "##" moves to after AfterString, and a number
                // without it gets no "##".
                if (endsWithDoubleSharp)
                {
                    sendTo = String.Format("{0}{1}{2}##@ifax-gateway.example", beforeString, sendTo.Substring(0, length - 2), afterString);
                }
                else
                {
                    sendTo = String.Format("{0}{1}{2}@ifax-gateway.example", beforeString, sendTo, afterString);
                }
            }
            else if (mainForm.ProcedureMode == MainForm.ProcedureType.File &&
                     mainForm.SelectSendTimeMode == MainForm.SelectSendTimeType.On)
            {
                sendTo = String.Format("{0}address-j.d{1:D2}.h{2:D2}{3}@ifax-gateway.example",
                                       beforeString,
                                       mainForm.SendTimeDay,
                                       mainForm.SendTimeHour,
                                       afterString);
            }
            else
            {
                sendTo = String.Format("{0}address-j{1}@ifax-gateway.example", beforeString, afterString);
            }

            return sendTo;
        }

        public void Send()
        {
            try
            {
                // Any exception from SmtpSend reaches the caller.
                SmtpSend();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void SmtpSend()
        {
            SecureMailMessage message = null;
            try
            {
                //SMTPサーバーの設定
                smtpClient.Host = Settings.SmtpServer;
                message = CreateMessage();
                // With encryption on, the certificate is loaded from CerFilePath and its email
                // name must match the recipient, ignoring case. A mismatch throws before anything
                // is sent.
                if (Settings.UseEncrypt == UseEncryptType.True)
                {
                    message.IsEncrypted = true;
                    message.Certificate = new X509Certificate2(Settings.CerFilePath);
                    string recipient = GetSendTo(mainForm);
                    string certRecipient = message.Certificate.GetNameInfo(X509NameType.EmailName, false);
                    if (String.Compare(certRecipient, recipient, true) != 0)
                    {
                        throw new Exception("Unable to locate a certificate to encrypt message for recipient " + recipient);
                    }
                }
                smtpClient.Send(message);
            }
            catch (Exception ex)
            {
                // The failure is logged here and then passed on to Send.
                Logger.Error(ex.Message);
                throw ex;
            }
            finally
            {
                // Runs after every attempt, whether it succeeded or failed: it clears the message
                // reference and forces a garbage collection.
                message = null;
                GC.Collect();
            }
        }
    }
}
