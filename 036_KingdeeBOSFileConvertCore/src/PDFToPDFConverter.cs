/*
 * Fulfils IPDFConverter for sources that are already PDF by copying the source file to the target
 * path. Convert forwards to TryConvert and drops its message, and Dispose has nothing to release.
 */
using Kingdee.BOS.Log;
using System;
using System.IO;

namespace Kingdee.BOS.FileConvert.Core
{
    /// <summary>
    /// 将PDF文件复制为目标PDF文件的工具类
    /// </summary>
    public class PDFToPDFConverter : IPDFConverter
    {
        public bool Convert(string sourceFile, string targetFile)
        {
            return TryConvert(sourceFile, targetFile, out string msg);
        }

        public bool TryConvert(string sourceFile, string targetFile, out string msg)
        {
            Logger.Info("BOS", string.Format("step7：进入PDFToPDFConverter，sourceFile:{0}；targetFile:{1}", sourceFile, targetFile), true);
            bool result = false;
            msg = string.Empty;
            // An existing target counts as success without copying, which also keeps File.Copy
            // from throwing on an existing file.
            if (File.Exists(targetFile))
            {
                Logger.Info("BOS", string.Format("step7.1：目标文件已存在，不做转换。targetFile:{0}", targetFile), true);
                return true;
            }

            if (!File.Exists(sourceFile))
            {
                msg = string.Format(Resource.ResManager.LoadKDString("源文件不存在，sourceFile:{0}", "0022878030034917", Resource.SubSystemType.BOS), sourceFile);
                return false;
            }

            try
            {
                // Copies without overwrite; I/O or access errors are logged and returned in msg
                // with result left false.
                File.Copy(sourceFile, targetFile);
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "step7：PDFToPDFConverter的Convert方法失败。", ex);
                msg = ex.ToString();
            }
            return result;
        }

        public void Dispose() { }
    }
}
