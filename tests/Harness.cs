/*
 * Drives the program's own forms as the program joins them, on one thread that pumps Windows Forms
 * messages. The program folder is Application.StartupPath (the test host's folder here): each
 * test writes its option.ini and save files there, with the bot stand-in beside them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using assistant;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace assistant.Tests
{
    static class Ui
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable()) action();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { Dialogs.Start(); action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Pumps messages until the condition holds; false when time runs out.</summary>
        public static bool Until(Func<bool> condition, int milliseconds = 15000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static void Pump(int milliseconds) => Until(() => false, milliseconds);

        /// <summary>Posts a message the way Windows posts it, through the Win32 stand-in.</summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
    }

    /// <summary>
    /// Answers the modal dialogs (message boxes, fmMemo, fmHotKey) that the program opens, in
    /// turn, with the answers queued; one without a queued answer gets OK. Their texts are kept.
    /// </summary>
    static class Dialogs
    {
        public static readonly List<string> Seen = new List<string>();
        private static readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        private static readonly Dictionary<Form, Action<Form>> showing = new Dictionary<Form, Action<Form>>();
        private static System.Windows.Forms.Timer timer;

        /// <summary>An answer is given again on each tick until it closes its dialog.</summary>
        public static void Start()
        {
            if (timer != null) return;
            timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Modal || !form.Visible) continue;
                    if (!showing.ContainsKey(form))
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Seen.Add(text != null ? (string)text.GetValue(form) : form.Text);
                        form.VisibleChanged += (o, a) => showing.Remove((Form)o);
                        showing[form] = answers.Count > 0 ? answers.Dequeue() : f => f.DialogResult = DialogResult.OK;
                    }
                    showing[form](form);
                }
            };
            timer.Start();
        }

        public static void Answer(DialogResult result) => answers.Enqueue(f => f.DialogResult = result);
        public static void Answer(Action<Form> answer) => answers.Enqueue(answer);

        public static void Reset()
        {
            Seen.Clear();
            answers.Clear();
        }
    }

    /// <summary>The program folder, the main form and reflection on its members.</summary>
    sealed class App : IDisposable
    {
        public static readonly string Dir = Application.StartupPath;
        public static readonly string Bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(App).Assembly.CodeBase).LocalPath), "..", "..", "..", "..", "bin"));
        public fmAssistant Form;

        /// <summary>Writes option.ini (when given) and "name=ini text" save files, then opens the form.</summary>
        public App(string option = null, params string[] saves)
        {
            Clean();
            Environment.CurrentDirectory = Dir;
            File.Copy(Path.Combine(Bin, "mmgenius.exe"), Path.Combine(Dir, "mmgenius.exe"), true);
            if (option != null) File.WriteAllText(Path.Combine(Dir, "option.ini"), option);
            foreach (string save in saves)
            {
                int eq = save.IndexOf('=');
                File.WriteAllText(Path.Combine(Dir, save.Substring(0, eq)), save.Substring(eq + 1));
            }
            Dialogs.Reset();
            typeof(fmAssistant).Assembly.GetType("assistant.Util").GetField("exited").SetValue(null, false);
            Form = new fmAssistant();
            Form.Show();
            Ui.Pump(200);
        }

        public static void Clean()
        {
            Bots.KillAll();
            foreach (string file in Directory.GetFiles(Dir, "*.sav")) File.Delete(file);
            File.Delete(Path.Combine(Dir, "option.ini"));
        }

        public T Get<T>(string name) => (T)typeof(fmAssistant).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(Form);
        public void Set(string name, object value) => typeof(fmAssistant).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(Form, value);
        public object Call(string name, params object[] args) => typeof(fmAssistant).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Form, args);
        public void Click(string item) => Get<ToolStripItem>(item).PerformClick();
        public ListView List => Get<ListView>("lvAccount");
        public string[] Names => List.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        public ListViewItem Row(string name) => List.Items.Cast<ListViewItem>().First(i => i.Text == name);
        public string Status(string name) => Row(name).SubItems[1].Text;

        public void Select(params string[] names)
        {
            foreach (ListViewItem item in List.Items) item.Selected = names.Contains(item.Text);
        }

        public static string Ini(string file) => File.ReadAllText(Path.Combine(Dir, file));

        public void Dispose()
        {
            if (!Form.IsDisposed) Form.Close();
            Ui.Pump(100);
            Clean();
        }
    }

    /// <summary>The bot stand-in processes that the program starts.</summary>
    static class Bots
    {
        /// <summary>Process id and command line of each running bot.</summary>
        private static Dictionary<int, string> Running()
        {
            Dictionary<int, string> bots = new Dictionary<int, string>();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                try
                {
                    string line = File.ReadAllText(Path.Combine(dir, "cmdline")).Replace('\0', ' ').Trim();
                    if (line.Contains("mmgenius.exe")) bots[int.Parse(Path.GetFileName(dir))] = line;
                }
                catch { }
            }
            return bots;
        }

        public static List<string> CommandLines() => Running().Values.ToList();

        public static void KillAll()
        {
            foreach (int pid in Running().Keys)
            {
                try { System.Diagnostics.Process.GetProcessById(pid).Kill(); }
                catch { }
            }
        }
    }
}
