/*
 * Declares the handler signature that receives the id of a triggered hotkey.
 */
using System.Windows.Forms;

namespace assistant
{
    public delegate void HotkeyEventHandler(int HotKeyID);
}
