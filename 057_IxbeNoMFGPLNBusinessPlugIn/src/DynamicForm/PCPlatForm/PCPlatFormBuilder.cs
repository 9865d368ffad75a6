/*
 * Form builder plug-in that adjusts controls as the platform form creates them: the FPPBOMEntity
 * grid gets forced row merging and FOrderEntity gets a filter row, with keys compared
 * case-insensitively.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台表单构建插件
    /// </summary>
    [Description("生管平台表单构建插件")]
    public class PCPlatFormBuilder : AbstractMFGBillBuilderPlugIn
    {
        /// <summary>
        /// 控件创建时
        /// </summary>
        /// <param name="e"></param>
        public override void CreateControl(CreateControlEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FPPBOMEntity"))
            {
                e.Control["enforcemerge"] = true;
                e.Control["willMerge"] = true;//是否启用行合并
            }
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FOrderEntity"))
            {
                e.Control.Put("showFilterRow", true);
            }
            // The base builder runs after the flags are set, for every control including those not
            // matched above.
            base.CreateControl(e);
        }
    }
}
