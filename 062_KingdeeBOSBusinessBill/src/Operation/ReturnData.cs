/*
 * Returns selected list data to whoever opened the list, then closes it. With a parent form, it
 * returns either a row collection supplied through a custom parameter or the current selection.
 * Without a parent, it sets client return data, either the first table of an import-template
 * export or the selected rows, and then an OK dialog result. Non-list views do nothing, and every
 * path reports success.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.Log;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
	public class ReturnData : AbstractBillOperation
	{
        protected override bool ExecuteOperation()
        {
            //把选择的行数据返回到调用的界面
            if (this.View is IListView)
            {
                IListView listView =  this.View as IListView;
                if (this.View.ParentFormView != null)
                {
                    // A row collection stored under this custom parameter key replaces the current
                    // selection as the returned data.
                    object customParam = this.View.OpenParameter.GetCustomParameter("BOS_F8MulRetrunDataCustPararKey");
                    if (customParam is ListSelectedRowCollection)
                    {
                        this.View.ReturnToParentWindow(customParam as ListSelectedRowCollection);
                        this.View.Close();
                    }
                    else
                    {
                        this.View.ReturnToParentWindow(listView.SelectedRowsInfo);
                        this.View.Close();
                    }
                }
                else
                {
                    //导出到Excel后回传单据界面，可以直接导出生成的数据到Excel
                    if (this.View.OpenParameter != null && this.View.OpenParameter is ListOpenParameter)
                    {
                        // Appending an empty string turns a null parameter into an empty string,
                        // so only a value whose text is exactly "true" takes the export path.
                        if ((this.View.OpenParameter as ListOpenParameter).GetCustomParameter(FormConst.IsExcelExportData) + "" == "true")
                        {
                            IFormOperation op = null;
                            // Without the export operation, an error is shown and true is returned
                            // early, so no dialog result is set and the list stays open.
                            if (!this.View.TryGetFormOperation(FormOperationEnum.ExportDataByImportTemplate, out op))
                            {
                                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("{0}没有配置【按引入模板引出数据】的操作,无法引出数据！", "002012030023636", SubSystemType.BOS), this.View.BillBusinessInfo.GetForm().Name));
                                return true;
                            }
                            var fileOp = op as ExportDataByImportTemplate;
                            var dataSet = fileOp.ExportDataForExcel();
                            // Only the first table of the export is returned; a null or empty set
                            // leaves no return data, but the dialog result and close below still
                            // run.
                            var data = dataSet == null || dataSet.Count <= 0 ? null : dataSet[0];
                            if (data != null)
                            {
                                this.View.SetClientReturnData(data);
                            }
                        }
                        else
                        {
                            this.View.SetClientReturnData(listView.SelectedRowsInfo);
                        }
                    }
                    else
                    {
                        this.View.SetClientReturnData(listView.SelectedRowsInfo);
                    }
                    
                    // On every path without a parent, except the early return, the OK result is
                    // set before the list closes.
                    this.View.SetClientDialogResult(MessageBoxResult.OK);
                    this.View.Close();
                }
            }
            return true;
        }

        public override IFormOperation GetNewInstance()
        {
            return new ReturnData();
        }
    }
}
