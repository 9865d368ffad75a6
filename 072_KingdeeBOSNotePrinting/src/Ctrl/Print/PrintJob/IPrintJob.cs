/*
 * Declares a print job that can hold child jobs and have a parent, and can find the job that owns
 * a paper index. It owns paper info, header and footer canvases, a printer, a variant parser and a
 * user object. Pages and papers are exposed by index, and PreparePagination and RePagination drive
 * pagination. Pages can also come from an IPageProvider.
 */
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.Resources;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// A print job: its papers and pages, header and footer, printer, settings and pagination.
    /// </summary>
    public interface IPrintJob
    {
        void AddPrintJob(IPrintJob onePrint);
        void CheckChange();
        void Clear();
        Paper CreatePaper(int index);
        object GetContentType();
        Canvas GetFooter();
        Canvas GetHeader();
        string GetID();
        Page GetPage(int index);
        int GetPageCount();
        int GetPageCount2();
        Paper GetPaper(int index);
        PaperInfo GetPaperInfo();
        /// <summary>
        /// Maps a paper index back to the job it belongs to among the jobs added with AddPrintJob.
        /// </summary>
        IPrintJob GetPrintJobByPaperIndex(int paperIndex);
        PainterInfo GetPrintPainterInfo();
        KDPrinter GetPrinter();
        int GetTaskCount();
        Paper GetTestPaper(bool testType);
        object GetUserObject();
        IVariantParser GetVariantParser();
        bool IsDynamicPaper();
        bool IsEmpty();
        void PreparePagination();
        void RePagination();
        void RemoveNotify();
        void SetID(string name);
        void SetPageConfig(IPrintJob job);
        /// <summary>
        /// Takes the IPageProvider that supplies pages by index together with paper info.
        /// </summary>
        void SetPageProvider(IPageProvider virtualModel);
        void SetPaperInfo(PaperInfo info);
        void SetParent(IPrintJob jobs);
        void SetPrinter(KDPrinter printer);
        void SetUserObject(object obj);
        void SetVariantParser(IVariantParser variantParser);
        void Update();
        PrintJobConfig getConfig();
        void setFooter(Canvas foot);
        void setHeader(Canvas head);
    }
}
