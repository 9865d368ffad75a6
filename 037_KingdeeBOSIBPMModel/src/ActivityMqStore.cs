//此类根据“Kingdee.BOS.IBPM.Model.designer”生成，请不要手工修改此类

using System;
using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.IBPM.Model
{
	/// <summary>
	/// Typed view over a DynamicObject of type ActivityMqStore, stored in table
	/// T_IBPM_ActivityMqStore; every property reads and writes the wrapped DataEntity, so the view
	/// holds no state of its own.
	/// </summary>
	[Description("ActivityMqStore")]
    public class ActivityMqStore : DynamicObjectView
    {
        /// <summary>
        /// Gets dynamic object type info, the value from designer's item <see cref="Kingdee.BOS.IBPM.Model.designer.ActivityMqStore">ActivityMqStore</see> 
        /// </summary>
        public static readonly DynamicObjectType ActivityMqStoreType = new DynamicObjectType("ActivityMqStore", (DynamicObjectType)null, (Type)null, 0, new DataEntityTypeAttribute() {Alias = "T_IBPM_ActivityMqStore"});

        /// <summary>
        /// Gets Property Id <see cref="Id">Id</see>
        /// </summary>
        [DisplayName("Id"), Description("Id"), SimpleProperty(true, Alias = "FId", PrimaryKey = true)]
        public static readonly DynamicProperty IdProperty = ActivityMqStoreType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FId", PrimaryKey = true }});

        /// <summary>
        /// Gets Property CREATEDATE <see cref="CREATEDATE">CREATEDATE</see>
        /// </summary>
        [DisplayName("CREATEDATE"), Description("CREATEDATE"), SimpleProperty(Alias = "FCREATEDATE")]
        public static readonly DynamicProperty CREATEDATEProperty = ActivityMqStoreType.RegisterSimpleProperty("CREATEDATE", typeof(DateTime), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATEDATE" }});

        /// <summary>
        /// Gets Property SendUserId <see cref="SendUserId">SendUserId</see>
        /// </summary>
        [DisplayName("SendUserId"), Description("SendUserId"), SimpleProperty(Alias = "FSendUserId")]
        public static readonly DynamicProperty SendUserIdProperty = ActivityMqStoreType.RegisterSimpleProperty("SendUserId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSendUserId" }});

        /// <summary>
        /// Gets Property MsgData <see cref="MsgData">MsgData</see>
        /// </summary>
        [DisplayName("MsgData"), Description("MsgData"), SimpleProperty(Alias = "FMsgData")]
        public static readonly DynamicProperty MsgDataProperty = ActivityMqStoreType.RegisterSimpleProperty("MsgData", typeof(System.Byte[]), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMsgData" }});

        /// <summary>
        /// Gets Property Status <see cref="Status">Status</see>
        /// </summary>
        [DisplayName("Status"), Description("Status"), SimpleProperty(Alias = "FStatus")]
        public static readonly DynamicProperty StatusProperty = ActivityMqStoreType.RegisterSimpleProperty("Status", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FStatus" }});

        /// <summary>
        /// Gets Property ActInstId <see cref="ActInstId">ActInstId</see>
        /// </summary>
        [DisplayName("ActInstId"), Description("ActInstId"), SimpleProperty(Alias = "FActInstId")]
        public static readonly DynamicProperty ActInstIdProperty = ActivityMqStoreType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FActInstId" }});
        /// <summary>
        /// Default constructor, will create a instance by default Dynamic Object Type <see cref="Kingdee.BOS.IBPM.Model.ActivityMqStore">ActivityMqStore</see>
        /// </summary>
        public ActivityMqStore():this(new DynamicObject(ActivityMqStoreType))
		{
		}

        /// <summary>
        /// Constructs view from an exist DynamicObject. The DynamicObject should can be cast to data entity type, <see cref="Kingdee.BOS.IBPM.Model.ActivityMqStore">ActivityMqStore</see>
        /// </summary>
        public ActivityMqStore(DynamicObject obj):base(obj)
		{
		}

        /// <summary>
        /// Cast from DynamicObject to data entity <see cref="Kingdee.BOS.IBPM.Model.ActivityMqStore">ActivityMqStore</see>
        /// </summary>
        public static implicit operator ActivityMqStore(DynamicObject obj)
        {
            // Each cast wraps the same DynamicObject in a new view, so writes through any view
            // land on the shared object.
            return new ActivityMqStore(obj);
        }
        #region Property Id<Id>
        /// <summary>
        /// Gets or sets the value of property <see cref="Id">Id/Id</see> , its type is long
        /// </summary>
        [Description("Id")]
        public long Id
        {
            get
            {
                // The unboxing cast needs a boxed long; a null or a value of another numeric type
                // in the entity throws InvalidCastException.
                return (long)IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                IdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property CREATEDATE<CREATEDATE>
        /// <summary>
        /// Gets or sets the value of property <see cref="CREATEDATE">CREATEDATE/CREATEDATE</see> , its type is System.DateTime
        /// </summary>
        [Description("CREATEDATE")]
        public DateTime CREATEDATE
        {
            get
            {
                // Unboxing to DateTime throws if the stored value is null, so a fresh entity must
                // have this set or carry a non-null default.
                return (DateTime)CREATEDATEProperty.GetValue(this.DataEntity);
            }
            set
            {
                CREATEDATEProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property SendUserId<SendUserId>
        /// <summary>
        /// Gets or sets the value of property <see cref="SendUserId">SendUserId/SendUserId</see> , its type is long
        /// </summary>
        [Description("SendUserId")]
        public long SendUserId
        {
            get
            {
                // Same unboxing rule as Id: the stored value must be a boxed long, never null.
                return (long)SendUserIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                SendUserIdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property MsgData<MsgData>
        /// <summary>
        /// Gets or sets the value of property <see cref="MsgData">MsgData/MsgData</see> , its type is System.Byte[]
        /// </summary>
        [Description("MsgData")]
        public byte[] MsgData
        {
            get
            {
                // Returns the stored array reference as is; a null stored value comes back as null
                // rather than throwing.
                return (byte[])MsgDataProperty.GetValue(this.DataEntity);
            }
            set
            {
                MsgDataProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property Status<Status>
        /// <summary>
        /// Gets or sets the value of property <see cref="Status">Status/Status</see> , its type is string
        /// </summary>
        [Description("Status")]
        public ActivityMqStatus Status
        {
            get
            {
                // Status is stored as text holding the enum's integer, so a stored "2" reads back
                // as (ActivityMqStatus)2; a null value throws on ToString and non-numeric text
                // throws FormatException.
                return (ActivityMqStatus)int.Parse(StatusProperty.GetValueFast(this.DataEntity).ToString());
            }
            set
            {
                // Writes the integer form as text, the only shape the getter can parse back;
                // storing the enum name instead would break reads.
                StatusProperty.SetValueFast(this.DataEntity, ((int)value).ToString());
            }
        }
        #endregion
        #region Property ActInstId<ActInstId>
        /// <summary>
        /// Gets or sets the value of property <see cref="ActInstId">ActInstId/ActInstId</see> , its type is string
        /// </summary>
        [Description("ActInstId")]
        public string ActInstId
        {
            get
            {
                // Plain string cast; a null stored value passes through as null.
                return (string)ActInstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActInstIdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
    }
}
