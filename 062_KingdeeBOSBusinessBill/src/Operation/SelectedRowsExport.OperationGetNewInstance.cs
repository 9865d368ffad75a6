/*
 * Exports the selected entry rows of a list, following ListSelectedExport but with an entry-level
 * filter. For CSV it adds an ExportBySelect flag and calls ListSelectedExport.ExecuteOperation.
 * That method checks flow control and loads the setting again, adds its own ListSelectedExport
 * flag while the type is still CSV, and then defers to Export. Other file types run this class's
 * own ExportV2, which differs from the base one only in asking for data with ExportBySelEntry.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Kingdee.BOS.Business.Bill.Operation
{
    public class SelectedRowsExport : ListSelectedExport
    {
        protected override IOperationResult ExecuteOperation()
        {
            if (CheckIsFlowControlled())
            {
                return null;
            }
            // The saved user setting must be loaded before ExportFileType is read to choose CSV or
            // spreadsheet.
            LoadExportUserSetting(View.BillBusinessInfo.GetForm().Id);
            if (this.ExportFileType == Kingdee.BOS.ServiceHelper.Excel.SaveFileType.CSV)
            {
                ExportPara.Add("ExportBySelect", true);
                return base.ExecuteOperation();
            }
            // The base ExportV2 is private, so the copy in this class is the one queued.
            InitVariable();
            AsynExport(new Action(ExportV2));
            return null;
        }

        public override IFormOperation GetNewInstance()
        {
            return new SelectedRowsExport();
        }

        private void ExportV2()
        {
            int exportAllRecordsCount;
            try
            {
                string extraFitlerString = string.Empty;
                ((IListViewService)base.View).CreateExportModel(base.FormOperation.PermissionItemId, extraFitlerString);
                exportAllRecordsCount = ((IListViewService)base.View).GetExportAllRecordsCount();
                // A zero count shows the no-data notice and returns; the model is still removed in
                // finally.
                if (exportAllRecordsCount == 0)
                {
                    base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]) + Kingdee.BOS.Resource.ResManager.LoadKDString("请确认在查询的组织范围内有引出当前单据的权限。", "002012030028146", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    return;
                }
                // Only visible columns become header cells, each keeping its list caption and
                // width.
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
                // Paged fetch used by DoExport; ExportBySelEntry limits data to the selected entry
                // rows rather than whole bills.
                Func<int, int, bool, List<Kingdee.BOS.Excel.IExcelRow2>> localGetExportData = delegate (int startIndex, int limit, bool isUseLocalCache)
                {
                    return ((IListViewService)base.View).GetExportData(startIndex, limit, new Kingdee.BOS.Core.Objects.Export.ExportParameter
                    {
                        ExportBySelEntry = true,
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
