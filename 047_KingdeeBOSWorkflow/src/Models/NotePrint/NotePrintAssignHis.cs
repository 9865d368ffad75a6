/*
 * Gives a typed view over a stored historical node-task row from t_wf_assignhis, as used for note
 * printing. Static DynamicProperty registrations describe the columns, the related historical node
 * (joined through FActInstId) and the child approval tasks. The instance properties read and write
 * through the wrapped DataEntity. The derived read-only values (handler names, result code and
 * name, disposition) all come from the first approval task only, and handler names also require
 * the task to be completed.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Linq;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    /// <summary>
    /// 节点任务历史视图模型
    /// <remarks>此处为了节约内存采用DynamicObjectView派生</remarks>
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class NotePrintAssignHis : DynamicObjectView
    {
        #region 元数据描述

        /// <summary>
        /// 历史任务的类型定义
        /// </summary>
        public static readonly DynamicObjectType AssignHisItemType =
            new DynamicObjectType("AssignHis", null, null, DataEntityTypeFlag.None,
                new DataEntityTypeAttribute {Alias = "t_wf_assignhis"});

        /// <summary>
        /// 历史任务内码属性的描述
        /// </summary>
        public static readonly DynamicProperty AssignIdProperty = AssignHisItemType.RegisterSimpleProperty(
            "AssignId", typeof (string), null, false,
            new SimplePropertyAttribute(true) {Alias = "FAssignId", PrimaryKey = true});


        /// <summary>
        /// 流程历史实例内码属性描述
        /// </summary>
        public static readonly DynamicProperty ProcInstIdProperty =
            AssignHisItemType.RegisterSimpleProperty("ProcInstId", typeof (string), null, false,
                new SimplePropertyAttribute
                { Alias = "FProcInstId" });


        /// <summary>
        /// 历史任务创建时间
        /// </summary>
        public static readonly DynamicProperty CreateTimeProperty = AssignHisItemType.RegisterSimpleProperty(
            "CreateTime", typeof (DateTime), null, false,
            new SimplePropertyAttribute { Alias = "FCreateTime" });


        /// <summary>
        /// 任务完成时间
        /// </summary>
        public static readonly DynamicProperty CompletedTimeProperty = AssignHisItemType.RegisterSimpleProperty(
            "CompletedTime", typeof (DateTime), null, false,
            new SimplePropertyAttribute { Alias = "FCompletedTime" });


        /// <summary>
        /// 任务状态
        /// </summary>
        public static readonly DynamicProperty StatusProperty = AssignHisItemType.RegisterSimpleProperty("Status",
            typeof (string), null, false, new SimplePropertyAttribute { Alias = "FStatus" });


        /// <summary>
        /// 任务处理人
        /// </summary>
        public static readonly DynamicProperty ReceiverNamesProperty =
            AssignHisItemType.RegisterSimpleProperty("ReceiverNames", typeof (string), null, false,
                new SimplePropertyAttribute
                    {
                        Alias = "FReceiverNames"
                    });

        /// <summary>
        /// 节点活动编号
        /// <remarks>通过历史节点获取</remarks>
        /// </summary>
        public static readonly DynamicProperty ActivityInstanceIdProperty =
            AssignHisItemType.RegisterSimpleProperty("ActInstId", typeof (string), null, false,
                new SimplePropertyAttribute { Alias = "FActInstId" },
                new ReferenceAttribute("ActivityInstance") {ReferenceObjectProperty = "ActivityInstance"});


        /// <summary>
        /// 历史节点
        /// </summary>
        public static readonly DynamicProperty ActivityInstanceProperty =
            AssignHisItemType.RegisterComplexProperty("ActivityInstance", NotePrintActivityInstanceHis.ActivityInstanceHisType, false,
                new DbIgnoreAttribute(), new SimplePropertyAttribute {Alias = "FActInstId"});


        /// <summary>
        /// 审批任务
        /// </summary>
        public static readonly DynamicProperty ApprovalAssignProperty =
            AssignHisItemType.RegisterCollectionProperty("ApprovalAssign",
                NotePrintApprovalAssignHis.ApprovalAssignHisType);

        #endregion

        /// <summary>
        /// Keeps the given object as DataEntity. Every property below reads from and writes to that
        /// object rather than to fields of the view.
        /// </summary>
        public NotePrintAssignHis(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be assigned straight to this type. Each conversion builds a new
        /// view, so the cached approval-task wrapper is not shared between conversions.
        /// </summary>
        public static implicit operator NotePrintAssignHis(DynamicObject obj)
        {
            return new NotePrintAssignHis(obj);
        }

        /// <summary>
        /// 任务内码
        /// </summary>
        public string AssignId
        {
            get
            {
                // A direct cast, so a stored value that is not a string throws
                // InvalidCastException, while a missing value comes back as null.
                return (string) AssignIdProperty.GetValue(DataEntity);
            }
            set
            {
                AssignIdProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// 流程实例
        /// </summary>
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
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                // This unboxes to DateTime, so a null stored value throws NullReferenceException
                // instead of giving a default date. The same holds for CompletedTime below.
                return (DateTime) CreateTimeProperty.GetValue(DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime CompletedTime
        {
            get
            {
                return (DateTime) CompletedTimeProperty.GetValue(DataEntity);
            }
            set
            {
                CompletedTimeProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// 任务状态
        /// </summary>
        public AssignStatus Status
        {
            get
            {
                // Status is stored as the numeric text of the enum. For example, a stored "3" is
                // parsed to 3 and cast to (AssignStatus)3. Non-numeric text throws
                // FormatException, and a null value throws when ToString is called on it.
                return (AssignStatus) int.Parse(StatusProperty.GetValue(DataEntity).ToString());
            }
            set
            {
                // Writes the enum's integer as a string, which is the form the getter parses back.
                StatusProperty.SetValue(DataEntity, ((int) value).ToString());
            }
        }


        /// <summary>
        /// 流程节点实例
        /// </summary>
        public NotePrintActivityInstanceHis ActivityInstance
        {
            get
            {
                // Builds a fresh view over the complex property on every access, so there is no
                // caching here, unlike ApprovalAssigns.
                return
                    new NotePrintActivityInstanceHis(ActivityInstanceProperty.GetValue(DataEntity) as DynamicObject);
            }
        }

        /// <summary>
        /// Lazily built wrapper over the ApprovalAssign collection. It is created on first access
        /// and returned unchanged afterwards.
        /// </summary>
        private DynamicObjectViewCollection<NotePrintApprovalAssignHis> _approvalAssigns;

        /// <summary>
        /// 审批任务
        /// </summary>
        public DynamicObjectViewCollection<NotePrintApprovalAssignHis> ApprovalAssigns
        {
            get
            {
                if (_approvalAssigns == null)
                {
                    _approvalAssigns =
                        new DynamicObjectViewCollection<NotePrintApprovalAssignHis>(
                            (DynamicObjectCollection) ApprovalAssignProperty.GetValue(DataEntity));
                }
                return _approvalAssigns;
            }
        }

        /// <summary>
        /// 节点实例ID
        /// </summary>
        public int ActivityId
        {
            get
            {
                // Takes the node id from the related historical node, or returns 0 when there is
                // no node view.
                return ActivityInstance != null ? ActivityInstance.ActivityId : 0;
            }
        }

        /// <summary>
        /// Only the first approval task is used. Any further ones are ignored by ReceiverNames,
        /// ResultCode, Result and Disposition.
        /// </summary>
        private NotePrintApprovalAssignHis ApprovalAssign
        {
            get
            {
                if (ApprovalAssigns != null && ApprovalAssigns.Count > 0)
                {
                    return ApprovalAssigns[0];
                }
                return null;
            }
        }

        /// <summary>
        /// 处理人姓名列表，逗号分割
        /// <remarks>只有在已完成状态下有效</remarks>
        /// </summary>
        public string ReceiverNames
        {
            get
            {
                // Handler names are reported only for completed tasks. Any other status gives an
                // empty string, even when approval items exist.
                if (Status != AssignStatus.Completed)
                {
                    return string.Empty;
                }
                if (ApprovalAssign == null)
                {
                    return string.Empty;
                }
                // Only completed approval items count. For example, items for X (completed), Y
                // (pending) and Z (completed) give "X,Z", and if no item is completed the result
                // is an empty string.
                var result = ApprovalAssign.ApprovalItems.
                    Where(t => t.Status == ApprovalItemStatus.Completed).
                    Select(t => t.ReceiverName);
                return string.Join(",", result);
            }
        }

        /// <summary>
        /// 节点操作结果编码
        /// </summary>
        public string ResultCode
        {
            get
            {
                // Returns an empty string when there is no approval task, so callers never get
                // null from this property.
                return ApprovalAssign != null ? ApprovalAssign.Result : string.Empty;
            }
        }

        /// <summary>
        /// 节点操作结果名称
        /// </summary>
        public LocaleValue Result
        {
            get
            {
                // Returns an empty LocaleValue rather than null when there is no approval task.
                return ApprovalAssign != null ? ApprovalAssign.ResultName : new LocaleValue();
            }
        }

        /// <summary>
        /// 处理意见
        /// </summary>
        public string Disposition
        {
            get
            {
                if (ApprovalAssign == null)
                {
                    return string.Empty;
                }
                // When items exist, the completed items' dispositions are joined with commas. For
                // example, "ok" and "agree" give "ok,agree". If no item is completed the result is
                // an empty string, not the task-level Disposition.
                if (ApprovalAssign.ApprovalItems != null && ApprovalAssign.ApprovalItems.Count > 0)
                {
                    var result =
                        ApprovalAssign.ApprovalItems.Where(t => t.Status == ApprovalItemStatus.Completed).
                            Select(t => t.Disposition);
                    return result != null ? string.Join(",", result) : ApprovalAssign.Disposition;
                }
                // Only reached when the approval task has no items at all.
                return ApprovalAssign.Disposition;
            }
        }
    }
}
