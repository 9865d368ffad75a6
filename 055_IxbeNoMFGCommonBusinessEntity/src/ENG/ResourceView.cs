/*
 * Gives typed C# access to a dynamic RESOURCE record and to the records it references, so callers
 * use properties instead of looking fields up by string. The outer static constructor creates one
 * DynamicObjectType per table alias and registers the RESOURCE fields. Each nested class registers
 * its own fields on one of those outer types when that nested class is first used. Every getter
 * reads its DynamicProperty from base.DataEntity and casts the result, and most setters go through
 * base.SetValue with a field key string. A reference to another record is held twice: a read-only
 * complex property that yields a nested wrapper, and a long _Id property bound to the key column,
 * which is settable on the RESOURCE and Entity wrappers. Child collections are wrapped on first
 * read and cached per view instance.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    /// <summary>
    /// RESOURCEType is created with NameNumberMasterIdView.NameNumberMasterIdViewType as its
    /// parent, which is the same type this class derives from; keep the two in step if the base
    /// class ever changes.
    /// </summary>
    public class ResourceView : NameNumberMasterIdView
    {
        // Methods
        public ResourceView(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Passes a form model to the base along with the entity. EntityList later hands base.Model
        /// to its collection wrapper. Views produced by the implicit conversion use the
        /// one-argument constructor instead, so they are built without a model.
        /// </summary>
        public ResourceView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// Runs once, before ResourceView is first used. All eleven DynamicObjectTypes are created
        /// before any property is registered because the registrations pass those type objects
        /// along, as UserType is passed for ApproverId. Reversing the order would hand them a
        /// still-null static field.
        /// </summary>
        static ResourceView()
        {
            // Each type gets a name, a parent type and a DataEntityTypeAttribute whose Alias gives
            // its table, here T_ENG_RESOURCE. The parent chosen for each type matches the C# base
            // class of the nested wrapper that reads it.
            RESOURCEType = new DynamicObjectType("RESOURCE", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_ENG_RESOURCE" } });
            // BD_UNIT and UNIT both carry the alias T_BD_UNIT, yet they are two separate types
            // over one table. BD_UNIT registers only an Id, while UNIT adds Precision, RoundType
            // and conversion rows. Material base and produce units use BD_UNIT; the capacity rows
            // use UNIT.
            BD_UNITType = new DynamicObjectType("BD_UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_BD_UNIT" } });
            // Row type of the RESOURCE child collection registered under the name "Entity", mapped
            // to T_ENG_RESOURCECAPACITY. Its parent IdViewType matches the nested Entity class's
            // IdView base.
            EntityType = new DynamicObjectType("Entity", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_ENG_RESOURCECAPACITY" } });
            // MATERIAL owns two child collections, MaterialBase and MaterialProduce (next two
            // types). MaterialBase and MaterialProduce each expose a single unit reference.
            MATERIALType = new DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_BD_MATERIAL" } });
            MaterialBaseType = new DynamicObjectType("MaterialBase", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "t_BD_MaterialBase" } });
            MaterialProduceType = new DynamicObjectType("MaterialProduce", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "t_BD_MaterialProduce" } });
            // Organization is the only type built on NameNumberViewType; the other named
            // master-data types here use NameNumberMasterIdViewType. The nested Organization class
            // derives from NameNumberView to match.
            OrganizationType = new DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_ORG_Organizations" } });
            SupplierType = new DynamicObjectType("Supplier", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "t_BD_Supplier" } });
            UNITType = new DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_BD_UNIT" } });
            // Row type for the UNITCONVERTRATE collection that UNIT registers on itself; it is
            // reached only through a UNIT wrapper.
            UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_BD_UNITCONVERTRATE" } });
            // User backs the approver, creator, forbidder and modifier references. It registers
            // only Name in this file.
            UserType = new DynamicObjectType("User", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_SEC_user" } });

            // Each SimplePropertyAttribute Alias gives the column a property is bound to.
            // Registering the date as DateTime? lets the getter's nullable cast accept a null
            // value.
            ApproveDateProperty = RESOURCEType.RegisterSimpleProperty("ApproveDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAPPROVEDATE" } });
            // This is the reference pattern used throughout. ApproverId holds the User object and
            // is marked DbIgnore, while ApproverId_Id carries the FAPPROVERID key column. The same
            // pairing repeats for CreateOrgId, CreatorId, ForbidderId, ModifierId, RelatedORGID,
            // SpplierID and UseOrgId.
            ApproverIdProperty = RESOURCEType.RegisterComplexProperty("ApproverId", UserType, false, new object[] { new DbIgnoreAttribute() });
            ApproverId_IdProperty = RESOURCEType.RegisterSimpleProperty("ApproverId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAPPROVERID" } });
            CreateDateProperty = RESOURCEType.RegisterSimpleProperty("CreateDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATEDATE" } });
            CreateOrgIdProperty = RESOURCEType.RegisterComplexProperty("CreateOrgId", OrganizationType, false, new object[] { new DbIgnoreAttribute() });
            CreateOrgId_IdProperty = RESOURCEType.RegisterSimpleProperty("CreateOrgId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATEORGID" } });
            CreatorIdProperty = RESOURCEType.RegisterComplexProperty("CreatorId", UserType, false, new object[] { new DbIgnoreAttribute() });
            CreatorId_IdProperty = RESOURCEType.RegisterSimpleProperty("CreatorId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATORID" } });
            // Unlike the other simple properties, Description carries a DbIgnoreAttribute next to
            // its FDESCRIPTION alias, the same marker the complex references use. Its value type
            // is LocaleValue rather than string.
            DescriptionProperty = RESOURCEType.RegisterSimpleProperty("Description", typeof(LocaleValue), null, false, new object[] { new SimplePropertyAttribute { Alias = "FDESCRIPTION" }, new DbIgnoreAttribute() });
            DocumentStatusProperty = RESOURCEType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FDOCUMENTSTATUS" } });
            EffectDateProperty = RESOURCEType.RegisterSimpleProperty("EffectDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FEFFECTDATE" } });
            EfficiencyProperty = RESOURCEType.RegisterSimpleProperty("Efficiency", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FEFFICIENCY" } });
            // Registered with an empty attribute array and no column alias; it holds a
            // DynamicObjectCollection of EntityType rows, which EntityList wraps.
            EntityListProperty = RESOURCEType.RegisterCollectionProperty("Entity", EntityType, null, new object[0]);
            ExpireDateProperty = RESOURCEType.RegisterSimpleProperty("ExpireDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FEXPIREDATE" } });
            // The property type is bool, but the column is declared as DbType.StringFixedLength.
            // The conversion between the two is left to the ORM layer, so the getter still expects
            // a boxed bool.
            FBottleneckProperty = RESOURCEType.RegisterSimpleProperty("FBottleneck", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBOTTLENECK", DbType = DbType.StringFixedLength } });
            ForbidDateProperty = RESOURCEType.RegisterSimpleProperty("ForbidDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFORBIDDATE" } });
            ForbidderIdProperty = RESOURCEType.RegisterComplexProperty("ForbidderId", UserType, false, new object[] { new DbIgnoreAttribute() });
            ForbidderId_IdProperty = RESOURCEType.RegisterSimpleProperty("ForbidderId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFORBIDDERID" } });
            ForbidStatusProperty = RESOURCEType.RegisterSimpleProperty("ForbidStatus", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFORBIDSTATUS" } });
            // Id is the only RESOURCE property built with SimplePropertyAttribute(true); each
            // nested type that registers an Id here does the same on its own key column.
            IdProperty = RESOURCEType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FID" } });
            ModifierIdProperty = RESOURCEType.RegisterComplexProperty("ModifierId", UserType, false, new object[] { new DbIgnoreAttribute() });
            ModifierId_IdProperty = RESOURCEType.RegisterSimpleProperty("ModifierId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMODIFIERID" } });
            ModifyDateProperty = RESOURCEType.RegisterSimpleProperty("ModifyDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMODIFYDATE" } });
            // Qty is registered as long and so holds whole numbers only, while Efficiency is
            // decimal. Their getters must cast to exactly these types.
            QtyProperty = RESOURCEType.RegisterSimpleProperty("Qty", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FQTY" } });
            RelatedORGIDProperty = RESOURCEType.RegisterComplexProperty("RelatedORGID", OrganizationType, false, new object[] { new DbIgnoreAttribute() });
            RelatedORGID_IdProperty = RESOURCEType.RegisterSimpleProperty("RelatedORGID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FRELATEDORGID" } });
            RESTYPEIDProperty = RESOURCEType.RegisterSimpleProperty("RESTYPEID", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FRESTYPEID" } });
            SpplierIDProperty = RESOURCEType.RegisterComplexProperty("SpplierID", SupplierType, false, new object[] { new DbIgnoreAttribute() });
            SpplierID_IdProperty = RESOURCEType.RegisterSimpleProperty("SpplierID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSUPPLIERID" } });
            SUBTypeProperty = RESOURCEType.RegisterSimpleProperty("SUBType", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSUBTYPE" } });
            UseOrgIdProperty = RESOURCEType.RegisterComplexProperty("UseOrgId", OrganizationType, false, new object[] { new DbIgnoreAttribute() });
            UseOrgId_IdProperty = RESOURCEType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUSEORGID" } });
        }

        /// <summary>
        /// Lets a DynamicObject be used wherever a ResourceView is expected. Each conversion builds
        /// a new wrapper, so converting the same object twice gives two distinct views, each with
        /// its own _EntityList cache.
        /// </summary>
        public static implicit operator ResourceView(DynamicObject obj)
        {
            // A null input gives null back, so callers can convert an absent object without
            // checking first, and base(obj) is never reached with null through this path.
            if (obj != null)
            {
                return new ResourceView(obj);
            }
            return null;
        }
        // Properties
        public DateTime? ApproveDate
        {
            get
            {
                // The DateTime? cast returns null when the entity holds null; a boxed value of any
                // other type would throw InvalidCastException here.
                return (DateTime?)ApproveDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                // The write goes through base.SetValue with the property, the key "FApproveDate",
                // the entity and the value, rather than straight into the DynamicProperty. The key
                // is a separate string from the FAPPROVEDATE column alias, so renaming one does
                // not rename the other.
                base.SetValue(ApproveDateProperty, "FApproveDate", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only. It returns whatever User object the entity holds under ApproverId; to point
        /// at another user, set ApproverId_Id instead.
        /// </summary>
        public User ApproverId
        {
            get
            {
                return (User)ApproverIdProperty.GetValue(base.DataEntity);
            }
        }

        public long ApproverId_Id
        {
            get
            {
                // Unboxing with (long) needs a boxed long in the entity: a null or a boxed int
                // would throw at this cast, unlike the nullable date getters.
                return (long)ApproverId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Changes only the key column value through base.SetValue; the ApproverId object
                // getter reads a different property and is not touched by this setter.
                base.SetValue(ApproverId_IdProperty, "FApproverId", base.DataEntity, value);
            }
        }

        public DateTime? CreateDate
        {
            get
            {
                return (DateTime?)CreateDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(CreateDateProperty, "FCreateDate", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Yields the nested Organization wrapper, whose Id reads the FOrgID column registered in
        /// Organization's static constructor.
        /// </summary>
        public Organization CreateOrgId
        {
            get
            {
                return (Organization)CreateOrgIdProperty.GetValue(base.DataEntity);
            }
        }

        public long CreateOrgId_Id
        {
            get
            {
                // Same unboxing rule as the other _Id getters: the stored value must be a boxed
                // long.
                return (long)CreateOrgId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(CreateOrgId_IdProperty, "FCreateOrgId", base.DataEntity, value);
            }
        }

        public User CreatorId
        {
            get
            {
                // Shares UserType with ApproverId, ForbidderId and ModifierId; all four return
                // User wrappers that expose only Name beyond IdView.
                return (User)CreatorIdProperty.GetValue(base.DataEntity);
            }
        }

        public long CreatorId_Id
        {
            get
            {
                return (long)CreatorId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(CreatorId_IdProperty, "FCreatorId", base.DataEntity, value);
            }
        }

        public LocaleValue Description
        {
            get
            {
                // Returns the LocaleValue object itself rather than a single string.
                return (LocaleValue)DescriptionProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(DescriptionProperty, "FDescription", base.DataEntity, value);
            }
        }

        public string DocumentStatus
        {
            get
            {
                // Plain string read with no validation; any string, or null, stored in the entity
                // comes back unchanged.
                return (string)DocumentStatusProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(DocumentStatusProperty, "FDocumentStatus", base.DataEntity, value);
            }
        }

        public DateTime? EffectDate
        {
            get
            {
                return (DateTime?)EffectDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(EffectDateProperty, "FEffectDate", base.DataEntity, value);
            }
        }

        public decimal Efficiency
        {
            get
            {
                // The stored value must be a boxed decimal; a double would throw at this cast.
                return (decimal)EfficiencyProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(EfficiencyProperty, "FEfficiency", base.DataEntity, value);
            }
        }

        public DynamicObjectViewCollection<Entity> EntityList
        {
            get
            {
                // The wrapper is built on the first read and reused after that. The entity's
                // collection is read only that once, so if the entity's Entity collection object
                // is replaced later, this view keeps wrapping the earlier one. Unlike the MATERIAL
                // and UNIT collections, this one uses DynamicObjectViewCollection4Model, which
                // also receives base.Model and the key "FEntity".
                this._EntityList = this._EntityList ?? new DynamicObjectViewCollection4Model<Entity>(base.Model, "FEntity", (DynamicObjectCollection)EntityListProperty.GetValue(base.DataEntity));
                return this._EntityList;
            }
        }

        public DateTime? ExpireDate
        {
            get
            {
                return (DateTime?)ExpireDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ExpireDateProperty, "FExpireDate", base.DataEntity, value);
            }
        }

        public bool FBottleneck
        {
            get
            {
                // The getter requires a boxed bool even though the column is a fixed-length
                // string. The registration with DbType.StringFixedLength is the only link between
                // the two.
                return (bool)FBottleneckProperty.GetValue(base.DataEntity);
            }
            set
            {
                // The key passed here is "FBottleneck", and the property name is FBottleneck as
                // well.
                base.SetValue(FBottleneckProperty, "FBottleneck", base.DataEntity, value);
            }
        }

        public DateTime? ForbidDate
        {
            get
            {
                return (DateTime?)ForbidDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ForbidDateProperty, "FForbidDate", base.DataEntity, value);
            }
        }

        public User ForbidderId
        {
            get
            {
                // Read-only User reference; its key is set through ForbidderId_Id.
                return (User)ForbidderIdProperty.GetValue(base.DataEntity);
            }
        }

        public long ForbidderId_Id
        {
            get
            {
                return (long)ForbidderId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ForbidderId_IdProperty, "FForbidderId", base.DataEntity, value);
            }
        }

        public string ForbidStatus
        {
            get
            {
                // A string like DocumentStatus; nothing here restricts its values.
                return (string)ForbidStatusProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ForbidStatusProperty, "FForbidStatus", base.DataEntity, value);
            }
        }

        public long Id
        {
            get
            {
                // The FID value is read as long and takes the same unboxing rule as the _Id
                // getters.
                return (long)IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Id is written directly through IdProperty.SetValue, bypassing base.SetValue and
                // any field key. Seq in Entity is the only other setter written this way.
                IdProperty.SetValue(base.DataEntity, value);
            }
        }

        public User ModifierId
        {
            get
            {
                // Read-only User reference; its key is set through ModifierId_Id.
                return (User)ModifierIdProperty.GetValue(base.DataEntity);
            }
        }

        public long ModifierId_Id
        {
            get
            {
                return (long)ModifierId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ModifierId_IdProperty, "FModifierId", base.DataEntity, value);
            }
        }

        public DateTime? ModifyDate
        {
            get
            {
                return (DateTime?)ModifyDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ModifyDateProperty, "FModifyDate", base.DataEntity, value);
            }
        }

        public long Qty
        {
            get
            {
                // The stored value must be a boxed long; a decimal quantity would throw at this
                // cast.
                return (long)QtyProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(QtyProperty, "FQty", base.DataEntity, value);
            }
        }

        public Organization RelatedORGID
        {
            get
            {
                // Returns an Organization wrapper like CreateOrgId and UseOrgId; all three share
                // OrganizationType.
                return (Organization)RelatedORGIDProperty.GetValue(base.DataEntity);
            }
        }

        public long RelatedORGID_Id
        {
            get
            {
                return (long)RelatedORGID_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(RelatedORGID_IdProperty, "FRelatedORGID", base.DataEntity, value);
            }
        }

        public string RESTYPEID
        {
            get
            {
                // Returned as a string, unlike the other reference-like fields, which are long
                // keys; no complex object is registered beside it.
                return (string)RESTYPEIDProperty.GetValue(base.DataEntity);
            }
            set
            {
                // The key passed is "FResTypeID"; the column alias registered for this property is
                // FRESTYPEID.
                base.SetValue(RESTYPEIDProperty, "FResTypeID", base.DataEntity, value);
            }
        }

        public Supplier SpplierID
        {
            get
            {
                // Returns the nested Supplier wrapper; the key column behind it is FSUPPLIERID,
                // set through SpplierID_Id.
                return (Supplier)SpplierIDProperty.GetValue(base.DataEntity);
            }
        }

        public long SpplierID_Id
        {
            get
            {
                return (long)SpplierID_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(SpplierID_IdProperty, "FSpplierID", base.DataEntity, value);
            }
        }

        public string SUBType
        {
            get
            {
                // Read as a plain string like RESTYPEID, with no complex reference paired with it.
                return (string)SUBTypeProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(SUBTypeProperty, "FSUBType", base.DataEntity, value);
            }
        }

        public Organization UseOrgId
        {
            get
            {
                // Organization wrapper for the FUSEORGID key; change it through UseOrgId_Id.
                return (Organization)UseOrgIdProperty.GetValue(base.DataEntity);
            }
        }

        public long UseOrgId_Id
        {
            get
            {
                return (long)UseOrgId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(UseOrgId_IdProperty, "FUseOrgId", base.DataEntity, value);
            }
        }

        // Fields
        protected static readonly DynamicObjectType RESOURCEType;
        /// <summary>
        /// Type objects are assigned once in the outer static constructor and shared by every
        /// instance; the nested classes add their own properties to them.
        /// </summary>
        protected static readonly DynamicObjectType BD_UNITType;
        protected static readonly DynamicObjectType EntityType;
        protected static readonly DynamicObjectType MATERIALType;
        protected static readonly DynamicObjectType MaterialBaseType;
        protected static readonly DynamicObjectType MaterialProduceType;
        protected static readonly DynamicObjectType OrganizationType;
        protected static readonly DynamicObjectType SupplierType;
        protected static readonly DynamicObjectType UNITType;
        protected static readonly DynamicObjectType UNITCONVERTRATEType;
        protected static readonly DynamicObjectType UserType;
        /// <summary>
        /// Descriptors are static and shared by all instances, and each getter picks the row
        /// through base.DataEntity. Being public, they can be passed to code that works on
        /// DynamicObjects directly.
        /// </summary>
        public static readonly DynamicProperty ApproveDateProperty;
        public static readonly DynamicProperty ApproverIdProperty;
        public static readonly DynamicProperty ApproverId_IdProperty;
        public static readonly DynamicProperty CreateDateProperty;
        public static readonly DynamicProperty CreateOrgIdProperty;
        public static readonly DynamicProperty CreateOrgId_IdProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreatorId_IdProperty;
        public static readonly DynamicProperty DescriptionProperty;
        public static readonly DynamicProperty DocumentStatusProperty;
        public static readonly DynamicProperty EffectDateProperty;
        public static readonly DynamicProperty EfficiencyProperty;
        public static readonly DynamicProperty EntityListProperty;
        /// <summary>
        /// Per-instance cache for EntityList; it stays null until EntityList is first read and is
        /// never reset afterwards.
        /// </summary>
        private DynamicObjectViewCollection<Entity> _EntityList;
        public static readonly DynamicProperty ExpireDateProperty;
        public static readonly DynamicProperty FBottleneckProperty;
        public static readonly DynamicProperty ForbidDateProperty;
        public static readonly DynamicProperty ForbidderIdProperty;
        public static readonly DynamicProperty ForbidderId_IdProperty;
        public static readonly DynamicProperty ForbidStatusProperty;
        public static readonly DynamicProperty IdProperty;
        public static readonly DynamicProperty ModifierIdProperty;
        public static readonly DynamicProperty ModifierId_IdProperty;
        public static readonly DynamicProperty ModifyDateProperty;
        public static readonly DynamicProperty QtyProperty;
        public static readonly DynamicProperty RelatedORGIDProperty;
        public static readonly DynamicProperty RelatedORGID_IdProperty;
        public static readonly DynamicProperty RESTYPEIDProperty;
        public static readonly DynamicProperty SpplierIDProperty;
        public static readonly DynamicProperty SpplierID_IdProperty;
        public static readonly DynamicProperty SUBTypeProperty;
        public static readonly DynamicProperty UseOrgIdProperty;
        public static readonly DynamicProperty UseOrgId_IdProperty;

        // Nested Types
        public class BD_UNIT : NameNumberMasterIdView
        {
            // Methods
            public BD_UNIT(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Runs only when BD_UNIT is first used; until then BD_UNITType has no Id registered
            /// from this code. Reading BD_UNITType also makes the outer static constructor run
            /// first, since that field belongs to ResourceView.
            /// </summary>
            static BD_UNIT()
            {
                IdProperty = BD_UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FUNITID" } });
            }

            /// <summary>
            /// Same conversion rule as the outer class: null in gives null out; otherwise a new
            /// wrapper is built.
            /// </summary>
            public static implicit operator BD_UNIT(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new BD_UNIT(obj);
                }
                return null;
            }
            // Properties
            public long Id
            {
                get
                {
                    // Read-only; BD_UNIT exposes no setter, so the unit key is changed through the
                    // owning record instead.
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            // Fields
            public static readonly DynamicProperty IdProperty;
        }
        /// <summary>
        /// One capacity row of a RESOURCE, reached through EntityList. Its type, EntityType, maps
        /// to T_ENG_RESOURCECAPACITY.
        /// </summary>
        public class Entity : IdView
        {
            // Methods
            public Entity(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Mirrors the outer two-argument constructor; the implicit conversion below uses only
            /// the one-argument form.
            /// </summary>
            public Entity(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Registers the row's fields on EntityType the first time Entity is used. BaseUnitId
            /// and UnitId both point at UNITType but sit on different columns, FBASEUNITID and
            /// FUNITID.
            /// </summary>
            static Entity()
            {
                // BaseProductPerHour and ProductPerHour are separate decimal columns; nothing here
                // derives one from the other or ties either one to its unit.
                BaseProductPerHourProperty = EntityType.RegisterSimpleProperty("BaseProductPerHour", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEPRODUCTPERHOUR" } });
                BaseUnitIdProperty = EntityType.RegisterComplexProperty("BaseUnitId", UNITType, false, new object[] { new DbIgnoreAttribute() });
                BaseUnitId_IdProperty = EntityType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEUNITID" } });
                // LeadTime is a decimal with its unit kept as a separate string, LeadTimeUnit. No
                // conversion between units happens in this code, and PostTime follows the same
                // layout.
                LeadTimeProperty = EntityType.RegisterSimpleProperty("LeadTime", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FLEADTIME" } });
                LeadTimeUnitProperty = EntityType.RegisterSimpleProperty("LeadTimeUnit", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FLEADTIMEUNIT" } });
                MaterialIdProperty = EntityType.RegisterComplexProperty("MaterialId", MATERIALType, false, new object[] { new DbIgnoreAttribute() });
                MaterialId_IdProperty = EntityType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMATERIALID" } });
                PostTimeProperty = EntityType.RegisterSimpleProperty("PostTime", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPOSTTIME" } });
                PostTimeUnitProperty = EntityType.RegisterSimpleProperty("PostTimeUnit", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPOSTTIMEUNIT" } });
                ProductPerHourProperty = EntityType.RegisterSimpleProperty("ProductPerHour", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRODUCTPERHOUR" } });
                // Seq is registered as int on column FSeq, and its getter must cast to int to
                // match.
                SeqProperty = EntityType.RegisterSimpleProperty("Seq", typeof(int), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSeq" } });
                UnitIdProperty = EntityType.RegisterComplexProperty("UnitId", UNITType, false, new object[] { new DbIgnoreAttribute() });
                UnitId_IdProperty = EntityType.RegisterSimpleProperty("UnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUNITID" } });
            }

            /// <summary>
            /// Null gives null; otherwise a new row wrapper is built without a model.
            /// </summary>
            public static implicit operator Entity(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Entity(obj);
                }
                return null;
            }
            // Properties
            public decimal BaseProductPerHour
            {
                get
                {
                    return (decimal)BaseProductPerHourProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Goes through base.SetValue with key "FBaseProductPerHour", like the other
                    // row setters except Seq.
                    base.SetValue(BaseProductPerHourProperty, "FBaseProductPerHour", base.DataEntity, value);
                }
            }

            public UNIT BaseUnitId
            {
                get
                {
                    // Returns the richer UNIT wrapper, whose Precision, RoundType and conversion
                    // rows are then readable, rather than the Id-only BD_UNIT.
                    return (UNIT)BaseUnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long BaseUnitId_Id
            {
                get
                {
                    return (long)BaseUnitId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Changes only the key column value; BaseUnitId reads a separate complex
                    // property.
                    base.SetValue(BaseUnitId_IdProperty, "FBaseUnitId", base.DataEntity, value);
                }
            }

            public decimal LeadTime
            {
                get
                {
                    return (decimal)LeadTimeProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(LeadTimeProperty, "FLeadTime", base.DataEntity, value);
                }
            }

            public string LeadTimeUnit
            {
                get
                {
                    return (string)LeadTimeUnitProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(LeadTimeUnitProperty, "FLeadTimeUnit", base.DataEntity, value);
                }
            }

            public MATERIAL MaterialId
            {
                get
                {
                    // Returns a MATERIAL wrapper whose base and produce collections each lead on
                    // to a BD_UNIT.
                    return (MATERIAL)MaterialIdProperty.GetValue(base.DataEntity);
                }
            }

            public long MaterialId_Id
            {
                get
                {
                    return (long)MaterialId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Sets the FMATERIALID key through base.SetValue with key "FMaterialId".
                    base.SetValue(MaterialId_IdProperty, "FMaterialId", base.DataEntity, value);
                }
            }

            public decimal PostTime
            {
                get
                {
                    return (decimal)PostTimeProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(PostTimeProperty, "FPostTime", base.DataEntity, value);
                }
            }

            public string PostTimeUnit
            {
                get
                {
                    return (string)PostTimeUnitProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(PostTimeUnitProperty, "FPostTimeUnit", base.DataEntity, value);
                }
            }

            public decimal ProductPerHour
            {
                get
                {
                    return (decimal)ProductPerHourProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ProductPerHourProperty, "FProductPerHour", base.DataEntity, value);
                }
            }

            public int Seq
            {
                get
                {
                    // The stored value must be a boxed int; a boxed long would throw at this cast.
                    return (int)SeqProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Written directly through SeqProperty.SetValue with no field key, as Id is in
                    // the outer class.
                    SeqProperty.SetValue(base.DataEntity, value);
                }
            }

            public UNIT UnitId
            {
                get
                {
                    // Shares UNITType with BaseUnitId but reads its own complex property.
                    return (UNIT)UnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long UnitId_Id
            {
                get
                {
                    return (long)UnitId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(UnitId_IdProperty, "FUnitId", base.DataEntity, value);
                }
            }

            // Fields
            public static readonly DynamicProperty BaseProductPerHourProperty;
            public static readonly DynamicProperty BaseUnitIdProperty;
            public static readonly DynamicProperty BaseUnitId_IdProperty;
            public static readonly DynamicProperty LeadTimeProperty;
            public static readonly DynamicProperty LeadTimeUnitProperty;
            public static readonly DynamicProperty MaterialIdProperty;
            public static readonly DynamicProperty MaterialId_IdProperty;
            public static readonly DynamicProperty PostTimeProperty;
            public static readonly DynamicProperty PostTimeUnitProperty;
            public static readonly DynamicProperty ProductPerHourProperty;
            public static readonly DynamicProperty SeqProperty;
            public static readonly DynamicProperty UnitIdProperty;
            public static readonly DynamicProperty UnitId_IdProperty;
        }
        /// <summary>
        /// Referenced material: its Id plus the two child collections, each carrying one unit
        /// reference.
        /// </summary>
        public class MATERIAL : NameNumberMasterIdView
        {
            // Methods
            public MATERIAL(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Id is bound to FMATERIALID, the same alias the capacity row uses for its
            /// MaterialId_Id key.
            /// </summary>
            static MATERIAL()
            {
                IdProperty = MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FMATERIALID" } });
                // Both collections are registered without attributes, like the RESOURCE Entity
                // collection.
                MaterialBaseListProperty = MATERIALType.RegisterCollectionProperty("MaterialBase", MaterialBaseType, null, new object[0]);
                MaterialProduceListProperty = MATERIALType.RegisterCollectionProperty("MaterialProduce", MaterialProduceType, null, new object[0]);
            }

            public static implicit operator MATERIAL(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new MATERIAL(obj);
                }
                return null;
            }
            // Properties
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            public DynamicObjectViewCollection<MaterialBase> MaterialBaseList
            {
                get
                {
                    // Built once and cached, with the same rule as EntityList: a later replacement
                    // of the entity's collection is not seen. This wrapper gets no model or key.
                    this._MaterialBaseList = this._MaterialBaseList ?? new DynamicObjectViewCollection<MaterialBase>((DynamicObjectCollection)MaterialBaseListProperty.GetValue(base.DataEntity));
                    return this._MaterialBaseList;
                }
            }

            public DynamicObjectViewCollection<MaterialProduce> MaterialProduceList
            {
                get
                {
                    // Same lazy, cached, model-free wrapping as MaterialBaseList.
                    this._MaterialProduceList = this._MaterialProduceList ?? new DynamicObjectViewCollection<MaterialProduce>((DynamicObjectCollection)MaterialProduceListProperty.GetValue(base.DataEntity));
                    return this._MaterialProduceList;
                }
            }

            // Fields
            public static readonly DynamicProperty IdProperty;
            public static readonly DynamicProperty MaterialBaseListProperty;
            /// <summary>
            /// Per-instance caches, null until the matching list property is first read.
            /// </summary>
            private DynamicObjectViewCollection<MaterialBase> _MaterialBaseList;
            public static readonly DynamicProperty MaterialProduceListProperty;
            private DynamicObjectViewCollection<MaterialProduce> _MaterialProduceList;
        }
        /// <summary>
        /// Material base row exposing only its base unit; both properties are read-only here.
        /// </summary>
        public class MaterialBase : IdView
        {
            // Methods
            public MaterialBase(DynamicObject obj) : base(obj)
            {
            }

            static MaterialBase()
            {
                // Points at BD_UNITType, not UNITType, so BaseUnitId yields the Id-only BD_UNIT
                // wrapper.
                BaseUnitIdProperty = MaterialBaseType.RegisterComplexProperty("BaseUnitId", BD_UNITType, false, new object[] { new DbIgnoreAttribute() });
                BaseUnitId_IdProperty = MaterialBaseType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEUNITID" } });
            }

            public static implicit operator MaterialBase(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new MaterialBase(obj);
                }
                return null;
            }
            // Properties
            public BD_UNIT BaseUnitId
            {
                get
                {
                    // Returns a BD_UNIT wrapper; only its Id is available.
                    return (BD_UNIT)BaseUnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long BaseUnitId_Id
            {
                get
                {
                    // Read-only key; it needs a boxed long like every other _Id getter.
                    return (long)BaseUnitId_IdProperty.GetValue(base.DataEntity);
                }
            }

            // Fields
            public static readonly DynamicProperty BaseUnitIdProperty;
            public static readonly DynamicProperty BaseUnitId_IdProperty;
        }
        /// <summary>
        /// Material produce row exposing only its produce unit, read-only.
        /// </summary>
        public class MaterialProduce : IdView
        {
            // Methods
            public MaterialProduce(DynamicObject obj) : base(obj)
            {
            }

            static MaterialProduce()
            {
                // ProduceUnitId also points at BD_UNITType; its key column is FPRODUCEUNITID.
                ProduceUnitIdProperty = MaterialProduceType.RegisterComplexProperty("ProduceUnitId", BD_UNITType, false, new object[] { new DbIgnoreAttribute() });
                ProduceUnitId_IdProperty = MaterialProduceType.RegisterSimpleProperty("ProduceUnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRODUCEUNITID" } });
            }

            public static implicit operator MaterialProduce(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new MaterialProduce(obj);
                }
                return null;
            }
            // Properties
            public BD_UNIT ProduceUnitId
            {
                get
                {
                    // Returns a BD_UNIT wrapper, like MaterialBase.BaseUnitId.
                    return (BD_UNIT)ProduceUnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long ProduceUnitId_Id
            {
                get
                {
                    return (long)ProduceUnitId_IdProperty.GetValue(base.DataEntity);
                }
            }

            // Fields
            public static readonly DynamicProperty ProduceUnitIdProperty;
            public static readonly DynamicProperty ProduceUnitId_IdProperty;
        }
        /// <summary>
        /// Derives from NameNumberView rather than NameNumberMasterIdView, which matches
        /// OrganizationType's parent.
        /// </summary>
        public class Organization : NameNumberView
        {
            // Methods
            public Organization(DynamicObject obj) : base(obj)
            {
            }

            static Organization()
            {
                // Id is bound to FOrgID.
                IdProperty = OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FOrgID" } });
            }

            public static implicit operator Organization(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Organization(obj);
                }
                return null;
            }
            // Properties
            public long Id
            {
                get
                {
                    // Read-only; organization references are changed through the owning record's
                    // _Id setters.
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            // Fields
            public static readonly DynamicProperty IdProperty;
        }
        /// <summary>
        /// Referenced supplier; only its Id is registered in this code.
        /// </summary>
        public class Supplier : NameNumberMasterIdView
        {
            // Methods
            public Supplier(DynamicObject obj) : base(obj)
            {
            }

            static Supplier()
            {
                // Id is bound to FSupplierId, the key behind the RESOURCE SpplierID reference.
                IdProperty = SupplierType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FSupplierId" } });
            }

            public static implicit operator Supplier(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Supplier(obj);
                }
                return null;
            }
            // Properties
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            // Fields
            public static readonly DynamicProperty IdProperty;
        }
        /// <summary>
        /// Full unit view used by the capacity rows. It shares the T_BD_UNIT table with BD_UNIT but
        /// registers more fields.
        /// </summary>
        public class UNIT : NameNumberMasterIdView
        {
            // Methods
            public UNIT(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Adds Id, Precision, RoundType and the conversion-rate collection to UNITType when
            /// UNIT is first used.
            /// </summary>
            static UNIT()
            {
                IdProperty = UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FUNITID" } });
                // Precision is registered as long, so its getter must cast to long.
                PrecisionProperty = UNITType.RegisterSimpleProperty("Precision", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRECISION" } });
                RoundTypeProperty = UNITType.RegisterSimpleProperty("RoundType", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FROUNDTYPE" } });
                UNITCONVERTRATEListProperty = UNITType.RegisterCollectionProperty("UNITCONVERTRATE", UNITCONVERTRATEType, null, new object[0]);
            }

            public static implicit operator UNIT(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new UNIT(obj);
                }
                return null;
            }
            // Properties
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            public long Precision
            {
                get
                {
                    // Read-only; the stored value must be a boxed long.
                    return (long)PrecisionProperty.GetValue(base.DataEntity);
                }
            }

            public string RoundType
            {
                get
                {
                    // Read-only string; nothing here interprets it or applies any rounding.
                    return (string)RoundTypeProperty.GetValue(base.DataEntity);
                }
            }

            public DynamicObjectViewCollection<UNITCONVERTRATE> UNITCONVERTRATEList
            {
                get
                {
                    // Built once and cached without a model, as with the MATERIAL collections.
                    this._UNITCONVERTRATEList = this._UNITCONVERTRATEList ?? new DynamicObjectViewCollection<UNITCONVERTRATE>((DynamicObjectCollection)UNITCONVERTRATEListProperty.GetValue(base.DataEntity));
                    return this._UNITCONVERTRATEList;
                }
            }

            // Fields
            public static readonly DynamicProperty IdProperty;
            public static readonly DynamicProperty PrecisionProperty;
            public static readonly DynamicProperty RoundTypeProperty;
            public static readonly DynamicProperty UNITCONVERTRATEListProperty;
            private DynamicObjectViewCollection<UNITCONVERTRATE> _UNITCONVERTRATEList;
        }
        /// <summary>
        /// Conversion-rate row of a UNIT; only ConvertType is registered here.
        /// </summary>
        public class UNITCONVERTRATE : IdView
        {
            // Methods
            public UNITCONVERTRATE(DynamicObject obj) : base(obj)
            {
            }

            static UNITCONVERTRATE()
            {
                // ConvertType is read-only here and returned as a plain string.
                ConvertTypeProperty = UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCONVERTTYPE" } });
            }

            public static implicit operator UNITCONVERTRATE(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new UNITCONVERTRATE(obj);
                }
                return null;
            }
            // Properties
            public string ConvertType
            {
                get
                {
                    return (string)ConvertTypeProperty.GetValue(base.DataEntity);
                }
            }

            // Fields
            public static readonly DynamicProperty ConvertTypeProperty;
        }
        /// <summary>
        /// User reference target; it registers only Name, and Id comes from the IdView base.
        /// </summary>
        public class User : IdView
        {
            // Methods
            public User(DynamicObject obj) : base(obj)
            {
            }

            static User()
            {
                // Name is bound to FNAME and exposed read-only.
                NameProperty = UserType.RegisterSimpleProperty("Name", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FNAME" } });
            }

            public static implicit operator User(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new User(obj);
                }
                return null;
            }
            // Properties
            public string Name
            {
                get
                {
                    // Plain string read; a missing name comes back as null.
                    return (string)NameProperty.GetValue(base.DataEntity);
                }
            }

            // Fields
            public static readonly DynamicProperty NameProperty;
        }
    }
}
