/*
 * Queries WMI for Plug and Play devices and wraps registry lookups for the driver classes.
 * Presence and interface selection use WQL LIKE queries on Win32_PnPEntity.DeviceID.
 * Installed-state and hardware-id checks delegate to RegistryHelper, with the class chosen by
 * driver type. WMI work happens only on Windows; elsewhere presence is false.
 */
using CustomInstallDriverApp.Entitys;
using System;
using System.Runtime.InteropServices;
using System.Management;

namespace CustomInstallDriverApp.Helpers
{
    /// <summary>
    /// 处理驱动安装卸载
    /// </summary>
    public class DriverHelper
    {
        public static bool IsHasDevice(string SelectId)
        {
            var result = false;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // '%' on both sides makes this a substring test on DeviceID. The underscore in ids
                // such as PID_091A is also a one-character LIKE wildcard, so matching is slightly
                // looser than a plain substring.
                using (var objSearcher = new ManagementObjectSearcher($"SELECT * FROM Win32_PnPEntity where DeviceID like '%{EscapeWql(SelectId)}%'"))
                {
                    var objList = objSearcher.Get();
                    if (objList.Count > 0)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns SelectId0 if any device matches it, else SelectId1 if that matches, else
        /// SelectId0. Off Windows it returns a message string instead of an id.
        /// </summary>
        public static string GetSelectId(string SelectId0, string SelectId1)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                using (var objSearcher = new ManagementObjectSearcher($"SELECT * FROM Win32_PnPEntity where DeviceID like '%{EscapeWql(SelectId0)}%'"))
                {
                    var objList = objSearcher.Get();
                    if (objList.Count > 0)
                    {
                        return SelectId0;
                    }
                }
                using (var objSearcher = new ManagementObjectSearcher($"SELECT * FROM Win32_PnPEntity where DeviceID like '%{EscapeWql(SelectId1)}%'"))
                {
                    var objList = objSearcher.Get();
                    if (objList.Count > 0)
                    {
                        return SelectId1;
                    }
                }
                return SelectId0;
            }
            else
            {
                return "当前平台不支持 System.Management。";
            }
        }

        /// <summary>
        /// 是否仍安装有该设备的驱动
        /// </summary>
        public static bool IsInstalled(InputValue inputValue)
        {
            return RegistryHelper.IsInstall(inputValue, "SYSTEM\\CurrentControlSet\\Control\\Class");
        }

        /// <summary>
        /// 获取设备的硬件ID
        /// </summary>
        public static string GetHardwareID(InputValue inputValue)
        {
            return RegistryHelper.ReadRegistHardwareID(inputValue.SelectId, inputValue.DriverType.Equals("W") ? inputValue.WGuid : inputValue.BGuid, inputValue);
        }

        /// <summary>
        /// Doubles backslashes and prefixes single quotes with a backslash so the value stays
        /// inside the quoted WQL literal. Example: "a'b" becomes "a\'b"; null passes through.
        /// </summary>
        private static string EscapeWql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
