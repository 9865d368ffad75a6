/*
 * Turns a bill print job into note pages and decides where those pages go. The constructor picks a
 * data provider from the job. Jobs with user-defined data get a custom provider; all others get a
 * query provider whose merged and paper-saving flags come from the job. GetPages first regroups
 * the job items (merged, paper-saving, or as they are). For cross-site output it hands them to
 * SaveCrossPrintData, which writes pages to .noteprint files and records each file's page range
 * against a cross task; otherwise it renders pages in memory and flushes batches to the print
 * service. NotePrintPageCount numbers pages across batches and files, and
 * CrossTemplateEconomizeIterator feeds one job item per call to cross-template paper-saving.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.KDNote;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    internal class BillPrintImpl : AbstractPrintImpl
    {
        /// <summary>
        /// The job this instance prints, fixed at construction; GetPages reads its flags and items.
        /// </summary>
        private readonly PrintJob PrintJob;
        /// <summary>
        /// Not readonly because CrossTemplateEconomizeIterator can replace it, so GetDataProvider
        /// returns whichever provider was built last.
        /// </summary>
        private BaseDataProvider DataProvider;

        public BillPrintImpl(NotePrintImplement printImpl, PrintJob printJob) : base(printImpl)
        {
            PrintJob = printJob;
            DataProvider = CreatePrintDataProvider(PrintJob);
        }

        public BillPrintImpl(NotePrintImplement printImpl) : base(printImpl)
        {
            // Takes the first entry of PrintJobs, so that list must already be non-empty when this
            // constructor runs.
            PrintJob = PrintJobs[0];
            DataProvider = CreatePrintDataProvider(PrintJob);
        }
        protected override RuntimeModel CreateRuntimeModel(RuntimeModelCreateArgs modelCreateArgs)
        {
            return CreateDefautlRuntimeModel(modelCreateArgs);
        }

        /// <summary>
        /// 创建打印数据提供者
        /// </summary>
        private BaseDataProvider CreatePrintDataProvider(PrintJob job)
        {
            // A null job falls through to the query provider with both the merged and paper-saving
            // flags false.
            if ((job != null) && (job.UserDefineData != null))
            {
                return new CustomBillDataProvider(PrintView, BillMetadata, job, PrintActionType, EventProxy, job.UserDefineData);
            }
            QureyDataProvider result = new QureyDataProvider(PrintView, BillMetadata, job, PrintActionType, EventProxy)
            {
                IsMergedPrint = (null != job) && job.IsMergedPrint,
            };
            // Paper saving is set only for non-merged jobs; a merged job leaves IsEconomizePage at
            // its default.
            if (!result.IsMergedPrint)
            {
                result.IsEconomizePage = (null != job) && job.IsEconomizePaper;
            }
            return result;
        }

        internal override BaseDataProvider GetDataProvider()
        {
            return DataProvider;
        }

        internal override List<NotePage> GetPages()
        {
            // Pages are appended to the list object AllGuides returned, not to a copy, so anything
            // it already holds is returned too.
            List<NotePage> pages = AllGuides;

            List<PrintJobItem> executePrintJobItems;
            // Merging takes precedence over paper saving when both flags are set; in either case
            // PrintImplUtils rebuilds the item list before rendering.
            if (PrintJob.IsMergedPrint)
            {
                executePrintJobItems = PrintImplUtils.MergePrintJobItem2PrintJobItem(PrintJob.PrintJobItems);
            }
            else if (PrintJob.IsEconomizePaper)
            {
                executePrintJobItems = PrintImplUtils.EconomizePrintJotItem2PrintJobItem(PrintJob.PrintJobItems);
            }
            else
            {
                executePrintJobItems = PrintJob.PrintJobItems;
            }

            // 跨域打印
            if (IsToBPSite)
            {
                // Cross-site output goes to files, and the original item count is passed so task
                // progress can cover items that regrouping removed.
                return SaveCrossPrintData(executePrintJobItems, PrintJob.PrintJobItems.Count);
            }

            // Flushing starts only once pages exceed this configured size, so each flushed batch
            // holds at least persistSize + 1 pages.
            int persistSize = KDConfiguration.Current.NotePrintPermisstentSize;
            bool isPersistent = false;
            if (IsCrossEconomizePaper)
            {
                // Cross-template paper-saving builds all its pages in one call and bypasses the
                // batching below.
                List<NotePage> crossEconomizePages = GetCrossTemplateEconomize();
                pages.AddRange(crossEconomizePages);
            }
            else
            {
                foreach (PrintJobItem printJobItem in executePrintJobItems)
                {
                    List<NotePage> jobItemPages = GeneratePagesByPrintJobItem(printJobItem);
                    pages.AddRange(jobItemPages);

                    // 超过持久化限制,分批保存.并创建新的容器
                    if (NeedPersistent && pages.Count > persistSize)
                    {
                        // Once NeedPersistent holds and the list has grown past persistSize, every
                        // page gathered so far is serialized, saved, and then cleared.
                        isPersistent = true;
                        List<PrintDetail> details = new List<PrintDetail>(pages.Count);
                        for (int i = 0; i < pages.Count; i++)
                        {
                            NotePage notePage = pages[i];
                            string xamlData = notePage.Xaml;
                            // Xaml is emptied before serializing, so the serialized page carries
                            // no markup and the markup is stored separately in XamlData.
                            notePage.Xaml = string.Empty;
                            // Numbering continues from pages already saved: with
                            // NotePrintPageCount 200, the first page here (i = 0) gets seq 201.
                            int seq = NotePrintPageCount + i + 1;
                            Tuple<int, string> printData = new Tuple<int, string>(seq, NotePageSerializerDelegate(pages[i]));
                            PrintDetail printDetail = new PrintDetail();
                            printDetail.Seq = seq;
                            printDetail.PageData = printData.Item2;
                            printDetail.XamlData = xamlData;
                            details.Add(printDetail);
                        }
                        NotePagePersistentInfo dataPair = new NotePagePersistentInfo(PrintJobId, PagePersistentType.PrintData);
                        dataPair.PrintDetails = details;
                        ResultInfo resultInfo = PrintServiceHelper.SavePageData(Context, dataPair);
                        // Advancing the counter by the batch size keeps the next batch's sequence
                        // numbers contiguous.
                        NotePrintPageCount += details.Count;
                        // After clearing, the list returned at the end holds only the pages
                        // rendered since the last flush.
                        pages.Clear();
                        dataPair.PrintData = null;
                        dataPair.PrintDetails = null;
                        dataPair = null;
                    }
                }
            }

            if (isPersistent)
            {
                // The flag is only raised here; this method never sets it back to false.
                IsPersistentSave = isPersistent;
            }
            return pages;
        }

        /// <summary>
        /// 保存跨域打印数据
        /// <remarks>
        /// 并根据payload动态更新跨域任务的进度
        /// </remarks>
        /// </summary>        
        private List<NotePage> SaveCrossPrintData(List<PrintJobItem> executePrintJobItems, int itemCount)
        {
            // 数据文件保存分页数(可能需要分批保存)
            int saveFileSize = this.PrintJob.BatchPrintPageCount == 0 ? 100 : this.PrintJob.BatchPrintPageCount;

            // Ranges are 1-based and continue from NotePrintPageCount. saveFileSize is
            // BatchPrintPageCount, or 100 when that value is 0.
            int startIndex = NotePrintPageCount + 1;
            int endIndex = 0;
            List<NotePage> tempPrintPages = new List<NotePage>();
            if (IsCrossEconomizePaper)
            {
                // 跨域省纸打印Xaml数据提前计算处理
                List<NotePage> crossEconomizePages = GetCrossTemplateEconomize();
                // With no pages it returns early, which also skips the progress adjustment below.
                if (ListUtils.IsEmpty(crossEconomizePages))
                    return new List<NotePage>();
                // Pages are numbered before splitting, and NotePrintPageCount advances by the
                // total page count.
                for (int i = 0; i < crossEconomizePages.Count; i++)
                {
                    NotePrintPageCount++;
                    int seq = NotePrintPageCount;
                    crossEconomizePages[i].PageSeq = seq;
                }
                int count = crossEconomizePages.Count;
                int fileCount = 1;
                // Ceiling division: 250 pages with size 100 gives 2 full files plus 1 for the
                // remaining 50, so 3 files; 100 pages or fewer stay at 1.
                if (count > saveFileSize)
                {
                    fileCount = count / saveFileSize;
                    int reaming = count % saveFileSize;
                    if (reaming != 0) { fileCount++; }
                }
                for (int i = 0; i < fileCount; i++)
                {
                    // File i holds pages i*size up to i*size+size-1, so only the last file can be
                    // shorter.
                    List<NotePage> filePages = crossEconomizePages.Skip(i * saveFileSize).Take(saveFileSize).ToList();
                    string data = BatchNotePageSerializerDelegate(filePages, PrintJobId);
                    // The name joins DBId, a fresh GUID and a timestamp to hundredths of a second.
                    string fileName = string.Format("{0}_{1}_{2}.noteprint", Context.DBId, Guid.NewGuid().ToString(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                    WriteNotePrintDataFile(fileName, data);
                    // endIndex is inclusive: startIndex 1 with 100 pages gives the range 1 to 100,
                    // and the next file starts at 101.
                    endIndex = startIndex - 1 + filePages.Count;
                    Tuple<int, int, string> printData = new Tuple<int, int, string>(startIndex, endIndex, fileName);
                    PrintCrossDetail crossDetail = new PrintCrossDetail
                    {
                        ActionKey = PrintJobId,
                        PrintData = printData,
                        TaskId = PrintCrossEntryId
                    };
                    var result = PrintServiceHelper.SaveCrossTaskPageData(this.Context, crossDetail);
                    startIndex = endIndex + 1;
                }
            }
            else
            {
                // Pages are rendered item by item and buffered in tempPrintPages until a full
                // file's worth has built up.
                foreach (PrintJobItem printJobItem in executePrintJobItems)
                {
                    List<NotePage> jobItemPages = GeneratePagesByPrintJobItem(printJobItem);
                    if (ListUtils.IsEmpty(jobItemPages))
                    {
                        continue;
                    }
                    for (int i = 0; i < jobItemPages.Count; i++)
                    {
                        tempPrintPages.Add(jobItemPages[i]);
                        NotePrintPageCount++;
                        int seq = NotePrintPageCount;
                        // Sequence numbers are assigned as pages enter the buffer, so they match
                        // the ranges recorded when the buffer is written.
                        jobItemPages[i].PageSeq = seq;
                    }
                    // 超过数据文件保存限制,分批保存(可以分多次数据文件保存 进而提前软件打印)
                    if (tempPrintPages.Count >= saveFileSize)
                    {
                        // At most one file is written per item, even if the buffer holds more than
                        // a file's worth; the rest waits for later items or the final write.
                        List<NotePage> filePages = tempPrintPages.Take(saveFileSize).ToList();
                        string data = BatchNotePageSerializerDelegate(filePages, PrintJobId);
                        string fileName = this.Context.DBId + "_" + Guid.NewGuid().ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmssff") + ".noteprint";
                        WriteNotePrintDataFile(fileName, data);
                        // A full-size range: startIndex 101 with size 100 gives 101 to 200.
                        endIndex = startIndex - 1 + saveFileSize;
                        Tuple<int, int, string> printData = new Tuple<int, int, string>(startIndex, endIndex, fileName);
                        PrintCrossDetail crossDetail = new PrintCrossDetail
                        {
                            ActionKey = PrintJobId,
                            PrintData = printData,
                            TaskId = PrintCrossEntryId
                        };
                        var result = PrintServiceHelper.SaveCrossTaskPageData(this.Context, crossDetail);
                        // Only the pages just written are removed; any overflow stays buffered in
                        // order.
                        tempPrintPages.RemoveRange(0, saveFileSize);
                        startIndex = endIndex + 1;
                    }
                    // Progress advances by one for each item that produced pages; items with no
                    // pages skip this through the continue above.
                    PrintServiceHelper.UpdatePrintCrossTaskProcess(this.Context, PrintCrossId, 1);
                }
            }

            // If regrouping changed the item count, progress is raised by the difference. For
            // example, 10 original items merged into 4 adds 6.
            if (itemCount != executePrintJobItems.Count)
            {
                PrintServiceHelper.UpdatePrintCrossTaskProcess(this.Context, PrintCrossId, itemCount - executePrintJobItems.Count);
            }

            // 数据文件保存末尾(未达到保存文件的限制数)
            if (!ListUtils.IsEmpty(tempPrintPages))
            {
                // Writes any buffered remainder as a final, shorter file whose range ends at
                // startIndex - 1 + its page count.
                string data = BatchNotePageSerializerDelegate(tempPrintPages, PrintJobId);
                string fileName = this.Context.DBId + "_" + Guid.NewGuid().ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmssff") + ".noteprint";
                WriteNotePrintDataFile(fileName, data);
                endIndex = startIndex - 1 + tempPrintPages.Count();
                Tuple<int, int, string> printData = new Tuple<int, int, string>(startIndex, endIndex, fileName);
                PrintCrossDetail crossDetail = new PrintCrossDetail
                {
                    ActionKey = PrintJobId,
                    PrintData = printData,
                    TaskId = PrintCrossEntryId
                };
                var result = PrintServiceHelper.SaveCrossTaskPageData(this.Context, crossDetail);
                tempPrintPages.Clear();
            }
            // The pages exist only in the files, so the caller always gets an empty list from this
            // path.
            return new List<NotePage>();
        }

        private void WriteNotePrintDataFile(string fileName, string data)
        {
            // An empty name or empty data writes nothing and reports nothing.
            if (StringUtils.IsEmpty(fileName) || StringUtils.IsEmpty(data)) return;
            string rootDir = KeyConst.TEMPFILEPATH;
            string physicalPath = PathUtils.GetPhysicalPath(rootDir);
            // The file goes into the physical directory resolved from the temp path; an existing
            // file with the same name is overwritten.
            string dest = System.IO.Path.Combine(physicalPath, fileName);
            using (XmlTextWriter xmlWriter = new XmlTextWriter(dest, System.Text.Encoding.UTF8))
            {
                xmlWriter.Formatting = Formatting.Indented;
                // The serialized text is written unchanged in UTF-8; the writer does not reformat
                // raw content.
                xmlWriter.WriteRaw(data);
                xmlWriter.Close();
            }
        }

        protected override Tuple<bool, RuntimeArgs> CrossTemplateEconomizeIterator()
        {
            // Each call yields (true, args) for the item at RptIdx and then advances RptIdx; once
            // RptIdx reaches RptTotal it yields (false, null).
            if (this.RptIdx >= this.RptTotal)
                return new Tuple<bool, RuntimeArgs>(false, null);

            PrintJobItem jobItem = this.PrintJobItems[this.RptIdx];
            CustomPageNumParam model = GetPageNumParam(jobItem.BillId);
            // When the bill changes between consecutive items, the new bill's page-number
            // parameter receives the previous bill's CrossPageIndex.
            if (this.RptIdx != 0)
            {
                PrintJobItem lastJobItem = this.PrintJobItems[this.RptIdx - 1];
                if (lastJobItem.BillId != jobItem.BillId)
                {
                    CustomPageNumParam lastModel = GetPageNumParam(lastJobItem.BillId);
                    model.SetCrossPage(lastModel.CrossPageIndex);
                }
            }

            // When the item's job id matches a listed job (ignoring case), a provider is built
            // from that job; otherwise the previous provider is reused.
            PrintJob enableCurrentPrintJob = this.PrintJobs.FirstOrDefault(x => StringUtils.EqualsIgnoreCase(x.Id, jobItem.PrintJobId));
            if (enableCurrentPrintJob != null)
            {
                this.DataProvider = CreatePrintDataProvider(enableCurrentPrintJob);
            }

            // The provider is initialized for this item's bill, template and entity sort before
            // the runtime model is created and hooked to it.
            this.DataProvider.InitializeProvider(jobItem.BillId, jobItem.TemplateId, jobItem.EtySortSql);
            AbstractPrintImpl.RuntimeModelCreateArgs modelCreateArgs = new AbstractPrintImpl.RuntimeModelCreateArgs()
            {
                DataProvider = this.DataProvider,
                TemplateId = jobItem.TemplateId,
                BackgroundPrintTask = jobItem.IsBackgroundPrintTask,
                TrackInfo = jobItem.TrackInfo
            };
            RuntimeModel runtimeModel = this.CreateRuntimeModel(modelCreateArgs);
            runtimeModel.HookDataProvider(this.DataProvider);

            RuntimeArgs notePageArgs = new RuntimeArgs()
            {
                PageModel = runtimeModel,
                TemplateResource = this.PrintCacheManager.GetResourceByTemplateId(jobItem.TemplateId),
                VarListener = new VariantListener(this.Context),
                CurrentPosition = this.RptIdx,
                TotalPage = this.RptTotal,
                PageNumParam = model
            };

            // RptIdx advances only after the args are built, so CurrentPosition is this item's
            // zero-based index.
            this.RptIdx++;

            return new Tuple<bool, RuntimeArgs>(true, notePageArgs);
        }
    }
}
