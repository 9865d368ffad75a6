/*
 * Shows the allocated-organization report for the first selected base-data row. If the report
 * returns "Allocate", it then opens the allocation progress form. ExecuteOperation builds the
 * report parameters through the overridable GetShowAllocateParam, and ShowAllocateForm displays
 * any operation result the progress form returns.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 基础资料分配来源：显示已经分配的组织
    /// </summary>
    public class LookUpAllocInfo : AbstractDynamicFormOperationExt
    {



        protected override IOperationResult ExecuteOperation()
        {
            // The no-selection warning applies only on a list view; when ListView is null this
            // check is skipped.
            if (this.ListView != null && this.ListView.CurrentSelectedRowInfo == null)
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BASE));
                return null;
            }
            if (this.SelectedRows != null && this.SelectedRows.Count > 0)
            {
                // Only the first selected row is read, whatever the selection count.
                SysReportShowParameter showParam = GetShowAllocateParam(this.SelectedRows[0].PrimaryKeyValue);
                this.View.ShowForm(showParam, (p) =>
                {
                    // Any other return value, or none, ends here without allocation.
                    if (p.ReturnData != null && Convert.ToString(p.ReturnData) == "Allocate")
                    {
                        ShowAllocateForm();
                    }
                });
            }

            // The base call is made once ShowForm returns; the allocation step happens only inside
            // the report's callback.
            return base.ExecuteOperation();
        }

        /// <summary>
        /// 已分配组织查询报表参数
        /// </summary>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        public virtual SysReportShowParameter GetShowAllocateParam(string keyValue)
        {
            // The method is virtual so subclasses can change the report parameters. The report
            // receives the form's inheritance path, its master and primary key field names, and
            // its form id.
            SysReportShowParameter showParam = new SysReportShowParameter();
            var billInfo = this.View is IListView ? ((IListView)this.View).BillBusinessInfo : this.View.BusinessInfo;

            showParam.FormId = "ORG_QueryAllocatedBDRpt";
            showParam.CustomParams.Add("inheritPath", this.View.OpenParameter.FormMetaData.InheritPath);
            showParam.CustomParams.Add("masterPKFieldName", this.View.BillBusinessInfo.GetForm().MasterPKFieldName);
            showParam.CustomParams.Add("pkFieldName", this.View.BillBusinessInfo.GetForm().PkFieldName);
            showParam.CustomParams.Add("formId", this.View.BillBusinessInfo.GetForm().Id);

            return showParam;
        }

        private void ShowAllocateForm()
        {
            JSONObject param = new JSONObject();
            param.Put("Enu_AllocateType", 4);
            IOperationResult result = null;
            DynamicFormShowParameter formParam = new DynamicFormShowParameter();
            formParam.FormId = "ORG_AllocateProgress";
            // The allocation settings reach the progress form through the view session under
            // JSONParam, not through formParam's custom parameters.
            this.View.Session["JSONParam"] = param;
            formParam.OpenStyle.ShowType = ShowType.Floating;
            this.View.ShowForm(formParam, (p) =>
            {
                // A null ReturnData shows nothing; otherwise the return value, cast to
                // IOperationResult, is displayed.
                if ( p.ReturnData != null )
                {
                    result = p.ReturnData as IOperationResult;
                    ShowOperationResult(result);
                }
            });
        }


        /// <summary>
        /// 获取新的操作实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            // Each call builds a new object, so no instance state carries over between runs.
            return new LookUpAllocInfo();
        }



    }
}
