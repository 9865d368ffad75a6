/*
 * Adapts the staff-participant edit form in the same pattern as the post and role forms. It sets a
 * status filter on the F7 list and strips the forbid clause from the number-entry query, so
 * forbidden staff can still be entered. Every FBaseStaff cell is repainted after binding and after
 * each data change.
 */
using Kingdee.BOS.Core.DynamicForm;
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
    /// 员工型参与人设计界面
    /// </summary>
    [Description("员工型参与人设计界面")]
    public class StaffMembersEdit : BaseMembersEdit<StaffHandler>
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
                case "FBASESTAFF":
                    // This overwrites, rather than adds to, any filter already present.
                    e.ListFilterParameter.Filter = StaffHandler.FILTERSTRING;
                    break;
                default:
                    break;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FBaseStaff"))
            {
                // Both display flags are cleared before the base class handles the number entry.
                e.IsShowApproved = false;
                e.IsShowUsed = false;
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
            int rowCount = Model.GetEntryRowCount("FStaffs");
            var gridView = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FStaffs");
            for (int i = 0; i < rowCount; i++)
            {
                DynamicObject value = this.Model.GetValue("FBaseStaff", i) as DynamicObject;
                // Staff objects are checked through the property ForbidStatus; a row with no staff
                // chosen, or whose object lacks that property, falls through to black.
                if (value != null && DynamicObjectUtils.Contains(value, "ForbidStatus"))
                {
                    // Null converts to an empty string, so only the value "B" counts as forbidden;
                    // for example, "A" and empty both give black.
                    if ((value["ForbidStatus"] ?? "").ToString() == "B")
                    {
                        gridView.SetForecolor("FBaseStaff", "#FF0000", i);
                        gridView.SetRedBlue(true);
                        continue;
                    }
                }
                gridView.SetForecolor("FBaseStaff", "#000000", i);
            }
        }
    }
}
