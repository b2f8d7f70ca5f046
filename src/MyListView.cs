/*
 * ListView that toggles the check box of the row under the cursor when the user double-clicks with
 * the left button.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace assistant
{
    public class MyListView : ListView
    {
        private const int WM_LBUTTONDBLCLK = 0x0203;          //鼠标左键双击
        [DllImport("User32.dll")]
        public static extern int GetCursorPos(out Point point);     //捕获光标坐标

        protected override void WndProc(ref Message m)            //重写WndProc()消息循环
        {
            if (m.Msg == WM_LBUTTONDBLCLK)                        //判断鼠标双击消息
            {
                Point pt = new Point();                           //保存光标坐标的结构体对象
                GetCursorPos(out pt);                             //获取鼠标坐标
                // GetCursorPos returns screen coordinates, which GetItemAt cannot use until they
                // are mapped to this control's client area.
                pt = this.PointToClient(pt);                      //将屏幕坐标转换为客户区坐标
                ListViewItem item = GetItemAt(pt.X, pt.Y);        //获取光标处的当前行的子项对象
                if (item != null)                                 //判断当前子项
                {
                    item.Checked = !item.Checked;
                }
            }
            // The message is always passed on, so the normal double-click handling still runs
            // after the toggle.
            base.WndProc(ref m);                                  //调用系统代码
        }
    }
}
