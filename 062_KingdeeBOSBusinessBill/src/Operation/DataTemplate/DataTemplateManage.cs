/*
 * Opens the bill data template list in a 700 by 450 window without the quick filter bar. When that
 * list closes with returned data and the current view is a bill view, the returned object is
 * loaded into the bill as a new copied document and the screen is refreshed.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.Operation.DataTemplate
{
    /// <summary>
    /// 数据模板管理
    /// </summary>
    public class DataTemplateManage : AbstractDynamicFormOperation
    {

        public override IFormOperation GetNewInstance()
        {
            return new DataTemplateManage();
        }

        protected override IOperationResult ExecuteOperation()
        {
            ListShowParameter listPara = new ListShowParameter();
            listPara.FormId = "BOS_BillDataTemplate";
            #region
            listPara.Width = 700;
            listPara.Height = 450;

            //形态上不使用快速查询条
            listPara.IsShowQuickFilter = false;

            #endregion

            View.ShowForm(listPara, delegate(FormResult formResult) {//表单关闭之后将选择的结果回显到当前表单

                if (formResult.ReturnData != null && this.BillView != null)
                {
                    // New status plus CreateFrom.Copy make the bill treat the template data as a
                    // new document created by copying.
                    this.BillView.OpenParameter.Status = OperationStatus.ADDNEW;
                    this.BillView.OpenParameter.CreateFrom = CreateFrom.Copy;
                    this.BillView.Model.DataObject = formResult.ReturnData as DynamicObject;
                    // Reset followed by UpdateView redraws the bill with the replaced data object.
                    this.BillView.AddAction("Reset", null);
                    this.BillView.UpdateView();
                }
            });
            // Returns at once; the callback runs later, when the template list closes.
            return null;
        }
    }
}
