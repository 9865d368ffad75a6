/*
 * Gives typed read and write access to one schedule-settlement record held in a Kingdee BOS
 * DynamicObject, mapped to table T_IOS_SCHEDULESETTLEINFO. The static constructor builds the
 * entity type and registers each field once. Every instance then reads values through those shared
 * DynamicProperty handles and writes them through the inherited SetValue. A nested User view
 * exposes the referenced user's name. A free-form Properties dictionary is kept in the FProperties
 * string as base64, loaded on first read and written back only when assigned or explicitly
 * serialized.
 */
namespace IxbeNo.Core.SCM.IOS {
    public class ScheduleSettleInfo : global::Kingdee.BOS.Core.Util.IdView {
        
        /// <summary>
        /// Entity type shared by all instances; every ScheduleSettleInfo property below is
        /// registered against it in the static constructor.
        /// </summary>
        protected static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType ScheduleSettleInfoType;
        
        /// <summary>
        /// Protected rather than private so the nested User class can register its Name property
        /// against this type in its own static constructor.
        /// </summary>
        protected static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType UserType;
        
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FBEGINTIMEProperty;
        
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FENDTIMEProperty;
        
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FPropertiesProperty;
        
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FRESULTProperty;
        
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FScheduleIdProperty;
        
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FSTATUSProperty;
        
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FSUCCESSProperty;
        
        /// <summary>
        /// Complex reference to the user object; it carries DbIgnore, so it has no column of its
        /// own and is distinct from the key held by FUserId_IdProperty.
        /// </summary>
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FUserIdProperty;
        
        /// <summary>
        /// Holds the stored user key, mapped to column FUSERID.
        /// </summary>
        public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FUserId_IdProperty;
        
        /// <summary>
        /// Cache for the decoded FProperties content; null means it has not been loaded yet.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _properties;
        
        public ScheduleSettleInfo(global::Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : 
                base(obj) {
        }
        
        public ScheduleSettleInfo(global::Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, global::Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : 
                base(model, dataEntity) {
        }
        
        /// <summary>
        /// A null row converts to a null view instead of a wrapper around null, so callers can test
        /// the result for null directly.
        /// </summary>
        public static implicit operator ScheduleSettleInfo(global::Kingdee.BOS.Orm.DataEntity.DynamicObject obj) {
            if (((object)obj == null)) {
                return null;
            }
            return new ScheduleSettleInfo(obj);
        }
        
        public global::System.Nullable<global::System.DateTime> FBEGINTIME {
            get {
                // Cast to a nullable DateTime, so an empty stored value comes back as null rather
                // than throwing.
                return ((global::System.Nullable<global::System.DateTime>)(FBEGINTIMEProperty.GetValue(this.DataEntity)));
            }
            set {
                this.SetValue(FBEGINTIMEProperty, "FBEGINTIME", this.DataEntity, value);
            }
        }
        
        public global::System.Nullable<global::System.DateTime> FENDTIME {
            get {
                return ((global::System.Nullable<global::System.DateTime>)(FENDTIMEProperty.GetValue(this.DataEntity)));
            }
            set {
                this.SetValue(FENDTIMEProperty, "FENDTIME", this.DataEntity, value);
            }
        }
        
        public string FProperties {
            get {
                return ((string)(FPropertiesProperty.GetValue(this.DataEntity)));
            }
            set {
                this.SetValue(FPropertiesProperty, "FProperties", this.DataEntity, value);
            }
        }
        
        public string FRESULT {
            get {
                return ((string)(FRESULTProperty.GetValue(this.DataEntity)));
            }
            set {
                this.SetValue(FRESULTProperty, "FRESULT", this.DataEntity, value);
            }
        }
        
        public string FScheduleId {
            get {
                return ((string)(FScheduleIdProperty.GetValue(this.DataEntity)));
            }
            set {
                this.SetValue(FScheduleIdProperty, "FScheduleId", this.DataEntity, value);
            }
        }
        
        public string FSTATUS {
            get {
                return ((string)(FSTATUSProperty.GetValue(this.DataEntity)));
            }
            set {
                this.SetValue(FSTATUSProperty, "FSTATUS", this.DataEntity, value);
            }
        }
        
        public string FSUCCESS {
            get {
                return ((string)(FSUCCESSProperty.GetValue(this.DataEntity)));
            }
            set {
                this.SetValue(FSUCCESSProperty, "FSUCCESS", this.DataEntity, value);
            }
        }
        
        /// <summary>
        /// Read-only; to point the record at another user, set FUserId_Id instead.
        /// </summary>
        public ScheduleSettleInfo.User FUserId {
            get {
                // The value is first cast to DynamicObject, then passed through User's implicit
                // conversion, so a missing reference yields null.
                return ((ScheduleSettleInfo.User)((global::Kingdee.BOS.Orm.DataEntity.DynamicObject)(FUserIdProperty.GetValue(this.DataEntity))));
            }
        }
        
        public long FUserId_Id {
            get {
                return ((long)(FUserId_IdProperty.GetValue(this.DataEntity)));
            }
            // The field key passed to SetValue is "FUserId", the reference field's name, not
            // "FUserId_Id".
            set {
                this.SetValue(FUserId_IdProperty, "FUserId", this.DataEntity, value);
            }
        }
        
        public global::System.Collections.Generic.IDictionary<string, object> Properties {
            get {
                // The new Dictionary is replaced by whatever DeserializeProperties returns. If
                // that result is null, the next read runs the load again.
                if ((this._properties == null)) {
                    this._properties = new global::System.Collections.Generic.Dictionary<string, object>();
                    this.DeserializeProperties();
                }
                // Changes made to the returned dictionary stay in memory only. FProperties is
                // unchanged until SerializeProperties is called or the property is assigned.
                return this._properties;
            }
            set {
                // Assigning serializes at once, so FProperties reflects the new dictionary as soon
                // as the setter returns.
                this._properties = value;
                this.SerializeProperties();
            }
        }
        
        /// <summary>
        /// Overwrites the cache from the stored string, which discards any in-memory changes not
        /// yet serialized.
        /// </summary>
        public void DeserializeProperties() {
            this._properties = global::Kingdee.BOS.SerializatonUtil.DeserializeFromBase64<global::System.Collections.Generic.Dictionary<string, object>>(this.FProperties);
        }
        
        /// <summary>
        /// Call this after changing the dictionary obtained from Properties; otherwise those
        /// changes never reach the FProperties field.
        /// </summary>
        public void SerializeProperties() {
            this.FProperties = global::Kingdee.BOS.SerializatonUtil.SerializeToBase64(this._properties);
        }
        
        /// <summary>
        /// The two types must be created before any property is registered on them. Each Alias maps
        /// a property to its column name, which can differ in case, for example FProperties to
        /// FPROPERTIES.
        /// </summary>
        static ScheduleSettleInfo() {
            // Both entity types are built on IdView.IdViewType as their base type.
            ScheduleSettleInfoType = new global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("ScheduleSettleInfo", global::Kingdee.BOS.Core.Util.IdView.IdViewType, null, default(global::Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new global::Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
                        Alias="T_IOS_SCHEDULESETTLEINFO"});
            UserType = new global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("User", global::Kingdee.BOS.Core.Util.IdView.IdViewType, null, default(global::Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new global::Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
                        Alias="T_SEC_user"});
            FBEGINTIMEProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FBEGINTIME", typeof(global::System.Nullable<global::System.DateTime>), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FBEGINTIME"});
            FENDTIMEProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FENDTIME", typeof(global::System.Nullable<global::System.DateTime>), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FENDTIME"});
            FPropertiesProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FProperties", typeof(string), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FPROPERTIES"});
            FRESULTProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FRESULT", typeof(string), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FRESULT"});
            FScheduleIdProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FScheduleId", typeof(string), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FSCHEDULEID"});
            FSTATUSProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FSTATUS", typeof(string), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FSTATUS"});
            FSUCCESSProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FSUCCESS", typeof(string), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FSUCCESS"});
            // Registered against UserType, so the value read from this property is a User-shaped
            // object.
            FUserIdProperty = ScheduleSettleInfoType.RegisterComplexProperty("FUserId", UserType, false, new global::Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            FUserId_IdProperty = ScheduleSettleInfoType.RegisterSimpleProperty("FUserId_Id", typeof(long), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                        Alias="FUSERID"});
        }
        
        /// <summary>
        /// Read-only view over a referenced user row from table T_SEC_user, reached through
        /// FUserId.
        /// </summary>
        public class User : global::Kingdee.BOS.Core.Util.IdView {
            
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty NameProperty;
            
            public User(global::Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : 
                    base(obj) {
            }
            
            /// <summary>
            /// Same null rule as the outer conversion: a null object gives a null User.
            /// </summary>
            public static implicit operator ScheduleSettleInfo.User(global::Kingdee.BOS.Orm.DataEntity.DynamicObject obj) {
                if (((object)obj == null)) {
                    return null;
                }
                return new ScheduleSettleInfo.User(obj);
            }
            
            public string Name {
                get {
                    return ((string)(NameProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// Runs before the first User instance is created or its static members are used.
            /// Reading ScheduleSettleInfo.UserType also triggers the outer static constructor if it
            /// has not run yet.
            /// </summary>
            static User() {
                // Name maps to column FNAME and has no setter, so this view cannot change the
                // user's name.
                NameProperty = ScheduleSettleInfo.UserType.RegisterSimpleProperty("Name", typeof(string), null, false, new global::Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
                            Alias="FNAME"});
            }
        }
    }
}
