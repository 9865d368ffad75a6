/*
 * List plug-in that keeps the related-query form in step with the list. Each row click refreshes
 * the form, passing false where RqBatchQuery passes true. The custom event keyed
 * OpenRelatedQueryInBottomPanel, matched case-insensitively, opens the query form, and other
 * custom events are ignored.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper.RelatedQuery;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation.RelatedQuery
{
    /// <summary>
    /// 关联查询列表插件
    /// </summary>
    class RqListPlugIn : AbstractListPlugIn
    {
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            ViewRqUtils.RefreshRqQueryForm(this.ListView, false, CallOpViewType.List);
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "OpenRelatedQueryInBottomPanel"))
            {
                ViewRqUtils.OpenRqQueryForm(this.ListView);
            }
        }
    }
}
