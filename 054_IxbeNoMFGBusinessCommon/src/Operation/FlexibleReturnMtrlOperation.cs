/*
 * Opens the mobile flexible BOM edit form for returning material. It forwards the UIParamTransInfo
 * variable from the operation option as a complex custom parameter. That variable has to be
 * supplied by the calling flexible line page. Without it, a message asks for the operation to be
 * defined there and false is returned; otherwise the form opens and true is returned.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 移动端退料操作
    /// </summary>
    public class FlexibleReturnMtrlOperation : AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new FlexibleReturnMtrlOperation();
        }

        protected override bool ExecuteOperation()
        {
            object uiParamInfo = base.Option.GetVariableValue<object>("UIParamTransInfo", null);
            if (uiParamInfo != null)
            {
                MobileShowParameter showParam = new MobileShowParameter()
                {
                    OpenStyle =
                    {
                        ShowType = ShowType.Default
                    },
                    FormId = ("SFC_MobileFlexibleBOMEdit"),
                    ParentPageId = this.View.PageId
                };
                showParam.CustomComplexParams.Add("UIParamTransInfo", uiParamInfo);
                // The empty callback means nothing the opened form returns is handled here.
                View.ShowForm(showParam, result => { });
                return true;
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("请在新柔性产线相关界面定义该操作！", "015065000019069", SubSystemType.MFG));
                return false;
            }
        }
    }
}
