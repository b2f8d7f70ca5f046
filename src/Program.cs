/*
 * Entry point that lets only one instance run, using a named mutex, and starts the main form only
 * when the process runs as Administrator; otherwise it shows a message and exits.
 */
using System;
using System.Windows.Forms;

namespace assistant
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 守护程序是否已经启动了
            bool createdNew;
            System.Threading.Mutex mt = new System.Threading.Mutex(false, "elnedorMutexGUIDflagforMMGameBot", out createdNew);
            // createdNew is true only for the first process that creates this mutex name, so a
            // second launch ends at the message below.
            if (createdNew)// mutex被创建，说明没有启动
            {
                if (!IsAdministrator())
                {
                    MessageBox.Show("你必须以管理员身份运行多开助理，才能正常使用多开助理的功能。\r\n\r\n你可以进行以下操作：\r\n\r\n在多开助理上点击右键，选择 [以管理员身份运行]。\r\n\r\n或者\r\n\r\n关闭Windows的UAC功能。", "女神联盟多开助理");
                }
                else
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new fmAssistant());
                }
            }
            else
            {
                MessageBox.Show("女神联盟精灵多开助理已经在运行中了...", "多开助理", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Keeps the mutex alive while the form runs, so the check above holds for later launches.
            GC.KeepAlive(mt);
        }

        static bool IsAdministrator()
        {
            //获取当前Windows用户
            System.Security.Principal.WindowsIdentity current = System.Security.Principal.WindowsIdentity.GetCurrent();
            // Checks whether the current Windows identity is a member of the built-in
            // Administrators role.
            System.Security.Principal.WindowsPrincipal windowsPrincipal = new System.Security.Principal.WindowsPrincipal(current);
            //判断当前登录用户是否为管理员
            return windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }
    }
}
