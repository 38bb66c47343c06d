/*
 * Stores four device lists in one INI file, one section per list, and loads them back. Each
 * section holds a DeviceCount key and, for each device index from 0, one key per field named as
 * the field plus underscore plus index, such as IpAddress_1. Saving and loading must use the same
 * key names. Loading reads only indices below DeviceCount, so keys left over from an earlier,
 * longer list are ignored. Values pass through IniFile, which turns %20 into a space when read.
 */
using Valtero.Util.Ini;
using System;
using System.Linq;
using Valtero.Common;
using Valtero.DeviceControl;
using System.CodeDom.Compiler;
using Valtero.Util.DrawArrowLine;
using System.Windows;

namespace Valtero.Util.Ini
{
    internal class DeviceIni
    {
        private string _path = "";

        public DeviceIni(string path)
        {
            _path = path;
        }

        public void SaveAllDeviceDataList(AllDeviceDataList allDeviceDataList)
        {
            SaveDeviceDataList(allDeviceDataList._input, _path, "Input");
            SaveDeviceDataList(allDeviceDataList._output, _path, "Output");
            SaveDeviceDataList(allDeviceDataList._studentOutput, _path, "StudentOutput");
            SaveDeviceDataList(allDeviceDataList._otherClassroomsOutput, _path, "OtherClassroomsOutput");
        }

        /// <summary>
        /// Writes to the path argument rather than the stored one; SaveAllDeviceDataList passes the
        /// stored path. A list of two devices in section Input yields DeviceCount=2, the keys No_0
        /// to OperationType_0, and No_1 to OperationType_1.
        /// </summary>
        public void SaveDeviceDataList(DeviceDataList deviceDataList, string path, string section)
        {
            IniFile iniFile = new IniFile(path);

            iniFile.IniWriteValue(section, "DeviceCount",deviceDataList.Count().ToString());

            // The index follows enumeration order, and LoadDeviceDataList adds devices back in
            // that same order.
            int i = 0; 
            foreach (var device in deviceDataList)
            {
                SaveDeviceData(section, iniFile, i, device);
                i++;
            }
            
        }

        private void SaveDeviceData(string section, IniFile ini, int index,DeviceData device)
        {
            ini.IniWriteValue(section, "No_" + index, device._no);
            ini.IniWriteValue(section, "SerialNumber_" + index, device._serialNumber);
            ini.IniWriteValue(section, "MacAddress_" + index, device._macAddress);
            ini.IniWriteValue(section, "DeviceType_" + index, device._deviceType);
            ini.IniWriteValue(section, "DeviceName_" + index, device._deviceName);
            ini.IniWriteValue(section, "IpAddress_" + index, device._ipAddress);
            ini.IniWriteValue(section, "Subnet_" + index, device._subnet);
            ini.IniWriteValue(section, "Gateway_" + index, device._gateway);
            ini.IniWriteValue(section, "MulticastIp_" + index, device._multicastIp);
            ini.IniWriteValue(section, "IpMode_" + index, device._ipMode);
            ini.IniWriteValue(section, "Bitrate_" + index, device._bitrate);
            ini.IniWriteValue(section, "FirmwareVersion_" + index, device._firmwareVersion);
            // bool.ToString writes True or False, which is the form bool.Parse in LoadDeviceData
            // accepts.
            ini.IniWriteValue(section, "OsdEnable_" + index, device._osdEnable.ToString());
            ini.IniWriteValue(section, "SourceIp_" + index, device._sourceIp);
            ini.IniWriteValue(section, "Status_" + index, device._state);
            // A null icon, or one whose text is empty, is saved as "". Otherwise the Uri's
            // original text is saved, so a path, a packaged resource or a relative Uri loads back
            // as it was given.
            if (device._icon != null)
            {
                if (device._icon.ToString() == "")
                {
                    ini.IniWriteValue(section, "Icon_" + index, "");
                }
                else
                {
                    ini.IniWriteValue(section, "Icon_" + index, device._icon.OriginalString);
                }
            }
            else
            {
                ini.IniWriteValue(section, "Icon_" + index, "");
            }
            ini.IniWriteValue(section, "GroupName_" + index, device._groupName);
            // The enum is stored as its integer value, so the file depends on member numbers, not
            // names. LoadDeviceData casts the number back.
            ini.IniWriteValue(section, "OperationType_" + index, ((int)device._operationType).ToString());
        }

        public AllDeviceDataList LoadAllDeviceDataList()
        {
            AllDeviceDataList allDeviceData = new AllDeviceDataList();
            allDeviceData._input = LoadDeviceDataList(_path, "Input");
            allDeviceData._output = LoadDeviceDataList(_path, "Output");
            allDeviceData._studentOutput = LoadDeviceDataList(_path, "StudentOutput");
            allDeviceData._otherClassroomsOutput = LoadDeviceDataList(_path, "OtherClassroomsOutput");
            return allDeviceData;
        }

        public DeviceDataList LoadDeviceDataList(string path, string section)
        {
            IniFile iniFile = new IniFile(path);
            DeviceDataList deviceDataList = new DeviceDataList();

            // IniReadValue returns an empty string for a missing key, so a section that was never
            // written gives an empty list.
            string deviceCount = iniFile.IniReadValue(section, "DeviceCount");
            int deviceNum = 0;

            if (deviceCount is  null)
            {
                return deviceDataList;
            }
            else if(deviceCount == "")
            {
                return deviceDataList;
            }
            else
            {
                // A count that is not an integer makes int.Parse throw. A negative count skips the
                // loop and gives an empty list.
                deviceNum = int.Parse(deviceCount);
                for (int i = 0; i < deviceNum; i++) 
                {
                    var device = LoadDeviceData(section, iniFile, i);
                    deviceDataList.Add(device);
                }
            }

            return deviceDataList;

        }

        /// <summary>
        /// Rebuilds one device from the keys SaveDeviceData wrote for the same index. Any missing
        /// text key reads back as an empty string.
        /// </summary>
        private DeviceData LoadDeviceData(string  section, IniFile ini, int index) 
        {
            DeviceData device = new DeviceData();

            device._no = ini.IniReadValue(section, "No_" + index);
            device._serialNumber = ini.IniReadValue(section, "SerialNumber_" + index);
            device._macAddress = ini.IniReadValue (section, "MacAddress_" + index);
            device._deviceType = ini.IniReadValue(section, "DeviceType_" + index);
            device._deviceName = ini.IniReadValue(section, "DeviceName_" + index);
            device._ipAddress = ini.IniReadValue(section, "IpAddress_" + index);
            device._subnet = ini.IniReadValue(section, "Subnet_" + index);
            device._gateway = ini.IniReadValue(section, "Gateway_" + index);
            device._multicastIp = ini.IniReadValue(section, "MulticastIp_" + index);
            device._ipMode = ini.IniReadValue(section, "IpMode_" + index);
            device._bitrate = ini.IniReadValue(section, "Bitrate_" + index);
            device._firmwareVersion = ini.IniReadValue(section, "FirmwareVersion_" +index);
            // bool.Parse throws on an empty or other value, so each saved device needs OsdEnable_
            // set to True or False, with case ignored.
            device._osdEnable = bool.Parse(ini.IniReadValue(section, "OsdEnable_" + index));
            device._sourceIp = ini.IniReadValue(section, "SourceIp_" + index);
            device._state = ini.IniReadValue(section, "Status_" + index);
            string iconPath = ini.IniReadValue(section, "Icon_" + index);
            // An empty icon string leaves _icon as the new DeviceData set it. Otherwise the saved
            // text becomes a Uri that may be relative or absolute, matching the OriginalString
            // written on save.
            if(iconPath is object)
            {
                if (iconPath != "")
                {
                    device._icon = new Uri(iconPath, UriKind.RelativeOrAbsolute);
                }
            }
            device._groupName = ini.IniReadValue(section, "GroupName_" + index);
            string operationType = ini.IniReadValue(section, "OperationType_" + index);
            // A missing OperationType_ key reads as empty and makes int.Parse throw. Any integer,
            // even one the enum does not define, is cast without a check.
            int operationTypeInt = int.Parse(operationType);
            device._operationType =(OperationType)operationTypeInt;
            return device;
            
        }
    }
}
