/*
 * Closes a list view and hands its selection back to whoever opened it. When a parent form view
 * exists, the operation sets a session flag on the parent, returns the selected rows and closes.
 * Otherwise it either returns an export dataset produced by the import-template export operation,
 * when the Excel export parameter is set, or returns the selected rows. It then reports OK and
 * closes.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.ControlElement;


namespace Kingdee.BOS.Business.Bill.Operation
{
    [Description("用于反写单据的数据，已经取消")]
    public class ReturnInsertData : AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new ReturnInsertData();
        }


        protected override bool ExecuteOperation()
        {
            // When the view is not a list view, the method does nothing and still reports success.
            if (this.View is IListView)
            {
                IListView listView = (IListView)this.View;

                // 如果是子窗体弹出
                if (this.View.ParentFormView != null)
                {
                    // The session flag is set on the parent before the rows are returned, so it is
                    // already present when the parent receives them.
                    this.View.ParentFormView.Session["ReturnInsertData"] = true;
                    this.View.ReturnToParentWindow(listView.SelectedRowsInfo);

                    this.View.Close();
                }
                else
                {
                    // Export mode applies only when the open parameter is a ListOpenParameter
                    // whose Excel export custom parameter reads exactly "true". A missing value is
                    // treated as an empty string.
                    if (this.View.OpenParameter != null && this.View.OpenParameter is ListOpenParameter
                        && (((ListOpenParameter)this.View.OpenParameter).GetCustomParameter(FormConst.IsExcelExportData) ?? "").ToString() == "true")
                    {
                        IFormOperation exportDataProvider = null;
                        if (!listView.TryGetFormOperation(FormOperationEnum.ExportDataByImportTemplate, out exportDataProvider))
                        {
                            this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("{0}没有配置【按引入模板引出数据】的操作,无法引出数据！", "002012030023636", SubSystemType.BOS), this.View.BillBusinessInfo.GetForm().Name.ToString()));
                            // Returns success after the error without setting a dialog result or
                            // closing the view.
                            return true;
                        }

                        var exportor = exportDataProvider as ExportDataByImportTemplate;
                        var dsList = exportor.ExportDataForExcel();
                        // Only the first dataset of the export is returned. When the export yields
                        // none, no return data is set, but the dialog still closes with OK.
                        var ds = dsList != null ? dsList[0] : null;
                        if (ds != null)
                        {
                            this.View.SetClientReturnData(ds);
                        }
                    }
                    else
                    {
                        this.View.SetClientReturnData(listView.SelectedRowsInfo);
                    }

                    this.View.SetClientDialogResult(MessageBoxResult.OK);
                    this.View.Close();
                }
            }
            return true;
        }
    }
}
