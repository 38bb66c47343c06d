/*
 * Tests how received packets split into sender, destination, command and data, how that data fills
 * DeviceData fields, and the text of the search request.
 */
using System;
using Valtero.DeviceControl;
using Xunit;

namespace Valtero.Tests
{
    public class PacketTests
    {
        [Fact]
        public void HostReplyGivesSenderCommandAndDeviceFields()
        {
            // The packet shape is [sender][destination]COMMAND=data; the trailing NUL characters
            // must not reach the firmware field.
            var packet = new ConvertReceiveData("[192.168.201.10][PC]RESPONSE_GET_NETWORK_INFO="
                + "E0001/00:11:22:33:44:55/Host/-/192.168.201.10/192.168.201.1/255.255.255.0/225.100.0.1/static/8000/V01_20200101\0\0");
            var device = new DeviceData(packet._data);

            Assert.Equal("192.168.201.10", packet._sender);
            Assert.Equal("PC", packet._destination);
            Assert.Equal("RESPONSE_GET_NETWORK_INFO", packet._command);
            Assert.Equal("E0001", device._serialNumber);
            Assert.Equal("Host", device._deviceType);
            Assert.Equal("192.168.201.10", device._ipAddress);
            Assert.Equal("192.168.201.1", device._gateway);
            Assert.Equal("255.255.255.0", device._subnet);
            Assert.Equal("225.100.0.1", device._multicastIp);
            Assert.Equal("static", device._ipMode);
            Assert.Equal("8000", device._bitrate);
            Assert.Equal("V01_20200101", device._firmwareVersion);
            Assert.Equal(OperationType.DEVICE, device._operationType);
        }

        [Fact]
        public void ClientReplyGivesSourceAndFirmware()
        {
            // Fields 9 to 16 of a Client reply are not asserted; the source address (index 17) and
            // firmware (index 18) are, and bitrate stays null.
            var packet = new ConvertReceiveData("[192.168.201.50][PC]RESPONSE_GET_NETWORK_INFO="
                + "D0001/00:11:22:33:44:66/Client/-/192.168.201.50/192.168.201.1/255.255.255.0/225.100.0.2/dhcp"
                + "/9/10/11/12/13/14/15/16/192.168.201.10/V02_20200202\0");
            var device = new DeviceData(packet._data);

            Assert.Equal("Client", device._deviceType);
            Assert.Equal("dhcp", device._ipMode);
            Assert.Equal("192.168.201.10", device._sourceIp);
            Assert.Equal("V02_20200202", device._firmwareVersion);
            Assert.Null(device._bitrate);
        }

        [Theory]
        [InlineData("RESPONSE_GET_NETWORK_INFO=data")]
        [InlineData("[192.168.201.10]RESPONSE_GET_NETWORK_INFO=data")]
        [InlineData("[192.168.201.10][PC]RESPONSE_GET_NETWORK_INFO")]
        public void MalformedPacketThrowsFormatException(string packet)
        {
            // Each case drops one part: both bracketed addresses, the destination bracket, or the
            // '=' before the data.
            Assert.Throws<FormatException>(() => new ConvertReceiveData(packet));
        }

        [Theory]
        [InlineData("E0001/mac/Host/-/192.168.201.10/gw/mask/225.100.0.1")]
        [InlineData("E0001/mac/Host/-/192.168.201.10/gw/mask/225.100.0.1/static/8000")]
        [InlineData("D0001/mac/Client/-/192.168.201.50/gw/mask/225.100.0.2/dhcp/9/10/11/12/13/14/15/16/192.168.201.10")]
        public void DeviceDataWithTooFewFieldsThrowsFormatException(string data)
        {
            // The Host cases have 8 and 10 of the 11 fields in the valid Host reply, and the
            // Client case has 18 of 19.
            Assert.Throws<FormatException>(() => new DeviceData(data));
        }

        [Fact]
        public void PacketMakerMakesTheSearchRequest()
        {
            // A request with empty data still ends in '='.
            Assert.Equal("[PC][ALL]REQUEST_GET_NETWORK_INFO=", new PacketMaker().Make("ALL", "REQUEST_GET_NETWORK_INFO", ""));
        }
    }
}
