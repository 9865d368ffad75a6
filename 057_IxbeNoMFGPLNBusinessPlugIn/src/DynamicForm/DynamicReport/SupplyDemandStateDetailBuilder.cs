/*
 * Adjusts controls while the report detail form is built: when the FDetail grid is created, its
 * filter row is turned on.
 */
using System.Collections .Generic ; 
using IxbeNo.MFG.BusinessCommon.BillPlugIn; 
  
using Kingdee.BOS.Orm.DataEntity; 
using IxbeNo.Core.MFG.EntityHelper; 
using System .ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
  
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport 
{
    /// <summary>
    /// 供需状态表详细构建插件
    /// </summary>
    [Description("供需状态表详细构建插件")]
    public class SupplyDemandStateDetailBuilder : AbstractMFGBillBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FDetail"))
            {
                e.Control.Put("showFilterRow", true);
            }
            // The base builder runs for every control, after the FDetail property has been put.
            base.CreateControl(e);
        }
    }
}
