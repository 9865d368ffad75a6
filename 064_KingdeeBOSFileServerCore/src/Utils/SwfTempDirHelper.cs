/*
 * Builds the working paths for converted files under a base directory, creating folders as needed,
 * and removes directory trees. Every path getter keys its folder and file name on file.ID. The
 * temporary PDF and SWF paths go through GetTempDirPath, which creates base/dirName/ID, and the
 * preview paths take their extension from DocumentTypeHelper.GetPreviewFileExtension. Because the
 * getters create directories as a side effect, calling one also prepares the folder the returned
 * path points into. DeleteDirectory removes a tree recursively and only logs failures.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Kingdee.BOS.FileServer.Core.Utils
{
    /// <summary>
    /// SWF临时文件夹帮助类
    /// </summary>
    public static class SwfTempDirHelper
    {
        /// <summary>
        /// 获取转化为Swf后的PDF文件路径
        /// </summary>
        /// <param name="file"></param>
        /// <param name="baseDirPath"></param>
        /// <returns></returns>
        public static string GetTargetPDFFilePath(KDFile file, string baseDirPath)
        {
            string tPDFDirPath = GetTempDirPath(file, "TempPDF", baseDirPath);
            // For ID "42" and base "D:\fs" this gives D:\fs\TempPDF\42\42.pdf.
            return Path.Combine(tPDFDirPath, file.ID + ".pdf");
        }

        /// <summary>
        /// 获取转化为Swf后的文本文件路径
        /// </summary>
        /// <param name="file"></param>
        /// <param name="baseDirPath"></param>
        /// <returns></returns>
        public static string GetTargetPDFFilePathForTxt(KDFile file, string baseDirPath)
        {
            string tPDFDirPath = GetTempDirPath(file, "TempPDF", baseDirPath);
            // The extension follows the preview rules, so a .txt source keeps its own extension
            // inside the TempPDF folder, while an image or unknown suffix throws KDException.
            return Path.Combine(tPDFDirPath, file.ID + DocumentTypeHelper.GetPreviewFileExtension(file.suffix));
        }

        /// <summary>
        /// 获取SWF文件目标路径
        /// </summary>
        /// <param name="file"></param>
        /// <param name="baseDirPath"></param>
        /// <returns></returns>
        public static string GetTargetSWFFilePath(KDFile file, string baseDirPath)
        {
            string tswfDirPath = GetTempDirPath(file, "TempSWF", baseDirPath);
            return Path.Combine(tswfDirPath, file.ID + ".swf");
        }

        /// <summary>
        /// 获取目标预览文件的路径
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string GetTargetPreviewFilePath(KDFile file)
        {
                // This overload roots the path at the application base directory and adds a per-ID
                // subfolder, giving FileUpLoadServices\PreviewFiles\<ID>\<ID><ext>.
                string previewDirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices", "PreviewFiles", file.ID);
                SwfTempDirHelper.CreatDirectory(previewDirPath);
                string previewExtension = DocumentTypeHelper.GetPreviewFileExtension(file.suffix);
                return Path.Combine(previewDirPath, file.ID + previewExtension);
        }

        /// <summary>
        /// 获取目标预览文件的路径
        /// </summary>
        /// <param name="file"></param>
        /// <param name="baseDirPath"></param>
        /// <returns></returns>
        public static string GetTargetPreviewFilePath(KDFile file, string baseDirPath)
        {
                // Unlike the overload above, all previews share one PreviewFiles folder under the
                // given base, with no per-ID subfolder.
                string previewDirPath = Path.Combine(baseDirPath, "PreviewFiles");
                SwfTempDirHelper.CreatDirectory(previewDirPath);
                string previewExtension = DocumentTypeHelper.GetPreviewFileExtension(file.suffix);
                return Path.Combine(previewDirPath, file.ID + previewExtension);
        }

        /// <summary>
        /// 获取SWF临时文件夹路径
        /// </summary>
        /// <param name="file"></param>
        /// <param name="dirName"></param>
        /// <param name="baseFSDirPath"></param>
        /// <returns></returns>
        private static string GetTempDirPath(KDFile file, string dirName, string baseFSDirPath)
        {
                // Each level is created separately; CreatDirectory returns early for existing
                // folders, so repeated calls for the same file reuse them.
                string dirPath = Path.Combine(baseFSDirPath, dirName);
                CreatDirectory(dirPath);
                dirPath = Path.Combine(dirPath, file.ID);
                CreatDirectory(dirPath);
                return dirPath;
        }

        /// <summary>
        /// 获取SWF临时文件夹下文件个数
        /// </summary>
        /// <param name="file"></param>
        /// <param name="baseFSDirPath"></param>
        /// <returns></returns>
        public static int GetSWFCount(KDFile file, string baseFSDirPath)
        {
            // Going through GetTempDirPath creates the TempSWF folder for the ID if it is missing,
            // so a file never converted gets an empty folder and a count of 0.
            string dirPath = SwfTempDirHelper.GetTempDirPath(file, "TempSWF", baseFSDirPath);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dirPath))
            {
                return 0;
            }
            // Only files directly in the folder are counted; subfolders are not.
            string[] filePaths = Directory.GetFiles(dirPath);
            if (filePaths == null)
            {
                return 0;
            }
            return Enumerable.Count(filePaths);
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="directory"></param>
        private static void CreatDirectory(string directory)
        {
            if (Directory.Exists(directory))
            {
                return;
            }

            try
            {
                Directory.CreateDirectory(directory);
            }
            catch (Exception error)
            {
                // A creation failure, such as missing permissions, is rethrown as KDException
                // carrying the path, with the original exception kept as the inner error.
                throw new KDException("CreatDirectory", string.Format(ResManager.LoadKDString("程序创建目录失败，请手动在服务器上创建目录“{0}”，并为该目录授予 NetWork Service 用户读写权限。", "0025467030031756", SubSystemType.BOS), directory), error);
            }
        }

        /// <summary>
        /// 删除目录 
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteDirectory(string path)
        {
            try
            {
                //App_Data是站点文件目录，不要把它删除了
                if (path.EndsWith("App_Data", StringComparison.OrdinalIgnoreCase))
                {
                    // The check looks at the end of whatever path is passed, so it applies at
                    // every recursion level, not just the top call.
                    return;
                }
                // Delete all files
                string[] filenames = Directory.GetFiles(path);
                // Files go first, then subfolders recursively, because Directory.Delete without
                // the recursive flag only removes an empty directory.
                foreach (string filename in filenames)
                {
                    File.Delete(filename);
                }
                // Delete all directories
                string[] dirnames = Directory.GetDirectories(path);
                foreach (string dirname in dirnames)
                {
                    SwfTempDirHelper.DeleteDirectory(dirname);
                }
                // Sleep and Delete the current directory
                Thread.Sleep(500);
                // The pause runs once per directory in the tree, so a folder with three subfolders
                // waits 2 seconds in total.
                Directory.Delete(path);
            }
            catch (Exception error)
            {
                // Errors are logged and swallowed; whatever was deleted before the failure stays
                // deleted, and a skipped App_Data subfolder leaves its parent non-empty, so that
                // parent's delete fails and is logged here.
                Logger.Error("BOS", string.Format("delete directiory errored.path is {0}", path), error);
            }
        }
    }
}
