/*
 * Adapts the role-participant edit form. The F7 list on FBaseRole is filtered by RoleHandler's
 * status filter, and number entry drops the forbid clause from its query so forbidden roles can
 * still be matched. SetCellColor runs after binding and after every data change, and colours each
 * role cell by its forbid status.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 角色型参与人设计界面
    /// 增加角色禁用的功能
    /// </summary>
    [Description("角色型参与人设计界面")]
    public class RoleMembersEdit : BaseMembersEdit<RoleHandler>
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
                case "FBASEROLE":
                    // Assignment overwrites any filter the list already had.
                    e.ListFilterParameter.Filter = RoleHandler.FILTERSTRING; //FBaseRole
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 参与人单据级中工作流参与人F7弹出简单界面
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FBaseRole"))
            {
                e.IsShowApproved = false;
                e.IsShowUsed = false;
                // Only the exact text "AND FFORBIDSTATUS = 'A'" is removed; the other conditions
                // in the clause remain.
                e.QueryBuilderParemeter.FilterClauseWihtKey = e.QueryBuilderParemeter.FilterClauseWihtKey.Replace("AND FFORBIDSTATUS = 'A'", "");
            }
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
            // Every row is revisited on each call, so a change on one row still repaints all
            // cells.
            int rowCount = Model.GetEntryRowCount("FRoles");
            var gridView = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FRoles");
            for (int i = 0; i < rowCount; i++)
            {
                DynamicObject value = this.Model.GetValue("FBaseRole", i) as DynamicObject;
                // Role objects are read through the property FForbidStatus, with the F prefix,
                // unlike the post and staff objects; if the object has no such property, the cell
                // is painted black.
                if (value != null && DynamicObjectUtils.Contains(value, "FForbidStatus"))
                {
                    if ((value["FForbidStatus"] ?? "").ToString() == "B")
                    {
                        gridView.SetForecolor("FBaseRole", "#FF0000", i);
                        gridView.SetRedBlue(true);
                        continue;
                    }
                }
                // Reached for empty rows, for rows without the property and for any status other
                // than "B".
                gridView.SetForecolor("FBaseRole", "#000000", i);
            }
        }
    }
}
