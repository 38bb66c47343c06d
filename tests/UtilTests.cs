/*
 * Tests VbUtil's flag reading and IP and port validation, plus the two input limiters
 * FastInputDefence and DeviceCommandDelay.
 */
using Valtero.RelationMode;
using Valtero.Util;
using Xunit;

namespace Valtero.Tests
{
    public class UtilTests
    {
        private readonly VbUtil _vbUtil = new VbUtil();

        [Fact]
        public void StringToBoolReadsSavedFlags()
        {
            // The one-argument form reads "1" as false, but the two-argument form reads it as
            // true; "n" is false even with a true default, and text it does not recognise takes
            // the given default.
            Assert.True(_vbUtil.StringToBool("Y"));
            Assert.False(_vbUtil.StringToBool("1"));
            Assert.True(_vbUtil.StringToBool("1", false));
            Assert.False(_vbUtil.StringToBool("n", true));
            Assert.True(_vbUtil.StringToBool("maybe", true));
            Assert.False(_vbUtil.StringToBool("maybe", false));
        }

        [Theory]
        [InlineData("192.168.201.10", true)]
        [InlineData("111", false)]
        [InlineData("127.0.0.1", false)]
        [InlineData("0.0.0.0", false)]
        [InlineData("192.168.201", false)]
        public void CheckValidIpAdress(string ip, bool valid)
        {
            // Loopback and all-zero addresses are rejected along with short or malformed strings.
            Assert.Equal(valid, _vbUtil.CheckValidIpAdress(ip));
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("65535", true)]
        [InlineData("0", false)]
        [InlineData("65536", false)]
        [InlineData("port", false)]
        [InlineData("", false)]
        public void CheckValidPort(string port, bool valid)
        {
            // Valid ports run from 1 to 65535; zero, 65536, words and empty text are rejected.
            Assert.Equal(valid, _vbUtil.CheckValidPort(port));
        }

        [Fact]
        public void SixthInputWithinFiveSecondsIsFast()
        {
            // Five calls in quick succession pass and the sixth is flagged.
            var fastInputDefence = new FastInputDefence();
            for (int i = 0; i < 5; i++)
            {
                Assert.False(fastInputDefence.CheckFastInput());
            }
            Assert.True(fastInputDefence.CheckFastInput());
        }

        [Fact]
        public void DeviceCommandDelayHoldsBackRepeats()
        {
            var delay = new DeviceCommandDelay();

            // The second call falls inside DELAY_SECONDS and returns true without restarting the
            // window; another address has its own entry and passes.
            Assert.False(delay.IsDeviceDelay("192.168.201.50"));
            Assert.True(delay.IsDeviceDelay("192.168.201.50"));
            Assert.False(delay.IsDeviceDelay("192.168.201.51"));
        }
    }
}
