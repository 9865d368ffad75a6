/*
 * Bill view service that can export a note print, either from separate string arguments or from
 * one PrintExportInfo object.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 业务单据视图服务
    /// </summary>
    public interface IBillViewService : IDynamicFormViewService, IDisposable
    {
        void ExportNotePrint(string pageId, string templateId, string billId, string formID, string filePath, string fileType, string exportType);

        void ExportNotePrint(PrintExportInfo pExInfo);
    }
}
