/*
 * Runs after the calendar form's metadata is read. On a standard-edition context it sets the
 * Visible flags of the FIsShared layout appearance to a fixed value. Null metadata, and a layout
 * with no FIsShared appearance, are left unchanged.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.ServicePlugIn;
using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;

namespace Kingdee.BOS.Workflow.PlugIns.Calendar
{
    [Description("工作流日历元数据插件")]
    public class TimeMetaServicePlugIn : AbstractDynamicFormMetaServicePlugIn
    {
        public override void AfterRead(AfterMetaReadArgs e)
        {
            if (e.MetaData == null)
            {
                return;
            }
            // The edition check comes after the null guard because the layout is read from the
            // metadata.
            if (e.Context.IsStandardEdition())
            {
                Appearance fisShared = e.MetaData.GetLayoutInfo().GetAppearance("FIsShared");
                if (fisShared != null)
                    fisShared.Visible = 28;
            }
        }
    }
}
