/*
 * Adapts the post-participant edit form so forbidden posts can still be entered by number and are
 * shown in red. The F7 list of the post field is limited by PostHandler's status filter, while the
 * number-entry query has its forbid clause removed before the base class runs. After data binding
 * and after every data change, SetCellColor repaints all post cells from each post's ForbidStatus.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 岗位型参与人设计界面
    /// 增加对于禁用
    /// </summary>
    [Description("岗位型参与人设计界面")]
    public class PostMembersEdit : BaseMembersEdit<PostHandler>
    {
        /// <summary>
        /// F7弹出简单界面参与人选择前的过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FBASEPOST":
                    // Assignment replaces any filter already on the list parameter.
                    e.ListFilterParameter.Filter = PostHandler.FILTERSTRING; //FBasePost
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 在数据发送前的事件，可以设置禁用的岗位
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FBasePost"))
            {
                e.IsShowApproved = false;
                e.IsShowUsed = false;
                // The replacement needs an exact text match: only the clause written with this
                // spacing and case is removed, and every other condition stays in place.
                e.QueryBuilderParemeter.FilterClauseWihtKey = e.QueryBuilderParemeter.FilterClauseWihtKey.Replace("AND FFORBIDSTATUS = 'A'", "");
            }
            // Base handling runs after the flags and filter are changed, so it sees the relaxed
            // query.
            base.BeforeSetItemValueByNumber(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            SetCellColor();
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            SetCellColor();
        }

        /// <summary>
        /// 设置禁用单元格背景
        /// </summary>
        private void SetCellColor()
        {
            int rowCount = Model.GetEntryRowCount("FPosts");
            var gridView = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FPosts");
            for (int i = 0; i < rowCount; i++)
            {
                DynamicObject value = this.Model.GetValue("FBasePost", i) as DynamicObject;
                if (value != null && DynamicObjectUtils.Contains(value, "ForbidStatus"))
                {
                    // A missing value becomes an empty string, so only a stored "B" paints the
                    // cell red.
                    if ((value["ForbidStatus"] ?? "").ToString() == "B")
                    {
                        gridView.SetForecolor("FBasePost", "#FF0000", i);
                        gridView.SetRedBlue(true);
                        continue;
                    }
                }
                // Every other row is reset to black, so a post that is no longer forbidden loses
                // its red text on the next repaint.
                gridView.SetForecolor("FBasePost", "#000000", i);
            }
        }
    }
}
