/*
 * Defines the dynamic metadata for a flow instance: header columns mapped to database aliases,
 * plus a nested collection typed by BusinessFlowInstanceEntityType for the detail rows. The
 * constructor stores the table names, derives the entry table name and then calls
 * CreateProperties, which registers each property and keeps its DynamicProperty handle in a field.
 * BusinessFlowInstance uses these handles for its reads and writes. They are excluded from
 * serialization and looked up again by name in OnDeserialization.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// Serializable, but the handle fields are marked NonSerialized, which is why OnDeserialization
    /// has to restore them.
    /// </summary>
    [Serializable]
    public class BusinessFlowInstanceType : DynamicObjectType
    {
        /// <summary>
        /// Fixed entity name passed to the base type; the instance table name only goes into the
        /// alias.
        /// </summary>
        public const string DEFAULTENTITYNAME = "BFInstance";
        private string _instanceTable;
        private string _instanceAmountTable;

        /// <summary>
        /// The header itself does not use instanceAmountTable; it is only forwarded to the detail
        /// type in CreateProperties.
        /// </summary>
        public BusinessFlowInstanceType(string instanceTable, string instanceAmountTable)
            : base(DEFAULTENTITYNAME, null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = instanceTable })
        {
            this._instanceTable = instanceTable;
            this._instanceAmountTable = instanceAmountTable;
            // The entry table is named after the instance table, as T_BF_INSTANCEENTRY is after T_BF_INSTANCE.
            this._instanceEntityTable = instanceTable + "ENTRY";
            // Must run after _instanceEntityTable is assigned, because CreateProperties passes
            // that name to the detail type.
            this.CreateProperties();
        }

        /// <summary>
        /// Detail table name, set once in the constructor and passed on to
        /// BusinessFlowInstanceEntityType.
        /// </summary>
        string _instanceEntityTable;

        /// <summary>
        /// Registers the nine simple header properties first and the detail collection last,
        /// storing each returned handle so that callers avoid name lookups.
        /// </summary>
        private void CreateProperties()
        {
            // Only Id passes true to SimplePropertyAttribute. The string columns map to
            // AnsiString, except FirstBillNo, which sets no DbType.
            this._idProperty = base.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FInstanceId",
                DbType = System.Data.DbType.AnsiString,
            });

            this._flowIdProperty = base.RegisterSimpleProperty("FlowId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FFlowId",
                DbType = System.Data.DbType.AnsiString,
            });
            this._sourceIdProperty = base.RegisterSimpleProperty("SourceId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FSourceId",
                DbType = System.Data.DbType.AnsiString,
            });
            this._masterIdProperty = base.RegisterSimpleProperty("MasterId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FMasterId",
                DbType = System.Data.DbType.AnsiString,
            });

            this._statusProperty = base.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FStatus",
                DbType = System.Data.DbType.AnsiString,
            });
            this._firstFormIdProperty = base.RegisterSimpleProperty("FirstFormId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FFirstFormId",
                DbType = System.Data.DbType.AnsiString,
            });
            // Registered as long, matching the Convert.ToInt64 read in
            // BusinessFlowInstance.FirstBillId.
            this._firstBillIdProperty = base.RegisterSimpleProperty("FirstBillId", typeof(long), null, false, new SimplePropertyAttribute()
            {
                Alias = "FFirstBillId",
            });
            this._firstBillNoProperty = base.RegisterSimpleProperty("FirstBillNo", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FFirstBillNo",
            });

            // Registered as DateTime; BusinessFlowInstance.StartTime stores either a parsed
            // DateTime or null here.
            this._startTimeProperty = base.RegisterSimpleProperty("StartTime", typeof(DateTime), null, false, new SimplePropertyAttribute()
            {
                Alias = "FStartTime",
            });

            // The child type receives the entry table named in the constructor.
            this._entityType = new BusinessFlowInstanceEntityType(this._instanceEntityTable, this._instanceAmountTable);
            // The name "Entity" must match the lookup key used in OnDeserialization.
            this._entityProperty = base.RegisterCollectionProperty("Entity", this._entityType, null);

        }

        /// <summary>
        /// The same pattern repeats for every property below: a handle excluded from serialization
        /// behind a read-only accessor.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _idProperty;
        public DynamicProperty IdProperty
        {
            get
            {
                return this._idProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _flowIdProperty;
        public DynamicProperty FlowIdProperty
        {
            get
            {
                return this._flowIdProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _sourceIdProperty;
        public DynamicProperty SourceIdProperty
        {
            get
            {
                return this._sourceIdProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _masterIdProperty;
        public DynamicProperty MasterIdProperty
        {
            get
            {
                return this._masterIdProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _statusProperty;
        public DynamicProperty StatusProperty
        {
            get
            {
                return this._statusProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _firstFormIdProperty;
        public DynamicProperty FirstFormIdProperty
        {
            get
            {
                return this._firstFormIdProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _firstBillIdProperty;
        public DynamicProperty FirstBillIdProperty
        {
            get
            {
                return this._firstBillIdProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _firstBillNoProperty;
        public DynamicProperty FirstBillNoProperty
        {
            get
            {
                return this._firstBillNoProperty;
            }
        }

        [NonSerialized]
        private DynamicProperty _startTimeProperty;
        public DynamicProperty StartTimeProperty
        {
            get
            {
                return this._startTimeProperty;
            }
        }

        /// <summary>
        /// Detail row type created in CreateProperties and exposed through EntityType.
        /// </summary>
        BusinessFlowInstanceEntityType _entityType;
        public BusinessFlowInstanceEntityType EntityType
        {
            get
            {
                return _entityType;
            }
        }

        [NonSerialized]
        private DynamicProperty _entityProperty;
        public DynamicProperty EntityProperty
        {
            get
            {
                return this._entityProperty;
            }
        }

        /// <summary>
        /// Rebinds each handle by the name it was registered under in CreateProperties, so a
        /// property renamed there must be renamed here too.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            this._idProperty = base.Properties["Id"];
            this._flowIdProperty = base.Properties["FlowId"];
            this._sourceIdProperty = base.Properties["SourceId"];
            this._masterIdProperty = base.Properties["MasterId"];
            this._statusProperty = base.Properties["Status"];
            this._firstFormIdProperty = base.Properties["FirstFormId"];
            this._firstBillIdProperty = base.Properties["FirstBillId"];
            this._firstBillNoProperty = base.Properties["FirstBillNo"];
            this._startTimeProperty = base.Properties["StartTime"];
            this._entityProperty = base.Properties["Entity"];
        }
    }
}
