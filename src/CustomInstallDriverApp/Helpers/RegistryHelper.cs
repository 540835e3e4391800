/*
 * Searches HKLM\SYSTEM\CurrentControlSet\Control\Class for the driver entry of the target device
 * and reports its INF name, its hardware id or just its presence. Two single-level scans look
 * inside one class GUID for a subkey whose values contain a given id. IsInstall and
 * ReadRegistValue instead walk every class and hand each one to the recursive GetSubKey, which
 * matches on DriverName and reads InfPath and the RegisKey value. All matching is case-sensitive
 * substring testing on value text. Every method returns empty or false when not running on
 * Windows.
 */
using CustomInstallDriverApp.Entitys;
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;

namespace CustomInstallDriverApp.Helpers
{
    public class RegistryHelper
    {

        /// <summary>
        ///     读取注册表
        /// </summary>
        /// <param name="value"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string ReadRegistInfPath(string value, string guid, InputValue inputValue)
        {
            string path = string.Empty;
            bool isHasSelectId = false;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Class\<guid> is opened read-only; every subkey except names containing
                // "Properties" is checked in registry order.
                RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\" + guid);
                string[] subKeyNames = parentKey.GetSubKeyNames();
                foreach (var subKey in subKeyNames)
                {
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================Start子项名：{0}", subKey);
                    }
                    if (subKey.Contains("Properties"))
                    {
                        continue;
                    }
                    path = string.Empty;
                    using (RegistryKey child = parentKey.OpenSubKey(subKey))
                    {
                        string[] valueNames = child.GetValueNames();
                        foreach (var valueName in valueNames)
                        {
                            if (valueName.Contains("InfPath"))
                            {
                                path = child.GetValue(valueName).ToString();
                            }
                            // Matches any value's text, not only a named id.
                            // GetValue(...).ToString() on a multi-string value yields the array
                            // type name, so only single-string values such as ComponentId can
                            // match.
                            if (child.GetValue(valueName).ToString().Contains(value))
                            {
                                isHasSelectId = true;
                            }
                            if (inputValue.IsDebug)
                            {
                                Console.WriteLine("{0}  :  {1}", valueName, child.GetValue(valueName));
                            }
                        }
                        // isHasSelectId is never reset, so the first matching subkey ends the
                        // whole scan, and path holds its InfPath or empty.
                        if (isHasSelectId)
                        {
                            break;
                        }
                    }
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================END子项名：{0}", subKey);
                    }
                }
            }
            // Empty when no subkey matched, even if an InfPath was read along the way.
            return isHasSelectId ? path : string.Empty;
        }

        /// <summary>
        ///     读取注册表
        /// </summary>
        /// <param name="value"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string ReadRegistHardwareID(string value, string guid, InputValue inputValue)
        {
            string hardwareId = string.Empty;
            bool isHasSelectId = false;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\" + guid);
                string[] subKeyNames = parentKey.GetSubKeyNames();
                foreach (var subKey in subKeyNames)
                {
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================Start子项名：{0}", subKey);
                    }
                    if (subKey.Contains("Properties"))
                    {
                        continue;
                    }
                    hardwareId = string.Empty;
                    using (RegistryKey child = parentKey.OpenSubKey(subKey))
                    {
                        string[] valueNames = child.GetValueNames();
                        foreach (var valueName in valueNames)
                        {
                            // The ComponentId of the matching subkey becomes the result, wherever
                            // in that subkey the id itself matched.
                            if (valueName.Contains("ComponentId"))
                            {
                                hardwareId = child.GetValue(valueName).ToString();
                            }
                            // Example: value "PID_7612" matches a ComponentId containing
                            // "PID_7612", and that ComponentId is returned.
                            if (child.GetValue(valueName).ToString().Contains(value))
                            {
                                isHasSelectId = true;
                            }
                            if (inputValue.IsDebug)
                            {
                                Console.WriteLine("{0}  :  {1}", valueName, child.GetValue(valueName));
                            }
                        }
                        if (isHasSelectId)
                        {
                            break;
                        }
                    }
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================END子项名：{0}", subKey);
                    }
                }
            }
            // Empty for no match, so callers build a DEVCON command with an empty quoted id.
            return isHasSelectId ? hardwareId : string.Empty;
        }

        /// <summary>
        ///     判断是否已经安装驱动
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="localPath"></param>
        /// <returns></returns>
        public static bool IsInstall(InputValue inputValue, string localPath)
        {
            var success = false;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Each class GUID under Class goes through GetSubKey; the first success stops the
                // walk.
                RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(localPath);
                string[] subKeyNames = parentKey.GetSubKeyNames();
                foreach (var subKey in subKeyNames)
                {
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================Start子项名：{0}", subKey);
                    }
                    if (subKey.Contains("Properties"))
                    {
                        continue;
                    }
                    success = GetSubKey(inputValue, localPath + "\\" + subKey, out _, out _);
                    if (success)
                    {
                        break;
                    }
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================End子项名：{0}", subKey);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Like IsInstall, but also hands back the matched entry's InfPath (the package DEVCON
        /// deletes) and its RegisKey value (the id DEVCON removes).
        /// </summary>
        public static bool ReadRegistValue(InputValue inputValue, string localPath, out string infName, out string hardwareId)
        {
            var success = false;
            infName = string.Empty;
            hardwareId = string.Empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(localPath);
                string[] subKeyNames = parentKey.GetSubKeyNames();
                foreach (var subKey in subKeyNames)
                {
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================Start子项名：{0}", subKey);
                    }
                    if (subKey.Contains("Properties"))
                    {
                        continue;
                    }
                    // Out values come from the class where the match happened, or from the last
                    // class searched when none matched.
                    success = GetSubKey(inputValue, localPath + "\\" + subKey, out infName, out hardwareId);
                    if (success)
                    {
                        break;
                    }
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================End子项名：{0}", subKey);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Name is a path relative to HKLM. Each child of that key is searched for a value
        /// containing DriverName, and InfPath and the RegisKey value are collected on the way.
        /// </summary>
        private static bool GetSubKey(InputValue inputValue, string name, out string infName, out string hardwareId)
        {
            var success = false;
            infName = string.Empty;
            hardwareId = string.Empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(name);
                string[] newSubKeyNames = parentKey.GetSubKeyNames();
                foreach (var newSubKey in newSubKeyNames)
                {
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================Start递归子项名：{0}", newSubKey);
                    }
                    // The first child whose name parses as a GUID ends the scan at this level; its
                    // recursive result is returned and later siblings are never examined.
                    if (Guid.TryParse(newSubKey, out _))
                    {
                        return GetSubKey(inputValue, name + "\\" + newSubKey, out infName, out hardwareId);
                    }

                    if (newSubKey.Contains("Properties"))
                    {
                        continue;
                    }
                    using (RegistryKey child = parentKey.OpenSubKey(newSubKey))
                    {
                        string[] valueNames = child.GetValueNames();
                        foreach (var valueName in valueNames)
                        {
                            if (valueName.Contains("InfPath"))
                            {
                                infName = child.GetValue(valueName).ToString();
                            }
                            // RegisKey is "ComponentId" for type W and "MatchingDeviceId"
                            // otherwise, so the hardware id source depends on driver type.
                            if (valueName.Contains(inputValue.RegisKey))
                            {
                                hardwareId = child.GetValue(valueName).ToString();
                            }
                            // Example: DriverName "MediaTek Bluetooth Adapter" matches a value
                            // containing that text, and that child's InfPath and id become the
                            // outputs.
                            if (child.GetValue(valueName).ToString().Contains(inputValue.DriverName))
                            {
                                success = true;
                                if (inputValue.IsDebug)
                                {
                                    Console.WriteLine("select comparaName {0}:   {1}", valueName, child.GetValue(valueName));
                                }
                            }
                            if (inputValue.IsDebug)
                            {
                                Console.WriteLine("{0}  :  {1}", valueName, child.GetValue(valueName));
                            }
                        }
                        // Stops at the first matching child so its InfPath and id are not
                        // overwritten by later children.
                        if (success)
                        {
                            break;
                        }
                    }
                    if (inputValue.IsDebug)
                    {
                        Console.WriteLine("======================END递归子项名：{0}", newSubKey);
                    }
                }
            }

            return success;
        }
    }
}
