/*
 * Converts an Excel workbook to PDF through Excel COM automation. The constructor starts an Excel
 * instance. TryConvert opens the source workbook, exports it, and then calls Dispose in its
 * finally block, which closes the workbook and quits Excel. Because of this, each instance
 * supports one conversion attempt that actually reaches Excel.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Microsoft.Office.Interop.Excel;
using System;
using System.Runtime.InteropServices;

namespace Kingdee.BOS.FileConvert.Core
{
    public class ExecelToPDFConverter : IPDFConverter
    {
        private XlFixedFormatType targetType;
        private object missing;
        /// <summary>
        /// Started in the constructor, so every instance launches Excel even if it never converts
        /// anything. Dispose releases it and sets it to null.
        /// </summary>
        private ApplicationClass application;
        private Microsoft.Office.Interop.Excel.Workbook workBook;

        public ExecelToPDFConverter()
        {
            this.targetType = XlFixedFormatType.xlTypePDF;
            this.missing = Type.Missing;
            this.application = new ApplicationClass();
        }

        /// <summary>
        /// Discards the failure detail and returns only the success flag.
        /// </summary>
        public bool Convert(string sourceFile, string targetFile)
        {
            string msg;
            return this.TryConvert(sourceFile, targetFile, out msg);
        }

        public bool TryConvert(string sourceFile, string targetFile, out string msg)
        {
            Logger.Info("BOS", string.Format("step7：进入ExecelToPDFConverter的Convert方法，sourceFile:{0}；targetFile:{1}", sourceFile, targetFile), true);
            bool converted = false;
            msg = string.Empty;
            // An existing target counts as success without converting again. This return and the
            // missing-source return both skip the finally block, so Excel keeps running until
            // Dispose is called.
            if (System.IO.File.Exists(targetFile))
            {
                Logger.Info("BOS", string.Format("step7.1：目标文件已存在，不做转换。targetFile:{0}", targetFile), true);
                return true;
            }
            if (!System.IO.File.Exists(sourceFile))
            {
                msg = string.Format(ResManager.LoadKDString("源文件不存在，sourceFile:{0}", "0022878030034917", SubSystemType.BOS, new object[0]), sourceFile);
                return false;
            }
            try
            {
                object p = "<workbook-password>";
                // The fifth argument is Open's password parameter. Every other optional argument
                // falls back to Excel's default through Type.Missing.
                this.workBook = this.application.Workbooks.Open(sourceFile, this.missing, this.missing, this.missing, p, this.missing, this.missing, this.missing, this.missing, this.missing, this.missing, this.missing, this.missing, this.missing, this.missing);
                // Exports the whole workbook at standard quality, includes document properties,
                // and honours defined print areas because IgnorePrintAreas is false.
                this.workBook.ExportAsFixedFormat(this.targetType, targetFile, XlFixedFormatQuality.xlQualityStandard, true, false, this.missing, this.missing, this.missing, this.missing);
                converted = true;
            }
            catch (Exception exception)
            {
                Logger.Error("BOS", "step7：ExecelToPDFConverter的Convert方法出现异常。", exception);
                // Hands the full exception text, including the stack trace, back to the caller.
                msg = exception.ToString();
            }
            finally
            {
                // Runs after both success and failure. A second TryConvert on the same instance
                // then finds application null, ends up in the catch block and returns false.
                this.Dispose();
            }
            return converted;
        }

        public void Dispose()
        {
            // Close(false) discards unsaved changes. Setting the fields to null makes repeated
            // Dispose calls do nothing.
            if (this.workBook != null)
            {
                this.workBook.Close(false, this.missing, this.missing);
                Marshal.ReleaseComObject(this.workBook);
                this.workBook = null;
            }
            if (this.application != null)
            {
                this.application.Quit();
                Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
            // Forces collection and finalization so the released COM wrappers go away and the
            // Excel process can exit.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
