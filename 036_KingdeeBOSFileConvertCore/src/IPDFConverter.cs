/*
 * Shared contract for converters that write an office document as a PDF at a target path and
 * report success as a bool. Implementations hold external resources that Dispose releases.
 */
using System;

namespace Kingdee.BOS.FileConvert.Core
{
    public interface IPDFConverter
    {
        /// <summary>
        /// 将源文件（Word\PPT\Visio）转换成pdf文件
        /// </summary>
        /// <param name="sourceFile">源文件</param>
        /// <param name="targetFile">目标文件</param>
        bool Convert(string sourceFile, string targetFile);

        /// <summary>
        /// 将源文件（Word\PPT\Visio）转换成pdf文件
        /// </summary>
        /// <param name="sourceFile">源文件</param>
        /// <param name="targetFile">目标文件</param>
        /// <param name="msg">失败详细信息</param>
        bool TryConvert(string sourceFile, string targetFile, out string msg);

        /// <summary>
        /// Declared here directly rather than inherited from IDisposable, so a using statement
        /// needs the concrete type.
        /// </summary>
        void Dispose();
    }
}
