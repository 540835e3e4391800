/*
 * Lists files in a directory and picks out the INF files whose full text contains two given
 * strings. GetFileNames expands a directory, or a file's parent directory, into full paths
 * filtered by a substring. GetInfFile opens each path through the Win32 CreateFile import, reads
 * the whole file and keeps its bare name when both strings occur. The driver classes pass the bare
 * names straight to "devcon dp_delete". Paths that are missing, unopenable or empty are skipped
 * without error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace CustomInstallDriverApp.Helpers
{
    public class FileHelper
    {
        /// <summary>
        /// Win32 CreateFile arguments: read access, allow others to read, open only an existing
        /// file, normal attributes.
        /// </summary>
        public const uint GENERIC_READ = 0x80000000;
        public const uint FILE_SHARE_READ = 0x00000001;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        public const uint OPEN_EXISTING = 3;
        public const uint INVALID_HANDLE_VALUE = 0xFFFFFFFF;

        /// <summary>
        /// Returns a SafeFileHandle, so the FileStream built on it releases the handle when
        /// disposed.
        /// </summary>
        [DllImport("Kernel32", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CreateFile")]
        public static extern SafeFileHandle CreateFile(String lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// 获取指定路径下的文件
        /// </summary>
        /// <param name="fileName">文件绝对路径</param>
        /// <param name="extension">文件后缀</param>
        /// <returns></returns>
        public static List<string> GetFileNames(string fileName, string extension = null)
        {
            //读取指定路径下所有文件
            var files = GetFileName(fileName);
            // Null when the path is neither an existing directory nor an existing file.
            if (files == null)
            {
                return null;
            }
            var names = new List<string>();
            //读取指定后缀的文件
            for (int i = 0; i < files.Length; i++)
            {
                if (string.IsNullOrEmpty(extension))
                {
                    names.Add(files[i].FullName);
                }
                else
                {
                    // A case-sensitive substring test, not a suffix test: ".inf" keeps "oem3.inf"
                    // but drops "OEM3.INF".
                    if (files[i].FullName.Contains(extension))
                    {
                        names.Add(files[i].FullName);
                    }
                }
            }

            return names;
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static FileInfo[] GetFileName(string filePath)
        {
            //如果目录存在
            if (Directory.Exists(filePath))
            {
                DirectoryInfo d = new DirectoryInfo(filePath);
                return d.GetFiles();//返回目录中所有文件
            }
            //如果文件存在
            else if (File.Exists(filePath))
            {
                //获得该文件的父目录
                filePath = Path.GetDirectoryName(filePath);
                //将该文件的父目录实例化
                DirectoryInfo d = new DirectoryInfo(filePath);
                // A file path lists every file in that file's folder, not just the file itself.
                return d.GetFiles();//返回目录中所有文件
            }
            return null;
        }

        /// <summary>
        /// 获取内容同时包含两个关键字的inf文件名
        /// </summary>
        /// <returns></returns>
        public static List<string> GetInfFile(List<string> files, string compare, string compare1)
        {
            var infNames = new List<string>();
            foreach (string filePath in files)
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    continue;
                }
                string fileName = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }

                if (File.Exists(filePath))
                {
                    // A file that another process holds open for writing fails this read-sharing
                    // open and is skipped.
                    SafeFileHandle fileHandle = CreateFile(filePath, GENERIC_READ, FILE_SHARE_READ, IntPtr.Zero, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);
                    if (!fileHandle.IsInvalid)
                    {
                        using (var fileStream = new FileStream(fileHandle, FileAccess.Read))
                        {
                            if (fileStream != null)
                            {
                                // StreamReader honours a byte-order mark, so UTF-16 INF text is
                                // decoded; files without one are read as UTF-8.
                                using (var stream = new StreamReader(fileStream))
                                {
                                    //处理I/O操作
                                    var line = stream.ReadToEnd();
                                    // Both tests are case-sensitive, e.g. "PID_7612" and
                                    // "MediaTek" must appear exactly as written.
                                    if (!string.IsNullOrEmpty(line) && line.Contains(compare) &&
                                        line.Contains(compare1)
                                        )
                                    {
                                        infNames.Add(fileName);
                                    }
                                    stream.Close();
                                }
                            }
                            fileStream.Close();
                        }
                    }
                }
            }
            return infNames;
        }
    }
}
