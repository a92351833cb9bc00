using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Meldaria.Tests
{
    /// <summary>
    /// The machine as the installer leaves it (the product's Uninstall entry, InstallPath with the
    /// address book template and the INI file), with every folder under a new temporary one.
    /// </summary>
    static class TestEnvironment
    {
        public const string UserKey = @"HKEY_CURRENT_USER\Software\CALTEVEX Communications\TG Driver";
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "meldaria-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string InstallPath = Path.Combine(Root, "install");
        public static readonly string ApplicationData = Path.Combine(Root, "appdata");
        public static readonly string DataDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        static TestEnvironment()
        {
            Directory.CreateDirectory(InstallPath);
            Directory.CreateDirectory(ApplicationData);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TGDRIVER.DAT"), Path.Combine(InstallPath, "TGDRIVER.DAT"));
            File.WriteAllText(Path.Combine(InstallPath, "TG Driver.ini"), "[Other]\nbefore=x\n\n[SpecialWords]\n  Before = 9 \nafter=x\n");
            using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{39C25432-BADE-4B06-A417-FF568E8AC976}"))
            {
                entry.SetValue("ProductGuid", "{39C25432-BADE-4B06-A417-FF568E8AC976}");
                entry.SetValue("DisplayVersion", "1.0.0.0");
            }
        }

        /// <summary>Settings as a user who has finished the wizard has them.</summary>
        public static void Init(FirstRunType firstRun = FirstRunType.False)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\CALTEVEX Communications\TG Driver", false);
            Registry.SetValue(UserKey, "InstallPath", InstallPath);
            Registry.SetValue(UserKey, "ApplicationData", ApplicationData);
            Registry.SetValue(UserKey, "FirstRun", (int)firstRun, RegistryValueKind.DWord);
            Settings.InitSettings();
            Settings.MailAddress = "user@example.com";
            Settings.SmtpServer = "127.0.0.1";
        }

        /// <summary>Copies of the sample TIFFs, as the driver's spool files.</summary>
        public static string[] CopyTiffs(params string[] names)
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return names.Select(name =>
            {
                string path = Path.Combine(folder, name);
                File.Copy(Path.Combine(DataDirectory, name), path);
                return path;
            }).ToArray();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>The texts of a list box's items, in order.</summary>
        public static string[] ListItems(Control parent, string name)
        {
            return Find<ListBox>(parent, name).Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }
    }

    /// <summary>
    /// Answers every window that matches, once, while it lives, on the thread that made it, and
    /// keeps their texts (for MessageForm, the message). A failure in an answer closes the window
    /// and is thrown again at the end, so that no test waits on it.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private ExceptionDispatchInfo failure;

        public Dialogs(DialogResult answer) : this(form => form is MessageForm, form => form.DialogResult = answer)
        {
        }

        public Dialogs(Func<Form, bool> match, Action<Form> answer)
        {
            this.timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && match(f) && this.answered.Add(f)).ToList())
                {
                    Label label = form.Controls.OfType<Label>().FirstOrDefault();
                    this.Texts.Add(label != null ? label.Text : form.Text);
                    try
                    {
                        answer(form);
                    }
                    catch (Exception ex)
                    {
                        this.failure = this.failure ?? ExceptionDispatchInfo.Capture(ex);
                        form.Dispose();
                    }
                }
            };
            this.timer.Start();
        }

        public void Dispose()
        {
            this.timer.Dispose();
            if (this.failure != null)
            {
                this.failure.Throw();
            }
        }
    }
}
