/*
 * Exports only the list rows the user selected. ExecuteOperation loads the saved export setting,
 * hands CSV exports to the base Export operation with a ListSelectedExport flag, and runs ExportV2
 * asynchronously for other types. ExportV2 creates an export model on the list view and builds one
 * caption row from the visible list columns. It then gives DoExport a paging delegate that fetches
 * data by selected bill, and removes the model afterwards in every case.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ListSelectedExport : Export
    {
        protected override IOperationResult ExecuteOperation()
        {
            // A flow-controlled operation stops here with no result.
            if (CheckIsFlowControlled())
            {
                return null;
            }
            LoadExportUserSetting(View.BillBusinessInfo.GetForm().Id);
            // The saved user setting decides the path, so it must be loaded before ExportFileType is
            // read.
            if (this.ExportFileType == Kingdee.BOS.ServiceHelper.Excel.SaveFileType.CSV)
            {
                ExportPara.Add("ListSelectedExport", true);
                return base.ExecuteOperation();
            }
            // Variables are initialised before the asynchronous export starts.
            InitVariable();
            AsynExport(new Action(ExportV2));
            return null;
        }

        public override IFormOperation GetNewInstance()
        {
            return new ListSelectedExport();
        }

        private void ExportV2()
        {
            int exportAllRecordsCount;
            try
            {
                string extraFitlerString = string.Empty;
                ((IListViewService)base.View).CreateExportModel(base.FormOperation.PermissionItemId, extraFitlerString);
                exportAllRecordsCount = ((IListViewService)base.View).GetExportAllRecordsCount();
                // With no exportable records a notice is shown and no file is produced; the
                // finally block still removes the model.
                if (exportAllRecordsCount == 0)
                {
                    base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]) + Kingdee.BOS.Resource.ResManager.LoadKDString("请确认在查询的组织范围内有引出当前单据的权限。", "002012030028146", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    return;
                }
                // Hidden columns are dropped, so column i of the header row is the i-th visible
                // list column, with its caption and width.
                List<Kingdee.BOS.Core.List.ListHeader> list = ((IEnumerable<ListHeader>)((IListModel)base.View.Model).Header.GetChilds()).Where((ListHeader h) => h.Visible).ToList();
                Kingdee.BOS.Excel.ExcelHeader2 header = new Kingdee.BOS.Excel.ExcelHeader2(list.Count);
                Kingdee.BOS.Excel.ExcelRow2 item = new Kingdee.BOS.Excel.ExcelRow2(list.Count);
                for (int num = 0; num < list.Count; num++)
                {
                    Kingdee.BOS.Core.List.ListHeader listHeader = list[num];
                    item[num] = listHeader.Caption.ToString();
                    header.SetColumnWidth(num, listHeader.Width);
                }
                header.Rows.Add(item);
                // DoExport calls this for each page with a start index and a size; ExportBySelBill
                // limits rows to the selected bills.
                Func<int, int, bool, List<Kingdee.BOS.Excel.IExcelRow2>> localGetExportData = delegate (int startIndex, int limit, bool isUseLocalCache)
                {
                    return ((IListViewService)base.View).GetExportData(startIndex, limit, new Kingdee.BOS.Core.Objects.Export.ExportParameter
                    {
                        ExportBySelBill = true,
                        PermissionItemId = FormOperation.PermissionItemId,
                        IsUseLocalCache = isUseLocalCache,
                        ExtraFilterString = extraFitlerString
                    });
                };
                DoExport(header, exportAllRecordsCount, localGetExportData, null);
            }
            finally
            {
                ((IListViewService)base.View).RemoveExportModel();
            }
        }
    }
}
