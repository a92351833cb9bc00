/*
 * Sends faxes from the send window to a local SmtpListener and checks what it received, the
 * process and send logs, the kept copies of sent files, and the refusals and errors shown before
 * or instead of a send. SendWithCoverPage drives one full send and takes a function that turns the
 * received mail into its multipart body. The plain test passes the mail through; the encrypted
 * test first decrypts it with openssl and the key that MakeCertificate wrote. SendFailing is
 * shared by the tests whose sends fail. The theory checks how the gateway address is built from
 * the dial, the send time and file mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static Meldaria.Tests.TestEnvironment;

namespace Meldaria.Tests
{
    public class SendTests
    {
        /// <summary>
        /// Gateway address for the dial 03-1234-5678. The separators are dropped, 9 goes before the
        /// digits and x after them, as the theory at the end shows for shorter dials.
        /// </summary>
        private const string Recipient = "90312345678x@ifax-gateway.example";

        private static MainForm OpenSendWindow(string[] tiffs, string dial)
        {
            MainForm form = new MainForm(tiffs);
            form.Show();
            Find<TextBox>(form, "procedureTextBox").Text = dial;
            return form;
        }

        /// <summary>
        /// Runs openssl and returns its standard output, failing the test on a nonzero exit code.
        /// The output is read to its end before waiting, so a full stdout pipe cannot keep the
        /// process from exiting.
        /// </summary>
        private static string Openssl(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process openssl = Process.Start(start))
            {
                string output = openssl.StandardOutput.ReadToEnd();
                openssl.WaitForExit();
                Assert.Equal(0, openssl.ExitCode);
                return output;
            }
        }

        /// <summary>A certificate and its key for the address, the certificate in DER as a .cer file.</summary>
        private static string MakeCertificate(string address)
        {
            string certificate = Path.Combine(Root, address + ".cer");
            // Makes a self-signed certificate valid two days, with the address as emailAddress in
            // the subject. -nodes leaves the key unencrypted in a .key file next to the
            // certificate, which the decrypt step reads.
            Openssl("req -x509 -newkey rsa:2048 -nodes -days 2 -subj \"/CN=fax/emailAddress=" + address + "\" -keyout \"" + certificate + ".key\" -outform DER -out \"" + certificate + "\"");
            return certificate;
        }

        /// <summary>
        /// Sends two TIFFs with the cover page through the send window, as a user does, and
        /// checks the parts of the body that reached the gateway.
        /// </summary>
        private static void SendWithCoverPage(Func<MimePart, MimePart> open)
        {
            // The count 7 shows up as the subject's 7th, as the first field of both log lines and
            // as the 00000007 prefix of the kept files.
            Settings.SendCount = 7;
            Settings.IfaxUserId = "fax-user";
            Settings.IfaxPassword = "fax-secret";
            Settings.TemplateFilePath = Path.Combine(Root, "template.txt");
            // The template is Shift_JIS on disk. The cover part below decodes as ISO-2022-JP: the
            // #userid and #passwd lines come first, and the template's closing CRLF is absent.
            File.WriteAllText(Settings.TemplateFilePath, "送付状です\r\n", Encoding.GetEncoding("shift_jis"));
            Settings.OutputProcessLog = OutputProcessLogType.True;
            Settings.ProcessLogFile = Path.Combine(Root, Guid.NewGuid() + ".log");
            Settings.CollectData = CollectDataType.LogAndFiles;
            Settings.SendLogFile = Path.Combine(Root, Guid.NewGuid() + ".log");
            Settings.SendFileDirectory = Path.Combine(Root, Guid.NewGuid().ToString());
            Directory.CreateDirectory(Settings.SendFileDirectory);
            string[] tiffs = CopyTiffs("page1.tif", "page2.tif");
            // The pages are read now because a successful send deletes the TIFFs, as the last
            // assert shows.
            byte[][] pages = tiffs.Select(File.ReadAllBytes).ToArray();

            using (SmtpListener gateway = new SmtpListener())
            {
                // The listener's own port is used, so the send reaches it and not a real server.
                Settings.SmtpPort = gateway.Port;
                MainForm form = OpenSendWindow(tiffs, "03-1234-5678");
                Find<CheckBox>(form, "topPageCheckBox").Checked = true;
                using (Dialogs confirm = new Dialogs(DialogResult.Yes))
                {
                    Click(form, "sendButton");
                    // page1.tif has one page and page2.tif has two, so 1 + 2 = 3 pages are
                    // counted, with the cover page left out.
                    Assert.Equal(new[] { "3頁を送信します。よろしいですか？\n(送付状含まず)" }, confirm.Texts);
                }
                // A successful send closes the window.
                Assert.True(form.IsDisposed);

                MimePart mail = new MimePart(gateway.Mails.Single());
                Assert.Equal("user@example.com", mail.Headers["From"]);
                Assert.Equal(Recipient, mail.Headers["To"]);
                Assert.Equal("The 7th mail sent by TGDriver.", mail.Headers["Subject"]);
                MimePart body = open(mail);
                // The cover text comes first, then the two TIFFs in list order, each as
                // application/octet-stream named after its file.
                Assert.Equal(3, body.Parts.Count);
                Assert.Equal("#userid=fax-user\r\n#passwd=fax-secret\r\n送付状です", Encoding.GetEncoding("iso-2022-jp").GetString(body.Parts[0].Body));
                Assert.Equal("application/octet-stream; name=page1.tif", body.Parts[1].Headers["Content-Type"]);
                Assert.Equal(pages[0], body.Parts[1].Body);
                Assert.Equal("application/octet-stream; name=page2.tif", body.Parts[2].Headers["Content-Type"]);
                Assert.Equal(pages[1], body.Parts[2].Body);
            }

            // The sixth field of both logs is 1 only when encryption is on.
            string encrypted = Settings.UseEncrypt == UseEncryptType.True ? "1" : "0";
            // Process log fields in order: count, time stamp, status 0 (100 on a failed send, 999
            // on a cancel), "0", recipient, encryption flag, then the file names with the cover
            // first. The send log has the same fields without the two status fields.
            Assert.Matches("^7,\"[0-9/]+ [0-9:]+\",0,\"0\",\"" + Recipient + "\"," + encrypted + ",\"送付状.txt\",\"page1.tif\",\"page2.tif\"$",
                File.ReadAllText(Settings.ProcessLogFile, Encoding.GetEncoding("Shift_JIS")).TrimEnd());
            Assert.Matches("^7,\"[0-9/]+ [0-9:]+\",\"" + Recipient + "\"," + encrypted + ",\"送付状.txt\",\"page1.tif\",\"page2.tif\"$",
                File.ReadAllText(Settings.SendLogFile, Encoding.GetEncoding("Shift_JIS")).TrimEnd());
            // Kept copies are named by the eight-digit count and a part number, with the cover
            // text as P01.
            Assert.Equal(new[] { "00000007_P01.txt", "00000007_P02.tif", "00000007_P03.tif" },
                Directory.GetFiles(Settings.SendFileDirectory).Select(Path.GetFileName).OrderBy(name => name));
            Assert.False(File.Exists(tiffs[0]) || File.Exists(tiffs[1]));
        }

        [Fact]
        public void APlainSendDeliversTheMailClosesTheWindowAndLogs()
        {
            Init();
            SendWithCoverPage(mail => mail);
        }

        [Fact]
        public void AnEncryptedSendDecryptsWithTheCertificatesKey()
        {
            Init();
            Settings.UseEncrypt = UseEncryptType.True;
            // The certificate carries the recipient's address, so the send finds it for that
            // recipient.
            Settings.CerFilePath = MakeCertificate(Recipient);
            SendWithCoverPage(mail =>
            {
                Assert.StartsWith("application/pkcs7-mime;", mail.Headers["Content-Type"]);
                Assert.Contains("smime-type=enveloped-data", mail.Headers["Content-Type"]);
                string envelope = Path.Combine(Root, Guid.NewGuid() + ".p7m");
                File.WriteAllBytes(envelope, mail.Body);
                // -binary keeps the decrypted bytes as they are, so the DER header below can be
                // stripped by count.
                Openssl("cms -decrypt -binary -inform DER -in \"" + envelope + "\" -inkey \"" + Settings.CerFilePath + ".key\" -out \"" + envelope + ".out\"");
                // EnvelopedCms encrypts id-data content as a DER OCTET STRING, as CAPI does on Windows.
                byte[] octets = File.ReadAllBytes(envelope + ".out");
                Assert.Equal(0x04, octets[0]);
                // A short-form length is one byte below 0x80. A long form sets the top bit and
                // gives the number of length bytes that follow, so 0x82 means 2 + 2 = 4 header
                // bytes.
                int header = octets[1] < 0x80 ? 2 : 2 + (octets[1] & 0x7F);
                return new MimePart(Encoding.ASCII.GetString(octets, header, octets.Length - header));
            });
        }

        /// <summary>Sends one TIFF expecting a failure: the error is shown and logged, and the window stays.</summary>
        private static string SendFailing()
        {
            // A failing send shows the confirmation and then the error, which is the second text
            // and the one returned. Status 100 in the process log marks the failure, and the
            // window stays in SendNG mode.
            Settings.OutputProcessLog = OutputProcessLogType.True;
            Settings.ProcessLogFile = Path.Combine(Root, Guid.NewGuid() + ".log");
            MainForm form = OpenSendWindow(CopyTiffs("page1.tif"), "0312345678");
            using (Dialogs dialogs = new Dialogs(DialogResult.Yes))
            {
                Click(form, "sendButton");
                Assert.Equal(2, dialogs.Texts.Count);
                Assert.True(form.Visible);
                Assert.Equal(MainForm.SendableType.SendNG, form.SendableMode);
                Assert.Matches(",100,", File.ReadAllText(Settings.ProcessLogFile, Encoding.GetEncoding("Shift_JIS")));
                form.Close();
                return dialogs.Texts[1];
            }
        }

        [Fact]
        public void ACertificateForAnotherAddressRefusesTheSend()
        {
            Init();
            Settings.UseEncrypt = UseEncryptType.True;
            Settings.CerFilePath = MakeCertificate("someone@example.com");
            using (SmtpListener gateway = new SmtpListener())
            {
                Settings.SmtpPort = gateway.Port;
                // The only certificate is for another address, so the send stops with this error
                // and the gateway gets no mail.
                Assert.Equal("Unable to locate a certificate to encrypt message for recipient " + Recipient, SendFailing());
                Assert.Empty(gateway.Mails);
            }
        }

        [Fact]
        public void ASendToAPortWhereNothingListensShowsTheError()
        {
            Init();
            // Port 0 lets the system pick a free port. Stopping the listener straight away leaves
            // nothing listening on that port.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            Settings.SmtpPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Assert.NotEmpty(SendFailing());
        }

        [Fact]
        public void PreSendRefusesAnEmptyDialAMissingDestinationFileAndMoreThan32Pages()
        {
            Init();
            // PreSend returns false after exactly one message. The form is disposed here because
            // no send or close ends it.
            Func<MainForm, string> refusal = form =>
            {
                using (Dialogs dialogs = new Dialogs(DialogResult.Yes))
                {
                    Assert.False(new SmtpController(form, form.AttachmentController).PreSend());
                    form.Dispose();
                    return dialogs.Texts.Single();
                }
            };

            // The dial has only separators, which are stripped, leaving it empty.
            Assert.Equal("手順を入力してください", refusal(OpenSendWindow(CopyTiffs("page1.tif"), "-()")));

            // File mode does not need a dial; the refusal comes from the destination file not
            // existing.
            MainForm fileMode = OpenSendWindow(CopyTiffs("page1.tif"), "");
            Find<RadioButton>(fileMode, "fileRadioButton").Checked = true;
            Find<TextBox>(fileMode, "destFilePathTextBox").Text = Path.Combine(Root, "missing.txt");
            Assert.Equal("指定されたファイルが見つかりません", refusal(fileMode));

            // 17 copies of the two-page TIFF make 34 pages, two over the limit.
            string[] thirtyFourPages = Enumerable.Range(0, 17).SelectMany(i => CopyTiffs("page2.tif")).ToArray();
            Assert.Equal("トータルのページ数は32より多いため、送信できません。", refusal(OpenSendWindow(thirtyFourPages, "0312345678")));
        }

        /// <summary>
        /// With a send time, the digits get .dNN.hNN after them (.d05.h07 for day 5, hour 7), a #
        /// before them (#213 when the dial has no # of its own) and ## after x. Without a send
        /// time, a ## typed in the dial is kept after x.
        /// </summary>
        [Theory]
        [InlineData("03-1234", false, "9031234x@ifax-gateway.example")]
        [InlineData("031234##", false, "9031234x##@ifax-gateway.example")]
        [InlineData("#031234##", true, "9#031234.d05.h07x##@ifax-gateway.example")]
        [InlineData("#031234", true, "9#031234.d05.h07x##@ifax-gateway.example")]
        [InlineData("031234##", true, "9#213031234.d05.h07x##@ifax-gateway.example")]
        [InlineData("(03)1234", true, "9#213031234.d05.h07x##@ifax-gateway.example")]
        [InlineData(null, false, "9address-jx@ifax-gateway.example")]
        [InlineData(null, true, "9address-j.d05.h07x@ifax-gateway.example")]
        public void TheRecipientFollowsTheDialTheSendTimeAndTheDestinationFile(string dial, bool sendTime, string recipient)
        {
            Init();
            using (MainForm form = OpenSendWindow(CopyTiffs("page1.tif"), dial))
            {
                // A null dial picks file mode, where the recipient is built without the dial.
                Find<RadioButton>(form, dial == null ? "fileRadioButton" : "dialRadioButton").Checked = true;
                Find<CheckBox>(form, "selectSendTimeCheckBox").Checked = sendTime;
                Find<NumericUpDown>(form, "dayNumericUpDown").Value = 5;
                Find<NumericUpDown>(form, "hourNumericUpDown").Value = 7;
                Assert.Equal(recipient, SmtpController.GetSendTo(form));
            }
        }
    }
}
