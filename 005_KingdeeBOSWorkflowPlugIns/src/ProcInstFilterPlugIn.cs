/*
 * In single-organization contexts, strips the FORG field from the common filter's filter fields,
 * display columns and sort fields before the filter metadata is bound, so FORG can't be picked to
 * filter, show or sort by. The base handler runs first. Each of the three lists then loses at most
 * its first FORG entry.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// ProcInstFilterPlugIn
    /// </summary>
    public class ProcInstFilterPlugIn : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// 绑定前事件
        /// </summary>
        /// <param name="e"></param>
        public override void FireBeforeBindFilterMetadata(EventArgs e)
        {
            //过滤移除org,避免查询拿到数据
            base.FireBeforeBindFilterMetadata(e);
            // Multi-org contexts keep FORG untouched; only single-org contexts remove it.
            if (!Context.IsMultiOrg)
            {
                FilterModel model = CommonFilterModel as FilterModel;
                for (int i = 0; i < model.FilterObject.AllFilterFieldList.Count; i++)
                {
                    if (model.FilterObject.AllFilterFieldList[i].FieldName == "FORG")
                    {
                        // The break ends the scan right after RemoveAt, so indexes never shift
                        // under the loop and only the first match is removed.
                        model.FilterObject.AllFilterFieldList.RemoveAt(i);
                        break;
                    }
                }
                for (int i = 0; i < model.ColumnObject.AllFieldList.Count; i++)
                {
                    // Columns are matched by Key, while filter and sort fields are matched by
                    // FieldName.
                    if (model.ColumnObject.AllFieldList[i].Key == "FORG")
                    {
                        model.ColumnObject.AllFieldList.RemoveAt(i);
                        break;
                    }
                }
                for (int i = 0; i < model.SortObject.AllSortFields.Count; i++)
                {
                    if (model.SortObject.AllSortFields[i].FieldName == "FORG")
                    {
                        model.SortObject.AllSortFields.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
