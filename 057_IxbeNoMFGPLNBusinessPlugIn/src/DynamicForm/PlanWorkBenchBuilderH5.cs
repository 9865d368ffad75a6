/*
 * Builder plug-in for the planning workbench. It overrides CreateControl only to call the base
 * method, so controls are created exactly as the base builder would create them.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("计划工作台-构建插件")]
    public class PlanWorkBenchBuilderH5 : AbstractDynamicWebFormBuilderPlugIn
    {
        #region 控件操作
        /// <summary>
        /// 创建控件
        /// </summary>
        /// <param name="e"></param>
        public override void CreateControl(CreateControlEventArgs e)
        {
            // Nothing is added after the base call; every control stays as the base builder made
            // it.
            base.CreateControl(e);

        }
     
        #endregion
    }
}
