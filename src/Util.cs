/*
 * Static helpers shared by the forms: a seconds timestamp, cutting text between markers, a wait
 * that keeps the UI responsive, opening a web page, a file MD5, and turning a server host name
 * into a display label. getServerName uses cutString to take the part of the host before a known
 * suffix, and delay watches the shared exited flag.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;


namespace assistant
{
    class Util
    {
        public static long getTimeStamp()
        {
            double timestamp = 0.0;
            // The epoch is shifted to local time so that subtracting it from the local
            // DateTime.Now gives seconds since the Unix epoch; Convert.ToInt64 then rounds the
            // fraction to the nearest whole second.
            DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            timestamp = (DateTime.Now - dt).TotalSeconds;
            return Convert.ToInt64(timestamp);
        }
        public static string cutString(string src, string startFlag, string endFlag)
        {
            // Returns the text after the first startFlag, then the part of that remainder before
            // the first endFlag; a null flag skips that side, and a flag that is not found gives
            // an empty string. For example, cutString("ab.x.y", null, ".x.y") gives "ab", and
            // cutString("pre12.z", "pre", ".z") gives "12".
            int index;
            if (startFlag != null)
            {
                index = src.IndexOf(startFlag);
                if (index < 0) return "";
                src = src.Substring(startFlag.Length + index);
            }
            if (endFlag != null)
            {
                index = src.IndexOf(endFlag);
                if (index < 0) return "";
                src = src.Substring(0, index);
            }
            return src;
        }

        /// <summary>
        /// Setting this to true makes any running delay loop return before its time is up.
        /// </summary>
        public static bool exited = false;

        public static void delay(int sec)
        {
            long t0 = DateTime.Now.Ticks;
            // Polls every 10 ms and pumps messages with DoEvents, so the window keeps painting and
            // handling input during the wait; one second is 10,000,000 ticks, so delay(2) ends
            // after about 20,000,000 ticks.
            while (!exited)
            {
                Application.DoEvents();
                Thread.Sleep(10);
                if (DateTime.Now.Ticks - t0 > sec * TimeSpan.TicksPerSecond) break;
            }
        }

        public static void openUrl(string url)
        {
            try
            {
                // Process.Start on a URL lets the shell open it with the default handler. If that
                // throws, the browser executable is started directly with the URL as its argument,
                // and the user is told only if that also fails.
                Process.Start(url);
            }
            catch
            {
                try
                {
                    Process p = new Process();
                    p.StartInfo.FileName = "iexplore.exe";
                    p.StartInfo.Arguments = url;
                    p.Start();
                }
                catch
                {
                    MessageBox.Show("打开网页失败，网页地址为 " + url);
                }
            }
        }

        public static string md5_hash(string path)
        {
            Stream s = null;
            try
            {
                s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(s);
                // BitConverter gives pairs like "0A-1B-..."; removing the hyphens leaves 32
                // uppercase hex digits.
                string result = BitConverter.ToString(retVal);
                result = result.Replace("-", "");
                return result;
            }
            catch (System.Exception ex)
            {
                // On any failure, such as a missing or locked file, the exception text is returned
                // in place of a hash, and the finally block still closes the stream.
                return ex.ToString();
            }
            finally
            {
                if (s != null) s.Close();
            }
        }
        public static bool getServerName(string server, ref string serverName)
        {
            try
            {
                string sname;
                // The branches are tested in order and the first suffix found wins. The text
                // before the operator's suffix becomes the server label, so a host whose part
                // before that suffix is "s12" gives the operator label followed by " s12 服". Two
                // branches also drop a leading prefix through startFlag.
                if (server.Contains(".mm.youzu.com"))
                {
                    sname = Util.cutString(server, null, ".mm.youzu.com");
                    serverName = "游族 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".37wan.com"))
                {
                    sname = Util.cutString(server, null, ".ns.37wan.com");
                    serverName = "37wan " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".g.1360.com"))
                {
                    sname = Util.cutString(server, null, ".nsol.g.1360.com");
                    serverName = "360 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".nslm.xunlei.com") || server.Contains(".nslm.niu.xunlei.com"))
                {
                    sname = Util.cutString(server, null, ".nslm.");
                    serverName = "迅雷 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".baidu.mm.shinianonline.com"))
                {
                    sname = Util.cutString(server, null, ".baidu.mm.shinianonline.com");
                    serverName = "百度 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".nvshen.wanwan.sina"))
                {
                    sname = Util.cutString(server, null, ".nvshen.wanwan.sina");
                    serverName = "新浪玩玩/微博 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".mm.xdwan.com"))
                {
                    sname = Util.cutString(server, null, ".mm.xdwan.com");
                    serverName = "兄弟玩 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".nslm.91wan.com"))
                {
                    sname = Util.cutString(server, null, ".nslm.91wan.com");
                    serverName = "91玩 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".ns.51wan.com"))
                {
                    sname = Util.cutString(server, null, ".ns.51wan.com");
                    serverName = "51玩 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".g.pps.tv"))
                {
                    sname = Util.cutString(server, "nslm.", ".g.pps.tv");
                    serverName = "PPS " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".nslm.game.yy.com"))
                {
                    sname = Util.cutString(server, null, ".nslm.game.yy.com");
                    serverName = "多玩游戏 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".nslm.51.com"))
                {
                    sname = Util.cutString(server, null, ".nslm.51.com");
                    serverName = "51游戏 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".nslm.play.ifeng.com"))
                {
                    sname = Util.cutString(server, null, ".nslm.play.ifeng.com");
                    serverName = "凤凰游戏 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".game.qidian.com"))
                {
                    sname = Util.cutString(server, "nslm", ".game.qidian.com");
                    serverName = "起点 " + sname + " 服";
                    return true;
                }
                else if (server.Contains(".nslm.79u.com"))
                {
                    sname = Util.cutString(server, null, ".nslm.79u.com");
                    serverName = "79U " + sname + " 服";
                    return true;
                }
                return false;
            }
            catch
            {

            }
            // Exceptions, such as a null host, end up here and give false; serverName is assigned
            // only on a match, so otherwise it keeps its previous value.
            return false;
        }

    }
}
