using System.Runtime.InteropServices;

namespace CustomInstallDriverApp.Api
{
    /// <summary>
    /// SetupAPI 驱动安装接口
    /// </summary>
    public class InstallApi
    {
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool SetupCopyOEMInf(string SourceInfFileName, string OEMSourceMediaLocation, OemSourceMediaType OEMSourceMediaType, OemCopyStyle CopyStyle, ref string DestinationInfFileName, int DestinationInfFileNameSize, ref int RequiredSize, string DestinationInfFileNameComponent);
    }

    public enum OemSourceMediaType
    {
        SPOST_NONE = 0
    }

    public enum OemCopyStyle
    {
        SP_COPY_NEWER_ONLY = 0x0010000
    }
}
