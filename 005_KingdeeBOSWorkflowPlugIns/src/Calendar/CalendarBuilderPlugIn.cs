/*
 * In standard-edition contexts only, sets the FSpliteContainer control's splitposition to 0; other
 * editions and other controls keep what the base builder created.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Calendar
{
    [Description("工作流日历构建插件")]
    public class CalendarBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            base.CreateControl(e);

            if (! this.Context.IsStandardEdition())
            {
                return;
            }
            if (e.ControlAppearance.Key.EqualsIgnoreCase("FSpliteContainer"))
            {
                e.Control["splitposition"] = 0;
            }
        }
    }
}
