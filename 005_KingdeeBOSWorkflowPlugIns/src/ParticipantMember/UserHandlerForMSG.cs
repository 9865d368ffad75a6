/*
 * Defines user participants for the message platform and the edit plug-in for their grid.
 * UserHandlerForMSG only supplies form ids, the FUsers entry key, the FBaseUser field and an F7
 * filter, leaving behaviour to BaseHandler. UserMembersEditForMSG narrows the F7 list for
 * FBaseUser and strips parts of the query filter when a value is entered by number. After data
 * binds or changes, it repaints each row's user text red or black by forbid status. Whether the
 * grid sits inside message receiver selection is decided by the grandparent form's
 * UserParameterKey being "BAS_MsgReceiverSelect".
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using System.ComponentModel;
using ParticipantType = Kingdee.BOS.Workflow.Models.EnumStatus.ParticipantType;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 参与人处理器：用户
    /// </summary>
    public class UserHandlerForMSG : BaseHandler<UserMember>
    {
        /// <summary>
        /// Returned by both CombinationFormId and FormId.
        /// </summary>
        internal const string UserFormId = "WF_D_ParticipantUser";
        internal const string UserMembersFormId = "WF_D_UserMembersForMSG";
        internal const string ENTITYKEY = "FUsers";

        /// <summary>
        /// Exposed only through Filter; BeforeF7Select writes the same text as a literal, so a
        /// change here does not reach it.
        /// </summary>
        internal const string FILTERSTRING = "FFORBIDSTATUS = 'A'";

        #region 属性

        /// <summary>
        /// 批量设置对话框的FormId
        /// </summary>
        public override string BatchSettingFormId
        {
            get { return UserMembersFormId; }
        }
        #region ComplexMemberHandler
        /// <summary>
        /// 复合参与人设置对话框的FormId
        /// </summary>
        public override string CombinationFormId
        {
            get { return UserFormId; }
        }

        public override string FormId
        {
            get { return UserFormId; }
        }

        /// <summary>
        /// 实体的Key
        /// </summary>
        public override string EntityKey
        {
            get { return ENTITYKEY; }
        }

        /// <summary>
        /// 字段Key
        /// </summary>
        public override string FieldKey
        {
            get { return "FBaseUser"; }
        }

        /// <summary>
        /// F7过滤条件
        /// </summary>
        public override string Filter
        {
            get { return FILTERSTRING; }
        }
        #endregion
        #endregion
    }

    [Description("用户型参与人设计界面_消息平台")]
    public class UserMembersEditForMSG : BaseMembersEdit<UserHandlerForMSG>
    {
        /// <summary>
        /// The key is upper-cased before the switch, so FBaseUser matches in any case; other fields
        /// keep their default filter. The assignment replaces any filter text already present
        /// rather than appending to it.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            
                   
            string key = e.FieldKey.ToUpperInvariant(); ;
            switch (key)
            {
                case "FBASEUSER":
                    //过滤禁用的用户
                    e.ListFilterParameter.Filter= "FFORBIDSTATUS = 'A'";
                    // Both parent levels are null-checked before UserParameterKey is read; if
                    // either is missing, the condition is false.
                    if (this.View.ParentFormView != null && this.View.ParentFormView.ParentFormView != null 
                        && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(this.View.ParentFormView.ParentFormView.UserParameterKey), "BAS_MsgReceiverSelect"))
                    {
                        e.ListFilterParameter.Filter = "FFORBIDSTATUS = 'A'";
                    }
                    break;
            }
        }

        /// <summary>
        /// For FBaseUser it turns off the approved and used checks and removes the exact text "AND
        /// FFORBIDSTATUS = 'A'" from the filter clause, so users are no longer restricted to that
        /// status when matched by number. Replace is exact and case-sensitive: a clause spelled
        /// differently is left untouched.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FBaseUser"))
            {
                e.IsShowApproved = false;
                e.IsShowUsed = false;
                e.QueryBuilderParemeter.FilterClauseWihtKey = e.QueryBuilderParemeter.FilterClauseWihtKey.Replace("AND FFORBIDSTATUS = 'A'","");
            }
            //如果邮件的消息接收人选择则修改逻辑
            if (this.View.ParentFormView != null && this.View.ParentFormView.ParentFormView != null
                      && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(this.View.ParentFormView.ParentFormView.UserParameterKey), "BAS_MsgReceiverSelect"))
            {
                // Inside message receiver selection this branch runs for any field key, not only
                // FBaseUser, and also removes "AND FUserType = '1'".
                e.IsShowApproved = false;
                e.IsShowUsed = false;
                e.QueryBuilderParemeter.FilterClauseWihtKey = e.QueryBuilderParemeter.FilterClauseWihtKey.Replace("AND FUserType = '1'", "");
            }
            // Called after the edits, so the base handler receives the modified arguments.
            base.BeforeSetItemValueByNumber(e);
        }

        #region 禁用用户变红色 
        public override void AfterBindData(System.EventArgs e)
        {
            base.AfterBindData(e);
            SetCellColor();
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Any field change recolors every row, not only the changed one.
            SetCellColor();

        }

        /// <summary>
        /// Walks every FUsers row: red when the FBaseUser object has FForbidStatus "B", black
        /// otherwise, including rows with no user or no such property. For statuses A, B and empty,
        /// the rows come out black, red and black. SetRedBlue(true) is called once per red row.
        /// </summary>
        private void SetCellColor()
        {
            var rowCount = this.Model.GetEntryRowCount(UserHandlerForMSG.ENTITYKEY);
            var viewEntry= View.GetControl<EntryGrid>(UserHandlerForMSG.ENTITYKEY);
            for (int i = 0; i < rowCount; i++)
            {
                var user = this.Model.GetValue("FBaseUser", i) as DynamicObject;
                if (user != null && DynamicObjectUtils.Contains(user, "FForbidStatus"))
                {
                    // A null status is treated as an empty string and falls through to black.
                    if ((user["FForbidStatus"] ?? "").ToString() == "B")
                    {
                        viewEntry.SetForecolor("FBaseUser", "#FF0000", i);
                        viewEntry.SetRedBlue(true);
                        continue;
                    }
                }
                viewEntry.SetForecolor("FBaseUser", "#000000", i);
            }
        }
        #endregion
    }
}
