/*
 * Tests DeviceData's comparison, merge and naming rules and AllDeviceDataList's ordering, using
 * devices from MakeDevice, which the INI tests also use.
 */
using System;
using System.Linq;
using Valtero.DeviceControl;
using Xunit;

namespace Valtero.Tests
{
    public class DeviceDataTests
    {
        /// <summary>
        /// Fills every saved field from serial, type and address; the MAC ends with the serial's
        /// last two characters, so a serial shorter than two characters makes Substring throw.
        /// </summary>
        internal static DeviceData MakeDevice(string serial, string type, string ipAddress)
        {
            return new DeviceData
            {
                _no = "1.",
                _serialNumber = serial,
                _macAddress = "00:11:22:33:44:" + serial.Substring(serial.Length - 2),
                _deviceType = type,
                _deviceName = "Name " + serial,
                _ipAddress = ipAddress,
                _subnet = "255.255.255.0",
                _gateway = "192.168.201.1",
                _multicastIp = "225.100.0.1",
                _ipMode = "static",
                _bitrate = "8000",
                _firmwareVersion = "V01",
                _sourceIp = "192.168.201.10",
                _groupName = "",
            };
        }

        [Fact]
        public void EqualDataIgnoresNumberIconAndCheck()
        {
            var device = MakeDevice("E0001", "Host", "192.168.201.10");
            var other = MakeDevice("E0001", "Host", "192.168.201.10");
            // _no, _icon and _isChecked differ while every other field matches, so EqualData must
            // ignore these three; changing _sourceIp afterwards shows that it still compares the
            // real data.
            other._no = "2.";
            other._icon = new Uri("icon.png", UriKind.Relative);
            other._isChecked = true;

            Assert.True(device.EqualData(other));

            other._sourceIp = "192.168.201.11";
            Assert.False(device.EqualData(other));
        }

        [Fact]
        public void UpdateDeviceDataKeepsIdentityIconAndGroup()
        {
            var device = MakeDevice("D0001", "Client", "192.168.201.50");
            device._icon = new Uri("icon.png", UriKind.Relative);
            device._operationType = OperationType.STUDENT_GROUP;
            device._groupName = "A";
            var reply = MakeDevice("D0002", "Client", "192.168.201.60");
            reply._no = "5.";
            reply._firmwareVersion = "V02";

            // The reply has another serial and number; the asserts require UpdateDeviceData to
            // copy address and firmware but keep the updated device's serial, number, icon,
            // operation type and group.
            device.UpdateDeviceData(reply);

            Assert.Equal("D0001", device._serialNumber);
            Assert.Equal("1.", device._no);
            Assert.Equal("icon.png", device._icon.ToString());
            Assert.Equal(OperationType.STUDENT_GROUP, device._operationType);
            Assert.Equal("A", device._groupName);
            Assert.Equal("192.168.201.60", device._ipAddress);
            Assert.Equal("V02", device._firmwareVersion);
        }

        [Fact]
        public void FullNameMarksEncoderAndDecoder()
        {
            // Host gives the [E] prefix and Client gives [D], followed by address, name and serial
            // joined by '/'.
            Assert.Equal("[E]192.168.201.10/Name E0001/E0001", MakeDevice("E0001", "Host", "192.168.201.10").GetFullName());
            Assert.Equal("[D]192.168.201.50/Name D0001/D0001", MakeDevice("D0001", "Client", "192.168.201.50").GetFullName());
        }

        [Fact]
        public void AllDeviceDataListKeepsItsOrder()
        {
            // Lists are filled in reverse, and addresses 1 to 6 mark each device's expected place:
            // search input, input, search output, output, student output, then other classrooms.
            var all = new AllDeviceDataList();
            all._otherClassroomsOutput.Add(MakeDevice("S0006", "Client", "6"));
            all._studentOutput.Add(MakeDevice("S0005", "Client", "5"));
            all._output.Add(MakeDevice("S0004", "Client", "4"));
            all._searchOutput.Add(MakeDevice("S0003", "Client", "3"));
            all._input.Add(MakeDevice("S0002", "Host", "2"));
            all._searchInput.Add(MakeDevice("S0001", "Host", "1"));

            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, all.GetAllDeviceDataList().Select(d => d._ipAddress));
        }
    }
}
