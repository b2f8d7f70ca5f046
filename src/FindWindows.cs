/*
 * Lists the top-level windows whose title and Windows Forms class name match the game client, and
 * returns the handle, title and class of each.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace assistant
{
    class FindWindows
    {
        #region Window Structures
        public struct WindowInfo
        {
            public IntPtr hWnd;
            public string szWindowName;
            public string szClassName;
        }
        #endregion

        #region Windows Functions
        delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);
        [DllImport("user32.dll")]
        static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetWindowTextW(IntPtr hWnd,
           [MarshalAs(UnmanagedType.LPWStr)]
           System.Text.StringBuilder lpString,
           int nMaxCount);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetClassNameW(IntPtr hWnd,
           [MarshalAs(UnmanagedType.LPWStr)]
           System.Text.StringBuilder lpString,
           int nMaxCount);

        public static List<WindowInfo> GetAllDesktopWindows()
        {
            List<WindowInfo> wndList = new List<WindowInfo>();
            // EnumWindows calls this callback synchronously for each top-level window, so wndList
            // is complete when the call returns; returning true keeps the enumeration going.
            EnumWindows(delegate(IntPtr wnd, int param)
            {
                WindowInfo info = new WindowInfo();
                // One 256-character buffer serves both calls; each call overwrites it and is read
                // out right after, and longer titles are cut at the buffer size.
                StringBuilder sb = new StringBuilder(256);


                info.hWnd = wnd;


                GetWindowTextW(wnd, sb, sb.Capacity);
                info.szWindowName = sb.ToString();


                GetClassNameW(wnd, sb, sb.Capacity);
                info.szClassName = sb.ToString();


                // Both tests are substring matches, so a title with extra text around the marker
                // still qualifies.
                if (info.szWindowName.Contains("女神联盟精灵") && info.szClassName.Contains("WindowsForms10.Window.8.app"))
                {
                    wndList.Add(info);
                }


                return true;
            }, 0);
            return wndList;
        }
        #endregion
    }
}
