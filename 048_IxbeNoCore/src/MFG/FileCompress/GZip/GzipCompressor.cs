/*
 * Adapts GZipCompressHelper to IFileCompressor by turning its GZipResult into exceptions: whenever
 * HasErr is set, the helper's ErrorMessages are wrapped in a KDBusinessException. Compression
 * either hands the whole source directory to the helper or first resolves each named file to a
 * FileInfo. Decompression passes straight through to the helper.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.FileCompress.GZip
{
    public class GzipCompressor : IFileCompressor
    {
        
        public void CompressFile(string sourceDirectory, List<string> lstSourceFileName, string destDirectory, string destFileName)
        {
            // A null or empty name list selects the helper overload that takes only the directory,
            // rather than an explicit file array.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lstSourceFileName))
            {
                GZipResult result = GZipCompressHelper.Compress(sourceDirectory, destDirectory, destFileName);

                if (result.HasErr)
                {
                    throw new KDBusinessException("CompressFile", string.Format(ResManager.LoadKDString("文件压缩失败：{0}", "0151541000015349", SubSystemType.MFG), result.ErrorMessages));
                }
            }
            else
            {
                IList<FileInfo> files = new List<FileInfo>();
                // Every name is checked before any compression starts, so one missing file aborts
                // the call with nothing written. Paths are joined with a backslash, e.g. D:\in
                // plus a.txt gives D:\in\a.txt.
                foreach (var sourceFileName in lstSourceFileName)
                {
                    if (!File.Exists(sourceDirectory + "\\" + sourceFileName))
                    {
                        throw new KDBusinessException("CompressFile",
                            string.Format(ResManager.LoadKDString("文件不存在：{0}！", "0151541000015350", SubSystemType.MFG), sourceDirectory + "\\" + sourceFileName));
                    }

                    files.Add(new FileInfo(sourceDirectory + "\\" + sourceFileName));
                }


                GZipResult result = GZipCompressHelper.Compress(files.ToArray(), sourceDirectory, destDirectory, destFileName);

                if (result.HasErr)
                {
                    throw new KDBusinessException("CompressFile", string.Format(ResManager.LoadKDString("文件压缩失败：{0}", "0151541000015349", SubSystemType.MFG), result.ErrorMessages));
                }
            }

        }

        
        public void DeCompressFile(string sourceDirectory, string sourceFileName, string destDirectory)
        {
            // The helper takes the destination directory before the archive name, an order that
            // differs from this method's parameters.
            GZipResult result = GZipCompressHelper.Decompress(sourceDirectory, destDirectory, sourceFileName);

            if (result.HasErr)
            {
                throw new KDBusinessException("CompressFile", string.Format(ResManager.LoadKDString("文件压缩失败：{0}", "0151541000015349", SubSystemType.MFG), result.ErrorMessages));
            }

        }
    }
}
