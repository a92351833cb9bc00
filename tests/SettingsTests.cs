/*
 * Drives the settings UI through its buttons and text boxes, then checks both the raw registry
 * values under UserKey and what Settings reads back. Each test starts from Init, which rebuilds
 * the registry key, so no test depends on another's writes. Warning boxes and modal forms are
 * answered by Dialogs objects, whose timer runs on the UI thread and so also fires inside a modal
 * loop. A Click that opens a modal form therefore returns only after the answer has closed it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static Meldaria.Tests.TestEnvironment;

namespace Meldaria.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Reads the value straight from the user's registry key, null when it is absent, so the
        /// tests see what was written rather than what Settings holds in memory.
        /// </summary>
        private static object Stored(string name)
        {
            return Registry.GetValue(UserKey, name, null);
        }

        [Fact]
        public void TheWizardGoesThroughItsPagesAndFinishWritesEverySetting()
        {
            // FirstRun starts as true, stored as the DWORD 1, so the finish button has to change
            // it.
            Init(FirstRunType.True);
            List<string> titles = new List<string>();
            using (Dialogs warnings = new Dialogs(DialogResult.OK))
            using (SettingWizardForm wizard = new SettingWizardForm())
            {
                wizard.Show();
                titles.Add(wizard.Text);
                Click(wizard, "nextButton");
                titles.Add(wizard.Text);
                // An address without '@' is refused: one warning is answered OK and the wizard
                // stays on the user page.
                Find<TextBox>(wizard, "mailAddressTextBox").Text = "sender.example.com";
                Click(wizard, "nextButton");
                Assert.Equal(new[] { "メールアドレスを正しく入力してください" }, warnings.Texts);
                Assert.Equal(Const.WIZARD_TITLE.USER, wizard.Text);

                Find<TextBox>(wizard, "mailAddressTextBox").Text = "sender@example.com";
                Find<TextBox>(wizard, "ifaxUserIdTextBox").Text = "fax-user";
                Find<TextBox>(wizard, "ifaxPasswordTextBox").Text = "fax-secret";
                Click(wizard, "nextButton");
                titles.Add(wizard.Text);
                Click(wizard, "nextButton");
                titles.Add(wizard.Text);
                Find<TextBox>(wizard, "smtpServerTextBox").Text = "127.0.0.1";
                Find<TextBox>(wizard, "smtpPortTextBox").Text = "2525";
                Find<CheckBox>(wizard, "useSmtpAuthCheckBox").Checked = true;
                Find<TextBox>(wizard, "smtpAuthUserIdTextBox").Text = "smtp-user";
                Find<TextBox>(wizard, "smtpAuthPasswordTextBox").Text = "smtp-secret";
                Click(wizard, "nextButton");
                titles.Add(wizard.Text);
                Click(wizard, "nextButton");
                titles.Add(wizard.Text);
                // Back from the complete page returns to the log page, and the Next after it comes
                // back to the complete page.
                Click(wizard, "backButton");
                Assert.Equal(Const.WIZARD_TITLE.LOG, wizard.Text);
                Click(wizard, "nextButton");
                // Moving between pages writes nothing: FirstRun is still 1 until the finish button
                // is clicked.
                Assert.Equal(FirstRunType.True, (FirstRunType)(int)Stored("FirstRun"));

                Click(wizard, "finishButton");
                Assert.False(wizard.Visible);
            }
            // Six titles, one per page in order; the refused Next and the back-and-forth added
            // none.
            Assert.Equal(new[] { Const.WIZARD_TITLE.START, Const.WIZARD_TITLE.USER, Const.WIZARD_TITLE.MAIL,
                Const.WIZARD_TITLE.CONNECTION, Const.WIZARD_TITLE.LOG, Const.WIZARD_TITLE.COMPLETE }, titles);
            Assert.Equal(0, Stored("FirstRun"));
            Assert.Equal("sender@example.com", Stored("MailAddress"));
            // The port is typed as text but stored as a number, so the registry value equals the
            // int 2525.
            Assert.Equal(2525, Stored("SmtpPort"));
            // Only shows that the password is not stored as typed; the read-back below shows that
            // it round-trips.
            Assert.NotEqual("fax-secret", Stored("IfaxPassword"));

            // The next start reads them back, the passwords decrypted.
            Settings.InitSettings();
            Assert.Equal(FirstRunType.False, Settings.FirstRun);
            Assert.Equal(new[] { "fax-user", "fax-secret", "smtp-user", "smtp-secret" },
                new[] { Settings.IfaxUserId, Settings.IfaxPassword, Settings.SmtpAuthUserId, Settings.SmtpAuthPassword });
            Assert.Equal(UseSmtpAuthType.Use, Settings.UseSmtpAuth);
        }

        [Fact]
        public void CancellingTheWizardWritesNothing()
        {
            Init(FirstRunType.True);
            using (SettingWizardForm wizard = new SettingWizardForm())
            {
                wizard.Show();
                Click(wizard, "nextButton");
                Find<TextBox>(wizard, "mailAddressTextBox").Text = "other@example.com";
                Click(wizard, "cancelButton");
                Assert.False(wizard.Visible);
            }
            // Cancel leaves the registry as Init wrote it: FirstRun still 1, and the address Init
            // set rather than the one typed.
            Assert.Equal(1, Stored("FirstRun"));
            Assert.Equal("user@example.com", Stored("MailAddress"));
        }

        [Fact]
        public void TheConnectionPageRefusesPortZeroAndSizeZero()
        {
            Init();
            using (Dialogs warnings = new Dialogs(DialogResult.OK))
            using (Form form = new Form())
            using (ConnectionSettingsControl control = new ConnectionSettingsControl())
            {
                form.Controls.Add(control);
                form.Show();
                // The values Init leaves, including port and warning size, pass as they are.
                Assert.True(control.VerifySettings());
                Find<TextBox>(control, "smtpPortTextBox").Text = "0";
                Assert.False(control.VerifySettings());
                Find<TextBox>(control, "smtpPortTextBox").Text = "25";
                Find<TextBox>(control, "warningSizeTextBox").Text = "0";
                // With the port valid again, only the zero warning size fails.
                Assert.False(control.VerifySettings());
                // One warning for each refused check, in the order the checks failed.
                Assert.Equal(new[] { "ポート番号は1～65535の数値を入力してください", "警告サイズは1以上の数値を入力してください" }, warnings.Texts);
            }
        }

        [Fact]
        public void ThePropertiesDialogShowsTheFirstBadPageAndOkWritesTheChanges()
        {
            Init();
            // Two Dialogs are active at once: warnings answers message boxes with OK, and the
            // other plays the user inside the SettingForm that settingButton opens.
            using (Dialogs warnings = new Dialogs(DialogResult.OK))
            using (MainForm mainForm = new MainForm(CopyTiffs("page1.tif")))
            using (new Dialogs(form => form is SettingForm, form =>
            {
                Find<TextBox>(form, "smtpServerTextBox").Text = "mail.example.com";
                Find<TextBox>(form, "warningSizeTextBox").Text = "0";
                Click(form, "okButton");
                // OK with a zero warning size is refused: the form stays open and switches to the
                // tab that holds the bad field.
                Assert.True(form.Visible);
                Assert.Equal("connectionTabPage", Find<TabControl>(form, "tabControl").SelectedTab.Name);
                Find<TextBox>(form, "warningSizeTextBox").Text = "300";
                Click(form, "okButton");
            }))
            {
                mainForm.Show();
                Click(mainForm, "settingButton");
                // Exactly one warning, from the first OK.
                Assert.Single(warnings.Texts);
            }
            // The accepted OK has written the changes both to the registry and to Settings.
            Assert.Equal("mail.example.com", Stored("SmtpServer"));
            Assert.Equal(300, Settings.WarningSize);

            // Cancel after an edit discards it, so Settings keeps the server saved above.
            using (new Dialogs(form => form is SettingForm, form =>
            {
                Find<TextBox>(form, "smtpServerTextBox").Text = "dropped.example.com";
                Click(form, "cancelButton");
            }))
            using (SettingForm settingForm = new SettingForm())
            {
                settingForm.ShowDialog();
            }
            Assert.Equal("mail.example.com", Settings.SmtpServer);
        }
    }
}
