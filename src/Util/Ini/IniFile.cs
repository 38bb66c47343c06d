/*
 * Thin wrapper that reads and writes string values in one INI file through the kernel32 profile
 * functions. Every call passes the stored path to the system, so nothing is cached between calls.
 * Reads use a 255-character buffer and turn each %20 into a space; writes pass the value
 * unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;

namespace Valtero.Util.Ini
{
    internal class IniFile
    {
        // INIファイルの書き込みを行うAPIをインポート
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        // INIファイルの読み込みを行うAPIをインポート
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        // INIファイルの読み込みを行うAPIをインポート
        [DllImport("kernel32")]
        static extern int GetPrivateProfileStringW(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        // INIファイルのパス
        public string path;

        // 构造函数
        public IniFile(string IniPath)
        {
            path = IniPath;
        }

        // 写入INI
        // 例：IniWriteValue("Setting", "UseIni", "여러분，안녕").
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }

        // 读取INI
        // 例：string str = IniReadValue("Setting", "UseIni");  returns "여러분,안녕"
        public string IniReadValue(string Section, string Key)
        {
            // The buffer size is passed as the limit, so a longer stored value comes back cut to
            // fit. A missing key yields the empty default.
            StringBuilder temp = new StringBuilder(255);
            // iniファイルより文字列を取得します。
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            // For example, a stored My%20Room reads back as My Room. Since writes do no encoding,
            // text saved containing %20 also reads back with a space.
            string ret = temp.ToString();
            // 半角文字「%20」を空白に変換
            ret = ret.Replace("%20", " ");
            return ret;
        }

        /// <summary>
        /// Same read, but the caller's defaultValue is returned for a missing key, and that default
        /// also goes through the %20 replacement.
        /// </summary>
        public string IniReadValue(string Section, string Key, string defaultValue)
        {
            StringBuilder temp = new StringBuilder(255);
            // iniファイルより文字列を取得します。
            GetPrivateProfileString(Section, Key, defaultValue, temp, 255, this.path);
            if (temp is null)
            {
                return null;
            }
            else
            {
                string ret = temp.ToString();
                // 半角文字「%20」を空白に変換
                ret = ret.Replace("%20", " ");
                return ret;
            }
        }


    }
}
