/*
 * Attaches a form plug-in to the bill whose Description attribute reads 模拟计划订单. The class declares
 * no members, so all of its form behaviour is inherited unchanged from AbstractMFGBillPlugIn.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SimuMrp
{
    /// <summary>
    /// Empty body: any form event handling has to be added here as overrides.
    /// </summary>
    [Description("模拟计划订单 - 表单")]
    public class SimPlanOrderEdit : AbstractMFGBillPlugIn
    {
        
    }
}
