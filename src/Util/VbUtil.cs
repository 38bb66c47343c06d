/*
 * Instance helpers with no state: finding a control's Window, creating folders, converting between
 * strings and bools, loading images, checking IP addresses and ports, fixed icon folders, message
 * boxes, UI culture and OS version. SettingIpConfig ties several of them together. It reads the
 * detail-settings INI file and writes a default for each network value that CheckValidIpAdress or
 * CheckValidPort rejects.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Net;
using System.Threading;
using System.Windows;
using System.Globalization;
using System.Security.Principal;
using System.Windows.Forms;
using System.Windows.Media;
using System.IO;
using System.Windows.Media.Imaging;
using Valtero.Common;
using Valtero.Properties;
using Valtero.Util.Ini;
using System.CodeDom.Compiler;

namespace Valtero.Util
{
    internal class VbUtil
    {
        /// <summary>
        /// 全てのアクティブウィンドウ（フォーム）の前面にあるウィンドウ の値を取得します。
        /// </summary>
        [DllImport("user32")]
        public static extern IntPtr GetForegroundWindow();
        /// <summary>
        /// 親ウィンドウ
        /// </summary>
        public Window GetParentWindow(DependencyObject child)
        {
            // The walk starts at the parent, so the child itself is never returned even if it is a
            // Window. Reaching the root without finding a Window gives null.
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            // 親がいない場合(ビジュアルツリーの頂点の場合)
            if (parent is null)
                return null;
            // 親の型がWindowかどうかを調べる
            Window window = parent as Window;
            // Windowの場合
            if (window is object)
            {
                return window;
            }
            // Windowでない場合さらに上をたどる
            else
            {
                return GetParentWindow(parent);
            }
        }
        /// <summary>
        /// 指定パスにフォルダを作成する
        /// </summary>
        public void CreateFolder(string path)
        {
            // Null or empty paths do nothing. CreateDirectory also creates any missing parent
            // folders.
            if (path is null)
            {
            }
            else if (path == "")
            {
            }
            else
            {
                // フォルダがなかった場合は作成する
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
        }
        /// <summary>
        /// 文字列をBoolに変換します。
        /// </summary>
        /// <param name="source">変換対象文字</param>
        /// <returns>変換対象文字列が Y, Yes, T, True の場合、Trueを返します。</returns>
        public bool StringToBool(string source)
        {
            // A null source throws here. Case is ignored, so YES gives true; every other value,
            // including 1, gives false.
            source = source.ToLower();
            if (source == "y" | source == "yes" | source == "t" | source == "true")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 文字列をBoolに変換します。
        /// </summary>
        /// <param name="source">変換対象文字</param>
        /// <returns>変換対象文字列が Y, Yes, T, True, 1 の場合、Trueを返します。
        /// 変換対象文字列が N, No, F, False, 0の場合、Falseを返します。
        /// それ以外はdefaultResultを返します。</returns>
        public bool StringToBool(string source, bool defaultResult)
        {
            // Also accepts 1 and 0. An unrecognised value such as maybe returns defaultResult
            // instead of false.
            source = source.ToLower();
            if (source == "y" | source == "yes" | source == "t" | source == "true" | source == "1")
            {
                return true;
            }
            else if (source == "n" | source == "no" | source == "f" | source == "false" | source == "0")
            {
                return false;
            }
            else
            {
                return defaultResult;
            }
        }

        /// <summary>
        /// Bool値を文字列(y/n)で返します
        /// </summary>
        public string BoolToString(bool source)
        {
            // Produces y or n, which both StringToBool overloads read back.
            if (source)
            {
                return "y";
            }
            else
            {
                return "n";
            }
        }
        /// <summary>
        /// ファイルパスからbitmapimageを取得します。
        /// </summary>
        public BitmapImage GetBitmapImageFromFilePath(string path)
        {
            BitmapImage bitmapImage = new BitmapImage();

            // Any exception from the Uri or from loading is ignored and the same object is still
            // returned. A bad path therefore gives a non-null image without a usable source.
            try
            {
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                bitmapImage.EndInit();
            }
            catch (Exception)
            {
            }

            return bitmapImage;
        }
        public bool CheckValidIpAdress(string ip)
        {
            // IP有効性判定 
            if (!IPAddress.TryParse(ip, out IPAddress ipadr))
            {
                return false;
            }
            // "."が3つあるか確認(IP.TryParseだけだと"111"でも通ってしまう)
            if (ip.Count(c => c == '.') != 3)
            {
                return false;
            }
            // 外向けアドレス
            if (ipadr.ToString() == "127.0.0.1" | ipadr.ToString() == "0.0.0.0")
            {
                return false;
            }
            return true;
        }

        public string GetIconsFolderPath()
        {
            // A fixed absolute folder ending in a backslash, so a file name can be appended
            // directly. GetCustomIconsFolderPath follows the same form.
            return "c:\\SyleLix\\S600-OP\\icons\\";
        }

        public string GetCustomIconsFolderPath()
        {
            return "c:\\SyleLix\\S600-OP\\icons_custom\\";
        }

        public void ShowMessageBoxOk(string message = "", string title = "")
        {
            // The OK label is set and registered just before the dialog and unregistered after it.
            // MessageBox.Show blocks until the user closes it, so Unregister runs afterwards.
            MessageBoxManager.OK = Resources.MessageBox_Ok;
            MessageBoxManager.Register();
            System.Windows.MessageBox.Show(message, title);
            MessageBoxManager.Unregister();
        }

        public void SetJapaneseUICulture()
        {
            // Only the calling thread's UI culture changes; other threads keep theirs.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
        }

        public int GetWindowVersion()
        {
            var os = Environment.OSVersion;
            // Only Windows NT version 6.1 returns 7. Every other version, and any other platform,
            // returns 10.
            if (os.Platform == PlatformID.Win32NT)
            {
                if (os.Version.Major == 6 && os.Version.Minor == 1)
                {
                    return 7;
                }
            }
            return 10;
        }

        public bool CheckValidPort(string port)
        {
            try
            {
                // Null passes the empty check, but int.Parse then throws and the catch returns
                // false. The accepted range is 1 to 65535: 0 and 65536 fail, and abc fails by
                // exception.
                if (port == "")
                {
                    return false;
                }
                int port2 = int.Parse(port);
                if (port2 <= 0 || port2 >= 65536)
                {
                    return false;
                }
            }
            catch(Exception)
            {
                return false;
            }
            return true;
        }

        // 起動時にconfigファイルが存在しない場合、
        // またはIPの設定の値が不正な場合に初期値を設定する(コンソールアプリケーション用)
        public void SettingIpConfig()
        {
            var appTypeControl = new ApplicationTypeControl();
            // Each setting is checked on its own, and only invalid or missing values are
            // rewritten, so valid values are kept.
            var ini = new IniFile(DefaultInformation._iniPath + appTypeControl.GetDetailSettingIniFileName());

            string autoIp = ini.IniReadValue("Setting", "AutoIp","");
            // AutoIp holds an address prefix, so it is tested with 1 appended. A prefix of three
            // octets ending in a dot passes. A prefix such as 10.0.0 becomes 10.0.01, which has
            // only two dots, so it is replaced.
            string testIp = autoIp + "1";
            if (autoIp == "" | CheckValidIpAdress(testIp) == false )
            { 
                ini.IniWriteValue("Setting", "AutoIp", "192.168.201.");
            }

            string multicastGroup = ini.IniReadValue("Setting", "MulticastGroup", "");
            if (multicastGroup == "" | CheckValidIpAdress(multicastGroup) == false)
            {
                ini.IniWriteValue("Setting", "MulticastGroup", "225.100.0.0");
            }

            // Both ports use CheckValidPort, so an empty, non-numeric or out-of-range value is
            // replaced by its default.
            string multicastQueryPort = ini.IniReadValue("Setting", "MulticastQueryPort", "");
            bool res = CheckValidPort(multicastQueryPort);
            if (res == false)
            {
                multicastQueryPort = "10100";
                ini.IniWriteValue("Setting", "MulticastQueryPort", multicastQueryPort);
            }

            string multicastQueryReplyPort = ini.IniReadValue("Setting", "MulticastQueryReplyPort", "");
            res = CheckValidPort(multicastQueryReplyPort);
            if (res == false)
            {
                multicastQueryReplyPort = "10101";
                ini.IniWriteValue("Setting", "MulticastQueryReplyPort", multicastQueryReplyPort);
            }

         }

    }
}
