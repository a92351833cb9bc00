/*
 * Builds an e-mail from a text body and file attachments, optionally encrypts it as S/MIME
 * enveloped data for one recipient certificate, and converts it to a System.Net.Mail.MailMessage.
 * ToMailMessage calls GetCompleteContent, which takes GetPlainContent's text/plain or
 * multipart/mixed bytes and, when IsEncrypted is set, passes them through EncryptContent and
 * EncryptMessage; the result becomes the message's single alternate view. Certificate must be set
 * before converting while IsEncrypted is true, or EncryptContent throws. SecureAttachment holds a
 * file's bytes and name, and SecureMessageContent pairs finished body bytes with their content
 * type.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Text;

namespace Meldaria
{
    /// <summary>
    /// MIMEで暗号化可能なメールクラス。
    /// </summary>
    public class SecureMailMessage
    {
        /// <summary>
        /// Set once by the constructor and never replaced, so callers add to this collection rather
        /// than assign a new one.
        /// </summary>
        private Collection<SecureAttachment> attachments;
        private string body;
        private MailAddress from;
        private string subject;
        private MailAddress to;
        private bool isEncrypted;
        /// <summary>
        /// Recipient certificate; encryption uses only its public key.
        /// </summary>
        private X509Certificate2 certificate;

        /// <summary>
        /// <see cref="Meldaria.SecureMailMessage"/>クラスの新しいインスタンスを、暗号化オフに設定して初期化します。
        /// </summary>
        public SecureMailMessage()
        {
            Attachments = new Collection<SecureAttachment>();
            IsEncrypted = false;
        }

        /// <summary>
        /// メッセージを<see cref="System.Net.Mail.MailMessage"/>に変換します。
        /// </summary>
        /// <param name="message">変換するメッセージ。</param>
        /// <remarks>
        /// このメソッドは<see cref="Meldaria.SecureMailMessage.ToMailMessage()"/>と等価です。
        /// </remarks>
        public static implicit operator MailMessage(SecureMailMessage message)
        {
            // A null message converts to null instead of throwing.
            if (message == null)
            {
                return null;
            }
            return message.ToMailMessage();
        }

        /// <summary>
        /// このメッセージに添付するファイルのコレクションを取得します。
        /// </summary>
        /// <value>
        /// このメッセージに添付するファイル。添付ファイルがないと空のコレクション。
        /// </value>
        public Collection<SecureAttachment> Attachments
        {
            get { return attachments; }
            private set { attachments = value; }
        }

        /// <summary>
        /// このメッセージの本文を取得および設定をします。
        /// </summary>
        /// <value>メッセージの本文。</value>
        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        /// <summary>
        /// このメールの差出人アドレス情報を取得および設定します。
        /// </summary>
        /// <value>
        /// <see cref="System.Net.Mail.MailAddress"/>。
        /// この電子メールの送信者のEメール アドレスを含む。
        /// </value>
        public MailAddress From
        {
            get { return from; }
            set { from = value; }
        }

        /// <summary>
        /// このメッセージに指定されたサブジェクトを取得および設定します。
        /// </summary>
        /// <value>
        /// このメッセージに指定されたサブジェクト行。
        /// </value>
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        /// <summary>
        /// このメールの送り先のアドレス情報を取得および設定します。
        /// </summary>
        /// <value>
        /// <see cref="System.Net.Mail.MailAddress"/>。
        /// このメールの送り先のアドレス情報。
        /// </value>
        public MailAddress To
        {
            get { return to; }
            set { to = value; }
        }

        /// <summary>
        /// 暗号化機能のオン / オフを取得および設定します。
        /// </summary>
        /// <value>
        /// 暗号化機能をオンにする場合は<see langword="true"/>。
        /// それ以外の場合は<see langword="false"/>。</value>
        public bool IsEncrypted
        {
            get { return isEncrypted; }
            set { isEncrypted = value; }
        }

        /// <summary>
        /// 暗号化に使用する証明書を取得および設定します。
        /// </summary>
        /// <value>
        /// 暗号化に使用する証明書。
        /// </value>
        public X509Certificate2 Certificate
        {
            get { return certificate; }
            set { certificate = value; }
        }

        /// <summary>
        /// Produces the unencrypted MIME body: the text alone when there are no attachments,
        /// otherwise a multipart/mixed body whose first part is the text and each further part one
        /// attachment, every part base64 encoded.
        /// </summary>
        private SecureMessageContent GetPlainContent()
        {
            // 暗号化されていない本文(text/plain, iso-2022-jp)
            SecureContentType contentType = new SecureContentType();
            contentType.InternalContentType.MediaType = "text/plain";
            contentType.InternalContentType.CharSet = "iso-2022-jp";
            // ISO-2022-JP output is 7-bit, which lets ToMailMessage send it as 7bit and
            // EncryptContent read it back through ASCII unchanged.
            var encoding = Encoding.GetEncoding("iso-2022-jp");

            var plainContent =
                new SecureMessageContent(encoding.GetBytes(Body), contentType);

            if (0 == Attachments.Count)
            {
                return plainContent;
            }

            // multipart/mixed形式でコンテンツを組み立てる
            var multipartContentType
                = new SecureContentType("multipart/mixed");
            // The boundary is generated before it is read, and the same value must appear in the
            // header and in every delimiter line below.
            multipartContentType.GenerateBoundary();
            var multipartBodyBuilder = new StringBuilder();

            // The leading CRLF puts the first delimiter on a line of its own.
            multipartBodyBuilder.Append("\r\n");
            multipartBodyBuilder.Append("--");
            multipartBodyBuilder.Append(multipartContentType.Boundary);
            multipartBodyBuilder.Append("\r\n");
            multipartBodyBuilder.Append(
                "Content-Type: text/plain; charset=iso-2022-jp");
            multipartBodyBuilder.Append("\r\n");
            multipartBodyBuilder.Append(
                "Content-Transfer-Encoding: base64");
            multipartBodyBuilder.Append("\r\n\r\n");
            // InsertLineBreaks wraps base64 at 76 characters per line, within mail line-length
            // limits.
            multipartBodyBuilder.Append(Convert.ToBase64String(plainContent.Body, Base64FormattingOptions.InsertLineBreaks));
            multipartBodyBuilder.Append("\r\n");
            foreach (SecureAttachment attachmentContent in Attachments)
            {
                multipartBodyBuilder.Append("--");
                multipartBodyBuilder.Append(multipartContentType.Boundary);
                multipartBodyBuilder.Append("\r\n");
                multipartBodyBuilder.Append("Content-Type: ");
                multipartBodyBuilder.Append(attachmentContent.ContentType.ToString());
                multipartBodyBuilder.Append("\r\n");
                multipartBodyBuilder.Append(
                    "Content-Transfer-Encoding: base64\r\n\r\n");
                multipartBodyBuilder.Append(Convert.ToBase64String(attachmentContent.RawBytes, Base64FormattingOptions.InsertLineBreaks));
                multipartBodyBuilder.Append("\r\n\r\n");
            }
            // The closing delimiter carries two trailing hyphens, which ends the multipart body.
            multipartBodyBuilder.Append("--");
            multipartBodyBuilder.Append(multipartContentType.Boundary);
            multipartBodyBuilder.Append("--\r\n");

            return new SecureMessageContent(
                encoding.GetBytes(multipartBodyBuilder.ToString()),
                multipartContentType);
        }

        /// <summary>
        /// Wraps the plain content as a complete MIME entity with its own Content-Type and 7bit
        /// headers, so the part the recipient gets after decryption describes itself; that entity
        /// is then enveloped and labelled application/pkcs7-mime.
        /// </summary>
        private SecureMessageContent EncryptContent(
            SecureMessageContent unencryptedContent)
        {
            if (null == Certificate)
            {
                throw new InvalidOperationException("証明書がありません。");
            }

            var bodyBuilder = new StringBuilder();
            bodyBuilder.Append("Content-Type: ");
            bodyBuilder.Append(unencryptedContent.ContentType.ToString());
            bodyBuilder.Append("\r\n");
            bodyBuilder.Append("Content-Transfer-Encoding: 7bit");
            bodyBuilder.Append("\r\n\r\n");
            // Turning the bytes back into a string through ASCII keeps them as they are because
            // the body is 7-bit.
            bodyBuilder.Append(Encoding.ASCII.GetString(unencryptedContent.Body));

            var encryptedBody = EncryptMessage(bodyBuilder.ToString(),
                Certificate);

            var encryptedContentType =
                new SecureContentType("application/pkcs7-mime; name=\"smime.p7m\"; smime-type=enveloped-data");
            return new SecureMessageContent(encryptedBody,
                encryptedContentType);
        }

        /// <summary>
        /// Encrypts the ASCII bytes of message into a CMS EnvelopedData structure for one recipient
        /// and returns its encoded bytes; the recipient is identified by the certificate's issuer
        /// and serial number, and the content key is encrypted with that certificate's public key.
        /// </summary>
        internal static byte[] EncryptMessage(string message, X509Certificate2 encryptionCertificate)
        {
            var messageBytes = Encoding.ASCII.GetBytes(message);

            var ci = new ContentInfo(messageBytes);

            // The content-encryption algorithm is chosen by this object identifier rather than
            // left to the EnvelopedCms default.
            var algorithm = new AlgorithmIdentifier(new Oid("2.16.840.1.101.3.4.1.42"));
            var envelopedCms = new EnvelopedCms(ci, algorithm);
            var recipient = new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, encryptionCertificate);
            envelopedCms.Encrypt(recipient);
            return envelopedCms.Encode();
        }

        /// <summary>
        /// Decides the final body: the plain content, or its encrypted form when IsEncrypted is set
        /// at the time of the call.
        /// </summary>
        internal SecureMessageContent GetCompleteContent()
        {
            SecureMessageContent plainContent = GetPlainContent();
            SecureMessageContent content = plainContent;

            if (IsEncrypted)
            {
                content = EncryptContent(plainContent);
            }
            return content;
        }

        /// <summary>
        /// このメッセージを<see cref="System.Net.Mail.MailMessage"/>に変換します。
        /// </summary>
        /// <returns>
        /// 変換された<see cref="System.Net.Mail.MailMessage"/>オブジェクト。
        /// <see cref="Meldaria.SecureMailMessage.IsEncrypted"/>が<see langword="true"/>の場合は
        /// 本文が暗号化されます。
        /// </returns>
        public MailMessage ToMailMessage()
        {
            var message = new MailMessage();
            // From, To and Subject are copied only when set, leaving the MailMessage defaults
            // otherwise.
            if (From != null)
            {
                message.From = From;
            }
            if (To != null)
            {
                message.To.Add(To);
            }
            if (Subject != null)
            {
                message.Subject = Subject;
            }

            // Content is rebuilt on each call, so changes to the body, attachments or flags after
            // an earlier conversion are picked up.
            SecureMessageContent innerContent = GetCompleteContent();

            var mailBodyStream = new MemoryStream();
            mailBodyStream.Write(innerContent.Body, 0, innerContent.Body.Length);
            // Rewound so the view reads the body from its first byte.
            mailBodyStream.Position = 0;
            // The view takes the content type of the built body, so the multipart or pkcs7-mime
            // header comes from it.
            var alternateView = new AlternateView(mailBodyStream, innerContent.ContentType.InternalContentType);


            Console.WriteLine("Parameters: {0}", innerContent.ContentType.InternalContentType.Parameters.Count);
            foreach (System.Collections.DictionaryEntry parameter in innerContent.ContentType.InternalContentType.Parameters)
            {
                Console.WriteLine("{0} = {1}", parameter.Key, parameter.Value);
            }

            // Encrypted bytes are binary and need base64; the plain body is already 7-bit.
            if (IsEncrypted)
            {
                alternateView.TransferEncoding = TransferEncoding.Base64;
            }
            else
            {
                alternateView.TransferEncoding = TransferEncoding.SevenBit;
            }
            message.AlternateViews.Add(alternateView);

            return message;
        }
    }

    /// <summary>
    /// 添付ファイルを表すクラス。
    /// </summary>
    public class SecureAttachment
    {
        private byte[] rawBytes;
        private SecureContentType contentType;

        /// <summary>
        /// Reads the whole file into memory now, so later changes to the file are not seen; only
        /// the file name part, such as a.pdf from docs\a.pdf, becomes the content type name.
        /// </summary>
        public SecureAttachment(string fileName)
        {
            RawBytes = File.ReadAllBytes(fileName);
            ContentType = new SecureContentType();
            ContentType.Name = Path.GetFileName(fileName);
        }

        internal byte[] RawBytes
        {
            get { return rawBytes; }
            private set { rawBytes = value; }
        }

        public SecureContentType ContentType
        {
            get { return contentType; }
            private set { contentType = value; }
        }
    }

    /// <summary>
    /// Pairs finished body bytes with the content type that describes them; both are fixed at
    /// construction.
    /// </summary>
    internal class SecureMessageContent
    {
        private SecureContentType contentType;
        private byte[] body;

        public SecureMessageContent(byte[] body, SecureContentType contentType)
        {
            Body = body;
            ContentType = contentType;
        }

        public SecureContentType ContentType
        {
            get { return contentType; }
            private set { contentType = value; }
        }

        public byte[] Body
        {
            get { return body; }
            private set { body = value; }
        }
    }
}
