/*
 * Base class for note-printing helpers built on a KDPrinter control. setPrinterCtrl stores the
 * control and getPrinterCtrl returns it. The static runPrintCtrl drives a given printer into
 * preview, dialog printing or direct printing. The INotePrintHelper members throw
 * NotImplementedException here, so a derived helper must override each one it uses.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using System.IO;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Resource;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Form2.UI
{
    /// <summary>
    /// 套打助手基类
    /// </summary>
    public abstract class AbstractNotePrint : INotePrintHelper
    {
        /// <summary>
        /// 套打插件显示控件
        /// </summary>
        private KDPrinter _ctrlPrint;

        public AbstractNotePrint()
        {
        }

        /// <summary>
        /// 设置套打插件显示控件
        /// </summary>
        /// <param name="printer"></param>
        public virtual void setPrinterCtrl(KDPrinter printer)
        {
            _ctrlPrint = printer;
        }

        /// <summary>
        /// 获取套打插件显示控件
        /// </summary>
        /// <returns></returns>
        public virtual KDPrinter getPrinterCtrl()
        {
            return _ctrlPrint;
        }

        /// <summary>
        /// 直接调用打印插件打印
        /// </summary>
        /// <param name="printer">打印插件</param>
        /// <param name="isPreview">是否打开预览窗口</param>
        /// <param name="isShowPrinterDialog">是否显示打印机选择窗口</param>
        /// <param name="owner">父窗口</param>
        /// <param name="title"></param>
        /// <returns></returns>
        public static int runPrintCtrl(KDPrinter printer, bool isPreview, bool isShowPrinterDialog, Control owner, string title)
        {
            printer.setPreviewWindowType(0);//这里一定要0
            printer.SetParentWindow(owner);
            // Preview and direct printing fall through to return -1 whatever happened; only the
            // printer-dialog path passes Print2's result back.
            if (isPreview)//预览
            {
                // A null or empty title uses the PrintPreview overload without a title.
                if (string.IsNullOrEmpty(title))
                    printer.PrintPreview();
                else
                    printer.PrintPreview(title);
            }
            else
            {
                if (isShowPrinterDialog)
                {
                    return printer.Print2();//返回0代表成功，小于0失败
                }
                else
                {
                    printer.PrintDirect();
                }
            }
            return -1;
        }

        /// <summary>
        /// 打印页面总数限制 
        /// </summary>
        /// <returns></returns>
        public static int getMaxPagesLimit()
        {
            // The limit string is null here, so 10000 is returned. A non-null string would be
            // parsed, and a parse failure would keep 10000.
            string maxPagesLimit = null;
            var maxPages = 10000;
            if (maxPagesLimit != null)
            {
                try
                {
                    maxPages = Int32.Parse(maxPagesLimit);
                }
                catch (Exception)
                {
                }
            }
            return maxPages;
        }

        /// <summary>
        /// 隔离，用于盖章服务
        /// </summary>
        /// <returns></returns>
        protected virtual bool isShowMarginPanel()
        {
            // Returns false unless a derived helper overrides it.
            return false;
        }

        /// <summary>
        /// 独立用于缓解类膨胀
        /// </summary>
        protected virtual void configToolbar()
        {
        }

        /// <summary>
        /// 国际化支持
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        static string getMLS(string key, string defaultValue)
        {
            return "";
        }

        #region INotePrintHelper 接口实现及扩展

        /// <summary>
        /// Throws until a derived helper overrides it, as do the other interface members below.
        /// </summary>
        public virtual int print(object templateModel, bool isPreview, bool isShowPrinterDialog, Control owner,
            string title)
        {
            throw new NotImplementedException();
        }

        public virtual void exportPDF(object templateModel, string file)
        {
            throw new NotImplementedException();
        }

        public virtual void exportPDF(object templateModel, Stream outputStream)
        {
            throw new NotImplementedException();
        }

        public virtual void initPrintCtrl(object templateModel)
        {
            throw new NotImplementedException();
        }

        public virtual IPrintJob createPrintJob(object templateModel)
        {
            throw new NotImplementedException();
        }
        
        public virtual void setCustomizePrintJobConfig(ICustomizePrintJobConfig customizePrintJobConfig)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
