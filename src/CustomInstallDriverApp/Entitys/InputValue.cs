/*
 * Turns the positional command-line arguments into the settings every driver class reads. Five
 * arguments are required: function, debug flag, chip type, INF name and driver type. Known chip
 * types fill in the device id, the device description searched in the registry, and the registry
 * value that holds the hardware id. Optional sixth and seventh arguments override the description
 * and the interface id.
 */
using System;

namespace CustomInstallDriverApp.Entitys
{
    public class InputValue
    {
        /// <summary>
        /// INSTALL / UNINSTALL / ISHASDEVICE
        /// </summary>
        public string Function { get; set; }

        public string InfName { get; set; }

        public string DriverType { get; set; }

        public string DriverId { get; set; }

        public string DriverName { get; set; }

        public string CpuType { get; set; }

        public string SelectId { get; set; }

        public bool CanUse { get; set; }

        public string WGuid { get; set; }

        public string BGuid { get; set; }

        /// <summary>
        /// 根据input要读取的注册表
        /// </summary>
        public string RegisKey { get; set; }

        /// <summary>
        /// 开启调试 开启后输出详细信息并在结束时等待按键
        /// </summary>
        public bool IsDebug { get; set; }


        /// <summary>
        /// Example: "install 1 mtk091 x.inf w" gives Function "INSTALL", CpuType "MTK091",
        /// DriverType "W", DriverId "PID_091A" and RegisKey "ComponentId".
        /// </summary>
        public InputValue(string[] args)
        {
            // Fewer than five arguments leave every property unset and CanUse false; Main then
            // exits with -1.
            if (args.Length < 5)
            {
                CanUse = false;
                return;
            }
            // 首个参数位 安装（install）或卸载（uninstall），必须
            this.Function = args[0].Trim().ToUpper();
            // 是否开启debug模式
            this.IsDebug = args[1].Equals("1");
            // 芯片型号
            this.CpuType = args[2].Trim().ToUpper();
            // 对应的inf名
            this.InfName = args[3];
            // w表示wifi，b表示bt
            this.DriverType = args[4].ToUpper();

            #region 对应驱动安装参数的驱动型号
            // An unrecognised CpuType leaves DriverId, DriverName and RegisKey null while CanUse
            // still becomes true.
            if (CpuType.Equals("MTK7961"))
            {
                this.DriverId = "PID_7961";
                this.DriverName = DriverType.Equals("W") ? "MediaTek Wi-Fi 6/6E Wireless USB LAN Card" : "MediaTek Bluetooth Adapter";
                this.RegisKey = DriverType.Equals("W") ? "ComponentId" : "MatchingDeviceId";
            }
            if (CpuType.Equals("MTK7612"))
            {
                this.DriverId = "PID_7612";
                this.DriverName = DriverType.Equals("W") ? "802.11ac Wireless LAN Card" : "MediaTek Bluetooth Adapter";
                this.RegisKey = DriverType.Equals("W") ? "ComponentId" : "MatchingDeviceId";
            }
            if (CpuType.Equals("MTK091"))
            {
                this.DriverId = "PID_091A";
                this.DriverName = DriverType.Equals("W") ? "MediaTek Wi-Fi 6/6E Wireless USB LAN Card" : "MediaTek Bluetooth Adapter";
                this.RegisKey = DriverType.Equals("W") ? "ComponentId" : "MatchingDeviceId";
            }
            #endregion

            // The sixth argument replaces the chip-specific DriverName, which GetSubKey matches as
            // a substring of registry values.
            if (args.Length >= 6)
            {
                this.DriverName = args[5];
            }
            if (args.Length >= 7)
            {
                this.SelectId = args[6];
            }
            // GetHardwareID picks WGuid when DriverType is "W" and BGuid otherwise, as the Class
            // subkey to scan.
            this.WGuid = "{4d36e972-e325-11ce-bfc1-08002be10318}";
            this.BGuid = "{e0cbf06c-cd8b-4647-bb8a-263b43f0f974}";
            CanUse = true;
        }

    }
}
