/*
 * Describes an export file by its name plus two directories: a physical directory where it is
 * written and a service directory from which a request URL is built. The factory methods either
 * clean the name and place the file in the temporary export directory or a subdirectory of it, or
 * split a given full path. Because the constructor is private, instances come only from these
 * factories, and FilePath and FileServicePath are computed from the three readonly fields.
 */
using Kingdee.BOS.Util;
using System;
using System.IO;
using System.Linq;

namespace Kingdee.BOS.Core.NotePrint
{
    [Serializable]
    public class ExportFileInfo
    {
        public readonly string FileName;

        public readonly string FileMacDirectory;

        public readonly string FileServiceDirectory;

        /// <summary>
        /// 文件物理路径
        /// </summary>
        public string FilePath { get { return Path.Combine(FileMacDirectory, FileName); } }

        /// <summary>
        /// 文件虚似路径：供请求使用
        /// </summary>
        public string FileServicePath { get { return $"{FileServiceDirectory}/{PathUtils.UrlEncode(this.FileName)}"; } }

        private ExportFileInfo(string fileName, string macDirectory, string serviceDirectory, string path = null)
        {
            this.FileName = fileName;
            this.FileMacDirectory = macDirectory;
            this.FileServiceDirectory = serviceDirectory;
        }

        public static ExportFileInfo CreateTemplateDirFile(string fileName)
        {
            // The physical directory and the service directory both come from
            // KeyConst.TEMPFILEPATH.
            string physicalPath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH);
            // Factories pass a space as the replacement, so "a:b.pdf" becomes "a b.pdf" on a
            // platform where ':' is an invalid file-name character.
            fileName = GetValidFileName(fileName, " ");
            return new ExportFileInfo(fileName, physicalPath, KeyConst.TEMPFILEPATH);
        }

        public static ExportFileInfo CreateSubDirFile(string fileName, string subDir)
        {
            string physicalPath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH);
            fileName = GetValidFileName(fileName, " ");
            // subDir is used as given, joined to the physical directory with Path.Combine and to
            // the service directory with a forward slash.
            return new ExportFileInfo(fileName, Path.Combine(physicalPath, subDir), $"{KeyConst.TEMPFILEPATH}/{subDir}");
        }

        public static ExportFileInfo CreateFullFilePath(string filePath)
        {
            // The name is not cleaned here, and the service directory stays the temporary export
            // directory whatever directory filePath names.
            string fileName = Path.GetFileName(filePath);
            string directory = Path.GetDirectoryName(filePath);
            return new ExportFileInfo(fileName, directory, KeyConst.TEMPFILEPATH, filePath);
        }

        /// <summary>
        /// 获取有效的文件名，去掉所有文件名中不含法的字符
        /// </summary>
        private static string GetValidFileName(string fileName, string replaceString = "")
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
            {
                // An empty or blank name is replaced by a new GUID string, so the result is never
                // empty.
                return Guid.NewGuid().ToString();
            }
            // Trimming happens before replacement, so a trailing invalid character leaves a
            // trailing space: "abc?" becomes "abc " where '?' is invalid.
            string result = fileName.Trim();
            string[] toReplace = Path.GetInvalidFileNameChars().Select(c => c.ToString()).ToArray();
            for (int i = 0; i < toReplace.Length; i++)
            {
                result = result.Replace(toReplace[i], replaceString);
            }
            // A name made only of invalid characters turns into spaces and lands here, so it also
            // gets a GUID.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(result))
            {
                return Guid.NewGuid().ToString();
            }
            return result;
        }
    }
}
