/*
 * Reads and writes keys in one INI file through the Windows profile-string API, passing values as
 * raw bytes so text is stored and read back as UTF-8.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace assistant

{
    public class IniFile
    {
        private string m_iniFileFullPath;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,string key,byte[] val,string filePath);//写节点文本
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, byte[] retVal, int size, string filePath);//读节点文本

        private string _charSet = "UTF-8";

        public IniFile(string iniFilePath)
        {
            m_iniFileFullPath = iniFilePath;
        }

        public void Write(string iniSection, string iniKey, string iniValue)
        {
            // A null value reaches the API as a null pointer, which deletes the key from the
            // section. The API reads the value up to a NUL, so the bytes end with one.
            if (iniValue!=null)
                WritePrivateProfileString(iniSection, iniKey, System.Text.Encoding.GetEncoding(_charSet).GetBytes(iniValue + "\0"), m_iniFileFullPath);
            else
                WritePrivateProfileString(iniSection, iniKey, null, m_iniFileFullPath);
        }

        public string Read(string iniSection, string iniKey)
        {
            byte[] temp = new byte[255];
            // The return value is the number of bytes copied, so only those bytes are decoded;
            // longer values are cut to fit the 255-byte buffer, and a missing key gives an empty
            // string.
            int i = GetPrivateProfileString(iniSection, iniKey, null, temp, 255, m_iniFileFullPath);
            return System.Text.Encoding.GetEncoding(_charSet).GetString(temp, 0, i);
        }
        public string Read(string iniSection, string iniKey, string defaultValue)
        {
            byte[] temp = new byte[1024];
            int i = GetPrivateProfileString(iniSection, iniKey, null, temp, 1024, m_iniFileFullPath);
            // The default is used only when nothing was read, which also covers a key that exists
            // with an empty value.
            if (i > 0) return System.Text.Encoding.GetEncoding(_charSet).GetString(temp, 0, i);
            return defaultValue;
        }
    }
}
