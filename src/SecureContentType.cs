/*
 * Thin wrapper over System.Net.Mime.ContentType. Every property and ToString read or write the one
 * wrapped instance, which a constructor creates and which cannot be replaced from outside.
 */
using System;
using System.Net.Mime;

namespace Meldaria
{
    /// <summary>
    /// <see cref="System.Net.Mime.ContentType"/>をラップするContent-Typeヘッダのクラス。
    /// </summary>
    public class SecureContentType
    {
        private ContentType internalContentType;

        /// <summary>
        /// application/octet-stream で初期化します。
        /// </summary>
        public SecureContentType()
        {
            InternalContentType = new ContentType();
        }

        /// <summary>
        /// ヘッダの値(例: multipart/mixed)から初期化します。
        /// </summary>
        /// <param name="contentType">Content-Typeヘッダの値。</param>
        public SecureContentType(string contentType)
        {
            // ContentType throws FormatException when it cannot parse the value, so a malformed
            // header fails here rather than later.
            InternalContentType = new ContentType(contentType);
        }

        public ContentType InternalContentType
        {
            get { return internalContentType; }
            private set { internalContentType = value; }
        }

        public string Boundary
        {
            get { return InternalContentType.Boundary; }
            set { InternalContentType.Boundary = value; }
        }

        public string Name
        {
            get { return InternalContentType.Name; }
            set { InternalContentType.Name = value; }
        }

        /// <summary>
        /// マルチパートの区切り文字列を新しく作成します。
        /// </summary>
        public void GenerateBoundary()
        {
            // Guid format "N" gives 32 hex digits without hyphens, so each call sets a new
            // 43-character value made of the 11-character prefix and those digits.
            Boundary = "--boundary_" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Content-Typeヘッダの値を返します。
        /// </summary>
        public override string ToString()
        {
            return InternalContentType.ToString();
        }
    }
}
