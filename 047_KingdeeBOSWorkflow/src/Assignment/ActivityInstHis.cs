/*
 * Maps an activity-instance history record onto a dynamic ORM type aliased to table
 * T_WF_ACTINSTHIS, with one registered property per column. The static type and property
 * descriptors are built once per AppDomain and shared by every instance. Each instance wraps a
 * DynamicObject handed to the base constructor, and each typed property reads or writes that
 * object's DataEntity through its descriptor. No typed value is cached, so every get converts the
 * stored value again.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Assignment
{
    /// <summary>
    /// 表示一个流程状态转换。
    /// </summary>
    public class ActivityInstHis : ActivityInst
    {
        /// <summary>
        ///     动态对象类型对象
        /// </summary>
        public static readonly DynamicObjectType ActivityInstHisType =
            new DynamicObjectType("ActivityInstHis", null, null, DataEntityTypeFlag.None,
                                 new DataEntityTypeAttribute() { Alias = "T_WF_ACTINSTHIS" });

        /// <summary>
        /// These descriptors stay null until the static constructor below has run; it assigns each
        /// one exactly once.
        /// </summary>
        public static readonly DynamicProperty ActivityInstIdProperty;
        public static readonly DynamicProperty ProcInstIdProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty ActivityDefineIdProperty;
        public static readonly DynamicProperty ActivityNameProperty;
        public static readonly DynamicProperty BackActInstIdsProperty;
        public static readonly DynamicProperty PreLineIdsProperty;

        /// <summary>
        /// C# runs the ActivityInstHisType field initializer before this body, so the type exists
        /// before any property is registered on it.
        /// </summary>
        static ActivityInstHis()
        {
            // FACTINSTID is the primary key of the mapped record.
            ActivityInstIdProperty = ActivityInstHisType.RegisterSimpleProperty("ActivityInstId", typeof(String), null, false,
                new SimplePropertyAttribute(true) { Alias = "FACTINSTID", PrimaryKey = true });

            ProcInstIdProperty = ActivityInstHisType.RegisterSimpleProperty("ProcInstId", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FPROCINSTID" });

            StatusProperty = ActivityInstHisType.RegisterSimpleProperty("Status", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FSTATUS" });

            ActivityDefineIdProperty = ActivityInstHisType.RegisterSimpleProperty("ActivityDefineId", typeof(Int32), null, false,
                new SimplePropertyAttribute() { Alias = "FACTIVITYID" });

            // Registered through LocaleHelper rather than RegisterSimpleProperty, so reads return
            // a LocaleValue instead of a plain string.
            ActivityNameProperty = LocaleHelper.RegisterLocaleProperty(ActivityInstHisType, "ActivityName", typeof(String),
                new object[] { new SimplePropertyAttribute() { Alias = "FACTNAME" } }, typeof(string));

            BackActInstIdsProperty = ActivityInstHisType.RegisterSimpleProperty("BackActInstIds", typeof(String), null, false,
                new SimplePropertyAttribute() { Alias = "FBACKACTINSTIDS" });
            PreLineIdsProperty = ActivityInstHisType.RegisterSimpleProperty("PreLineIds", typeof(String), null, false
                  , new SimplePropertyAttribute() { Alias = "FPreLineIds" });
        }

        public ActivityInstHis(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Lets a raw DynamicObject be assigned straight to an ActivityInstHis variable; each
        /// conversion creates a new wrapper.
        /// </summary>
        public static implicit operator ActivityInstHis(DynamicObject obj)
        {
            return new ActivityInstHis(obj);
        }


        /// <summary>
        ///   指示活动实例标识。
        /// </summary>
        public String ActivityInstId
        {
            get { return (string)ActivityInstIdProperty.GetValue(DataEntity); }
            set { ActivityInstIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        ///   指示流程实例标识。
        /// </summary>
        public String ProcInstId
        {
            get { return (string)ProcInstIdProperty.GetValue(DataEntity); }
            set { ProcInstIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        ///  状态。
        /// </summary>
        public MapStateResult Status
        {
            // The column is a string, so the enum round-trips through its integer text: a
            // MapStateResult whose value is 2 is stored as "2" and parsed back to 2. A null stored
            // value throws on ToString, and non-numeric text throws FormatException.
            get { return (MapStateResult)Int32.Parse(StatusProperty.GetValue(DataEntity).ToString()); }
            set { StatusProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        ///  指示活动定义标识。
        /// </summary>
        public int ActivityDefineId
        {
            // The unboxing cast requires the stored value to be a boxed Int32.
            get { return (int)ActivityDefineIdProperty.GetValue(DataEntity); }
            set { ActivityDefineIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 活动名称
        /// </summary>
        public LocaleValue ActivityName
        {
            get { return (LocaleValue)ActivityNameProperty.GetValue(this.DataEntity); }
            set { ActivityNameProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        ///   指示流程返回的活动实例标识。
        /// </summary>
        public String BackActInstIds
        {
            get { return (string)BackActInstIdsProperty.GetValue(DataEntity); }
            set { BackActInstIdsProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        ///   指示上一步流程标识。
        /// </summary>
        public String PreLineIds
        {
            get { return (string)PreLineIdsProperty.GetValue(DataEntity); }
            set { PreLineIdsProperty.SetValue(DataEntity, value); }
        }
    }
}
