/*
 * Lets the user pick one of two fixed group icons, group A and group B, for the DeviceData passed
 * to the constructor. The constructor builds the choices and binds them to the list box. The load
 * handler then preselects the choice whose name matches the device's current group, and each
 * selection copies its icon path and group name into the public properties. Enter or the accept
 * button closes the dialog with DialogResult true, and the cancel button closes it with false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valtero.Util;
using Valtero.DeviceControl;
using Valtero.Properties;

namespace Valtero
{
    public partial class GroupIconDialog : Window
    {
        private DeviceData _deviceData { get; set; }
        public string _iconFilePath { get; set; }
        public string _groupName { get; set; }

        public List<GroupImage> _imageFiles;


        public GroupIconDialog(DeviceData deviceData)
        {
            InitializeComponent();

            _deviceData = deviceData;

            _imageFiles = GetImageFileInfo();
            ImageListBox.DataContext = _imageFiles;
        }

        private void WindowLoaded(object sender, EventArgs e)
        {
            foreach (var item in ImageListBox.Items)
            {
                var groupImage = item as GroupImage;

                // A device with a null or empty group name leaves the list unselected; because the
                // check sits inside the loop, it ends the loop on its first pass.
                if (_deviceData._groupName is null || _deviceData._groupName == "")
                    break;

                if (groupImage._groupName == _deviceData._groupName)
                {
                    ImageListBox.SelectedItem = item;
                    break;
                }
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    AcceptWindow();
                    break;
                default:
                    break;
            }
        }

        private void ListBoxImage_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var list = (ListBox)sender;

            // SelectedIndex is -1 when nothing is selected, and in that case the last chosen
            // values are kept.
            int selectIndex = list.SelectedIndex;
            if (selectIndex >= 0)
            {
                var selectItem = list.SelectedItem as GroupImage;

                if (selectItem is not null)
                {
                    // The URI's string form is stored; it is the icons folder path plus the file
                    // name, relative or absolute as that path is.
                    _iconFilePath = selectItem._icon.ToString();
                    _groupName = selectItem._groupName;
                }
            }
        }

        private List<GroupImage> GetImageFileInfo()
        {
            List<GroupImage> imageFiles = new List<GroupImage>();
            VbUtil vbUtil = new VbUtil();

            // The group labels come from string resources, so the match against
            // _deviceData._groupName in WindowLoaded depends on the device holding the same
            // resource text.
            string iconFilePath = vbUtil.GetIconsFolderPath() + "icon12_onbg.png";
            Uri uri = new Uri(iconFilePath, UriKind.RelativeOrAbsolute);
            GroupImage image = new GroupImage(uri, Properties.Resources.Setting_GroupA);
            imageFiles.Add(image);

            iconFilePath = vbUtil.GetIconsFolderPath() + "icon15_onbg.png";
            uri = new Uri(iconFilePath, UriKind.RelativeOrAbsolute);
            image = new GroupImage(uri, Properties.Resources.Setting_GroupB);
            imageFiles.Add(image);

            return imageFiles;
        }

        private void AcceptWindow()
        {
            this.DialogResult = true;
        }

        private void CancelWindow()
        {
            this.DialogResult = false;
        }

        private void ButtonAccept_Click(object sender, EventArgs e)
        {
            AcceptWindow();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            CancelWindow();
        }


        /// <summary>
        /// Pairs an icon URI with the group name it stands for.
        /// </summary>
        public class GroupImage
        {
            public Uri _icon { get; set; }
            public string _groupName { get; set; }
            public GroupImage(Uri icon, string groupName)
            {
                _icon = icon;
                _groupName = groupName;
            }
        }
    }
}
