/*
 * Stand-in for the bot program mmgenius.exe, which cannot be had here. It does no bot work: it
 * opens a window and reports to the assistant's main window as the assistant expects.
 * - mmgenius.exe                            a window that reports nothing
 * - mmgenius.exe "<file>.sav" <1|0> <bind>  reports "login", then "run" with the seven stats of
 *   the [account] section of the save file (act, level, gold, diamond, gift, ap, ability), or
 *   "down" when the file has no such section; with 1 it hides its window once running.
 * Reports are WM_COPYDATA texts "file|state|own window handle|7 stats". Commands arrive as
 * posted messages: 16475 hide, 16476 show, 16477 switch view, 16478 report, 16479 exit (it
 * reports "exiting" and "exit" as it closes). The assistant's main window is the one whose title
 * ends with "多开助理" and an ideographic space (its tray tooltip's title holds the same words). The
 * bot's title is the assistant's with "多开助理" read as "精灵", which is what the assistant looks
 * for when it lists the bot windows.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace mmgenius
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new Bot(args));
        }
    }

    class Bot : Form
    {
        private const int WM_COPYDATA = 74;
        private const string AssistantMark = "多开助理\u3000";

        private delegate bool EnumWindowsProc(IntPtr hWnd, int lParam);
        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, int lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextW(IntPtr hWnd, StringBuilder text, int max);
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT data);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, byte[] value, int size, string path);

        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        private static readonly string[] StatKeys = { "act", "level", "gold", "diamond", "gift", "ap", "ability" };
        private readonly string saveFile;
        private readonly bool hideWhenRunning;
        private string state;
        private string[] stats = new string[7];

        public Bot(string[] args)
        {
            saveFile = args.Length > 0 ? args[0] : null;
            hideWhenRunning = args.Length > 1 && args[1] == "1";
            string assistant = FindAssistant(out _);
            Text = (assistant == null ? "" : assistant.Substring(0, assistant.IndexOf(AssistantMark))) + "精灵 " + saveFile;
            ClientSize = new System.Drawing.Size(300, 80);
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = saveFile ?? "(no account)" });
            Shown += (s, e) =>
            {
                if (saveFile == null) return;
                Report("login");
                Timer login = new Timer { Interval = 500 };
                login.Tick += (s2, e2) => { login.Stop(); LogIn(); };
                login.Start();
            };
            FormClosed += (s, e) =>
            {
                Report("exiting");
                Report("exit");
            };
        }

        private void LogIn()
        {
            string path = Path.Combine(Application.StartupPath, saveFile);
            byte[] buffer = new byte[256];
            for (int i = 0; i < StatKeys.Length; i++)
            {
                int n = GetPrivateProfileString("account", StatKeys[i], null, buffer, buffer.Length, path);
                stats[i] = Encoding.UTF8.GetString(buffer, 0, n);
            }
            if (Array.TrueForAll(stats, s => s == ""))
            {
                Report("down");
                return;
            }
            Report("run");
            if (hideWhenRunning) Hide();
        }

        private static string FindAssistant(out IntPtr handle)
        {
            string title = null;
            IntPtr found = IntPtr.Zero;
            EnumWindows((hWnd, lParam) =>
            {
                StringBuilder text = new StringBuilder(256);
                GetWindowTextW(hWnd, text, text.Capacity);
                if (!text.ToString().EndsWith(AssistantMark)) return true;
                title = text.ToString();
                found = hWnd;
                return false;
            }, 0);
            handle = found;
            return title;
        }

        private void Report(string newState)
        {
            if (saveFile == null) return;
            state = newState;
            string text = saveFile + "|" + state + "|" + Handle.ToInt64() + "|" + (state == "run" ? string.Join("|", stats) : "||||||");
            FindAssistant(out IntPtr assistant);
            if (assistant == IntPtr.Zero) return;
            byte[] bytes = Encoding.UTF8.GetBytes(text + "\0");
            COPYDATASTRUCT data = new COPYDATASTRUCT { cbData = bytes.Length, lpData = Marshal.AllocHGlobal(bytes.Length) };
            Marshal.Copy(bytes, 0, data.lpData, bytes.Length);
            SendMessage(assistant, WM_COPYDATA, Handle, ref data);
            Marshal.FreeHGlobal(data.lpData);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 16475: Hide(); break;
                case 16476: Show(); break;
                case 16477: Visible = !Visible; break;
                case 16478: if (state != null) Report(state); break;
                case 16479: Close(); break;
                default: base.WndProc(ref m); break;
            }
        }
    }
}
