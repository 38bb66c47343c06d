/*
 * Finds relay devices on the network over UDP, keeps them in a list sorted by serial number, and
 * pairs each receiver with the first transmitter. On load it reads saved device lists and the
 * selected local address from ini files, opens the UDP socket, broadcasts a network-info request
 * and starts a background ping loop. Each reply comes back through CallbackNext and Operation,
 * which pass it to a handler by command name. Handlers change the bound list and the window only
 * inside Dispatcher.Invoke. _allDeviceDataList is shared by the reply handlers and the ping
 * thread, which each reach the bound list through the dispatcher.
 */
using Valtero.Common;
using Valtero.DeviceControl;
using Valtero.RelationMode;
using Valtero.Util;
using Valtero.Util.Ini;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;

namespace Valtero
{
    /// <summary>
    /// Interaction logic for RelationModeWindow.xaml
    /// </summary>
    public partial class RelationModeWindow : Window
    {
        private delegate void MyDelegate();

        /// <summary>
        /// １台分のIPを含むデバイスデータのリスト
        /// </summary>
        public AllDeviceDataList _allDeviceDataList;
        /// <summary>
        /// When not null, SetEdidData writes each EDID reply into this box; when null, EDID replies
        /// are dropped.
        /// </summary>
        public TextBox _textBoxEdidData;
        public UdpPacket _udp { get; set; }

        /// <summary>
        /// SyncDeviceDataList checks this per IP address and skips the pairing command for a Client
        /// while IsDeviceDelay reports true.
        /// </summary>
        private DeviceCommandDelay _deviceCommandDelay;

        public RelationModeWindow()
        {
            InitializeComponent();
            this._deviceCommandDelay = new DeviceCommandDelay();
        }

        /// <summary>
        /// Order matters: the callback is registered and PacketReceive started before the broadcast
        /// is sent, so the first replies have a handler.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            VbUtil vbUtil = new VbUtil();
            vbUtil.CreateFolder(DefaultInformation._iniPath);

            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
            DeviceIni deviceIni = new DeviceIni(DefaultInformation._iniPath + applicationTypeControl.GetDevicesIniFileName());
            this._allDeviceDataList = deviceIni.LoadAllDeviceDataList();

            IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
            string ipAddress = iniFile.IniReadValue("Setting", "SelectedIpAddress");

            this._udp = new UdpPacket();
            // A missing setting becomes an empty string so InitUdpSocket always gets a string.
            if (ipAddress == null)
            {
                ipAddress = "";
            }
            this._udp.InitUdpSocket(ipAddress);
            this._udp.SetCallBackNext(new CallbackNext(this.CallbackNext));
            this._udp.PacketReceive();

            //プログラム起動時に問い合わせパケットを送る
            this._udp.SendPacket("[PC][ALL]REQUEST_GET_NETWORK_INFO=");

            DeviceCommand deviceCommand = new DeviceCommand();
            deviceCommand.SendMuteMessage(true, this._udp);

            // The thread loops forever; it ends only when WindowClosing calls Environment.Exit.
            Thread ipCheckThread = new Thread(new ThreadStart(RunPingCheck));
            ipCheckThread.Start();
        }

        /// <summary>
        /// 状態を5秒間隔で問い合わせる
        /// </summary>
        private void RunPingCheck()
        {
            VbUtil vbUtil = new VbUtil();
            vbUtil.SetJapaneseUICulture();

            while (true)
            {
                Thread.Sleep(5000);

                //INPUT OUTPUT 検索デバイスの順で入力順絞る。
                for (int i = 0; i < 3; i++)
                {
                    // This first value is replaced by the i == 0 branch; each pass checks one of
                    // three lists in turn: input, output, then the bound search list.
                    DeviceDataList deviceList = this._allDeviceDataList._searchInput;
                    if (i == 0)
                    {
                        deviceList = this._allDeviceDataList._searchInput;
                    }
                    else if (i == 1)
                    {
                        deviceList = this._allDeviceDataList._searchOutput;
                    }
                    else if (i == 2)
                    {
                        // ItemsSource belongs to the UI thread, so it is read through the
                        // dispatcher from this worker thread.
                        deviceList = Dispatcher.Invoke(() => this.SearchDeviceList.ItemsSource as DeviceDataList);
                    }

                    // The UI thread adds to and clears these lists, so a copy taken there is
                    // walked.
                    foreach (DeviceData deviceData in Dispatcher.Invoke(() => deviceList.ToList()))
                    {
                        // A PingException leaves the device's state and flag as they were, and the
                        // loop moves on to the next device.
                        try
                        {
                            using Ping pingSender = new Ping();

                            // Send the ping to the IP address of the device.
                            PingReply reply = pingSender.Send(deviceData._ipAddress);

                            // Any reply status other than Success, such as a timeout, marks the
                            // device disconnected and sets its state to the Off text.
                            if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                            {
                                deviceData._isDisconnected = false;
                                deviceData._state = Properties.Resources.Setting_On;
                            }
                            else
                            {
                                deviceData._isDisconnected = true;
                                deviceData._state = Properties.Resources.Setting_Off;
                            }
                        }
                        catch (PingException)
                        {
                            //VBのOn Errorに該当
                        }
                    }

                    // The list is redrawn on the UI thread so the state column shows the new
                    // state.
                    MyDelegate myMethod = new MyDelegate(() =>
                    {
                        this.SearchDeviceList.Items.Refresh();
                    });
                    // Invoke blocks until the refresh has run, so the window is redrawn once after
                    // each of the three lists.
                    Dispatcher.Invoke(DispatcherPriority.Normal, myMethod);
                }
            }
        }

        /// <summary>
        /// Environment.Exit ends the whole process, including the UDP receive loop and the ping
        /// thread.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //UdpServerを終了させることは可能・Closingを定義して対処するように・バックグラウンドでスレッドが走っているので

            Environment.Exit(0);
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="convertReceiveData"></param>
        private void CallbackNext(ConvertReceiveData convertReceiveData)
        {
            Operation(convertReceiveData);
        }

        /// <summary>
        /// 詳細な解析
        /// </summary>
        /// <param name="convertReceiveData"></param>
        private void Operation(ConvertReceiveData convertReceiveData)
        {
            ResultMessage resultMessage = new ResultMessage();
            // Commands not listed fall through and are ignored; RESPONSE_IPDC_PAIRING_NETWORK_INFO
            // is matched on purpose and does nothing.
            switch (convertReceiveData._command)
            {
                case "RESPONSE_GET_NETWORK_INFO":
                    this.SyncDeviceDataList(convertReceiveData);
                    break;
                case "RESPONSE_IPDC_PAIRING_NETWORK_INFO":
                    break;
                case "RESPONSE_GET_EDID_INFO":
                case "RESPONSE_GET_EDID":
                    this.SetEdidData(convertReceiveData);
                    break;
                case "RESPONSE_SET_EDID_INFO":
                case "RESPONSE_SET_DEFAULT_HDMI_INFO":
                case "RESPONSE_SET_CUSTOM_EDID":
                case "RESPONSE_SET_DEFAULT_EDID_HDMI_2K":
                case "RESPONSE_SET_DEFAULT_EDID_HDMI_4K":
                    resultMessage.SetEdidResult(convertReceiveData);
                    break;
                case "RESPONSE_GET_DELAY_BEFORE_DISPLAY_GOES_TO_POWER_SAVING":
                    this.SyncPowerSaveSecond(convertReceiveData);
                    break;
            }
        }

        private void SyncPowerSaveSecond(ConvertReceiveData convertReceiveData)
        {
            // Search results come before saved outputs, so if both hold the same IP,
            // FirstOrDefault updates the search entry.
            DeviceDataList allDeviceDataList = new DeviceDataList();
            foreach (DeviceData searchOutputDevice in this._allDeviceDataList._searchOutput)
            {
                allDeviceDataList.Add(searchOutputDevice);
            }
            foreach (DeviceData outputDevice in this._allDeviceDataList._output)
            {
                allDeviceDataList.Add(outputDevice);
            }

            DeviceData targetDevice = allDeviceDataList.Where(w => w._ipAddress == convertReceiveData._sender).FirstOrDefault();

            // A reply from an address in neither list is ignored; the payload is stored as
            // received, with no conversion.
            if (targetDevice != null)
            {
                targetDevice._powerSaveSecond = convertReceiveData._data;
            }
        }

        private void InsertOrUpdateDeviceData(DeviceDataList list, DeviceData deviceData)
        {
            // Matched by serial number; when an entry matches, the whole object is replaced at its
            // index, not merged.
            DeviceData replaceDeviceData = list.Where(w => w._serialNumber == deviceData._serialNumber).FirstOrDefault();

            if (replaceDeviceData == null)
            {
                list.Add(deviceData);
            }
            else
            {
                list[list.IndexOf(replaceDeviceData)] = deviceData;
            }
        }

        /// <summary>
        /// IPコマンドから返ってきたデータを解析してデバイスリストを更新
        /// </summary>
        /// <param name="convertReceiveData"></param>
        private void SyncDeviceDataList(ConvertReceiveData convertReceiveData)
        {
            DeviceData deviceData = new DeviceData(convertReceiveData._data);
            // Only the reference is taken here; every change to the list happens later, inside the
            // second Invoke.
            DeviceDataList deviceDataList = Dispatcher.Invoke(() => this.SearchDeviceList.ItemsSource as DeviceDataList);
            MyDelegate myMethod = new MyDelegate(() =>
            {
                DeviceData targetDevice = deviceDataList.Where(w => w._serialNumber == deviceData._serialNumber).FirstOrDefault();
                int index = deviceDataList.IndexOf(targetDevice);

                //言語変更対応
                deviceData.SetDeviceTypeLanguage();

                if (targetDevice == null)
                {
                    //挿入処理

                    int insertIndex = -1;
                    // Keeps the list sorted by serial number: the new device goes before the first
                    // entry whose serial is equal or greater. For existing serials "A10" and "A30"
                    // and a new "A20", j=0 gives a negative compare, and j=1 gives "A30" ≥ "A20",
                    // so insertIndex is 1.
                    for (int j = 0; j < deviceDataList.Count; j++)
                    {
                        if (String.Compare(deviceDataList[j]._serialNumber, deviceData._serialNumber) >= 0)
                        {
                            insertIndex = j;
                            break;
                        }
                    }
                    // No larger serial was found, so the device is added at the end; an empty list
                    // gives index 0.
                    if (insertIndex < 0)
                    {
                        insertIndex = deviceDataList.Count;
                    }

                    deviceDataList.Insert(insertIndex, deviceData);
                    // The same list object is set again and the view refreshed, so the new row is
                    // drawn.
                    this.SearchDeviceList.ItemsSource = deviceDataList;
                    SearchDeviceList.Items.Refresh();
                }
                else
                {
                    //更新処理
                    deviceDataList[index].UpdateDeviceData(deviceData);
                }

                // Pairing uses the list as just updated, so a transmitter inserted by this same
                // reply can already be chosen.
                if (deviceData._deviceType == "Client" && !this._deviceCommandDelay.IsDeviceDelay(deviceData._ipAddress))
                {
                    this.SendDeviceSetting(deviceDataList, deviceData);
                }

                //送信機、受信機リストにデバイスリストを参照
                //これは設定が当てられたかどうかに関係なく行う
                if (deviceData._deviceType == "Host")
                {
                    this.InsertOrUpdateDeviceData(this._allDeviceDataList._searchInput, deviceData);
                }
                else
                {
                    this.InsertOrUpdateDeviceData(this._allDeviceDataList._searchOutput, deviceData);
                }
            });
            Dispatcher.Invoke(DispatcherPriority.Normal, myMethod);
        }

        private void SetEdidData(ConvertReceiveData convertReceiveData)
        {
            MyDelegate myMethod = new MyDelegate(() =>
            {
                if (this._textBoxEdidData != null)
                {
                    // The literal reply "FAIL" is shown as the localized failure text; any other
                    // payload is shown as is.
                    if (convertReceiveData._data == "FAIL")
                    {
                        this._textBoxEdidData.Text = Properties.Resources.Edid_Fail;
                    }
                    else
                    {
                        this._textBoxEdidData.Text = convertReceiveData._data;
                    }
                }
            });
            Dispatcher.Invoke(DispatcherPriority.Normal, myMethod);
        }

        private void SendDeviceSetting(DeviceDataList deviceDataList, DeviceData targetDevice)
        {
            PacketMaker packetMaker = new PacketMaker();

            //ソートされたリストから最初のHostデバイスを取り出す（これはFirstOrDefault
            DeviceData hostDevice = deviceDataList.Where(w => w._deviceType == "Host").OrderBy(o => o._serialNumber).FirstOrDefault();

            if (hostDevice == null)
            {
                //送信機が見つからない
                return;
            }
            else if (targetDevice._deviceType == "Client")
            {
                // A receiver that already points at this transmitter gets no packet, so repeated
                // network-info replies do not resend the pairing command. The payload is six zero
                // fields followed by the transmitter IP.
                if (targetDevice._sourceIp != hostDevice._ipAddress)
                {
                    //送信機、受信機ペアリング処理
                    //これはVW_BASIC_ENABLEで送信機のIPを指定しているだけ
                    this._udp.SendPacket(packetMaker.Make(targetDevice._ipAddress, "VW_BASIC_ENABLE", "0/0/0/0/0/0/" + hostDevice._ipAddress));
                }
            }
        }

        private void ClearAndSearch()
        {
            // The list is emptied first; SyncDeviceDataList fills it again as
            // RESPONSE_GET_NETWORK_INFO replies arrive from the broadcast.
            DeviceDataList deviceDataList = this.SearchDeviceList.ItemsSource as DeviceDataList;
            deviceDataList.Clear();

            PacketMaker packetMaker = new PacketMaker();
            this._udp.SendPacket(packetMaker.Make("ALL", "REQUEST_GET_NETWORK_INFO", ""));
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled for 300 ms, which slows repeated clicks.
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);
            this.ClearAndSearch();
        }

        private void ButtonAutoIp_Click(object sender, RoutedEventArgs e)
        {
            //5秒間無効化する
            ButtonDelayController.SetButtonDisableDelay(sender, 5000);

            DeviceDataList deviceDataList = this.SearchDeviceList.ItemsSource as DeviceDataList;
            // Hosts and Clients are copied into separate lists and given addresses from the input
            // range and the output range respectively.
            List<DeviceData> inputDeviceList = deviceDataList.Where(w => w._deviceType == "Host").ToList();
            DeviceDataList tempInputDeviceList = new DeviceDataList();
            foreach (DeviceData inputDevice in inputDeviceList)
            {
                tempInputDeviceList.Add(inputDevice);
            }
            DeviceCommand deviceCommand = new DeviceCommand();
            deviceCommand.SetDeviceIpAutoOrder(tempInputDeviceList, DefaultInformation._minInputIpNumber, DefaultInformation._maxInputIpNumber);

            List<DeviceData> outputDeviceList = deviceDataList.Where(w => w._deviceType == "Client").ToList();
            DeviceDataList tempOutputDeviceList = new DeviceDataList();
            foreach (DeviceData outputDevice in outputDeviceList)
            {
                tempOutputDeviceList.Add(outputDevice);
            }
            deviceCommand.SetDeviceIpAutoOrder(tempOutputDeviceList, DefaultInformation._minOutputIpNumber, DefaultInformation._maxOutputIpNumber);

            // A new search follows so that the list shows the addresses the devices have after
            // renumbering.
            this.ClearAndSearch();
        }

        private void SearchListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            ListViewItem targetItem = sender as ListViewItem;
            // Each row's Content is the DeviceData bound to it, and that row is passed to the
            // dialog along with the whole list.
            DeviceData deviceData = targetItem.Content as DeviceData;
            DeviceDataList deviceDataList = this.SearchDeviceList.ItemsSource as DeviceDataList;
            var deviceSettingDialog = new DeviceSettingDialog(deviceData, deviceDataList, this);
            deviceSettingDialog.ShowDialog();
            // Only a dialog closed with a true result triggers a fresh search; cancelling leaves
            // the list unchanged.
            if (deviceSettingDialog.DialogResult == true)
            {
                this.ClearAndSearch();
            }
        }
    }
}
