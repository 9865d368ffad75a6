/*
 * Compresses files into a 7z archive and extracts archives through the SevenZip library's wrapper
 * around 7z.dll. CompressFile validates the source, builds a list of full paths and hands it to
 * Compress7zZip, which throws a KDBusinessException on any failure. DeCompressFile calls
 * UnCompress7zZip, which instead reports failure as an UnCompressResults value that the caller
 * turns into an exception. Both helpers point the library at bin\7z.dll under the application base
 * directory before each use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using SevenZip;

namespace IxbeNo.Core.MFG.FileCompress.SevenZ
{
    public class SevenZipOperate : IFileCompressor
    {

      
        public void CompressFile(string sourceDirectory, List<string> lstSourceFileName, string destDirectory, string destFileName)
        {
            if (!Directory.Exists(sourceDirectory))
            {
                throw new KDBusinessException("CompressFile",
                    string.Format(ResManager.LoadKDString("文件目录不存在：{0}！", "0151541000015351", SubSystemType.MFG), sourceDirectory));
            }

            List<string> sourceFileName = new List<string>();

            // With no names given, every file directly in the source directory is archived.
            // Directory.GetFiles returns full paths and does not descend into subdirectories.
            if (ListUtils.IsEmpty(lstSourceFileName))
            {
                sourceFileName.AddRange(Directory.GetFiles(sourceDirectory, "*.*"));
            }
            else
            {
                // Names are checked one by one, so the first missing file throws before any
                // archive is written.
                foreach (var sfileName in lstSourceFileName)
                {
                    if (!File.Exists(sourceDirectory + "\\" + sfileName))
                    {
                        throw new KDBusinessException("CompressFile",
                            string.Format(ResManager.LoadKDString("文件不存在：{0}！", "0151541000015350", SubSystemType.MFG),
                                sourceDirectory + "\\" + sfileName));
                    }

                    sourceFileName.Add(sourceDirectory + "\\" + sfileName);
                }
            }

            // An empty source directory yields no archive and no error.
            if (ListUtils.IsEmpty(sourceFileName))
            {
                return;
            }

            string zipFilePath = destDirectory + "\\" + destFileName;

            // The returned CompressResults needs no check because Compress7zZip either returns
            // Success or throws.
            Compress7zZip(sourceFileName.ToArray(), zipFilePath);

        }


        public void DeCompressFile(string sourceDirectory, string sourceFileName, string destDirectory)
        {

            UnCompressResults result = UnCompress7zZip(sourceDirectory + "\\" + sourceFileName, destDirectory);
            // The failure message names the enum value followed by the archive path, e.g.
            // SourceObjectNotExist: D:\in\a.7z.
            if (result != UnCompressResults.Success)
            {
                throw new KDBusinessException("DeCompressFile",
                    string.Format("{0}: {1}", result, sourceDirectory + "\\" + sourceFileName));
            }
        }

        public CompressResults Compress7zZip(string[] objectPathNames, string objectZipPathName)
        {
            try
            {
                //设置7z.dll的路径
                string libraryPath = AppDomain.CurrentDomain.BaseDirectory + "bin\\7z.dll";
                SevenZipCompressor.SetLibraryPath(libraryPath);

                SevenZipCompressor compressor = new SevenZipCompressor();
                //压缩级别
                compressor.CompressionLevel = SevenZip.CompressionLevel.High;
                //压缩方式
                compressor.ArchiveFormat = SevenZip.OutArchiveFormat.SevenZip;

                //压缩包保存路径中，如果不存在，则创建相应的文件夹
                int sIndex = objectZipPathName.LastIndexOf('\\');
                string strFilePath = objectZipPathName.Substring(0, sIndex);
                // A stale archive at the target path is deleted so the output holds only this
                // call's files. When the folder was just created, no such file can exist.
                if (!Directory.Exists(strFilePath))
                {
                    Directory.CreateDirectory(strFilePath);
                }
                else if(File.Exists(objectZipPathName))
                {
                    File.Delete(objectZipPathName);
                }

                //3，开始压缩文件（需要压缩文件数组、存放压缩输出文件的物理路径名字）
                compressor.CompressFiles(objectZipPathName, objectPathNames);
                return CompressResults.Success;
            }
            catch (Exception ex)
            {
                throw new KDBusinessException("Compress7zZip",
                    string.Format(ResManager.LoadKDString("压缩文件失败：{0}","0151541000015352",SubSystemType.MFG),ex.Message));
            }
        }

        /// <summary>
        /// Any exception during extraction is mapped to UnKnown, so its message does not reach the
        /// caller.
        /// </summary>
        public UnCompressResults UnCompress7zZip(string zipFilePathName, string unCompressDir, string strPassword = null)
        {
            try
            {
                //设置7z.dll的路径
                string libraryPath = AppDomain.CurrentDomain.BaseDirectory + "bin\\7z.dll";
                SevenZipCompressor.SetLibraryPath(libraryPath);


                //1,先判断待解压文件是否存在
                if (!File.Exists(zipFilePathName))
                {
                    return UnCompressResults.SourceObjectNotExist;
                }
                // Resets the archive's attributes to Normal, clearing flags such as read-only,
                // before it is opened.
                File.SetAttributes(zipFilePathName, FileAttributes.Normal);
                //2,判断是否有解压文件的目标文件夹存在，不存在则创建
                if (!Directory.Exists(unCompressDir))
                {
                    Directory.CreateDirectory(unCompressDir);
                }

                //3,开始解压
                SevenZipExtractor tmp;
                // An empty password is treated the same as none.
                if (string.IsNullOrEmpty(strPassword))
                {
                    tmp = new SevenZipExtractor(zipFilePathName);
                }
                else
                {
                    tmp = new SevenZipExtractor(zipFilePathName, strPassword);
                }
                tmp.ExtractArchive(unCompressDir);
                tmp.Dispose();
                return UnCompressResults.Success;
            }
            catch (Exception)
            {
                return UnCompressResults.UnKnown;
            }

        }
    }
}
