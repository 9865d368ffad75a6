/*
 * SUB_SUBREQORDER counterpart of MoBusinessFlow; its constructor only stores the given view in
 * View.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
namespace IxbeNo.MFG.BusinessCommon.BusinessFlow
{
    /// <summary>
    /// 委外订单业务流程
    /// </summary>
    public class SubReqBusinessFlow : AbstractBusinessFlow
    {
        public SubReqBusinessFlow(IDynamicFormView view)
        {
            this.View = view;
        }
    }
}
