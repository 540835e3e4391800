/*
 * Wraps the SetupAPI call that copies a driver inf into the system driver store. The managed
 * wrapper decides whether a name buffer is passed from the requested size, and hands back the
 * destination inf name only when one was asked for. The two enums carry the single media type and
 * copy style that callers pass.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace CustomInstallDriverApp.Api
{
    /// <summary>
    /// SetupAPI 驱动安装接口
    /// </summary>
    public class InstallApi
    {
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "SetupCopyOEMInfW")]
        private static extern bool SetupCopyOEMInfW(string SourceInfFileName, string OEMSourceMediaLocation, OemSourceMediaType OEMSourceMediaType, OemCopyStyle CopyStyle, StringBuilder DestinationInfFileName, int DestinationInfFileNameSize, ref int RequiredSize, string DestinationInfFileNameComponent);

        /// <summary>
        /// 复制inf到驱动库，DestinationInfFileNameSize 为0时不取回目标文件名（传入空缓冲区）
        /// </summary>
        public static bool SetupCopyOEMInf(string SourceInfFileName, string OEMSourceMediaLocation, OemSourceMediaType OEMSourceMediaType, OemCopyStyle CopyStyle, ref string DestinationInfFileName, int DestinationInfFileNameSize, ref int RequiredSize, string DestinationInfFileNameComponent)
        {
            // A size of 0 sends a null buffer to the native call, so the inf is still copied but
            // no destination name is written.
            var name = DestinationInfFileNameSize > 0 ? new StringBuilder(DestinationInfFileNameSize) : null;
            var result = SetupCopyOEMInfW(SourceInfFileName, OEMSourceMediaLocation, OEMSourceMediaType, CopyStyle, name, DestinationInfFileNameSize, ref RequiredSize, DestinationInfFileNameComponent);
            // Without a buffer the caller's string is left as it was, which keeps an empty string
            // empty for callers passing size 0.
            DestinationInfFileName = name == null ? DestinationInfFileName : name.ToString();
            return result;
        }
    }

    public enum OemSourceMediaType
    {
        SPOST_NONE = 0
    }

    public enum OemCopyStyle
    {
        SP_COPY_NEWER_ONLY = 0x00010000
    }
}
