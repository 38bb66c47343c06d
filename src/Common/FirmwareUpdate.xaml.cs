/*
 * Updates firmware on one device, on all decoders or on all encoders. The combo box holds two
 * fixed "All" entries followed by the output devices and then the input devices, mirrored in
 * searchedDeviceList, so combo index i maps to list entry i - 2. A selection sets
 * SelectedDeviceType, which decides whether a chosen .tgz file name is accepted. Upload pings each
 * target, passes it to UpdateSelectedFirmware and counts it in successCount. The per-device status
 * timers count that back down to 0 before showing the summary, and a 10-second timer then keeps
 * refreshing the displayed firmware version.
 */
using Microsoft.Win32;
using Valtero.Util;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;

namespace Valtero.Common
{
    /// <summary>
    /// FirmwareUpdate.xaml の相互作用ロジック
    /// </summary>
    public partial class FirmwareUpdate : Window
    {
        delegate void MyDelegate();

        /// <summary>
        /// Full path of the accepted firmware file, or an empty string after a rejected choice.
        /// </summary>
        public String FirmwareFile { get; set; }

        /// <summary>
        /// Holds "Client" for all decoders, "Host" for all encoders, or a single device's
        /// _deviceType; while it is null, no file name is accepted.
        /// </summary>
        public String SelectedDeviceType { get; set; }

        public String SelectedFirmwareFileName { get; set; }

        public int SelectedFirmwareFileSize { get; set; }

        public DeviceControl.DeviceData[] SelectedDevice { get; set; }

        /// <summary>
        /// Counts devices whose update was started and has not yet ended. InitFirmwareUpdate
        /// increments it after a successful ping, and FirmwareUpdateStatusTimer decrements it when
        /// a device finishes, fails or is given up on.
        /// </summary>
        public int successCount = 0;

        /// <summary>
        /// Holds the same devices in the same order as the combo items from index 2 on. Example:
        /// with two output devices and one input device, index 4 selects the input device.
        /// </summary>
        private List<DeviceControl.DeviceData> searchedDeviceList = new List<DeviceControl.DeviceData>();

        /// <summary>
        /// The version refresh timer; a later call replaces it, and closing the window stops it.
        /// </summary>
        private System.Timers.Timer refreshTimer;

        public FirmwareUpdate()
        {
            InitializeComponent();
            Closed += (sender, e) => refreshTimer?.Dispose();

            //ファームウェアバージョン取得デバイス対象
            deviceListComboBox.Items.Add("All decoder");
            deviceListComboBox.Items.Add("All encoder");

            CommonData commonData = new CommonData();
            AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();

            // If reading the lists throws, the error is only written to the console and the combo
            // box keeps the items added so far.
            try
            {
                foreach (DeviceControl.DeviceData deviceData in allDeviceDataList.GetOutputDeviceDataList())
                {
                    var comboBoxItem = new ComboBoxItem();
                    comboBoxItem.Tag = deviceData._ipAddress;
                    comboBoxItem.Content = deviceData.GetFullName();
                    deviceListComboBox.Items.Add(comboBoxItem);
                    searchedDeviceList.Add(deviceData);
                }

                foreach (DeviceControl.DeviceData deviceData in allDeviceDataList.GetInputDeviceDataList())
                {
                    var comboBoxItem = new ComboBoxItem();
                    comboBoxItem.Tag = deviceData._ipAddress;
                    comboBoxItem.Content = deviceData.GetFullName();
                    deviceListComboBox.Items.Add(comboBoxItem);
                    searchedDeviceList.Add(deviceData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("\nFirmwareUpdate : \n{0}", ex);
            }
        }

        private void textblockConsoleOutput_TextChanged(object sender, RoutedEventArgs e)
        {
            // Moving the caret to the end and scrolling keeps the newest status line in view.
            TextBox textBoxResult = sender as TextBox;
            textBoxResult.Focus();
            textBoxResult.CaretIndex = textBoxResult.Text.Length;
            textBoxResult.ScrollToEnd();
        }

        private void ComboBox_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            RefreshComboBox();
        }

        private void RefreshComboBox()
        {

            // Runs on every selection change and clears the file choice, so a file accepted for
            // the previous target must be chosen again.
            int selectedIndex = deviceListComboBox.SelectedIndex;
            selectedFirmwareFile.Text = "";
            targetDeviceName.Content = "";

            if (selectedIndex == 0)
            {
                targetDeviceIPaddr.Content = "All decoder";
                SelectedDeviceType = "Client";
            }
            else if (selectedIndex == 1)
            {
                targetDeviceIPaddr.Content = "All encoder";
                SelectedDeviceType = "Host";
            }
            else
            {
                DeviceControl.DeviceData[] searchedDeviceData = searchedDeviceList.ToArray();
                // For a single device the IP goes into the label's Tag and the full name into its
                // Content.
                targetDeviceIPaddr.Tag = searchedDeviceData[selectedIndex - 2]._ipAddress;
                targetDeviceIPaddr.Content = searchedDeviceData[selectedIndex - 2].GetFullName();
                targetDeviceName.Content = searchedDeviceData[selectedIndex - 2]._firmwareVersion;
                // The device's own _deviceType must be "Client" or "Host" for
                // BtnSelectFirmwareFile_Click to accept a file.
                SelectedDeviceType = searchedDeviceData[selectedIndex - 2]._deviceType;
            }
            btnSelectFirmwareFile.IsEnabled = true;
        }

        /**Firmware更新完了後に、コンボボックスのFirmware Version　を表示するメソッド*/
        private void RefreshFirmwareVersion()
        {
            // Unlike RefreshComboBox, this keeps the chosen file and the IP label and rewrites
            // only the version label, from whatever _firmwareVersion the stored DeviceData holds
            // at each tick.
            int selectedIndex = deviceListComboBox.SelectedIndex;
            if (selectedIndex == 0)
            {
                targetDeviceIPaddr.Content = "All decoder";
                SelectedDeviceType = "Client";
                targetDeviceName.Content = "";
            }
            else if (selectedIndex == 1)
            {
                targetDeviceIPaddr.Content = "All encoder";
                SelectedDeviceType = "Host";
                targetDeviceName.Content = "";
            }
            else
            {
                DeviceControl.DeviceData[] searchedDeviceData = searchedDeviceList.ToArray();
                targetDeviceName.Content = searchedDeviceData[selectedIndex - 2]._firmwareVersion;
            }
            btnSelectFirmwareFile.IsEnabled = true;
        }

        /**タイマー処理で、コンボボックスのFirmware Version　を表示するメソッド*/
        private void EventRefreshComboBox(object source, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the refresh is handed to the window's
            // Dispatcher, and Invoke blocks that thread until the UI thread has run it.
            MyDelegate myDelegate = () =>
            {
                RefreshFirmwareVersion();
            };

            this.Dispatcher.Invoke(DispatcherPriority.Normal, myDelegate);
        }

        /**Firmware更新完了後に、コンボボックスのFirmware Version　を表示するため、10秒おきにトリガー*/
        public void InvokeRefreshComboBox()
        {
            // Only one timer runs: the one from an earlier call is stopped first.
            refreshTimer?.Dispose();
            // 10000 ms means one refresh every 10 seconds; AutoReset defaults to true, so it
            // repeats until the timer is disposed.
            refreshTimer = new System.Timers.Timer(10000);

            refreshTimer.Elapsed += new ElapsedEventHandler(EventRefreshComboBox);
            refreshTimer.Enabled = true;
        }

        /**ファームウェアファイルを選択し、状態更新*/
        private void BtnSelectFirmwareFile_Click(object sender, RoutedEventArgs e)
        {
            //二重クリック防止(300ミリ秒)
            Valtero.Util.ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".tgz";
            openFileDialog.Filter = "Firmware (*.tgz)|*.tgz";
            VbUtil vbUtil = new VbUtil();

            // ShowDialog returns a nullable bool, and only an explicit true continues.
            if (openFileDialog.ShowDialog() == true)
            {
                if (openFileDialog.FileName != null)
                {
                    FirmwareFile = openFileDialog.FileName;
                    int fileLength = FirmwareFile.Length;
                    // Keeps the part after the last backslash. Example: for "C:\fw\x.tgz" (length
                    // 11) the backslash is at 5, so lastindex is 6, cutLastIndex is 5 and fileName
                    // is "x.tgz"; with no backslash, lastindex is 0 and the whole string is kept.
                    int lastindex = FirmwareFile.LastIndexOf("\\") + 1; //右から検索、最初に引っかかったインデックスを戻します。
                    int cutLastIndex = fileLength - lastindex;
                    String fileName = FirmwareFile.Substring(lastindex, cutLastIndex);
                    String exension = fileName.Substring(fileName.LastIndexOf("-") + 1, 1);

                    // The two patterns differ only in the letter after the fixed prefix, D for
                    // decoder files and E for encoder files. After it come _V, two digits, an
                    // underscore and eight digits, and ^ and $ force the whole name to match.
                    String decoderFilesPattern = @"^[S][6][0][0]-[O][P]-[D]_[V][0-9]{2}_[0-9]{8}.tgz$";
                    String encoderFilesPattern = @"^[S][6][0][0]-[O][P]-[E]_[V][0-9]{2}_[0-9]{8}.tgz$";
                    // A decoder file is accepted only while SelectedDeviceType is "Client", and an
                    // encoder file only while it is "Host"; a mismatch or an unmatched name clears
                    // the choice and shows a message.
                    if (Regex.IsMatch(fileName, decoderFilesPattern))
                    {
                        if (SelectedDeviceType == "Client")
                        {
                            selectedFirmwareFile.Text = FirmwareFile;
                            SelectedFirmwareFileName = fileName;

                            //アップロードボタンを有効
                            btnUploadFirmwareFile.IsEnabled = true;
                        }
                        else
                        {
                            FirmwareFile = "";
                            selectedFirmwareFile.Text = "";
                            SelectedFirmwareFileName = "";
                            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_SelectTheCorrect, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                        }
                    }
                    else if (Regex.IsMatch(fileName, encoderFilesPattern))
                    {
                        if (SelectedDeviceType == "Host")
                        {
                            selectedFirmwareFile.Text = FirmwareFile;
                            SelectedFirmwareFileName = fileName;

                            //アップロードボタンを有効
                            btnUploadFirmwareFile.IsEnabled = true;
                        }
                        else
                        {
                            FirmwareFile = "";
                            selectedFirmwareFile.Text = "";
                            SelectedFirmwareFileName = "";
                            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_SelectTheCorrect, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                        }
                    }
                    else　//ファイル名はファイル妥当かをチェック
                    {
                        FirmwareFile = "";
                        selectedFirmwareFile.Text = "";
                        SelectedFirmwareFileName = "";
                        vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_SelectProfer, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                    }
                }
            }
        }

        /**プログレシバーのIndeterminateを有効にするメソッド*/
        public void SetProgressbarStatus()
        {
            // Called through the Dispatcher from InitFirmwareUpdate. The bar stays indeterminate
            // until a status timer brings successCount back to 0.
            progressbarFirmwareUpdate.IsIndeterminate = true;
        }

        /**ファームウェアファイルを送信し、更新要求するメソッド*/
        private void UploadFirmwareFile()
        {
            try
            {
                CommonData commonData = new CommonData();
                AllDeviceDataList allDeviceDataList = commonData.GetAllDeviceDataListObject();

                // The target is chosen by the label text that RefreshComboBox set. The "All" cases
                // read the device lists from CommonData again, while the single case uses the
                // index mapping i - 2.
                if (targetDeviceIPaddr.Content.ToString() == "All decoder")
                {
                    foreach (DeviceControl.DeviceData deviceData in allDeviceDataList.GetOutputDeviceDataList())
                    {
                        System.Console.WriteLine("device : " + deviceData._ipAddress + "\n");
                        InitFirmwareUpdate(deviceData);
                    }
                }
                else if (targetDeviceIPaddr.Content.ToString() == "All encoder")
                {
                    foreach (DeviceControl.DeviceData deviceData in allDeviceDataList.GetInputDeviceDataList())
                    {
                        System.Console.WriteLine("device : " + deviceData._ipAddress);
                        InitFirmwareUpdate(deviceData);
                    }
                }
                else
                {
                    InitFirmwareUpdate(searchedDeviceList.ToArray()[deviceListComboBox.SelectedIndex - 2]);
                }
            }
            catch (WebException ex)
            {
                // 応答エラー失敗
                Console.WriteLine("\nResponse Exception : \n{0}", ex);
                return;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("\nUploadFirmwareFile Exception : \n{0}", ex);
            }
        }

        private void InitFirmwareUpdate(DeviceControl.DeviceData deviceData)
        {
            try
            {
                //Pingの作成
                using Ping ping = new Ping();

                //Pingを飛ばす
                PingReply reply = ping.Send(deviceData._ipAddress);

                //Pingに帰ってきた応答がSuccessならば
                if (reply.Status == IPStatus.Success)
                {
                    //個々のデバイスにファームウェアファイルを送信、更新&再起動
                    UpdateSelectedFirmware uploadFile = new UpdateSelectedFirmware(deviceData, this);

                    //プログレスバー有効化の処理はRUNが始まった後にしないと、おかしくなる事がある。
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => SetProgressbarStatus()));
                    // The count rises only after the UpdateSelectedFirmware constructor has
                    // returned; if it throws, the count is unchanged and the catch below reports
                    // the failure.
                    successCount++;
                }
                else
                {
                    VbUtil vbUtil = new VbUtil();
                    vbUtil.ShowMessageBoxOk(deviceData._ipAddress + " : " + Valtero.Properties.Resources.Firmware_CannotReachToDevice, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("\nUploadFirmwareFile Exception : \n{0}", ex);
                VbUtil vbUtil = new VbUtil();
                vbUtil.ShowMessageBoxOk(deviceData._ipAddress + " : " + Valtero.Properties.Resources.Firmware_UpdateFailed, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
            }
        }

        /**ファームウェアファイルを送信し、更新要求するメソッド*/
        private void BtnUploadFirmwareFile_Click(object sender, RoutedEventArgs e)
        {
            //二重クリック防止(300ミリ秒)
            Valtero.Util.ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            VbUtil vbUtil = new VbUtil();

            // selectedFirmwareFile.Text is set to the path when a file is accepted, and reset to
            // empty on a selection change or a rejection.
            if (selectedFirmwareFile.Text == "")
            {
                vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_SelectTheCorrect, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
            }
            else if (deviceListComboBox.SelectedItem == null)
            {
                vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_SelectDevice, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
            }
            else
            {
                // Background priority lets the dispatcher finish pending higher-priority work such
                // as rendering first, and Invoke still waits until UploadFirmwareFile returns.
                this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => UploadFirmwareFile()));
            }
        }
    }
}
