/*
 * Moves selected DeviceData items between ListViews bound to DeviceDataList collections, and
 * removes devices from a list after sending each one a disable command over UDP. Each method walks
 * SelectedItems by index while removing items from the bound list. The two register methods skip
 * any device whose serial number or IP address is already registered and show a message for it.
 */
using Valtero.DeviceControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Valtero.Util
{
    /// <summary>
    /// 操作ウィンドウとアクティブラーニングの子画面でのリスト操作を管理
    /// </summary>
    public class ListDataControl
    {
        /// <summary>
        /// チェックボックスで選択された情報をリストに登録する
        /// </summary>
        /// <param name="sourceListView">切り取られる側のリストビュー</param>
        /// <param name="destinationListView">追加される側のリストビュー</param>
        public void RegisterDeviceByIsChecked(ListView sourceListView , ListView destinationListView)
        {
            // Both ListViews must use a DeviceDataList as ItemsSource; duplicates are checked
            // against the destination list only.
            var deviceDataList = sourceListView.SelectedItems;

            var sourceListViewDataList = sourceListView.ItemsSource as DeviceDataList;
            var destinationListViewDataList = destinationListView.ItemsSource as DeviceDataList;

            for (int i = 0; i < deviceDataList.Count; i++)
            {
                var data = deviceDataList[i] as DeviceData;
                // A match on either the serial number or the IP address counts as a duplicate.
                DeviceData repeatData = destinationListViewDataList.Where(w => w._serialNumber == data._serialNumber || w._ipAddress == data._ipAddress).FirstOrDefault();
                if(repeatData == null)
                {
                    // A fresh DeviceData is filled by SetDeviceData, so the fields it does not
                    // copy, such as colors and sizes, start from the default constructor.
                    DeviceData addData = new DeviceData();
                    addData.SetDeviceData(data);
                    addData._isChecked = false;

                    destinationListViewDataList.Add(addData);
                    sourceListViewDataList.Remove(data);

                    // Removing the item from the bound source list also drops it from
                    // SelectedItems, so the next selected item shifts into slot i and the index
                    // steps back.
                    i--;
                }
                else
                {
                    // A duplicate stays selected and stays in the source list, and the loop moves
                    // on to the next item.
                    VbUtil vb = new VbUtil();
                    vb.ShowMessageBoxOk(data._serialNumber + " / " + data._ipAddress + Valtero.Properties.Resources.Setting_AlreadyRegistered, Valtero.Properties.Resources.Setting_Error);
                }
            }
        }

        /// <summary>
        /// チェックボックスで選択された情報をリストに登録する
        /// </summary>
        /// <param name="sourceListView">切り取られる側のリストビュー</param>
        /// <param name="destinationListView">追加される側のリストビュー</param>
        /// <param name="allDeviceDataList">データを追加するリスト</param>
        public void RegisterDeviceByIsChecked(ListView sourceListView, ListView destinationListView, DeviceDataList allDeviceDataList, OperationType operationType = OperationType.DEVICE)
        {
            var deviceDataList = sourceListView.SelectedItems;

            var sourceListViewDataList = sourceListView.ItemsSource as DeviceDataList;
            var destinationListViewDataList = destinationListView.ItemsSource as DeviceDataList;

            VbUtil vb = new VbUtil();

            for (int i = 0; i < deviceDataList.Count; i++)
            {
                var data = deviceDataList[i] as DeviceData;
                // This overload checks against allDeviceDataList, the full registered set, instead
                // of the destination list.
                List<DeviceData> deviceWithEqualSerialAndIp = allDeviceDataList.Where(w => w._serialNumber == data._serialNumber || w._ipAddress == data._ipAddress).ToList();
                
                //  リスト内でシリアル番号、IPの被りがあるかチェック
                if (deviceWithEqualSerialAndIp.Count() <= 0)
                {
                    DeviceData sendData = new DeviceData();
                    sendData.SetDeviceData(data);
                    sendData._isChecked = false;

                    // A device registered as a student group gets the default group name as both
                    // its group and device name, plus a default icon from the icons folder.
                    if (operationType == OperationType.STUDENT_GROUP)
                    {
                        string defaultIconPath = vb.GetIconsFolderPath() + "icon12_onbg.png";
                        sendData._groupName = Valtero.Properties.Resources.Setting_GroupA;
                        sendData._deviceName = Valtero.Properties.Resources.Setting_GroupA;
                        sendData._icon = new Uri(defaultIconPath, UriKind.RelativeOrAbsolute);
                    }

                    // The same object goes into both the full list and the destination list, so
                    // later edits made through either list show in both.
                    allDeviceDataList.Add(sendData);
                    destinationListViewDataList.Add(sendData);
                    sourceListViewDataList.Remove(data);

                    i--;
                }
                else
                {
                    vb.ShowMessageBoxOk(data._serialNumber + " / " + data._ipAddress + Valtero.Properties.Resources.Setting_AlreadyRegistered, Valtero.Properties.Resources.Setting_Error);
                }
            }
        }


        /// <summary>
        /// 利用デバイス群のデータベースから削除処理を実行する
        /// </summary>
        /// <param name="destinationListview">操作対象</param>
        /// <param name="udp">UDP通信</param>
        public void DeleteDeviceListByIsChecked(ListView destinationListview, UdpPacket udp)
        {
            PacketMaker packetMaker = new PacketMaker();

            var deviceDataList = destinationListview.SelectedItems;
            var destinationListViewDataList = destinationListview.ItemsSource as DeviceDataList;

            for (int i = 0; i < deviceDataList.Count; i++)
            {
                var data = deviceDataList[i] as DeviceData;
                // The disable command is addressed to the device IP inside the packet, while the
                // datagram itself goes to the multicast group.
                udp.SendPacket(packetMaker.Make(data._ipAddress, "VW_BASIC_DISABLE", ""));
                destinationListViewDataList.Remove(data);
                // Every selected item is removed, so the index always steps back and the loop ends
                // once the selection is empty.
                i--;
            }
        }
    }
}
