/*
 * Drives the device settings window. Its list views are bound to the collections held by the
 * parent PanelWindow's _allDeviceDataList, and the user moves checked devices from the discovered
 * (search) lists into the registered input, output, student output and other-classroom lists. It
 * also sends UDP packets through the parent's UdpPacket to rediscover, reboot or auto-address
 * devices. The constructor must bind the lists before ClearAndSearch runs, because that method
 * empties the bound search collections and then broadcasts a network-info request. Double-clicking
 * a row in most lists opens a dialog whose saved values are written back into the entry with the
 * same serial number. The student icon is applied to all student and other-classroom outputs and
 * kept in the detail-setting INI file, which WindowLoaded reads back.
 */
using Valtero.Common;
using Valtero.DeviceControl;
using Valtero.Util;
using Valtero.Util.Ini;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valtero
{
    /// <summary>
    /// SettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingWindow : Window
    {
        // 入力装置(セットアップファイル出力用)
        public DeviceDataList _inputDeviceDataList;
        // 出力装置(セットアップファイル出力用)
        public DeviceDataList _outputDeviceDataList;
        // 生徒用出力装置(セットアップファイル出力用)
        public DeviceDataList _studentOutputDeviceDataList;
        // その他教室出力装置(セットアップファイル出力用)
        public DeviceDataList _otherClassroomsOutputDeviceDataList;

        // 親画面からのUDP送信の為の変数
        public DeviceControl.UdpPacket _udp { get; set; }

        // 親画面のオブジェクト
        public PanelWindow _panelWindow { get; set; }

        /// <summary>
        /// Read once in the constructor from ApplicationTypeControl and used only to adjust the
        /// layout through SetUiByApplicationType.
        /// </summary>
        public ApplicationTypeControl.ApplicationType _applicationType { get; set; }

        public ListDataControl _listDataControl;

        /// <summary>
        /// The parent window must already hold its _udp sender and its _allDeviceDataList, since
        /// both are used before this constructor returns.
        /// </summary>
        public SettingWindow(PanelWindow panelWindow)
        {
            // Must come first: SetUiByApplicationType and the refresh methods touch named XAML
            // elements that exist only after InitializeComponent.
            InitializeComponent();

            _listDataControl = new ListDataControl();

            // 親画面からのオブジェクトをthisにコピー
            _udp = panelWindow._udp;
            // The parent reference is kept because the list views are bound to collections owned
            // by the parent, not to copies made here.
            _panelWindow = panelWindow;

            ApplicationTypeControl atc = new ApplicationTypeControl();
            _applicationType = atc.GetApplicationType();
            // Needs the XAML controls built above, so it cannot move before InitializeComponent.
            SetUiByApplicationType(_applicationType);

            // リストビューを更新
            refreshSearchInputDeviceList();
            // Both refresh calls must run before ClearAndSearch, which reads the search lists'
            // ItemsSource and calls Clear on it; an unbound list would give a null there.
            refreshSearchOutputDeviceList();

            // クリアしてサーチ
            ClearAndSearch();
        }

        /// <summary>
        /// Only ACTIVE_LEARNING changes anything; any other type keeps the layout defined in XAML.
        /// </summary>
        public void SetUiByApplicationType(ApplicationTypeControl.ApplicationType type)
        {
            if (type == ApplicationTypeControl.ApplicationType.ACTIVE_LEARNING)
            {
                // With the student group collapsed, the output list is made taller to fill the
                // freed space.
                GroupBoxOutputDeviceList.Height = 460;
                GroupBoxStudentOutputDeviceList.Visibility = Visibility.Collapsed;
                // The insert and delete buttons for both the student list and the other-classroom
                // list are hidden, so those two lists cannot be edited in this mode.
                ButtonInsertStudentOutputDeivceList.Visibility = Visibility.Collapsed;
                ButtonDeleteStudentOutputDeivceList.Visibility = Visibility.Collapsed;
                ButtonInsertOtherClassrooms.Visibility = Visibility.Collapsed;
                ButtonDeleteOtherClassrooms.Visibility = Visibility.Collapsed;
                GroupBoxOutputDeviceList.Header = Properties.Resources.Setting_GroupActiveLearningOutputDeviceList;
                // The output list's insert and delete buttons are moved to fit the taller group
                // box; the two margins differ only in their top value, 210 and 255.
                ButtonInsertOutputDeviceList.Margin = new Thickness(305, 210, 0, 0);
                ButtonDeleteOutputDeviceList.Margin = new Thickness(305, 255, 0, 0);
            }
        }

        /// <summary>
        /// ウィンドウ起動時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // 保存された生徒アイコンを表示
            ApplicationTypeControl atc = new ApplicationTypeControl();
            // The INI path is the default INI folder plus the detail-setting file name for the
            // current application type, the same file ButtonStudentIcon_Click writes to.
            IniFile ini = new IniFile(DefaultInformation._iniPath + atc.GetDetailSettingIniFileName());
            // Reads the key that ButtonStudentIcon_Click saves, so a chosen icon is shown again
            // the next time the window opens.
            string studentIconPath = ini.IniReadValue("Setting", "StudentOutputIcon");
            // An empty value means no icon has been saved, and the image is left as defined in
            // XAML.
            if (studentIconPath != "")
            {
                VbUtil vbUtil = new VbUtil();
                StudentOutputIcon.Source = vbUtil.GetBitmapImageFromFilePath(studentIconPath);
            }
        }

        /// <summary>
        ///  ウィンドウを閉じる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 明示的にダイアログのDialogResultプロパティにtrueを設定する
            DialogResult = true;

            // プロパティにデバイス情報を取得
            _inputDeviceDataList = InputDeviceList.ItemsSource as DeviceDataList;
            // These fields receive the very collections the lists are bound to, which are the
            // parent's shared collections, so the caller sees every edit made in this window.
            _outputDeviceDataList = OutputDeviceList.ItemsSource as DeviceDataList;
            _studentOutputDeviceDataList = StudentOutputDeviceList.ItemsSource as DeviceDataList;
            _otherClassroomsOutputDeviceDataList = OtherClassroomsOutputDeviceList.ItemsSource as DeviceDataList;
        }

        /// <summary>
        /// リストを更新
        /// ※画面のメインスレッド以外から呼び出す場合は必ずメインスレッドのDispatcherで実行すること
        /// </summary>
        public void RefreshDeviceList()
        {
            // Invoke runs the refresh synchronously on the window's UI thread, so a background
            // caller waits until all four lists have been redrawn.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    // 入力装置情報
                    InputDeviceList.Items.Refresh();
                    OutputDeviceList.Items.Refresh();
                    StudentOutputDeviceList.Items.Refresh();
                    OtherClassroomsOutputDeviceList.Items.Refresh();
                }));
        }

        /// <summary>
        /// 画面一覧を更新
        /// </summary>
        private void refreshSearchInputDeviceList()
        {
            // 入力装置一覧
            SearchInputDeviceList.ItemsSource = _panelWindow._allDeviceDataList._searchInput;
            // The view now shows the parent's _searchInput collection itself, so Clear in
            // ClearAndSearch and edits made through the dialogs also change the parent's data.
            SearchInputDeviceList.Items.Refresh();

            // 選択中入力装置一覧(シリアルナンバーをキーに検索された装置を抜く)
            InputDeviceList.ItemsSource = _panelWindow._allDeviceDataList._input;
            // The registered input list is bound to the parent's _input collection in the same
            // shared way.
            InputDeviceList.Items.Refresh();
        }

        /// <summary>
        /// 入力装置登録クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterInputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            ListDataControl ldc = new ListDataControl();
            // Unlike the output registrations, no combined list of other registered devices is
            // passed for input devices.
            ldc.RegisterDeviceByIsChecked(SearchInputDeviceList, InputDeviceList);
        }

        /// <summary>
        /// 入力装置削除クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteInputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            ListDataControl ldc = new ListDataControl();
            // The UDP sender is passed along with the list, so deleting checked devices can
            // involve sending packets as well as editing the list.
            ldc.DeleteDeviceListByIsChecked(InputDeviceList, _udp);
        }

        /// <summary>
        /// ダブルクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // 選択した行情報を取得
            ListViewItem selecetedListView = sender as ListViewItem;
            // The row's content is the DeviceData bound to it; the dialog edits this object.
            DeviceData deviceData = selecetedListView.Content as DeviceData;

            DeviceDataList deviceDataList;

            // A device whose type is "Host" belongs to the input search list, and any other type
            // to the output search list; the dialog receives the list that holds the row.
            if (deviceData._deviceType == "Host")
            {
                deviceDataList = SearchInputDeviceList.ItemsSource as DeviceDataList;
            }
            else
            {
                deviceDataList = SearchOutputDeviceList.ItemsSource as DeviceDataList;
            }

            // 設定ダイアログを起動
            var deviceSettingDialog = new DeviceSettingDialog(deviceData, deviceDataList, this);
            // ShowDialog blocks until the dialog closes, so DialogResult is final when it is
            // checked below.
            deviceSettingDialog.ShowDialog();

            // 保存時リスト更新
            if (deviceSettingDialog.DialogResult == true)
            {
                // After a save the search lists are emptied and a new network-info request is
                // broadcast, so the lists are rebuilt from the devices' replies.
                ClearAndSearch();
            }
        }

        /// <summary>
        /// ダブルクリック時(選択中入力)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // 選択した行情報を取得
            ListViewItem selecetedListView = sender as ListViewItem;
            DeviceData deviceData = selecetedListView.Content as DeviceData;
            DeviceDataList deviceDataList = InputDeviceList.ItemsSource as DeviceDataList;

            // 設定ダイアログを起動
            var deviceIconDialog = new DeviceIconDialog(deviceData);
            deviceIconDialog.ShowDialog();

            // 保存時
            if (deviceIconDialog.DialogResult == true)
            {
                // The entry to update is the first one in the bound list with the clicked row's
                // serial number; the row is expected to be in that list, since it was taken from
                // it.
                var checkedDevice = deviceDataList
                                        .Where(w => w._serialNumber == deviceData._serialNumber)
                                        .FirstOrDefault();
                checkedDevice._deviceName = deviceIconDialog._deviceName;
                // The name is always overwritten, but the icon changes only when the dialog
                // returned a path, so the current icon stays if none was chosen.
                if (deviceIconDialog._iconFilePath != null)
                {
                    checkedDevice._icon = new Uri(deviceIconDialog._iconFilePath, UriKind.RelativeOrAbsolute);
                }

                // リストの再設定・更新
                InputDeviceList.ItemsSource = deviceDataList;
                // The same list is set again and refreshed so the edited name and icon are redrawn
                // in the rows.
                InputDeviceList.Items.Refresh();
            }
        }

        /// <summary>
        /// クリアして、サーチする
        /// </summary>
        private void ClearAndSearch()
        {
            // Clears the parent's _searchInput collection in place, because the view is bound to
            // it; the devices' replies to the broadcast below are what fill it again.
            DeviceDataList inputDeviceDataList = SearchInputDeviceList.ItemsSource as DeviceDataList;
            inputDeviceDataList.Clear();

            DeviceDataList outputDeviceDataList = SearchOutputDeviceList.ItemsSource as DeviceDataList;
            outputDeviceDataList.Clear();

            PacketMaker pm = new PacketMaker();
            // Broadcast to "ALL" with the command REQUEST_GET_NETWORK_INFO and an empty payload,
            // asking every device to report itself.
            _udp.SendPacket(pm.Make("ALL", "REQUEST_GET_NETWORK_INFO", ""));
        }

        /// <summary>
        /// 入力装置 検索ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // The Search button uses the plain delay call rather than the NotDuplicate variant
            // that the other 300 ms buttons use.
            ButtonDelayController.SetButtonDisableDelay(sender, 300);

            ClearAndSearch();
        }

        /// <summary>
        /// 入力装置 リブートボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonInputReboot_Click(object sender, RoutedEventArgs e)
        {
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            DeviceDataList inputDeviceDataList = SearchInputDeviceList.ItemsSource as DeviceDataList;

            // Only rows checked in the discovered input list are rebooted; the ToList snapshot
            // fixes the set before any packet is sent.
            List<DeviceData> newDeviceData = inputDeviceDataList.Where(w => w._isChecked == true).ToList();

            PacketMaker pm = new PacketMaker();
            foreach (DeviceData data in newDeviceData)
            {
                // One REQUEST_REBOOT packet goes to each checked device's own IP address; with
                // nothing checked, no packet is sent.
                _udp.SendPacket(pm.Make(data._ipAddress, "REQUEST_REBOOT", ""));
            }
        }

        /// <summary>
        /// 入力装置 自動IPアドレス振り分けクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonInputAutoIp_Click(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelay(sender, 5000);

            // 入力装置リストを取得
            DeviceDataList searchInputDeviceDataList = SearchInputDeviceList.ItemsSource as DeviceDataList;

            // 自動振分
            DeviceCommand deviceCommand = new DeviceCommand();
            // Addresses are assigned within the input range from DefaultInformation; the button
            // stays disabled for 5000 ms, far longer than the usual 300 ms, while this runs.
            deviceCommand.SetDeviceIpAutoOrder(searchInputDeviceDataList, DefaultInformation._minInputIpNumber, DefaultInformation._maxInputIpNumber);

            // リストを再更新
            ClearAndSearch();
        }

        /// <summary>
        /// 出力装置 自動IPアドレス振り分けクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOutputAutoIp_Click(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelay(sender, 5000);

            // 出力装置リストを取得
            DeviceDataList searchOutputDeviceDataList = SearchOutputDeviceList.ItemsSource as DeviceDataList;

            // 自動振分
            DeviceCommand deviceCommand = new DeviceCommand();
            // Same as the input case but with the output IP range; the search that follows shows
            // devices at their new addresses.
            deviceCommand.SetDeviceIpAutoOrder(searchOutputDeviceDataList, DefaultInformation._minOutputIpNumber, DefaultInformation._maxOutputIpNumber);

            // リストを再更新
            ClearAndSearch();
        }

        /// <summary>
        /// 出力装置リストを更新
        /// </summary>
        private void refreshSearchOutputDeviceList()
        {
            // 出力装置一覧
            SearchOutputDeviceList.ItemsSource = _panelWindow._allDeviceDataList._searchOutput;
            // The discovered output devices come from the parent's _searchOutput collection, which
            // ClearAndSearch also clears.
            SearchOutputDeviceList.Items.Refresh();

            // 出力装置設定1 ※シリアルナンバーをキーに検索された装置を抜く
            OutputDeviceList.ItemsSource = _panelWindow._allDeviceDataList._output;
            // The three registered output lists below are each bound to their own collection in
            // the parent, not to copies.
            OutputDeviceList.Items.Refresh();

            // 生徒用出力装置設定 ※シリアルナンバーをキーに検索された装置を抜く
            StudentOutputDeviceList.ItemsSource = _panelWindow._allDeviceDataList._studentOutput;
            StudentOutputDeviceList.Items.Refresh();

            // その他教室出力装置設定 ※シリアルナンバーをキーに検索された装置を抜く
            OtherClassroomsOutputDeviceList.ItemsSource = _panelWindow._allDeviceDataList._otherClassroomsOutput;
            OtherClassroomsOutputDeviceList.Items.Refresh();
        }

        /// <summary>
        /// ダブルクリック時(選択中出力)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // 選択した行情報を取得
            ListViewItem selecetedListView = sender as ListViewItem;
            // Same write-back as the input double-click handler, but for the registered output
            // list.
            DeviceData deviceData = selecetedListView.Content as DeviceData;
            DeviceDataList deviceDataList = OutputDeviceList.ItemsSource as DeviceDataList;

            // 設定ダイアログを起動
            var deviceIconDialog = new DeviceIconDialog(deviceData);
            deviceIconDialog.ShowDialog();

            // 保存時
            if (deviceIconDialog.DialogResult == true)
            {
                // The first entry with this serial number receives the dialog's values.
                var checkedDevice = deviceDataList
                                        .Where(w => w._serialNumber == deviceData._serialNumber)
                                        .FirstOrDefault();
                checkedDevice._deviceName = deviceIconDialog._deviceName;
                // As with input devices, the icon changes only when a path was chosen, while the
                // name is always replaced.
                if (deviceIconDialog._iconFilePath != null)
                {
                    checkedDevice._icon = new Uri(deviceIconDialog._iconFilePath, UriKind.RelativeOrAbsolute);
                }

                // リストの再設定・更新
                OutputDeviceList.ItemsSource = deviceDataList;
                // Re-binding the same list and refreshing makes the edited values visible.
                OutputDeviceList.Items.Refresh();
            }
        }

        /// <summary>
        /// 出力装置 リブートボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOutputReboot_Click(object sender, RoutedEventArgs e)
        {
            // Reboots checked devices in the discovered output list, one packet per device, as the
            // input reboot does.
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            DeviceDataList outputDeviceDataList = SearchOutputDeviceList.ItemsSource as DeviceDataList;

            // The snapshot holds only the rows whose _isChecked is true at the moment of the
            // click.
            List<DeviceData> newDeviceData = outputDeviceDataList.Where(w => w._isChecked == true).ToList();

            PacketMaker pm = new PacketMaker();
            foreach (DeviceData data in newDeviceData)
            {
                _udp.SendPacket(pm.Make(data._ipAddress, "REQUEST_REBOOT", ""));
            }
        }

        /// <summary>
        /// 出力装置 登録クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterOutputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            // 出力装置設定1 ※シリアルナンバーをキーに検索された装置を抜く
            DeviceDataList outputDeviceList = OutputDeviceList.ItemsSource as DeviceDataList;

            // 他の登録済デバイスを取得
            DeviceDataList otherDeviceDataList = new DeviceDataList();

            // Every registered output device is gathered into one new list, starting with the
            // target list itself, then the student list, then the other-classroom list.
            foreach (DeviceData dd in outputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            // 生徒用出力装置設定 ※シリアルナンバーをキーに検索された装置を抜く
            DeviceDataList studentOutputDeviceList = StudentOutputDeviceList.ItemsSource as DeviceDataList;
            foreach (DeviceData dd in studentOutputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            // その他教室出力装置設定 ※シリアルナンバーをキーに検索された装置を抜く
            DeviceDataList otherClassroomsOutputDeviceList = OtherClassroomsOutputDeviceList.ItemsSource as DeviceDataList;
            foreach (DeviceData dd in otherClassroomsOutputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            ListDataControl ldc = new ListDataControl();
            // The combined list is passed with the target OutputDeviceList and
            // OperationType.DEVICE; the student registration passes STUDENT_GROUP instead.
            ldc.RegisterDeviceByIsChecked(SearchOutputDeviceList, OutputDeviceList, otherDeviceDataList, OperationType.DEVICE);
        }

        /// <summary>
        /// 出力装置 削除クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteOutputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            ListDataControl ldc = new ListDataControl();
            // Deletes the checked rows from the registered output list, passing the UDP sender as
            // for the input list.
            ldc.DeleteDeviceListByIsChecked(OutputDeviceList, _udp);
        }

        /// <summary>
        /// 生徒用出力装置 登録クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterStudentOutputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            // 生徒用出力装置設定 ※シリアルナンバーをキーに検索された装置を抜く
            DeviceDataList studentOutputDeviceList = StudentOutputDeviceList.ItemsSource as DeviceDataList;

            // 他の登録済デバイスを取得
            DeviceDataList otherDeviceDataList = new DeviceDataList();
            // The combined list again covers all three registered output lists, this time starting
            // with the student list.
            foreach (DeviceData dd in studentOutputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            DeviceDataList outputDeviceList = OutputDeviceList.ItemsSource as DeviceDataList;
            foreach (DeviceData dd in outputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            DeviceDataList otherClassroomsOutputDeviceList = OtherClassroomsOutputDeviceList.ItemsSource as DeviceDataList;
            foreach (DeviceData dd in otherClassroomsOutputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            ListDataControl ldc = new ListDataControl();
            // This is the only registration that uses OperationType.STUDENT_GROUP; the source is
            // still the discovered output list.
            ldc.RegisterDeviceByIsChecked(SearchOutputDeviceList, StudentOutputDeviceList, otherDeviceDataList, OperationType.STUDENT_GROUP);
        }

        /// <summary>
        /// 生徒用出力装置 削除クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteStudentOutputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            ListDataControl ldc = new ListDataControl();
            // Deletion works on the student output list, with the same UDP sender.
            ldc.DeleteDeviceListByIsChecked(StudentOutputDeviceList, _udp);
        }

        /// <summary>
        /// その他教室出力装置 登録クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterOtherClassroomsOutputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            // その他教室出力装置設定 ※シリアルナンバーをキーに検索された装置を抜く
            DeviceDataList otherClassroomsOutputDeviceList = OtherClassroomsOutputDeviceList.ItemsSource as DeviceDataList;

            // 他の登録済デバイスを取得
            DeviceDataList otherDeviceDataList = new DeviceDataList();
            // Builds the same three-list union, starting with the other-classroom list itself.
            foreach (DeviceData dd in otherClassroomsOutputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            DeviceDataList outputDeviceList = OutputDeviceList.ItemsSource as DeviceDataList;
            foreach (DeviceData dd in outputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            DeviceDataList studentOutputDeviceList = StudentOutputDeviceList.ItemsSource as DeviceDataList;
            foreach (DeviceData dd in studentOutputDeviceList)
            {
                otherDeviceDataList.Add(dd);
            }

            ListDataControl ldc = new ListDataControl();
            // Registers checked discovered outputs into the other-classroom list with
            // OperationType.DEVICE, the same type the main output list uses.
            ldc.RegisterDeviceByIsChecked(SearchOutputDeviceList, OtherClassroomsOutputDeviceList, otherDeviceDataList, OperationType.DEVICE);
        }

        /// <summary>
        /// その他教室出力装置 削除クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteOtherClassroomsOutputDevice_Button(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            ListDataControl ldc = new ListDataControl();
            // Removes checked rows from the other-classroom list and passes the UDP sender.
            ldc.DeleteDeviceListByIsChecked(OtherClassroomsOutputDeviceList, _udp);
        }

        /// <summary>
        /// ダブルクリック時(生徒用出力)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StudentOutputListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // 選択した行情報を取得
            ListViewItem selecetedListView = sender as ListViewItem;
            // The student list opens GroupIconDialog rather than DeviceIconDialog, since its rows
            // represent groups.
            DeviceData deviceData = selecetedListView.Content as DeviceData;
            DeviceDataList deviceDataList = StudentOutputDeviceList.ItemsSource as DeviceDataList;

            // 設定ダイアログを起動
            var deviceIconDialog = new GroupIconDialog(deviceData);
            deviceIconDialog.ShowDialog();

            // 保存時
            if (deviceIconDialog.DialogResult == true)
            {
                // The row's serial number chooses the list entry to update; the first match is
                // used.
                var checkedDevice = deviceDataList
                                        .Where(w => w._serialNumber == deviceData._serialNumber)
                                        .FirstOrDefault();
                // The group name from the dialog becomes both the displayed device name and the
                // group name, so the two fields stay the same.
                checkedDevice._deviceName = deviceIconDialog._groupName;
                checkedDevice._groupName = deviceIconDialog._groupName;
                // Unlike the other double-click handlers, the icon is always replaced with the
                // dialog's path here.
                checkedDevice._icon = new Uri(deviceIconDialog._iconFilePath, UriKind.RelativeOrAbsolute);

                // リストの再設定・更新
                StudentOutputDeviceList.ItemsSource = deviceDataList;
                // The list is bound again and refreshed so the group name and icon are redrawn.
                StudentOutputDeviceList.Items.Refresh();
            }
        }

        /// <summary>
        /// ダブルクリック時(その他教室出力は編集不可)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OtherClassroomsListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 生徒アイコン変更クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonStudentIcon_Click(object sender, RoutedEventArgs e)
        {
            // 連続押下禁止対応
            ButtonDelayController.SetButtonDisableDelayNotDuplicate(sender, 300);

            // 現在のURL
            ImageSource imageSource = StudentOutputIcon.Source;
            // With no image set, the current URL stays empty; otherwise it is the image source's
            // string form.
            string iconUrl = "";
            if (imageSource != null) iconUrl = imageSource.ToString();

            // 生徒仕様のアイコン変更設定ダイアログを起動
            var data = new DeviceData();
            // A temporary DeviceData carries only the current icon into the dialog; it is not
            // added to any list.
            data._icon = new Uri(iconUrl, UriKind.RelativeOrAbsolute);
            var deviceIconDialog = new DeviceIconDialog(data);
            // 名前変更は除外
            deviceIconDialog.NameInput.Visibility = Visibility.Hidden;
            // The name field is hidden before the dialog opens, so only the icon can be changed
            // here.
            deviceIconDialog.ShowDialog();

            // 保存時
            if (deviceIconDialog.DialogResult == true)
            {
                // 選択した新しいアイコンパス
                var newIconPath = deviceIconDialog._iconFilePath ?? "";

                // 生徒と教室外の出力部分の全アイコンを更新
                VbUtil vbUtil = new VbUtil();
                // The null-coalesced path goes to the preview image, to both output lists and to
                // the INI file, so all three always hold the same value.
                StudentOutputIcon.Source = vbUtil.GetBitmapImageFromFilePath(newIconPath);
                // Every student and other-classroom output entry gets the same icon path.
                SetStudentAndOtherOutputIcon(newIconPath);

                // ファイルに書き込む
                ApplicationTypeControl atc = new ApplicationTypeControl();
                IniFile ini = new IniFile(DefaultInformation._iniPath + atc.GetDetailSettingIniFileName());
                // Saved under section Setting, key StudentOutputIcon, the key WindowLoaded reads
                // when the window opens.
                ini.IniWriteValue("Setting", "StudentOutputIcon", newIconPath);
            }
        }

        /// <summary>
        /// 生徒の出力とその他教室出力のアイコンを更新
        /// </summary>
        private void SetStudentAndOtherOutputIcon(string path)
        {
            // 生徒の出力を更新
            DeviceDataList deviceDataList = StudentOutputDeviceList.ItemsSource as DeviceDataList;

            // Each entry in the student list is given a new Uri built from the same path; an empty
            // list leaves nothing to change.
            foreach (DeviceData deviceData in deviceDataList)
            {
                deviceData._icon = new Uri(path, UriKind.RelativeOrAbsolute);
            }

            // リストの再設定・更新
            StudentOutputDeviceList.ItemsSource = deviceDataList;
            // Refreshing after the loop redraws all rows at once with the new icon.
            StudentOutputDeviceList.Items.Refresh();

            // その他教室の出力を更新
            deviceDataList = OtherClassroomsOutputDeviceList.ItemsSource as DeviceDataList;

            // The other-classroom entries get the same icon as the student outputs.
            foreach (DeviceData deviceData in deviceDataList)
            {
                deviceData._icon = new Uri(path, UriKind.RelativeOrAbsolute);
            }

            // リストの再設定・更新
            OtherClassroomsOutputDeviceList.ItemsSource = deviceDataList;
            // Same re-bind and refresh as for the student list, so both lists show the new icon.
            OtherClassroomsOutputDeviceList.Items.Refresh();
        }
    }
}
