/*
 * Describes one possible outcome of a workflow approval task, with its id, localized name,
 * operation key, result kind and the cancel and opinion options, as a serializable entity the ORM
 * can persist. The constructor gives each new result a fresh GUID id, version 1 and the Consent
 * result type. EndInit runs after the properties are loaded and upgrades records whose Version is
 * below 2. For such records, an Id equal to the string form of a result enum member sets
 * ResultType from that Id.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Assignment
{
    [DataEntityType]
    [Serializable]
    public class AssignResult : IValidate, ISupportInitialize
    {
        #region Properties

        [SimpleProperty]
        public string Id { get; set; }
        [SimpleProperty]
        public LocaleValue Name { get; set; }
        [SimpleProperty]
        public string OperationKey { get; set; }

        [SimpleProperty]
        public int bSave { get; set; } 

        #region 版本控制
        /// <summary>
        /// 版本
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)1)]
        public int Version { get; set; }
        /// <summary>
        /// 审批结果类
        /// </summary>
        [SimpleProperty]
        public ApprovalAssignResult ResultType { get; set; }
        /// <summary>
        /// 是否驳回退回码
        /// </summary>
        [SimpleProperty]
        public AssignResultApprovalType ApprovalType { get; set; }
        /// <summary>
        /// 允许退回到前节点
        /// </summary>
        [SimpleProperty]
        public bool AllowRejectReturn { get; set; }
        /// <summary>
        /// 允许撤销操作
        /// </summary>
        [SimpleProperty]
        public bool AllowCancel { get; set; }
        /// <summary>
        /// 撤销操作操作码
        /// </summary>
        [SimpleProperty]
        public string CancelOperationKey { get; set; }

        /// <summary>
        /// 必须输入处理意见
        /// </summary>
        [SimpleProperty]
        public bool OpinionMustInput { get; set; }

        /// <summary>
        /// 操作按钮上默认填充的审批意见
        /// </summary>
        [SimpleProperty]
        public string OpinionDefaultValue { get; set; }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Version is set to 1 here, so a new object that is never given a higher Version still
        /// takes the legacy branch in EndInit. Its GUID Id matches no enum name there, so nothing
        /// changes.
        /// </summary>
        public AssignResult()
        {
            Id = System.Guid.NewGuid().ToString();
            Version = 1;
            ResultType = ApprovalAssignResult.Consent;
        }

        #endregion
        #region IValidate 成员

        public void Validate(ValidationStream stream)
        {
        }

        public void BeginInit()
        {
        }
        #endregion
        #region ISupportInitialize 成员

        /// <summary>
        /// ISupportInitialize calls this after deserialization has filled the properties, so Id,
        /// OperationKey and Version hold stored values at this point.
        /// </summary>
        public void EndInit()
        {
            if (Version < 2)
            {
                // Records below version 2 used the result kind's name as their Id. For example, an
                // Id equal to ApprovalAssignResult.Consent.ToString() marks the result as Consent
                // and also turns on cancelling.
                if (ApprovalAssignResult.Consent.ToString().Equals(this.Id))
                {
                    this.ResultType = ApprovalAssignResult.Consent;
                    this.AllowCancel = true;
                    // The comparison ignores case, so an operation key of "audit" or "AUDIT" also
                    // gets "UnAudit" as its cancel operation. Any other key leaves
                    // CancelOperationKey as it was loaded.
                    if (StringUtils.EqualsIgnoreCase("Audit", this.OperationKey))
                    {
                        this.CancelOperationKey = "UnAudit";
                    }
                }
                else if (ApprovalAssignResult.Reject.ToString().Equals(this.Id))
                {
                    this.ResultType = ApprovalAssignResult.Reject;
                }
                else if (ApprovalAssignResult.Dissent.ToString().Equals(this.Id))
                {
                    this.ResultType = ApprovalAssignResult.Dissent;
                }
            }
        }

        #endregion
    }
}
