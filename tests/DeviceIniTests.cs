/*
 * Round-trips AllDeviceDataList through DeviceIni files kept in a new temp folder for each test
 * instance, which Dispose deletes with its contents. xUnit builds a new instance for each test, so
 * each test writes its own Devices.ini. The tests cover a full save and load, a second, shorter
 * save over the same file, and a load from a file that does not exist.
 */
using System;
using System.IO;
using Valtero.DeviceControl;
using Valtero.Util.Ini;
using Xunit;

namespace Valtero.Tests
{
    public class DeviceIniTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("valtero").FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string IniPath => Path.Combine(_folder, "Devices.ini");

        [Fact]
        public void SavedListsLoadBack()
        {
            // The icon path has a space and non-ASCII characters to check that they survive the
            // file; only the path is used, and no folder or file is created for it.
            string iconPath = Path.Combine(_folder, "my icons", "アイコン.png");
            var saved = new AllDeviceDataList();
            saved._input.Add(DeviceDataTests.MakeDevice("E0001", "Host", "192.168.201.10"));
            saved._input.Add(DeviceDataTests.MakeDevice("E0002", "Host", "192.168.201.11"));
            saved._output.Add(DeviceDataTests.MakeDevice("D0001", "Client", "192.168.201.50"));
            // This relative icon must come back with the same original string, while the absolute
            // one is only compared after Path.GetFullPath.
            saved._output[0]._icon = new Uri("icons/icon15_onbg.png", UriKind.Relative);
            var student = DeviceDataTests.MakeDevice("D0002", "Client", "192.168.201.51");
            student._groupName = "グループA";
            student._icon = new Uri(iconPath);
            student._operationType = OperationType.STUDENT_GROUP;
            student._osdEnable = true;
            saved._studentOutput.Add(student);
            saved._otherClassroomsOutput.Add(DeviceDataTests.MakeDevice("D0003", "Client", "192.168.201.52"));

            // A new DeviceIni reads the file back, so the values checked come from what the save
            // wrote.
            new DeviceIni(IniPath).SaveAllDeviceDataList(saved);
            var loaded = new DeviceIni(IniPath).LoadAllDeviceDataList();

            Assert.Equal(2, loaded._input.Count);
            Assert.Single(loaded._output);
            Assert.Single(loaded._studentOutput);
            Assert.Single(loaded._otherClassroomsOutput);
            Assert.True(saved._input[1].EqualData(loaded._input[1]));
            Assert.True(saved._output[0].EqualData(loaded._output[0]));
            Assert.Equal("icons/icon15_onbg.png", loaded._output[0]._icon.OriginalString);
            Assert.True(saved._otherClassroomsOutput[0].EqualData(loaded._otherClassroomsOutput[0]));
            var loadedStudent = loaded._studentOutput[0];
            Assert.True(student.EqualData(loadedStudent));
            Assert.Equal(OperationType.STUDENT_GROUP, loadedStudent._operationType);
            Assert.Equal("グループA", loadedStudent._groupName);
            Assert.Equal(iconPath, Path.GetFullPath(loadedStudent._icon.OriginalString));
            Assert.True(loadedStudent._osdEnable);
            // _no comes back as the "1." that MakeDevice set, and input[0], saved without an icon,
            // loads with a null icon.
            Assert.Equal("1.", loadedStudent._no);
            Assert.Null(loaded._input[0]._icon);
        }

        [Fact]
        public void ShorterListLoadsAtItsNewCount()
        {
            var saved = new AllDeviceDataList();
            saved._input.Add(DeviceDataTests.MakeDevice("E0001", "Host", "192.168.201.10"));
            saved._input.Add(DeviceDataTests.MakeDevice("E0002", "Host", "192.168.201.11"));
            new DeviceIni(IniPath).SaveAllDeviceDataList(saved);
            // Two entries are saved, then one over the same file; loading must use the count from
            // the second save and not read the leftover second entry.
            saved._input.RemoveAt(0);

            new DeviceIni(IniPath).SaveAllDeviceDataList(saved);
            var loaded = new DeviceIni(IniPath).LoadAllDeviceDataList();

            Assert.Equal("E0002", Assert.Single(loaded._input)._serialNumber);
        }

        [Fact]
        public void MissingFileLoadsEmptyLists()
        {
            // The file is never written, so loading must give four empty lists instead of
            // throwing.
            var loaded = new DeviceIni(Path.Combine(_folder, "none.ini")).LoadAllDeviceDataList();

            Assert.Empty(loaded._input);
            Assert.Empty(loaded._output);
            Assert.Empty(loaded._studentOutput);
            Assert.Empty(loaded._otherClassroomsOutput);
        }
    }
}
