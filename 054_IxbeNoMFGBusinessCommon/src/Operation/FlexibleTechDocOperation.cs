/*
 * Opens the flexible technical document edit form and passes it the UIParamTransInfo variable
 * taken from the operation option. The flow matches the return material operation: a null variable
 * produces a message and false, and a present one opens SFC_FlexibleTechDocEdit and returns true.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 移动端首页点击技术文档操作
    /// </summary>
    public class FlexibleTechDocOperation : AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new FlexibleTechDocOperation();
        }

        protected override bool ExecuteOperation()
        {
            // Null means no calling page set this variable, so the form cannot be given its
            // context.
            object uiParamInfo = base.Option.GetVariableValue<object>("UIParamTransInfo", null);
            if (uiParamInfo != null)
            {
                MobileShowParameter showParam = new MobileShowParameter()
                {
                    OpenStyle =
                    {
                        ShowType = ShowType.Default
                    },
                    FormId = ("SFC_FlexibleTechDocEdit"),
                    ParentPageId = this.View.PageId
                };
                showParam.CustomComplexParams.Add("UIParamTransInfo", uiParamInfo);
                // The close callback is empty, so the opened form's result is ignored.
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
