/*
 * Exports a Visio drawing to PDF through Visio COM automation. The constructor starts a hidden
 * Visio instance, and TryConvert opens the source and exports it as fixed-format PDF. Dispose
 * closes and releases the document, quits Visio and forces a collection. Because TryConvert
 * disposes in its finally block, an instance does one real conversion, while the early returns
 * leave Visio running until the caller calls Dispose.
 */
using Kingdee.BOS.Log;
using System;
using System.Reflection;

namespace Kingdee.BOS.FileConvert.Core
{
    public class VisioToPDFConverter : IPDFConverter
    {
        private Microsoft.Office.Interop.Visio.VisFixedFormatTypes targetType;
        private object missing;
        private Microsoft.Office.Interop.Visio.ApplicationClass application;
        private Microsoft.Office.Interop.Visio.Document document;
        public VisioToPDFConverter()
        {
            this.targetType = Microsoft.Office.Interop.Visio.VisFixedFormatTypes.visFixedFormatPDF;
            this.missing = System.Type.Missing;
            // Creating Visio here makes construction fail when automation is unavailable, which
            // CheckDCOMConfig relies on.
            this.application = new Microsoft.Office.Interop.Visio.ApplicationClass();
            // Keeps the Visio window hidden during automation.
            this.application.Visible = false;
        }

        public bool Convert(string sourceFile, string targetFile)
        {
            return TryConvert(sourceFile, targetFile, out string msg);
        }

        public bool TryConvert(string sourceFile, string targetFile, out string msg)
        {
            Logger.Info("BOS", string.Format("step7：进入VisioToPDFConverter的Convert方法，sourceFile：{0}；targetFile：{1}", sourceFile, targetFile), true);
            bool result = false;
            msg = string.Empty;
            if (System.IO.File.Exists(targetFile))
            {
                Logger.Info("BOS", string.Format("step7.1：目标文件已存在，不做转换。targetFile:{0}", targetFile), true);
                return true;
            }

            if (!System.IO.File.Exists(sourceFile))
            {
                msg = string.Format(Resource.ResManager.LoadKDString("源文件不存在，sourceFile:{0}", "0022878030034917", Resource.SubSystemType.BOS), sourceFile);
                return false;
            }

            try
            {
                document = application.Documents.Open(sourceFile);
                // Export settings: screen intent, all pages from page 1 to -1, colours not forced
                // to black, background, document properties and structure tags included, and no
                // PDF/A.
                document.ExportAsFixedFormat(targetType, targetFile, Microsoft.Office.Interop.Visio.VisDocExIntent.visDocExIntentScreen, Microsoft.Office.Interop.Visio.VisPrintOutRange.visPrintAll, 1, -1, false, true, true, true, false, Missing.Value);
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "step7：VisioToPDFConverter的Convert方法异常。", ex);
                msg = ex.ToString();
            }
            finally
            {
                // Quits Visio, so the same instance cannot convert again.
                this.Dispose();
            }
            return result;
        }

        public void Dispose()
        {
            if (document != null)
            {
                // The document is closed before its COM reference is released, and Visio is quit
                // before its own release.
                document.Close();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.document);
                this.document = null;
            }
            if (this.application != null)
            {
                this.application.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
            // Forces the wrappers to release their COM references so the Visio process can end.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
