/*
 * Runs the same install, uninstall and presence logic as Driver_MTK091, keyed to PID_7612 instead.
 * A DEVCON rescan comes first, then WMI decides between a device-present path and a device-absent
 * path. The device-present path clears the driver bound under the Class registry key plus stale
 * MediaTek INFs, then stages and applies the bundled INF. The device-absent path only purges stale
 * INFs and stages the package on INSTALL. The order matters: removal and rescans happen before
 * staging, so the update binds the fresh package.
 */
using CustomInstallDriverApp.Api;
using CustomInstallDriverApp.Helpers;
using CustomInstallDriverApp.Entitys;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace CustomInstallDriverApp.Drivers
{
    //MTK7612 驱动安装执行逻辑
    public class Driver_MTK7612
    {
        /// <summary>
        /// Result is -2 when ISHASDEVICE finds no device and 0 in all other cases; install and
        /// uninstall errors appear only on the console.
        /// </summary>
        public int Start(InputValue inputValue)
        {
            var destinationInfName = string.Empty;
            var classKeyPath = "SYSTEM\\CurrentControlSet\\Control\\Class";
            var bufferSize = 0;
            var localHardwareId = string.Empty;
            var localInfName = string.Empty;
            // Both ids are PID_7612 for every driver type, so SelectId resolves to "PID_7612"
            // unless a seventh argument supplies another value.
            var selectId = inputValue.DriverType.Equals("W") ? "PID_7612" : "PID_7612";
            var comparaId = inputValue.DriverType.Equals("W") ? "PID_7612" : "PID_7612";
            var FullPath = Directory.GetCurrentDirectory() + "\\" + inputValue.InfName.Trim();
            // 定义一个列表来存储找到的文件名
            var infNames = new List<string>();
            if (inputValue.Function.Equals("ISHASDEVICE"))
            {
                var result = DriverHelper.IsHasDevice(inputValue.DriverId);
                if (!result)
                {
                    return -2;
                }
                return 0;
            }
            DevconHelper.NewDevcon(inputValue, "rescan");
            if (DriverHelper.IsHasDevice(inputValue.DriverId))
            {
                if (string.IsNullOrEmpty(inputValue.SelectId))
                {
                    // Detection runs only for an empty SelectId; because both candidates are
                    // equal, the WMI queries inside only decide between identical answers.
                    inputValue.SelectId = DriverHelper.GetSelectId(selectId, comparaId);
                }
                localHardwareId = DriverHelper.GetHardwareID(inputValue);
                if (inputValue.Function.Equals("INSTALL"))
                {
                    var hardwareId = string.Empty;
                    // A true result means a Class entry's values contain DriverName, e.g.
                    // "802.11ac Wireless LAN Card" for type W; its InfPath and hardware id drive
                    // the delete and remove commands.
                    if (RegistryHelper.ReadRegistValue(inputValue, classKeyPath, out localInfName, out hardwareId))//已安装
                    {
                        DevconHelper.NewDevcon(inputValue, "-f dp_delete " + localInfName);
                        DevconHelper.NewDevcon(inputValue, "Remove \"" + hardwareId + "\"");
                        DevconHelper.NewDevcon(inputValue, "rescan");
                    }
                    // Scans every file under C:\Windows\INF whose name contains ".inf" and deletes
                    // each one mentioning both SelectId and "MediaTek".
                    infNames = FileHelper.GetInfFile(FileHelper.GetFileNames(@"C:\Windows\INF", ".inf"), inputValue.SelectId, "MediaTek");
                    foreach (var name in infNames)
                    {
                        DevconHelper.NewDevcon(inputValue, "-f dp_delete " + name);
                    }

                    if (DriverHelper.IsInstalled(inputValue))
                    {
                        DevconHelper.NewDevcon(inputValue, "rescan");
                        localHardwareId = DriverHelper.GetHardwareID(inputValue);
                        // The longer wait gives the removal time to settle before the rescan that
                        // precedes staging.
                        DevconHelper.NewDevcon(inputValue, "Remove \"" + localHardwareId + "\"", 2000);
                    }

                    DevconHelper.NewDevcon(inputValue, "rescan");
                    if (!InstallApi.SetupCopyOEMInf(
                          FullPath,
                          "",
                          OemSourceMediaType.SPOST_NONE,
                          OemCopyStyle.SP_COPY_NEWER_ONLY,
                          ref destinationInfName,
                          bufferSize,
                          ref bufferSize,
                          null
                          ))
                    {
                        Console.WriteLine("error code: " + new Win32Exception(Marshal.GetLastWin32Error()).Message);
                    }
                    else
                    {
                        // localHardwareId holds either the value read before cleanup or, if an
                        // entry survived the purge, the value re-read just before removal.
                        DevconHelper.NewDevcon(inputValue, $"update {inputValue.InfName} \"{localHardwareId}\"");
                    }

                }
                if (inputValue.Function.Equals("UNINSTALL"))
                {
                    var hardwareId = string.Empty;
                    if (RegistryHelper.ReadRegistValue(inputValue, classKeyPath, out localInfName, out hardwareId))
                    {
                        DevconHelper.NewDevcon(inputValue, "-f dp_delete " + localInfName);
                        DevconHelper.NewDevcon(inputValue, "Remove \"" + hardwareId + "\"");
                        DevconHelper.NewDevcon(inputValue, "rescan");
                    }
                    // Catches an entry that still matches DriverName after the first removal; the
                    // rescan follows the removal here, unlike the install branch.
                    if (DriverHelper.IsInstalled(inputValue))
                    {
                        localHardwareId = DriverHelper.GetHardwareID(inputValue);
                        DevconHelper.NewDevcon(inputValue, "Remove \"" + localHardwareId + "\"", 2000);
                        DevconHelper.NewDevcon(inputValue, "rescan");
                    }
                    infNames = FileHelper.GetInfFile(FileHelper.GetFileNames(@"C:\Windows\INF", ".inf"), inputValue.SelectId, "MediaTek");
                    foreach (var name in infNames)
                    {
                        DevconHelper.NewDevcon(inputValue, "-f dp_delete " + name);
                    }
                }
            }
            else
            {
                // No device means no hardware id to update, so INSTALL only cleans up and stages;
                // other functions do nothing here.
                if (inputValue.Function.Equals("INSTALL"))
                {
                    //手动安装
                    infNames = FileHelper.GetInfFile(FileHelper.GetFileNames(@"C:\Windows\INF", ".inf"), selectId, "MediaTek");
                    if (infNames.Count <= 0)
                    {
                        InstallApi.SetupCopyOEMInf(
                          FullPath,
                          "",
                          OemSourceMediaType.SPOST_NONE,
                          OemCopyStyle.SP_COPY_NEWER_ONLY,
                          ref destinationInfName,
                          bufferSize,
                          ref bufferSize,
                          null
                          );
                    }
                    else
                    {
                        foreach (var name in infNames)
                        {
                            DevconHelper.NewDevcon(inputValue, "-f dp_delete " + name);
                        }
                        InstallApi.SetupCopyOEMInf(
                          FullPath,
                          "",
                          OemSourceMediaType.SPOST_NONE,
                          OemCopyStyle.SP_COPY_NEWER_ONLY,
                          ref destinationInfName,
                          bufferSize,
                          ref bufferSize,
                          null
                          );
                    }
                }
            }
            //退出进行进行设备扫描
            DevconHelper.Devcon(inputValue, Directory.GetCurrentDirectory(), "rescan");
            // Debug runs wait for a key so the output can be read before the window closes.
            if (inputValue.IsDebug)
            {
                Console.ReadKey();
            }
            return 0;
        }
    }
}
