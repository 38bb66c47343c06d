/*
 * Window that reboots a chosen device or group of devices. On load it lists three group entries
 * followed by every device whose state is on. The reboot button maps the chosen entry to a
 * destination and sends REQUEST_REBOOT, either through the stand-alone path or as a direct UDP
 * packet, then shows a confirmation.
 */
using System.Windows;
using System.Windows.Controls;


namespace Valtero.Common
{
    using Valtero.DeviceControl;
    using Valtero.Util;

    /// <summary>再起動を行う端末を設定する</summary>
    public partial class RebootDevice : Window
    {
        /// <summary>再起動を行うウィンドウ画面を新規作成</summary>
        public RebootDevice()
        {
            InitializeComponent();
        }


        /// <summary>ウィンドウが読み込まれた結果。</summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CommonData commonData = new CommonData();

            #region 対象端末コンボボックス
            ComboBoxDeviceList.Items.Clear();

            // Three group entries come first, each with a resource string as its Tag. All devices
            // is at index 0 and is selected by default.
            ComboBoxItem cboTarget = new ComboBoxItem();
            cboTarget.Tag = Valtero.Properties.Resources.AllDevice;
            cboTarget.Content = Valtero.Properties.Resources.AllDevice;
            ComboBoxDeviceList.Items.Add(cboTarget);

            cboTarget = new ComboBoxItem();
            cboTarget.Tag = Valtero.Properties.Resources.AllEncoder;
            cboTarget.Content = Valtero.Properties.Resources.AllEncoder;
            ComboBoxDeviceList.Items.Add(cboTarget);

            cboTarget = new ComboBoxItem();
            cboTarget.Tag = Valtero.Properties.Resources.AllDecoder;
            cboTarget.Content = Valtero.Properties.Resources.AllDecoder;
            ComboBoxDeviceList.Items.Add(cboTarget);
            
            ComboBoxDeviceList.SelectedIndex = 0;

            AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();
            // Only devices whose state is on are listed. Individual devices that are off cannot be
            // chosen here, although they may still be covered by a group entry.
            DeviceDataList deviceDataList = allDeviceDataList.GetAllDeviceDataListWhereStateOn();

            foreach (DeviceData data in deviceDataList)
            {
                cboTarget = new ComboBoxItem();
                cboTarget.Tag = data;
                cboTarget.Content = data.GetFullName();
                ComboBoxDeviceList.Items.Add(cboTarget);
            }
            #endregion
        }


        /// <summary>再起動ボタンクリック処理</summary>
        private void ButtonReboot_Click(object sender, System.EventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender: sender, delay: 300);

            CommonData commonData = new CommonData();
            UdpPacket udp = commonData.GetUdp();
            PacketMaker maker = new PacketMaker();
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            ComboBoxItem cboMenu = ComboBoxDeviceList.SelectedItem as ComboBoxItem;
            // The entry text is compared with each group resource string in turn to pick a
            // destination keyword: All devices becomes "ALL", All encoders becomes "HOST", and All
            // decoders becomes "CLIENT".
            string idAddress = cboMenu.Content as string;
            
            // 変換する
            string targetIdAddress = "";
            if(idAddress == Valtero.Properties.Resources.AllDevice)
            {
                targetIdAddress = "ALL";
            }
            else if(idAddress == Valtero.Properties.Resources.AllEncoder)
            {
                targetIdAddress = "HOST";
            }
            else if (idAddress == Valtero.Properties.Resources.AllDecoder)
            {
                targetIdAddress = "CLIENT";
            }
            else
            {
                // Any other entry sends to the device's IP address. If its Tag is not a
                // DeviceData, the destination stays the empty string.
                DeviceData deviceData = cboMenu.Tag as DeviceData;
                if (deviceData != null)
                {
                    targetIdAddress = deviceData._ipAddress;
                }
            }

            #region 設定値の送信
            // スタンドアロン
            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                // Stand-alone mode sends through DeviceCommand together with the device combo box.
                // Otherwise a single UDP packet goes straight to the destination.
                DeviceCommand deviceCommand = new DeviceCommand();
                deviceCommand.SendStandAloneDetailSetting(udp, targetIdAddress, "REQUEST_REBOOT", ComboBoxDeviceList, "");
            }
            // そのほか
            else
            {
                udp.SendPacket(maker.Make(destination: targetIdAddress, command: "REQUEST_REBOOT", data: ""));
            }
            #endregion


            VbUtil vbUtil = new VbUtil();
            // The confirmation is shown as soon as the packet is sent, without waiting for any
            // answer from the device.
            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.DetailSetting_ButtonMessageRestarted);
        }
    }
}
