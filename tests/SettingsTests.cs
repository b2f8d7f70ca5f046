/*
 * Tests the settings behaviour of the assistant window: startup through Program.Main, restoring
 * and saving option.ini, the IniFile read and write rules, and the boss key hotkey. The UI tests
 * run inside Ui.Run and drive the form through the App helper, which loads an ini text and account
 * files. Dialogs records the text of shown dialogs and answers the next one with a callback.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Xunit;

namespace assistant.Tests
{
    public class SettingsTests
    {

        /// <summary>
        /// Window bounds, display flags, boss key indexes, the bind choice and three accounts in a
        /// chosen order with their checked flags.
        /// </summary>
        private const string Option =
            "[AssWin]\nleft=120\ntop=80\nwidth=400\nheight=300\n" +
            "[AssSet]\nhideWin=False\nhide=False\nshowAct=False\nshowServer=True\nbossKey1=2\nbossKey2=4\nbind=1\naccCount=3\n" +
            "[AssAccount]\n0=b_2.sav|False\n1=c_3.sav|True\n2=a_1.sav|True\n";

        [Fact]
        public void ProgramStartsTheMainWindowAndRefusesWithoutTheBot()
        {
            Ui.Run(() =>
            {
                MethodInfo main = typeof(fmAssistant).Assembly.GetType("assistant.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                App.Clean();
                File.Copy(Path.Combine(App.Bin, "mmgenius.exe"), Path.Combine(App.Dir, "mmgenius.exe"), true);
                bool opened = false;
                Timer closer = new Timer { Interval = 100 };
                // Every 100 ms each open fmAssistant is closed, so the message loop started by
                // Main ends and Invoke returns; opened records whether any of them was visible
                // first.
                closer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.OfType<fmAssistant>().ToList())
                    {
                        opened |= form.Visible;
                        form.Close();
                    }
                };
                closer.Start();
                main.Invoke(null, null);
                Assert.True(opened);

                closer.Stop();
                // With the executable removed, building a new form must show a dialog whose text
                // contains the expected message; Reset clears earlier dialogs so only this one
                // counts.
                File.Delete(Path.Combine(App.Dir, "mmgenius.exe"));
                Dialogs.Reset();
                new fmAssistant().Dispose();
                Assert.Contains(Dialogs.Seen, t => t.Contains("主程序丢失"));
            });
        }

        [Fact]
        public void SettingsComeBackFromOptionIniAndAreSavedAgain()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option, "a_1.sav=", "b_2.sav=", "c_3.sav=", "d_0.sav="))
                {
                    Assert.Equal(new Rectangle(120, 80, 400, 300), app.Form.Bounds);
                    Assert.False(app.Get<ToolStripMenuItem>("MenuItem_HideWin").Checked);
                    Assert.False(app.Get<ToolStripMenuItem>("MenuItem_Hide").Checked);
                    Assert.Equal(0, app.Get<ColumnHeader>("colAct").Width);
                    Assert.Equal(80, app.Get<ColumnHeader>("colServer").Width);
                    Assert.Equal(1, app.Get<ToolStripComboBox>("tbBind").SelectedIndex);
                    Assert.NotNull(app.Form.hotkey);
                    // Listed accounts keep their ini order b, c, a, and d_0.sav, which has no
                    // entry, is appended unchecked.
                    Assert.Equal(new[] { "b", "c", "a", "d" }, app.Names);
                    Assert.Equal(new[] { false, true, true, false }, app.List.Items.Cast<ListViewItem>().Select(i => i.Checked));

                    // Checking b before saving shows that saving writes the current checked state,
                    // not the loaded one; the unlisted d is saved as index 3, raising accCount
                    // from 3 to 4.
                    app.Row("b").Checked = true;
                    app.Click("MenuItem_Save");
                    string saved = App.Ini("option.ini");
                    Assert.Contains("0=b_2.sav|True", saved);
                    Assert.Contains("3=d_0.sav|False", saved);
                    Assert.Contains("accCount=4", saved);
                    Assert.Contains("bossKey1=2", saved);
                    Assert.Contains("showAct=False", saved);

                    app.Click("MenuItem_Exit");
                    Assert.True(app.Form.IsDisposed);
                }
            });
        }

        [Fact]
        public void IniFileRules()
        {
            // The file is deleted first so every read starts with no file present.
            string path = Path.Combine(Path.GetTempPath(), "rules.ini").Replace('/', '\\');
            File.Delete(path.Replace('\\', '/'));
            IniFile ini = new IniFile(path);
            Assert.Equal("", ini.Read("S", "k"));
            Assert.Equal("d", ini.Read("S", "k", "d"));
            ini.Write("S", "k", "值12345678");
            ini.Write("S", "j", "2");
            ini.Write("T", "k", "3");
            // Section and key names match without regard to case, and non-ASCII values read back
            // unchanged.
            Assert.Equal("值12345678", ini.Read("s", "K"));
            // A 300-character value reads back as only its first 254 characters.
            Assert.Equal(new string('x', 254), WriteRead(ini, new string('x', 300)));
            // Writing a null value removes the key, so Read falls back to the default; other keys
            // in the section stay.
            ini.Write("S", "k", null);
            Assert.Equal("d", ini.Read("S", "k", "d"));
            Assert.Equal("2", ini.Read("S", "j"));
            // A null key removes the whole section S, while section T is untouched.
            ini.Write("S", null, null);
            Assert.Equal("", ini.Read("S", "j"));
            Assert.Equal("3", ini.Read("T", "k"));
        }

        private static string WriteRead(IniFile ini, string value)
        {
            ini.Write("L", "long", value);
            return ini.Read("L", "long");
        }

        [Fact]
        public void BossKeyHidesAndShowsWindowAndTrayIcon()
        {
            Ui.Run(() =>
            {
                using (App app = new App("[AssWin]\nleft=100\ntop=100\n"))
                {
                    // With no [AssSet] section no hotkey is registered.
                    Assert.Null(app.Form.hotkey);
                    Dialogs.Answer(f => { ((fmHotKey)f).cbKey1.SelectedIndex = 2; ((fmHotKey)f).cbKey2.SelectedIndex = 4; ((fmHotKey)f).AcceptButton.PerformClick(); });
                    app.Click("MenuItem_BossKey");
                    NotifyIcon tray = app.Get<NotifyIcon>("notifyIcon");
                    // BossKey is sent as wParam of WM_HOTKEY (0x0312); each such message toggles
                    // both the window and the tray icon.
                    IntPtr key = (IntPtr)app.Form.BossKey;

                    Ui.PostMessage(app.Form.Handle, 0x0312, key, IntPtr.Zero);
                    Assert.True(Ui.Until(() => !app.Form.Visible));
                    Assert.False(tray.Visible);
                    Ui.PostMessage(app.Form.Handle, 0x0312, key, IntPtr.Zero);
                    Assert.True(Ui.Until(() => app.Form.Visible));
                    Assert.True(tray.Visible);

                    // Setting both combos to index 0 turns the boss key off, so the same message
                    // must leave the window visible; Pump gives it time to be handled.
                    Dialogs.Answer(f => { ((fmHotKey)f).cbKey1.SelectedIndex = 0; ((fmHotKey)f).cbKey2.SelectedIndex = 0; ((fmHotKey)f).AcceptButton.PerformClick(); });
                    app.Click("MenuItem_BossKey");
                    Ui.PostMessage(app.Form.Handle, 0x0312, key, IntPtr.Zero);
                    Ui.Pump(300);
                    Assert.True(app.Form.Visible);
                    app.Click("MenuItem_Save");
                    string ini = App.Ini("option.ini");
                    Assert.True(ini.Contains("bossKey1=0"), ini);
                }
            });
        }
    }
}
