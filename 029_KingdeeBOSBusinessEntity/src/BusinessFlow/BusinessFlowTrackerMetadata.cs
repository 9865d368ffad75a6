/*
 * Defines ORM metadata for business-flow tracking records. BusinessFlowTrackerType describes route
 * rows that link a source and a target bill by table name and id, point at a flow instance row
 * described by BusinessFlowTrackerRefInstanceType, and own a collection of amount rows described
 * by BusinessFlowTrackerAmountType. Each type registers its properties in CreateProperties, caches
 * the returned DynamicProperty handles in fields and exposes them through read-only getters, while
 * table names reach the child types as the DataEntityTypeAttribute Alias passed to their
 * constructors. Every DynamicProperty handle field here is NonSerialized, so each
 * OnDeserialization override re-reads the handles from Properties by the registered names, and
 * those strings must match the ones used at registration. BusinessFlowTrackerAmountWithRouteIdType
 * adds a RouteId to the amount rows on a fixed table, and FilterDescData is a standalone holder
 * for filter descriptions.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 单据类型：FormTypeId="BF_FlowTracker" 表单编码：BF_FlowTracker
    /// </summary>
    [Serializable]
    public class BusinessFlowTrackerType : DynamicObjectType
    {
        /// <summary>
        /// Entity name for route rows; the child types below pass their own DEFAULTENTITYNAME
        /// constant to the DynamicObjectType base constructor in the same way.
        /// </summary>
        public const string DEFAULTENTITYNAME = "BFInstanceRoute";

        /// <summary>
        /// 单据实例表
        /// </summary>
        private string _instanceTable;

        /// <summary>
        /// 子单据体表
        /// </summary>
        private string _instanceEntityTable;

        /// <summary>
        /// 单据体表
        /// </summary>
        private string _instanceAmountTable;

        /// <summary>
        /// 路由ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _idProperty;

        /// <summary>
        /// 实例ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _instanceIdProperty;

        /// <summary>
        /// 实例
        /// </summary>
        [NonSerialized]
        private DynamicProperty _instanceProperty;

        /// <summary>
        /// 分录ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _lineIdProperty;

        /// <summary>
        /// 来源单据标识
        /// </summary>
        [NonSerialized]
        private DynamicProperty _sourceTableNameProperty;

        /// <summary>
        /// 来源单据ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _sourceIdProperty;

        /// <summary>
        /// 目标单据标识
        /// </summary>
        [NonSerialized]
        private DynamicProperty _targetTableNameProperty;

        /// <summary>
        /// 目标单据ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _targetIdProperty;

        /// <summary>
        /// 开始节点
        /// </summary>
        [NonSerialized]
        private DynamicProperty _firstNodeProperty;

        /// <summary>
        /// 创建时间
        /// </summary>
        [NonSerialized]
        private DynamicProperty _createTimeProperty;

        /// <summary>
        /// 单据体
        /// </summary>
        private BusinessFlowTrackerAmountType _amountEntityType;

        /// <summary>
        /// 单据体
        /// </summary>
        [NonSerialized]
        private DynamicProperty _amountEntityProperty;

        /// <summary>
        /// Registers every route property and caches its handle. _instanceTable and
        /// _instanceAmountTable must already hold their table names when this runs, because they
        /// become the Alias of the child types built here. Types differ by column: SourceId and
        /// TargetId are long, LineId is int, and FirstNode is a bool stored as a one-character
        /// fixed-length string.
        /// </summary>
        private void CreateProperties()
        {
            // Id is the only property in this type built with SimplePropertyAttribute(true); it
            // uses the column alias FRouteId, stored as AnsiString.
            _idProperty = base.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FRouteId",
                DbType = DbType.AnsiString
            });
            //实例ID
            var refProperties = new List<Attribute> {
                new SimplePropertyAttribute(){
                    // InstanceId carries two attributes: the FInstanceId column alias, and a
                    // ReferenceAttribute whose ReferenceObjectProperty names the Instance property
                    // registered next, so the scalar id and the complex object describe the same
                    // link.
                    Alias="FInstanceId",
                    DbType=DbType.AnsiString
                },
                new ReferenceAttribute("Instance") {
                    ReferenceObjectProperty = "Instance"
                }
            };
            // Instance, registered right after, is marked DbIgnore but aliased to the same
            // FInstanceId column. The object is therefore not written as its own column, and the
            // stored link is the InstanceId value.
            _instanceIdProperty = base.RegisterSimpleProperty("InstanceId", typeof(string), null, false, refProperties.ToArray());
            //实例对象
            _instanceProperty = base.RegisterComplexProperty("Instance", new BusinessFlowTrackerRefInstanceType(_instanceTable), false,
                new DbIgnoreAttribute(),
                new SimplePropertyAttribute()
                {
                    Alias = "FInstanceId"
                });
            //下游单ID，跟随单据的ID
            _lineIdProperty = base.RegisterSimpleProperty("LineId", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "FLineId"
            });
            //下游单据
            _sourceTableNameProperty = base.RegisterSimpleProperty("SourceTableName", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FSTableName",
                DbType = DbType.AnsiString
            });
            //下游单据ID
            _sourceIdProperty = base.RegisterSimpleProperty("SourceId", typeof(long), null, false, new SimplePropertyAttribute()
            {
                Alias = "FSId"
            });
            //上游单据
            _targetTableNameProperty = base.RegisterSimpleProperty("TargetTableName", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FTTableName",
                DbType = DbType.AnsiString
            });
            //上游单据ID
            _targetIdProperty = base.RegisterSimpleProperty("TargetId", typeof(long), null, false, new SimplePropertyAttribute()
            {
                Alias = "FTId"
            });
            //开始节点
            _firstNodeProperty = base.RegisterSimpleProperty("FirstNode", typeof(bool), null, false, new SimplePropertyAttribute()
            {
                Alias = "FFirstNode",
                DbType = DbType.StringFixedLength,
                Size = 1
            });
            //创建时间
            _createTimeProperty = base.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute()
            {
                Alias = "FCreateTime"
            });
            //基本信息分录（类型为BusinessFlowTrackerAmountType）
            _amountEntityType = new BusinessFlowTrackerAmountType(_instanceAmountTable);
            // Amount is a collection whose elements use _amountEntityType, built from
            // _instanceAmountTable. That element type field is not NonSerialized, so it is
            // serialized with this type, and OnDeserialization restores only the Amount property
            // handle.
            _amountEntityProperty = base.RegisterCollectionProperty("Amount", this._amountEntityType, null, Array.Empty<object>());
        }

        /// <summary>
        /// Rebuilds the NonSerialized handles after deserialization by looking them up by the names
        /// used in CreateProperties. A name changed in only one of the two places would leave a
        /// handle unresolved.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            // Runs the base first; the Properties lookups below rely on the base type having
            // finished restoring its state.
            base.OnDeserialization(sender);
            _idProperty = base.Properties["Id"];
            _instanceIdProperty = base.Properties["InstanceId"];
            _instanceProperty = base.Properties["Instance"];
            _lineIdProperty = base.Properties["LineId"];
            _sourceTableNameProperty = base.Properties["SourceTableName"];
            _sourceIdProperty = base.Properties["SourceId"];
            _targetTableNameProperty = base.Properties["TargetTableName"];
            _targetIdProperty = base.Properties["TargetId"];
            _firstNodeProperty = base.Properties["FirstNode"];
            _createTimeProperty = base.Properties["CreateTime"];
            // _amountEntityType is not looked up here, because it is not marked NonSerialized and
            // travels with the serialized type.
            _amountEntityProperty = base.Properties["Amount"];
        }

        /// <summary>
        /// 路由ID
        /// </summary>
        public DynamicProperty IdProperty
        {
            get
            {
                // Like every handle getter in this file, this returns whatever CreateProperties or
                // OnDeserialization cached, and null if neither has run.
                return this._idProperty;
            }

        }

        /// <summary>
        /// 实例ID
        /// </summary>
        public DynamicProperty InstanceIdProperty
        {
            get
            {
                return this._instanceIdProperty;
            }
        }

        /// <summary>
        /// 实例
        /// </summary>
        public DynamicProperty InstanceProperty
        {
            get
            {
                return this._instanceProperty;
            }
        }

        /// <summary>
        /// 分录ID
        /// </summary>
        public DynamicProperty LineIdProperty
        {
            get
            {
                return this._lineIdProperty;
            }

        }

        /// <summary>
        /// 来源单据标识
        /// </summary>
        public DynamicProperty SourceTableNameProperty
        {
            get
            {
                return this._sourceTableNameProperty;
            }

        }

        /// <summary>
        /// 来源单据ID
        /// </summary>
        public DynamicProperty SourceIdProperty
        {
            get
            {
                return this._sourceIdProperty;
            }

        }

        /// <summary>
        /// 目标单据标识
        /// </summary>
        public DynamicProperty TargetTableNameProperty
        {
            get
            {
                return this._targetTableNameProperty;
            }

        }

        /// <summary>
        /// 目标单据ID
        /// </summary>
        public DynamicProperty TargetIdProperty
        {
            get
            {
                return this._targetIdProperty;
            }

        }

        /// <summary>
        /// 开始节点
        /// </summary>
        public DynamicProperty FirstNodeProperty
        {
            get
            {
                return this._firstNodeProperty;
            }

        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DynamicProperty CreateTimeProperty
        {
            get
            {
                return this._createTimeProperty;
            }

        }

        /// <summary>
        /// 单据体对象类型
        /// </summary>
        public BusinessFlowTrackerAmountType AmountEntityType
        { get { return this._amountEntityType; } }

        /// <summary>
        /// 单据体属性
        /// </summary>
        public DynamicProperty AmountEntityProperty
        {
            // Handle for the Amount collection on a route row; its elements are described by
            // AmountEntityType.
            get { return this._amountEntityProperty; }
        }
    }

    [Serializable]
    public partial class BusinessFlowTrackerRefInstanceType : DynamicObjectType
    {
        /// <summary>
        /// Entity name handed to the base constructor below; the table alias comes from the caller
        /// instead.
        /// </summary>
        public const string DEFAULTENTITYNAME = "BFInstance";

        /// <summary>
        /// The table name argument becomes the type's DataEntityTypeAttribute Alias, and
        /// CreateProperties runs inside the constructor, so the handles are set as soon as the
        /// object exists.
        /// </summary>
        public BusinessFlowTrackerRefInstanceType(string instanceTable)
            : base(DEFAULTENTITYNAME, null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = instanceTable })
        {
            CreateProperties();
        }

        /// <summary>
        /// 实例ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _idProperty;

        /// <summary>
        /// 流ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _flowIdProperty;

        /// <summary>
        /// 来源ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _sourceIdProperty;

        /// <summary>
        /// 主ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _masterIdProperty;

        /// <summary>
        /// 状态
        /// </summary>
        [NonSerialized]
        private DynamicProperty _statusProperty;

        private void CreateProperties()
        {
            // Id is the one property here built with SimplePropertyAttribute(true), and it uses
            // FInstanceId, the same column alias that the route type uses for InstanceId and
            // Instance.
            _idProperty = base.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FInstanceId",
                DbType = DbType.AnsiString
            });

            // FlowId, SourceId, MasterId and Status are all plain strings stored as AnsiString.
            // SourceId here is a string, whereas the route type's SourceId is a long.
            _flowIdProperty = base.RegisterSimpleProperty("FlowId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FFlowId",
                DbType = DbType.AnsiString
            });

            _sourceIdProperty = base.RegisterSimpleProperty("SourceId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FSourceId",
                DbType = DbType.AnsiString
            });

            _masterIdProperty = base.RegisterSimpleProperty("MasterId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FMasterId",
                DbType = DbType.AnsiString
            });

            _statusProperty = base.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FStatus",
                DbType = DbType.AnsiString
            });
        }

        /// <summary>
        /// Restores the five NonSerialized handles by their registered names after deserialization.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            // Runs the base first, then the lookups below.
            base.OnDeserialization(sender);
            _idProperty = base.Properties["Id"];
            _flowIdProperty = base.Properties["FlowId"];
            _sourceIdProperty = base.Properties["SourceId"];
            _masterIdProperty = base.Properties["MasterId"];
            _statusProperty = base.Properties["Status"];
        }

        /// <summary>
        /// Returns the cached handle, which CreateProperties sets in the constructor.
        /// </summary>
        public DynamicProperty IdProperty
        {
            get
            {
                return this._idProperty;
            }

        }

        public DynamicProperty FlowIdProperty
        {
            get
            {
                return this._flowIdProperty;
            }
        }

        public DynamicProperty SourceIdProperty
        {
            get
            {
                return this._sourceIdProperty;
            }

        }

        public DynamicProperty MasterIdProperty
        {
            get
            {
                return this._masterIdProperty;
            }

        }

        public DynamicProperty StatusProperty
        {
            get
            {
                return this._statusProperty;
            }

        }

    }

    [Serializable]
    public partial class BusinessFlowTrackerAmountType : DynamicObjectType
    {
        /// <summary>
        /// Entity name for amount rows. The table alias is supplied either by the route type or by
        /// the fixed-table subclass.
        /// </summary>
        public const string DEFAULTENTITYNAME = "BFInstanceAmount";

        /// <summary>
        /// CreateProperties is virtual and runs from this constructor, so an override in a subclass
        /// runs before that subclass's own constructor body.
        /// </summary>
        public BusinessFlowTrackerAmountType(string instanceAmountTable)
            : base(DEFAULTENTITYNAME, null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = instanceAmountTable })
        {
            CreateProperties();
        }

        /// <summary>
        /// 明细ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _idProperty;

        /// <summary>
        /// 来源字段名
        /// </summary>
        [NonSerialized]
        private DynamicProperty _sourceFieldProperty;

        /// <summary>
        /// 目标字段名
        /// </summary>
        [NonSerialized]
        private DynamicProperty _targetFieldProperty;

        /// <summary>
        /// 金额
        /// </summary>
        [NonSerialized]
        private DynamicProperty _amountProperty;

        /// <summary>
        /// 创建时间
        /// </summary>
        [NonSerialized]
        private DynamicProperty _createTimeProperty;

        /// <summary>
        /// Registers the five amount columns. Because it is called from the base constructor, an
        /// override must not depend on state that a subclass constructor body would set.
        /// </summary>
        protected virtual void CreateProperties()
        {
            // Id uses SimplePropertyAttribute(true), like the key of each other type in this file,
            // with the column alias FDetailId.
            _idProperty = base.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FDetailId",
                DbType = DbType.AnsiString
            });

            _sourceFieldProperty = base.RegisterSimpleProperty("SourceField", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FSourceField",
                DbType = DbType.AnsiString
            });

            _targetFieldProperty = base.RegisterSimpleProperty("TargetField", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FTargetField",
                DbType = DbType.AnsiString
            });

            // Amount is a decimal with no DbType given, unlike the string columns, which all set
            // AnsiString.
            _amountProperty = base.RegisterSimpleProperty("Amount", typeof(decimal), null, false, new SimplePropertyAttribute()
            {
                Alias = "FAmount"
            });

            _createTimeProperty = base.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute()
            {
                Alias = "FCreateTime"
            });
        }

        /// <summary>
        /// Restores the amount handles by name. The subclass override calls this method first and
        /// then restores its own extra handle.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            _idProperty = base.Properties["Id"];
            _sourceFieldProperty = base.Properties["SourceField"];
            _targetFieldProperty = base.Properties["TargetField"];
            _amountProperty = base.Properties["Amount"];
            _createTimeProperty = base.Properties["CreateTime"];
        }

        public DynamicProperty IdProperty
        {
            get
            {
                return this._idProperty;
            }

        }

        public DynamicProperty SourceFieldProperty
        {
            get
            {
                return this._sourceFieldProperty;
            }

        }

        public DynamicProperty TargetFieldProperty
        {
            get
            {
                return this._targetFieldProperty;
            }

        }

        public DynamicProperty AmountProperty
        {
            get
            {
                return this._amountProperty;
            }

        }

        public DynamicProperty CreateTimeProperty
        {
            get
            {
                return this._createTimeProperty;
            }

        }
    }

    /// <summary>
    /// 单据体，在BusinessFlowTrackerAmountType的基础上，扩展了行ID
    /// </summary>
    [Serializable]
    public class BusinessFlowTrackerAmountWithRouteIdType : BusinessFlowTrackerAmountType
    {
        /// <summary>
        /// Handle for the extra RouteId column; it is set during the base constructor through the
        /// overridden CreateProperties.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _routeIdProperty;

        /// <summary>
        /// Binds the type to the table name "T_BF_InstanceAmount" instead of taking the name as an
        /// argument.
        /// </summary>
        public BusinessFlowTrackerAmountWithRouteIdType() : base("T_BF_InstanceAmount")
        {
        }

        public DynamicProperty RouteIdProperty
        {
            get
            {
                return _routeIdProperty;
            }
        }

        /// <summary>
        /// Calls the base registration first, so the five inherited properties are registered
        /// before RouteId.
        /// </summary>
        protected override void CreateProperties()
        {
            base.CreateProperties();
            // RouteId uses the FRouteId alias, the same alias that BusinessFlowTrackerType uses
            // for its Id.
            _routeIdProperty = base.RegisterSimpleProperty("RouteId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FRouteId",
                DbType = DbType.AnsiString
            });
        }

        /// <summary>
        /// Base first restores the inherited handles, then RouteId is looked up by the name it was
        /// registered with.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            _routeIdProperty = base.Properties["RouteId"];
        }
    }

    /// <summary>
    /// Plain data holder that groups a filter's source name, original filter text, description, row
    /// message and related entry row; it holds no logic.
    /// </summary>
    public class FilterDescData
    {
        /// <summary>
        /// 此过滤描述对应的Source名称
        /// </summary>
        public string FilterSource { get; set; }

        /// <summary>
        /// 原Filter,用于级联生成此过滤描述
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 此条件的描述
        /// </summary>
        public string FilterDesc { get; set; }

        /// <summary>
        /// 查询/检查行的描述
        /// </summary>
        public string RowsMsg { get; set; }

        /// <summary>
        /// 此条件关联的分录行
        /// </summary>
        public long Row { get; set; }
    }
}
