/*
 * Drives the assistant's account list and main window: how refresh builds rows from save files and
 * option.ini, the server-label helpers, check commands, deleting, reordering and memos from the
 * row menu, column visibility kept in option.ini, refusal while busy, sliding away at the top
 * screen edge, and the tray icon. Each test runs inside Ui.Run with a fresh App, and dialogs get
 * OK unless another answer is queued first through Dialogs. MoveCursor warps the real X pointer,
 * because the double-click and edge-hiding tests depend on where the pointer is.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace assistant.Tests
{
    public class ListTests
    {
        private const string Option = "[AssWin]\nleft=100\ntop=100\n[AssSet]\nhide=False\n";

        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")]
        private static extern int XWarpPointer(IntPtr display, IntPtr src, IntPtr dest, int x, int y, uint w, uint h, int destX, int destY);
        [DllImport("libX11")]
        private static extern int XSync(IntPtr display, bool discard);

        /// <summary>
        /// Warps to absolute screen coordinates: with no source window and the root as destination
        /// the point is taken on the root, and XSync makes the server apply it before the form next
        /// looks.
        /// </summary>
        private static void MoveCursor(Point screen)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XWarpPointer(display, IntPtr.Zero, XDefaultRootWindow(display), 0, 0, 0, 0, screen.X, screen.Y);
            XSync(display, false);
        }

        [Fact]
        public void RefreshListsSaveFilesKeepingOrderAndChecks()
        {
            Ui.Run(() =>
            {
                // The stored list names z checked, gone_1 checked and m unchecked; gone_1.sav is
                // never written, so it has no file.
                string option = Option + "[AssAccount]\n0=z_s9.mm.youzu.com.sav|True\n1=gone_1.sav|True\n2=m_s1.mm.youzu.com.sav|False\n[AssSet]\naccCount=3\n";
                using (App app = new App(option, "z_s9.mm.youzu.com.sav=", "m_s1.mm.youzu.com.sav=", "a_b_s5.ns.37wan.com.sav=[memo]\nmemo=备注一\n", "k_s2.nsol.g.1360.com.sav=", "nounderscore.sav="))
                {
                    // Stored accounts keep their stored order, gone_1 without a file is dropped,
                    // and new files follow; a_b_s5.ns… gives the name a_b, and nounderscore.sav,
                    // with no underscore, gets no row.
                    Assert.Equal(new[] { "z", "m", "k", "a_b" }, app.Names);
                    Assert.True(app.Row("z").Checked);
                    Assert.False(app.Row("m").Checked);
                    // Column 9 is the server label made from the host part of the file name,
                    // column 10 the memo from the file's [memo] section.
                    Assert.Equal("37wan s5 服", app.Row("a_b").SubItems[9].Text);
                    Assert.Equal("备注一", app.Row("a_b").SubItems[10].Text);
                    app.Row("m").Checked = true;
                    File.Delete(Path.Combine(App.Dir, "z_s9.mm.youzu.com.sav"));
                    File.WriteAllText(Path.Combine(App.Dir, "c_0.sav"), "");
                    app.Click("MenuItem_Refresh");
                    // Refresh drops z, whose file is gone, appends c and keeps the check set on m
                    // in the list; nothing runs, so the count is 0/4.
                    Assert.Equal(new[] { "m", "k", "a_b", "c" }, app.Names);
                    Assert.True(app.Row("m").Checked);
                    Assert.Equal("运行中/总数： 0/4", app.Get<ToolStripStatusLabel>("lbCount").Text);
                }
            });
        }

        [Fact]
        public void ServerLabelRules()
        {
            Type util = typeof(fmAssistant).Assembly.GetType("assistant.Util");
            Func<string, string, bool, string> label = (host, before, matched) =>
            {
                object[] args = { host, before };
                // getServerName takes the label by reference: on a match it returns true and
                // writes the label into args[1]; otherwise it returns false and leaves the passed
                // label, null host included.
                Assert.Equal(matched, (bool)util.GetMethod("getServerName").Invoke(null, args));
                return (string)args[1];
            };
            Assert.Equal("游族 s12 服", label("s12.mm.youzu.com", "x", true));
            Assert.Equal("PPS 7 服", label("nslm.7.g.pps.tv", "x", true));
            Assert.Equal("起点 3 服", label("s.nslm3.game.qidian.com", "x", true));
            Assert.Equal("迅雷 s4 服", label("s4.nslm.niu.xunlei.com", "x", true));
            Assert.Equal("x", label("s1.example.com", "x", false));
            Assert.Equal("x", label(null, "x", false));
            Func<string, string, string, string> cut = (src, start, end) => (string)util.GetMethod("cutString").Invoke(null, new object[] { src, start, end });
            // cutString returns the text between the start and end markers, here 12, and an empty
            // string when either marker is missing.
            Assert.Equal("12", cut("pre12.z", "pre", ".z"));
            Assert.Equal("", cut("pre12.z", "post", ".z"));
            Assert.Equal("", cut("pre12.z", "pre", ".y"));
        }

        [Fact]
        public void ChecksSelectAllInvertAndDoubleClick()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option, "a_1.sav=", "b_2.sav="))
                {
                    app.Row("a").Checked = true;
                    app.Click("MenuItem_SelectRev");
                    // Invert flips each check: a was checked, b was not.
                    Assert.Equal(new[] { false, true }, app.List.Items.Cast<ListViewItem>().Select(i => i.Checked));
                    app.Click("tbSelectAll");
                    Assert.True(app.Row("a").Checked && app.Row("b").Checked);
                    app.Click("tbSelectRev");
                    Rectangle row = app.Row("b").Bounds;
                    MoveCursor(app.List.PointToScreen(new Point(row.X + 40, row.Y + row.Height / 2)));
                    // Posts a left double-click with the left-button flag but no coordinates in
                    // lParam, so the pointer is first placed 40 px into row b; after tbSelectRev
                    // cleared both, only b should become checked.
                    Ui.PostMessage(app.List.Handle, 0x0203, (IntPtr)1, IntPtr.Zero);
                    Assert.True(Ui.Until(() => app.Row("b").Checked));
                    Assert.False(app.Row("a").Checked);
                }
            });
        }

        [Fact]
        public void BatchDeleteRemovesCheckedFilesAfterConfirming()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option, "a_1.sav=", "b_2.sav=", "c_3.sav="))
                {
                    app.Click("tbBatchDel");
                    Assert.Contains("请先勾选需要删除的账号。", Dialogs.Seen);
                    app.Row("b").Checked = true;
                    app.Row("c").Checked = true;
                    // The confirmation is answered Cancel, so the first batch delete keeps all
                    // three rows; the second gets the default OK and removes b and c with their
                    // files.
                    Dialogs.Answer(DialogResult.Cancel);
                    app.Click("MenuItem_BatchDel");
                    Assert.Equal(3, app.Names.Length);
                    app.Click("MenuItem_BatchDel");
                    Assert.Equal(new[] { "a" }, app.Names);
                    Assert.Equal(new[] { "a_1.sav" }, Directory.GetFiles(App.Dir, "*.sav").Select(Path.GetFileName));
                }
            });
        }

        [Fact]
        public void RowMenuCopiesMovesMemosAndDeletes()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option, "a_1.sav=", "b_2.sav=", "c_3.sav=", "d_4.sav="))
                {
                    app.Select("b");
                    app.Click("menuItemCopyName");
                    Assert.Equal("b", Clipboard.GetText());

                    app.Select("c", "d");
                    // Top moves the selected block c, d to the front; Up on rows already at the
                    // top changes nothing, and Down moves the block one place, past a.
                    app.Click("menuItemTop");
                    Assert.Equal(new[] { "c", "d", "a", "b" }, app.Names);
                    app.Click("menuItemUp");
                    Assert.Equal(new[] { "c", "d", "a", "b" }, app.Names);
                    app.Click("menuItemDown");
                    Assert.Equal(new[] { "a", "c", "d", "b" }, app.Names);
                    app.Click("menuItemBottom");
                    Assert.Equal(new[] { "a", "b", "c", "d" }, app.Names);
                    app.Click("menuItemDown");
                    Assert.Equal(new[] { "a", "b", "c", "d" }, app.Names);
                    app.Select("b");
                    app.Click("menuItemUp");
                    Assert.Equal(new[] { "b", "a", "c", "d" }, app.Names);

                    // The queued answer types a memo padded with spaces and presses the dialog's
                    // accept button; the memo shown is trimmed.
                    Dialogs.Answer(f => { f.Controls.OfType<TextBox>().Single().Text = " 新备注 "; ((Form)f).AcceptButton.PerformClick(); });
                    app.Click("menuItemAddMemo");
                    Assert.Equal("新备注", app.Row("b").SubItems[10].Text);
                    Dialogs.Answer(DialogResult.Cancel);
                    app.Click("menuItemAddMemo");
                    Assert.Equal("新备注", app.Row("b").SubItems[10].Text);
                    // The memo survives a refresh, so it was written to b's save file.
                    app.Click("tbRefresh");
                    Assert.Equal("新备注", app.Row("b").SubItems[10].Text);
                    app.Select("b");
                    Dialogs.Answer(f => { f.Controls.OfType<TextBox>().Single().Text = ""; ((Form)f).AcceptButton.PerformClick(); });
                    app.Click("menuItemAddMemo");
                    app.Click("tbRefresh");
                    Assert.Equal("", app.Row("b").SubItems[10].Text);
                    // An empty memo still leaves an empty memo key in the file, while Delete memo
                    // removes every trace of it.
                    Assert.Contains("memo=\r\n", App.Ini("b_2.sav"));
                    app.Select("b");
                    app.Click("menuItemDelMemo");
                    app.Click("tbRefresh");
                    Assert.Equal("", app.Row("b").SubItems[10].Text);
                    Assert.DoesNotContain("memo", App.Ini("b_2.sav"));

                    app.Select("a", "c");
                    app.Click("menuItemDel");
                    Assert.Equal(new[] { "b", "d" }, app.Names);
                    app.Select("d");
                    Dialogs.Answer(DialogResult.Cancel);
                    // The Delete key asks for confirmation like the menu: Cancel keeps d, the
                    // default OK deletes its row and file.
                    app.Call("lvAccount_KeyUp", app.List, new KeyEventArgs(Keys.Delete));
                    Assert.Equal(new[] { "b", "d" }, app.Names);
                    app.Call("lvAccount_KeyUp", app.List, new KeyEventArgs(Keys.Delete));
                    Assert.Equal(new[] { "b" }, app.Names);
                    Assert.Equal(new[] { "b_2.sav" }, Directory.GetFiles(App.Dir, "*.sav").Select(Path.GetFileName));
                }
            });
        }

        [Fact]
        public void ColumnsShowHideAndAreKept()
        {
            Ui.Run(() =>
            {
                string[] items = { "Status", "Act", "Lv", "Gold", "Diamond", "Gift", "AP", "Ability", "Server", "Memo" };
                string[] columns = { "colStatus", "colAct", "colLv", "colGold", "colDiamond", "colGift", "colAP", "colAbility", "colServer", "colMemo" };
                string saved;
                using (App app = new App(Option))
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        ToolStripMenuItem item = app.Get<ToolStripMenuItem>("MenuItem_Col" + items[i]);
                        bool shown = item.Checked;
                        item.PerformClick();
                        // Clicking a column's menu item flips it: a column checked as shown gets
                        // width 0, an unchecked one gets a width.
                        Assert.Equal(shown, app.Get<ColumnHeader>(columns[i]).Width == 0);
                    }
                    app.Click("MenuItem_Save");
                    saved = App.Ini("option.ini");
                }
                using (App app = new App(saved))
                {
                    for (int i = 0; i < items.Length; i++)
                        Assert.Equal(items[i] == "Server", app.Get<ColumnHeader>(columns[i]).Width != 0);
                    app.Click("MenuItem_ColStatus");
                    app.Click("MenuItem_ColLv");
                    // Visible columns in display order, mapped back to their field names by
                    // reference, colName included.
                    Assert.Equal(new[] { "colName", "colStatus", "colLv", "colServer" }, app.List.Columns.Cast<ColumnHeader>().Where(c => c.Width > 0).OrderBy(c => c.DisplayIndex).Select(c => columns.Concat(new[] { "colName" }).First(n => app.Get<ColumnHeader>(n) == c)));
                }
            });
        }

        [Fact]
        public void MenuBatchActionsRefuseWhileBusy()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option, "a_1.sav="))
                {
                    // A disabled toolbar is what these menu items take as busy.
                    app.Get<ToolStrip>("toolBar").Enabled = false;
                    foreach (string item in new[] { "MenuItem_Refresh", "MenuItem_BatchLogin", "MenuItem_BatchClose", "MenuItem_BatchDel" })
                        app.Click(item);
                    // Each of the four menu items only shows the busy message: no bot starts and
                    // nothing is deleted.
                    Assert.Equal(4, Dialogs.Seen.Count(t => t == "忙碌中，请稍候操作..."));
                    Assert.Empty(Bots.CommandLines());
                    Assert.Single(app.Names);
                }
            });
        }

        [Fact]
        public void HideAtTheTopEdgeAndComeBackUnderTheCursor()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option.Replace("hide=False", "hide=True")))
                {
                    MoveCursor(new Point(1000, 900));
                    app.Set("pause", false);
                    app.Form.Top = 2;
                    // With the pointer away, a form near the top edge slides up until 3 pixels
                    // stay on screen, so Top becomes -(Height - 3).
                    Assert.True(Ui.Until(() => app.Form.Top == -(app.Form.Height - 3), 2000));
                    app.Form.Top = 2;
                    MoveCursor(app.List.PointToScreen(new Point(-1, 50)));
                    // With the pointer just left of the list, still inside the form, it comes back
                    // to Top 0.
                    Assert.True(Ui.Until(() => app.Form.Top == 0, 2000));
                    ContextMenuStrip menu = app.Get<ContextMenuStrip>("menuPop");
                    menu.Show(app.List, 40, 40);
                    MoveCursor(menu.PointToScreen(new Point(30, 30)));
                    Ui.Pump(600);
                    // The pointer over the form's own popup menu keeps the form shown.
                    Assert.True(menu.Visible && app.Form.Top == 0);
                    menu.Close();
                    app.Click("MenuItem_Hide");
                    app.Form.Top = 2;
                    MoveCursor(new Point(1000, 900));
                    Ui.Pump(500);
                    // After MenuItem_Hide the form stays at Top 2 with the pointer away, so that
                    // item turns edge hiding off.
                    Assert.Equal(2, app.Form.Top);
                }
            });
        }

        [Fact]
        public void TrayShowsTheFormAtItsPlaceMinimizingHidesItAndTrayExits()
        {
            Ui.Run(() =>
            {
                using (App app = new App(Option))
                {
                    app.Form.Location = new Point(200, 150);
                    // Posts the system minimize command, which hides the form to the tray; the
                    // form is then moved while hidden.
                    Ui.PostMessage(app.Form.Handle, 0x0112, (IntPtr)61472, IntPtr.Zero);
                    Ui.Pump(200);
                    app.Form.Location = new Point(600, 500);
                    app.Click("mnuNotifyShow");
                    Assert.True(app.Form.Visible);
                    // Showing from the tray puts the form back where it was when minimized, not
                    // where it was moved.
                    Assert.Equal(new Point(200, 150), app.Form.Location);
                    app.Form.WindowState = FormWindowState.Minimized;
                    Assert.True(Ui.Until(() => !app.Form.Visible));
                    Assert.True(app.Get<NotifyIcon>("notifyIcon").Visible);
                    Ui.Pump(300);
                    app.Click("mnuNotifyShow");
                    Ui.Pump(300);
                    Assert.True(app.Form.Visible && app.Form.WindowState == FormWindowState.Normal);
                    app.Form.WindowState = FormWindowState.Minimized;
                    Assert.True(Ui.Until(() => !app.Form.Visible));
                    app.Click("mnuNotifyExit");
                    Assert.True(app.Form.IsDisposed);
                    Assert.False(app.Get<NotifyIcon>("notifyIcon").Visible);
                    // Exit from the tray disposes the form, hides the icon and saves option.ini,
                    // with accCount 0 since there are no save files.
                    Assert.Contains("accCount=0", App.Ini("option.ini"));
                }
            });
        }
    }
}
