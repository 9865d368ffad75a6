/*
 * Attaches a form plug-in to the bill whose Description attribute reads 模拟组织间需求单. The class
 * declares no members, so it inherits all behaviour from AbstractMFGBillPlugIn.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SimuMrp
{
    [Description("模拟组织间需求单 - 表单")]
    public class SimROEdit : AbstractMFGBillPlugIn
    {
        
    }
}
