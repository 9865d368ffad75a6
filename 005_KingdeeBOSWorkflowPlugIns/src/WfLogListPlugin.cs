/*
 * Workflow log list that, when opened with a FProcInstId custom parameter, limits the first query
 * to that process instance's rows. OnInitialize captures the id. PrepareFilterParameter appends it
 * as a quoted filter with single quotes doubled, then clears it, so later refreshes are
 * unfiltered.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("流程日志列表插件")]
    [HotUpdate]
    public class WfLogListPlugin : AbstractListPlugIn
    {
        string _procInstId = "";

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_procInstId))
            {
                e.AppendQueryFilter($" (FProcInstId = '{_procInstId.Replace("'", "''")}')");
                _procInstId = "";
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            if (!ObjectUtils.IsNullOrEmpty(View.OpenParameter.GetCustomParameter("FProcInstId")))
                _procInstId = View.OpenParameter.GetCustomParameter("FProcInstId").ToString();
        }
    }
}
