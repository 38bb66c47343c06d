/*
 * Builds device packets with PacketMaker and sends them through a UdpPacket. It renumbers device
 * addresses, mutes or unmutes audio, and sends a setting command to one address or to the devices
 * listed in a combo box. Device lists come from the shared CommonData object and switches from the
 * detail-setting ini. Muting branches on application type: stand-alone sends one packet per device
 * with a value chosen by the force-mute flag, and the other types send a single packet to ALL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Valtero.DeviceControl;
using Valtero.Util;
using Valtero.Util.Ini;

namespace Valtero.Common
{
    /// <summary>
    /// デバイスコマンドクラス
    /// 共通して使用するものだけを宣言するように
    /// </summary>
    class DeviceCommand
    {
        /// <summary>
        /// デバイスにIP割り当てを指示します
        /// デバイスIPと通信する際に使用するIPを自動割り当て指示します
        /// 上位3バイトはiniのAutoIp設定（既定値192.168.201.）を使用し、ラストバイトは最小値から順に
        /// 使用されていない番号を割り当てます。ゲートウェイはラストバイトを1とします
        /// </summary>
        /// <param name="searchDeviceDataList">検索のみの機器データ</param>
        /// <param name="minNumber">ラストバイトの最小値</param>
        /// <param name="maxNumber">ラストバイトの最大値</param>
        public void SetDeviceIpAutoOrder(DeviceDataList searchDeviceDataList, int minNumber, int maxNumber)
        {
            CommonData commonData = new CommonData();
            AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();

            DeviceDataList deviceDataList = allDeviceDataList.GetAllDeviceDataList();

            List<string> setChangedNewIpAddressList = new List<string>();
            // Collects each address already used by a known device, once each, so new numbers
            // avoid them.
            foreach (DeviceData data in deviceDataList)
            {
                bool isContain = setChangedNewIpAddressList.Where(w => w == data._ipAddress).Any();
                // すでに登録されているIPは追加しない
                if (isContain)
                {
                    continue;
                }
                else
                    setChangedNewIpAddressList.Add(data._ipAddress);
            }

            // Sorting by serial number makes the numbering follow serial order instead of
            // discovery order.
            List<DeviceData> toBeSettedDevices =
                searchDeviceDataList.OrderBy(o => o._serialNumber).ToList();

            Dictionary<string, string> setData = new Dictionary<string, string>();

            string[] ip = commonData.GetUdp()._userIp.Split('.');

            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            IniFile ini = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());

            string autoIp = ini.IniReadValue("Setting", "AutoIp", "192.168.201.");

            // The gateway is the prefix with a last byte of 1.
            string gateway = autoIp + "1";

            // order is shared by all devices and never reset, so each device resumes where the
            // previous one stopped; once it passes maxNumber, the remaining devices get no entry
            // and no packet.
            int order = minNumber;

            foreach (DeviceData data in toBeSettedDevices)
            {
                // Example: prefix "192.168.201.", min 10, and .10 is used by another device; for
                // device A at .12, 10 is taken, so the loop moves to 11, finds it free, maps A to
                // .11 and leaves order at 12.
                while (order <= maxNumber)
                {
                    string currentIp = autoIp + order.ToString();

                    // 機器に割り当たいっているIPアドレスが割り当て予定のIPであれば抜ける
                    if (currentIp == data._ipAddress)
                    {
                        // The device already holds this address, so it keeps it, the number is
                        // consumed and no packet is queued for it.
                        order = order + 1;
                        break;
                    }

                    // すでに申請リストにIPがなければ設定リストに登録
                    bool isContain = setChangedNewIpAddressList.Where(w => w == currentIp).Any();

                    if (isContain == false)
                    {
                        // Keyed by the current address; two devices sharing one address leave only
                        // the later mapping.
                        setData[data._ipAddress] = currentIp;
                        // 未来containがfalseになるので逆の判断
                        setChangedNewIpAddressList.Add(currentIp);

                        //変更対象ipリストから通信中ipは削除
                        if (setChangedNewIpAddressList.Where(w => w == data._ipAddress).Any())
                        {
                            // Releases the device's old address: in the example, A's .12 becomes
                            // free, so the next device reaching 12 can take it.
                            setChangedNewIpAddressList.Remove(data._ipAddress);
                        }

                        order = order + 1;
                        break;
                    }
                    order = order + 1;// 設定にIPがあった場合、次の番地を作成する
                }
            }

            PacketMaker pm = new PacketMaker();

            // One packet per mapping, sent to the device's current address, carrying a static
            // payload with the new address, mask and gateway.
            foreach (KeyValuePair<string, string> kvp in setData)
            {
                string oldIp = kvp.Key;
                string newIp = kvp.Value;
                commonData.GetUdp().SendPacket(pm.Make(
                    oldIp,
                    "REQUEST_SET_NETWORK_INFO",
                    "static/null/" + newIp + "/255.255.255.0/" + gateway));
            }
        }

        /// <summary>
        /// 音声のミュートを送ります
        /// </summary>
        /// <param name="isMute">true:ミュートオン</param>
        /// <param name="udp">UDP操作用クラス</param>
        public void SendMuteMessage(bool isMute, UdpPacket udp)
        {
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            // ミュート用コマンド
            string muteCommand = "REQUEST_SET_ENABLE_AUDIO";
            PacketMaker pm = new PacketMaker();

            // Stand-alone sends to each device separately and returns without the ALL packet
            // below.
            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                StandAloneMuteControl(isMute, udp, muteCommand);
                return;
            }

            // 連携使用の場合はALLコマンドで送る
            if (isMute)
            {
                // The command enables audio, so the value is inverted: muting sends "n" and
                // unmuting sends "y".
                udp.SendPacket(pm.Make("ALL", muteCommand, "n"));
            }
            else
            {
                udp.SendPacket(pm.Make("ALL", muteCommand, "y"));
            }
        }

        /// <summary>
        /// スタンドアロンのミュート操作
        /// </summary>
        /// <param name="isMute">false:ミュート解除</param>
        /// <param name="udp">udpインスタンス</param>
        /// <param name="muteCommand">ミュートコマンドのモード</param>
        private void StandAloneMuteControl(bool isMute, UdpPacket udp, string muteCommand)
        {
            CommonData commonData = new CommonData();
            VbUtil vbUtil = new VbUtil();
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
            PacketMaker pm = new PacketMaker();

            IniFile DetailSettingIni =
                new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());

            // 強制ミュート状態をbool変換
            bool centerMonitorForceMute =
                vbUtil.StringToBool(DetailSettingIni.IniReadValue("Setting", "CenterMonitorForceMute").ToLower(), true);

            // 操作台数が多いと処理が重くなるため生徒台数+みんな見る台数を動的に追加
            DeviceDataList deviceDataList = new DeviceDataList();
            // Output devices, student devices and other-classroom outputs are read from the same
            // CommonData list object.
            DeviceDataList outputDataList = commonData.GetAllDeviceDataListObject()._output;
            DeviceDataList studentDataList = commonData.GetAllDeviceDataListObject()._studentOutput;
            DeviceDataList otherClassroomsOutDataList = commonData.GetAllDeviceDataListObject()._otherClassroomsOutput;

            // IsIntegrate is read without the second argument that the force-mute read passes.
            bool isIntegrate = vbUtil.StringToBool(DetailSettingIni.IniReadValue("Setting", "IsIntegrate"));

            foreach (DeviceData tmpOutputData in outputDataList)
            {
                deviceDataList.Add(tmpOutputData);
            }

            foreach (DeviceData tmpStudentDevice in studentDataList)
            {
                deviceDataList.Add(tmpStudentDevice);
            }

            // みんな見る機器は連携時のみ
            if (isIntegrate)
            {
                // Other-classroom devices are addressed only when IsIntegrate is true.
                foreach (DeviceData tmpOtherClassroomsDevice in otherClassroomsOutDataList)
                {
                    deviceDataList.Add(tmpOtherClassroomsDevice);
                }
            }

            // Stays empty unless force mute is on, so in that case every unmute sends "y".
            DeviceDataList forMuteDevices = new DeviceDataList();

            // 強制ミュートが有効になっていた場合生徒台数とクラス共有機器リスト作成
            if (centerMonitorForceMute)
            {
                foreach (DeviceData tmpStudentDevice in studentDataList)
                {
                    forMuteDevices.Add(tmpStudentDevice);
                }

                foreach (DeviceData tmpOtherOutputDevice in otherClassroomsOutDataList)
                {
                    forMuteDevices.Add(tmpOtherOutputDevice);
                }
            }


            // ミュート送信は単体運用ならば操作するクラスの生徒達＋画面分割表示を送信ほかは全部ミュート

            foreach(DeviceData device in deviceDataList)
            {
                // Muting sends "n" to every device gathered above, whatever the force-mute flag
                // says.
                if (isMute)
                {
                    udp.SendPacket(pm.Make(device._ipAddress, muteCommand, "n"));
                }
                else
                {
                    // 強制ミュートが有効
                    if (centerMonitorForceMute)
                    {
                        // 生徒とクラス共有と一致すればミュートオン
                        if (forMuteDevices.Where(w => w._serialNumber == device._serialNumber).Any())
                        {
                            // Devices are matched by serial number, so a student or
                            // other-classroom device stays muted on unmute; for example, a student
                            // device gets "n" while an output device gets "y".
                            udp.SendPacket(pm.Make(device._ipAddress, muteCommand, "n"));
                        }
                            // 生徒とクラス共有に一致しないならばミュート解除
                        else
                        {
                            udp.SendPacket(pm.Make(device._ipAddress, muteCommand, "y"));
                        }
                    }
                    // 強制ミュートが無効
                    else
                    {
                        // Without force mute every gathered device is unmuted.
                        udp.SendPacket(pm.Make(device._ipAddress, muteCommand, "y"));

                    }
                }
            }
        }

        /// <summary>
        /// スタンドアロンで詳細設定コマンド送信処理
        /// 命令実行の重複を避けるためALLは使用しない
        /// 各スレッドに分解して送るためコンボボックスを参照に取る
        /// </summary>
        /// <param name="udp">udpインスタンス</param>
        /// <param name="destination">送信先</param>
        /// <param name="command">コマンド</param>
        /// <param name="comboBox">コンボボックス</param>
        /// <param name="commandData">コマンドに付随するデータ（コンボボックスを影響しないと送信できないため）</param>
        public void SendStandAloneDetailSetting(UdpPacket udp, string destination, string command, ComboBox comboBox, string commandData = "")
        {
            PacketMaker pm = new PacketMaker();

            // ALL, HOST and CLIENT are expanded into one packet per device listed in the combo
            // box; any other destination is sent as given.
            if (destination == "ALL" || destination == "HOST" || destination == "CLIENT")
            {
                ItemCollection itemCollection = comboBox.Items;

                foreach (var comboBoxItemObject in itemCollection)
                {
                    ComboBoxItem item = comboBoxItemObject as ComboBoxItem;
                    // Items whose Tag is not a DeviceData are skipped below.
                    DeviceData data = item.Tag as DeviceData;

                    if (data == null)
                    {
                        continue;
                    }

                    if (destination == "ALL")
                    {
                        udp.SendPacket(pm.Make(data._ipAddress, command, commandData));
                    }
                    else if (destination == data._deviceType.ToUpper())
                    {
                        // HOST or CLIENT matches the device type upper-cased, so a type stored as
                        // "host" still matches HOST.
                        udp.SendPacket(pm.Make(data._ipAddress, command, commandData));
                    }
                }
            }
            else
            {
                // The destination is passed straight to PacketMaker as the address, and
                // commandData is empty unless the caller gave one.
                udp.SendPacket(pm.Make(destination, command, commandData));
            }
        }
    }
}
