/*
 * Checks that the firmware upload thread body finishes without throwing when the firmware file
 * does not exist. An UpdateSelectedFirmware is created without running its constructor, its two
 * private fields are set by reflection, and the parameterless private UploadFilesToRemoteUrl runs
 * directly on the test thread.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Valtero.Common;
using Xunit;

namespace Valtero.Tests
{
    public class FirmwareTests
    {
        [Fact]
        public void UploadThreadSurvivesAMissingFile()
        {
            // The constructor needs the WPF window, so the upload thread's own fields are set directly.
            var upload = (UpdateSelectedFirmware)RuntimeHelpers.GetUninitializedObject(typeof(UpdateSelectedFirmware));
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(UpdateSelectedFirmware).GetField("selectedDevice", flags)
                .SetValue(upload, DeviceDataTests.MakeDevice("E0001", "Host", "127.0.0.1"));
            typeof(UpdateSelectedFirmware).GetField("FirmwareFile", flags)
                .SetValue(upload, Path.Combine(Path.GetTempPath(), "missing", "S600-OP-E_V01_20200101.tgz"));
            // Type.EmptyTypes selects the overload with no parameters; any exception thrown inside
            // arrives wrapped in TargetInvocationException, which Record.Exception would still
            // catch.
            var threadStart = typeof(UpdateSelectedFirmware).GetMethod("UploadFilesToRemoteUrl", flags, Type.EmptyTypes);

            Assert.Null(Record.Exception(() => threadStart.Invoke(upload, null)));
        }
    }
}
