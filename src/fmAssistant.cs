/*
 * Keeps a list of accounts, each backed by a .sav file in the startup folder, and starts and
 * controls one helper process per account. tbRefresh_Click builds the rows from the save files,
 * keeping the order of the previous list, and then posts a "report" message to every desktop
 * window. Running helpers answer with WM_COPYDATA strings, and DefWndProc turns those into row
 * status, colors, stats and runList entries. Commands go back as posted window messages to the
 * handle each helper reported. Settings and the account order are read from option.ini by load and
 * written back by save. Long operations disable the toolbar and pump messages with
 * Application.DoEvents, so reports keep arriving while they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace assistant
{
	public class fmAssistant : Form
	{
		/// <summary>
		/// System-command value compared against the wParam in WndProc to record the position
		/// before a minimize.
		/// </summary>
		private const int SC_MINIMIZE = 61472;
		private const int WM_COPYDATA = 74;
		private const int WM_USER = 16394;

		/// <summary>
		/// Hotkey id that OnHotkey compares against; only a matching id toggles the window.
		/// </summary>
		public int BossKey;
		public Hotkey hotkey;
		/// <summary>
		/// Scratch value for MouseNowPosition; it ends up holding the top-level window found by the
		/// last call.
		/// </summary>
		private IntPtr CurrentHandle;
		/// <summary>
		/// Position restored when the form is shown from the tray. It is updated on minimize and
		/// whenever an edge-docked form is slid back into view.
		/// </summary>
		private Point location;

		private MenuStrip mainMenu;
		private ToolStripMenuItem MenuItem_File;
		private ToolStripMenuItem MenuItem_Save;
		private ToolStripSeparator MenuItem_SP1;
		private ToolStripMenuItem MenuItem_Exit;
		private ToolStripMenuItem MenuItem_Set;
		private ToolStripMenuItem MenuItem_Hide;
		private ToolStripSeparator MenuItem_SP4;
		private ToolStripMenuItem MenuItem_BossKey;
		private ToolStripMenuItem MenuItem_Version;
		private ToolStrip toolBar;
		private MyListView lvAccount;
		private NotifyIcon notifyIcon;
		private ContextMenuStrip popMnuNotify;
		private ToolStripMenuItem mnuNotifyShow;
		private ToolStripSeparator popMenu_Notify_SP1;
		private ToolStripMenuItem mnuNotifyExit;
		private ContextMenuStrip menuPop;
		private ToolStripMenuItem menuItemUp;
		private ToolStripMenuItem menuItemDown;
		private ToolStripSeparator menuItemSP;
		private ToolStripMenuItem menuItemDel;
		private ToolStripSeparator tbSP1;
		private ToolStripButton tbBatchLogin;
		private ToolStripButton tbBatchClose;
		private ToolStripButton tbNew;
		private ToolStripButton tbBatchDel;
		private StatusStrip SB;
		private ColumnHeader colName;
		private ColumnHeader colServer;
		private ColumnHeader colStatus;
		private ToolStripStatusLabel SBMessage;
		private ToolStripButton tbRefresh;
		private ToolStripMenuItem MenuItem_Refresh;
		private ToolStripMenuItem MenuItem_New;
		private ToolStripMenuItem MenuItem_BatchLogin;
		private ToolStripMenuItem MenuItem_BatchClose;
		private ToolStripMenuItem MenuItem_BatchDel;
		private ToolStripSeparator MenuItem_SP2;
		private System.Windows.Forms.Timer JudgeWinMouPosition;
		private ToolStripSeparator MenuItem_SP3;
		private ToolStripMenuItem MenuItem_ShowCol;
		private ToolStripMenuItem MenuItem_ColServer;
		private ToolStripMenuItem MenuItem_ColStatus;
		private ToolStripMenuItem MenuItem_HideWin;
		private ToolStripMenuItem menuItemLogin;
		private ToolStripMenuItem menuItemClose;
		private ToolStripSeparator menuItemSP1;
		private ToolStripMenuItem menuItemTop;
		private ToolStripMenuItem menuItemBottom;
		private Label label1;
		private ToolStripMenuItem MenuItem_ColLv;
		private ColumnHeader colLv;
		private ToolStripMenuItem menuItemAddMemo;
		private ToolStripSeparator menuItemSP2;
		private ToolStripMenuItem menuItemDelMemo;
		private ColumnHeader colMemo;
		private ToolStripMenuItem MenuItem_ColMemo;
		private ColumnHeader colGold;
		private ToolStripMenuItem MenuItem_ColGold;
		private ToolStripButton tbSelectAll;
		private ToolStripButton tbSelectRev;
		private ToolStripMenuItem MenuItem_SelectAll;
		private ToolStripMenuItem MenuItem_SelectRev;
		private ToolStripMenuItem menuItemCopyName;
		private ColumnHeader colDiamond;
		private ToolStripMenuItem MenuItem_ColDiamond;
		private ColumnHeader colAP;
		private ToolStripMenuItem MenuItem_ColAP;
		private ColumnHeader colGift;
		private ColumnHeader colAbility;
		private ToolStripMenuItem MenuItem_ColGift;
		private ToolStripMenuItem MenuItem_ColAbility;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripComboBox tbBind;
		private ToolStripStatusLabel lbCount;
		private System.Windows.Forms.Timer timerMemory;
		private ToolStripMenuItem MenuItem_Memory;
		private ColumnHeader colAct;
		private ToolStripMenuItem MenuItem_ColAct;

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hwnd, int msg, uint wParam, uint lParam);

		[DllImport("user32.dll")]
		public static extern int WindowFromPoint(int xPoint, int yPoint);

		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern int GetSystemMetrics(int mVal);

		/// <summary>
		/// Helper executable started once per account; the constructor exits the application if the
		/// file is absent.
		/// </summary>
		private string exeFile = Application.StartupPath + "\\mmgenius.exe";
		/// <summary>
		/// Accounts with a status report from their helper. DefWndProc removes and re-inserts an
		/// entry at its old index so the order stays stable. tbRefresh_Click clears the list before
		/// asking all helpers to report again.
		/// </summary>
		private List<account> runList = new List<account>();
		/// <summary>
		/// While true, JudgeWinMouPosition_Tick will not slide an edge-docked form out of view. It
		/// is set on start and on show, and cleared once the mouse has been over the form.
		/// </summary>
		private bool pause = false;
		/// <summary>
		/// Wait flag for tbBatchLogin_Click, which clears it after starting each helper. A "run",
		/// "down" or "exit" report sets it again, and closing the form also sets it.
		/// </summary>
		private bool loginOK = false;
		private fmHotKey fmHotKey = new fmHotKey();
		private IContainer components = null;

		public fmAssistant()
		{
			InitializeComponent();
			tbBind.SelectedIndex = 0;
			this.fmHotKey.Owner = this;
			// load runs before tbBind's saved index and the column flags are needed. Setting a
			// menu item's Checked raises CheckedChanged, so the saved column layout is applied
			// here.
			load();
			// Starts paused so the edge-hide timer leaves the window visible until the mouse has
			// first been over it.
			pause = true;
			if (!File.Exists(exeFile))
			{
				MessageBox.Show("女神联盟精灵主程序丢失，请重新下载完整版本。");
				Application.Exit();
			}
		}

		private void fmAssistant_Load(object sender, EventArgs e)
		{
			// Edge auto-hide only runs while the matching menu option is checked.
			JudgeWinMouPosition.Enabled = MenuItem_Hide.Checked;
			location = Location;
			// The rows created by load hold only savefn and the check state. The refresh rebuilds
			// them in that order with full columns and asks running helpers for their state.
			tbRefresh_Click(this, null);
			// The memory timer fires every 600000 ms, that is every 10 minutes.
			timerMemory.Enabled = true;
		}

		private void fmAssistant_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Setting loginOK and Util.exited ends the wait loop in tbBatchLogin_Click if a batch
			// login is still pumping messages.
			loginOK = true;
			Util.exited = true;
			if (hotkey != null)
			{
				hotkey.UnregisterHotkeys();
			}
			// The tray icon is hidden before exit so it does not remain in the notification area.
			notifyIcon.Visible = false;
			save();
		}

		protected override void DefWndProc(ref Message m)
		{
			// Helpers report as "savefn|state|handle|v3|...|v9", ten fields split on '|'. A string
			// with any other field count is passed to the base handler. Exceptions are swallowed,
			// and the message then counts as handled.
			if (m.Msg == WM_COPYDATA)
			{
				try
				{
					COPYDATASTRUCT data = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
					string[] parts = data.lpData.Split('|');
					if (parts.Length == 10)
					{
						// Rows are matched by save file name, and only the first match is updated,
						// because every processed branch ends with break.
						for (int i = 0; i < lvAccount.Items.Count; i++)
						{
							ListViewItem item = lvAccount.Items[i];
							account acc = (account)item.Tag;
							// pos is the account's place in runList, used to re-insert the updated
							// entry at the same index. An account not yet in the list goes to the
							// front.
							int pos = runList.FindIndex(a => a.playerName == acc.playerName && a.server == acc.server);
							if (pos < 0)
							{
								pos = 0;
							}
							if (acc.savefn != parts[0])
							{
								continue;
							}
							// The reported handle is stored on every message, so later SendCmd
							// calls reach the helper that sent the last report.
							acc.handle = Convert.ToInt64(parts[2]);
							// "exit" clears columns 1 to 8, so count() no longer treats the row as
							// running and a double-click will launch it again.
							if (parts[1] == "exit")
							{
								loginOK = true;
								runList.Remove(acc);
								for (int col = 1; col <= 8; col++)
								{
									item.SubItems[col].Text = "";
								}
								item.ForeColor = Color.Black;
								item.BackColor = SystemColors.Window;
								toolBar.Enabled = true;
							}
							else if (parts[1] == "down")
							{
								loginOK = true;
								// A repeated "down" leaves the row as it is. The break skips the
								// Tag write-back and the tray text update.
								if (acc.status == "异常")
								{
									break;
								}
								item.SubItems[1].Text = "异常";
								for (int col = 2; col <= 8; col++)
								{
									item.SubItems[col].Text = "";
								}
								item.ForeColor = Color.White;
								item.BackColor = Color.Red;
								runList.Remove(acc);
								acc.status = "异常";
								runList.Insert(pos, acc);
							}
							else
							{
								// Any state other than the four known ones leaves the status
								// columns alone but still colors the row yellow.
								string status = null;
								if (parts[1] == "exiting")
								{
									status = "关闭中";
								}
								else if (parts[1] == "login")
								{
									status = "登录中";
								}
								else if (parts[1] == "run")
								{
									status = "挂机中";
								}
								else if (parts[1] == "unknow")
								{
									status = "状态未知";
								}
								if (status != null)
								{
									item.SubItems[1].Text = status;
									if (parts[1] == "run")
									{
										// loginOK is the signal that releases the wait loop in
										// tbBatchLogin_Click: a "run", "down" or "exit" report lets
										// batch login move on to the next account.
										loginOK = true;
										item.SubItems[2].Text = parts[3];
										item.SubItems[3].Text = parts[4];
										// A raw "12" in field 5 is shown as "12万".
										item.SubItems[4].Text = parts[5] + "万";
										item.SubItems[5].Text = parts[6];
										item.SubItems[6].Text = parts[7];
										item.SubItems[7].Text = parts[8];
										item.SubItems[8].Text = parts[9];
									}
									else
									{
										for (int col = 2; col <= 8; col++)
										{
											item.SubItems[col].Text = "";
										}
									}
									runList.Remove(acc);
									acc.status = status;
									runList.Insert(pos, acc);
								}
								item.ForeColor = Color.Black;
								item.BackColor = Color.Yellow;
							}
							// account is a struct, so the changes above live in a copy until it is
							// stored back in the row's Tag.
							item.Tag = acc;
							notifyIcon.Text = string.Format("多开助理 {0}个精灵运行中", runList.Count);
							count();
							break;
						}
					}
					else
					{
						base.DefWndProc(ref m);
					}
				}
				catch
				{
				}
				return;
			}
			base.DefWndProc(ref m);
		}

		/// <summary>
		/// Maps each command name to its own window message id and posts it without waiting for a
		/// reply. An unknown name posts nothing.
		/// </summary>
		private void SendCmd(string cmd, long handle)
		{
			int msg;
			switch (cmd)
			{
				case "hide":
					msg = 16475;
					break;
				case "show":
					msg = 16476;
					break;
				case "switchView":
					msg = 16477;
					break;
				case "report":
					msg = 16478;
					break;
				case "exit":
					msg = 16479;
					break;
				default:
					return;
			}
			PostMessage((IntPtr)handle, msg, 0u, 0u);
		}

		private void RunMainExe()
		{
			// Starts the helper with no arguments, so no account file is passed to it.
			new Process { StartInfo = { FileName = exeFile } }.Start();
		}

		/// <summary>
		/// Passes the quoted save file name, then "1" or "0" for the hide-window option, then the
		/// bind index. For example, "Alice_12.sav" with hiding on and the first bind entry gives
		/// "Alice_12.sav" 1 0.
		/// </summary>
		private void RunMainExe(account account)
		{
			new Process
			{
				StartInfo =
				{
					FileName = exeFile,
					Arguments = "\"" + account.savefn + "\" " + (MenuItem_HideWin.Checked ? "1" : "0") + " " + tbBind.SelectedIndex.ToString()
				}
			}.Start();
		}

		private void fmAssistant_SizeChanged(object sender, EventArgs e)
		{
			// With ShowInTaskbar false, hiding on minimize leaves only the tray icon to bring the
			// form back.
			if (WindowState == FormWindowState.Minimized)
			{
				this.Hide();
			}
			else if (WindowState == FormWindowState.Normal && this.Left < 0 && this.Top < 0)
			{
				this.Left = 0;
				this.Top = 0;
			}
		}

		private void mnuNotifyShow_Click(object sender, EventArgs e)
		{
			// Pausing keeps the edge timer from sliding the form away again right after it is
			// shown.
			pause = true;
			Location = location;
			if (WindowState == FormWindowState.Minimized)
			{
				// Under Mono the form reads minimized, and raises SizeChanged, until the window manager
				// has restored it, so fmAssistant_SizeChanged waits to keep it from hiding the form again.
				// The restore passes through other places, so the remembered one is set again after it.
				SizeChanged -= fmAssistant_SizeChanged;
				base.Show();
				WindowState = FormWindowState.Normal;
				while (WindowState == FormWindowState.Minimized)
				{
					Application.DoEvents();
				}
				Location = location;
				SizeChanged += fmAssistant_SizeChanged;
				fmAssistant_SizeChanged(this, null);
			}
			Activate();
			// The checks below pull the form back to the left or top edge if its saved position
			// lies beyond the primary working area.
			int screenWidth = Screen.PrimaryScreen.WorkingArea.Width;
			int screenHeight = Screen.PrimaryScreen.WorkingArea.Height;
			if (this.Left >= screenWidth)
			{
				this.Left = 0;
			}
			if (this.Top >= screenHeight)
			{
				this.Top = 0;
			}
		}

		private void mnuNotifyExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			mnuNotifyShow_Click(this, null);
		}

		private void MenuItem_Refresh_Click(object sender, EventArgs e)
		{
			// A disabled toolbar means a long operation is still pumping messages. Menu entries
			// refuse to start another one rather than running it inside the first.
			if (toolBar.Enabled)
			{
				tbRefresh_Click(this, null);
			}
			else
			{
				MessageBox.Show("忙碌中，请稍候操作...");
			}
		}

		private void MenuItem_New_Click(object sender, EventArgs e)
		{
			tbNew_Click(this, null);
		}

		private void MenuItem_SelectAll_Click(object sender, EventArgs e)
		{
			tbSelectAll_Click(this, null);
		}

		private void MenuItem_SelectRev_Click(object sender, EventArgs e)
		{
			tbSelectRev_Click(this, null);
		}

		private void MenuItem_BatchLogin_Click(object sender, EventArgs e)
		{
			if (toolBar.Enabled)
			{
				tbBatchLogin_Click(this, null);
			}
			else
			{
				MessageBox.Show("忙碌中，请稍候操作...");
			}
		}

		private void MenuItem_BatchClose_Click(object sender, EventArgs e)
		{
			if (toolBar.Enabled)
			{
				tbBatchClose_Click(this, null);
			}
			else
			{
				MessageBox.Show("忙碌中，请稍候操作...");
			}
		}

		private void MenuItem_BatchDel_Click(object sender, EventArgs e)
		{
			if (toolBar.Enabled)
			{
				tbBatchDel_Click(this, null);
			}
			else
			{
				MessageBox.Show("忙碌中，请稍候操作...");
			}
		}

		private void MenuItem_Save_Click(object sender, EventArgs e)
		{
			save();
		}

		private void MenuItem_Exit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void MenuItem_HideWin_Click(object sender, EventArgs e)
		{
			MenuItem_HideWin.Checked = !MenuItem_HideWin.Checked;
		}

		private void MenuItem_Hide_Click(object sender, EventArgs e)
		{
			MenuItem_Hide.Checked = !MenuItem_Hide.Checked;
			JudgeWinMouPosition.Enabled = MenuItem_Hide.Checked;
		}

		/// <summary>
		/// A hidden column gets width 0 and display index 0, so it sits collapsed at the far left.
		/// A shown column takes the slot after colName.
		/// </summary>
		private void MenuItem_ColStatus_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColStatus.Checked)
			{
				colStatus.Width = 60;
				colStatus.DisplayIndex = colName.DisplayIndex;
			}
			else
			{
				colStatus.Width = 0;
				colStatus.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		/// <summary>
		/// Each shown column is placed right after colName, shifted one slot for every checked
		/// column that comes before it in menu order. For example, if colName is at 1 and Status is
		/// shown, Act goes to 2.
		/// </summary>
		private void MenuItem_ColAct_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColAct.Checked)
			{
				colAct.Width = 50;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				colAct.DisplayIndex = index;
			}
			else
			{
				colAct.Width = 0;
				colAct.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		/// <summary>
		/// Same placement rule: with colName at 1 and Status and Act both shown, Level goes to 3.
		/// </summary>
		private void MenuItem_ColLv_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColLv.Checked)
			{
				colLv.Width = 80;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				colLv.DisplayIndex = index;
			}
			else
			{
				colLv.Width = 0;
				colLv.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		private void MenuItem_ColGold_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColGold.Checked)
			{
				colGold.Width = 60;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				if (MenuItem_ColLv.Checked) index++;
				colGold.DisplayIndex = index;
			}
			else
			{
				colGold.Width = 0;
				colGold.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		private void MenuItem_ColDiamond_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColDiamond.Checked)
			{
				colDiamond.Width = 50;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				if (MenuItem_ColLv.Checked) index++;
				if (MenuItem_ColGold.Checked) index++;
				colDiamond.DisplayIndex = index;
			}
			else
			{
				colDiamond.Width = 0;
				colDiamond.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		private void MenuItem_ColGift_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColGift.Checked)
			{
				colGift.Width = 50;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				if (MenuItem_ColLv.Checked) index++;
				if (MenuItem_ColGold.Checked) index++;
				if (MenuItem_ColDiamond.Checked) index++;
				colGift.DisplayIndex = index;
			}
			else
			{
				colGift.Width = 0;
				colGift.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		private void MenuItem_ColAP_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColAP.Checked)
			{
				colAP.Width = 50;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				if (MenuItem_ColLv.Checked) index++;
				if (MenuItem_ColGold.Checked) index++;
				if (MenuItem_ColDiamond.Checked) index++;
				if (MenuItem_ColGift.Checked) index++;
				colAP.DisplayIndex = index;
			}
			else
			{
				colAP.Width = 0;
				colAP.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		private void MenuItem_ColAbility_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColAbility.Checked)
			{
				colAbility.Width = 50;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				if (MenuItem_ColLv.Checked) index++;
				if (MenuItem_ColGold.Checked) index++;
				if (MenuItem_ColDiamond.Checked) index++;
				if (MenuItem_ColGift.Checked) index++;
				if (MenuItem_ColAP.Checked) index++;
				colAbility.DisplayIndex = index;
			}
			else
			{
				colAbility.Width = 0;
				colAbility.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		/// <summary>
		/// The server column's width and display index match what InitializeComponent gives a
		/// hidden column, and its menu item starts unchecked.
		/// </summary>
		private void MenuItem_ColServer_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColServer.Checked)
			{
				colServer.Width = 80;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				if (MenuItem_ColLv.Checked) index++;
				if (MenuItem_ColGold.Checked) index++;
				if (MenuItem_ColDiamond.Checked) index++;
				if (MenuItem_ColGift.Checked) index++;
				if (MenuItem_ColAP.Checked) index++;
				if (MenuItem_ColAbility.Checked) index++;
				colServer.DisplayIndex = index;
			}
			else
			{
				colServer.Width = 0;
				colServer.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		private void MenuItem_ColMemo_CheckedChanged(object sender, EventArgs e)
		{
			if (MenuItem_ColMemo.Checked)
			{
				colMemo.Width = 120;
				int index = colName.DisplayIndex;
				if (MenuItem_ColStatus.Checked) index++;
				if (MenuItem_ColAct.Checked) index++;
				if (MenuItem_ColLv.Checked) index++;
				if (MenuItem_ColGold.Checked) index++;
				if (MenuItem_ColDiamond.Checked) index++;
				if (MenuItem_ColGift.Checked) index++;
				if (MenuItem_ColAP.Checked) index++;
				if (MenuItem_ColAbility.Checked) index++;
				if (MenuItem_ColServer.Checked) index++;
				colMemo.DisplayIndex = index;
			}
			else
			{
				colMemo.Width = 0;
				colMemo.DisplayIndex = 0;
			}
			lvAccount.Refresh();
		}

		private void MenuItem_BossKey_Click(object sender, EventArgs e)
		{
			// The event handler is attached only if hotkey is non-null once the dialog closes with
			// OK.
			if (this.fmHotKey.ShowDialog() == DialogResult.OK && hotkey != null)
			{
				hotkey.OnHotkey += new HotkeyEventHandler(OnHotkey);
			}
		}

		private void lvAccount_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && lvAccount.SelectedItems.Count > 0)
			{
				menuPop.Show((ListView)sender, e.X, e.Y);
			}
		}

		/// <summary>
		/// Each selected row is handled by its status text. An empty status starts the helper, with
		/// a short Util.delay between launches. "启动中" is skipped while the start is in progress.
		/// Any other status sends switchView to a known handle.
		/// </summary>
		private void menuItemLogin_Click(object sender, EventArgs e)
		{
			toolBar.Enabled = false;
			foreach (ListViewItem item in lvAccount.SelectedItems)
			{
				string status = item.SubItems[1].Text;
				if (status == "")
				{
					item.SubItems[1].Text = "启动中";
					account acc = (account)item.Tag;
					RunMainExe(acc);
					Util.delay(10);
				}
				else
				{
					if (status == "启动中")
					{
						continue;
					}
					account acc = (account)item.Tag;
					if (acc.handle != 0L)
					{
						SendCmd("switchView", acc.handle);
					}
				}
			}
			toolBar.Enabled = true;
		}

		private void menuItemClose_Click(object sender, EventArgs e)
		{
			toolBar.Enabled = false;
			foreach (ListViewItem item in lvAccount.SelectedItems)
			{
				account acc = (account)item.Tag;
				// A handle of 0 means no report has arrived yet, so no exit command can be sent to
				// that helper.
				if (acc.handle != 0L)
				{
					SendCmd("exit", acc.handle);
				}
			}
			toolBar.Enabled = true;
		}

		/// <summary>
		/// The i-th selected row is moved to position i, so a selected block moves to the top in
		/// its current order. The loop stops as soon as a selected row is already at index 0.
		/// </summary>
		private void menuItemTop_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < lvAccount.SelectedItems.Count; i++)
			{
				if (lvAccount.SelectedItems[i].Index == 0)
				{
					return;
				}
				ListViewItem item = lvAccount.SelectedItems[i];
				lvAccount.Items.Remove(item);
				lvAccount.Items.Insert(i, item);
			}
		}

		/// <summary>
		/// Each selected row moves up one place. Nothing moves past a selected row already at the
		/// top, because the loop returns there.
		/// </summary>
		private void menuItemUp_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < lvAccount.SelectedItems.Count; i++)
			{
				if (lvAccount.SelectedItems[i].Index == 0)
				{
					return;
				}
				ListViewItem item = lvAccount.SelectedItems[i];
				int index = item.Index;
				lvAccount.Items.Remove(item);
				lvAccount.Items.Insert(index - 1, item);
			}
		}

		/// <summary>
		/// Selected rows are walked from last to first, so moving one row down does not shift the
		/// rows still to be moved. The loop stops if the last selected row is already at the
		/// bottom.
		/// </summary>
		private void menuItemDown_Click(object sender, EventArgs e)
		{
			for (int i = lvAccount.SelectedItems.Count; i > 0; i--)
			{
				if (lvAccount.SelectedItems[i - 1].Index == lvAccount.Items.Count - 1)
				{
					return;
				}
				ListViewItem item = lvAccount.SelectedItems[i - 1];
				int index = item.Index;
				lvAccount.Items.Remove(item);
				lvAccount.Items.Insert(index + 1, item);
			}
		}

		private void menuItemBottom_Click(object sender, EventArgs e)
		{
			// Only if the last selected row is not already at the end are the selected rows
			// appended in turn to the bottom.
			if (lvAccount.SelectedItems[lvAccount.SelectedItems.Count - 1].Index != lvAccount.Items.Count - 1)
			{
				foreach (ListViewItem item in lvAccount.SelectedItems)
				{
					lvAccount.Items.Remove(item);
					lvAccount.Items.Add(item);
				}
			}
		}

		private void menuItemDel_Click(object sender, EventArgs e)
		{
			if (DialogResult.OK == MessageBox.Show("你将删除选择的账号的所有精灵设置。\r\n\r\n确认继续吗？", "删除账号", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
			{
				toolBar.Enabled = false;
				foreach (ListViewItem item in lvAccount.SelectedItems)
				{
					try
					{
						// A row is removed only if its save file existed and was deleted. A
						// failure on one row is swallowed and the loop moves on to the next.
						string fileName = Application.StartupPath + "\\" + ((account)item.Tag).savefn;
						if (File.Exists(fileName))
						{
							File.Delete(fileName);
							lvAccount.Items.Remove(item);
						}
					}
					catch
					{
					}
				}
				toolBar.Enabled = true;
			}
		}

		private void lvAccount_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				menuItemDel_Click(this, null);
			}
		}

		private void menuItemAddMemo_Click(object sender, EventArgs e)
		{
			ListViewItem item = lvAccount.SelectedItems[0];
			// Sub-item 10 is the memo column, after the name, eight status columns and the server
			// column. The memo is also written into the account's own save file.
			fmMemo memoForm = new fmMemo(item.Text, item.SubItems[10].Text);
			if (memoForm.ShowDialog() == DialogResult.OK)
			{
				item.SubItems[10].Text = memoForm.memo;
				IniFile ini = new IniFile(Application.StartupPath + "\\" + ((account)item.Tag).savefn);
				ini.Write("memo", "memo", memoForm.memo);
			}
		}

		private void menuItemDelMemo_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvAccount.SelectedItems)
			{
				item.SubItems[10].Text = "";
				IniFile ini = new IniFile(Application.StartupPath + "\\" + ((account)item.Tag).savefn);
				// Writes a null key and value to the "memo" section, the same call save uses on
				// "AssAccount" before rewriting it.
				ini.Write("memo", null, null);
			}
		}

		private void menuItemCopyName_Click(object sender, EventArgs e)
		{
			ListViewItem item = lvAccount.SelectedItems[0];
			string name = item.SubItems[0].Text;
			Clipboard.SetText(name);
		}

		/// <summary>
		/// Window geometry is saved only in Normal state, so a minimized form keeps its previous
		/// size and place. The account order is saved as the entries "0" to "count-1", each holding
		/// "savefn|True" or "savefn|False".
		/// </summary>
		private void save()
		{
			try
			{
				IniFile ini = new IniFile(Application.StartupPath + "\\option.ini");
				if (WindowState == FormWindowState.Normal)
				{
					ini.Write("AssWin", "left", Convert.ToString(this.Left));
					ini.Write("AssWin", "top", Convert.ToString(this.Top));
					ini.Write("AssWin", "width", Convert.ToString(this.Width));
					ini.Write("AssWin", "height", Convert.ToString(this.Height));
				}
				ini.Write("AssSet", "hideWin", Convert.ToString(MenuItem_HideWin.Checked));
				ini.Write("AssSet", "hide", Convert.ToString(MenuItem_Hide.Checked));
				ini.Write("AssSet", "showStatus", Convert.ToString(MenuItem_ColStatus.Checked));
				ini.Write("AssSet", "showAct", Convert.ToString(MenuItem_ColAct.Checked));
				ini.Write("AssSet", "showLv", Convert.ToString(MenuItem_ColLv.Checked));
				ini.Write("AssSet", "showGold", Convert.ToString(MenuItem_ColGold.Checked));
				ini.Write("AssSet", "showDiamond", Convert.ToString(MenuItem_ColDiamond.Checked));
				ini.Write("AssSet", "showGift", Convert.ToString(MenuItem_ColGift.Checked));
				ini.Write("AssSet", "showAP", Convert.ToString(MenuItem_ColAP.Checked));
				ini.Write("AssSet", "showAbility", Convert.ToString(MenuItem_ColAbility.Checked));
				ini.Write("AssSet", "showServer", Convert.ToString(MenuItem_ColServer.Checked));
				ini.Write("AssSet", "showMemo", Convert.ToString(MenuItem_ColMemo.Checked));
				ini.Write("AssSet", "bossKey1", Convert.ToString(this.fmHotKey.cbKey1.SelectedIndex));
				ini.Write("AssSet", "bossKey2", Convert.ToString(this.fmHotKey.cbKey2.SelectedIndex));
				ini.Write("AssSet", "bind", Convert.ToString(tbBind.SelectedIndex));
				ini.Write("AssSet", "accCount", Convert.ToString(lvAccount.Items.Count));
				// The old account entries are cleared first, so a shorter list leaves no stale
				// numbered entries behind.
				ini.Write("AssAccount", null, null);
				for (int i = 0; i < lvAccount.Items.Count; i++)
				{
					account acc = (account)lvAccount.Items[i].Tag;
					ini.Write("AssAccount", Convert.ToString(i), acc.savefn + "|" + lvAccount.Items[i].Checked);
				}
			}
			catch
			{
			}
		}

		private void load()
		{
			// A parse failure anywhere in the file stops the rest of the load, and everything read
			// up to that point is kept.
			try
			{
				string fileName = Application.StartupPath + "\\option.ini";
				if (File.Exists(fileName))
				{
					IniFile ini = new IniFile(fileName);
					int screenWidth = Screen.PrimaryScreen.WorkingArea.Width;
					int screenHeight = Screen.PrimaryScreen.WorkingArea.Height;
					string left = ini.Read("AssWin", "left");
					if (left == "")
					{
						// With no saved left position, the form is placed 50 pixels in from the
						// right edge. A 1920-wide working area and a 230-wide form give Left =
						// 1640.
						this.Left = screenWidth - this.Width - 50;
					}
					else
					{
						this.Left = Convert.ToInt32(left);
					}
					if (this.Left >= screenWidth)
					{
						this.Left = screenWidth - this.Width - 50;
					}
					this.Top = Convert.ToInt32(ini.Read("AssWin", "top", "50"));
					if (this.Top >= screenHeight)
					{
						this.Top = 50;
					}
					this.Width = Convert.ToInt32(ini.Read("AssWin", "width", "230"));
					this.Height = Convert.ToInt32(ini.Read("AssWin", "height", "520"));
					MenuItem_HideWin.Checked = Convert.ToBoolean(ini.Read("AssSet", "hideWin", "true"));
					MenuItem_Hide.Checked = Convert.ToBoolean(ini.Read("AssSet", "hide", "true"));
					MenuItem_ColStatus.Checked = Convert.ToBoolean(ini.Read("AssSet", "showStatus", "true"));
					MenuItem_ColAct.Checked = Convert.ToBoolean(ini.Read("AssSet", "showAct", "true"));
					MenuItem_ColLv.Checked = Convert.ToBoolean(ini.Read("AssSet", "showLv", "true"));
					MenuItem_ColGold.Checked = Convert.ToBoolean(ini.Read("AssSet", "showGold", "true"));
					MenuItem_ColDiamond.Checked = Convert.ToBoolean(ini.Read("AssSet", "showDiamond", "true"));
					MenuItem_ColGift.Checked = Convert.ToBoolean(ini.Read("AssSet", "showGift", "true"));
					MenuItem_ColAP.Checked = Convert.ToBoolean(ini.Read("AssSet", "showAP", "true"));
					MenuItem_ColAbility.Checked = Convert.ToBoolean(ini.Read("AssSet", "showAbility", "true"));
					MenuItem_ColServer.Checked = Convert.ToBoolean(ini.Read("AssSet", "showServer", "false"));
					MenuItem_ColMemo.Checked = Convert.ToBoolean(ini.Read("AssSet", "showMemo", "true"));
					this.fmHotKey.cbKey1.SelectedIndex = Convert.ToInt32(ini.Read("AssSet", "bossKey1", "0"));
					this.fmHotKey.cbKey2.SelectedIndex = Convert.ToInt32(ini.Read("AssSet", "bossKey2", "0"));
					// Applies the saved boss-key choice through the hotkey dialog's own OK
					// handler. After that, hotkey is checked before OnHotkey is attached.
					this.fmHotKey.btnBossKeyOK_Click(this, null);
					if (hotkey != null)
					{
						hotkey.OnHotkey += new HotkeyEventHandler(OnHotkey);
					}
					tbBind.SelectedIndex = Convert.ToInt32(ini.Read("AssSet", "bind", "0"));
					int accountCount = Convert.ToInt32(ini.Read("AssSet", "accCount", "0"));
					for (int i = 0; i < accountCount; i++)
					{
						string[] parts = ini.Read("AssAccount", Convert.ToString(i)).Split('|');
						// An entry without exactly one '|' is skipped. These rows carry only
						// savefn and the check state until tbRefresh_Click rebuilds them.
						if (parts.Length == 2)
						{
							account acc = default(account);
							acc.savefn = parts[0];
							acc.check = Convert.ToBoolean(parts[1]);
							ListViewItem item = new ListViewItem();
							item.Tag = acc;
							item.Checked = acc.check;
							lvAccount.Items.Add(item);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A row counts as running whenever its status column has any text, including the starting
		/// and error states.
		/// </summary>
		private void count()
		{
			int running = 0;
			foreach (ListViewItem item in lvAccount.Items)
			{
				if (item.SubItems[1].Text != "")
				{
					running++;
				}
			}
			lbCount.Text = string.Format("运行中/总数： {0}/{1}", running, lvAccount.Items.Count);
		}

		private void lvAccount_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (lvAccount.SelectedItems.Count == 1 && e.Button == MouseButtons.Left)
			{
				string status = lvAccount.SelectedItems[0].SubItems[1].Text;
				if (status == "")
				{
					lvAccount.SelectedItems[0].SubItems[1].Text = "启动中";
					Application.DoEvents();
					account acc = (account)lvAccount.SelectedItems[0].Tag;
					RunMainExe(acc);
				}
				else
				{
					if (status == "启动中")
					{
						return;
					}
					account acc = (account)lvAccount.SelectedItems[0].Tag;
					if (acc.handle != 0L)
					{
						SendCmd("switchView", acc.handle);
					}
				}
			}
		}

		private void toolBar_MouseMove(object sender, MouseEventArgs e)
		{
			toolBar.Focus();
		}

		/// <summary>
		/// Rows are rebuilt from the current .sav files. Accounts already listed keep their order
		/// and check state, and new files follow sorted by server display name. Files no longer
		/// present drop out. runList is then emptied and refilled by the helpers' answers to the
		/// report broadcast.
		/// </summary>
		private void tbRefresh_Click(object sender, EventArgs e)
		{
			toolBar.Enabled = false;
			List<account> previous = new List<account>();
			foreach (ListViewItem item in lvAccount.Items)
			{
				account acc = (account)item.Tag;
				acc.check = item.Checked;
				previous.Add(acc);
			}
			List<account> found = new List<account>();
			DirectoryInfo dir = new DirectoryInfo(Application.StartupPath);
			foreach (FileInfo file in dir.GetFiles("*.sav"))
			{
				string name = file.Name;
				// The last '_' splits the name. "a_b_12.sav" gives player "a_b" and server "12". A
				// name starting with '_' or without one is ignored.
				name = name.Substring(0, name.Length - 4);
				int separator = name.LastIndexOf('_');
				if (separator > 0)
				{
					account acc = default(account);
					acc.savefn = file.Name;
					acc.playerName = name.Substring(0, separator);
					acc.server = name.Substring(separator + 1);
					string serverName = acc.server;
					Util.getServerName(acc.server, ref serverName);
					acc.serverCN = serverName;
					IniFile ini = new IniFile(Application.StartupPath + "\\" + acc.savefn);
					acc.memo = ini.Read("memo", "memo", "");
					found.Add(acc);
				}
			}
			found.Sort((a1, a2) => Comparer<string>.Default.Compare(a1.serverCN, a2.serverCN));
			lvAccount.Items.Clear();
			foreach (account old in previous)
			{
				int index = found.FindIndex(a => a.savefn == old.savefn);
				if (index >= 0)
				{
					account acc = found[index];
					ListViewItem item = new ListViewItem(acc.playerName);
					// Each row gets sub-items 1 to 8 blank, 9 for the server name and 10 for the
					// memo. DefWndProc and the memo handlers depend on these indices.
					for (int col = 0; col < 8; col++)
					{
						item.SubItems.Add("");
					}
					item.SubItems.Add(acc.serverCN);
					item.SubItems.Add(acc.memo);
					item.Tag = acc;
					item.Checked = old.check;
					lvAccount.Items.Add(item);
					found.RemoveAt(index);
					Application.DoEvents();
				}
			}
			foreach (account acc in found)
			{
				ListViewItem item = new ListViewItem(acc.playerName);
				for (int col = 0; col < 8; col++)
				{
					item.SubItems.Add("");
				}
				item.SubItems.Add(acc.serverCN);
				item.SubItems.Add(acc.memo);
				item.Tag = acc;
				lvAccount.Items.Add(item);
				Application.DoEvents();
			}
			runList.Clear();
			// The report request goes to every desktop window. Only helpers that recognise the
			// message answer with WM_COPYDATA.
			List<FindWindows.WindowInfo> windows = FindWindows.GetAllDesktopWindows();
			foreach (FindWindows.WindowInfo window in windows)
			{
				if (window.hWnd.ToInt64() != 0L)
				{
					SendCmd("report", window.hWnd.ToInt64());
					Application.DoEvents();
				}
			}
			count();
			toolBar.Enabled = true;
		}

		private void tbNew_Click(object sender, EventArgs e)
		{
			RunMainExe();
		}

		private void tbSelectAll_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvAccount.Items)
			{
				item.Checked = true;
			}
		}

		private void tbSelectRev_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvAccount.Items)
			{
				item.Checked = !item.Checked;
			}
		}

		/// <summary>
		/// Starts checked accounts that are not running one at a time. After each start it pumps
		/// messages until a "run", "down" or "exit" report sets loginOK. Closing the form sets loginOK and
		/// Util.exited, which ends the wait and then the loop.
		/// </summary>
		private void tbBatchLogin_Click(object sender, EventArgs e)
		{
			toolBar.Enabled = false;
			if (lvAccount.CheckedItems.Count == 0)
			{
				MessageBox.Show("请先勾选需要登录的账号。", null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				foreach (ListViewItem item in lvAccount.CheckedItems)
				{
					if (item.SubItems[1].Text == "")
					{
						item.SubItems[1].Text = "启动中";
						Application.DoEvents();
						account acc = (account)item.Tag;
						RunMainExe(acc);
						loginOK = false;
						while (!loginOK)
						{
							Application.DoEvents();
							Thread.Sleep(10);
						}
						if (Util.exited)
						{
							break;
						}
					}
				}
			}
			toolBar.Enabled = true;
		}

		private void tbBatchClose_Click(object sender, EventArgs e)
		{
			toolBar.Enabled = false;
			if (lvAccount.CheckedItems.Count == 0)
			{
				MessageBox.Show("请先勾选需要关闭的账号。", null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				foreach (ListViewItem item in lvAccount.CheckedItems)
				{
					account acc = (account)item.Tag;
					if (acc.handle != 0L)
					{
						SendCmd("exit", acc.handle);
						Application.DoEvents();
					}
				}
			}
			toolBar.Enabled = true;
		}

		/// <summary>
		/// Only checked rows whose save file exists are deleted, and only after confirmation. A row
		/// whose file is missing stays in the list.
		/// </summary>
		private void tbBatchDel_Click(object sender, EventArgs e)
		{
			toolBar.Enabled = false;
			bool anyChecked = false;
			foreach (ListViewItem item in lvAccount.Items)
			{
				if (item.Checked)
				{
					anyChecked = true;
					break;
				}
			}
			if (!anyChecked)
			{
				MessageBox.Show("请先勾选需要删除的账号。", null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (DialogResult.OK == MessageBox.Show("你将删除勾选的账号的所有精灵设置。\r\n\r\n确认继续吗？", "删除账号", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
			{
				// A copy of the rows is walked, since rows are removed inside the loop.
				foreach (ListViewItem item in new System.Collections.ArrayList(lvAccount.Items))
				{
					if (item.Checked)
					{
						try
						{
							string fileName = Application.StartupPath + "\\" + ((account)item.Tag).savefn;
							if (File.Exists(fileName))
							{
								File.Delete(fileName);
								lvAccount.Items.Remove(item);
							}
						}
						catch
						{
						}
					}
				}
			}
			toolBar.Enabled = true;
		}

		/// <summary>
		/// Finds the window under the point and follows GetParent up to the outermost window, so a
		/// click on a child control still matches the form's handle. It returns zero if there is no
		/// window at the point.
		/// </summary>
		public IntPtr MouseNowPosition(int x, int y)
		{
			IntPtr hwnd = (IntPtr)WindowFromPoint(x, y);
			CurrentHandle = hwnd;
			while (hwnd != IntPtr.Zero)
			{
				CurrentHandle = hwnd;
				hwnd = GetParent(CurrentHandle);
			}
			return CurrentHandle;
		}

		/// <summary>
		/// Runs every 200 ms while edge hiding is on. A form docked within 3 pixels of the top,
		/// left or right edge is shown fully while the mouse is over it. Otherwise it slides out,
		/// leaving a 3-pixel strip, unless pause is set. A 520-high form at the top goes to Top =
		/// -517. A 230-wide form on a 1920-wide screen sits at Left = 1690 when shown and 1917 when
		/// hidden.
		/// </summary>
		private void JudgeWinMouPosition_Tick(object sender, EventArgs e)
		{
			if (this.Top < 3)
			{
				if (this.Handle == MouseNowPosition(Cursor.Position.X, Cursor.Position.Y))
				{
					pause = false;
					this.Top = 0;
					location = Location;
				}
				else if (!pause)
				{
					this.Top = -(this.Height - 3);
				}
			}
			else if (this.Left < 3 || this.Left + this.Width > GetSystemMetrics(0) - 3)
			{
				if (this.Left < 3)
				{
					if (this.Handle == MouseNowPosition(Cursor.Position.X, Cursor.Position.Y))
					{
						pause = false;
						this.Left = 0;
						location = Location;
					}
					else if (!pause)
					{
						this.Left = -(this.Width - 3);
					}
				}
				if (this.Left + this.Width > GetSystemMetrics(0) - 3)
				{
					if (this.Handle == MouseNowPosition(Cursor.Position.X, Cursor.Position.Y))
					{
						pause = false;
						this.Left = GetSystemMetrics(0) - this.Width;
						location = Location;
					}
					else if (!pause)
					{
						this.Left = GetSystemMetrics(0) - 3;
					}
				}
			}
		}

		protected override void WndProc(ref Message m)
		{
			// Only the wParam is compared, and the position before the minimize is kept for
			// mnuNotifyShow_Click to restore.
			if (m.WParam.ToInt64() == SC_MINIMIZE)
			{
				location = Location;
			}
			base.WndProc(ref m);
		}

		public void OnHotkey(int HotkeyID)
		{
			if (HotkeyID == BossKey)
			{
				// The tray icon and the form are toggled together. A minimized form stays hidden,
				// and only the icon changes.
				notifyIcon.Visible = !notifyIcon.Visible;
				if (WindowState != FormWindowState.Minimized)
				{
					this.Visible = notifyIcon.Visible;
				}
			}
		}

		private void timerMemory_Tick(object sender, EventArgs e)
		{
			try
			{
				cleanMemory();
			}
			catch
			{
			}
		}

		/// <summary>
		/// If the tool in the system directory does not match the expected hash, the embedded
		/// resource is written over it. The tool is then started with no window and stdout
		/// redirected. The Process object is disposed at once, without waiting for the tool to
		/// finish.
		/// </summary>
		private void cleanMemory()
		{
			string toolPath = Environment.SystemDirectory + "\\empty.exe";
			string hash = Util.md5_hash(toolPath);
			if (hash.ToLower() != "523d5c39f9d8d2375c3df68251fa2249")
			{
				byte[] bytes = assistant.Properties.Resources.empty;
				FileStream stream = new FileStream(toolPath, FileMode.Create, FileAccess.Write);
				stream.Write(bytes, 0, bytes.Length);
				stream.Close();
			}
			using (Process process = new Process())
			{
				process.StartInfo.FileName = "empty";
				process.StartInfo.Arguments = "mmgenius";
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.CreateNoWindow = true;
				process.StartInfo.RedirectStandardOutput = true;
				process.Start();
			}
		}

		private void MenuItem_Memory_Click(object sender, EventArgs e)
		{
			try
			{
				cleanMemory();
				MessageBox.Show("所有运行中的女神联盟精灵已完成内存清理。\r\n\r\n多开助理自动每10分钟进行一次精灵内存清理。", "多开助理", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// colName has display index 1 and colServer has 0 with width 0, so slot 0 holds hidden
		/// columns. The column handlers rely on that when they reset a hidden column to index 0.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(fmAssistant));
			this.mainMenu = new MenuStrip();
			this.MenuItem_File = new ToolStripMenuItem();
			this.MenuItem_Refresh = new ToolStripMenuItem();
			this.MenuItem_New = new ToolStripMenuItem();
			this.MenuItem_SP1 = new ToolStripSeparator();
			this.MenuItem_SelectAll = new ToolStripMenuItem();
			this.MenuItem_SelectRev = new ToolStripMenuItem();
			this.MenuItem_BatchLogin = new ToolStripMenuItem();
			this.MenuItem_BatchClose = new ToolStripMenuItem();
			this.MenuItem_BatchDel = new ToolStripMenuItem();
			this.MenuItem_SP2 = new ToolStripSeparator();
			this.MenuItem_Save = new ToolStripMenuItem();
			this.MenuItem_Exit = new ToolStripMenuItem();
			this.MenuItem_Set = new ToolStripMenuItem();
			this.MenuItem_HideWin = new ToolStripMenuItem();
			this.MenuItem_Hide = new ToolStripMenuItem();
			this.MenuItem_SP3 = new ToolStripSeparator();
			this.MenuItem_ShowCol = new ToolStripMenuItem();
			this.MenuItem_ColStatus = new ToolStripMenuItem();
			this.MenuItem_ColAct = new ToolStripMenuItem();
			this.MenuItem_ColLv = new ToolStripMenuItem();
			this.MenuItem_ColGold = new ToolStripMenuItem();
			this.MenuItem_ColDiamond = new ToolStripMenuItem();
			this.MenuItem_ColGift = new ToolStripMenuItem();
			this.MenuItem_ColAP = new ToolStripMenuItem();
			this.MenuItem_ColAbility = new ToolStripMenuItem();
			this.MenuItem_ColServer = new ToolStripMenuItem();
			this.MenuItem_ColMemo = new ToolStripMenuItem();
			this.MenuItem_SP4 = new ToolStripSeparator();
			this.MenuItem_BossKey = new ToolStripMenuItem();
			this.MenuItem_Version = new ToolStripMenuItem();
			this.MenuItem_Memory = new ToolStripMenuItem();
			this.toolBar = new ToolStrip();
			this.tbRefresh = new ToolStripButton();
			this.tbNew = new ToolStripButton();
			this.tbSP1 = new ToolStripSeparator();
			this.tbSelectAll = new ToolStripButton();
			this.tbSelectRev = new ToolStripButton();
			this.tbBatchLogin = new ToolStripButton();
			this.tbBatchClose = new ToolStripButton();
			this.tbBatchDel = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.tbBind = new ToolStripComboBox();
			this.notifyIcon = new NotifyIcon(this.components);
			this.popMnuNotify = new ContextMenuStrip(this.components);
			this.mnuNotifyShow = new ToolStripMenuItem();
			this.popMenu_Notify_SP1 = new ToolStripSeparator();
			this.mnuNotifyExit = new ToolStripMenuItem();
			this.menuPop = new ContextMenuStrip(this.components);
			this.menuItemLogin = new ToolStripMenuItem();
			this.menuItemClose = new ToolStripMenuItem();
			this.menuItemCopyName = new ToolStripMenuItem();
			this.menuItemSP = new ToolStripSeparator();
			this.menuItemTop = new ToolStripMenuItem();
			this.menuItemUp = new ToolStripMenuItem();
			this.menuItemDown = new ToolStripMenuItem();
			this.menuItemBottom = new ToolStripMenuItem();
			this.menuItemSP1 = new ToolStripSeparator();
			this.menuItemAddMemo = new ToolStripMenuItem();
			this.menuItemDelMemo = new ToolStripMenuItem();
			this.menuItemSP2 = new ToolStripSeparator();
			this.menuItemDel = new ToolStripMenuItem();
			this.SB = new StatusStrip();
			this.SBMessage = new ToolStripStatusLabel();
			this.lbCount = new ToolStripStatusLabel();
			this.JudgeWinMouPosition = new System.Windows.Forms.Timer(this.components);
			this.label1 = new Label();
			this.timerMemory = new System.Windows.Forms.Timer(this.components);
			this.lvAccount = new MyListView();
			this.colName = new ColumnHeader();
			this.colStatus = new ColumnHeader();
			this.colAct = new ColumnHeader();
			this.colLv = new ColumnHeader();
			this.colGold = new ColumnHeader();
			this.colDiamond = new ColumnHeader();
			this.colGift = new ColumnHeader();
			this.colAP = new ColumnHeader();
			this.colAbility = new ColumnHeader();
			this.colServer = new ColumnHeader();
			this.colMemo = new ColumnHeader();
			this.mainMenu.SuspendLayout();
			this.toolBar.SuspendLayout();
			this.popMnuNotify.SuspendLayout();
			this.menuPop.SuspendLayout();
			this.SB.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new ToolStripItem[] {
				this.MenuItem_File,
				this.MenuItem_Set,
				this.MenuItem_Version,
				this.MenuItem_Memory});
			this.mainMenu.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.mainMenu.Location = new Point(0, 0);
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Size = new Size(621, 25);
			this.mainMenu.TabIndex = 4;
			this.mainMenu.Text = "mainMenu";
			// 
			// MenuItem_File
			// 
			this.MenuItem_File.DropDownItems.AddRange(new ToolStripItem[] {
				this.MenuItem_Refresh,
				this.MenuItem_New,
				this.MenuItem_SP1,
				this.MenuItem_SelectAll,
				this.MenuItem_SelectRev,
				this.MenuItem_BatchLogin,
				this.MenuItem_BatchClose,
				this.MenuItem_BatchDel,
				this.MenuItem_SP2,
				this.MenuItem_Save,
				this.MenuItem_Exit});
			this.MenuItem_File.Name = "MenuItem_File";
			this.MenuItem_File.Size = new Size(44, 21);
			this.MenuItem_File.Text = "操作";
			// 
			// MenuItem_Refresh
			// 
			this.MenuItem_Refresh.Name = "MenuItem_Refresh";
			this.MenuItem_Refresh.Size = new Size(244, 22);
			this.MenuItem_Refresh.Text = "刷新所有帐号";
			this.MenuItem_Refresh.Click += new EventHandler(this.MenuItem_Refresh_Click);
			// 
			// MenuItem_New
			// 
			this.MenuItem_New.Name = "MenuItem_New";
			this.MenuItem_New.Size = new Size(244, 22);
			this.MenuItem_New.Text = "新开一个不进行自动登录的精灵";
			this.MenuItem_New.Click += new EventHandler(this.MenuItem_New_Click);
			// 
			// MenuItem_SP1
			// 
			this.MenuItem_SP1.Name = "MenuItem_SP1";
			this.MenuItem_SP1.Size = new Size(241, 6);
			// 
			// MenuItem_SelectAll
			// 
			this.MenuItem_SelectAll.Name = "MenuItem_SelectAll";
			this.MenuItem_SelectAll.Size = new Size(244, 22);
			this.MenuItem_SelectAll.Text = "全选";
			this.MenuItem_SelectAll.Click += new EventHandler(this.MenuItem_SelectAll_Click);
			// 
			// MenuItem_SelectRev
			// 
			this.MenuItem_SelectRev.Name = "MenuItem_SelectRev";
			this.MenuItem_SelectRev.Size = new Size(244, 22);
			this.MenuItem_SelectRev.Text = "反选";
			this.MenuItem_SelectRev.Click += new EventHandler(this.MenuItem_SelectRev_Click);
			// 
			// MenuItem_BatchLogin
			// 
			this.MenuItem_BatchLogin.Name = "MenuItem_BatchLogin";
			this.MenuItem_BatchLogin.Size = new Size(244, 22);
			this.MenuItem_BatchLogin.Text = "批量登录勾选的帐号";
			this.MenuItem_BatchLogin.Click += new EventHandler(this.MenuItem_BatchLogin_Click);
			// 
			// MenuItem_BatchClose
			// 
			this.MenuItem_BatchClose.Name = "MenuItem_BatchClose";
			this.MenuItem_BatchClose.Size = new Size(244, 22);
			this.MenuItem_BatchClose.Text = "批量关闭勾选的帐号";
			this.MenuItem_BatchClose.Click += new EventHandler(this.MenuItem_BatchClose_Click);
			// 
			// MenuItem_BatchDel
			// 
			this.MenuItem_BatchDel.Name = "MenuItem_BatchDel";
			this.MenuItem_BatchDel.Size = new Size(244, 22);
			this.MenuItem_BatchDel.Text = "批量删除勾选的帐号";
			this.MenuItem_BatchDel.Click += new EventHandler(this.MenuItem_BatchDel_Click);
			// 
			// MenuItem_SP2
			// 
			this.MenuItem_SP2.Name = "MenuItem_SP2";
			this.MenuItem_SP2.Size = new Size(241, 6);
			// 
			// MenuItem_Save
			// 
			this.MenuItem_Save.Name = "MenuItem_Save";
			this.MenuItem_Save.Size = new Size(244, 22);
			this.MenuItem_Save.Text = "立即保存设置";
			this.MenuItem_Save.Click += new EventHandler(this.MenuItem_Save_Click);
			// 
			// MenuItem_Exit
			// 
			this.MenuItem_Exit.Name = "MenuItem_Exit";
			this.MenuItem_Exit.Size = new Size(244, 22);
			this.MenuItem_Exit.Text = "退出";
			this.MenuItem_Exit.Click += new EventHandler(this.MenuItem_Exit_Click);
			// 
			// MenuItem_Set
			// 
			this.MenuItem_Set.DropDownItems.AddRange(new ToolStripItem[] {
				this.MenuItem_HideWin,
				this.MenuItem_Hide,
				this.MenuItem_SP3,
				this.MenuItem_ShowCol,
				this.MenuItem_SP4,
				this.MenuItem_BossKey});
			this.MenuItem_Set.Name = "MenuItem_Set";
			this.MenuItem_Set.Size = new Size(44, 21);
			this.MenuItem_Set.Text = "设置";
			// 
			// MenuItem_HideWin
			// 
			this.MenuItem_HideWin.Checked = true;
			this.MenuItem_HideWin.CheckState = CheckState.Checked;
			this.MenuItem_HideWin.Name = "MenuItem_HideWin";
			this.MenuItem_HideWin.Size = new Size(220, 22);
			this.MenuItem_HideWin.Text = "自动最小化挂机成功的窗口";
			this.MenuItem_HideWin.Click += new EventHandler(this.MenuItem_HideWin_Click);
			// 
			// MenuItem_Hide
			// 
			this.MenuItem_Hide.Checked = true;
			this.MenuItem_Hide.CheckState = CheckState.Checked;
			this.MenuItem_Hide.Name = "MenuItem_Hide";
			this.MenuItem_Hide.Size = new Size(220, 22);
			this.MenuItem_Hide.Text = "停靠在桌面边缘时隐藏";
			this.MenuItem_Hide.Click += new EventHandler(this.MenuItem_Hide_Click);
			// 
			// MenuItem_SP3
			// 
			this.MenuItem_SP3.Name = "MenuItem_SP3";
			this.MenuItem_SP3.Size = new Size(217, 6);
			// 
			// MenuItem_ShowCol
			// 
			this.MenuItem_ShowCol.DropDownItems.AddRange(new ToolStripItem[] {
				this.MenuItem_ColStatus,
				this.MenuItem_ColAct,
				this.MenuItem_ColLv,
				this.MenuItem_ColGold,
				this.MenuItem_ColDiamond,
				this.MenuItem_ColGift,
				this.MenuItem_ColAP,
				this.MenuItem_ColAbility,
				this.MenuItem_ColServer,
				this.MenuItem_ColMemo});
			this.MenuItem_ShowCol.Name = "MenuItem_ShowCol";
			this.MenuItem_ShowCol.Size = new Size(220, 22);
			this.MenuItem_ShowCol.Text = "显示列";
			// 
			// MenuItem_ColStatus
			// 
			this.MenuItem_ColStatus.Checked = true;
			this.MenuItem_ColStatus.CheckOnClick = true;
			this.MenuItem_ColStatus.CheckState = CheckState.Checked;
			this.MenuItem_ColStatus.Name = "MenuItem_ColStatus";
			this.MenuItem_ColStatus.Size = new Size(112, 22);
			this.MenuItem_ColStatus.Text = "状态";
			this.MenuItem_ColStatus.CheckedChanged += new EventHandler(this.MenuItem_ColStatus_CheckedChanged);
			// 
			// MenuItem_ColAct
			// 
			this.MenuItem_ColAct.Checked = true;
			this.MenuItem_ColAct.CheckOnClick = true;
			this.MenuItem_ColAct.CheckState = CheckState.Checked;
			this.MenuItem_ColAct.Name = "MenuItem_ColAct";
			this.MenuItem_ColAct.Size = new Size(112, 22);
			this.MenuItem_ColAct.Text = "活跃值";
			this.MenuItem_ColAct.CheckedChanged += new EventHandler(this.MenuItem_ColAct_CheckedChanged);
			// 
			// MenuItem_ColLv
			// 
			this.MenuItem_ColLv.Checked = true;
			this.MenuItem_ColLv.CheckOnClick = true;
			this.MenuItem_ColLv.CheckState = CheckState.Checked;
			this.MenuItem_ColLv.Name = "MenuItem_ColLv";
			this.MenuItem_ColLv.Size = new Size(112, 22);
			this.MenuItem_ColLv.Text = "等级";
			this.MenuItem_ColLv.CheckedChanged += new EventHandler(this.MenuItem_ColLv_CheckedChanged);
			// 
			// MenuItem_ColGold
			// 
			this.MenuItem_ColGold.Checked = true;
			this.MenuItem_ColGold.CheckOnClick = true;
			this.MenuItem_ColGold.CheckState = CheckState.Checked;
			this.MenuItem_ColGold.Name = "MenuItem_ColGold";
			this.MenuItem_ColGold.Size = new Size(112, 22);
			this.MenuItem_ColGold.Text = "金币";
			this.MenuItem_ColGold.CheckedChanged += new EventHandler(this.MenuItem_ColGold_CheckedChanged);
			// 
			// MenuItem_ColDiamond
			// 
			this.MenuItem_ColDiamond.Checked = true;
			this.MenuItem_ColDiamond.CheckOnClick = true;
			this.MenuItem_ColDiamond.CheckState = CheckState.Checked;
			this.MenuItem_ColDiamond.Name = "MenuItem_ColDiamond";
			this.MenuItem_ColDiamond.Size = new Size(112, 22);
			this.MenuItem_ColDiamond.Text = "钻石";
			this.MenuItem_ColDiamond.CheckedChanged += new EventHandler(this.MenuItem_ColDiamond_CheckedChanged);
			// 
			// MenuItem_ColGift
			// 
			this.MenuItem_ColGift.Checked = true;
			this.MenuItem_ColGift.CheckOnClick = true;
			this.MenuItem_ColGift.CheckState = CheckState.Checked;
			this.MenuItem_ColGift.Name = "MenuItem_ColGift";
			this.MenuItem_ColGift.Size = new Size(112, 22);
			this.MenuItem_ColGift.Text = "礼券";
			this.MenuItem_ColGift.CheckedChanged += new EventHandler(this.MenuItem_ColGift_CheckedChanged);
			// 
			// MenuItem_ColAP
			// 
			this.MenuItem_ColAP.Checked = true;
			this.MenuItem_ColAP.CheckOnClick = true;
			this.MenuItem_ColAP.CheckState = CheckState.Checked;
			this.MenuItem_ColAP.Name = "MenuItem_ColAP";
			this.MenuItem_ColAP.Size = new Size(112, 22);
			this.MenuItem_ColAP.Text = "体力";
			this.MenuItem_ColAP.CheckedChanged += new EventHandler(this.MenuItem_ColAP_CheckedChanged);
			// 
			// MenuItem_ColAbility
			// 
			this.MenuItem_ColAbility.Checked = true;
			this.MenuItem_ColAbility.CheckOnClick = true;
			this.MenuItem_ColAbility.CheckState = CheckState.Checked;
			this.MenuItem_ColAbility.Name = "MenuItem_ColAbility";
			this.MenuItem_ColAbility.Size = new Size(112, 22);
			this.MenuItem_ColAbility.Text = "战力";
			this.MenuItem_ColAbility.CheckedChanged += new EventHandler(this.MenuItem_ColAbility_CheckedChanged);
			// 
			// MenuItem_ColServer
			// 
			this.MenuItem_ColServer.CheckOnClick = true;
			this.MenuItem_ColServer.Name = "MenuItem_ColServer";
			this.MenuItem_ColServer.Size = new Size(112, 22);
			this.MenuItem_ColServer.Text = "服务器";
			this.MenuItem_ColServer.CheckedChanged += new EventHandler(this.MenuItem_ColServer_CheckedChanged);
			// 
			// MenuItem_ColMemo
			// 
			this.MenuItem_ColMemo.Checked = true;
			this.MenuItem_ColMemo.CheckOnClick = true;
			this.MenuItem_ColMemo.CheckState = CheckState.Checked;
			this.MenuItem_ColMemo.Name = "MenuItem_ColMemo";
			this.MenuItem_ColMemo.Size = new Size(112, 22);
			this.MenuItem_ColMemo.Text = "备注";
			this.MenuItem_ColMemo.CheckedChanged += new EventHandler(this.MenuItem_ColMemo_CheckedChanged);
			// 
			// MenuItem_SP4
			// 
			this.MenuItem_SP4.Name = "MenuItem_SP4";
			this.MenuItem_SP4.Size = new Size(217, 6);
			// 
			// MenuItem_BossKey
			// 
			this.MenuItem_BossKey.Name = "MenuItem_BossKey";
			this.MenuItem_BossKey.Size = new Size(220, 22);
			this.MenuItem_BossKey.Text = "老板键设置";
			this.MenuItem_BossKey.Click += new EventHandler(this.MenuItem_BossKey_Click);
			// 
			// MenuItem_Version
			// 
			this.MenuItem_Version.Alignment = ToolStripItemAlignment.Right;
			this.MenuItem_Version.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.MenuItem_Version.Name = "MenuItem_Version";
			this.MenuItem_Version.Size = new Size(71, 21);
			this.MenuItem_Version.Text = "版本:1.04";
			// 
			// MenuItem_Memory
			// 
			this.MenuItem_Memory.Name = "MenuItem_Memory";
			this.MenuItem_Memory.Size = new Size(68, 21);
			this.MenuItem_Memory.Text = "清理内存";
			this.MenuItem_Memory.Click += new EventHandler(this.MenuItem_Memory_Click);
			// 
			// toolBar
			// 
			this.toolBar.Items.AddRange(new ToolStripItem[] {
				this.tbRefresh,
				this.tbNew,
				this.tbSP1,
				this.tbSelectAll,
				this.tbSelectRev,
				this.tbBatchLogin,
				this.tbBatchClose,
				this.tbBatchDel,
				this.toolStripSeparator1,
				this.tbBind});
			this.toolBar.Location = new Point(0, 25);
			this.toolBar.Name = "toolBar";
			this.toolBar.Size = new Size(621, 25);
			this.toolBar.TabIndex = 5;
			this.toolBar.Text = "toolBar";
			this.toolBar.MouseMove += new MouseEventHandler(this.toolBar_MouseMove);
			// 
			// tbRefresh
			// 
			this.tbRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tbRefresh.Image = (Image)resources.GetObject("tbRefresh.Image");
			this.tbRefresh.ImageTransparentColor = Color.Magenta;
			this.tbRefresh.Name = "tbRefresh";
			this.tbRefresh.Size = new Size(23, 22);
			this.tbRefresh.Text = "刷新所有帐号";
			this.tbRefresh.Click += new EventHandler(this.tbRefresh_Click);
			// 
			// tbNew
			// 
			this.tbNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tbNew.Image = (Image)resources.GetObject("tbNew.Image");
			this.tbNew.ImageTransparentColor = Color.Magenta;
			this.tbNew.Name = "tbNew";
			this.tbNew.Size = new Size(23, 22);
			this.tbNew.Text = "新开一个不进行自动登录的精灵";
			this.tbNew.Click += new EventHandler(this.tbNew_Click);
			// 
			// tbSP1
			// 
			this.tbSP1.Name = "tbSP1";
			this.tbSP1.Size = new Size(6, 25);
			// 
			// tbSelectAll
			// 
			this.tbSelectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tbSelectAll.Image = (Image)resources.GetObject("tbSelectAll.Image");
			this.tbSelectAll.ImageTransparentColor = Color.Magenta;
			this.tbSelectAll.Name = "tbSelectAll";
			this.tbSelectAll.Size = new Size(23, 22);
			this.tbSelectAll.Text = "全选";
			this.tbSelectAll.Click += new EventHandler(this.tbSelectAll_Click);
			// 
			// tbSelectRev
			// 
			this.tbSelectRev.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tbSelectRev.Image = (Image)resources.GetObject("tbSelectRev.Image");
			this.tbSelectRev.ImageTransparentColor = Color.Magenta;
			this.tbSelectRev.Name = "tbSelectRev";
			this.tbSelectRev.Size = new Size(23, 22);
			this.tbSelectRev.Text = "反选";
			this.tbSelectRev.Click += new EventHandler(this.tbSelectRev_Click);
			// 
			// tbBatchLogin
			// 
			this.tbBatchLogin.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tbBatchLogin.Image = (Image)resources.GetObject("tbBatchLogin.Image");
			this.tbBatchLogin.ImageTransparentColor = Color.Magenta;
			this.tbBatchLogin.Name = "tbBatchLogin";
			this.tbBatchLogin.Size = new Size(23, 22);
			this.tbBatchLogin.Text = "批量登录勾选的帐号";
			this.tbBatchLogin.Click += new EventHandler(this.tbBatchLogin_Click);
			// 
			// tbBatchClose
			// 
			this.tbBatchClose.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tbBatchClose.Image = (Image)resources.GetObject("tbBatchClose.Image");
			this.tbBatchClose.ImageTransparentColor = Color.Magenta;
			this.tbBatchClose.Name = "tbBatchClose";
			this.tbBatchClose.Size = new Size(23, 22);
			this.tbBatchClose.Text = "批量关闭勾选的帐号";
			this.tbBatchClose.Click += new EventHandler(this.tbBatchClose_Click);
			// 
			// tbBatchDel
			// 
			this.tbBatchDel.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tbBatchDel.Image = (Image)resources.GetObject("tbBatchDel.Image");
			this.tbBatchDel.ImageTransparentColor = Color.Magenta;
			this.tbBatchDel.Name = "tbBatchDel";
			this.tbBatchDel.Size = new Size(23, 22);
			this.tbBatchDel.Text = "批量删除勾选的帐号";
			this.tbBatchDel.Click += new EventHandler(this.tbBatchDel_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(6, 25);
			// 
			// tbBind
			// 
			this.tbBind.DropDownStyle = ComboBoxStyle.DropDownList;
			this.tbBind.Items.AddRange(new object[] {
				"多开绑定",
				"单开绑定"});
			this.tbBind.Name = "tbBind";
			this.tbBind.Size = new Size(121, 25);
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenuStrip = this.popMnuNotify;
			this.notifyIcon.Icon = (Icon)resources.GetObject("notifyIcon.Icon");
			this.notifyIcon.Text = "女神联盟多开助理";
			this.notifyIcon.Visible = true;
			this.notifyIcon.MouseDoubleClick += new MouseEventHandler(this.notifyIcon_MouseDoubleClick);
			// 
			// popMnuNotify
			// 
			this.popMnuNotify.Items.AddRange(new ToolStripItem[] {
				this.mnuNotifyShow,
				this.popMenu_Notify_SP1,
				this.mnuNotifyExit});
			this.popMnuNotify.Name = "popMenu_Notify";
			this.popMnuNotify.Size = new Size(152, 54);
			// 
			// mnuNotifyShow
			// 
			this.mnuNotifyShow.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.mnuNotifyShow.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.mnuNotifyShow.Name = "mnuNotifyShow";
			this.mnuNotifyShow.Size = new Size(151, 22);
			this.mnuNotifyShow.Text = "显示 多开助理";
			this.mnuNotifyShow.Click += new EventHandler(this.mnuNotifyShow_Click);
			// 
			// popMenu_Notify_SP1
			// 
			this.popMenu_Notify_SP1.Name = "popMenu_Notify_SP1";
			this.popMenu_Notify_SP1.Size = new Size(148, 6);
			// 
			// mnuNotifyExit
			// 
			this.mnuNotifyExit.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.mnuNotifyExit.Name = "mnuNotifyExit";
			this.mnuNotifyExit.Size = new Size(151, 22);
			this.mnuNotifyExit.Text = "退出";
			this.mnuNotifyExit.Click += new EventHandler(this.mnuNotifyExit_Click);
			// 
			// menuPop
			// 
			this.menuPop.Items.AddRange(new ToolStripItem[] {
				this.menuItemLogin,
				this.menuItemClose,
				this.menuItemCopyName,
				this.menuItemSP,
				this.menuItemTop,
				this.menuItemUp,
				this.menuItemDown,
				this.menuItemBottom,
				this.menuItemSP1,
				this.menuItemAddMemo,
				this.menuItemDelMemo,
				this.menuItemSP2,
				this.menuItemDel});
			this.menuPop.Name = "menuStar";
			this.menuPop.Size = new Size(209, 242);
			// 
			// menuItemLogin
			// 
			this.menuItemLogin.Name = "menuItemLogin";
			this.menuItemLogin.Size = new Size(208, 22);
			this.menuItemLogin.Text = "登录(切换显示/隐藏)";
			this.menuItemLogin.Click += new EventHandler(this.menuItemLogin_Click);
			// 
			// menuItemClose
			// 
			this.menuItemClose.Name = "menuItemClose";
			this.menuItemClose.Size = new Size(208, 22);
			this.menuItemClose.Text = "关闭";
			this.menuItemClose.Click += new EventHandler(this.menuItemClose_Click);
			// 
			// menuItemCopyName
			// 
			this.menuItemCopyName.Name = "menuItemCopyName";
			this.menuItemCopyName.Size = new Size(208, 22);
			this.menuItemCopyName.Text = "复制该角色名字到剪贴板";
			this.menuItemCopyName.Click += new EventHandler(this.menuItemCopyName_Click);
			// 
			// menuItemSP
			// 
			this.menuItemSP.Name = "menuItemSP";
			this.menuItemSP.Size = new Size(205, 6);
			// 
			// menuItemTop
			// 
			this.menuItemTop.Name = "menuItemTop";
			this.menuItemTop.Size = new Size(208, 22);
			this.menuItemTop.Text = "上移到顶部";
			this.menuItemTop.Click += new EventHandler(this.menuItemTop_Click);
			// 
			// menuItemUp
			// 
			this.menuItemUp.Name = "menuItemUp";
			this.menuItemUp.Size = new Size(208, 22);
			this.menuItemUp.Text = "上移";
			this.menuItemUp.Click += new EventHandler(this.menuItemUp_Click);
			// 
			// menuItemDown
			// 
			this.menuItemDown.Name = "menuItemDown";
			this.menuItemDown.Size = new Size(208, 22);
			this.menuItemDown.Text = "下移";
			this.menuItemDown.Click += new EventHandler(this.menuItemDown_Click);
			// 
			// menuItemBottom
			// 
			this.menuItemBottom.Name = "menuItemBottom";
			this.menuItemBottom.Size = new Size(208, 22);
			this.menuItemBottom.Text = "下移到底部";
			this.menuItemBottom.Click += new EventHandler(this.menuItemBottom_Click);
			// 
			// menuItemSP1
			// 
			this.menuItemSP1.Name = "menuItemSP1";
			this.menuItemSP1.Size = new Size(205, 6);
			// 
			// menuItemAddMemo
			// 
			this.menuItemAddMemo.Name = "menuItemAddMemo";
			this.menuItemAddMemo.Size = new Size(208, 22);
			this.menuItemAddMemo.Text = "添加备注...";
			this.menuItemAddMemo.Click += new EventHandler(this.menuItemAddMemo_Click);
			// 
			// menuItemDelMemo
			// 
			this.menuItemDelMemo.Name = "menuItemDelMemo";
			this.menuItemDelMemo.Size = new Size(208, 22);
			this.menuItemDelMemo.Text = "删除备注";
			this.menuItemDelMemo.Click += new EventHandler(this.menuItemDelMemo_Click);
			// 
			// menuItemSP2
			// 
			this.menuItemSP2.Name = "menuItemSP2";
			this.menuItemSP2.Size = new Size(205, 6);
			// 
			// menuItemDel
			// 
			this.menuItemDel.Name = "menuItemDel";
			this.menuItemDel.Size = new Size(208, 22);
			this.menuItemDel.Text = "删除";
			this.menuItemDel.Click += new EventHandler(this.menuItemDel_Click);
			// 
			// SB
			// 
			this.SB.Items.AddRange(new ToolStripItem[] {
				this.SBMessage,
				this.lbCount});
			this.SB.Location = new Point(0, 451);
			this.SB.Name = "SB";
			this.SB.Size = new Size(621, 22);
			this.SB.TabIndex = 10;
			this.SB.Text = "statusStrip1";
			// 
			// SBMessage
			// 
			this.SBMessage.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.SBMessage.Name = "SBMessage";
			this.SBMessage.Size = new Size(0, 17);
			this.SBMessage.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lbCount
			// 
			this.lbCount.Name = "lbCount";
			this.lbCount.Size = new Size(0, 17);
			// 
			// JudgeWinMouPosition
			// 
			this.JudgeWinMouPosition.Interval = 200;
			this.JudgeWinMouPosition.Tick += new EventHandler(this.JudgeWinMouPosition_Tick);
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = SystemColors.ControlDark;
			this.label1.Dock = DockStyle.Top;
			this.label1.FlatStyle = FlatStyle.Flat;
			this.label1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.label1.ForeColor = SystemColors.HighlightText;
			this.label1.Location = new Point(0, 50);
			this.label1.Name = "label1";
			this.label1.Size = new Size(621, 18);
			this.label1.TabIndex = 11;
			this.label1.Text = "双击或右键菜单操作以下角色";
			this.label1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// timerMemory
			// 
			this.timerMemory.Interval = 600000;
			this.timerMemory.Tick += new EventHandler(this.timerMemory_Tick);
			// 
			// lvAccount
			// 
			this.lvAccount.CheckBoxes = true;
			this.lvAccount.Columns.AddRange(new ColumnHeader[] {
				this.colName,
				this.colStatus,
				this.colAct,
				this.colLv,
				this.colGold,
				this.colDiamond,
				this.colGift,
				this.colAP,
				this.colAbility,
				this.colServer,
				this.colMemo});
			this.lvAccount.Dock = DockStyle.Fill;
			this.lvAccount.FullRowSelect = true;
			this.lvAccount.GridLines = true;
			this.lvAccount.Location = new Point(0, 68);
			this.lvAccount.Name = "lvAccount";
			this.lvAccount.Size = new Size(621, 383);
			this.lvAccount.TabIndex = 9;
			this.lvAccount.UseCompatibleStateImageBehavior = false;
			this.lvAccount.View = View.Details;
			this.lvAccount.MouseDoubleClick += new MouseEventHandler(this.lvAccount_MouseDoubleClick);
			this.lvAccount.MouseUp += new MouseEventHandler(this.lvAccount_MouseUp);
			this.lvAccount.KeyUp += new KeyEventHandler(this.lvAccount_KeyUp);
			// 
			// colName
			// 
			this.colName.DisplayIndex = 1;
			this.colName.Text = "角色名";
			this.colName.Width = 90;
			// 
			// colStatus
			// 
			this.colStatus.DisplayIndex = 2;
			this.colStatus.Text = "状态";
			this.colStatus.Width = 50;
			// 
			// colAct
			// 
			this.colAct.DisplayIndex = 3;
			this.colAct.Text = "活跃值";
			this.colAct.Width = 50;
			// 
			// colLv
			// 
			this.colLv.DisplayIndex = 4;
			this.colLv.Text = "等级";
			this.colLv.Width = 80;
			// 
			// colGold
			// 
			this.colGold.DisplayIndex = 5;
			this.colGold.Text = "金币";
			// 
			// colDiamond
			// 
			this.colDiamond.DisplayIndex = 6;
			this.colDiamond.Text = "钻石";
			this.colDiamond.Width = 50;
			// 
			// colGift
			// 
			this.colGift.DisplayIndex = 7;
			this.colGift.Text = "礼券";
			this.colGift.Width = 50;
			// 
			// colAP
			// 
			this.colAP.DisplayIndex = 8;
			this.colAP.Text = "体力";
			this.colAP.Width = 50;
			// 
			// colAbility
			// 
			this.colAbility.DisplayIndex = 9;
			this.colAbility.Text = "战力";
			// 
			// colServer
			// 
			this.colServer.DisplayIndex = 0;
			this.colServer.Text = "服务器";
			this.colServer.Width = 0;
			// 
			// colMemo
			// 
			this.colMemo.Text = "备注";
			this.colMemo.Width = 120;
			// 
			// fmAssistant
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(621, 473);
			this.Controls.Add(this.lvAccount);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.SB);
			this.Controls.Add(this.toolBar);
			this.Controls.Add(this.mainMenu);
			this.Font = new Font("新宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.MaximizeBox = false;
			this.Name = "fmAssistant";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "女神联盟多开助理\u3000";
			this.TopMost = true;
			this.Load += new EventHandler(this.fmAssistant_Load);
			this.SizeChanged += new EventHandler(this.fmAssistant_SizeChanged);
			this.FormClosed += new FormClosedEventHandler(this.fmAssistant_FormClosed);
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.toolBar.ResumeLayout(false);
			this.toolBar.PerformLayout();
			this.popMnuNotify.ResumeLayout(false);
			this.menuPop.ResumeLayout(false);
			this.SB.ResumeLayout(false);
			this.SB.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Payload of a WM_COPYDATA message. lpData is marshaled as a pointer to an ANSI string.
		/// </summary>
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			[MarshalAs(UnmanagedType.LPStr)]
			public string lpData;
		}

		/// <summary>
		/// Value type: reading it from a row's Tag or a list gives a copy, which has to be stored
		/// back for a change to stick. runList.Remove compares all fields to find the entry.
		/// </summary>
		public struct account
		{
			public string savefn;
			public string playerName;
			public string server;
			public string serverCN;
			public long handle;
			public string status;
			public bool check;
			public string memo;
		}
	}
}
