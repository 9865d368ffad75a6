/*
 * Holds the print settings for one print job: a name-keyed table of config pages, each wrapping an
 * IConfigModel with a visibility flag, plus change, dynamic-paper and margin-panel flags. Pages
 * must be added with registerConfigUI before getConfig, setConfig or setConfigPanesVisible can
 * reach them. For unknown names, getConfig returns null, setConfig does nothing and
 * setConfigPanesVisible throws. Header and footer alignment, frugal printing and page offsets are
 * read from the page-setup model, fetched under its fixed name.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Config
{
    public class PrintJobConfig : IConfigModel
    {
        /// <summary>
        /// One registered config page: the model to edit and whether it is shown. Pages start
        /// visible.
        /// </summary>
        public class OneConfigPage
        {
            private string key;
            private IConfigModel configMode;

            private bool _isVisible;

            public OneConfigPage(string panelclass, IConfigModel model)
            {
                key = panelclass;
                configMode = model;
                _isVisible = true;
            }

            public IConfigModel getConfigModel()
            {
                return configMode;
            }

            public void setConfigModel(IConfigModel configMode)
            {
                this.configMode = configMode;
            }

            public void createModel() { }

            //如果客户端想隐藏哪个界面，是在这里进行的
            public bool isVisible()
            {
                return _isVisible;
            }

            public void setVisible(bool isVisible)
            {
                _isVisible = isVisible;
            }
        }

        private IPrintJob printJob;
        //保存那些配置界面
        private IDictionary configPanes;
        /// <summary>
        /// getMsg returns its key unchanged, so these models are looked up under the literal keys
        /// "tree.page" and "tree.headerfooter".
        /// </summary>
        private string pageSetupModelName = getMsg("tree.page");
        private string headerFooterModelName = getMsg("tree.headerfooter");
        private String[] headFootPreList;
        private KDPrinter printer;

        private bool isDynPaper = false;
        private bool _isChange = false;

        private bool pageMarginPanelVisible = true;

        public PrintJobConfig(IPrintJob printJob, KDPrinter printer)
        {
            this.printJob = printJob;
            this.printer = printer;
            // A SortedList keeps the pages ordered by key, so enumerating getConfigPanes follows
            // key order rather than registration order.
            configPanes = new System.Collections.SortedList();
            init();
        }

        private void init()
        {
        }

        public void setPrintJob(IPrintJob job)
        {
            this.printJob = job;
        }

        private static String getMsg(String key)
        {
            return key;
        }

        public IPrintJob getPrintJob()
        {
            return printJob;
        }

        public string getHeaderFooterNodelName()
        {
            return headerFooterModelName;
        }

        public IConfigModel getConfig(string name)
        {
            // The non-generic indexer returns null for an unregistered name, so this returns null
            // instead of throwing. A stored value that is not a OneConfigPage makes the cast
            // throw.
            OneConfigPage ocp = (OneConfigPage)configPanes[name];

            IConfigModel model = null;
            if (ocp != null)
            {
                model = ocp.getConfigModel();
            }
            return model;
        }

        public PageSetupModel getPageSetupModel()
        {
            // The cast throws InvalidCastException if the page under this name holds another model
            // type.
            PageSetupModel psm = (PageSetupModel)getConfig(pageSetupModelName);
            if (psm == null)
            {
                // setConfig ignores unknown names, so the new model is stored only when a page is
                // already registered under pageSetupModelName. Otherwise the caller gets an
                // unstored model, and the next call builds another one.
                psm = new PageSetupModel();
                setConfig(pageSetupModelName, psm);
            }
            return psm;
        }

        public IDictionary getConfigPanes()
        {
            return configPanes;
        }

		

		public void setConfig(string uniqueName, IConfigModel config)
		{
			// Only replaces the model of an existing page; an unknown name is ignored, not added.
			OneConfigPage ocp = (OneConfigPage)configPanes[uniqueName];
			if (ocp != null)
			{
				ocp.setConfigModel(config);
			}
		}

        public void registerConfigUI(string uniqueName, OneConfigPage config)
        {
            // SortedList.Add throws ArgumentException for a name already registered and
            // ArgumentNullException for a null name.
            configPanes.Add(uniqueName, config);
        }

        public void addAttribute(Attribute attri)
        {
            if (attri == null) { }
        }

        //清除页面背景信息
        public void clear()
        {
            if (getPageSetupModel() != null)
            {
                getPageSetupModel().Clear();
            }
        }

        public string toString()
        {
            return "Print Attribute Manager ";
        }

        public void setChange(bool ischange)
        {
            _isChange = ischange;
            if (ischange)
            {
            }
        }

        /// <summary>
        /// Can only raise the change flag. Passing false leaves the flag as it is, unlike
        /// setChange.
        /// </summary>
        public void change(bool ischange)
        {
            if (ischange)
                setChange(true);
        }

        public bool isChange()
        {
            return _isChange;
        }

        public float getLeftMargin(int unit)
        {
            return -1f;
        }

        public float getRightMargin(int unit)
        {
            return -1f;
        }

        //得到正文的顶部边距，用来打印正文
        public float getBodyTopMargin(int unit)
        {
            return -1f;
        }

        //设置正文的顶部边距
        public void setBodyTopMargin(float margin, int unit)
        {
        }

        //得到正文的底部边距，用来打印正文
        public float getBodyBottomMargin(int unit)
        {
            return -1f;
        }

        //得到页头的边距
        public float getHeaderMargin(int unit)
        {
            return -1f;
        }

        //得到页尾的边距
        public float getFooterMargin(int unit)
        {
            return -1f;
        }

        public void setBodyBottomMargin(float margin, int unit)
        {
        }

        public void setLeftMargin(float margin, int unit)
        {
        }

        //单位 margin
        public void setRightMargin(float margin, int unit)
        {
        }

        public void setHeaderMargin(float margin, int unit)
        {
        }

        public void setFooterMargin(float margin, int unit)
        {
        }

        /// <summary>
        /// Brackets the update with the printer's will-change and over notifications, marking this
        /// config changed and letting the job check for changes in between.
        /// </summary>
        private void updateMarginAttribute(Attribute att)
        {
            this.printer.fireConfigWillChange();
            this.setChange(true);
            this.printJob.CheckChange();
            this.printer.fireConfigOver();
        }

        public bool isFrugalPrint()
        {
            if (getPageSetupModel() != null)
            {
                return getPageSetupModel().IsFrugalPrint;
            }
            return false;
        }

        public void InstallManager(PrintJobConfig manager)
        {
        }

        public IXmlTranslate CreateXmlTrans()
        {
            return null;
        }

        public void SetDefault()
        {
        }

        public XmlElement toXmlElement()
        {
            IXmlTranslate trans = CreateXmlTrans();
            return trans.ToXmlElement();
        }

        public void fromXmlElememt(XmlElement element)
        {
            IXmlTranslate trans = CreateXmlTrans();
            trans.FromXmlElement(element);
        }

        public KDPrinter getPrinter()
        {
            return printer;
        }

        public string GetID()
        {
            // Delegates to the print job, so a job must have been supplied first.
            return printJob.GetID();
        }

        public void Set(IConfigModel model)
        {
            this.setChange(true);
            // Marks the config changed. model must be a PrintJobConfig, or the cast throws
            // InvalidCastException.
            PrintJobConfig manager = (PrintJobConfig)model;
        }

        public object Clone()
        {
            return null;
        }

        public Canvas getHeader()
        {
            return null;
        }

        public Canvas getFooter()
        {
            return null;
        }

        public bool isDynamicPaper()
        {
            return isDynPaper;
        }

        public void setDynamicPaper(bool isDynamicpaper)
        {
            isDynPaper = isDynamicpaper;
        }

        public String[] getHeadFootPreList()
        {
            return headFootPreList;
        }

        public int getFooterAlign()
        {
            // These alignment and offset getters go through getPageSetupModel, so they see the
            // registered page-setup model or the defaults of a new one.
            return this.getPageSetupModel().FooterAlign;
        }

        public int getHeaderAlign()
        {
            return getPageSetupModel().HeaderAlign;
        }

        public float getPageAdjustX()
        {
            return getPageSetupModel().PageAdjustX;
        }

        public float getPageAdjustY()
        {
            return getPageSetupModel().PageAdjustY;
        }

        //设置显示某个面板，需要在调用该函数之前将configPane注册进去
        public void setConfigPanesVisible(String name, bool isVisible)
        {
            // An unregistered name leaves ocp null, and the next call throws
            // NullReferenceException; this is why the page must be registered first.
            OneConfigPage ocp = (OneConfigPage)configPanes[name];
            ocp.setVisible(isVisible);
        }
        public bool isPageMarginPanelVisible()
        {
            return this.pageMarginPanelVisible;
        }

        public void setPageMarginPanelVisible(bool pageMarginPanelVisible)
        {
            this.pageMarginPanelVisible = pageMarginPanelVisible;
        }
    }
}
