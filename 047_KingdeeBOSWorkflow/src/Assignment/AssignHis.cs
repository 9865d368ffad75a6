/*
 * Maps a completed-assignment history record onto a dynamic ORM type aliased to T_WF_ASSIGNHIS,
 * extending Assign with timestamps, sender, status, receivers and localized names. The static
 * constructor registers each column descriptor on that type. It also registers a Receiver child
 * collection and a DB-ignored complex property that exposes the linked ActivityInstHis through the
 * FActInstId column. Instances wrap a DynamicObject passed to the base constructor, and the typed
 * properties convert values stored in DataEntity. Only the Receivers view is cached per instance;
 * every other getter reads the object again.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Workflow.Assignment
{
    /// <summary>
    /// 已办任务
    /// </summary>
    public class AssignHis : Assign
    {
        #region 元数据定义

        /// <summary>
        ///     动态对象类型对象
        /// </summary>
        public static readonly DynamicObjectType AssignHisType =
            new DynamicObjectType("AssignHis", null, null, DataEntityTypeFlag.None,
                                 new DataEntityTypeAttribute() { Alias = "T_WF_ASSIGNHIS" });

        /// <summary>
        ///   <see cref="AssignId" />属性，指示指派标识，分配以下格式的标识，如下所示：{GUID}_{步骤标识}_{时间}_{计数器}。
        /// </summary>
        public static readonly DynamicProperty AssignIdProperty;

        /// <summary>
        ///   <see cref="ProcessInstanceId" />属性，指示流程实例标识。
        /// </summary>
        public static readonly DynamicProperty ProcInstIdProperty;

        /// <summary>
        /// <see cref="CreateTime" />属性，指示创建时间。
        /// </summary>
        public static readonly DynamicProperty CreateTimeProperty;

        /// <summary>
        ///   <see cref="CompletedTime" />属性，指示完成时间。
        /// </summary>
        public static readonly DynamicProperty CompletedTimeProperty;

        /// <summary>
        ///   <see cref="SenderId" />属性，指示发送人标识。
        /// </summary>
        public static readonly DynamicProperty SenderIdProperty;

        /// <summary>
        ///   <see cref="Status" />属性，指示指派状态。
        /// </summary>
        public static readonly DynamicProperty StatusProperty;

        /// <summary>
        ///   <see cref="ActivityInstanceId" />属性，指示活动实例标识。
        /// </summary>
        public static readonly DynamicProperty ActivityInstanceIdProperty;


        /// <summary>
        ///   <see cref="ActivityInst" />属性，指示活动实例。
        /// </summary>
        public static readonly DynamicProperty ActivityInstHisProperty;


        /// <summary>
        /// 执行事件Id属性
        /// </summary>
        public static readonly DynamicProperty ActionEventIdProperty;

        /// <summary>
        /// 审批前审批意见Id属性
        /// </summary>
        public static readonly DynamicProperty PreApprovalAssignIdProperty;

        /// <summary>
        ///   <see cref="ReceiverNames" />属性，指示接收人名称集合。
        /// </summary>
        public static readonly DynamicProperty ReceiverNamesProperty;

        /// <summary>
        /// 接收人属性
        /// </summary>
        public static readonly DynamicProperty ReceiversProperty;


        /// <summary>
        /// 活动环节名称属性
        /// </summary>
        public static readonly DynamicProperty ActivityNameProperty;

        /// <summary>
        /// 任务名称属性
        /// </summary>
        public static readonly DynamicProperty AssignNameProperty;


        /// <summary>
        /// Field initializers run first, so AssignHisType exists before registration. Registration
        /// order determines the order of properties on the type.
        /// </summary>
        static AssignHis()
        {
            // FAssignId is the primary key, so each history row is identified by its assignment
            // id.
            AssignIdProperty = AssignHisType.RegisterSimpleProperty("AssignId", typeof(String), null, false,
                new SimplePropertyAttribute(true) { Alias = "FAssignId", PrimaryKey = true });
            ProcInstIdProperty = AssignHisType.RegisterSimpleProperty("ProcInstId", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FProcInstId" });
            CreateTimeProperty = AssignHisType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false,
                new SimplePropertyAttribute() { Alias = "FCreateTime" });
            CompletedTimeProperty = AssignHisType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false,
                new SimplePropertyAttribute() { Alias = "FCompletedTime" });
            SenderIdProperty = AssignHisType.RegisterSimpleProperty("SenderId", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FSenderId" });
            StatusProperty = AssignHisType.RegisterSimpleProperty("Status", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FStatus" });
            // The id column carries a ReferenceAttribute naming the ActivityInst property. This
            // links the stored FActInstId value to the complex property registered next, which is
            // how the activity-instance history can be attached to this object.
            ActivityInstanceIdProperty = AssignHisType.RegisterSimpleProperty("ActivityInstanceId", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FActInstId" }, new ReferenceAttribute("ActivityInst") { ReferenceObjectProperty = "ActivityInst" });
            // DbIgnoreAttribute keeps this complex property out of direct persistence, while the
            // shared FActInstId alias ties it to the id above. Reading
            // ActivityInstHis.ActivityInstHisType first runs that class's static constructor, so
            // its properties are fully registered before the type is used here.
            ActivityInstHisProperty = AssignHisType.RegisterComplexProperty("ActivityInst",
                ActivityInstHis.ActivityInstHisType, false,
                new DbIgnoreAttribute(), new SimplePropertyAttribute() { Alias = "FActInstId" });


            ActionEventIdProperty = AssignHisType.RegisterSimpleProperty("ActionEventId", typeof(int), null, false,
                new SimplePropertyAttribute() { Alias = "FActionEventId" });

            PreApprovalAssignIdProperty = AssignHisType.RegisterSimpleProperty("PreApprovalAssignId", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FPreApprovalAssignId" });


            ReceiverNamesProperty = AssignHisType.RegisterSimpleProperty("ReceiverNames", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FReceiverNames" });
            // Receivers are a child collection of Receiver.ReceiverType rather than a column.
            // ReceiverNames holds the names as a single string alongside it.
            ReceiversProperty = AssignHisType.RegisterCollectionProperty("Receivers", Receiver.ReceiverType, null);

            // ActivityName and AssignName are localized properties, so their getters return
            // LocaleValue.
            ActivityNameProperty = LocaleHelper.RegisterLocaleProperty(AssignHisType, "ActivityName", typeof(String),
                new object[] { new SimplePropertyAttribute() { Alias = "FActivityName" } }, typeof(string));

            AssignNameProperty = LocaleHelper.RegisterLocaleProperty(AssignHisType, "AssignName", typeof(String),
                new object[] { new SimplePropertyAttribute() { Alias = "FAssignName" } }, typeof(string));
        }
        #endregion 元数据定义

        public AssignHis(DynamicObject obj)
            : base(obj)
        {

        }

        /// <summary>
        /// Allows implicit conversion from a DynamicObject; every conversion creates a new wrapper.
        /// </summary>
        public static implicit operator AssignHis(DynamicObject obj)
        {
            return new AssignHis(obj);
        }


        /// <summary>
        ///   指示指派标识，分配以下格式的标识，如下所示：{GUID}_{步骤标识}_{时间}_{计数器}。
        /// </summary>
        public String AssignId
        {
            get { return (string)AssignIdProperty.GetValue(this.DataEntity); }
            set { AssignIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        ///   指示流程实例标识.
        /// </summary>
        public String ProcessInstanceId
        {
            get { return (string)ProcInstIdProperty.GetValue(this.DataEntity); }
            set { ProcInstIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        ///   指示创建时间。
        /// </summary>
        public DateTime CreateTime
        {
            // Both DateTime getters unbox, so the stored value must be a boxed DateTime.
            get { return (DateTime)CreateTimeProperty.GetValue(this.DataEntity); }
            set { CreateTimeProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        ///   指示完成时间。
        /// </summary>
        public DateTime CompletedTime
        {
            get { return (DateTime)CompletedTimeProperty.GetValue(this.DataEntity); }
            set { CompletedTimeProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        ///   指示指派状态。
        /// </summary>
        public AssignStatus Status
        {
            // Status is kept as integer text: setting an AssignStatus whose value is 3 stores "3",
            // and reading "3" parses it to 3 and casts it back. A null stored value throws on
            // ToString, and non-numeric text throws FormatException.
            get { return (AssignStatus)Int32.Parse(StatusProperty.GetValue(this.DataEntity).ToString()); }
            set { StatusProperty.SetValue(this.DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// 指示发送人标识。
        /// </summary>
        public String SenderId
        {
            get { return (string)SenderIdProperty.GetValue(this.DataEntity); }
            set { SenderIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 指示活动实例标识。
        /// </summary>
        public string ActivityInstanceId
        {
            get { return (string)ActivityInstanceIdProperty.GetValue(this.DataEntity); }
            set { ActivityInstanceIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 指示执行事件Id。
        /// </summary>
        public int ActionEventId
        {
            // The unboxing cast requires a boxed Int32 in the data entity.
            get { return (int)ActionEventIdProperty.GetValue(this.DataEntity); }
            set { ActionEventIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 指示审批前审批意见Id。
        /// </summary>
        public string PreApprovalAssignId
        {
            get { return (string)PreApprovalAssignIdProperty.GetValue(this.DataEntity); }
            set { PreApprovalAssignIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 指示接收人名称集合。
        /// </summary>
        public String ReceiverNames
        {
            get { return (string)ReceiverNamesProperty.GetValue(this.DataEntity); }
            set { ReceiverNamesProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 接收人
        /// </summary>
        public DynamicObjectViewCollection<Receiver> Receivers
        {
            // The view is built on first read over the collection held by DataEntity and reused on
            // later reads. There is no setter, so callers change receivers through the returned
            // view.
            get
            {
                if (_receivers == null)
                {
                    _receivers = new DynamicObjectViewCollection<Receiver>(
                        (DynamicObjectCollection)ReceiversProperty.GetValue(this.DataEntity));
                }
                return _receivers;
            }
        }
        private DynamicObjectViewCollection<Receiver> _receivers;

        /// <summary>
        /// 活动环节名称
        /// </summary>
        public LocaleValue ActivityName
        {
            get { return (LocaleValue)ActivityNameProperty.GetValue(this.DataEntity); }
            set { ActivityNameProperty.SetValue(this.DataEntity, value); }
        }


        /// <summary>
        /// 任务名称
        /// </summary>
        public LocaleValue AssignName
        {
            get { return (LocaleValue)AssignNameProperty.GetValue(this.DataEntity); }
            set { AssignNameProperty.SetValue(this.DataEntity, value); }
        }




        /// <summary>
        /// 流程状态转换
        /// </summary>
        public ActivityInstHis ActivityInst
        {
            get
            {
                // A new wrapper is created on every read. If the complex property does not hold a
                // DynamicObject, `as` yields null and null is passed to the constructor.
                return new ActivityInstHis(ActivityInstHisProperty.GetValue(this.DataEntity) as DynamicObject);
            }
        }
    }
}
