/*
 * Front object for note printing. It owns the top-level print job, which is a MultiBufferPrintJobs
 * unless SetPrintJob replaces it, a ControlPrint that sends a job to the device, the variant
 * parsers and a lazily built IOManager. Output paths go through PreparePrint, which checks that
 * the job has content and only then repaginates it; PrintDirect and the PDF export both call it.
 * Static state is shared by every instance: the header and footer presets, the painter XML
 * translator registry, and the FIRST_LOAD flag that makes the first Clear in the process delete
 * temporary print files.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print
{
    public class KDPrinter:OBTEVIKConstant
    {
        /// <summary>
        /// Shared registry of translators by name. It stays null until the first registration, so
        /// lookups before then return null.
        /// </summary>
        private static IDictionary painterXmlTranslateMap = null;


        /// <summary>
        /// Set only by the StaticResource constructor; the parameterless constructor leaves it
        /// null.
        /// </summary>
        internal StaticResource StaticRes { get; set; }

        /// <summary>
        /// KD打印对象，包装了打印对象集合。(Paper集合)
        /// </summary>
        private IPrintJob    printJob;
        /// <summary>
        /// Process-wide, public and writable: the first Clear on any instance deletes temp files
        /// and sets it to false, so later Clears skip the deletion.
        /// </summary>
        public static bool FIRST_LOAD = true;
        private System.Windows.Forms.Control  parentWindow;

        /// <summary>
        /// 控件打印器，封装了各种打印方法
        /// </summary>
        private ControlPrint  controlPrint;

        private IVariantParser defaultVariantParser;
        private IVariantParser variantParser;
        private IO.IOManager ioManager = null;
        /// <summary>
        /// Six preset header and footer texts, built by the static constructor. getHeadFootPreList
        /// returns this same array, so a change made through it is seen by every printer.
        /// </summary>
        public static string[] headFootPreList = null;

        [Obsolete("废弃，引入静态资源缓存")]
        public KDPrinter() {
            controlPrint = new ControlPrint(this);
            printJob = new MultiBufferPrintJobs();
            // The job gets a back reference to this printer before use, as SetPrintJob also does.
            printJob.SetPrinter(this);
        }

        public KDPrinter(StaticResource resCache)
        {
            StaticRes = resCache;
            controlPrint = new ControlPrint(this);
            printJob = new MultiBufferPrintJobs();
            printJob.SetPrinter(this);
        }

        /// <summary>
        /// kd打印器初始化类
        /// </summary>
        static KDPrinter()
        {
            // Index 4 holds the date and time fields; the other five entries are empty.
            headFootPreList = new string[6];
            headFootPreList[0] = "";
            headFootPreList[1] = "";
            headFootPreList[2] = "";
            headFootPreList[3] = "";
            headFootPreList[4] = "&[Date] &[Time]";
            headFootPreList[5] = "";
        }

        public ControlPrint GetControlPrint(){
            return controlPrint;
        }

        public Ctrl.Print.PrintJob.IPrintJob GetPrintJob() {
            return printJob;
        }

        public void Print()
        {
            Print2();
        }

        public int Print2()
        {
            return -1;
        }

        public void SetParentWindow(System.Windows.Forms.Control parent)
        {
            this.parentWindow = parent;
        }
        
        public System.Windows.Forms.Control GetParentWindow()
        {
            return this.parentWindow;
        }

        

        /// <summary>
        /// 直接打印，无对话框
        /// @version KDPrinter print(false) deprecated
        /// @version 只打印，设置成未初始化状态
        /// </summary>
        public void PrintDirect()
        {
            // Unlike PrintDirectly, this repaginates first and prints nothing when the job is
            // empty.
            if(PreparePrint()) {
                controlPrint.print(GetPrintJob());
            }
        }

        
        /// <summary>
        /// 预打印(预览或直接打印前)
        /// @version 4.0实现打印预处理
        /// @version 执行重分页和计算总页码
        /// </summary>
        public bool PreparePrint()
        {
            // Pagination is skipped for an empty job, and the same flag is returned so callers can
            // skip output.
            bool hasPrintContent = HasPrintContent();
            if (hasPrintContent) {
                GetPrintJob().PreparePagination();
            }

            return hasPrintContent;
        }

        /// <summary>
        /// 打印
        /// </summary>
        public void PrintDirectly()
        {
            // Prints the job as last paginated, without calling PreparePagination.
            if (HasPrintContent()) {
                controlPrint.print(GetPrintJob());
            }
        }

        /// <summary>
        /// 打印对话框
        /// </summary>
        /// <param name="owner">拥有者</param>
        /// <returns>0-canle 1-success -1-not print</returns>
        public int PrintDialog(System.Windows.Forms.Control owner)
        {
            return -1;
        }

        public void PrintPreview()
        {
        }

        public void PrintPreview(bool printDirect)
        {
            // The shorter overloads fill in parentWindow, a null title or false for printDirect,
            // and all end in the three-argument version.
            PrintPreview(parentWindow, null, printDirect);
        }

        public void PrintPreview(String title)
        {
            PrintPreview(parentWindow, title);
        }

        public void PrintPreview(System.Windows.Forms.Control parent)
        {
            PrintPreview(parent, null);
        }

        public void PrintPreview(System.Windows.Forms.Control parent, String title)
        {
            PrintPreview(parent, title, false);
        }

        public void PrintPreview(System.Windows.Forms.Control parent, String title, bool printDirect)
        {
            if(PreparePrint()) {
            }
        }

        private bool HasPrintContent() {
            bool hasContent = false;
            // A null job counts as having no content, as does one whose IsEmpty returns true.
            IPrintJob job = this.GetPrintJob();
            if(job != null) {
                hasContent = !job.IsEmpty();
            }
            //没有打印内容
            if(!hasContent) {
            }
            return hasContent;
        }

        public void ClosePreview() {
        }

        
        public void Clear()
        {
            // The job is cleared on every call; temp files are deleted only on the first Clear in
            // the process.
            printJob.Clear();
            if (FIRST_LOAD) {
                TempFileUtil.DeleteTempFile();
                FIRST_LOAD = false;
            }
        }
        
        public void RemoveAllPrintActionListeners()
        {
        }

        public void Prompt(string str)
        {
        }
        public void Prompt(string str, object th)
        {
        }
        public int Confirm(string message, string title)
        {
            return -1;
        }

        public void AddPrintJob(IPrintJob job)
        {
            // Adds to the current job instead of replacing it; SetPrintJob does the replacing.
            printJob.AddPrintJob(job);
        }

        public void SetPrintJob(IPrintJob job)
        {
            // The old job is cleared before the new one is linked back to this printer and stored,
            // after which the old job is no longer referenced here.
            Clear();
            job.SetPrinter(this);
            printJob = job;
        }

        public int PageDialog(System.Windows.Forms.Control parent, int paperIndex, bool isPreviewing)
        {
            return 0;
        }
        

        public IPrintJob GetPrintJobByPaperIndex(int paperIndex) {
            // Lets the current job map a paper index to the job that owns that paper.
            return printJob.GetPrintJobByPaperIndex(paperIndex);
        }

        #region KDPrinter setter,getter
        public IVariantParser GetVariantParser()
        {
            return this.variantParser;
        }

        public void SetVariantParser(IVariantParser variantParser)
        {
            this.variantParser = variantParser;
        }

        public IVariantParser GetDefaultVariantParser()
        {
            return this.defaultVariantParser;
        }

        public void SetDefaultVariantParser(IVariantParser defaultVariantParser)
        {
            this.defaultVariantParser = defaultVariantParser;
        }
        #endregion KDPrinter setter,getter

        public string GetID()
        {
            return null;
        }

        public void registerConfigUI(String name, Type class1, int position)
        {
        }

        public void unRegisterConfigUI(String name)
        {
        }

        public static IXmlTranslate getPainterXmlTranslate(String name) {
            if(painterXmlTranslateMap != null) {
                // A name that was never registered gives null from the Hashtable indexer.
                return (IXmlTranslate) painterXmlTranslateMap[name];
            }
            return null;
        }

        public static void registerPainterXmlTranslate(String name, IXmlTranslate trans) {
            if(painterXmlTranslateMap == null) {
                // Initial capacity is 1; the table grows as names are added.
                painterXmlTranslateMap = new Hashtable(1);
            }
            // Hashtable.Add throws ArgumentException for a name already registered, so a
            // translator cannot be replaced silently.
            painterXmlTranslateMap.Add(name,trans);
        }

        #region KDPrinter prologue event
        protected void firePrintPaginationListener()
        {
        }

        public void firePrintListener()
        {
        }

        protected void firePreviewActionListener()
        {
        }

        protected void fireClosePreviewActionListener()
        {
        }
        /// <summary>
        /// Read by BufferPrintJob.BufferPrint on each page; when true, that pass stops and the page
        /// count becomes unknown.
        /// </summary>
        private bool isStopPagion = false;
        public bool isStopPagination()
        {
            return isStopPagion;
        }

        public bool isDynamicPaper()
        {
            return false;
        }
        public void setDynamicPaper(bool isDynamicpaper)
        {
        }

        public string[] getHeadFootPreList()
        {
            /*用于打印自动加入相关页眉页脚*/
            return headFootPreList;
        }

        public IO.IOManager getIOManager()
        {
            // Built on first request and then reused, one per printer.
            if (ioManager == null)
            {
                ioManager = new IO.IOManager(this);
            }
            return ioManager;
        }

        public void firePageCountChange()
        {
        }

        private bool isDivPage = false;
        public bool isDividePage()
        {
            return isDivPage;
        }

        public void setDividePage(bool isReFetchPage)
        {
            // The job is told only when the value changes, so setting the same value again does no
            // work. This requires the current job to be a MultiBufferPrintJobs, as both
            // constructors set up; after SetPrintJob with another type, the cast throws
            // InvalidCastException.
            if(isDivPage != isReFetchPage) {
                isDivPage = isReFetchPage;
                ((MultiBufferPrintJobs) GetPrintJob()).changeReFecthPage(isDivPage);
            }
        }
        public void setPreviewWindowType(int type)
        {
        }
        #endregion

        private bool isExpImprButtonVisible = false;
        public bool isExportImportButtonVisible() {
            return isExpImprButtonVisible;
        }

        public void setExportImportButtonVisible(bool isExportImportButtonVisible) {
            isExpImprButtonVisible = isExportImportButtonVisible;
        }

        public void setMaxCopies(int max)
        {
        }

        public int getMaxCopies()
        {
            return 1;
        }

        private bool isEditBtnVisible = false;
        public bool isEditButtonVisible() {
            return isEditBtnVisible;
        }

        public void setEditButtonVisible(bool isEditButtonVisible) {
            isEditBtnVisible = isEditButtonVisible;
        }

        public void fireConfigWillChange()
        {
        }

        public void fireConfigChange()
        {
        }

        public void fireConfigOver()
        {
        }
    }
}
