/*
 * Adapts the user-participant edit form. The F7 list on FBaseUser gets a fixed filter on user ID,
 * forbid status and user type, and number entry removes the forbid clause so forbidden users can
 * still be matched. After binding and after each data change, every FBaseUser cell is coloured by
 * the user's FForbidStatus.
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
    /// 用户型参与人设计界面
    /// </summary>
    [Description("用户型参与人设计界面")]
    public class UserMembersEdit : BaseMembersEdit<UserHandler>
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
                case "FBASEUSER":
                    // [7101566]工作流弹性域不显示用户Administrator
                    e.ListFilterParameter.Filter = "FUserID <> 16394  AND FFORBIDSTATUS = 'A' AND FUserType = '1'"; //FBaseUser
                    break;
                default:
                    break;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FBaseUser"))
            {
                e.IsShowApproved = false;
                e.IsShowUsed = false;
                // Removal needs an exact text match of the forbid clause; the rest of the query is
                // left as built.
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
            int rowCount = Model.GetEntryRowCount("FUsers");
            var gridView = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FUsers");
            for (int i = 0; i < rowCount; i++)
            {
                DynamicObject value = this.Model.GetValue("FBaseUser", i) as DynamicObject;
                // User objects expose the property as FForbidStatus; without it, or with no user
                // chosen, the cell is reset to black.
                if (value != null && DynamicObjectUtils.Contains(value, "FForbidStatus"))
                {
                    if ((value["FForbidStatus"] ?? "").ToString() == "B")
                    {
                        // Here only the fore colour is set for a forbidden user.
                        gridView.SetForecolor("FBaseUser", "#FF0000", i);
                        continue;
                    }
                }
                gridView.SetForecolor("FBaseUser", "#000000", i);
            }
        }
    }
}
