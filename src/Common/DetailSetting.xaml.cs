/*
 * Backs the detail-settings page. On load it fills the version label, a combo of local IPv4
 * addresses, the school name and the force-mute check box, and shows or hides groups by
 * application type. Button and check-box handlers write choices back to the detail-setting ini,
 * whose file name comes from ApplicationTypeControl. They also rebind the shared UDP socket to the
 * chosen address, send mute or network packets, or open other setting dialogs modally. The ini
 * field is assigned only while the network combo is built, so the apply handler depends on the
 * page having loaded first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valtero.Util;
using System.Net.Sockets;
using Valtero.DeviceControl;
using System.Net.NetworkInformation;
using Valtero.Util.Ini;

namespace Valtero.Common
{
    /// <summary>
    /// DetailSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class DetailSetting : Page
    {
        /// <summary>
        /// Detail-setting ini opened by SetNetworkIpComboBox and written through by
        /// ButtonNetworkIpApply_Click; it stays null until WindowLoaded has run, while the other
        /// methods open their own local IniFile instead.
        /// </summary>
        IniFile ini;


        public DetailSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ウィンドウ読み込み動作
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {

            SetVersion();

            // This is the call that assigns the ini field, so it has to run before any click
            // handler that writes through that field.
            SetNetworkIpComboBox();

            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
            // A fresh ApplicationTypeControl is created in each method and GetApplicationType is
            // asked again each time, both here and in the checks below.
            SetUiByApplicationType(applicationTypeControl.GetApplicationType());

            // 学校名
            SetSchoolName();

            // 強制ミュート状態を表示
            SetForceMute();

            // 連携時は学校名を隠す
            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.RELATION)
            {
                // Hidden still reserves the group's space in the layout; the device-control
                // group's margin is also set to zero here.
                GroupBoxSchoolName.Visibility = Visibility.Hidden;
                GroupBoxDeviceControl.Margin = new Thickness(0, 0, 0, 0);
            }

            // 強制ミュート設定ボタンを表示
            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                // Only stand-alone makes the force-mute group visible; the other types leave it at
                // whatever visibility the page markup gives it.
                GroupBox_CenterMonitorForceMute.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 強制ミュート状態を表示
        /// </summary>
        private void SetForceMute()
        {
            VbUtil vbUtil = new VbUtil();
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
            IniFile DetailSettingIni =
                new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());

            // The second argument of true is the same one StandAloneMuteControl passes when it
            // reads this key, so both places turn the stored text into the flag the same way.
            bool centerMonitorForceMute =
                vbUtil.StringToBool(DetailSettingIni.IniReadValue("Setting", "CenterMonitorForceMute").ToLower(), true);

            // In WPF, assigning IsChecked raises the box's Checked event when the value turns
            // true, so any handler wired to it also runs during load.
            CheckBoxMute.IsChecked = centerMonitorForceMute;
        }

        /// <summary>
        /// 学校名設定を表示
        /// </summary>
        private void SetSchoolName()
        {
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            IniFile ini = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());

            string schoolName = ini.IniReadValue("Setting", "SchoolName");
            // A missing value becomes an empty string so the text box is given text rather than
            // null.
            if (schoolName == null)
            {
                schoolName = "";
            }

            TextBoxSchoolName.Text = schoolName;
        }

        /// <summary>
        /// [学校名変更ボタン]押下時処理
        /// 入力された学校名をiniに書き込み、変更しましたダイアログを表示する
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ButtonSchoolNameChange_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            IniFile ini = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());

            // The text is stored exactly as typed, with no trimming, and an empty box writes an
            // empty value.
            ini.IniWriteValue("Setting", "SchoolName", TextBoxSchoolName.Text);

            VbUtil vbUtil = new VbUtil();
            // The confirmation comes from the resources and is shown with an empty caption.
            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.DetailSetting_ButtonMessageChanged, "");
        }

        /// <summary>
        /// アプリケーションタイプによってUIを変更する
        /// </summary>
        /// <param name="type">アプリケーションタイプ</param>
        private void SetUiByApplicationType(ApplicationTypeControl.ApplicationType type)
        {
            // アクティブラーニングのみ詳細設定を保存するボタンを表示
            if (type == ApplicationTypeControl.ApplicationType.ACTIVE_LEARNING)
            {
                // The save-default group is only ever made visible here and never hidden, so other
                // types keep the markup's visibility.
                GroupSaveDefaultSetting.Visibility = Visibility.Visible;
            }
        }

        private void SetVersion()
        {
            // The label shows the resource prefix, a space, then the ApplicationVersion resource.
            Version.Content = Valtero.Properties.Resources.DetailSetting_Version + " " + Valtero.Properties.Resources.ApplicationVersion;
        }

        /// <summary>
        /// ネットワークIPコンボボックスをセットアップします
        /// </summary>
        private void SetNetworkIpComboBox()
        {
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            // Assigns the field rather than a local, which is what later lets the apply button
            // write the chosen address.
            ini = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());

            string selectedIpAddress = ini.IniReadValue("Setting", "SelectedIpAddress");

            if (selectedIpAddress == null)
            {
                selectedIpAddress = "";
            }

            // Clearing first keeps a repeated load from listing each address twice.
            NetworkIpComboBox.Items.Clear();

            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in adapters)
            {
                IPInterfaceProperties properties = adapter.GetIPProperties(); //IPプロパティを取得

                // An adapter is skipped unless it is up, its name lacks "Loopback", it supports
                // multicast and it reports at least one multicast address.
                if (adapter.OperationalStatus != OperationalStatus.Up ||
                (adapter.Name.Contains("Loopback") == true) || !adapter.SupportsMulticast
                 || adapter.GetIPProperties().MulticastAddresses.Any() == false)
                {
                    continue;
                }

                // IPv4 インターフェイスに関する情報を取得
                IPv4InterfaceProperties v4properties = adapter.GetIPProperties().GetIPv4Properties();

                // Adapters with no IPv4 properties contribute nothing.
                if (v4properties == null)
                {
                    continue;
                }

                UnicastIPAddressInformationCollection IpAddresses = adapter.GetIPProperties().UnicastAddresses;

                foreach (UnicastIPAddressInformation ip in IpAddresses)
                {
                    // Only IPv4 addresses are listed; for example, an adapter with one IPv4 and
                    // two IPv6 unicast addresses adds one item.
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        // iniで保存されているIPアドレスとおなじであれば選択アイテムにセット
                        string ipAddressString = ip.Address.ToString();
                        NetworkIpComboBox.Items.Add(ipAddressString);
                        // Every passing address is added, and the one equal to the saved text also
                        // becomes the selection.
                        if (selectedIpAddress == ipAddressString)
                        {
                            NetworkIpComboBox.SelectedItem = ipAddressString;
                        }
                    }
                }
            }

            // きまっていない場合0番目のIPアドレスをセット
            if (NetworkIpComboBox.SelectedItem == null && NetworkIpComboBox.Items.Count > 0)
            {
                // Example: the saved value is empty, or an address no longer present; no item
                // matched, so the first item is selected and written back to the ini. With an
                // empty combo nothing is written.
                selectedIpAddress = NetworkIpComboBox.Items[0].ToString();
                ini.IniWriteValue("Setting", "SelectedIpAddress", selectedIpAddress);
                NetworkIpComboBox.SelectedItem = selectedIpAddress;
            }
        }

        /// <summary>
        /// IPアドレス選択コンボボックスで選択された値を使用してアプリケーションを初期化します
        /// IPアドレスをiniに保存する
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ButtonNetworkIpApply_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 400);

            ComboBox comboBox = NetworkIpComboBox;

            // With nothing selected the handler does nothing at all: no packet, no ini write and
            // no message.
            if (comboBox.Items.Count <= 0 || comboBox.SelectedItem == null )
            {

            }
            else
            {
                VbUtil vbUtil = new VbUtil();

                string serectedIpAddress = comboBox.SelectedItem.ToString();

                CommonData commonData = new CommonData();

                // The UdpPacket comes from CommonData, so the rebind below affects the socket that
                // the rest of the program sends through.
                UdpPacket udp = commonData.GetUdp();
                // The socket is finalized before being rebound to the selected address and the
                // receive loop is started on the new socket; the ini is written only after that.
                udp.FinalizeSocket();
                udp.InitUdpSocket(serectedIpAddress);
                udp.PacketReceive();
                // Written through the field set during load, the same file the combo read its
                // saved value from.
                ini.IniWriteValue("Setting", "SelectedIpAddress", serectedIpAddress);

                vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.DetailSetting_ButtonMessageApplied, "");
            }
        }

        /// <summary>
        /// 解像度設定ボタンを押下したときの処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ButtonResolutionSetting_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            ResolutionSetting resolutionSetting = new ResolutionSetting();
            // ShowDialog blocks this handler until the resolution dialog closes.
            resolutionSetting.ShowDialog();
        }

        /// <summary>
        /// EDID設定ボタン押下時の処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ButtonEdidSetting_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            EdidSetting edidSetting = new EdidSetting();
            // Opens the EDID dialog modally.
            edidSetting.ShowDialog();
        }

        /// <summary>
        /// 導入ボタン押下時の処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void FirmwareUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            FirmwareUpdate firmwareUpdate = new FirmwareUpdate();
            // Opens the firmware-update dialog modally.
            firmwareUpdate.ShowDialog();
        }

        /// <summary>
        /// 機器を再起動を押下
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ButtonDeviceReboot_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);
            RebootDevice rebootDevice = new RebootDevice();
            // Opens the reboot dialog modally.
            rebootDevice.ShowDialog();
        }

        /// <summary>
        /// 省電力設定を押下
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ButtonPowerSave_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);
            PowerSave powerSave = new PowerSave();
            // Opens the power-save dialog modally.
            powerSave.ShowDialog();
        }

        /// <summary>
        /// ディフォルトの詳細を設定を保存するボタンを押下
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ButtonSaveDefaultSetting_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            // 現在の生徒機器情報を保存
            DeviceIni alDeviceIni = new DeviceIni(DefaultInformation._iniPath + "ActiveLearningDevices.ini");
            CommonData commonData = new CommonData();
            AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();
            // The in-memory device list held by CommonData is saved to a fixed
            // ActiveLearningDevices.ini, not to the ini named by the application type.
            alDeviceIni.SaveAllDeviceDataList(allDeviceDataList);

            VbUtil vbUtil = new VbUtil();
            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.SaveDefaultSetting_Success,
                Valtero.Properties.Resources.SaveDefaultSetting_Title);
        }

        /// <summary>
        /// Stores the force-mute choice and re-sends mute packets so devices reflect it at once.
        /// </summary>
        private void SetMuteState(bool isForceMute)
        {
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
            DeviceCommand deviceCommand = new DeviceCommand();
            CommonData commonData = new CommonData();
            UdpPacket udp = commonData.GetUdp();
            VbUtil vbUtil = new VbUtil();

            IniFile DetailSettingIni =
                new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());

            // Must be written before sending, because in stand-alone mode StandAloneMuteControl
            // reads this key back from the ini to decide each device's value.
            DetailSettingIni.IniWriteValue("Setting", "CenterMonitorForceMute", vbUtil.BoolToString(isForceMute));

            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.RELATION)
            {
                // For the RELATION type an unmute is sent to ALL whatever isForceMute is.
                deviceCommand.SendMuteMessage(false, udp);
            }
            else
            {
                // The stored IsMute state is sent again, so only the force-mute rule changes what
                // devices receive, not the general mute state.
                string ismute = DetailSettingIni.IniReadValue("Setting", "IsMute").ToLower();

                bool mute = vbUtil.StringToBool(ismute);

                deviceCommand.SendMuteMessage(mute, udp);
            }
        }

        private void CheckBoxMute_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the box turns force mute on.
            SetMuteState(true);
        }

        private void CheckBoxMute_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking turns it off.
            SetMuteState(false);
        }

        private void ButtonAllDhcp_Click(object sender, RoutedEventArgs e)
        {
            // Each click handler first calls SetButtonDisableDelayNotDuplicate with the clicked
            // button.
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            PacketMaker pm = new PacketMaker();
            CommonData commonData = new CommonData();

            // Sends one REQUEST_SET_NETWORK_INFO packet addressed to ALL with a dhcp payload of
            // fixed fields; nothing is stored and no message is shown.
            commonData.GetUdp().SendPacket(pm.Make("ALL", "REQUEST_SET_NETWORK_INFO", "dhcp/null/192.168.0.132/192.168.0.1/255.255.255.0"));
        }
    }
}
