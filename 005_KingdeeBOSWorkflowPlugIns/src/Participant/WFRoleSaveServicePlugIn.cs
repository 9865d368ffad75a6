/*
 * Operation service plugin for saving workflow roles. Before the save transaction it keeps only
 * the member entry that matches each row's FType and clears the other two, so a saved role holds
 * employees, posts or departments but not a mix. After the transaction it sends a user behavior
 * log.
 */
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.Workflow.Models.Members;
using System;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    [Kingdee.BOS.Util.HotUpdate]
    public class WFRoleSaveServicePlugIn : AbstractOperationServicePlugIn
    {
        public override void BeforeExecuteOperationTransaction(BeforeExecuteOperationTransaction e)
        {
            base.BeforeExecuteOperationTransaction(e);

            var rows = e.SelectedRows.Select(row => row.DataEntity).ToArray();
            foreach (var row in rows)
            {
                // A row whose FType is empty or not a member type name or number is saved with all
                // three entries untouched.
                if (Enum.TryParse(((row["FType"] ?? string.Empty)).ToString(), out WFRoleMemberType type))
                {
                    switch (type)
                    {
                        // Each case clears the two entries that do not belong to the type; a Post
                        // role, for example, loses any employee and department rows still on it.
                        case WFRoleMemberType.Emp:
                            (row["WF_RolePost"] as DynamicObjectCollection).Clear();
                            (row["WF_RoleDept"] as DynamicObjectCollection).Clear();
                            break;
                        case WFRoleMemberType.Post:
                            (row["WF_RoleEmp"] as DynamicObjectCollection).Clear();
                            (row["WF_RoleDept"] as DynamicObjectCollection).Clear();
                            break;
                        case WFRoleMemberType.Dept:
                            (row["WF_RoleEmp"] as DynamicObjectCollection).Clear();
                            (row["WF_RolePost"] as DynamicObjectCollection).Clear();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        #region AfterExecuteOperationTransaction

        /// <summary>
        /// 操作事务完成后，上报用户行为日志
        /// </summary>
        /// <param name="e"></param>
        public override void AfterExecuteOperationTransaction(AfterExecuteOperationTransaction e)
        {
            // Runs after the transaction, so the log cannot roll the save back.
            WriteUserBehaviorLog();
        }

        /// <summary>
        /// 保存角色上报用户行为日志。
        /// </summary>
        private void WriteUserBehaviorLog()
        {
            // Any exception while building or sending the log is caught and ignored, so a logging
            // problem never reaches the user saving the role.
            try
            {
                var ctx = this.Context;
                // The time zone is written with an explicit sign: offset text not starting with
                // '-' gets a '+' prefix, e.g. "08:00:00" becomes "+08:00:00".
                string strUtcOffset = ctx.CurrentUserTimeZone.UtcOffset.ToString();
                // The log records the current user, session, data center and time zone taken from
                // the context.
                UserBehaviorLog log = new UserBehaviorLog(142, ctx.KDPassportId, "WF_WFRole", "CreateWFRole", "", 0, string.Empty)
                {
                    ErpUserName = ctx.UserName,
                    GSessionId = ctx.Gsid,
                    GDCID = ctx.GDCID,
                    DBID = ctx.DBId,
                    DBName = ctx.DataCenterName,
                    TimeZone = strUtcOffset.StartsWith("-") ? strUtcOffset : "+" + strUtcOffset,
                    PrePageId = string.Empty
                };

                OSLogServiceHelper.Put(ctx, log);
            }
            catch
            {
            }
        }

        #endregion
    }
}
