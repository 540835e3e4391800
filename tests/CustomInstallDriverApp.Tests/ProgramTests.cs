/*
 * Runs the program's real entry point in-process and checks its exit codes and console output. A
 * helper swaps the console writer around each call. The last test puts a stubs folder first on
 * PATH and uses a temporary working folder, so the devcon calls are logged to a file there instead
 * of reaching real devices.
 */
using System;
using System.IO;
using Xunit;

namespace CustomInstallDriverApp.Tests
{
    /// <summary>
    /// 按程序启动的方式调用 Main（同一类中的测试依次执行，不会并行改动控制台、当前目录和 PATH）
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Invokes Main through reflection with the given arguments, capturing everything written
        /// to the console. The original writer is restored in finally, even when Main throws.
        /// </summary>
        private static int Run(out string output, params string[] args)
        {
            var console = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                var result = (int)typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { args });
                output = writer.ToString();
                return result;
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void BadArgumentsPrintInvalidAndReturnMinusOne()
        {
            // Four arguments, without the driver type, are rejected with -1.
            Assert.Equal(-1, Run(out var output, "INSTALL", "0", "MTK7612", "mtkwlan.inf"));
            Assert.Contains("Input args invalid", output);
        }

        [Fact]
        public void IsHasDeviceWithoutDeviceReturnsMinusTwo()
        {
            // On a machine without the device, the presence check returns -2.
            Assert.Equal(-2, Run(out _, "ISHASDEVICE", "0", "MTK7961", "mtkwlan.inf", "W"));
        }

        [Fact]
        public void UnknownChipPrintsTypeNotFoundAndReturnsZero()
        {
            // The driver class is looked up by the chip name, so an unknown chip prints the
            // missing type name and still exits with 0.
            Assert.Equal(0, Run(out var output, "INSTALL", "0", "MTK0000", "mtkwlan.inf", "W"));
            Assert.Contains("类型未找到:CustomInstallDriverApp.Drivers.Driver_MTK0000", output);
        }

        [Fact]
        public void UninstallWithoutDeviceRescansTwice()
        {
            var stubs = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up the parent folders from the test output folder until one contains a stubs
            // folder.
            while (!Directory.Exists(Path.Combine(stubs.FullName, "stubs")))
            {
                stubs = stubs.Parent;
            }
            var folder = Directory.CreateTempSubdirectory().FullName;
            var currentDirectory = Directory.GetCurrentDirectory();
            var path = Environment.GetEnvironmentVariable("PATH");
            Directory.SetCurrentDirectory(folder);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs.FullName, "stubs") + Path.PathSeparator + path);
            try
            {
                // Uninstall with no device attached should make only two devcon calls, both
                // rescans, and the log is read after Main returns.
                Assert.Equal(0, Run(out _, "UNINSTALL", "0", "MTK7612", "mtkwlan.inf", "W"));
                // DEVCON 调用结束后才返回
                Assert.Equal(new[] { "rescan", "rescan" }, File.ReadAllLines(Path.Combine(folder, "devcon.log")));
            }
            finally
            {
                // The working directory and PATH are restored before the delete, so the temp
                // folder is no longer the working directory when it is removed.
                Directory.SetCurrentDirectory(currentDirectory);
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(folder, true);
            }
        }
    }
}
