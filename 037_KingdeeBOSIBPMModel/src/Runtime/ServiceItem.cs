/*
 * Typed wrapper over a DynamicObject that records one service work item: its own id, the service
 * and activity instance ids stored with it, a status, a failure message, creator and creation
 * time. The static constructor builds a DynamicObjectType aliased to table T_IBPM_SERVICEITEM and
 * registers a DynamicProperty per column, kept in static fields. Each instance property reads or
 * writes through those descriptors on DataEntity. The static constructor completes before the
 * parameterless constructor uses ServiceItemType.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Runtime
{

    /// <summary>
    /// 服务工作项实例
    /// </summary>
    public class ServiceItem : DynamicObjectView
    {
        /// <summary>
        /// Metadata shared by every ServiceItem, assigned once in the static constructor.
        /// </summary>
        public static readonly DynamicObjectType ServiceItemType;
        public static readonly DynamicProperty SvrItemIdProperty;
        public static readonly DynamicProperty SvrInstIdProperty;
        public static readonly DynamicProperty ActInstIdProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty FailedMsgProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateDateProperty;
        /// <summary>
        /// Creates a fresh, empty entity of ServiceItemType and wraps it; values are set afterwards
        /// through the properties.
        /// </summary>
        public ServiceItem()
            : this(new DynamicObject(ServiceItem.ServiceItemType)) { }
        public ServiceItem(DynamicObject obj)
            : base(obj)
        {
        }
        /// <summary>
        /// Allows a DynamicObject to be used where a ServiceItem is expected; each conversion wraps
        /// it in a new view.
        /// </summary>
        public static implicit operator ServiceItem(DynamicObject obj)
        {
            return new ServiceItem((DynamicObject)obj);
        }
        public string SvrItemId
        {
            get
            {
                return (string)SvrItemIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                SvrItemIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public string SvrInstId
        {
            get
            {
                return (string)SvrInstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                SvrInstIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public string ActInstId
        {
            get
            {
                return (string)ActInstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActInstIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// The status is kept as numeric text: setting a status whose value is 2 stores "2", and
        /// reading parses "2" back to 2 and casts it to ServiceItemStatus. The stored value must be
        /// non-null numeric text; null fails on ToString and other text fails in int.Parse with a
        /// FormatException.
        /// </summary>
        public ServiceItemStatus Status
        {
            get
            {
                return (ServiceItemStatus)int.Parse(StatusProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                StatusProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }
        public string FailedMsg
        {
            get
            {
                return (string)FailedMsgProperty.GetValue(this.DataEntity);
            }
            set
            {
                FailedMsgProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// Unboxed directly to long, so the stored value must be a boxed long.
        /// </summary>
        public long CreatorId
        {
            get
            {
                return (long)CreatorIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public System.DateTime CreateDate
        {
            get
            {
                return (System.DateTime)CreateDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreateDateProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// The type is created first because every RegisterSimpleProperty call attaches to it; each
        /// returned descriptor is stored in the static field that the accessors use.
        /// </summary>
        static ServiceItem()
        {
            ServiceItem.ServiceItemType = new DynamicObjectType("ServiceItem", (DynamicObjectType)null, (System.Type)null, default(DataEntityTypeFlag), new object[]
            {
                new DataEntityTypeAttribute() { Alias = "T_IBPM_SERVICEITEM" }
            });
            // SvrItemId is the only primary key; the other properties are plain columns.
            ServiceItem.SvrItemIdProperty = ServiceItem.ServiceItemType.RegisterSimpleProperty("SvrItemId", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute(true) { Alias = "FSVRITEMID", PrimaryKey = true }
            });
            ServiceItem.SvrInstIdProperty = ServiceItem.ServiceItemType.RegisterSimpleProperty("SvrInstId", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FSVRINSTID" }
            });
            ServiceItem.ActInstIdProperty = ServiceItem.ServiceItemType.RegisterSimpleProperty("ActInstId", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FACTINSTID" }
            });
            // Registered as string, matching the numeric text written by the Status setter.
            ServiceItem.StatusProperty = ServiceItem.ServiceItemType.RegisterSimpleProperty("Status", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FSTATUS" }
            });
            ServiceItem.FailedMsgProperty = ServiceItem.ServiceItemType.RegisterSimpleProperty("FailedMsg", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FFAILEDMSG" }
            });
            // Registered as long and DateTime respectively, which the CreatorId and CreateDate
            // getters cast to.
            ServiceItem.CreatorIdProperty = ServiceItem.ServiceItemType.RegisterSimpleProperty("CreatorId", typeof(long), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FCreatorId" }
            });
            ServiceItem.CreateDateProperty = ServiceItem.ServiceItemType.RegisterSimpleProperty("CreateDate", typeof(System.DateTime), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FCREATEDATE" }
            });
        }
    }

}
