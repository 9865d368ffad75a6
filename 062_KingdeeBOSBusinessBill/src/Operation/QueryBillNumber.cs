/*
 * Opens the BOS_QueryBillNumber form to look up current codes, handing it the expression value
 * from the operation parameter. It runs only when the view's form has element type 100 or 400,
 * otherwise it shows a localized warning, and it returns null either way.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 查询单据对象可编码表达式及其关联属性的当前使用编码
    /// </summary>
    public class QueryBillNumber : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new QueryBillNumber();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // 限制作用域在单据(100)和基础资料(400)

            int formType = this.View.BillBusinessInfo.GetForm().ElementType;

            // Any other element type goes to the warning branch and no form opens.
            if (formType == 100 || formType == 400)
            {
                string expressValue = string.Empty;
                // Without an operation or a parameter, expressValue stays the empty string, so the
                // custom parameter is still added.
                if (this.FormOperation != null && this.FormOperation.Parmeter != null)
                {
                    expressValue = ObjectUtils.GetString(this.FormOperation.Parmeter.ExpressValue);
                }

                DynamicFormShowParameter showparam = new DynamicFormShowParameter();
                showparam.FormId = "BOS_QueryBillNumber";
                // The value reaches the opened form as the custom parameter named ExpressValue.
                showparam.CustomParams.Add("ExpressValue", expressValue);
                this.View.ShowForm(showparam);
            }
            else
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("查询编码操作仅支持单据或基础资料对象。",
                        "00215177030035107", SubSystemType.BOS));
            }

            return null;
        }
    }
}
