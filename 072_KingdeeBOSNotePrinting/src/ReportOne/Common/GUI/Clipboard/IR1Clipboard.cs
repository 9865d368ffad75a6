/*
 * Declares cut, copy and paste on a PageContainer given through setCore, each with a matching
 * can-query, plus a string-returning check on adding a child under a parent path at a mouse point.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Clipboard
{
    public interface IR1Clipboard
    {
        void setCore(PageContainer core);

        bool isCanCut();

        bool isCanCopy();

        bool isCanPaste();

        bool cut();

        bool copy();

        bool paste();

        string checkCanAddChild(ElementPath parent, IReportObject child, Point mousePoint);
    }
}
