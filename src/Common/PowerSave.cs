/*
 * Window for setting how long a decoder display waits before it goes into power saving. On load it
 * fills the target combo box with an all-decoders entry followed by each output device, and fills
 * the time combo box with second values. It then asks every decoder for its current delay. Apply
 * sends the chosen delay followed by a reboot, using either the stand-alone path or a direct UDP
 * packet. Choosing a single device reselects the delay last applied to that device in this window.
 */
using System;
using System.Windows.Controls;

namespace Valtero.Common
{
    using Valtero.Util;
    using Valtero.DeviceControl;

    /// <summary>
    /// PowerSave.xaml の相互作用ロジック
    /// </summary>
    public partial class PowerSave : System.Windows.Window
    {

        /// <summary>パワーセーブまでの時間を設定する画面を新規作成する。</summary>
        public PowerSave()
        {
            InitializeComponent();
        }


        /// <summary>画面がロードされたら呼び出される。</summary>
        private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The device list is read fresh from CommonData on every load, so the combo box
            // reflects the current output device list.
            CommonData commonData = new CommonData();
            AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();
            DeviceDataList deviceDataList = allDeviceDataList.GetOutputDeviceDataList();

            ComboBoxDecoderList.Items.Clear();
            // The all-decoders entry has a string Tag, while device entries carry a DeviceData
            // Tag. Both Apply and SelectionChanged rely on this difference to tell the two kinds
            // apart.
            ComboBoxItem cboDevice = new ComboBoxItem();
            cboDevice.Tag = Valtero.Properties.Resources.AllDecoder;
            cboDevice.Content = Valtero.Properties.Resources.AllDecoder;
            int num = ComboBoxDecoderList.Items.Add(cboDevice);
            // Selecting the all-decoders entry here can raise SelectionChanged. That handler
            // returns early, because this Tag is not a DeviceData.
            ComboBoxDecoderList.SelectedIndex = num;

            foreach (DeviceData data in deviceDataList)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = data;
                item.Content = data.GetFullName();
                ComboBoxDecoderList.Items.Add(item);
            }

            // パワーセーブの設定
            ComboBoxTimeList.Items.Clear();

            // 3秒
            ComboBoxItem cboPowerSaveTime = new ComboBoxItem();
            // Content is the text shown in the list, and Tag is the value in seconds that is sent
            // to the device. For example, the 15 entry carries "900", which is 15 × 60.
            cboPowerSaveTime.Content = "0";
            cboPowerSaveTime.Tag = "3";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // 5分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "5";
            cboPowerSaveTime.Tag = "300";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // 10分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "10";
            cboPowerSaveTime.Tag = "600";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // 15分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "15";
            cboPowerSaveTime.Tag = "900";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // 30分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "30";
            cboPowerSaveTime.Tag = "1800";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // 45分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "45";
            cboPowerSaveTime.Tag = "2700";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // 60分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "60";
            cboPowerSaveTime.Tag = "3600";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // 90分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "90";
            cboPowerSaveTime.Tag = "5400";
            num = ComboBoxTimeList.Items.Add(cboPowerSaveTime);
            // The 90 entry, with Tag "5400", is the default selection when the window opens.
            ComboBoxTimeList.SelectedIndex = num;

            // 120分
            cboPowerSaveTime = new ComboBoxItem();
            cboPowerSaveTime.Content = "120";
            cboPowerSaveTime.Tag = "7200";
            ComboBoxTimeList.Items.Add(cboPowerSaveTime);

            // UDP送信
            UdpPacket udp = commonData.GetUdp();
            PacketMaker maker = new PacketMaker();
            // Sends a request for the current delay to all decoders ("CLIENT"). This method sends
            // the request but does not read any reply.
            udp.SendPacket(maker.Make(destination: "CLIENT", command: "REQUEST_GET_DELAY_BEFORE_DISPLAY_GOES_TO_POWER_SAVING", data: ""));
        }


        /// <summary>更新ボタンクリック処理</summary>
        private void ButtonApply_Click(object sender, EventArgs e)
        {
            // The button is disabled for a delay of 600 so that repeated clicks do not send
            // duplicate packets.
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender: sender, delay :600);
            CommonData commonData = new CommonData();
            UdpPacket udp = commonData.GetUdp();
            PacketMaker maker = new PacketMaker();

            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            // 適用するグループ
            ComboBoxItem cboMenu = ComboBoxDecoderList.SelectedItem as ComboBoxItem;
            // The displayed text is compared with the AllDecoder resource to detect the
            // all-decoders entry. It is then replaced by "CLIENT" or by the device's IP address.
            string idAddress = cboMenu.Content as string;
            DeviceCommand deviceCommand = new DeviceCommand();

            // 時間
            ComboBoxItem cboMenu2 = ComboBoxTimeList.SelectedItem as ComboBoxItem;
            // Holds the seconds value as a string. For example, selecting 30 sends "1800".
            string time = cboMenu2.Tag.ToString();

            // 端末指定
            if(idAddress == Valtero.Properties.Resources.AllDecoder)
            {
                idAddress = "CLIENT";
            }
            else
            {
                DeviceData deviceData = cboMenu.Tag as DeviceData;
                if (deviceData != null)
                {
                    idAddress = deviceData._ipAddress;
                    // The chosen value is stored on the shared DeviceData. When this device is
                    // selected again, SelectionChanged uses it to restore the time selection.
                    deviceData._powerSaveSecond = time;
                }
            }

            string command = "REQUEST_SET_DELAY_BEFORE_DISPLAY_GOES_TO_POWER_SAVING";

            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                // In stand-alone mode, sending goes through DeviceCommand, which is also given the
                // target combo box.
                deviceCommand.SendStandAloneDetailSetting(udp, idAddress, command, ComboBoxDecoderList, time);

                // The set-delay packet is sent first and the reboot request 300 ms later. The two
                // requests are therefore never sent back to back, and the reboot always follows
                // the setting.
                System.Threading.Thread.Sleep(millisecondsTimeout: 300);

                deviceCommand.SendStandAloneDetailSetting(udp, idAddress, "REQUEST_REBOOT", ComboBoxDecoderList, "");
            }
            else
            {
                udp.SendPacket(maker.Make(destination: idAddress, command: command, data: time));

                System.Threading.Thread.Sleep(millisecondsTimeout: 300);

                udp.SendPacket(maker.Make(destination: idAddress, command: "REQUEST_REBOOT", data: ""));
            }
            
            VbUtil vbUtil = new VbUtil();
            // The confirmation is shown right after sending and does not wait for any reply from
            // the device.
            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.DetailSetting_ButtonMessageChanged);
        }



        /// <summary>端末コンボボックスが変更された</summary>
        private void ComboBoxDecoderList_SelectionChanged(object sender, EventArgs e)
        {
            ComboBoxItem cboDevice = ComboBoxDecoderList.SelectedItem as ComboBoxItem;
            // The all-decoders entry has a string Tag, so the cast gives null and the time
            // selection is left as it is.
            DeviceData deviceData = cboDevice.Tag as DeviceData;
            if (deviceData == null)
            {
                // 全デコーダー
                return;
            }

            foreach(ComboBoxItem item in ComboBoxTimeList.Items)
            {
                // Each time item's seconds Tag is compared with the stored value. If nothing
                // matches, for example when no value has been applied yet, the selection stays
                // unchanged.
                if(deviceData._powerSaveSecond == item.Tag.ToString())
                {
                    ComboBoxTimeList.SelectedItem = item;
                }
            }
        }
    }
}
