using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 描述：其他库存核算向导
    /// 主要功能处理：其他库存核算向导
    /// </summary>
    [Description("HS.其他库存核算向导"), HotUpdate]
    public class OtherStorageAcctWizard : AbstractDynamicFormPlugIn
    {
    }
}
