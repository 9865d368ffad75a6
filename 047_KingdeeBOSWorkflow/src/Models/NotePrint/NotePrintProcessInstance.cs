/*
 * Gives a typed view over a stored process-instance row from t_wf_procinst, for note printing. Its
 * node tasks are exposed as a lazily built collection of NotePrintAssign views. Three query
 * methods scan that collection by activity id. The first returns every matching task in collection
 * order. The second picks the latest task by creation time and keeps it only if its node is ready
 * or idle and it has approval tasks. The third reports whether that latest task is still pending.
 */
using Kingdee.BOS.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    /// <summary>
    /// 流程运行实例
    /// </summary>
    /// <remarks>
    /// 流程运行实例描述了流程图的运行情况</remarks>
    [Serializable]
    [DataEntityType]
    public class NotePrintProcessInstance : DynamicObjectView
    {
        public static readonly DynamicObjectType ProcessInstanceType = new DynamicObjectType(
            "ProcessInstance",
            null,
            null,
            DataEntityTypeFlag.None,
            new DataEntityTypeAttribute {Alias = "t_wf_procinst"});

        /// <summary>
        /// FProcInstId is the primary key of the row. The true argument passed to
        /// SimplePropertyAttribute applies to this column only.
        /// </summary>
        public static readonly DynamicProperty ProcInstIdProperty = ProcessInstanceType.RegisterSimpleProperty(
            "ProcInstId", typeof (string), null, false,
            new SimplePropertyAttribute(true) {Alias = "FProcInstId", PrimaryKey = true});

        public static readonly DynamicProperty ProcDefIdProperty = ProcessInstanceType.RegisterSimpleProperty(
            "ProcDefId", typeof (string), null, false,
            new SimplePropertyAttribute {Alias = "FProcDefId"});

        public static readonly DynamicProperty VersionIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("VersionId", typeof (string), null, false,
                new SimplePropertyAttribute {Alias = "FVersionId"});

        public static readonly DynamicProperty CreateTimeProperty = ProcessInstanceType.RegisterSimpleProperty(
            "CreateTime", typeof (DateTime), null, false,
            new SimplePropertyAttribute {Alias = "FCREATETIME"});

        /// <summary>
        /// Registered as a string column, while the Status property exposes an int and converts it
        /// on read.
        /// </summary>
        public static readonly DynamicProperty StatusProperty = ProcessInstanceType.RegisterSimpleProperty("Status",
            typeof (string), null, false, new SimplePropertyAttribute {Alias = "FSTATUS"});

        /// <summary>
        /// Child rows are described by NotePrintAssign.AssignItemType, so each element of Assigns
        /// is one node task of this instance.
        /// </summary>
        public static readonly DynamicProperty AssignsProperty =
            ProcessInstanceType.RegisterCollectionProperty("Assigns", NotePrintAssign.AssignItemType);

        /// <summary>
        /// Keeps the given object as DataEntity. All properties read from and write to it directly.
        /// </summary>
        public NotePrintProcessInstance(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// 获取NotePrintProcessInstance
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator NotePrintProcessInstance(DynamicObject obj)
        {
            // Each conversion creates a new view with its own empty _assigns cache.
            return new NotePrintProcessInstance(obj);
        }

        /// <summary>
        /// 流程实例内码
        /// </summary>
        [Description("流程实例内码")]
        public string ProcessInstanceId
        {
            get
            {
                return (string) ProcInstIdProperty.GetValue(DataEntity);
            }
            set
            {
                ProcInstIdProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// 流程图内码
        /// </summary>
        [Description("流程图内码")]
        public string ProcDefId
        {
            get
            {
                return (string) ProcDefIdProperty.GetValue(DataEntity);
            }
            set
            {
                ProcDefIdProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// 流程图版本内码
        /// </summary>
        [Description("流程图版本内码")]
        public string VersionId
        {
            get
            {
                return (string) VersionIdProperty.GetValue(DataEntity);
            }
            set
            {
                VersionIdProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// 流程创建时间
        /// </summary>
        [Description("流程创建时间")]
        public DateTime CreateTime
        {
            get
            {
                return (DateTime) CreateTimeProperty.GetValue(DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// 状态
        /// <remarks>含义参考<see cref=" NotePrintProcInstStatus "/></remarks>
        /// </summary>
        [Description("流程状态")]
        public int Status
        {
            get
            {
                // Convert.ToInt32 accepts the stored text, so "1" becomes 1 and a null value
                // becomes 0.
                return Convert.ToInt32(StatusProperty.GetValue(DataEntity));
            }
            set
            {
                StatusProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// Cache for Assigns. It is built once on first access and then returned unchanged.
        /// </summary>
        private DynamicObjectViewCollection<NotePrintAssign> _assigns;

        /// <summary>
        /// 节点任务信息，只读方式
        /// <remarks>
        /// 通过节点任务可以获取到流程实例当前的活动节点，以及人工参与处理的任务历史
        /// </remarks>
        /// </summary>
        [Description("节点任务信息")]
        public DynamicObjectViewCollection<NotePrintAssign> Assigns
        {
            get
            {
                if (_assigns == null)
                {
                    _assigns =
                        new DynamicObjectViewCollection<NotePrintAssign>(
                            (DynamicObjectCollection) AssignsProperty.GetValue(DataEntity));
                }
                return _assigns;
            }
        }

        /// <summary>
        /// 获取节点的任务列表
        /// </summary>
        /// <returns>
        /// 节点的任务列表
        /// </returns>
        public List<NotePrintAssign> GetActivityAssigns(int activityId)
        {
            // Scans every task in collection order. When no task matches, the result is an empty
            // list, never null.
            var result = new List<NotePrintAssign>();
            foreach (var assign in Assigns)
            {
                if (assign.ActivityId == activityId)
                {
                    result.Add(assign);
                }
            }
            return result;
        }

        /// <summary>
        ///  获取节点实例最近一次审批有效任务
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public NotePrintAssign GetLastActivityAssign(int activityId)
        {
            // The task with the latest CreateTime wins. Because the comparison is strict, ties
            // keep the task seen first. For example, tasks created at 09:00, 10:00 and 10:00 for
            // the same node keep the first 10:00 task.
            NotePrintAssign result = null;
            foreach (var assign in Assigns)
            {
                if (assign.ActivityId == activityId)
                {
                    if (result == null)
                    {
                        result = assign;
                    }
                    else if (result.CreateTime < assign.CreateTime)
                    {
                        result = assign;
                    }
                }
            }
            if (result == null)
            {
                return null;
            }
            //如果未完成，或者正在处理，则必须存在一个或者多个审批任务
            if (result.ActivityInstance == null)
            {
                return null;
            }
            // Node status is stored as numeric text, so it is compared with the integer form of
            // MapStateResult.Ready and Idled converted to a string. Any other node state gives
            // null.
            if (result.ActivityInstance.Status != Convert.ToString((int)MapStateResult.Ready) &&
                result.ActivityInstance.Status != Convert.ToString((int)MapStateResult.Idled))
            {
                return null;
            }
            // A task with no approval tasks is not treated as a valid last approval, even when its
            // node is ready or idle.
            if (result.ApprovalAssigns.Count == 0)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// 节点是否指派过处理
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public bool IsAssigned(int activityId)
        {
            // Selects the latest task for the node the same way as GetLastActivityAssign, but
            // checks only its status. For example, an earlier Pending task followed by a later
            // task in another status gives false. A node with no tasks also gives false.
            var result = false;
            NotePrintAssign assign = null;
            foreach (var t in Assigns)
            {
                if (t.ActivityId == activityId)
                {
                    if (assign == null)
                    {
                        assign = t;
                    }
                    else if (assign.CreateTime < t.CreateTime)
                    {
                        assign = t;
                    }
                }
            }
            if (assign != null && assign.Status == AssignStatus.Pending)
            {
                result = true;
            }
            return result;
        }
    }
}
