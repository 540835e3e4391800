/*
 * Runs DEVCON.exe as a child process with the given arguments and blocks until it exits. Both
 * helpers discard its output, and in debug mode they first print the directory and arguments.
 * Devcon takes an explicit working directory and returns immediately after exit. NewDevcon always
 * uses the current directory and then sleeps, giving device changes time to settle before the next
 * step.
 */
using CustomInstallDriverApp.Entitys;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CustomInstallDriverApp.Helpers
{
    /// <summary>
    /// 处理DEVCON工具操作
    /// </summary>
    public class DevconHelper
    {
        /// <summary>
        /// No pause follows the exit, so callers use it for a final rescan.
        /// </summary>
        public static void Devcon(InputValue inputValue, string directory, string arguments)
        {
            //创建 ProcessStartInfo 对象
            var startInfo = new ProcessStartInfo
            {
                WorkingDirectory = directory,
                FileName = "DEVCON.exe",
                Arguments = arguments,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = false//展示Devcon进度
            };
            if (inputValue.IsDebug)
            {
                Console.WriteLine("Directory:" + directory);
            }
            if (inputValue.IsDebug)
            {
                Console.WriteLine("Arguments:" + arguments);
            }
            using (var process = new Process { StartInfo = startInfo })
            {
                process.Start();
                // Reading stdout to the end before WaitForExit keeps DEVCON from stalling on a
                // full output pipe; the text itself is dropped.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
        }
        public static void NewDevcon(InputValue inputValue, string arguments, int sleep = 1000)
        {
            string directory = Directory.GetCurrentDirectory();
            //创建 ProcessStartInfo 对象
            var startInfo = new ProcessStartInfo
            {
                WorkingDirectory = directory,
                FileName = "DEVCON.exe",
                Arguments = arguments,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = false//展示Devcon进度
            };
            if (inputValue.IsDebug)
            {
                Console.WriteLine("Directory:" + directory);
            }
            if (inputValue.IsDebug)
            {
                Console.WriteLine("Arguments:" + arguments);
            }
            using (var process = new Process { StartInfo = startInfo })
            {
                process.Start();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
            // Default pause is 1000 ms; callers pass 2000 after device removals.
            Thread.Sleep(sleep);
        }
    }
}
