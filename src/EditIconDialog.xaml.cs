/*
 * Shows the PNG icons from two folders, the built-in icons folder and the custom icons folder, in
 * a list box, and lets the user add or delete icon files. Uploading checks that the picked file
 * loads as a bitmap, re-encodes it as PNG and writes it into the built-in icons folder. Both
 * upload and delete then reread the folders through RefreshImageListBox, so the list matches what
 * is on disk. Enter or the close button ends the dialog with a false DialogResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Valtero.Util;
using Valtero.DeviceControl;

namespace Valtero
{
    public partial class EditIconDialog : Window
    {
        /// <summary>
        /// Holds the FileInfo objects from the last folder scan; each refresh replaces the whole
        /// list instead of editing it.
        /// </summary>
        private ArrayList _imageFiles;
        private DeviceData _deviceData { get; set; }
        public string _iconFilePath { get; set; }
        public string _deviceName { get; set; }

        public EditIconDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An ArrayList raises no change notifications, so the DataContext is reset to the new list
        /// and Items.Refresh forces the list box to redraw.
        /// </summary>
        private void RefreshImageListBox()
        {
            _imageFiles = GetImageFileInfo();
            EditImageListBox.DataContext = _imageFiles;
            EditImageListBox.Items.Refresh();
        }

        private void WindowLoaded(object sender, EventArgs e)
        {
            RefreshImageListBox();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    CloseWindow();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Built-in icons come first, then custom icons, each in the order Directory.GetFiles
        /// returns them; only *.png files are listed, and a missing folder makes GetFiles throw.
        /// </summary>
        private ArrayList GetImageFileInfo()
        {
            ArrayList imageFiles = new ArrayList();

            VbUtil vbUtil = new VbUtil();

            string iconFolderPath = vbUtil.GetIconsFolderPath();
            string[] files = Directory.GetFiles(iconFolderPath, "*.png");
            foreach (string filePath in files)
            {
                FileInfo file = new FileInfo(filePath);
                imageFiles.Add(file);
            }

            iconFolderPath = vbUtil.GetCustomIconsFolderPath();
            files = Directory.GetFiles(iconFolderPath, "*.png");
            foreach (string filePath in files)
            {
                FileInfo file = new FileInfo(filePath);
                imageFiles.Add(file);
            }

            return imageFiles;
        }

        private void ButtonUploadIcon_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Select a icon";
            ofd.Filter = "Portable Network Graphic(.png)|*.png";

            if (ofd.ShowDialog() == true)
            {
                String selecteFilePath = ofd.FileName;
                BitmapImage bitmapImage = new BitmapImage();

                // A file that cannot be read as an image is refused with a message.
                try
                {
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new Uri(selecteFilePath);
                    bitmapImage.EndInit();
                }
                catch (Exception)
                {
                    new VbUtil().ShowMessageBoxOk(Properties.Resources.IconDialog_SelectAIcon, "");
                    return;
                }

                // PNGの保存
                BitmapEncoder encorder = new PngBitmapEncoder();
                // Whatever format the file was decoded from, it is written back through a
                // PngBitmapEncoder, so the stored file is always PNG.
                encorder.Frames.Add(BitmapFrame.Create(bitmapImage));

                VbUtil vbUtil = new VbUtil();

                string iconFolderPath = vbUtil.GetIconsFolderPath();

                // The target path is the icons folder path and the picked file's name
                // (SafeFileName has no directory part) joined by plain concatenation, with no
                // separator added here.
                iconFolderPath += ofd.SafeFileName;
                // An icon with the same file name is never overwritten, so a built-in icon stays.
                if (File.Exists(iconFolderPath))
                {
                    return;
                }
                using (FileStream stream = new FileStream(iconFolderPath, FileMode.Create))
                {
                    encorder.Save(stream);
                }

                RefreshImageListBox();
            }
        }

        private void ButtonDeleteIcon_Click(object sender, EventArgs e)
        {
            List<string> deleteList = new List<string>();

            // ToString on each selected FileInfo gives the path it was built from; the paths are
            // gathered first, so the deletion loop doesn't walk the live SelectedItems collection.
            foreach (var item in EditImageListBox.SelectedItems)
            {
                deleteList.Add(item.ToString());
            }

            // The selected icon files are deleted; the folders are then read again.
            foreach (var filePath in deleteList)
            {
                File.Delete(filePath);
            }

            RefreshImageListBox();
        }

        private void CloseWindow()
        {
            // Setting DialogResult on a window opened with ShowDialog closes it, and ShowDialog
            // then returns false.
            this.DialogResult = false;
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            CloseWindow();
        }
    }
}
