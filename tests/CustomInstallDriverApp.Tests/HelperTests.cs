/*
 * Checks how InputValue turns the argument array into driver settings, and how
 * FileHelper.GetFileNames lists files. Arguments go in the order function, debug flag, chip, inf
 * name and driver type, with an optional driver name and SelectId after them.
 */
using CustomInstallDriverApp.Entitys;
using CustomInstallDriverApp.Helpers;
using System.IO;
using Xunit;

namespace CustomInstallDriverApp.Tests
{
    public class HelperTests
    {
        [Theory]
        [InlineData("MTK7612", "PID_7612", "802.11ac Wireless LAN Card")]
        [InlineData("MTK091", "PID_091A", "MediaTek Wi-Fi 6/6E Wireless USB LAN Card")]
        [InlineData("MTK7961", "PID_7961", "MediaTek Wi-Fi 6/6E Wireless USB LAN Card")]
        public void InputValueSetsDriverFromChipAndType(string chip, string driverId, string wifiName)
        {
            // Spaces and lower case are accepted in the function and chip arguments, and the
            // parsed values come back trimmed and upper-cased; "w" selects the Wi-Fi settings.
            var wifi = new InputValue(new[] { " install ", "0", " " + chip.ToLower() + " ", "mtkwlan.inf", "w" });
            Assert.Equal("INSTALL", wifi.Function);
            Assert.Equal(chip, wifi.CpuType);
            Assert.Equal(driverId, wifi.DriverId);
            Assert.Equal(wifiName, wifi.DriverName);
            Assert.Equal("ComponentId", wifi.RegisKey);

            // With "B" the chip still decides DriverId, but the name and registry key switch to
            // Bluetooth. SelectId stays null when only five arguments are given.
            var bluetooth = new InputValue(new[] { "UNINSTALL", "0", chip, "mtkbt.inf", "B" });
            Assert.Equal(driverId, bluetooth.DriverId);
            Assert.Equal("MediaTek Bluetooth Adapter", bluetooth.DriverName);
            Assert.Equal("MatchingDeviceId", bluetooth.RegisKey);
            Assert.Null(bluetooth.SelectId);
        }

        [Fact]
        public void InputValueTakesDriverNameAndSelectIdOverrides()
        {
            // "1" turns on debug, and the sixth and seventh arguments replace the default driver
            // name and SelectId.
            var inputValue = new InputValue(new[] { "INSTALL", "1", "MTK091", "mtkwlan.inf", "W", "My Card", "PID_091A&MI_03" });
            Assert.True(inputValue.IsDebug);
            Assert.Equal("My Card", inputValue.DriverName);
            Assert.Equal("PID_091A&MI_03", inputValue.SelectId);
        }

        [Fact]
        public void GetFileNamesListsFilesOfFolderByExtension()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                var inf = Path.Combine(folder, "oem1.inf");
                File.WriteAllText(inf, "");
                File.WriteAllText(Path.Combine(folder, "oem1.PNF"), "");

                // Only the file matching the extension is listed, so the .PNF file is excluded.
                Assert.Equal(new[] { inf }, FileHelper.GetFileNames(folder, ".inf"));
                // Given a file path and no extension, the call yields both files in that folder.
                Assert.Equal(2, FileHelper.GetFileNames(inf).Count);
                // A folder that does not exist gives null rather than an empty list.
                Assert.Null(FileHelper.GetFileNames(Path.Combine(folder, "missing")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
