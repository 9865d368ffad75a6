/*
 * Flow object that BusinessFlowUtils.ViewBusinessFlow creates for PRD_MO views; its constructor
 * only stores the given view in View, and all other members are inherited from
 * AbstractBusinessFlow.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.BusinessCommon.BusinessFlow
{
    /// <summary>
    /// 工单业务流程
    /// </summary>
    public class MoBusinessFlow: AbstractBusinessFlow
    {
        public MoBusinessFlow(IDynamicFormView view)
        {
            this.View = view;
        }
    }
}
