/*
 * Shows the filter row on the entity control keyed FFieldEntity, compared case-insensitively,
 * while the page is built. All other controls are left unchanged.
 */
using System.ComponentModel;

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    [Description("页面构造，显示过滤查询行")]
    public class TemplateVerConfigBuilder : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FFieldEntity"))
            {
                e.Control.Put("showFilterRow", true);
            }
        }
    }
}
