/*
 * Reads EDID data from a chosen input or output device and writes either custom or default EDID
 * data to one input device or to "HOST". On load it fills three combo boxes from the device lists
 * that CommonData returns, and it sends one request addressed to "CLIENT". Each read button sends
 * REQUEST_GET_EDID to the selected IP. Before that, it stores this window's text box in CommonData
 * through a ref return, and it does not wait for a reply here. Writing takes its packet target
 * from the write combo box and its command from the radio buttons.
 */
using Valtero.DeviceControl;
using Valtero.Util;
using System;
using System.Windows;
using System.Windows.Controls;


namespace Valtero.Common
{
    /// <summary>
    /// EDIDSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class EdidSetting : Window
    {

        public EdidSetting()
        {
            InitializeComponent();
        }

        //ロードイベント
        private void WindowLoaded(Object sender, RoutedEventArgs e)
        {
            // The combo boxes are filled first. The request that follows has an empty message and
            // is addressed to "CLIENT" rather than to an IP address.
            SetComboBox();

            CommonData commonData = new CommonData();
            PacketMaker packetMaker = new PacketMaker();
            UdpPacket udpPacket = commonData.GetUdp();

            udpPacket.SendPacket(packetMaker.Make("CLIENT",
                                                  "REQUEST_GET_DELAY_BEFORE_DISPLAY_GOES_TO_POWER_SAVING",
                                                  ""));
        }

        /// <summary>
        /// コンボボックス處理
        /// </summary>
        private void SetComboBox()
        {
            CommonData commonData = new CommonData();
            AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();

            //エンコーダ
            DeviceDataList inputDeviceDataList = allDeviceDataList.GetInputDeviceDataList();
            // Clearing first means the first Add call returns index 0.
            ComboBoxEncoder.Items.Clear();

            // isFirst makes only the first device selected. With an empty list SelectedIndex stays
            // -1, so the read button returns early on a null SelectedItem.
            bool isFirst = true;       //初期選択用
            int index = 0;
            foreach (DeviceData deviceData in inputDeviceDataList)
            {
                var comboBoxItem = new ComboBoxItem();
                // The Tag holds the IP address string, which the read button casts back with "as
                // String" and uses as the packet target.
                comboBoxItem.Tag = deviceData._ipAddress;
                comboBoxItem.Content = deviceData.GetFullName();
                index = ComboBoxEncoder.Items.Add(comboBoxItem);

                //初期選択
                if (isFirst == true) 
                {
                    ComboBoxEncoder.SelectedIndex = index;
                    isFirst = false;
                }
            }

            //デコーダ
            DeviceDataList outputDeviceDataList = allDeviceDataList.GetOutputDeviceDataList();
            // This works like the encoder list but draws from the output device list, and isFirst
            // is reset so that the first decoder is selected as well.
            ComboBoxDecoder.Items.Clear();
            isFirst = true;            //初期選択用

            foreach (DeviceData deviceData in outputDeviceDataList)
            {
                var comboBoxItem = new ComboBoxItem();
                comboBoxItem.Tag = deviceData._ipAddress;
                comboBoxItem.Content = deviceData.GetFullName();
                index = ComboBoxDecoder.Items.Add(comboBoxItem);

                //初期選択
                if (isFirst == true)
                {
                    ComboBoxDecoder.SelectedIndex = index;
                    isFirst = false;
                }
            }

            //書き込み対象
            ComboBoxDecoderWrite.Items.Clear();

            // The write list starts with a fixed entry whose Tag and Content are both the
            // AllEncoder text. It sits at index 0 and is selected, so a write with no other choice
            // goes to "HOST".
            var selectData = new ComboBoxItem();
            selectData.Tag = Valtero.Properties.Resources.AllEncoder;
            selectData.Content = Valtero.Properties.Resources.AllEncoder;
            index = ComboBoxDecoderWrite.Items.Add(selectData);

            ComboBoxDecoderWrite.SelectedIndex = index;

            // The write targets are the input devices again, but here the Tag holds the whole
            // DeviceData, from which ButtonEdidWrite_Click reads _ipAddress.
            foreach (DeviceData deviceData in inputDeviceDataList)
            {
                var comboBoxItem = new ComboBoxItem();

                comboBoxItem.Tag = deviceData;
                comboBoxItem.Content = deviceData.GetFullName();
                ComboBoxDecoderWrite.Items.Add(comboBoxItem);
            }
        }

        /// <summary>
        /// 指定機器からEDID最新データ取得
        /// </summary>
        private void ButtonEncoderRead_Click(object sender, RoutedEventArgs e)
        {
            // 二重クリック防止(300ミリ秒)
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            CommonData commonData = new CommonData();
            PacketMaker packetMaker = new PacketMaker();
            UdpPacket udpPacket = commonData.GetUdp();
            ComboBoxItem comboBoxItem = ComboBoxEncoder.SelectedItem as ComboBoxItem;

            // SelectedItem is null when the encoder list was empty, and then nothing is sent.
            if (comboBoxItem == null)
            {
                return;
            }

            String targetIp = comboBoxItem.Tag as String;

            // GetTextBoxEdid returns by ref, so the next assignment stores TextBoxEdidData in the
            // location CommonData exposes, not in a local copy.
            ref TextBox textBoxEdidData = ref commonData.GetTextBoxEdid();
            textBoxEdidData = TextBoxEdidData;
            udpPacket.SendPacket(packetMaker.Make(targetIp, 
                                                  "REQUEST_GET_EDID", 
                                                  ""));
        }

        /// <summary>
        /// 指定機器からEDID最新データ取得
        /// </summary>
        private void ButtonDecoderRead_Click(object sender, RoutedEventArgs e)
        {
            // 二重クリック防止(300ミリ秒)
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            CommonData commonData = new CommonData();
            UdpPacket udpPacket = commonData.GetUdp();
            PacketMaker packetMaker = new PacketMaker();
            // As in ButtonEncoderRead_Click, the ref local makes the next line store
            // TextBoxEdidData in CommonData; here that happens even when the method then returns
            // on a null selection.
            ref TextBox textBoxEdidData = ref commonData.GetTextBoxEdid();

            textBoxEdidData = TextBoxEdidData;
            ComboBoxItem comboBoxItem = ComboBoxDecoder.SelectedItem as ComboBoxItem;

            if (comboBoxItem == null)
            {
                return;
            }

            String targetIp = comboBoxItem.Tag as String;

            udpPacket.SendPacket(packetMaker.Make(targetIp, 
                                                  "REQUEST_GET_EDID", 
                                                  ""));
        }

        /// <summary>
        /// 指定機器にEDID設定送信
        /// </summary>
        private void ButtonEdidWrite_Click(object sender, RoutedEventArgs e)
        {
            // 二重クリック防止(300ミリ秒)
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            CommonData commonData = new CommonData();
            UdpPacket udpPacket = commonData.GetUdp();
            PacketMaker packetMaker = new PacketMaker();
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();

            ComboBoxItem comboBoxItem = ComboBoxDecoderWrite.SelectedItem as ComboBoxItem;
            // Content is read first so that the AllEncoder entry can be recognized by its text;
            // that entry maps to the fixed target "HOST" instead of an IP address.
            String targetIp = comboBoxItem.Content as String;

            if (targetIp == Valtero.Properties.Resources.AllEncoder)
            {
                targetIp = "HOST";
            }
            else
            {
                DeviceData deviceData = comboBoxItem.Tag as DeviceData;

                if (deviceData != null)
                {
                    targetIp = deviceData._ipAddress;
                }
            }

            DeviceCommand deviceCommand = new DeviceCommand();
            // If none of the three radio buttons is checked, command and message stay empty
            // strings and are sent that way.
            string command = "";
            string message = "";

            //カスタムEDIDラジオボタン押下確認
            if (RadioButtonEdidLearning.IsChecked == true)
            {
                TextBox textBoxEdidData = commonData.GetTextBoxEdid();
                textBoxEdidData = TextBoxEdidData;

                command = "REQUEST_SET_CUSTOM_EDID";
                // The custom EDID is the current text of TextBoxEdidData, sent unchanged.
                message = TextBoxEdidData.Text;
            }
            else if (RadioButtonInitialValue2K.IsChecked == true) 
            {
                command = "REQUEST_SET_DEFAULT_EDID_HDMI_2K";
                message = "";
            }
            else if (RadioButtonInitialValue4K.IsChecked == true) 
            {
                command = "REQUEST_SET_DEFAULT_EDID_HDMI_4K";
                message = "";
            }

            //EDID送信
            if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                //スタンドアロン用の送信
                deviceCommand.SendStandAloneDetailSetting(udpPacket, 
                                                          targetIp, 
                                                          command, 
                                                          ComboBoxDecoderWrite, 
                                                          message);
            }
            else
            {
                //通常送信
                udpPacket.SendPacket(packetMaker.Make(targetIp, command, message));
            }

            // The confirmation appears right after sending and does not wait for any reply from
            // the device.
            VbUtil vbUtil = new VbUtil();
            // EDID情報を更新しました
            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.DetailSetting_ButtonMessageUpdated, "");
        }

    }
}
