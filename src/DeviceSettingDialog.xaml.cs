/*
 * Edits one device's network settings: DHCP or static addressing, IP address, subnet mask and
 * gateway. The constructors bind the device list and select the given device. Picking a device
 * copies its stored values into the radio buttons and text boxes, and the radio buttons enable or
 * disable the address fields. Saving validates the input, refuses unchanged settings and, in
 * static mode, an IP held by another device. It then sends a REQUEST_SET_NETWORK_INFO packet
 * through the UDP sender and closes with true.
 */
using Valtero.DeviceControl;
using Valtero.Util;
using System;
using System.Linq;
using System.Net;
using System.Windows.Controls;

namespace Valtero
{
    /// <summary>
    /// DeviceSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DeviceSettingDialog
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="deviceData">deviceData</param>
        /// <param name="deviceDataList">deviceDataList</param>
        /// <param name="mainWindow">mainWindow</param>
        public DeviceSettingDialog(DeviceData deviceData, DeviceDataList deviceDataList, SettingWindow mainWindow)
        {
            InitializeComponent();
            // 選択リストにデバイス名を追加する
            selectDevice.ItemsSource = deviceDataList;
            // Only sets the selection; the fields are filled by SetSelectDevice, which
            // SelectDeviceChanged calls for a non-null selection.
            SelectDevice(deviceData);
            // The two list constructors differ only in the owner's window type.
            Owner = mainWindow;
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="deviceData">deviceData</param>
        /// <param name="deviceDataList">deviceDataList</param>
        /// <param name="mainWindow">mainWindow</param>
        public DeviceSettingDialog(DeviceData deviceData, DeviceDataList deviceDataList, RelationModeWindow mainWindow)
        {
            InitializeComponent();
            // 選択リストにデバイス名を追加する
            selectDevice.ItemsSource = deviceDataList;
            SelectDevice(deviceData);
            Owner = mainWindow;
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        public DeviceSettingDialog()
        {
            // With no list bound here, nothing is selected, and Save closes the dialog with false.
            InitializeComponent();
        }

        #region Section : publicメソッド

        #region _publicSubダイアログデバイス名を設定する

        /// <summary>
        ///     選択リストでデバイスを選択する
        /// </summary>
        /// <param name="deviceData">デバイスデータ</param>
        private void SelectDevice(DeviceData deviceData)
        {
            selectDevice.SelectedItem = deviceData;
        }

        #endregion

        #endregion

        #region Section : privateメソッド

        #region _privateSubデバイス名の中に選択した中の名前の設定

        /// <summary>
        ///     デバイス名の中に選択した中の名前の設定
        /// </summary>
        /// <param name="deviceData">デバイスデータ</param>
        private void SetSelectDevice(DeviceData deviceData)
        {
            // The mode is compared case-insensitively, so DHCP and Dhcp also check DHCP; any other
            // text checks the static button.
            if (deviceData._ipMode.ToLower() == "dhcp")
            {
                dhcp.IsChecked = true;
            }
            else
            {
                staticIp.IsChecked = true;
            }

            ipAddress.Text = deviceData._ipAddress;
            subnet.Text = deviceData._subnet;
            gateway.Text = deviceData._gateway;

            // Setting IsChecked from code does not raise the buttons' Click handlers, so the
            // fields' enabled state is refreshed here explicitly.
            SetIpInputState();
        }
        #endregion

        #region _privateEvent_デバイス名を選択するリストボックスの選択が変化したとき

        /// <summary>
        ///     デバイス名を選択するリストボックスの選択が変化したとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void SelectDeviceChanged(
            object sender,
            EventArgs e)
        {
            var selected = selectDevice.SelectedItem as DeviceData;

            if (selected == null)
            {
                return;
            }

            SetSelectDevice(selected);
        }
        #endregion

        #region _privateEvent_保存ボタンをクリックされたとき
        /// <summary>
        ///     保存ボタンをクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void ButtonSave_Click(
            object sender,
            EventArgs e)
        {
            var selectedDevice = selectDevice.SelectedItem as DeviceData;

            if (selectedDevice == null)
            {
                // With no device selected, the dialog closes with false and nothing is sent.
                DialogResult = false;
                return;
            }

            // 変更前入力したデータを一時的に保存する
            var ipMode = "static";
            var vbUtil = new VbUtil();
            // IsChecked is a nullable bool, so only an explicit true counts as DHCP and null is
            // treated as static.
            if (dhcp.IsChecked == true)
            {
                ipMode = "dhcp";
                // In DHCP mode the disabled IP box is not validated, but subnet and gateway still
                // must pass.
                if (!vbUtil.CheckValidIpAdress(subnet.Text) || !vbUtil.CheckValidIpAdress(gateway.Text))
                {
                    vbUtil.ShowMessageBoxOk(Properties.Resources.Setting_EnterValidIp, "");
                    return;
                }
            }
            else
            {
                //入力したIPが間違った場合
                if (!vbUtil.CheckValidIpAdress(ipAddress.Text) || !vbUtil.CheckValidIpAdress(subnet.Text) ||
                    !vbUtil.CheckValidIpAdress(gateway.Text))
                {
                    vbUtil.ShowMessageBoxOk(Properties.Resources.Setting_EnterValidIp, "");
                    return;
                }
            }

            // Supplies both the device list for the duplicate check and the UDP sender used below.
            var commonData = new CommonData();

            // 変更後IPとネットマスクとゲートウェイが等しい場合は変更する必要がない
            if (selectedDevice._ipAddress != ipAddress.Text ||
                selectedDevice._subnet != subnet.Text ||
                selectedDevice._gateway != gateway.Text ||
                selectedDevice._ipMode != ipMode)
            {
            }
            else
            {
                //デバイスのデータが変更されていない時
                vbUtil.ShowMessageBoxOk(Properties.Resources.Setting_NotChangeDeviceData, "");
                // The empty branch above is the path taken when any value differs. When all four
                // match the stored values, the message is shown and the dialog stays open.
                // Comparison is exact text: a stored mode of DHCP differs from the dhcp set here
                // and counts as a change.
                return;
            }

            IPAddress parseIp;

            // Runs only in static mode with parsable text. The parsed address's string form is
            // compared with every stored _ipAddress, and the device itself is excluded by serial
            // number, so keeping its own address is allowed.
            if (IPAddress.TryParse(ipAddress.Text, out parseIp) && ipMode == "static")
            {
                var duplicateIp =
                commonData.GetAllDeviceDataListObject().GetAllDeviceDataList().Where(w => w._ipAddress == parseIp.ToString() && w._serialNumber != selectedDevice._serialNumber).Any();

                if (duplicateIp)
                {
                    vbUtil.ShowMessageBoxOk(Properties.Resources.Setting_DuplicateIp, "");
                    return;
                }
            }

            var udpMaker = new PacketMaker();
            var send = commonData.GetUdp();
            // The packet goes to the device's current address, not the new one, with a body like
            // dhcp/null/<ip>/<subnet>/<gateway>; in DHCP mode the disabled IP box's text is still
            // sent.
            send.SendPacket(udpMaker.Make(selectedDevice._ipAddress, "REQUEST_SET_NETWORK_INFO",
                ipMode + "/null/" + ipAddress.Text + "/" + subnet.Text + "/" + gateway.Text));

            //ダイアログの結果をtrueに
            DialogResult = true;
        }

        #endregion

        #region _privateEvent_キャンセルボタンをクリックされたとき

        /// <summary>
        ///     キャンセルボタンをクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void ButtonClose_Click(
            object sender,
            EventArgs e)
        {
            //ダイアログの結果をfalseに
            DialogResult = false;
        }
        #endregion

        #region _privateEvent_DHCPラジオボタンがクリックされたとき
        /// <summary>
        ///     DHCPラジオボタンがクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void RadioButtonDhcp_Click(
            object sender,
            EventArgs e)
        {
            // Both radio handlers only change which fields can be edited; Save reads the mode from
            // the buttons.
            SetIpInputState();
        }

        #endregion

        #region _privateEvent_固定IPアドレスボタンがクリックされたとき
        /// <summary>
        ///     固定IPアドレスボタンがクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void RadioButtonStaticIp_Click(
            object sender,
            EventArgs e)
        {
            SetIpInputState();
        }

        #endregion

        #region _privateSubIPアドレスなどの入力の可否 Dhcp/固定IP

        /// <summary>
        ///     IPアドレスなどの入力の可否 Dhcp/固定IP
        /// </summary>
        private void SetIpInputState()
        {
            // Disabled fields keep their text, and Save still reads and sends it.
            if (dhcp.IsChecked == true)
            {
                ipAddress.IsEnabled = false;
                gateway.IsEnabled = false;
                subnet.IsEnabled = false;
            }
            else
            {
                ipAddress.IsEnabled = true;
                gateway.IsEnabled = true;
                subnet.IsEnabled = true;
            }
        }
        #endregion

        #endregion
    }
}
