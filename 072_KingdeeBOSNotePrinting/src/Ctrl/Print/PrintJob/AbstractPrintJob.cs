using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.Resources;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// 抽象打印对象
    /// @version AbstractPrintJob add pageCount cache
    /// @version add changeReFetchPage method to change buffer
    /// </summary>
    public abstract class AbstractPrintJob : IPrintJob , IHeaderFooter
    {
        /// <summary>
        /// A pageCount of -1 means pagination has not finished or was stopped; Clear and
        /// SetPageCount use it for that.
        /// </summary>
        public const int UNKNOW_PAGECOUNT = -1;  //未知的总页数

        /// <summary>
        /// Both are null for jobs built without an option, because the name-only and default
        /// constructors leave notePrintOption unset.
        /// </summary>
        internal StaticResource StaticRes { get {
                if (notePrintOption == null) return null;
                    return notePrintOption.StaticResource;
            } }

        internal RuntimeTrackInfo TrackInfo {
            get {
                if (notePrintOption == null) return null;
                return notePrintOption.TrackInfo;
            }
        }

        protected KDPrinter printer;
        /// <summary>
        /// 打印对象ID
        /// </summary>
        private string id;
        /// <summary>
        /// 页面提供器，根据需求提供页
        /// </summary>
        protected IPageProvider pagerProvider;

        /// <summary>
        /// 父级打印对象
        /// </summary>
        protected IPrintJob parent;
        /// <summary>
        /// 纸张信息
        /// </summary>
        protected PaperInfo paperInfo;
        /// <summary>
        /// Painter的公共设置属性
        /// </summary>
        private PainterInfo printPainterInfo;
        protected int pageCount = UNKNOW_PAGECOUNT;  //打印页数

        /// <summary>
        /// 发生改变的Page缓存，会提供给后续操作使用
        /// </summary>        
        protected IDictionary changedPageBuffer; 
        
        /// <summary>
        /// 活动下标
        /// </summary>
        protected int currentPaperIndex = 0;

        protected PrintJobConfig printAttrMana = null;

        private IVariantParser variantParser;
        protected object  userObj;
        private readonly NotePrintOption notePrintOption;

         
        public AbstractPrintJob()
        {
            // The hash code is only a default ID; it is not guaranteed unique across jobs.
            SetID(GetHashCode() + "");
        }
        public AbstractPrintJob(string name)
        {
            SetID(name);
        }

        public AbstractPrintJob(StaticResource resCache)
        {
            notePrintOption = new NotePrintOption()
            {
                StaticResource = resCache
            };
            
            SetID(GetHashCode() + "");
        }

        internal AbstractPrintJob(NotePrintOption option) {
            notePrintOption = option;
            SetID(GetHashCode() + "");
        }

        /// <summary>
        /// 设置打印器
        /// @version (4.0)作废
        /// </summary>
        /// <param name="printer">KDPrinter</param>
        public virtual void SetPrinter(KDPrinter printer)
        {
            this.printer = printer;
        }

        /// <summary>
        /// 设置打印器
        /// @version (4.0)作废
        /// </summary>
        public virtual KDPrinter GetPrinter()
        {
            return this.printer;
        }
        
        /// <summary>
        /// 获取打印参数
        /// </summary>
        public virtual PrintJobConfig getConfig()
        {
            // A child uses its parent's config only when a printer is attached; otherwise it
            // creates and keeps its own config on first use.
            if(printer != null && parent != null && parent.getConfig() != null) {
                return parent.getConfig();
            } else {
                if(printAttrMana == null) {
                    printAttrMana = new PrintJobConfig(this, printer);
                }
                return printAttrMana;
            }
        }
        
        /// <summary>
        /// 设置打印参数
        /// </summary>
        /// <param name="config">打印设置参数</param>
        public virtual void setConfig(PrintJobConfig config)
        {
            this.printAttrMana = config;
        }

        /// <summary>
        /// 页面配置
        /// @version (Card FORM):页面设置弹出个页面窗口配置。
        /// @version (4.0)不做人工处理
        /// </summary>
        /// <param name="owner">the Dialod Frame</param>
        /// <returns>0-cancle 1-success -1-not print</returns>
        public virtual int PageDialog(System.Windows.Forms.Control owner, bool isShowPreviewButton)
        {
            return pageDialog(owner, isShowPreviewButton, true);
        }
        
        /// <summary>
        /// (添加，解决，窗体不变，改变属性，再打印)
        /// 纸张调整监听
        /// @version 4.0页面属性修改的监听器做为属性保存
        /// @version 内部 优化
        /// @version add check changed
        /// </summary>
        /// <param name="owner">the Dialod Frame</param>
        /// <returns>0-cancle 1-success -1-not print</returns>
        public virtual int PageDialog2(System.Windows.Forms.Control owner, bool isShowPreviewButton)
        {
            return pageDialog(owner, isShowPreviewButton, false);
        }

        /// <summary>
        /// 页面配置
        /// </summary>
        /// <param name="owner">the Dialod Frame</param>
        /// <param name="isPreviewing">是否是预览状态中</param>
        /// <param name="isCheckChange">是否checkChange</param>
        /// <returns>0-cancle 1-success -1-not print</returns>
        public virtual int pageDialog(System.Windows.Forms.Control owner, bool isPreviewing, bool isCheckChange)
        {
            return 0;
        }

        /// <summary>
        /// 预览界面
        /// @version 4.0不做人工操作的提示
        /// </summary>
        public virtual void Preview()
        {
        }


        /// <summary>
        /// 参数设置和属性信息等的重分页检查与审批
        /// @version 4.0增加，暂时性解决重分页问题
        /// @version (new 分页信息)属性变更后，重新分页，以后采用此方式重新分页
        /// </summary>
        public virtual void Approve()
        {
            CheckChange();
        }

        /// <summary>
        /// 参数设置属性是否发生改变
        /// @version KDPrint 4.0检查参数的改变性
        /// </summary>
        public virtual void CheckChange()
        {
            // Repagination runs only when the config is flagged as changed.
            if (getConfig().isChange()) {
                RePagination();
            }
        }

        /// <summary>
        /// 重分页逻辑
        /// @version RePagination have to do more test
        /// @version 加入区分只读特性的变量
        /// </summary>
        public virtual void RePagination()
        {
            // The flag is reset before PreparePagination, so the new pagination starts from a
            // clean state.
            getConfig().setChange(false);
            PreparePagination();
        }

        /// <summary>
        /// 创建一个添加了header::footer::watermark的包装page
        /// @version 4.0添加setPagerLocation
        /// </summary>
        /// <param name="index">当前索引</param>
        /// <returns>包装后的page</returns>
        public virtual Paper CreatePaper(int index)
        {
            Paper paper = null;
            // This is set even when no page is found, so it records the last index requested.
            currentPaperIndex = index;
            Page bodyPage = GetPage(index);
            if(bodyPage != null) {
                
                paper = CreateNewPaper(index);

                bodyPage.setX(GetPaperInfo().getPageBounds().X);
                bodyPage.setY(GetPaperInfo().getPageBounds().Y);
                paper.setBody(bodyPage);
                SetWaterMark(paper, index);
            }
            return paper;
        }

        /// <summary>
        /// 设置水管
        /// </summary>
        /// <param name="paper"></param>
        /// <param name="index"></param>
        private void SetWaterMark(Paper paper,int index)
        {
        }

        /// <summary>
        /// 创建一个纸张容器(缓存好纸张初始化的参数，减少DOTNET包含的对象属性数量【如BACKIMAGE】)
        /// </summary>
        private Paper CreateNewPaper(int index)
        {
            PageSetupModel pageSetupModel     = getConfig().getPageSetupModel();
            PaperInfo paperInfo= GetPaperInfo();
            Paper paper        = new Paper(index);
            System.Drawing.Color backGroundColor = pageSetupModel.BackGroundColor;
            System.Drawing.Image backGroundImage = pageSetupModel.BackGroundImage;

            paper.setBackGround(backGroundColor);
            if(backGroundImage != null) {
                paper.setBackGroundImage(backGroundImage);
                paper.setBackGroundImageFillMode(pageSetupModel.BackGroundImage_FillMode);
            }
            // Paper size and header/footer go on before the painter info, so the paper already has
            // its final size when the header and footer bounds are set.
            paper.setPainterSize(paperInfo.getPaperSize().Width, paperInfo.getPaperSize().Height);
            CreateHeaderFooter(paper);
            paper.setPainterInfo(GetPrintPainterInfo());
            return paper;
        }

        protected virtual void CreateHeaderFooter(Paper paper) {
            CreateHeader(paper);
            CreateFooter(paper);
        }

        protected virtual void CreateHeader(Paper paper) {
            Canvas header = GetHeader();
            paper.setHeader(header);
        }

        protected virtual void CreateFooter(Paper paper) {
            Canvas footer = GetFooter();
            paper.setFooter(footer);
        }

        /// <summary>
        /// 获取一个新页面
        /// </summary>
        /// <param name="index">索引值</param>
        /// <returns>返回一个页面</returns>
        public virtual Page GetPage(int index)
        {
            // Only pages added through AddModifiedPage are found here; a missing index returns
            // null from the Hashtable.
            if(changedPageBuffer != null) {
                return (Page)changedPageBuffer[index];
            } else {
                return null;
            }
        }

        /// <summary>
        /// 获取页面的业务类型
        /// @version 新增方法
        /// </summary>
        /// <returns>页面的业务类型</returns>
        public virtual object GetContentType()
        {
            return null;
        }

        /// <summary>
        /// 清除分页记录
        /// </summary>
        public virtual void Clear()
        {
            pageCount = UNKNOW_PAGECOUNT;
            // Clearing drops the modified pages too, so manual edits are lost on repagination.
            changedPageBuffer = null;
        }

        /// <summary>
        /// 往修改页面缓存放一个页面
        /// </summary>
        /// <param name="page"></param>
        public virtual void AddModifiedPage(Page page)
        {
            if(changedPageBuffer == null) {
                changedPageBuffer = new Hashtable();
            }
            // A page with the same Index replaces the one already in the buffer.
            changedPageBuffer[page.Index] = page;

        }

        /// <summary>
        /// 设置该打印对象的虚拟设备
        /// </summary>
        /// <param name="virtualModel">虚拟设备</param>
        public virtual void SetPageProvider(IPageProvider virtualModel)
        {
            pagerProvider = virtualModel;
        }

        /// <summary>
        /// 获取该打印对象的虚拟设备
        /// </summary>
        /// <returns>虚拟设备</returns>
        public virtual IPageProvider GetPageProvider()
        {
            return pagerProvider;
        }

        /// <summary>
        /// 纸张功能：返回纸张属性信息
        /// </summary>
        /// <returns>一个纸张信息</returns>
        public virtual PaperInfo GetPaperInfo()
        {
            // Paper settings go up the parent chain, so children share one PaperInfo; a job
            // without a parent creates a default one on first use.
            if((parent != null) && (parent.GetPaperInfo() != null)) {
                return parent.GetPaperInfo();
            } else {
                if(paperInfo == null)
                    paperInfo = new PaperInfo();

                return paperInfo;
            }
        }

        /// <summary>
        /// 设置纸张信息(无应用)
        /// </summary>
        /// <param name="info">PaperInfo</param>
        public virtual void SetPaperInfo(PaperInfo info)
        {
            paperInfo = info;
        }

        /// <summary>
        /// 设置 父层打印对象的 引用
        /// </summary>
        /// <param name="jobs">父层打印对象</param>
        public virtual void SetParent(IPrintJob jobs)
        {
            parent = jobs;
        }

        /// <summary>
        /// 纸张功能：设置页眉
        /// @version 不设置
        /// </summary>
        /// <param name="head">页眉对象</param>
        public virtual void setHeader(Canvas head)
        {
        }

        /// <summary>
        /// 纸张功能：设置页脚
        /// @version 不设置
        /// </summary>
        /// <param name="foot">页脚对象</param>
        public virtual void setFooter(Canvas foot)
        {
        }

        /// <summary>
        /// 获取页眉
        /// @version add Y set necessory
        /// </summary>
        /// <returns></returns>
        public virtual Canvas GetHeader()
        {
            Canvas header = null;
                header = getConfig().getHeader();
                if(header != null) {
                    InitHeaderBounds(header);
                }
            return header;
        }

        /// <summary>
        /// 获取页脚
        /// @version add Y set necessory
        /// </summary>
        /// <returns></returns>
        public virtual Canvas GetFooter()
        {
            Canvas footer = null;
                footer = getConfig().getFooter();
                if(footer != null) {
                    InitFooterBounds(footer);
                }
            return footer;
        }

        /// <summary>
        /// 按页眉区域设置页眉位置与宽度
        /// </summary>
        /// <param name="header"></param>
        protected virtual void InitHeaderBounds(Canvas header)
        {
            System.Drawing.RectangleF pageHeadBounds = GetPaperInfo().getPageHeadBounds();
            header.setPainterLocation(pageHeadBounds.X, pageHeadBounds.Y);
            header.setPainterSize(pageHeadBounds.Width, header.getPainterSize().Height);
        }

        /// <summary>
        /// 按页脚区域设置页脚位置与宽度
        /// </summary>
        /// <param name="footer"></param>
        protected virtual void InitFooterBounds(Canvas footer)
        {
            System.Drawing.RectangleF footerBounds = GetPaperInfo().getPageFootBounds();
            float footerHeight = footer.getPainterSize().Height;
            // A negative height is treated as 0 so the footer is never placed below its area.
            if (footerHeight < 0) footerHeight = 0;
            // The footer sits at the bottom of its area, offset by the spare height times the
            // scale. For example, area Y 1000, height 500, footer 200, scale 1 gives Y = 1300.
            footer.setPainterLocation(footerBounds.X, footerBounds.Y
            + (float)((footerBounds.Height - footerHeight) * GetPaperInfo().getScale()));
            footer.setPainterSize(footerBounds.Width, footerHeight);
        }

        /// <summary>
        /// (new 分页信息)将打印相关的属性抽象成一个类
        /// @version (new 分页信息)由AbstractPrintJob设置与获取
        /// </summary>
        /// <returns></returns>
        public virtual PainterInfo GetPrintPainterInfo()
        {
            // Created once per job; the config and variant parser are rebound on every call, so
            // later changes are picked up.
            if(printPainterInfo == null)
            {
                printPainterInfo = new PainterInfo(notePrintOption);
            }
            printPainterInfo.setAttributeManager(getConfig());
            printPainterInfo.setVariantParser(GetVariantParser());
            return printPainterInfo;
        }

        /// <summary>
        /// KDPrinter中默认纸张信息
        /// 当前未启用
        /// </summary>
        public virtual void setDefaultPrintJobAttribute()
        {
        }

        /// <summary>
        /// 设置页数
        /// </summary>
        /// <param name="nums">页数</param>
        public virtual void SetPageCount(int nums)
        {
            // Any negative value is stored as -1, the unknown count.
            if(nums < 0) {
                pageCount = -1;
            } else {
                pageCount = nums;
            }
        }

        /// <summary>
        /// 获取打印页数
        /// </summary>
        /// <returns>打印页数</returns>
        public virtual int GetPageCount2()
        {
            return pageCount;
        }

        /// <summary>
        /// (new 分页信息)获取ID
        /// @version 无应用
        /// </summary>
        /// <returns></returns>
        public virtual string GetID()
        {
            return this.id;
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <returns>返回页数</returns>
        public virtual int GetPageCount()
        {
            return this.pageCount;
        }

        /// <summary>
        /// 获取子打印对象个数
        /// </summary>
        /// <returns>子打印对象个数</returns>
        public virtual int GetTaskCount()
        {
            return 1;
        }

        /// <summary>
        /// 更新打印任务
        /// @version (new 分页信息)字显ABS调整
        /// </summary>
        public virtual void Update()
        {
            UpdatePageFormat();
            UpdatePaperInfo();
        }

        /// <summary>更新打印任务参数
        /// (new 分页信息)采用方法变量存储打印属性配置，
        /// (new 分页信息)属性变更后重新分页
        /// </summary>
        private void UpdatePageFormat()
        {
            if(getConfig() != null) {
            }
        }

        /// <summary>更新打印任务中的纸张参数信息
        /// (new 分页信息)打印属性变更，纸张发生变化后
        /// </summary>        
        protected virtual void UpdatePaperInfo()
        {
            if(getConfig()== null) return;
            PrintJobConfig configure   = getConfig();
        }

        /// <summary>
        /// (new 分页信息)Util适配后
        /// 获取所有的打印参数
        /// @version (new 分页信息)见PrintJobConfig
        /// </summary>
        /// <returns>打印设置参数</returns>
        public virtual PrintJobConfig[] GetJobsConfigs()
        {
            // Returns an empty array rather than null when there is no config.
            PrintJobConfig[] printAttrManas = new PrintJobConfig[1];
            if (getConfig() != null) {
                printAttrManas[0] = getConfig();
                return printAttrManas;
            } else {
                return new PrintJobConfig[0];
            }
        }

        /// <summary>
        /// 设置页面配置
        /// @version 根据editor/viewer的页面设置完成相应的设置功能
        /// @version (new 分页信息)修改页面格式信息后，强制重分页
        /// </summary>
        /// <param name="job"></param>
        public virtual void SetPageConfig(IPrintJob job)
        {
            // Copies the other job's settings, then repaginates only if the copy marked the config
            // as changed.
            getConfig().Set(job.getConfig());
            CheckChange();//强制重分页
        }

        /// <summary>
        /// 设置名称
        /// </summary>
        /// <param name="name">ID号</param>
        public virtual void SetID(string name)
        {
            id = name;
        }

        /// <summary>
        /// 为获取总页数之前激活
        /// </summary>
        public virtual void FireBeginGetPage()
        {
        }

        /// <summary>
        /// 操作动态纸形操作，是否是动态纸形，5.21新增
        /// @version use the printProperty manager
        /// </summary>
        /// <returns>是否是动态纸形</returns>
        public virtual bool IsDynamicPaper()
        {
            return getConfig().isDynamicPaper(); 
        }

        /// <summary> 设置动态纸形操作，是否是动态纸形，5.21新增
        /// @version use the printProperty manager        
        /// </summary>
        /// <param name="isDynamicpaper">是否是动态纸形的值</param>        
        public virtual void SetDynamicPaper(bool isDynamicpaper)
        {
            getConfig().setDynamicPaper(isDynamicpaper);
        }

        /// <summary>
        /// 解决保存情况下打印传递VariantParser问题,1000
        /// @version setVariantParser(KDPrinter.getVariantParser());
        /// 添加一个可变变量的value parser，若为空，则不处理，赋给后续页码的posterity
        /// </summary>
        /// <returns></returns>
        public virtual IVariantParser GetVariantParser()
        {
            return variantParser;
        }

        /// <summary>
        /// 设置variantParser
        /// </summary>
        /// <param name="variantParser"></param>
        public virtual void SetVariantParser(IVariantParser variantParser)
        {
            this.variantParser = variantParser;
        }

        /// <summary>
        /// 添加一个打印对象，此处只是为了适合整个框架，不起作用
        /// </summary>
        /// <param name="onePrint">打印对象</param>
        public virtual void AddPrintJob(IPrintJob onePrint)
        {
            throw new System.Exception("Unsupported");
        }

        /// <summary>
        /// 根据下标获取子打印对象，此处只是为了适合整个框架，不起作用
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns>子打印对象</returns>
        public virtual IPrintJob GetPrintJob(int index)
        {
            throw new System.Exception("Unsupported");
        }

        /// <summary>
        /// 根据页码数获取所属的打印任务
        /// </summary>
        /// <returns></returns>
        public virtual IPrintJob GetPrintJobByPaperIndex(int paperIndex)
        {
            return this;
        }

        /// <summary>
        /// 预分页功能
        /// @version 文字只是范式问题temp fix，解决设置重置后再次调用的纸张组合问题
        /// </summary>
        public virtual void PreparePagination()
        {
            // Clear comes before Update so no cached page or old count survives into the new
            // pagination.
            Clear();
            Update();
        }

        /// <summary>
        /// 设置当前的页面，打印界面使用
        /// </summary>
        /// <param name="obj"></param>
        public virtual void SetUserObject(object obj)
        {
            this.userObj = obj;
        }

        /// <summary>
        /// 获取当前界面上的页面
        /// </summary>
        /// <returns></returns>
        public virtual object GetUserObject()
        {
            return this.userObj;
        }

        /// <summary>
        /// 预缓存页面信息(功能暂时已取消)
        /// </summary>
        public virtual void BufferPrint()
        {
        }

        public virtual string toString()
        {
            return id;
        }

        public virtual void RemoveNotify()
        {
        }


        public virtual Paper GetTestPaper(bool testType) {
            // Update runs first so the test paper uses current settings. It always uses index 0
            // and does not touch currentPaperIndex or the buffers.
            Update();
            Paper paper = null;
            Page testPage =getTestPage(testType);
            if (testPage != null) {
                paper = CreateNewPaper(0);

                testPage.setX(GetPaperInfo().getPageBounds().X);
                testPage.setY(GetPaperInfo().getPageBounds().Y);
                paper.setBody(testPage);
                SetWaterMark(paper, 0);
            }
            return paper;
        }

        public virtual Page getTestPage(bool testType)
        {
            return null;
        }

        public abstract Paper GetPaper(int index);

        public abstract bool IsEmpty();

        /// <summary>
        /// 获取当前静态资源
        /// </summary>
        public StaticResource GetCurStaticResCache()
        {
            return this.StaticRes;
        }
    }
}
