/*
 * Two operations, each of which opens a fixed chart form as a child of the current page.
 * ChartQuery shows the chart query form and ChartConfig shows the chart configuration form. Both
 * return a new OperationResult right after ShowForm, without waiting for the opened form to close.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Objects.MainConsole;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 图表统计
    /// </summary>
    public class ChartQuery : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Each invocation gets its own new instance of the operation.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new ChartQuery();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult invokeResult = new OperationResult();

            string FormId = FormIdConst.BOS_ChartQuery;
            var param = new DynamicFormShowParameter();
            param.FormId = FormId;
            param.ParentPageId = this.View.PageId;
            this.View.ShowForm(param);
            return invokeResult;
        }
    }

    /// <summary>
    /// Chart configuration operation; its flow matches ChartQuery and differs only in the form id
    /// it opens.
    /// </summary>
    public class ChartConfig : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new ChartConfig();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult invokeResult = new OperationResult();

            string FormId = FormIdConst.BOS_ChartConfig;
            var param = new DynamicFormShowParameter();
            param.FormId = FormId;
            param.ParentPageId = this.View.PageId;
            this.View.ShowForm(param);
            return invokeResult;
        }
    }

}
