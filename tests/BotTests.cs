using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace assistant.Tests
{
    public class BotTests
    {
        private const string Option = "[AssWin]\nleft=100\ntop=100\n[AssSet]\nhideWin=False\n";
        private const string Stats = "[account]\nact=90\nlevel=61\ngold=35\ndiamond=120\ngift=8\nap=150\nability=45000\n";

        [Fact]
        public void NewStartsABotThatRefreshFinds()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option))
                {
                    app.Click("tbNew");
                    Assert.True(Ui.Until(() => BotWindows().Count == 1));
                    Assert.EndsWith("mmgenius.exe", Bots.CommandLines().Single());
                }
            });
        }

        [Fact]
        public void BatchLoginStartsCheckedAccountsInTurnAndBatchCloseEndsThem()
        {
            Ui.Run(() =>
            {
                // c_0.sav is empty, so its bot reports down; b differs from a only in level 62,
                // which shows that each row gets its own bot's stats.
                using (App app = new App(Option, "a_1.sav=" + Stats, "b_2.sav=" + Stats.Replace("61", "62"), "c_0.sav=", "d_00.sav=" + Stats))
                {
                    app.Click("MenuItem_BatchLogin");
                    Assert.Contains("请先勾选需要登录的账号。", Dialogs.Seen);
                    Assert.Empty(Bots.CommandLines());

                    // c fails to log in and d's copy is closed while it logs in; batch login goes
                    // on past both. The form is closed if batch login still waits after 20 s.
                    foreach (ListViewItem row in app.List.Items) row.Checked = true;
                    DateTime end = DateTime.Now.AddSeconds(20);
                    Timer timer = new Timer { Interval = 50 };
                    timer.Tick += (s, e) =>
                    {
                        if (app.Status("d") == "登录中") app.Call("SendCmd", "exit", ((fmAssistant.account)app.Row("d").Tag).handle);
                        if (DateTime.Now > end) { timer.Stop(); app.Form.Close(); }
                    };
                    timer.Start();
                    // The asserts right after this click expect every account to be settled when
                    // it returns; the 50 ms timer can only fire if messages are pumped meanwhile.
                    app.Click("tbBatchLogin");
                    timer.Stop();
                    Assert.Equal("异常", app.Status("c"));
                    Assert.Equal("", app.Status("d"));
                    Assert.Equal("挂机中", app.Status("a"));
                    Assert.Equal("挂机中", app.Status("b"));
                    Assert.True(Ui.Until(() => app.Row("b").SubItems[3].Text == "62"));
                    // Columns 1 to 8 are status and then the seven stats; gold 35 is shown as 35万,
                    // the others as sent.
                    Assert.Equal(new[] { "挂机中", "90", "61", "35万", "120", "8", "150", "45000" }, app.Row("a").SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(8).Select(s => s.Text));
                    Assert.Equal(3, Bots.CommandLines().Count);
                    // Arguments are the save file, then 0 for hideWin=False, then 0 because Option
                    // sets no bind.
                    Assert.Contains(Bots.CommandLines(), c => c.EndsWith("mmgenius.exe a_1.sav 0 0"));
                    // Only d has an empty status, so three of four rows count as running, c at 异常
                    // included.
                    Assert.Equal("运行中/总数： 3/4", app.Get<ToolStripStatusLabel>("lbCount").Text);

                    foreach (ListViewItem row in app.List.Items) row.Checked = false;
                    app.Click("tbBatchClose");
                    Assert.Contains("请先勾选需要关闭的账号。", Dialogs.Seen);
                    app.Click("tbSelectAll");
                    app.Click("MenuItem_BatchClose");
                    Assert.True(Ui.Until(() => app.Status("a") == "" && app.Status("b") == "" && Bots.CommandLines().Count == 0));
                    Assert.Equal("", app.Row("a").SubItems[3].Text);
                }
            });
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT data);

        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Builds the bot's report as UTF-8 with a trailing NUL in unmanaged memory and sends it as
        /// WM_COPYDATA (74); SendMessage is synchronous, so the buffer is freed as soon as it
        /// returns, and the 150 ms pump lets anything the form posts in response run before the
        /// caller asserts.
        /// </summary>
        private static void Report(App app, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text + "\0");
            COPYDATASTRUCT data = new COPYDATASTRUCT { cbData = bytes.Length, lpData = Marshal.AllocHGlobal(bytes.Length) };
            Marshal.Copy(bytes, 0, data.lpData, bytes.Length);
            SendMessage(app.Form.Handle, 74, IntPtr.Zero, ref data);
            Marshal.FreeHGlobal(data.lpData);
            Ui.Pump(150);
        }

        [Fact]
        public void StatusReportsSetRowsCountAndTrayTip()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option, "a_1.sav=", "b_2.sav="))
                {
                    ListViewItem a = app.Row("a");
                    NotifyIcon tray = app.Get<NotifyIcon>("notifyIcon");
                    // The text reads file|state|bot handle|seven stats; a login report carries
                    // stats, yet the act column stays empty until a run report.
                    Report(app, "a_1.sav|login|11|1|2|3|4|5|6|7");
                    Assert.Equal("登录中", app.Status("a"));
                    Assert.Equal(Color.Yellow, a.BackColor);
                    Assert.Equal("", a.SubItems[2].Text);
                    Report(app, "a_1.sav|run|11|1|2|3|4|5|6|7");
                    Assert.Equal("挂机中", app.Status("a"));
                    Assert.Equal("3万", a.SubItems[4].Text);
                    Assert.Equal("7", a.SubItems[8].Text);
                    Assert.Equal("运行中/总数： 1/2", app.Get<ToolStripStatusLabel>("lbCount").Text);
                    // The tray tip counts rows with a status: 1 here, 2 once b reports an unknown
                    // state.
                    Assert.Contains("1个", tray.Text);
                    Report(app, "b_2.sav|unknow|12|||||||");
                    Assert.Equal("状态未知", app.Status("b"));
                    Assert.Contains("2个", tray.Text);
                    Report(app, "a_1.sav|exiting|11|||||||");
                    Assert.Equal("关闭中", app.Status("a"));
                    Assert.Equal("", a.SubItems[4].Text);
                    Report(app, "a_1.sav|down|11|||||||");
                    Assert.Equal("异常", app.Status("a"));
                    Assert.Equal(Color.Red, a.BackColor);
                    Assert.Equal(Color.White, a.ForeColor);
                    // Exit empties b's status and restores the default row colour; a, left at 异常,
                    // still counts, so tray and status bar stay at one.
                    Report(app, "b_2.sav|exit|12|||||||");
                    Assert.Equal("", app.Status("b"));
                    Assert.Equal(SystemColors.Window, app.Row("b").BackColor);
                    Assert.Contains("1个", tray.Text);
                    Assert.Equal("运行中/总数： 1/2", app.Get<ToolStripStatusLabel>("lbCount").Text);

                    // A run report with only six stats and one for a file with no row are both
                    // ignored: b stays empty and the count is unchanged.
                    Report(app, "b_2.sav|run|12|1|2|3|4|5|6");
                    Report(app, "x_9.sav|run|13|1|2|3|4|5|6|7");
                    Assert.Equal("", app.Status("b"));
                    Assert.Equal("运行中/总数： 1/2", app.Get<ToolStripStatusLabel>("lbCount").Text);
                }
            });
        }

        [Fact]
        public void RowMenuLogsInSwitchesViewAndCloses()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option.Replace("hideWin=False", "hideWin=True\nbind=1"), "a_1.sav=" + Stats))
                {
                    app.Select("a");
                    app.Click("menuItemLogin");
                    Assert.True(Ui.Until(() => app.Status("a") == "挂机中"));
                    Assert.EndsWith("mmgenius.exe a_1.sav 1 1", Bots.CommandLines().Single());
                    Assert.True(Ui.Until(() => BotWindows().Count == 1 && !Mapped(BotWindows()[0])));
                    // A second login on the running row brings the hidden bot window back into
                    // view.
                    app.Click("menuItemLogin");
                    Assert.True(Ui.Until(() => Mapped(BotWindows()[0])));
                    app.Click("menuItemClose");
                    Assert.True(Ui.Until(() => app.Status("a") == "" && Bots.CommandLines().Count == 0));
                }
            });
        }

        [Fact]
        public void CleanMemoryWritesTheHelperAndRunsIt()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option))
                {
                    string helper = (Environment.SystemDirectory + "\\empty.exe").Replace('\\', '/');
                    // Deleted first, so the assert proves the menu item wrote the helper itself.
                    File.Delete(helper);
                    app.Click("MenuItem_Memory");
                    Assert.True(File.Exists(helper));
                    Assert.Contains(Dialogs.Seen, t => t.Contains("内存清理"));
                }
            });
        }

        private static System.Collections.IList BotWindows()
        {
            Type find = typeof(fmAssistant).Assembly.GetType("assistant.FindWindows");
            return (System.Collections.IList)find.GetMethod("GetAllDesktopWindows").Invoke(null, null);
        }

        private static bool Mapped(object window)
        {
            // Asks xwininfo about the window with this handle; a window the bot has hidden does
            // not report IsViewable.
            IntPtr handle = (IntPtr)window.GetType().GetField("hWnd").GetValue(window);
            System.Diagnostics.Process info = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xwininfo", "-id " + handle) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = info.StandardOutput.ReadToEnd();
            info.WaitForExit();
            return output.Contains("IsViewable");
        }
    }
}
