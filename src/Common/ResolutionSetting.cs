/*
 * Window for choosing the resolution of the HDMI input. On load it lists an all-decoders entry
 * followed by each output device. Apply builds a VW_ADVANCE_SET command from the chosen resolution
 * item and sends it to all decoders or to one device's IP address, then shows a confirmation.
 * Closing the window sets DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valtero.Common
{
    using Valtero.DeviceControl;
    using Valtero.Util;

    /// <summary>HDMI入力解像度指定画面の表示</summary>
    public partial class ResolutionSetting : Window
    {
        /// <summary>配信用解像度を設定する</summary>
        public ResolutionSetting()
        {
            InitializeComponent();
        }


        /// <summary>画面がロードされたら呼び出される</summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            SetDecoderComboBox();
        }
        

        /// <summary>ウィンドウを閉じる時の処理</summary>
        private void WindowClosing(object sender, System.EventArgs e)
        {
            // Closing always reports true, so a caller that opened the window with ShowDialog gets
            // true however the window is closed.
            DialogResult = true;
        }


        /// <summary>デコーダー情報をコンボボックスに取得する</summary>
        private void SetDecoderComboBox()
        {
            CommonData commonData = new CommonData();
            AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();
            DeviceDataList deviceDataList = allDeviceDataList.GetOutputDeviceDataList();

            ComboBoxDecoder.Items.Clear();

            // The all-decoders entry has a string Tag and is selected by default. Device entries
            // carry their DeviceData as the Tag.
            ComboBoxItem all = new ComboBoxItem();
            all.Content = Valtero.Properties.Resources.AllDecoder;
            all.Tag = Valtero.Properties.Resources.AllDecoder;

            int num = ComboBoxDecoder.Items.Add(all);
            ComboBoxDecoder.SelectedIndex = num;

            foreach (DeviceData data in deviceDataList)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = data.GetFullName();
                item.Tag = data;
                ComboBoxDecoder.Items.Add(item);
            }
        }


        /// <summary>アプライボタンクリック処理</summary>
        private void ButtonResolutionApply_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The button is disabled for a delay of 300 to stop duplicate sends from rapid clicks.
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender: sender,delay: 300);

            CommonData commonData = new CommonData();
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();


            UdpPacket udp = commonData.GetUdp();

            ComboBoxItem cboDevice = ComboBoxDecoder.SelectedItem as ComboBoxItem;
            // If either combo box has no selection, the handler returns without sending anything
            // or showing a message.
            if(cboDevice == null)
            {
                return;
            }
            string id = cboDevice.Content.ToString();
            
            ComboBoxItem cbo = ComboBoxResolution.SelectedItem as ComboBoxItem;
            if (cbo == null)
            {
                return;
            }
            PacketMaker maker = new PacketMaker();
            
            string target = "";

            // 全デコーダー
            if(id == Valtero.Properties.Resources.AllDecoder)
            {
                // "CLIENT" addresses every decoder at once. A single device is addressed by its IP
                // address. If its Tag is not a DeviceData, the target stays empty.
                target = "CLIENT";
            }
            else
            {
                DeviceData deviceData = cboDevice.Tag as DeviceData;
                if (deviceData != null)
                {
                    target = deviceData._ipAddress;
                }
            }

            string command = "VW_ADVANCE_SET";
            // The payload is "1/0/" followed by the resolution item's Tag. For example, a Tag of
            // "X" gives "1/0/X".
            string data = "1/0/" + cbo.Tag ;

            // スタンドアロン
            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                DeviceCommand deviceCommand = new DeviceCommand();
                deviceCommand.SendStandAloneDetailSetting(udp, target, command, ComboBoxDecoder, data);
            }
            else
            {
                udp.SendPacket(maker.Make(target, command, data));
            }

            VbUtil vbUtil = new VbUtil();
            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.DetailSetting_ButtonMessageChanged);
        }

        
    }
}
