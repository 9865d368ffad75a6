/*
 * Wraps a dynamic data entity as a typed activity-instance record whose properties map to columns
 * of table T_IBPM_ACTINST. The static constructor registers the entity type and all its property
 * descriptors once, and every instance accessor reads and writes through those shared descriptors
 * against the wrapped DataEntity. The process instance id is registered twice under the alias
 * FPROCINSTID: once as a stored string that references the ProcInst property, and once as a
 * complex property that is not persisted, which ProcInst exposes as a ProcessInstance. Status is
 * stored as the string form of an enum's integer value, and variables are stored as one serialized
 * string that VariableInstanceForSer converts to and from a collection.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    public class ActivityInstance : DynamicObjectView
    {
        #region Meta-data

        public static readonly DynamicObjectType ActivityInstanceType;
        public static readonly DynamicProperty ActInstIdProperty;
        public static readonly DynamicProperty BillNoProperty;
        public static readonly DynamicProperty ActionIdProperty;
        public static readonly DynamicProperty KeyValueProperty;
        public static readonly DynamicProperty ProcInstIdProperty;
        public static readonly DynamicProperty ProcInstProperty;
        public static readonly DynamicProperty ActivityIdProperty;
        public static readonly DynamicProperty ActivityNameProperty;
        public static readonly DynamicProperty VariableInstanceStrProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty CompletedDateProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateDateProperty;
        public static readonly DynamicProperty ModifierIdProperty;
        public static readonly DynamicProperty ModifyDateProperty;
        static ActivityInstance()
        {
            // The Alias on the type names the table, and each property Alias below names its
            // column, so changing an alias changes where data is read from and written to.
            ActivityInstanceType = new DynamicObjectType("ActivityInstance", null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute { Alias = "T_IBPM_ACTINST" });
            ActInstIdProperty = ActivityInstanceType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FACTINSTID", PrimaryKey = true });
            BillNoProperty = ActivityInstanceType.RegisterSimpleProperty("BillNo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FBILLNO" });
            ActionIdProperty = ActivityInstanceType.RegisterSimpleProperty("ActionId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FACTIONID" });
            KeyValueProperty = ActivityInstanceType.RegisterSimpleProperty("KeyValue", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FKEYVALUE" });
            // The ReferenceAttribute ties this id to the ProcInst complex property, so the stored
            // id and the referenced object stay linked through the same FPROCINSTID column.
            ProcInstIdProperty = ActivityInstanceType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FPROCINSTID" },
                new ReferenceAttribute("ProcInst") { ReferenceObjectProperty = "ProcInst" });
            // DbIgnoreAttribute keeps this object-valued property out of persistence; only
            // ProcInstId is stored. Reading ProcessInstance.ProcessInstanceType here forces
            // ProcessInstance's static initialization to run before this registration.
            ProcInstProperty = ActivityInstanceType.RegisterComplexProperty("ProcInst", ProcessInstance.ProcessInstanceType, false,
                new DbIgnoreAttribute(),
                new SimplePropertyAttribute() { Alias = "FPROCINSTID" }
                );
            ActivityIdProperty = ActivityInstanceType.RegisterSimpleProperty("ActivityId", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FACTIVITYID" });
            // Registered through LocaleHelper rather than RegisterSimpleProperty, so the stored
            // value is read back as a LocaleValue, as the ActivityName getter casts it.
            ActivityNameProperty = LocaleHelper.RegisterLocaleProperty(ActivityInstanceType, "ActivityName", typeof(string),
                new object[] { new SimplePropertyAttribute { Alias = "FNAME" } }, typeof(string));
            // Holds the serialized variable collection; VariableInstanceCollection is the typed
            // view over this same value.
            VariableInstanceStrProperty = ActivityInstanceType.RegisterSimpleProperty("VariableInstanceStr", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVariableInstanceStr" });
            // Declared as string even though Status exposes an enum; the accessor converts between
            // the two.
            StatusProperty = ActivityInstanceType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSTATUS" });
            CompletedDateProperty = ActivityInstanceType.RegisterSimpleProperty("CompletedDate", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCOMPLETEDDATE" });
            CreatorIdProperty = ActivityInstanceType.RegisterSimpleProperty("CreatorId", typeof(Int64), null, false, new SimplePropertyAttribute() { Alias = "FCreatorId" });
            CreateDateProperty = ActivityInstanceType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCREATEDATE" });
            ModifierIdProperty = ActivityInstanceType.RegisterSimpleProperty("ModifierId", typeof(Int64), null, false, new SimplePropertyAttribute() { Alias = "FModifierId" });
            ModifyDateProperty = ActivityInstanceType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FModifyDate" });
        }
        #endregion

        /// <summary>
        /// Starts from a new, empty DynamicObject of ActivityInstanceType, so every registered
        /// property begins at its default.
        /// </summary>
        public ActivityInstance() : this(new DynamicObject(ActivityInstanceType)) { }

        public ActivityInstance(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Each conversion wraps obj in a new view object, so two conversions of the same
        /// DynamicObject give two different wrappers.
        /// </summary>
        public static implicit operator ActivityInstance(DynamicObject obj)
        {
            return new ActivityInstance(obj);
        }

        public string ActInstId
        {
            get { return (string)(ActInstIdProperty.GetValue(this.DataEntity)); }
            set { ActInstIdProperty.SetValue(this.DataEntity, value); }
        }
        public string ProcInstId
        {
            get { return (string)(ProcInstIdProperty.GetValue(this.DataEntity)); }
            set { ProcInstIdProperty.SetValue(this.DataEntity, value); }
        }
        public string BillNo
        {
            get { return (string)(BillNoProperty.GetValue(this.DataEntity)); }
            set { BillNoProperty.SetValue(this.DataEntity, value); }
        }
        public string ActionId
        {
            get { return (string)(ActionIdProperty.GetValue(this.DataEntity)); }
            set { ActionIdProperty.SetValue(this.DataEntity, value); }
        }
        public string KeyValue
        {
            get { return (string)(KeyValueProperty.GetValue(this.DataEntity)); }
            set { KeyValueProperty.SetValue(this.DataEntity, value); }
        }
        public int ActivityId
        {
            // Unboxing to int throws if the stored value is null; the Int64 and DateTime getters
            // below behave the same way.
            get { return (int)(ActivityIdProperty.GetValue(this.DataEntity)); }
            set { ActivityIdProperty.SetValue(this.DataEntity, value); }
        }
        public LocaleValue ActivityName
        {
            get { return (LocaleValue)(ActivityNameProperty.GetValue(this.DataEntity)); }
            set { ActivityNameProperty.SetValue(this.DataEntity, value); }
        }
        public string VariableInstanceStr
        {
            get { return (string)(VariableInstanceStrProperty.GetValue(this.DataEntity)); }
            set { VariableInstanceStrProperty.SetValue(this.DataEntity, value); }
        }
        public ActInstStatus Status
        {
            // The stored string is parsed as an integer and cast to the enum; for example, a
            // stored "2" becomes (ActInstStatus)2. A null value throws on ToString, and a
            // non-numeric string throws a FormatException.
            get { return (ActInstStatus)int.Parse(StatusProperty.GetValue(this.DataEntity).ToString()); }
            // Writes the enum's integer as text, so a value of 2 is stored as "2", which the
            // getter parses back.
            set { StatusProperty.SetValue(this.DataEntity, ((int)value).ToString()); }
        }
        public DateTime? CompletedDate
        {
            // The stored value is unboxed to a nullable DateTime, so this getter returns null
            // when no completion date is stored.
            get { return (DateTime?)(CompletedDateProperty.GetValue(this.DataEntity)); }
            set { CompletedDateProperty.SetValue(this.DataEntity, value); }
        }
        public Int64 CreatorId
        {
            get { return (Int64)(CreatorIdProperty.GetValue(this.DataEntity)); }
            set { CreatorIdProperty.SetValue(this.DataEntity, value); }
        }
        public DateTime CreateDate
        {
            get { return (DateTime)(CreateDateProperty.GetValue(this.DataEntity)); }
            set { CreateDateProperty.SetValue(this.DataEntity, value); }
        }
        public Int64 ModifierId
        {
            get { return (Int64)(ModifierIdProperty.GetValue(this.DataEntity)); }
            set { ModifierIdProperty.SetValue(this.DataEntity, value); }
        }
        public DateTime ModifyDate
        {
            get { return (DateTime)(ModifyDateProperty.GetValue(this.DataEntity)); }
            set { ModifyDateProperty.SetValue(this.DataEntity, value); }
        }

        public ProcessInstance ProcInst
        {
            // Returns null when the complex property holds no DynamicObject, such as when the
            // referenced process instance is not loaded. There is no setter; the link is changed
            // through ProcInstId.
            get { DynamicObject value = ProcInstProperty.GetValue(this.DataEntity) as DynamicObject; if (value != null) { return new ProcessInstance(value); } else return null; }
        }

        public VariableInstanceCollection VariableInstanceCollection
        {
            get {
                // Deserializes on every read, so edits to the returned collection are not kept
                // until the collection is assigned back through the setter.
                return VariableInstanceForSer.GetCollection(this.VariableInstanceStr);
            }
            set
            {
                // Serializes the whole collection and replaces VariableInstanceStr, discarding
                // whatever was stored there before.
                VariableInstanceStr = VariableInstanceForSer.GetCollenctionStr(value);
            }
        }
    }
}
