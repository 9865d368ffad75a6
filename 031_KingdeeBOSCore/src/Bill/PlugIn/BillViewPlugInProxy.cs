/*
 * Adds two bill-specific events to the dynamic-form plug-in proxy: opening the conversion form and
 * looking up a conversion rule. Each Fire method walks PlugIns and calls the event only on
 * plug-ins that implement IBillViewPlugIn, all sharing one event-args object, so a later plug-in
 * sees changes made by earlier ones.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    /// <summary>
    /// 单据视图插件代理集合类：把单据视图事件按注册顺序传给每个单据视图插件
    /// </summary>
    public class BillViewPlugInProxy : DynamicFormViewPlugInProxy
    {
        /// <summary>
        /// 打开转换操作界面之前
        /// </summary>
        public void FireOnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            foreach (AbstractDynamicFormPlugIn plugIn in this.PlugIns)
            {
                // Plain dynamic-form plug-ins are skipped without error.
                IBillViewPlugIn billPlugIn = plugIn as IBillViewPlugIn;
                if (billPlugIn != null)
                {
                    billPlugIn.OnShowConvertOpForm(e);
                }
            }
        }

        /// <summary>
        /// 获取转换规则时
        /// </summary>
        public void FireOnGetConvertRule(GetConvertRuleEventArgs e)
        {
            foreach (AbstractDynamicFormPlugIn plugIn in this.PlugIns)
            {
                IBillViewPlugIn billPlugIn = plugIn as IBillViewPlugIn;
                if (billPlugIn != null)
                {
                    billPlugIn.OnGetConvertRule(e);
                }
            }
        }
    }
}
