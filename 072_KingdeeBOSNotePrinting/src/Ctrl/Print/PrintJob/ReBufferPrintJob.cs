/*
 * Wraps one print job and splits each page it produces into paper-sized pages through a divide
 * policy, using the page bounds from the wrapped job's paper info. Most settings and accessors
 * pass straight to the wrapped job, while the wrapper keeps its own divided-page count and preview
 * buffer. GetPage fills the buffer lazily, pulling source pages only until the requested divided
 * page exists. BufferPrint instead walks every source page to count the divided pages, then marks
 * the job buffered. RePagination and Clear drop the preview buffer, so splitting starts again from
 * the first source page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// 代理绑定关注器，让新生成的Page持有绑定关系。。。
    /// 从老绑定关系中，推演出用于POJO的绑定关系
    /// 直到最内部的Binding支持的Model为止...其意义在于用老的RenderPage生成新的绑定关系
    /// UI 到 Model 方向             Q
    ///    Renderpage  <--  assist(t.prop->k.name,object)
    /// Model --> UI
    ///    assist <-- t.prop->k.name,  object
    /// 影响因子：
    /// 假定Binding被创建完成...
    /// 1、UI 能否担当起分页的条件（PrintPage将用何种模型来绑定数据）
    /// 
    /// 3、Render 如何切换值（ReBindup后的值）
    /// 4、Context如何在 UI上消亡，并支持下一个新的Context
    /// 5、plugin回调接口的参数定义
    /// new RenderPage(Page,DataProvider) ,

    /// 开端，利用 BufferPagination机制代理原始 IPrintJob，
    /// 让其 原始job的GetPage指向新生成的RenderPage。该机制
    /// 只绑定1次，下次分页请求到来时，直接返回（这两次返回的Render不同），反之，返回 原始的Render
    /// getPage(int index)
    /// {
    ///    if(!rebind)
    ///    {
    ///        return origin.getPage(index) 
    ///    }
    ///    else
    ///    {
    ///        return new RenderPage(origin.getPage(index),provider);
    ///    }
    /// }
    /// 
    /// 要向open命令分开 dividePages 都会造成
    /// 当前data集合的index问题
    /// 三个要点：
    /// 1、只绑定一次，结束之前把rebind 置false
    /// 2、RenderPage的生成，来源于两个源：老的RenderPage 和 当前集合的Data对象。

    /// 3、要定义一个统一的获取 Data的下标。
    /// 
    /// 简单一句，绑定发生如何的变化，直接分页所用到的Page组件中的绑定组件的数据
    /// 由于父绑定组件指向了新的Context,让其自动生成一个 希望的Model，类似于BindTableView
    /// 提供构建一个模型的能力，结合 Table及TableView的关系可
    /// </summary>
    public class ReBufferPrintJob : AbstractPrintJob
    {
        /// <summary>
        /// The job whose pages are split; set in the constructor and the target of most delegated
        /// calls.
        /// </summary>
        private IPrintJob originJob;
        /// <summary>
        /// Returned by getDividePolicy, which passes it the page bounds and each source page to
        /// split.
        /// </summary>
        private IDividePolicy defaultDividePolicy;



        private bool hasOrignJobPagination = false;

        /// <summary>
        /// The next source page index that GetPage will request; it advances across calls, so the
        /// buffer grows rather than being rebuilt.
        /// </summary>
        private int previewPageIndex = 0;
        /// <summary>
        /// Divided pages in order, so a position in the buffer equals the divided page index.
        /// </summary>
        private ArrayList previewPageBuffer = new ArrayList();

        private int memoryBufferCount = 50;
        /// <summary>
        /// Set only after BufferPrint has counted every source page; RePagination clears it.
        /// </summary>
        private bool isBuffered = false;

        public ReBufferPrintJob(IPrintJob job)
        {
            setOriginJob(job);
        }

        /// <summary>
        /// 重新分页
        /// </summary>
        public override void RePagination()
        {
            getConfig().setChange(false);
            isBuffered = false;
            clearPreviewPageBuffer();
        }

        /// <summary>
        /// 检查是否需要分页
        /// </summary>
        public override void CheckChange()
        {
            // Pagination restarts only when the config reports a change.
            if (getConfig().isChange())
            {
                RePagination();
            }
        }
        /// <summary>
        /// 清除预览页面的缓存
        /// </summary>
        private void clearPreviewPageBuffer()
        {
            this.previewPageBuffer.Clear();
            this.previewPageIndex = 0;
        }

        public override bool IsEmpty()
        {
            return originJob.IsEmpty();
        }
        /// <summary>
        /// 执行分页
        /// </summary>
        public override void PreparePagination()
        {
            // The wrapped job is prepared once per wrapper; nothing here resets the flag, so later
            // calls do nothing.
            if (!hasOrignJobPagination)
            {
                originJob.PreparePagination();
                hasOrignJobPagination = true;
            }
        }

        /// <summary>
        /// 获取切分后的页面，未缓冲完成时从原始job逐页切分并放入预览缓存
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override Page GetPage(int index)
        {
            // The wrapper builds a page only when the base class yields none.
            Page page = base.GetPage(index);
            if (page == null)
            {
                if (isBuffered)
                {
                    // Once the job is buffered, the preview buffer is dropped and lookups go
                    // through getPageFromBuffer.
                    if (previewPageBuffer.Count > 0) previewPageBuffer.Clear();
                    page = getPageFromBuffer(index);
                }
                else
                {
                    // The first request on an empty buffer refreshes the wrapped job's data before
                    // splitting starts.
                    if (index == 0 && previewPageBuffer.Count == 0) this.Update();
                    if (index < previewPageBuffer.Count)
                    {
                        page = (Page)previewPageBuffer[index];
                    }
                    else
                    {
                        // Pulls source pages from where the previous call stopped, appends their
                        // pieces, and stops as soon as the requested index is covered. Example: if
                        // each source page splits in two, a request for 3 on an empty buffer reads
                        // source 0 (buffer size 2), then source 1 (buffer size 4), and returns
                        // piece 3, leaving previewPageIndex at 2. Running out of source pages
                        // leaves page null.
                        while ((page = getOriginJob().GetPage(previewPageIndex++)) != null)
                        {
                            IList dividedPages = dividePage(page);
                            for (int i = 0, n = dividedPages.Count; i < n; i++)
                            {
                                previewPageBuffer.Add(dividedPages[i]);
                            }
                            if (index < previewPageBuffer.Count)
                            {
                                page = (Page)previewPageBuffer[index];
                                break;
                            }
                        }
                    }
                }
                if (page != null)
                {
                    // Divided pages paint with the wrapped job's painter info.
                    page.setPainterInfo(GetPrintPainterInfo());
                }
            }
            if (page != null)
            {
                // The page carries the divided index that was asked for, not the source page
                // index.
                page.Index = index;
            }
            return page;
        }

        private Page getPageFromBuffer(int index)
        {
            return null;
        }

        /// <summary>
        /// 缓冲打印
        /// </summary>
        public override void BufferPrint()
        {
            if (isBuffered) return;
            this.Update();
            int nums = 0;
            int dividedPageCounts = 0;
            Page curPage = null;
            GetPaperInfo().resetLastPageHeight();
            while ((curPage = getOriginJob().GetPage(nums)) != null)
            {
                if (originJob.GetPrinter().isStopPagination())
                {
                    pageCount = -1;
                    return;
                }
                try
                {
                    IList dividedPages = dividePage(curPage);
                    for (int i = 0, n = dividedPages.Count; i < n; i++)
                    {
                        dividedPageCounts++;
                    }
                    nums++;
                }
                catch (Exception)
                {
                    // A split failure leaves the count at -1 and the job unbuffered, so a later
                    // pass recounts it.
                    pageCount = -1;
                    return;
                }
            }

            this.pageCount = dividedPageCounts;
            isBuffered = true;


        }

        /// <summary>
        /// Splits one source page against the current paper bounds; the returned list holds the
        /// divided pages in order, and BufferPrint adds up its Count.
        /// </summary>
        private IList dividePage(Page page)
        {
            RectangleF pb = GetPaperInfo().getPageBounds();
            return getDividePolicy().dividePage(pb, page);

        }
        private IDividePolicy getDividePolicy()
        {
            return defaultDividePolicy;
        }
        /// <summary>
        /// 设置总的页码（包含所有的IPrintJob的页）
        /// </summary>
        /// <param name="nums"></param>
        public override void SetPageCount(int nums)
        {
            this.pageCount = nums;
        }
        /// <summary>
        /// 返回总的页码（包含其管理的每一IPrintJob的页）
        /// </summary>
        /// <returns></returns>
        public override int GetPageCount()
        {
            return this.pageCount;
        }

        public override int GetPageCount2()
        {
            return this.pageCount;
        }

        public override object GetContentType()
        {
            return originJob.GetContentType();
        }

        /// <summary>
        /// 消灭掉原始的PageView,后面需要再次进行 预览切页
        /// </summary>
        public override void Clear()
        {
            clearPreviewPageBuffer();
        }

        /// <summary>
        /// No page setup dialog is shown for the wrapper; -1 is returned.
        /// </summary>
        public override int pageDialog(System.Windows.Forms.Control owner, bool isShowPreviewButton, bool isCheckChange)
        {
            return -1;
        }

        /// <summary>
        /// The paper index is passed unchanged, so it refers to the wrapped job's own papers, not
        /// to divided pages.
        /// </summary>
        public override Paper GetPaper(int index)
        {
            return this.originJob.GetPaper(index);
        }
        /// <summary>
        /// 返回页面大小和方向
        /// </summary>
        /// <returns></returns>
        public override PaperInfo GetPaperInfo()
        {
            return this.originJob.GetPaperInfo();
        }

        public override void SetPaperInfo(PaperInfo info)
        {
            this.originJob.SetPaperInfo(info);
        }
        #region IPrintJob 成员
        /// <summary>
        /// 先更新Model
        /// </summary>
        public override void Update()
        {
            originJob.Update();
        }
        public override void SetPageProvider(IPageProvider model)
        {
            originJob.SetPageProvider(model);
        }
        /// <summary>
        /// 返回打印渲染组件
        /// </summary>
        /// <returns></returns>
        public override PainterInfo GetPrintPainterInfo()
        {
            return originJob.GetPrintPainterInfo();
        }

        public override string GetID()
        {
            return originJob.GetID();
        }

        public IPrintJob getOriginJob()
        {
            return originJob;
        }

        public void setOriginJob(IPrintJob originJob)
        {
            this.originJob = originJob;
        }

        public override void SetParent(IPrintJob jobs)
        {
            originJob.SetParent(jobs);
        }

        /// <summary>
        /// Each call first points the shared config back at this wrapper, so the config's print job
        /// is the wrapper rather than the wrapped job.
        /// </summary>
        public override PrintJobConfig getConfig()
        {
            originJob.getConfig().setPrintJob(this);
            return originJob.getConfig();
        }

        public override void SetID(string name)
        {
            // Skipped when no wrapped job is set.
            if (originJob != null) originJob.SetID(name);
        }

        public override void SetPageConfig(IPrintJob job)
        {
            originJob.SetPageConfig(job);
        }

        public override bool IsDynamicPaper()
        {
            return originJob.IsDynamicPaper();
        }

        #endregion

        public override IVariantParser GetVariantParser()
        {
            return originJob.GetVariantParser();
        }

        public override void SetVariantParser(IVariantParser variantParser)
        {
            originJob.SetVariantParser(variantParser);
        }

        public override void SetUserObject(object obj)
        {
            originJob.SetUserObject(obj);
        }

        public override object GetUserObject()
        {
            return originJob.GetUserObject();
        }

        public override void setHeader(Canvas header)
        {
            originJob.setHeader(header);
        }

        public override void setFooter(Canvas footer)
        {
            originJob.setFooter(footer);
        }

        public override Canvas GetHeader()
        {
            return originJob.GetHeader();
        }

        public override Canvas GetFooter()
        {
            return originJob.GetFooter();
        }

        public override void AddPrintJob(IPrintJob onePrint)
        {
            //表体绑定的单据对象包含动态表头绑定的绑定关系时，
            //动态表头的表格样式会影响表体的打印，故不添加
        }

        /// <summary>
        /// As a leaf, the wrapper exposes no child jobs, no job configs and no paper-index lookup.
        /// </summary>
        public override IPrintJob GetPrintJob(int index)
        {
            return null;
        }

        public override int GetTaskCount()
        {
            return 0;
        }

        /// <summary>
        /// The printer is stored on the wrapped job; GetPrinter and the stop check in BufferPrint
        /// both read it from there.
        /// </summary>
        public override void SetPrinter(KDPrinter print)
        {
            this.originJob.SetPrinter(print);
        }

        public override PrintJobConfig[] GetJobsConfigs()
        {
            return null;
        }

        public override IPrintJob GetPrintJobByPaperIndex(int paperIndex)
        {
            return null;
        }

        public override KDPrinter GetPrinter()
        {
            return this.originJob.GetPrinter();
        }
    }
}
