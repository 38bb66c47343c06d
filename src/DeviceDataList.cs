/*
 * Keeps device data in seven observable lists, one for each role: input, output, all output,
 * search input, search output, student output and other-classroom output. The combined getters
 * build a fresh DeviceDataList by appending whole lists in a fixed order: search input, input,
 * search output, output, student output, then other-classroom output. Every getter except
 * GetAllDeviceDataList skips the search and other-classroom lists in stand-alone mode and then
 * removes each entry whose _state isn't Setting_On. The getters only read the stored lists and
 * never change them.
 */
using Valtero.DeviceControl;
using Valtero.Util;
using System.Collections.ObjectModel;
using System.Linq;


namespace Valtero
{
    /// <summary>
    /// An ObservableCollection raises change notifications when items are added or removed, so a
    /// bound view follows these lists.
    /// </summary>
    public class DeviceDataList : ObservableCollection<DeviceData>
    {
    }

    public class AllDeviceDataList
    {
        public DeviceDataList _input { get; set; }              // 入力機器のデバイスデータ
        public DeviceDataList _output { get; set; }             // 出力機器のデバイスデータ
        public DeviceDataList _allOutput { get; set; }          // 出力機器（入力条件による検索から外したVisibleな機器）のデバイスデータ
        public DeviceDataList _searchInput { get; set; }        // （入力条件検索用）のデバイスデータ
        public DeviceDataList _searchOutput { get; set; }       // （入力条件検索用）のデバイスデータ
        public DeviceDataList _studentOutput { get; set; }      // 出力機器（生徒機器）のデバイスデータ
        public DeviceDataList _otherClassroomsOutput { get; set; } // 出力機器（他教室機器）のデバイスデータ


        /// <summary>
        /// Every list starts empty rather than null, so the getters can enumerate each one without
        /// checks.
        /// </summary>
        public AllDeviceDataList()
        {
            _input = new DeviceDataList();
            _output = new DeviceDataList();
            _allOutput = new DeviceDataList();
            _searchInput = new DeviceDataList();
            _searchOutput = new DeviceDataList();
            _studentOutput = new DeviceDataList();
            _otherClassroomsOutput = new DeviceDataList();
        }

        /// <summary>
        /// Appends each source item to the end of destination in source order and keeps what
        /// destination already holds; duplicates aren't filtered, so an item held in two lists
        /// appears twice.
        /// </summary>
        public void CopyDeviceDataList(DeviceDataList source, DeviceDataList destination)
        {
            foreach (var item in source)
            {
                destination.Add(item);
            }
        }

        /// <summary>
        /// Unlike the other getters it applies neither the application-type check nor the state
        /// filter, so it returns every entry of the six lists; _allOutput is not among them.
        /// </summary>
        public DeviceDataList GetAllDeviceDataList()
        {
            DeviceDataList deviceDataList = new DeviceDataList();

            CopyDeviceDataList(_searchInput, deviceDataList);
            CopyDeviceDataList(_input, deviceDataList);
            CopyDeviceDataList(_searchOutput, deviceDataList);
            CopyDeviceDataList(_output, deviceDataList);
            CopyDeviceDataList(_studentOutput, deviceDataList);
            CopyDeviceDataList(_otherClassroomsOutput, deviceDataList);

            return deviceDataList;
        }

        /// <summary>
        /// In stand-alone mode the search and other-classroom lists are left out; after
        /// that only entries whose _state equals Setting_On are kept.
        /// </summary>
        public DeviceDataList GetAllDeviceDataListWhereStateOn()
        {
            // The application type is read again before each optional list; for example, in
            // stand-alone mode with _input [A on, B off] and _output [C on] and the other lists
            // empty, the result is [A, C].
            DeviceDataList deviceDataList = new DeviceDataList();

            var applicationTypeControl = new ApplicationTypeControl();
            if (applicationTypeControl.GetApplicationType() != ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                CopyDeviceDataList(_searchInput, deviceDataList);
            }
            CopyDeviceDataList(_input, deviceDataList);
            if (applicationTypeControl.GetApplicationType() != ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                CopyDeviceDataList(_searchOutput, deviceDataList);
            }
            CopyDeviceDataList(_output, deviceDataList);
            CopyDeviceDataList(_studentOutput, deviceDataList);
            if (applicationTypeControl.GetApplicationType() != ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                CopyDeviceDataList(_otherClassroomsOutput, deviceDataList);
            }

            // The entries to drop are collected into a separate list first, because removing from
            // the collection while Where is still enumerating it would invalidate the enumeration.
            var deleteList = deviceDataList.Where(w => w._state != Properties.Resources.Setting_On).ToList();
            foreach (var d in deleteList)
            {
                // Remove takes out the first matching occurrence; an entry present twice also
                // appears twice in deleteList, so every copy goes.
                deviceDataList.Remove(d);
            }

            return deviceDataList;
        }

        /// <summary>
        /// Search input is added only outside stand-alone mode, ahead of input; inactive
        /// entries are dropped.
        /// </summary>
        public DeviceDataList GetInputDeviceDataList()
        {
            // Example: outside stand-alone mode, _searchInput [S on] and _input [A on, B off] give
            // [S, A]; in stand-alone mode the same lists give [A].
            DeviceDataList deviceDataList = new DeviceDataList();

            var applicationTypeControl = new ApplicationTypeControl();
            if (applicationTypeControl.GetApplicationType() != ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                CopyDeviceDataList(_searchInput, deviceDataList);
            }
            CopyDeviceDataList(_input, deviceDataList);

            var deleteList = deviceDataList.Where(w => w._state != Properties.Resources.Setting_On).ToList();
            foreach (var d in deleteList)
            {
                deviceDataList.Remove(d);
            }

            return deviceDataList;
        }

        /// <summary>
        /// Student output is always included, while search and other-classroom outputs are not
        /// included in stand-alone mode. Inactive entries are dropped.
        /// </summary>
        public DeviceDataList GetOutputDeviceDataList()
        {
            // Example: outside stand-alone mode, _searchOutput [S on], _output [O off],
            // _studentOutput [T on] and _otherClassroomsOutput [R on] give [S, T, R]; in
            // stand-alone mode they give [T].
            DeviceDataList deviceDataList = new DeviceDataList();

            var applicationTypeControl = new ApplicationTypeControl();
            if (applicationTypeControl.GetApplicationType() != ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                CopyDeviceDataList(_searchOutput, deviceDataList);
            }
            CopyDeviceDataList(_output, deviceDataList);
            CopyDeviceDataList(_studentOutput, deviceDataList);
            if (applicationTypeControl.GetApplicationType() != ApplicationTypeControl.ApplicationType.STAND_ALONE)
            {
                CopyDeviceDataList(_otherClassroomsOutput, deviceDataList);
            }

            // Same filter as the other getters: only entries whose _state equals the Setting_On
            // resource string survive.
            var deleteList = deviceDataList.Where(w => w._state != Properties.Resources.Setting_On).ToList();
            foreach (var d in deleteList)
            {
                deviceDataList.Remove(d);
            }

            return deviceDataList;
        }
    }
}
