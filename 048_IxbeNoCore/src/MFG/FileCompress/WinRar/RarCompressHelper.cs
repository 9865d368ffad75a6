/*
 * Drives an external WinRAR executable to build or extract rar and zip archives. Compression
 * validates the arguments and every source file, then starts WinRAR hidden with a command line of
 * quoted full paths and waits for it to exit. Extraction checks that the archive exists and runs
 * WinRAR's extract command into the destination. Both public methods wrap any exception in a
 * KDBusinessException with a localized prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.FileCompress.WinRar
{
    
    public class RarCompressHelper
    {
        /// <summary>
        /// Validation errors are caught here too, so they surface inside the compression-failure
        /// message.
        /// </summary>
        public static void CompressFile(string winRarExe, string sourceDirectory, List<string> lstFileName, string destDirectory, string compressFileName)
        {
            try
            {
                ValidateBeforeCompress(sourceDirectory, destDirectory, lstFileName, compressFileName);

                WinRarPress(winRarExe, sourceDirectory, lstFileName, destDirectory, compressFileName);

            }
            catch (Exception ex)
            {
                throw new KDBusinessException("CompressFile", string.Format(ResManager.LoadKDString("文件压缩失败：{0}", "0151541000015349", SubSystemType.MFG), ex.Message));
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws: file list, source folder,
        /// destination folder, archive name, extension, then each source file. Neither folder is
        /// created here.
        /// </summary>
        private static void ValidateBeforeCompress(string sourceDirectory, string destDirectory, List<string> lstFileName, string compressFileName)
        {
            if (ListUtils.IsEmpty(lstFileName))
            {
                throw new KDBusinessException("ValidateBeforeCompress", ResManager.LoadKDString("待压缩的文件不能为空！", "0151541000015353", SubSystemType.MFG));
            }
            if (!Directory.Exists(sourceDirectory))
            {
                throw new KDBusinessException("ValidateBeforeCompress", string.Format(ResManager.LoadKDString("源目录不存在：{0}！", "0151541000015354", SubSystemType.MFG), sourceDirectory));
            }
            if (!Directory.Exists(destDirectory))
            {
                throw new KDBusinessException("ValidateBeforeCompress", string.Format(ResManager.LoadKDString("目标目录不存在：{0}！", "0151541000015355", SubSystemType.MFG), destDirectory));
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(compressFileName))
            {
                throw new KDBusinessException("ValidateBeforeCompress", ResManager.LoadKDString("压缩后的文件名不能为空！", "0151541000015356", SubSystemType.MFG));
            }
            // The extension test ignores case, e.g. out.Zip passes as .ZIP, while out.7z or a name
            // without an extension is rejected.
            string fileExt = Path.GetExtension(destDirectory + "\\" + compressFileName);
            if (fileExt.ToUpper() != ".RAR" && fileExt.ToUpper() != ".ZIP")
            {
                throw new KDBusinessException("ValidateBeforeCompress", ResManager.LoadKDString("压缩后的文件名必须为rar或zip类型的压缩文件，操作失败！", "0151541000015357", SubSystemType.MFG));
            }
            foreach (var fileName in lstFileName)
            {
                if (!File.Exists(sourceDirectory + "\\" + fileName))
                {
                    throw new KDBusinessException("ValidateBeforeCompress", string.Format(ResManager.LoadKDString("待压缩的文件不存在：{0}！", "0151541000015358", SubSystemType.MFG), sourceDirectory + "\\" + fileName));
                }
            }
        }

        private static void WinRarPress(string winRarExe, string sourceDirectory, List<string> lstFileName, string destDirectory, string compressFileName)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            Process process = new Process();
            string args = "";
            string fName = "";
            string fileNames = string.Empty;

            lstFileName.ForEach(o =>
            {
                fileNames += " \"" + sourceDirectory + "\\" + o.ToString() + "\"";
            });

            fName = destDirectory + "\\" + compressFileName;
            // The a command adds the files to the archive. The -ep switch stores them without
            // folder paths, -o+ overwrites existing entries and -y answers yes to prompts, so the
            // hidden process does not wait for input.
            args = " a -ep -o+  \"" + fName + "\" " + fileNames.TrimStart() + " -y";

            processStartInfo.FileName = winRarExe;
            processStartInfo.Arguments = args;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo = processStartInfo;
            process.Start();
            // Blocking until WinRAR exits ensures the archive is finished before its timestamp is
            // set below.
            process.WaitForExit();
            process.Close();

            FileInfo tmpFile = new FileInfo(fName);
            // Setting the timestamp throws if WinRAR produced no archive, which CompressFile then
            // reports as a compression failure.
            tmpFile.LastWriteTime = DateTime.Now;
        }

        public static void DeCompressFile(string winRarExe, string sourceDirectory, string sourceFileName, string destDirectory)
        {
            string sErr = "";
            try
            {
                // A missing archive throws here and is rewrapped by the catch below as an
                // extraction failure.
                FileInfo tmpFile = new FileInfo(sourceDirectory + "\\" + sourceFileName);
                if (!tmpFile.Exists)
                {
                    throw new KDBusinessException("DeCompressFile", string.Format(ResManager.LoadKDString("不存在待解压的文件：{0}", "0151541000015359", SubSystemType.MFG), sourceDirectory + "\\" + sourceFileName));
                }
                WinRarUnPress(winRarExe, tmpFile, destDirectory,  out sErr);
            }
            catch (Exception ex)
            {
                throw new KDBusinessException("DeCompressFile", string.Format(ResManager.LoadKDString("解压文件失败：{0}", "0151541000015360", SubSystemType.MFG), ex.Message)); 
            }
        }

        /// <summary>
        /// Exceptions from starting WinRAR are not thrown but returned in sErrMessage, which is set
        /// to ok once the process has exited.
        /// </summary>
        private static void WinRarUnPress(string winRarExe, FileInfo curFile, string destDirectory, out string sErrMessage)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            Process process = new Process();
            string args = "";
            try
            {
                // The x command extracts into destDirectory, and -y answers yes to prompts such as
                // overwriting existing files.
                args = " x \"" + curFile.FullName + "\" \"" + destDirectory + "\" -y ";
                processStartInfo.FileName = winRarExe;
                processStartInfo.Arguments = args;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForExit();
                process.Close();
                sErrMessage = "ok";
            }
            catch (Exception ex)
            {
                sErrMessage = ex.Message;
            }
        }
    }
}
