/*
 * Wraps a workflow task record so it can be used when printing notes. The record is a
 * DynamicObject of the "Assign" entity type, mapped to t_wf_assign, which the static constructor
 * registers along with the property handles. The scalar properties read and write the wrapped
 * DataEntity through those handles. Handler names, opinions, results and e-signatures come only
 * from the first row of the ApprovalAssign collection and its approval items. Most of these
 * members keep only Completed items and read them in completed-time order through a sorted
 * collection that is built on first use and then cached. Both caches are filled once per wrapper
 * and are not rebuilt if the underlying data changes later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    /// <summary>
    /// 工作流任务类.
    /// </summary>
    [Serializable, DataEntityType]
    public class NotePrintAssign : DynamicObjectView
    {
        #region 工作流任务元数据定义

        /// <summary>
        /// 工作流任务
        /// </summary>
        public static readonly DynamicObjectType AssignItemType;

        /// <summary>
        /// 任务内码
        /// </summary>
        public static readonly DynamicProperty AssignIdProperty;

        /// <summary>
        /// 流程实例内码
        /// </summary>
        public static readonly DynamicProperty ProcInstIdProperty;

        /// <summary>
        /// 任务创建时间
        /// </summary>
        public static readonly DynamicProperty CreateTimeProperty;

        /// <summary>
        /// 任务完成时间
        /// </summary>
        public static readonly DynamicProperty CompletedTimeProperty;

        /// <summary>
        /// 任务状态
        /// </summary>
        public static readonly DynamicProperty StatusProperty;

        /// <summary>
        /// 任务处理人
        /// </summary>
        public static readonly DynamicProperty ReceiverNamesProperty;

        /// <summary>
        /// 节点实例内码
        /// </summary>
        public static readonly DynamicProperty ActivityInstanceIdProperty;

        /// <summary>
        /// 节点实例信息
        /// </summary>
        public static readonly DynamicProperty ActivityInstanceProperty;

        /// <summary>
        /// 审批策略
        /// </summary>
        public static readonly DynamicProperty ApprovalAssignProperty;
        #endregion

        #region 属性

        /// <summary>
        /// Cache behind ApprovalAssigns. It is built on the first read and then reused for the life
        /// of this wrapper, so a collection swapped into the DataEntity later is not seen.
        /// </summary>
        private DynamicObjectViewCollection<NotePrintApprovalAssign> _approvalAssigns = null;

        /// <summary>
        /// Cache behind ApprovalItemsOrderByCompletedTime. It holds a sorted view over the first
        /// approval assign's items and is built once.
        /// </summary>
        private DynamicObjectViewCollection<NotePrintApprovalItem> approvalItemsOrderByCompletedTime;

        #endregion

        #region 构造方法

        /// <summary>构造器
        /// 构造器
        /// </summary>
        /// <param name="obj"></param>
        public NotePrintAssign(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// 写一句强制类型转换的方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator NotePrintAssign(DynamicObject obj)
        {
            // Each conversion creates a new wrapper with its own empty caches, so a value cached
            // through one wrapper is not shared with another wrapper made from the same object.
            return new NotePrintAssign(obj);
        }

        #endregion

        #region 公共方法
        
        /// <summary>
        /// 任务内码
        /// </summary>
        [Description("任务内码")]
        public string AssignId
        {
            get { return (string)AssignIdProperty.GetValue(this.DataEntity); }
            set { AssignIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 流程实例内码
        /// </summary>
        [Description("流程实例内码")]
        public string ProcessInstanceId
        {
            get { return (string)ProcInstIdProperty.GetValue(this.DataEntity); }
            set { ProcInstIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 任务创建时间
        /// </summary>
        [Description("任务创建时间")]
        public DateTime CreateTime
        {
            get { return (DateTime)CreateTimeProperty.GetValue(this.DataEntity); }
            set { CreateTimeProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 任务完成时间
        /// </summary>
        [Description("任务完成时间")]
        public DateTime CompletedTime
        {
            get { return (DateTime)CompletedTimeProperty.GetValue(this.DataEntity); }
            set { CompletedTimeProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 任务状态
        /// </summary>
        [Description("任务状态")]
        public AssignStatus Status
        {
            // Status is registered as a string column, so the stored text is parsed to an int and
            // cast to the enum; for example "2" becomes (AssignStatus)2. A stored value that is
            // not numeric makes int.Parse throw, and a null stored value throws on ToString.
            get { return (AssignStatus)int.Parse(StatusProperty.GetValue(this.DataEntity).ToString()); }
            // The setter stores the enum's numeric value as text, matching what the getter parses
            // back.
            set { StatusProperty.SetValue(this.DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// 节点实例信息
        /// </summary>
        [Description("节点实例信息")]
        public NotePrintActivityInstance ActivityInstance
        {
            get
            {
                // ActivityInstance is a DbIgnore complex property that is filled through the
                // reference on ActInstId; when it has not been loaded, the getter returns null.
                // Each read creates a new wrapper.
                var obj = ActivityInstanceProperty.GetValue(this.DataEntity) as DynamicObject;
                if (obj == null)
                {
                    return null;
                }
                else
                {
                    return new NotePrintActivityInstance(obj);
                }
            }
        }

        /// <summary>
        /// 审批策略
        /// </summary>
        [Description("任务审批策略信息")]
        public DynamicObjectViewCollection<NotePrintApprovalAssign> ApprovalAssigns
        {
            get
            {
                if (_approvalAssigns == null)
                {
                    // Wraps the stored DynamicObjectCollection in a typed view collection; the
                    // cast requires the property value to be that collection type.
                    _approvalAssigns = new DynamicObjectViewCollection<NotePrintApprovalAssign>((DynamicObjectCollection)ApprovalAssignProperty.GetValue(this.DataEntity));
                }
                return _approvalAssigns;
            }
        }

        /// <summary>
        /// 节点Id
        /// </summary>
        [Description("节点内码")]
        public int ActivityId
        {
            get
            {
                // The ActivityInstance getter builds a new wrapper each time it runs, so this code
                // reads it twice. The value 0 stands for a task with no loaded activity instance.
                if (ActivityInstance != null)
                {
                    return ActivityInstance.ActivityId;
                }
                return 0;
            }
        }

        /// <summary>
        /// 审批策略
        /// </summary>
        private NotePrintApprovalAssign ApprovalAssign
        {
            get
            {
                // Only the first approval-assign row is used by every member of this class that
                // reads approval data. The property returns null when there are no rows, and the
                // callers treat that as "nothing to report".
                if (ApprovalAssigns != null && ApprovalAssigns.Count > 0)
                {
                    return ApprovalAssigns[0];
                }
                return null;
            }
        }

        /// <summary>
        /// 任务的处理人
        /// </summary>
        [Description("处理人")]
        public string ReceiverNames
        {
            get
            {
                // Returns an empty string when there is no approval row. Otherwise it joins the
                // names of Completed items in completion order; for example, items completed by A
                // and then B give "A,B". A null name joins as an empty slot, so the result could
                // be "A,,B".
                if (ApprovalAssign == null)
                {
                    return string.Empty;
                }
                var result = ApprovalItemsOrderByCompletedTime.Where(t => t.Status == ApprovalItemStatus.Completed)
                    .Select(t => t.ReceiverName);
                return string.Join(",", result);
            }
        }


        /// <summary>
        /// 任务的处理人；ignoreEmptyAssign 时不列出没有处理人名称的审批项
        /// </summary>
        public string GetReceiverNames(bool ignoreEmptyAssign)
        {
            // Without the filter flag, or when there is no approval row, this gives the same
            // result as ReceiverNames.
            if (!ignoreEmptyAssign || ApprovalAssign == null)
            {
                return ReceiverNames;
            }
            // This differs from ReceiverNames only in that it also drops blank or whitespace-only
            // names, so no empty slots appear between the commas.
            return string.Join(",", ApprovalItemsOrderByCompletedTime
                .Where(t => t.Status == ApprovalItemStatus.Completed && !string.IsNullOrWhiteSpace(t.ReceiverName))
                .Select(t => t.ReceiverName));
        }

        /// <summary>
        /// 任务的处理意见；ignoreEmptyAssign 时不列出没有处理意见的审批项
        /// </summary>
        public string GetDisposition(bool ignoreEmptyAssign)
        {
            if (!ignoreEmptyAssign || ApprovalAssign == null)
            {
                return Disposition;
            }
            var items = ApprovalItemsOrderByCompletedTime;
            // When there are no approval items, the approval row's own disposition is used instead
            // of an empty join.
            if (items == null || items.Count == 0)
            {
                return ApprovalAssign.Disposition;
            }
            // Keeps Completed items with a non-blank opinion in completion order; for example,
            // opinions "ok", "" and "agree" give "ok,agree".
            return string.Join(",", items
                .Where(t => t.Status == ApprovalItemStatus.Completed && !string.IsNullOrWhiteSpace(t.Disposition))
                .Select(t => t.Disposition));
        }

        /// <summary>
        /// 任务的处理人电子签章
        /// </summary>
        [Description("处理人电子签章")]
        public byte[] ReceiverEsignature
        {
            get
            {
                if (ApprovalAssign == null)
                {
                    return null;
                }

                if (ApprovalAssign.ApprovalItems != null)
                {
                    // This reads the items in stored order, not sorted order. It takes the mobile
                    // e-signature of the first Completed item only; if that item has none, the
                    // result is null and the lookup moves on to the fallback below rather than to
                    // later items.
                    var signEsignature = ApprovalAssign.ApprovalItems.Where(t => t.Status == ApprovalItemStatus.Completed).Select(t => t.MobileEsignature).FirstOrDefault();
                    if (signEsignature != null)
                    {
                        return signEsignature;
                    }
                }

                // The fallback is the stored e-signature of the receiver on the first Completed
                // item. It returns null when nothing is completed or when that first receiver is
                // missing.
                var receivers = ApprovalAssign.ApprovalItems.Where(t => t.Status == ApprovalItemStatus.Completed).Select(t => t.Receiver).ToList();
                if (receivers == null || receivers.Count == 0 || receivers[0] == null)
                {
                    return null;
                }
                return receivers[0].ReceiverESignature;
            }
        }

        /// <summary>
        /// 获取节点所有审批人电子签章
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetAllReceiverESignature()
        {
            // Returns null, not an empty list, when there is no approval row.
            if (ApprovalAssign == null)
            {
                return null;
            }
            List<byte[]> result = null;
            // The result stays null when no item is Completed, and it becomes a list only when at
            // least one is.
            var receivers = ApprovalItemsOrderByCompletedTime.Where(t => t.Status == ApprovalItemStatus.Completed).ToList();
            if (receivers != null && receivers.Count > 0)
            {
                result = new List<byte[]>();
                foreach (var r in receivers)
                {
                    // Items without a Receiver are skipped, even if they carry a mobile signature.
                    // For each remaining item, the mobile signature is preferred; otherwise the
                    // receiver's stored signature is added, and that value may itself be null.
                    if (r.Receiver != null)
                    {
                        if (r.MobileEsignature != null)
                        {
                            result.Add(r.MobileEsignature);
                        }
                        else
                        {
                            result.Add(r.Receiver.ReceiverESignature);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取节点加签人电子签章
        /// </summary>
        /// <param name="addSignedReceiverIds"></param>
        /// <returns></returns>
        public List<byte[]> GetAddSignAssignReceiverESignature(List<long> addSignedReceiverIds)
        {
            List<byte[]> result = null;
            if (ApprovalAssign == null)
            {
                return result;
            }
            // When no add-sign ids are given, nothing is excluded, so this defers to
            // GetAllReceiverESignature.
            if (ListUtils.IsEmpty(addSignedReceiverIds))
            {
                return GetAllReceiverESignature();
            }
            var receivers = ApprovalItemsOrderByCompletedTime.Where(t => t.Status == ApprovalItemStatus.Completed).ToList();
            if (ListUtils.IsEmpty(receivers))
            {
                return result;
            }
            result = new List<byte[]>();
            foreach (var r in receivers)
            {
                // Skips items whose receiver id is in the add-sign list. For example, with ids [5]
                // and completed items by receivers 3, 5 and 7, the result holds the signatures for
                // 3 and 7 in completion order. If every item is excluded, an empty list is
                // returned rather than null.
                if (r != null && r.Receiver != null && !addSignedReceiverIds.Contains(r.Receiver.ReceiverId))
                {
                    if (r.MobileEsignature != null)
                    {
                        result.Add(r.MobileEsignature);
                    }
                    else
                    {
                        result.Add(r.Receiver.ReceiverESignature);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 任务的完成时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetCompletedTime()
        {
            var result = CompletedTime;
            // DateTime.MinValue is treated as "completion time not stored", and in that case the
            // time is derived from the approval items.
            if (result == DateTime.MinValue)
            {
                if (ApprovalAssign == null || ApprovalAssign.ApprovalItems.Any() == false)
                {
                    return result;
                }
                var time = DateTime.MinValue;
                foreach (var t in ApprovalAssign.ApprovalItems)
                {
                    if (t == null)
                    {
                        continue;
                    }

                    // Keeps the latest completion time among Completed items; for example, 09:00
                    // and 10:30 give 10:30. If no item is Completed, the result stays MinValue.
                    if (t.Status == ApprovalItemStatus.Completed && t.CompletedTime > time)
                    {
                        time = t.CompletedTime;
                    }
                }
                return time;
            }

            return result;
        }

        /// <summary>
        /// 任务处理结果编码
        /// </summary>
        [Description("任务处理结果编码")]
        public string ResultCode
        {
            get
            {
                if (ApprovalAssign != null)
                {
                    // The result code comes from the first approval row only; when there is none,
                    // an empty string is returned.
                    return ApprovalAssign.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 处理结果
        /// </summary>
        [Description("任务处理结果")]
        public LocaleValue Result
        {
            get
            {
                if (ApprovalAssign != null)
                {
                    return ApprovalAssign.ResultName;
                }
                // When there is no approval row, a new empty LocaleValue is returned rather than
                // null, so callers can read it without a null check.
                return new LocaleValue();
            }
        }

        /// <summary>
        /// 任务的处理意见
        /// </summary>
        [Description("任务的处理意见")]
        public string Disposition
        {
            get
            {
                if (ApprovalAssign == null)
                {
                    return string.Empty;
                }
                var items = ApprovalItemsOrderByCompletedTime;
                if (items != null && items.Count > 0)
                {
                    // This joins the opinions of Completed items in completion order, including
                    // empty ones. For example, "ok", null and "agree" give "ok,,agree". Compare
                    // GetDisposition(true), which drops the blanks.
                    var result = items.Where(t => t.Status == ApprovalItemStatus.Completed)
                        .Select(t => t.Disposition);

                    if (result == null)
                    {
                        return ApprovalAssign.Disposition;
                    }
                    return string.Join(",", result);
                }
                // With no approval items, the approval row's own disposition is returned.
                return ApprovalAssign.Disposition;
            }
        }

        /// <summary>
        /// 按审批日期排序的审批项集合
        /// </summary>
        [Description("按审批日期排序的审批项集合")]
        public DynamicObjectViewCollection<NotePrintApprovalItem> ApprovalItemsOrderByCompletedTime
        {
            get
            {
                if (approvalItemsOrderByCompletedTime == null)
                {
                    // ApprovalAssign must be non-null here; every caller in this class checks that
                    // before reading this property. The view is built over the approval items'
                    // DataEntities.
                    approvalItemsOrderByCompletedTime = new DynamicObjectViewCollection<NotePrintApprovalItem>(ApprovalAssign.ApprovalItems.DataEntities);
                    // Sorts the cached view by CompletedTime once, so every later reader gets the
                    // same order without sorting again.
                    approvalItemsOrderByCompletedTime.Sort(x => x.CompletedTime, null);
                }
                return approvalItemsOrderByCompletedTime;
            }
        }
        #endregion

        #region 方法实现

        /// <summary>
        /// 初始化工作流任务元数据
        /// </summary>
        static NotePrintAssign()
        {
            #region 工作流任务单对象

            // Registers the "Assign" entity type with table alias t_wf_assign. Each property
            // handle below maps a property name to its column through Alias.
            AssignItemType = new DynamicObjectType("Assign", null, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute() { Alias = "t_wf_assign" });

            // AssignId is the primary key column FAssignId.
            AssignIdProperty = AssignItemType.RegisterSimpleProperty("AssignId", typeof(string), null, false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "FAssignId",
                    PrimaryKey = true
                });

            ProcInstIdProperty = AssignItemType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false,
                new SimplePropertyAttribute()
                {
                    Alias = "FProcInstId"
                });

            CreateTimeProperty =
                AssignItemType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false,
                    new SimplePropertyAttribute()
                    {
                        Alias = "FCreateTime",
                    });

            // The getter returns MinValue when no completion time is stored, and GetCompletedTime
            // relies on that.
            CompletedTimeProperty =
                AssignItemType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false,
                    new SimplePropertyAttribute()
                    {
                        Alias = "FCompletedTime",
                    });

            // Status is stored as a string, which is why the Status property parses the value to
            // an int and formats it back to text.
            StatusProperty =
                AssignItemType.RegisterSimpleProperty("Status", typeof(string), null, false,
                    new SimplePropertyAttribute()
                    {
                        Alias = "FStatus",
                    });

            // The ReceiverNames property in this class does not read this column; it builds the
            // names from the approval items instead.
            ReceiverNamesProperty =
                AssignItemType.RegisterSimpleProperty("ReceiverNames", typeof(string), null, false,
                    new SimplePropertyAttribute()
                    {
                        Alias = "FReceiverNames",
                    });

            // The ReferenceAttribute ties this id column to the ActivityInstance complex property
            // registered next, which shares the FActInstId alias.
            ActivityInstanceIdProperty =
                AssignItemType.RegisterSimpleProperty("ActInstId", typeof(string), null, false,
                    new SimplePropertyAttribute()
                    {
                        Alias = "FActInstId",
                    },
                    new ReferenceAttribute("ActivityInstance")
                    {
                        ReferenceObjectProperty = "ActivityInstance"
                    });

            // DbIgnore keeps this complex property from being treated as its own stored column.
            // The activity-instance object is reached through the ActInstId reference instead.
            ActivityInstanceProperty =
                AssignItemType.RegisterComplexProperty("ActivityInstance", NotePrintActivityInstance.ActivityInstanceType, false,
                        new DbIgnoreAttribute(),
                        new SimplePropertyAttribute()
                        {
                            Alias = "FActInstId",
                        });

            // This collection holds the approval-assign rows, typed by NotePrintApprovalAssign,
            // and it is the source that ApprovalAssigns wraps.
            ApprovalAssignProperty = AssignItemType.RegisterCollectionProperty("ApprovalAssign",
                NotePrintApprovalAssign.ApprovalAssignType, null);
            #endregion
        }
        #endregion
    }
}
