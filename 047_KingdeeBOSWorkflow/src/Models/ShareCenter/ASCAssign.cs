/*
 * Exposes one assignment record of a shared task pool as a typed view over a dynamic data entity
 * mapped to table T_ASC_Assign. The static constructor builds the entity type once. It registers
 * each simple property with its column alias, plus two child collections whose item types come
 * from ASCReceiver and ASCAssignFreeze. A new instance either creates a fresh DynamicObject of
 * that type or wraps an existing one. Every typed property reads and writes through the matching
 * static DynamicProperty on DataEntity, so the view itself keeps only two cached collection
 * wrappers. Status and Priority are held as numbers but exposed as enums.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Data;

namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    /// <summary>
    /// 共享任务池的分配对象
    /// </summary>
    [Serializable]
    public class ASCAssign : DynamicObjectView
    {
        /// <summary>表名</summary>
        public const string KEY_TableName = "T_ASC_Assign";

        /// <summary>分配对象实体类型，用于规定类型的属性</summary>
        static readonly public DynamicObjectType ASCAssignType;

        /// <summary>分配ID</summary>
        public static readonly DynamicProperty ASCAssignIdProperty;

        /// <summary>流程实例ID</summary>
        public static readonly DynamicProperty ProcInstIdProperty;

        /// <summary>审批ID</summary>
        public static readonly DynamicProperty AssignIdProperty;

        /// <summary>任务池ID</summary>
        public static readonly DynamicProperty ShareCenterIdProperty;

        /// <summary>任务池名称</summary>
        public static readonly DynamicProperty ShareCenterWorkProperty;

        /// <summary>分配状态</summary>
        public static readonly DynamicProperty StatusProperty;

        /// <summary>分配策略ID</summary>
        public static readonly DynamicProperty DistPolicyIdProperty;

        /// <summary>分配规则ID</summary>
        public static readonly DynamicProperty DistRuleIdProperty;

        /// <summary>分配优先级别</summary>
        public static readonly DynamicProperty PriorityProperty;

        /// <summary>创建时间</summary>
        public static readonly DynamicProperty CreateTimeProperty;

        /// <summary>完成时间</summary>
        public static readonly DynamicProperty CompletedTimeProperty;

        /// <summary>首次分配时间</summary>
        public static readonly DynamicProperty FirstDistTimeProperty;

        /// <summary>首次分配剩余时间（小时）</summary>
        public static readonly DynamicProperty FirstDistRemainHoursProperty;

        /// <summary>最后的冻结时间</summary>
        public static readonly DynamicProperty LastFreezeTimeProperty;

        /// <summary>时效性（小时）</summary>
        public static readonly DynamicProperty TimeLimitProperty;

        /// <summary>已冻结累计时长（小时）</summary>
        public static readonly DynamicProperty FreezeDurationProperty;

        /// <summary>剩余可用时效（小时）</summary>
        public static readonly DynamicProperty RemainDurationProperty;

        /// <summary>任务是否已超时</summary>
        public static readonly DynamicProperty IsOvertimeProperty;

        /// <summary>单据标题</summary>
        public static readonly DynamicProperty TitleProperty;

        /// <summary>单据内容</summary>
        public static readonly DynamicProperty ContentProperty;

        /// <summary>会签信息</summary>
        public static readonly DynamicProperty ReceiversProperty;

        /// <summary>冻结信息（冻结恢复历史信息）</summary>
        public static readonly DynamicProperty AssignFreezesProperty;

        /// <summary>
        /// Runs once, before the first use of ASCAssign, so ASCAssignType and every property
        /// descriptor exist before any constructor or accessor touches them. The readonly static
        /// fields can only be assigned here. The last two registrations read the entity types of
        /// ASCReceiver and ASCAssignFreeze, which makes those classes initialise first.
        /// </summary>
        static ASCAssign()
        {
            // The Alias carries KEY_TableName, linking this entity type to that table; changing
            // the constant changes the table the type is tied to.
            ASCAssignType = new DynamicObjectType("ASCAssign",
                null,
                null,
                DataEntityTypeFlag.None,
                new DataEntityTypeAttribute()
                {
                    Alias = ASCAssign.KEY_TableName
                });

            // Only this property is flagged PrimaryKey, so FASCAssignId identifies the row. Every
            // simple property in this constructor uses as its alias the property name prefixed
            // with F, e.g. ProcInstId maps to FProcInstId.
            ASCAssignIdProperty = ASCAssignType.RegisterSimpleProperty("ASCAssignId",
                typeof(long),
                null,
                false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "FASCAssignId",
                    PrimaryKey = true
                });

            // ProcInstId and AssignId are registered as string, unlike the long ids, so their
            // getters cast to string and a null value comes back as null instead of throwing.
            ProcInstIdProperty = ASCAssignType.RegisterSimpleProperty("ProcInstId",
                typeof(string),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FProcInstId"
                });

            AssignIdProperty = ASCAssignType.RegisterSimpleProperty("AssignId",
                typeof(string),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FAssignId"
                });

            // ShareCenterId, DistPolicyId and DistRuleId are registered as long; their getters
            // unbox straight to long, so the stored value must be a boxed long.
            ShareCenterIdProperty = ASCAssignType.RegisterSimpleProperty("ShareCenterId",
                typeof(long),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FShareCenterId"
                });

            ShareCenterWorkProperty = ASCAssignType.RegisterSimpleProperty("ShareCenterWork",
                typeof(string),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FShareCenterWork"
                });

            // Registered as int, while the Status property below exposes it as ASCAssignStatus and
            // converts in both directions.
            StatusProperty = ASCAssignType.RegisterSimpleProperty("Status",
                typeof(int),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FStatus"
                });

            DistPolicyIdProperty = ASCAssignType.RegisterSimpleProperty("DistPolicyId",
                typeof(long),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FDistPolicyId"
                });

            DistRuleIdProperty = ASCAssignType.RegisterSimpleProperty("DistRuleId",
                typeof(long),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FDistRuleId"
                });

            // Registered as int like Status; the Priority property converts it to and from
            // ASCAssignPriority.
            PriorityProperty = ASCAssignType.RegisterSimpleProperty("Priority",
                typeof(int),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FPriority"
                });

            // CreateTime, CompletedTime, FirstDistTime and LastFreezeTime are DateTime; their
            // getters unbox directly, so reading one that holds null throws NullReferenceException
            // instead of returning a default date.
            CreateTimeProperty = ASCAssignType.RegisterSimpleProperty("CreateTime",
                typeof(DateTime),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FCreateTime"
                });

            CompletedTimeProperty = ASCAssignType.RegisterSimpleProperty("CompletedTime",
                typeof(DateTime),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FCompletedTime"
                });

            FirstDistTimeProperty = ASCAssignType.RegisterSimpleProperty("FirstDistTime",
                typeof(DateTime),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FFirstDistTime"
                });

            // FirstDistRemainHours, TimeLimit, FreezeDuration and RemainDuration all hold hours as
            // decimal. Nothing in this class derives one from another; each is read and written
            // exactly as stored.
            FirstDistRemainHoursProperty = ASCAssignType.RegisterSimpleProperty("FirstDistRemainHours",
                typeof(decimal),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FFirstDistRemainHours"
                });

            LastFreezeTimeProperty = ASCAssignType.RegisterSimpleProperty("LastFreezeTime",
                typeof(DateTime),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FLastFreezeTime"
                });

            TimeLimitProperty = ASCAssignType.RegisterSimpleProperty("TimeLimit",
                typeof(decimal),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FTimeLimit"
                });

            FreezeDurationProperty= ASCAssignType.RegisterSimpleProperty("FreezeDuration",
                typeof(decimal),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FFreezeDuration"
                });

            RemainDurationProperty = ASCAssignType.RegisterSimpleProperty("RemainDuration",
                typeof(decimal),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FRemainDuration"
                });

            // DbType StringFixedLength with Size 1 places this value in a one-character text
            // column, while the property itself stays typed as bool for callers.
            IsOvertimeProperty = ASCAssignType.RegisterSimpleProperty("IsOvertime",
                typeof(bool),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FIsOvertime",
                    DbType = DbType.StringFixedLength,
                    Size = 1
                });

            TitleProperty = ASCAssignType.RegisterSimpleProperty("Title",
                typeof(string),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FTitle"
                });

            ContentProperty = ASCAssignType.RegisterSimpleProperty("Content",
                typeof(string),
                null,
                false,
                new SimplePropertyAttribute()
                {
                    Alias = "FContent"
                });

            // nameof(Receivers) keeps the registered collection name equal to the property that
            // exposes it below; items use ASCReceiver's entity type.
            ReceiversProperty = ASCAssignType.RegisterCollectionProperty(nameof(Receivers),
                ASCReceiver.ASCReceiverType);

            // Same pattern for the freeze history: the name matches the AssignFreezes property and
            // items use ASCAssignFreeze's entity type.
            AssignFreezesProperty = ASCAssignType.RegisterCollectionProperty(nameof(AssignFreezes),
                ASCAssignFreeze.ASCAssignFreezeType);
        }

        /// <summary>无参构造函数</summary>
        public ASCAssign()
            : this(new DynamicObject(ASCAssignType))
        {

        }

        /// <summary>有参构造函数</summary>
        /// <param name="obj">动态对象</param>
        public ASCAssign(DynamicObject obj)
            : base(obj)
        {

        }

        /// <summary>重载强制转换操作符，指定隐式转换</summary>
        public static implicit operator ASCAssign(DynamicObject obj)
        {
            // Each conversion builds a new view over the given object. Two views of the same
            // DynamicObject therefore each keep their own cached Receivers and AssignFreezes
            // wrappers.
            return new ASCAssign(obj);
        }

        /// <summary>分配ID（主键）</summary>
        public long ASCAssignId
        {
            get
            {
                // An unboxing cast: a null stored value throws NullReferenceException, and a value
                // boxed as another numeric type, such as int, throws InvalidCastException. The
                // same holds for every direct value-type cast in the getters below.
                return (long)ASCAssignIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Writes the value straight into DataEntity with no range or consistency check;
                // the boxed long is what the getter's cast expects.
                ASCAssignIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>流程实例ID</summary>
        public string ProcInstId
        {
            get
            {
                return (string)ProcInstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcInstIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>审批ID</summary>
        public string AssignId
        {
            get
            {
                return (string)AssignIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                AssignIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>任务池ID</summary>
        public long ShareCenterId
        {
            get
            {
                return (long)ShareCenterIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ShareCenterIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>任务池名称</summary>
        public string ShareCenterWork
        {
            get
            {
                return (string)ShareCenterWorkProperty.GetValue(this.DataEntity);
            }
            set
            {
                ShareCenterWorkProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>分配状态</summary>
        public ASCAssignStatus Status
        {
            get
            {
                // Going through ToString and int.Parse accepts the stored value whether it is a
                // boxed int or its decimal text, e.g. 3 or "3" both give (ASCAssignStatus)3. A
                // null value throws NullReferenceException. A number with no named enum member
                // still casts without error.
                return (ASCAssignStatus)int.Parse(StatusProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Stores the enum's number as text, e.g. a member with value 2 is written as "2";
                // the getter above reads it back through int.Parse, so both forms round-trip.
                StatusProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }

        /// <summary>分配策略ID</summary>
        public long DistPolicyId
        {
            get
            {
                return (long)DistPolicyIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                DistPolicyIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>分配规则ID</summary>
        public long DistRuleId
        {
            get
            {
                return (long)DistRuleIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                DistRuleIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>分配优先级</summary>
        public ASCAssignPriority Priority
        {
            get
            {
                // Same parse path as Status: the stored int or its text becomes ASCAssignPriority,
                // and null throws.
                return (ASCAssignPriority)int.Parse(PriorityProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Like the Status setter, writes the enum's number as its decimal text for the
                // getter to parse back.
                PriorityProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }

        /// <summary>创建时间</summary>
        public DateTime CreateTime
        {
            get
            {
                return (DateTime)CreateTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>完成时间</summary>
        public DateTime CompletedTime
        {
            get
            {
                return (DateTime)CompletedTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                CompletedTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>首次分配时间</summary>
        public DateTime FirstDistTime
        {
            get
            {
                return (DateTime)FirstDistTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                FirstDistTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>首次分配剩余时间（小时）</summary>
        public decimal FirstDistRemainHours
        {
            get
            {
                return (decimal)FirstDistRemainHoursProperty.GetValue(this.DataEntity);
            }
            set
            {
                FirstDistRemainHoursProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>最后的冻结时间</summary>
        public DateTime LastFreezeTime
        {
            get
            {
                return (DateTime)LastFreezeTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                LastFreezeTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>时效性（小时）</summary>
        public decimal TimeLimit
        {
            get
            {
                return (decimal)TimeLimitProperty.GetValue(this.DataEntity);
            }
            set
            {
                TimeLimitProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>已冻结累计（小时）</summary>
        public decimal FreezeDuration
        {
            get
            {
                return (decimal)FreezeDurationProperty.GetValue(this.DataEntity);
            }
            set
            {
                FreezeDurationProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>剩余可用时效（小时）</summary>
        public decimal RemainDuration
        {
            get
            {
                return (decimal)RemainDurationProperty.GetValue(this.DataEntity);
            }
            set
            {
                RemainDurationProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>任务是否已超时</summary>
        public bool IsOvertime
        {
            get
            {
                // Uses GetValueFast instead of GetValue as in the other getters. The unboxing cast
                // to bool still throws if the stored value is null.
                return (bool)IsOvertimeProperty.GetValueFast(this.DataEntity);
            }
            set
            {
                // Paired with the getter, this writes through SetValueFast; other setters in this
                // class use SetValue.
                IsOvertimeProperty.SetValueFast(this.DataEntity, value);
            }
        }

        /// <summary>审批标题</summary>
        public string Title
        {
            get
            {
                return (string)TitleProperty.GetValue(this.DataEntity);
            }
            set
            {
                TitleProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>审批内容</summary>
        public string Content
        {
            get
            {
                return (string)ContentProperty.GetValue(this.DataEntity);
            }
            set
            {
                ContentProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>接收人/部门列表</summary>
        private DynamicObjectViewCollection<ASCReceiver> _receiver;

        /// <summary>接收人/部门</summary>
        public DynamicObjectViewCollection<ASCReceiver> Receivers
        {
            get
            {
                // The wrapper is built on first read and cached in _receiver, so every later read
                // on this view returns the same instance.
                if (this._receiver == null)
                {
                    // The cast requires the registered collection property to yield a
                    // DynamicObjectCollection; the wrapper then presents its items as typed
                    // ASCReceiver views.
                    this._receiver = new DynamicObjectViewCollection<ASCReceiver>(
                        (DynamicObjectCollection)ReceiversProperty.GetValue(this.DataEntity));
                }

                // Returns the cached wrapper even if DataEntity's collection is later reached by
                // another path, since the cache is never reset on this view.
                return this._receiver;
            }
        }

        /// <summary>冻结信息（冻结恢复信息）</summary>
        private DynamicObjectViewCollection<ASCAssignFreeze> _assignFreezes;

        /// <summary>冻结信息（冻结恢复信息）</summary>
        public DynamicObjectViewCollection<ASCAssignFreeze> AssignFreezes
        {
            get
            {
                // Same lazy pattern as Receivers: created once per view on first read and cached
                // in _assignFreezes.
                if (this._assignFreezes == null)
                {
                    // Wraps the freeze history collection so its items read as typed
                    // ASCAssignFreeze views; the cast requires a DynamicObjectCollection.
                    this._assignFreezes = new DynamicObjectViewCollection<ASCAssignFreeze>(
                        (DynamicObjectCollection)AssignFreezesProperty.GetValue(this.DataEntity));
                }

                // Every read after the first returns this same cached instance.
                return this._assignFreezes;
            }
        }
    }
}
