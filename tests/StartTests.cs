/*
 * Starts the application through its non-public Program.Main and tests what it does at start: the
 * command-line switch, empty spool files, the first-run wizard, the INI and registry values read
 * at start, the debug log, files handed over by WM_COPYDATA, and the installer's handling of the
 * driver setup's exit code. Windows that open while Main runs are answered by Dialogs on the same
 * thread.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static Meldaria.Tests.TestEnvironment;

namespace Meldaria.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Reflection reaches the private static Main in the application's assembly. An exception
        /// thrown there arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static void RunMain(params string[] arguments)
        {
            typeof(Settings).Assembly.GetType("Meldaria.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { arguments });
        }

        [Fact]
        public void WithoutTheSwitchTheProgramEndsAndKeepsTheFiles()
        {
            Init();
            string[] tiffs = CopyTiffs("page1.tif");
            // Closes any window that appears and records its text, so an empty Texts shows that no
            // window appeared.
            using (Dialogs dialogs = new Dialogs(form => true, form => form.Close()))
            {
                RunMain(tiffs);
                Assert.Empty(dialogs.Texts);
            }
            Assert.True(File.Exists(tiffs[0]));
        }

        [Fact]
        public void EmptyFilesAreDeletedWithAWarning()
        {
            string empty = Path.Combine(Root, "empty.tif");
            File.WriteAllBytes(empty, new byte[0]);
            // Answers only modal forms, with OK; exactly one, the warning, is expected.
            using (Dialogs dialogs = new Dialogs(form => form.Modal, form => form.DialogResult = DialogResult.OK))
            {
                RunMain("-f", empty);
                Assert.Single(dialogs.Texts);
            }
            Assert.False(File.Exists(empty));
        }

        [Fact]
        public void FirstStartRunsTheWizardThenTheSendWindowWithTheFiles()
        {
            Init(FirstRunType.True);
            string[] tiffs = CopyTiffs("page1.tif", "page2.tif");
            int sendCount = Settings.SendCount;
            string[] listed = null;
            using (new Dialogs(form => form is SettingWizardForm, wizard =>
            {
                // Five Next clicks pass through start, user, mail, connection and log to the
                // complete page. The values Init left pass each page's check.
                for (int page = 0; page < 5; page++)
                {
                    Click(wizard, "nextButton");
                }
                Click(wizard, "finishButton");
            }))
            using (new Dialogs(form => form is MainForm, mainForm =>
            {
                listed = ListItems(mainForm, "attachmentListBox");
                mainForm.Close();
            }))
            using (new Dialogs(DialogResult.Yes))
            {
                RunMain(new[] { "-f" }.Concat(tiffs).ToArray());
            }
            // The list shows each file's name without its .tif extension.
            Assert.Equal(new[] { "page1", "page2" }, listed);
            Assert.Equal(FirstRunType.False, Settings.FirstRun);
            // After the run the counter has gone up by exactly one and both spool files are gone.
            Assert.Equal(sendCount + 1, Settings.SendCount);
            Assert.False(File.Exists(tiffs[0]) || File.Exists(tiffs[1]));
        }

        [Fact]
        public void InitSettingsReadsTheSpecialWordsThroughTheKernel32StandIn()
        {
            Init();
            // These come from the INI that TestEnvironment writes: '  Before = 9 ' under
            // [SpecialWords] yields '9', so keys and values are trimmed, and before=x under
            // [Other] is ignored.
            Assert.Equal("9", Settings.BeforeString);
            Assert.Equal("x", Settings.AfterString);
            Assert.Equal("TG Driver [Ver.1.0.0.0]", Settings.MainTitle);
        }

        [Fact]
        public void TheDebugValueChoosesWhatTheDebugLogKeeps()
        {
            Init();
            string log = Path.Combine(ApplicationData, "debug.log");
            File.Delete(log);
            // With the value 0x09 the log must keep debug and error lines but not info lines.
            Registry.SetValue(UserKey, "Debug", 0x09, RegistryValueKind.DWord);
            try
            {
                Logger.Init();
                Logger.Debug("debug line");
                Logger.Info("info line");
                Logger.Error("error line");
            }
            finally
            {
                // Resetting the value and reinitialising the logger stops the setting from
                // carrying into later tests, even if logging throws.
                Registry.SetValue(UserKey, "Debug", 0, RegistryValueKind.DWord);
                Logger.Init();
            }
            // The log is Shift_JIS text. Each line ends with the level, the caller as
            // Class.Method() and the message, separated by commas.
            string[] lines = File.ReadAllLines(log, System.Text.Encoding.GetEncoding("Shift_JIS"));
            Assert.Contains(lines, line => line.EndsWith(",debug,StartTests.TheDebugValueChoosesWhatTheDebugLogKeeps(),debug line"));
            Assert.Contains(lines, line => line.EndsWith(",error,StartTests.TheDebugValueChoosesWhatTheDebugLogKeeps(),error line"));
            Assert.DoesNotContain(lines, line => line.Contains("info line"));
        }

        /// <summary>
        /// Has the sequential layout of the Win32 COPYDATASTRUCT: a pointer-sized tag, a byte
        /// count, and a pointer to a UTF-16 string that the marshaler allocates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CopyData
        {
            public IntPtr dwData;
            public uint cbData;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }

        [Fact]
        public void FilesOfASecondCopyArriveThroughWmCopyData()
        {
            Init();
            string[] tiffs = CopyTiffs("page1.tif", "page2.tif");
            using (MainForm form = new MainForm(new[] { tiffs[0] }))
            {
                // cbData stays 0; the payload is tag 1 with a newline followed by the second
                // file's path.
                CopyData data = new CopyData { dwData = (IntPtr)1, lpData = "\n" + tiffs[1] };
                IntPtr pointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(data));
                Marshal.StructureToPtr(data, pointer, false);
                // 0x4A is WM_COPYDATA, and its lParam carries the structure. Calling WndProc
                // directly handles the message at once on this thread.
                object[] message = { Message.Create(form.Handle, 0x4A, IntPtr.Zero, pointer) };
                typeof(MainForm).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, message);
                Marshal.FreeCoTaskMem(pointer);

                Assert.Equal(new[] { "page1", "page2" }, ListItems(form, "attachmentListBox"));
                // After the message the form lists both files and is in the sendable state.
                Assert.Equal(MainForm.SendableType.Enable, form.SendableMode);
            }
        }

        /// <summary>
        /// Exit codes 0 and 2 count as success, while 1 and 3 make Install throw InstallException.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(2, true)]
        [InlineData(1, false)]
        [InlineData(3, false)]
        public void InstallMapsTheExitCodeOfTheDriverSetup(int exitCode, bool passes)
        {
            // MeldariaInstaller runs Program Files\CALTEVEX Communications\TG Driver\Setup.exe;
            // Mono's Program Files is "", so the folder is taken from the working directory.
            string folder = Path.Combine(Root, "setup" + exitCode);
            string setup = Path.Combine(folder, "CALTEVEX Communications", "TG Driver", "Setup.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(setup));
            // A shell script named Setup.exe exits with the code under test, and chmod makes it
            // executable.
            File.WriteAllText(setup, "#!/bin/sh\nexit " + exitCode + "\n");
            Process.Start("chmod", "+x \"" + setup + "\"").WaitForExit();
            string current = Environment.CurrentDirectory;
            // The working directory must point at the test folder while Install runs; the finally
            // block restores it for later tests.
            Environment.CurrentDirectory = folder;
            try
            {
                MeldariaInstaller installer = new MeldariaInstaller();
                // Install needs a Context, and an empty InstallContext is enough for both
                // outcomes.
                installer.Context = new InstallContext();
                if (passes)
                {
                    installer.Install(new Hashtable());
                }
                else
                {
                    Assert.Throws<InstallException>(() => installer.Install(new Hashtable()));
                }
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }
    }
}
