/*
 * Exports a Word document to PDF through Word COM automation. The constructor starts Word and
 * fixes every export setting in fields, and TryConvert opens the source without a repair dialog
 * and exports it with those settings. Dispose closes the document without saving, quits Word,
 * releases both COM objects and forces a collection. TryConvert disposes in its finally block, so
 * an instance does one real conversion. The early returns for an existing target or a missing
 * source skip disposal, so callers still need to call Dispose.
 */
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.FileConvert.Core
{
    public class WordToPDFConverter : IPDFConverter
    {
        private Microsoft.Office.Interop.Word.WdExportFormat exportFormat;
        private Microsoft.Office.Interop.Word.ApplicationClass wordApplication;
        private object paramMissing;
        private bool paramOpenAfterExport;
        private Microsoft.Office.Interop.Word.WdExportOptimizeFor paramExportOptimizeFor;
        private Microsoft.Office.Interop.Word.WdExportRange paramExportRange;
        private int paramStartPage;
        private int paramEndPage;
        private Microsoft.Office.Interop.Word.WdExportItem paramExportItem;
        private bool paramIncludeDocProps;
        private bool paramKeepIRM;
        private Microsoft.Office.Interop.Word.WdExportCreateBookmarks paramCreateBookmarks;
        private bool paramDocStructureTags;
        private bool paramBitmapMissingFonts;
        private bool paramUseISO19005_1;
        private object notSaveChanges;
        private Microsoft.Office.Interop.Word.Document wordDocument;
        public WordToPDFConverter()
        {
            exportFormat = Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF;
            // Starting Word here makes construction fail when automation is unavailable, which
            // CheckDCOMConfig relies on.
            wordApplication = new Microsoft.Office.Interop.Word.ApplicationClass();
            paramMissing = System.Type.Missing;
            paramOpenAfterExport = false;
            // Export settings: a print-optimised PDF of the whole document's content, with
            // document properties, IRM, Word bookmarks, structure tags and bitmaps for missing
            // fonts, and without PDF/A.
            paramExportOptimizeFor = Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint;
            paramExportRange = Microsoft.Office.Interop.Word.WdExportRange.wdExportAllDocument;
            // Start and end pages are 0 because Word reads them only for a from-to range, not for
            // the whole-document range chosen above.
            paramStartPage = 0;
            paramEndPage = 0;
            paramExportItem = Microsoft.Office.Interop.Word.WdExportItem.wdExportDocumentContent;
            paramIncludeDocProps = true;
            paramKeepIRM = true;
            paramCreateBookmarks = Microsoft.Office.Interop.Word.WdExportCreateBookmarks.wdExportCreateWordBookmarks;
            paramDocStructureTags = true;
            paramBitmapMissingFonts = true;
            paramUseISO19005_1 = false;
            // Used by Dispose so that closing the document does not write changes back to the
            // source.
            notSaveChanges = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
        }

        public bool Convert(string sourceFile, string targetFile)
        {
            return TryConvert(sourceFile, targetFile, out string msg);
        }

        public bool TryConvert(string sourceFile, string targetFile, out string msg)
        {
            Logger.Info("BOS", string.Format("step7：进入WordToPDFConverter的Convert方法，sourceFile:{0}；targetFile:{1}", sourceFile, targetFile), true);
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
                object paramSourceDocPath = sourceFile;
                string paramExportFilePath = targetFile;

                // Passed as the document-open password, the fifth argument of OpenNoRepairDialog;
                // every other optional argument is Type.Missing.
                object paramPassword = "888888";

                // OpenNoRepairDialog avoids the repair dialog Word can raise for a damaged file,
                // which nobody could answer in this hidden instance.
                wordDocument = wordApplication.Documents.OpenNoRepairDialog(ref paramSourceDocPath,
                                                    ref paramMissing, ref paramMissing,
                                                    ref paramMissing, ref paramPassword,
                                                    ref paramMissing, ref paramMissing,
                                                    ref paramMissing, ref paramMissing,
                                                    ref paramMissing, ref paramMissing,
                                                    ref paramMissing, ref paramMissing,
                                                    ref paramMissing, ref paramMissing,
                                                    ref paramMissing);
                if (wordDocument != null)
                {
                    wordDocument.ExportAsFixedFormat(paramExportFilePath,
                        exportFormat, paramOpenAfterExport,
                        paramExportOptimizeFor, paramExportRange, paramStartPage,
                        paramEndPage, paramExportItem, paramIncludeDocProps,
                        paramKeepIRM, paramCreateBookmarks, paramDocStructureTags,
                        paramBitmapMissingFonts, paramUseISO19005_1,
                        ref paramMissing);
                }
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "step7：WordToPDFConverter的Convert方法失败。", ex);
                msg = ex.ToString();
            }
            finally
            {
                // Quits Word, so the same instance cannot convert again.
                this.Dispose();
            }
            return result;
        }

        public void Dispose()
        {
            if (wordDocument != null)
            {
                // Closes without saving before releasing, and Quit comes before the application's
                // own release so Word is not left running.
                this.wordDocument.Close(ref this.notSaveChanges, ref paramMissing, ref paramMissing);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.wordDocument);
                this.wordDocument = null;
            }
            if (wordApplication != null)
            {
                this.wordApplication.Quit(ref paramMissing, ref paramMissing, ref paramMissing);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.wordApplication);
                this.wordApplication = null;
            }
            // Forces the wrappers to release their COM references so the Word process can end.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
