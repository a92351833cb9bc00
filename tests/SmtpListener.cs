/*
 * Runs an SMTP server on the loopback address in a background thread and records the body of each
 * message it accepts. MimePart then parses such text into a tree of parts that tests can inspect.
 * The server handles one connection at a time and replies 250 to any command it does not treat
 * specially, so it accepts any client sequence. MimePart splits the headers from the body, decodes
 * base64 bodies and recurses into multipart boundaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Meldaria.Tests
{
    /// <summary>
    /// The internet-fax gateway for the tests: an SMTP listener on 127.0.0.1 that keeps each mail
    /// it receives.
    /// </summary>
    sealed class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Port reads the chosen one after Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Mails = new List<string>();

        public SmtpListener()
        {
            this.listener.Start();
            // The thread is a background thread, so a listener that was never disposed does not
            // keep the test process alive.
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; }
        }

        private void Serve()
        {
            try
            {
                // Stop in Dispose makes AcceptTcpClient throw, and the catch below ends the
                // thread.
                while (true)
                {
                    using (TcpClient client = this.listener.AcceptTcpClient())
                    using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                    using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        writer.WriteLine("220 gateway");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Only the first word counts, without regard to case; arguments such
                            // as addresses are ignored.
                            string command = line.Split(' ')[0].ToUpperInvariant();
                            if (command == "DATA")
                            {
                                writer.WriteLine("354 go on");
                                StringBuilder mail = new StringBuilder();
                                while ((line = reader.ReadLine()) != ".")
                                {
                                    // Undoes SMTP dot-stuffing: a line sent as '..x' is kept as
                                    // '.x'. Lines are joined again with CRLF.
                                    mail.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                                }
                                // The lock is needed because tests read Mails from their own
                                // thread while this thread adds to it.
                                lock (this.Mails)
                                {
                                    this.Mails.Add(mail.ToString());
                                }
                            }
                            // This line also sends the reply to the end of DATA. After QUIT the
                            // loop goes on reading until the client closes the stream.
                            writer.WriteLine(command == "QUIT" ? "221 bye" : "250 ok");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // stopped
            }
        }

        public void Dispose()
        {
            this.listener.Stop();
        }
    }

    /// <summary>One part of a MIME entity: its headers, its decoded body and, for a multipart one, its parts.</summary>
    sealed class MimePart
    {
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly byte[] Body;
        public readonly List<MimePart> Parts = new List<MimePart>();

        public MimePart(string text)
        {
            // Headers end at the first blank line, so the text must contain one.
            int split = text.IndexOf("\r\n\r\n");
            // Folded lines (CRLF followed by a space or tab) are joined first, so each header sits
            // on one line. A repeated name keeps its last value.
            foreach (string header in text.Substring(0, split).Replace("\r\n ", " ").Replace("\r\n\t", " ").Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                int colon = header.IndexOf(':');
                this.Headers[header.Substring(0, colon)] = header.Substring(colon + 1).Trim();
            }
            string body = text.Substring(split + 4);
            string encoding;
            this.Body = this.Headers.TryGetValue("Content-Transfer-Encoding", out encoding) && encoding.ToLowerInvariant() == "base64"
                ? Convert.FromBase64String(body.Trim())
                : Encoding.ASCII.GetBytes(body);
            // Every part needs a Content-Type header; a boundary parameter in it marks the part as
            // multipart.
            string type = this.Headers["Content-Type"];
            int boundary = type.IndexOf("boundary=");
            if (boundary >= 0)
            {
                string delimiter = "--" + type.Substring(boundary + 9).Split(';')[0].Trim('"');
                string content = Encoding.ASCII.GetString(this.Body);
                string[] pieces = content.Split(new[] { delimiter }, StringSplitOptions.None);
                // Splitting on the delimiter puts the preamble first and the closing '--' tail
                // last, so both are dropped. Each middle piece loses the CRLF that follows the
                // delimiter, and its trailing line breaks become a single CRLF.
                this.Parts.AddRange(pieces.Skip(1).Take(pieces.Length - 2).Select(piece => new MimePart(piece.Substring(2).TrimEnd('\r', '\n') + "\r\n")));
            }
        }
    }
}
