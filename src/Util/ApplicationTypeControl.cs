/*
 * Decides the application mode from the first command-line argument, falling back to an
 * ApplicationMode value in the local machine registry, and maps the mode to ini file names. Every
 * call to a file-name method runs GetApplicationType again, which reads the arguments and possibly
 * the registry once more. The ini names feed settings that are loaded elsewhere, such as
 * UdpPacket's multicast setup.
 */
using Microsoft.Win32;
using System;

namespace Valtero.Util
{
    public class ApplicationTypeControl
    {
        public enum ApplicationType
        {
            STAND_ALONE,
            ACTIVE_LEARNING,
            RELATION
        };

        public ApplicationType GetApplicationType()
        {
            string[] CommandArgs = System.Environment.GetCommandLineArgs();

            // Index 0 is the program path, so the first real argument is at index 1; any argument
            // other than /a, /r or /t falls through to the registry.
            if (CommandArgs.Length > 1)
            {
                if (CommandArgs[1] == "/a")
                {
                    return ApplicationType.ACTIVE_LEARNING;
                }
                else if (CommandArgs[1] == "/r")
                {
                    return ApplicationType.RELATION;
                }
                else if (CommandArgs[1] == "/t")
                {
                    return ApplicationType.STAND_ALONE;
                }
            }

            RegistryKey registryRootKey;
            RegistryKey registrySubKey;

            /// もしも起動引数が設定されていなかったらレジストリから確認する
            if (System.Environment.Is64BitOperatingSystem)
            {
                // On a 64-bit OS the 64-bit view is opened and the WOW6432Node path is read
                // explicitly, which reaches the 32-bit registry area.
                registryRootKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                registrySubKey = registryRootKey.OpenSubKey(@"Software\WOW6432Node\SyleLix\COMMON\S600-OP\", false);
            }
            else
            {
                registryRootKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                registrySubKey = registryRootKey.OpenSubKey(@"Software\SyleLix\COMMON\S600-OP\", false);
            }

            /// レジストリが無かったら初期値を返す(単独実行モード)
            if (registrySubKey == null)
            {
                registryRootKey.Dispose();
                return ApplicationType.STAND_ALONE;
            }
            
            // A missing value gives null, and any text other than StandAlone, ActiveLearning or
            // Relation also ends as STAND_ALONE.
            string registryString = (string)registrySubKey.GetValue("ApplicationMode");
            registrySubKey.Dispose();
            registryRootKey.Dispose();

            if (registryString == null)
            {
                return ApplicationType.STAND_ALONE;
            }else if (registryString == "StandAlone")
            {
                return ApplicationType.STAND_ALONE;
            }
            else if (registryString == "ActiveLearning")
            {
                return ApplicationType.ACTIVE_LEARNING;
            }else if (registryString == "Relation")
            {
                return ApplicationType.RELATION;
            }
            return ApplicationType.STAND_ALONE;
        }


        public string GetDetailSettingIniFileName()
        {
            // GetApplicationType may run twice here; for RELATION the first check fails and the
            // second returns DetailSettingRelation.ini, while STAND_ALONE and unknown modes get
            // DetailSetting.ini.
            if(GetApplicationType() == ApplicationType.ACTIVE_LEARNING)
            {
                return "DetailSettingActiveLearning.ini";
            }else if(GetApplicationType() == ApplicationType.RELATION)
            {
                return "DetailSettingRelation.ini";
            }else
            {
                return "DetailSetting.ini";
            }
        }

        public string GetDevicesIniFileName()
        {
            // The same mode mapping as above, applied to the device list file names.
            if (GetApplicationType() == ApplicationType.ACTIVE_LEARNING)
            {
                return "DevicesActiveLearning.ini";
            }
            else if (GetApplicationType() == ApplicationType.RELATION)
            {
                return "DevicesRelation.ini";
            }
            else
            {
                return "Devices.ini";
            }
        }
    }
}
