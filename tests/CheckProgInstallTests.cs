/*
 * Runs xUnit tests against the program's entry point and its three install checkers, using
 * registry keys that each test creates. The static constructor points Mono's registry at a private
 * temp store before any registry access. Each test instance runs in a fresh temp working
 * directory. Dispose restores the old directory and deletes the created keys, so no test sees
 * another's keys. RunAndPress records the text of each window that opens and clicks the named
 * button, which lets modal code return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CheckProgInstall.DerivedClasses;
using Microsoft.Win32;
using Xunit;

namespace CheckProgInstall.Tests
{
    public class CCheckProgInstallTests : IDisposable
    {
        const string VlcKey = @"SOFTWARE\VideoLAN\VLC";
        const string DotNet35Key = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5";
        const string AccessDbKey = "Microsoft.ACE.OLEDB.12.0";
        const string Usage = "Usage: CheckProgInstall /Option [VLC/DN35SP1/ADBE]";
        string m_OldDir = Environment.CurrentDirectory;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own random directory.
        /// </summary>
        string m_WorkDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        static CCheckProgInstallTests()
        {
            // Mono reads this on the first registry use, so the tests' keys go to a store of their own.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        public CCheckProgInstallTests()
        {
            Directory.CreateDirectory(m_WorkDir);
            // Relative paths such as setup.log resolve inside this directory.
            Environment.CurrentDirectory = m_WorkDir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_OldDir;
            Directory.Delete(m_WorkDir, true);
            // Passing false means a key that was never created is not an error.
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
            Registry.ClassesRoot.DeleteSubKeyTree(AccessDbKey, false);
        }

        // Runs Act while a timer presses the button Press on each window that opens (and closes one that stays
        // open after it); returns what each window showed.
        static List<string> RunAndPress(Action Act, string Press)
        {
            List<string> Shown = new List<string>();
            List<Form> Pressed = new List<Form>();
            // A Windows Forms timer fires through the message loop. It only ticks while Act is
            // pumping messages, for example inside a modal ShowDialog.
            System.Windows.Forms.Timer Tick = new System.Windows.Forms.Timer();
            Tick.Interval = 200;
            Tick.Tick += (Sender, E) =>
            {
                foreach (Form Win in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A form still open on a later tick did not close from the click, so it is
                    // closed directly.
                    if (Pressed.Contains(Win))
                    {
                        Win.Close();
                        continue;
                    }
                    Pressed.Add(Win);
                    // The private msgbox_text field is read by reflection. When a form type has no
                    // such field, ?. yields null and nothing follows the final "|". For example,
                    // label "Hi" with OK and Cancel buttons gives "Hi|OK|Cancel|".
                    FieldInfo MsgBoxText = Win.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Shown.Add(string.Join("|", Win.Controls.Cast<Control>().Select(C => C.Text)) + "|" + MsgBoxText?.GetValue(Win));
                    Win.Controls.OfType<Button>().First(B => B.Text == Press).PerformClick();
                }
            };
            Tick.Start();
            try
            {
                Act();
            }
            finally
            {
                // The timer is disposed even when Act throws, so it cannot tick into a later test.
                Tick.Dispose();
            }
            return Shown;
        }

        static List<string> RunMain(string Press, params string[] Args)
        {
            // Invoke passes Args as Main's single string[] parameter.
            return RunAndPress(() => typeof(CCheckProgInstallBase).Assembly.EntryPoint.Invoke(null, new object[] { Args }), Press);
        }

        [Fact]
        public void Vlc_WithInstallDir_EndsWithNoWindow()
        {
            Registry.LocalMachine.CreateSubKey(VlcKey).SetValue("InstallDir", @"C:\Program Files\VideoLAN\VLC");
            // An empty list means no window was opened before Main returned.
            Assert.Empty(RunMain("Cancel", "/VLC"));
        }

        [Fact]
        public void DotNet35Sp1_WithInstallAndSpOne_EndsWithNoWindow()
        {
            RegistryKey Key = Registry.LocalMachine.CreateSubKey(DotNet35Key);
            // Install is stored as a DWord 1 and SP as the string "1".
            Key.SetValue("Install", 1, RegistryValueKind.DWord);
            Key.SetValue("SP", "1");
            Assert.Empty(RunMain("Cancel", "/DN35SP1"));
        }

        [Fact]
        public void AccessDbEngine_WithClsidKey_EndsWithNoWindow()
        {
            Registry.ClassesRoot.CreateSubKey(AccessDbKey + @"\CLSID");
            Assert.Empty(RunMain("Cancel", "/ADBE"));
        }

        [Fact]
        public void MissingProduct_WithSetupOnCd_StartsSetupAndShowsNoDialog()
        {
            // This records whether the directory was missing, so finally removes only a directory
            // this test created.
            bool ToolsMade = !Directory.Exists("/Tools");
            string Setup = "/Tools/dotnetfx35.exe";
            Directory.CreateDirectory("/Tools");
            // The copied "setup" file from the test output folder is expected to write setup.log
            // naming itself once it is started.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup"), Setup);
            try
            {
                Assert.Empty(RunMain("Cancel", "/DN35SP1"));
                // Polls for up to 50 × 100 ms = 5 seconds, because the started setup runs
                // separately from Main.
                for (int Wait = 0; Wait < 50 && !File.Exists("setup.log"); Wait++)
                {
                    Thread.Sleep(100);
                }
                Assert.Contains("dotnetfx35.exe", File.ReadAllText("setup.log"));
            }
            finally
            {
                File.Delete(Setup);
                if (ToolsMade)
                {
                    Directory.Delete("/Tools");
                }
            }
        }

        [Fact]
        public void MissingProduct_WithNoSetup_ShowsDownloadDialog()
        {
            string Shown = Assert.Single(RunMain("Cancel", "/ADBE"));
            Assert.Contains("Download the database drivers...", Shown);
            Assert.Contains("/AccessDatabaseEngine.exe", Shown);
        }

        [Theory]
        [InlineData("")]
        [InlineData("/vlc")]
        public void OtherArguments_ShowUsage(string Args)
        {
            // "" gives no arguments, and "/vlc" is one lowercase argument. Both lead to the usage
            // message, which OK dismisses.
            string Shown = Assert.Single(RunMain("OK", Args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
            Assert.Contains(Usage, Shown);
        }

        [Fact]
        public void Vlc_KeyWithoutInstallDir_IsNotInstalled()
        {
            // The key exists but has no InstallDir value.
            Registry.LocalMachine.CreateSubKey(VlcKey).SetValue("Version", "2.0.5");
            Assert.False(new CCheckVlcInstall().CheckInstall());
        }

        [Theory]
        [InlineData("0", "1")]
        [InlineData("1", "2")]
        [InlineData(null, "1")]
        [InlineData("1", null)]
        public void DotNet35Sp1_UnlessInstallAndSpAreOne_IsNotInstalled(string Install, string Sp)
        {
            RegistryKey Key = Registry.LocalMachine.CreateSubKey(DotNet35Key);
            if (Install != null)
            {
                Key.SetValue("Install", Install);
            }
            if (Sp != null)
            {
                Key.SetValue("SP", Sp);
            }
            Assert.False(new CCheckDotNet35Sp1Install().CheckInstall());
        }

        [Fact]
        public void AccessDbEngine_WithoutClsidKey_IsNotInstalled()
        {
            // The product key exists but has no CLSID subkey.
            Registry.ClassesRoot.CreateSubKey(AccessDbKey);
            Assert.False(new CCheckAccessDbEngineInstall().CheckInstall());
        }

        [Theory]
        [InlineData("OK", true)]
        [InlineData("Cancel", false)]
        public void DownloadFromWeb_ShowsMessageAndLink_AndReturnsWhetherOkWasPressed(string Press, bool Expected)
        {
            // Result starts opposite to Expected, so the assertion passes only if DownloadFromWeb
            // assigned it.
            bool Result = !Expected;
            string Shown = Assert.Single(RunAndPress(() => Result = new CCheckVlcInstall().DownloadFromWeb(), Press));
            Assert.Equal(Expected, Result);
            // Controls join in the order they were added: message, link, OK, Cancel. The window
            // has no msgbox_text, so the join ends with a bare "|".
            Assert.Contains("Download the VLC media player for playing the MP4 demo videos...|http://nchc.dl.sourceforge.net/project/vlc/2.0.5/win32/vlc-2.0.5-win32.exe|", Shown);
        }
    }
}
