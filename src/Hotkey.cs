/*
 * Declares the handler signature that receives the id of a triggered hotkey, and Hotkey, which
 * registers global hotkeys on one window and raises OnHotkey when one is pressed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace assistant
{
    public delegate void HotkeyEventHandler(int HotKeyID);

    /// <summary>
    /// WM_HOTKEY is posted to the window's thread, where this message filter takes it.
    /// </summary>
    public class Hotkey : IMessageFilter
    {
        private const int WM_HOTKEY = 0x0312;

        [Flags]
        public enum KeyFlags
        {
            MOD_NONE = 0x0,
            MOD_ALT = 0x1,
            MOD_CONTROL = 0x2,
            MOD_SHIFT = 0x4
        }

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);
        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public event HotkeyEventHandler OnHotkey;

        private IntPtr hWnd;
        private List<int> ids = new List<int>();
        private static int lastId = 0;

        public Hotkey(IntPtr windowHandle)
        {
            hWnd = windowHandle;
            Application.AddMessageFilter(this);
        }

        public int RegisterHotkey(Keys key, KeyFlags flags)
        {
            int id = ++lastId;
            RegisterHotKey(hWnd, id, (uint)flags, (uint)key);
            ids.Add(id);
            return id;
        }

        public void UnregisterHotkeys()
        {
            Application.RemoveMessageFilter(this);
            foreach (int id in ids)
            {
                UnregisterHotKey(hWnd, id);
            }
            ids.Clear();
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_HOTKEY && m.HWnd == hWnd && ids.Contains(m.WParam.ToInt32()))
            {
                if (OnHotkey != null)
                {
                    OnHotkey(m.WParam.ToInt32());
                }
                return true;
            }
            return false;
        }
    }
}
