/*
 * Wraps a DynamicObject as a history record of a process instance stored under the table alias
 * t_wf_procinsthis, exposing typed accessors over statically registered properties and a child
 * collection of NotePrintAssignHis rows. The query methods scan Assigns for a given activity id:
 * GetActivityAssigns returns every match, while GetLastActivityAssign and IsAssigned first pick
 * the most recent match by CreateTime and then test its status. The Assigns view is built lazily
 * on first read and cached, so every later query in the same wrapper shares one view.
 */
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    [Serializable]
    [DataEntityType]
    public class NotePrintProcessInstanceHis : DynamicObjectView
    {
        /// <summary>
        /// The static properties register against this type in declaration order when the class
        /// initializes; AssignsProperty also needs NotePrintAssignHis.AssignHisItemType to be ready
        /// at that point.
        /// </summary>
        public static readonly DynamicObjectType ProcessInstanceHisType = new DynamicObjectType("ProcessInstanceHis", null, null, 0, new DataEntityTypeAttribute() { Alias = "t_wf_procinsthis" });
        public static readonly DynamicProperty ProcInstIdProperty = ProcessInstanceHisType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FProcInstId", PrimaryKey = true });
        public static readonly DynamicProperty ProcDefIdProperty = ProcessInstanceHisType.RegisterSimpleProperty("ProcDefId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FProcDefId" });
        public static readonly DynamicProperty VersionIdProperty = ProcessInstanceHisType.RegisterSimpleProperty("VersionId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVersionId" });
        public static readonly DynamicProperty CreateTimeProperty = ProcessInstanceHisType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCREATETIME" });
        /// <summary>
        /// Registered as a string, but the Status accessor below converts it to int on every read.
        /// </summary>
        public static readonly DynamicProperty StatusProperty = ProcessInstanceHisType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSTATUS" });
        public static readonly DynamicProperty AssignsProperty = ProcessInstanceHisType.RegisterCollectionProperty("Assigns", NotePrintAssignHis.AssignHisItemType);
        /// <summary>
        /// Cache for the Assigns view; stays null until Assigns is first read.
        /// </summary>
        private DynamicObjectViewCollection<NotePrintAssignHis> _assigns;

        public NotePrintProcessInstanceHis(DynamicObject obj)
        : base(obj)
        {
        }

        /// <summary>
        /// Each conversion builds a new wrapper, so a converted instance starts with an empty
        /// Assigns cache of its own.
        /// </summary>
        public static implicit operator NotePrintProcessInstanceHis(DynamicObject obj)
        {
            return new NotePrintProcessInstanceHis(obj);
        }

        /// <summary>
        /// 流程实例ID
        /// </summary>
        public string ProcessInstanceId
        {
            get { return (string)ProcInstIdProperty.GetValue(this.DataEntity); }
            set { ProcInstIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 流程定义ID
        /// </summary>
        public string ProcDefId
        {
            get { return (string)ProcDefIdProperty.GetValue(this.DataEntity); }
            set { ProcDefIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 版本ID
        /// </summary>
        public string VersionId
        {
            get { return (string)VersionIdProperty.GetValue(this.DataEntity); }
            set { VersionIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return (DateTime)CreateTimeProperty.GetValue(this.DataEntity); }
            set { CreateTimeProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 实例多语言构建状态
        /// </summary>
        public int Status
        {
            // Convert.ToInt32 accepts a numeric string or number; a null value reads as 0, and
            // non-numeric text throws FormatException.
            get { return Convert.ToInt32(StatusProperty.GetValue(this.DataEntity)); }
            set { StatusProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 分配任务集合
        /// </summary>
        public DynamicObjectViewCollection<NotePrintAssignHis> Assigns
        {
            // The underlying DynamicObjectCollection is fetched once here; later reads return the
            // same cached view.
            get { return _assigns ?? (_assigns = new DynamicObjectViewCollection<NotePrintAssignHis>((DynamicObjectCollection)AssignsProperty.GetValue(this.DataEntity))); }
        }

        /// <summary>
        /// 获得当前节点的历史任务（包含已经完成以及停止的任务）
        /// </summary>
        /// <param name="activityId">节点Id</param>
        /// <returns>当前节点的历史任务列表</returns>
        /// <remarks>当前节点已经完成，或者流程已经结束</remarks>
        public List<NotePrintAssignHis> GetActivityAssigns(int activityId)
        {
            // Matches keep collection order; an activity with no records yields an empty list, not
            // null.
            var assigns = new List<NotePrintAssignHis>();
            foreach (var assign in this.Assigns)
            {
                if (assign.ActivityId == activityId)
                {
                    assigns.Add(assign);
                }
            }

            return assigns;
        }

        /// <summary>
        /// Returns the latest assignment for the activity only when it is no longer Pending, has at
        /// least one approval assign and carries a positive result; in every other case it returns
        /// null.
        /// </summary>
        public NotePrintAssignHis GetLastActivityAssign(int activityId)
        {
            NotePrintAssignHis item = null;
            foreach (var assign in this.Assigns)
            {
                if (assign.ActivityId == activityId)
                {
                    if (item == null)
                    {
                        item = assign;
                    }
                    else
                    {
                        // Strict comparison, so on equal CreateTime the earlier record in
                        // collection order wins, e.g. times 09:00, 10:00, 10:00 select the first
                        // 10:00 record.
                        if (item.CreateTime < assign.CreateTime)
                        {
                            item = assign;
                        }
                    }
                }
            }

            if (item == null)
            {
                return null;
            }

            //任务状态是非审批完成的，则发起审批
            if (item.Status == AssignStatus.Pending)
            {
                return null;
            }

            //审批任务列表为空，则发起审批
            if (item.ApprovalAssigns.Count == 0)
            {
                return null;
            }

            // The result code is compared case-insensitively with enum names, so "reject" and
            // "Reject" both count as a rejection; any other non-blank code lets the item be
            // returned.
            var approvalResult = item.ResultCode;
            //无结果或驳回或提交撤销
            if (string.IsNullOrWhiteSpace(approvalResult) ||
                                         StringUtils.EqualsIgnoreCase(approvalResult, ApprovalAssignResult.Reject.ToString()) ||
                                         StringUtils.EqualsIgnoreCase(approvalResult, ApprovalAssignResult.Cancel.ToString()) ||
                                         StringUtils.EqualsIgnoreCase(approvalResult, ApprovalAssignResult.Dissent.ToString()))
            {
                return null;
            }

            return item;
        }

        /// <summary>
        /// 活动是否已经分配
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public bool IsAssigned(int activityId)
        {
            // Uses the same latest-by-CreateTime selection as GetLastActivityAssign; only that
            // record's status decides the answer.
            bool isAssigned = false;
            //如果活动分配记录多次，那么任一个状态为Pending，则活动活动已分配
            NotePrintAssignHis item = null;
            foreach (var assign in this.Assigns)
            {
                if (assign.ActivityId == activityId)
                {
                    if (item == null)
                    {
                        item = assign;
                    }
                    else
                    {
                        if (item.CreateTime < assign.CreateTime)
                        {
                            item = assign;
                        }
                    }
                }
            }

            // No record for the activity, or a latest record that is not Pending, gives false.
            if (item != null && item.Status == AssignStatus.Pending)
            {
                isAssigned = true;
            }

            return isAssigned;
        }
    }
}
