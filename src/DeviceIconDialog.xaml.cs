/*
 * Lets the user pick a device icon from the PNG files in the icons folder, rename the device, and
 * add new icons to that folder. The list box is bound to a list of FileInfo read from the folder.
 * That list is rebuilt at construction, after the icon editor closes, and after an upload. On
 * load, the entry whose path matches the device's current icon is preselected. The selection
 * handler stores the choice in _iconFilePath and the text handler stores the name in _deviceName.
 * OK, Enter and Cancel close the dialog by setting DialogResult.
 */
using Valtero.DeviceControl;
using Valtero.Util;
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Valtero
{
    /// <summary>
    /// DeviceIconDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DeviceIconDialog
    {
        /// <summary>
        /// FileInfo objects for the PNG files in the icons folder; replaced as a whole on each
        /// refresh and used as the list box's DataContext.
        /// </summary>
        private ArrayList _imageFiles;

        private DeviceData _deviceData { get; set; }

        /// <summary>
        ///     Gets or sets _iconFilePath.
        /// </summary>
        public string _iconFilePath { get; set; }

        /// <summary>
        ///     Gets or sets _deviceName.
        /// </summary>
        public string _deviceName { get; set; }

        /// <summary>
        ///     Constructor
        /// </summary>
        public DeviceIconDialog(DeviceData deviceData)
        {
            // Must run before RefreshImageListBox, which needs ImageListBox to exist.
            InitializeComponent();
            _deviceData = deviceData;
            RefreshImageListBox();
        }

        /// <summary>
        ///     Refresh ImageListBox
        /// </summary>
        private void RefreshImageListBox()
        {
            // Rereads the folder each time, so the new list replaces the old one rather than
            // adding to it.
            _imageFiles = GetImageFileInfo();
            ImageListBox.DataContext = _imageFiles;
        }

        #region  Section : イベント定義

        #region _privateEvent_ウインドウを開いたとき

        /// <summary>
        ///     ウインドウを開いたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void WindowLoaded(
            object sender,
            EventArgs e)
        {
            // If the device has no icon, or its icon's string form is empty, oldImagePath stays
            // empty, normally nothing matches, and no entry is preselected.
            foreach (var item in ImageListBox.Items)
            {
                var oldImagePath = "";
                if (_deviceData._icon != null && _deviceData._icon.ToString() != "")
                {
                    oldImagePath = _deviceData._icon.LocalPath;
                }

                // Ordinal text comparison: the same file written with different case or another
                // path form is not matched. The first match wins.
                if (item.ToString() == oldImagePath)
                {
                    ImageListBox.SelectedItem = item;
                    break;
                }
            }

            DeviceName.Text = _deviceData._deviceName;
        }

        #endregion

        #region _privateEvent_キーを押されたとき

        /// <summary>
        ///     キーを押されたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void OnKeyDown(
            object sender,
            KeyEventArgs e)
        {
            // Only Enter is handled, and it accepts like the OK button; other keys fall through.
            switch (e.Key)
            {
                case Key.Enter:
                    AcceptWindow();
                    break;
            }
        }

        #endregion

        #region _privateEvent_アイコンリストで選択状態が変更されたとき

        /// <summary>
        ///     アイコンリストで選択状態が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="args">イベント引数</param>
        private void ListBoxImage_SelectionChanged(
            object sender,
            SelectionChangedEventArgs args)
        {
            var listBox = (ListBox)sender;

            // With nothing selected, SelectedIndex is -1, and a null listBox gives a null nullable
            // int; neither passes >= 0, so _iconFilePath keeps its previous value.
            var selectedIndex = listBox?.SelectedIndex;

            if (selectedIndex >= 0)
            {
                var filePath = listBox.SelectedItem.ToString();
                // Both branches store the path, so any non-null string, including an empty one,
                // becomes _iconFilePath; only a null string form is skipped.
                if (!string.IsNullOrEmpty(filePath))
                {
                    _iconFilePath = filePath;
                }
                else if (filePath == "")
                {
                    _iconFilePath = filePath;
                }
            }
        }

        #endregion

        #endregion

        #region Section : privateメソッド

        #region _privateMethod_ダイアログのデフォルトアイコン一覧を取得する

        /// <summary>
        ///     GetImageFileInfo
        /// </summary>
        /// <returns></returns>
        private ArrayList GetImageFileInfo()
        {
            // Only the folder's top level is searched, and Directory.GetFiles throws if the folder
            // does not exist.
            var imageFiles = new ArrayList();
            var vbUtil = new VbUtil();

            var folderPath = vbUtil.GetIconsFolderPath();

            var imageFilePaths = Directory.GetFiles(folderPath, "*.png");

            foreach (var filePath in imageFilePaths)
            {
                var fileInfo = new FileInfo(filePath);
                imageFiles.Add(fileInfo);
            }

            return imageFiles;
        }

        #endregion
        #region _privateEvent_デバイス名を付けるテキストボックスの文字が変更されたとき

        /// <summary>
        ///     デバイス名を付けるテキストボックスの文字が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void TextBoxDeviceName_TextChanged(
            object sender,
            TextChangedEventArgs e)
        {
            // Keeps _deviceName in step with every edit; the handler expects its sender to be a
            // TextBox.
            var txtbox = sender as TextBox;
            _deviceName = txtbox.Text;
        }

        #endregion

        #region _privateSubウインドウ決定処理

        /// <summary>
        ///     ウインドウ決定処理
        /// </summary>
        private void AcceptWindow()
        {
            // On a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return this value.
            DialogResult = true;
        }

        /// <summary>
        ///     ウインドウキャンセル処理
        /// </summary>
        private void CancelWindow()
        {
            // The stored path and name are not cleared here, so they only matter when the result
            // is true.
            DialogResult = false;
        }
        #endregion

        #region _privateEvent_OKボタンをクリックされたとき

        /// <summary>
        ///     OKボタンをクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void ButtonAccept_Click(
            object sender,
            EventArgs e)
        {
            AcceptWindow();
        }
        #endregion

        #region _privateEvent_キャンセルボタンをクリックされたとき

        /// <summary>
        ///     キャンセルボタンをクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void ButtonCancel_Click(
            object sender,
            EventArgs e)
        {
            CancelWindow();
        }
        #endregion
        #region _privateEvent_アイコン編集ボタンをクリックされたとき

        /// <summary>
        ///     アイコン編集ボタンをクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void ButtonEditIcon_Click(
            object sender,
            EventArgs e)
        {
            var dlg = new EditIconDialog();
            // Unbinds the list while the modal editor is open, then rebuilds it from the folder so
            // icons added or removed meanwhile appear.
            ImageListBox.DataContext = null;
            dlg.ShowDialog();
            RefreshImageListBox();
        }

        #endregion
        #region _privateEvent_アイコンアップロードボタンをクリックされたとき

        /// <summary>
        ///     アイコンアップロードボタンをクリックされたとき
        /// </summary>
        /// <param name="sender">イベント発生コントローラのコピー</param>
        /// <param name="e">イベント引数</param>
        private void ButtonUploadIcon_Click(
            object sender,
            EventArgs e)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = Properties.Resources.IconDialog_SelectAIcon;
            // The filter limits the file types shown; the chosen file is still decoded as an
            // image, and one that is not is refused with a message.
            openFileDialog.Filter = "Portable Network Graphic(.png)|*.png";

            // ShowDialog returns a nullable bool, and anything but true ends the upload without
            // changes.
            var acceptFile = openFileDialog.ShowDialog();
            if (acceptFile != true)
            {
                return;
            }

            var filePath = openFileDialog.FileName;

            var displayImages = new BitmapImage();
            try
            {
                // A file that cannot be decoded as an image throws here and is reported below.
                displayImages.BeginInit();
                displayImages.UriSource = new Uri(filePath);
                displayImages.EndInit();
            }
            catch (Exception)
            {
                new VbUtil().ShowMessageBoxOk(Properties.Resources.IconDialog_SelectAIcon, "");
                return;
            }

            // ビットマップイメージをエンコードして保存する
            var encPng = new PngBitmapEncoder();
            // The image is re-encoded as PNG, so the stored file is written by this encoder rather
            // than copied byte for byte.
            encPng.Frames.Add(BitmapFrame.Create(displayImages));

            var vbUtil = new VbUtil();
            var folderPath = vbUtil.GetIconsFolderPath();
            // This is plain concatenation, so the folder path must end with a separator; for
            // example, a folder path ending in \Icons\ plus cat.png gives ...\Icons\cat.png.
            var saveFileName = folderPath + openFileDialog.SafeFileName;

            var saveFileInfo = new FileInfo(saveFileName);

            var checkExist = saveFileInfo.Exists;

            // An existing file with the same name is never overwritten: the upload is dropped with
            // no message and no refresh.
            if (checkExist)
            {
                return;
            }

            // The using block closes the stream before the folder is reread below.
            using (var fileStream = new FileStream(saveFileName, FileMode.Create))
            {
                encPng.Save(fileStream);
            }

            // The new icon appears in the list but is not selected.
            RefreshImageListBox();

        }
        #endregion

        #endregion
    }
}
