/*
 * Runs visual recognition on an open bill and writes what it recognises into the bill, refusing
 * lists and reports with a warning. Otherwise it opens a modal recognition form. When that form
 * returns recognition info, the callback builds an operation result carrying the info and runs the
 * after-operation steps. It then fills the bill model through the service helper and refreshes the
 * view. ExecuteOperation itself returns null on both paths.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class VisualIdentity : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new VisualIdentity();
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (this.View is IListView || this.View is ISysReportView || this.View is ISQLReportView)
            {
                // 列表，报表等形式的管理报表不支持..
                this.View.ShowWarnningMessage(ResManager.LoadKDString("不能在列表界面和报表中使用。", "00215177030032463", SubSystemType.BOS));
                return null;
            }
            var parameter = new DynamicFormShowParameter();
            parameter.ParentPageId = this.View.PageId;
            parameter.FormId = "BAS_VisualIdentityOperation";
            parameter.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(parameter, (ret) =>
            {
                var returnInfo = ret.ReturnData as BusinessEntity.IntelligenceData.ViRecognizeInfo;
                // Closing without recognition info ends here, with no result and no change to the
                // model.
                if (returnInfo == null)
                {
                    return;
                }
				// Falls back to a new result when the base operation returns null.
				var opResult = ExecuteBaseOperation() ?? new OperationResult();
				opResult.FuncResult = returnInfo;
                this.AfterOperation(this.AfterExcuteOperation(opResult, null, null));
                try
                {
                    VisualIdentityServiceHelper.SetBillModel(this.View, returnInfo);
                    this.View.UpdateView();
                }
                catch (Exception ex)
                {
                    // The view is refreshed on both paths so values set before a failure still
                    // show, and then the error text is shown.
                    this.View.UpdateView();
                    this.View.ShowErrMessage(ex.Message);
                }
            });
            return null;
        }

		/// <summary>
		/// Gives the callback a named route to the base class's ExecuteOperation.
		/// </summary>
		private IOperationResult ExecuteBaseOperation()
		{
			return base.ExecuteOperation();
		}
	}
}
