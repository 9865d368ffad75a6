/*
 * Exports a PowerPoint file to PDF through PowerPoint COM automation. The constructor starts
 * PowerPoint, and TryConvert opens the source and saves it in PDF format. Dispose releases the
 * presentation, quits the application and forces a collection so the COM references are freed.
 * TryConvert disposes in its finally block, so each instance can do one real conversion. The early
 * returns skip that block, so callers still need to call Dispose.
 */
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.FileConvert.Core
{
    public class PPTToPDFConverter : IPDFConverter
    {
        private Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType targetFileType;
        private object missing;
        private Microsoft.Office.Interop.PowerPoint.ApplicationClass application;
        private Microsoft.Office.Interop.PowerPoint.Presentation persentation;
        public PPTToPDFConverter()
        {
            this.targetFileType = Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsPDF;
            this.missing = System.Type.Missing;
            // Starting PowerPoint here makes construction fail when automation is unavailable,
            // which CheckDCOMConfig relies on.
            this.application = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
        }

        public bool Convert(string sourceFile, string targetFile)
        {
            return TryConvert(sourceFile, targetFile, out string msg);
        }

        public bool TryConvert(string sourceFile, string targetFile, out string msg)
        {
            Logger.Info("BOS", string.Format("step7：进入PPTToPDFConverter的Convert方法，sourceFile:{0}；targetFile:{1}", sourceFile, targetFile), true);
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
                // Opened read-only, not as untitled, and without a window.
                persentation = application.Presentations.Open(sourceFile, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                // The third argument embeds TrueType fonts in the saved PDF.
                persentation.SaveAs(targetFile, targetFileType, Microsoft.Office.Core.MsoTriState.msoTrue);
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "step7：PPTToPDFConverter的Convert方法出现异常。", ex);
                msg = ex.ToString();
            }
            finally
            {
                // Disposing here quits PowerPoint, so a later call on the same instance finds a
                // null application and fails into the catch block.
                this.Dispose();
            }
            return result;
        }

        public void Dispose()
        {
            if (persentation != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.persentation);
                this.persentation = null;
            }
            if (application != null)
            {
                this.application.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
            // Collecting and waiting for finalizers lets the runtime callable wrappers drop their
            // COM references so the PowerPoint process can end.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
