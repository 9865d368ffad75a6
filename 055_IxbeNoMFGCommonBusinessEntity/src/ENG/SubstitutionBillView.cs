/*
 * Typed wrappers over the platform's DynamicObject records for a substitution bill: the outer
 * class reads and writes the bill header, and nested classes wrap its two row collections and the
 * records they reference, such as materials, units, organizations, users and auxiliary property
 * values. The outer static constructor first builds one DynamicObjectType per record kind, tagging
 * each with a table alias, and then registers the header properties. Each nested class's static
 * constructor registers its own properties onto the type the outer class built. Because those
 * constructors read the outer class's static fields, the outer initializer runs before any of
 * them. Getters read through static DynamicProperty handles and cast the result. Most header and
 * row setters call the base SetValue with a field key, while Id, Seq and the reference-object
 * setters write the property directly.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    using Kingdee.BOS;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using System;
    using System.Data;

    /// <summary>
    /// Wraps one bill header object. The header type is built on NameNumberMasterIdViewType, which
    /// matches this class's base class. Every type descriptor and property handle is static, so all
    /// instances share them. Beyond what the base keeps, an instance holds only the two lazily
    /// built row-collection wrappers.
    /// </summary>
    public class SubstitutionBillView : NameNumberMasterIdView
    {
        /// <summary>
        /// Type descriptors are created once in the static constructor and shared with the nested
        /// classes, which register their properties onto them. Each one carries a type name and a
        /// table alias. The nested class with the matching name is the view that reads objects of
        /// that type.
        /// </summary>
        protected static readonly DynamicObjectType ENG_SUBSTITUTEType;
        protected static readonly DynamicObjectType ASSISTANTDATAENTRYType;
        protected static readonly DynamicObjectType BD_AuxPty_SelectType;
        protected static readonly DynamicObjectType BD_FLEXSITEMDETAILVType;
        protected static readonly DynamicObjectType BD_UNITType;
        protected static readonly DynamicObjectType EntityType;
        protected static readonly DynamicObjectType EntityMainItemsType;
        protected static readonly DynamicObjectType MATERIALType;
        protected static readonly DynamicObjectType MaterialAuxPtyType;
        protected static readonly DynamicObjectType MaterialBaseType;
        protected static readonly DynamicObjectType MaterialProduceType;
        protected static readonly DynamicObjectType MaterialStockType;
        protected static readonly DynamicObjectType ORG_OrganizationsType;
        protected static readonly DynamicObjectType OrganizationType;
        protected static readonly DynamicObjectType UNITType;
        protected static readonly DynamicObjectType UNITCONVERTRATEType;
        protected static readonly DynamicObjectType UserType;
        /// <summary>
        /// Header property handles, assigned in the static constructor after all types exist. Each
        /// header reference comes as a pair. The object property, typed with the referenced record
        /// type, carries DbIgnoreAttribute. The long _Id property beside it carries the column
        /// alias.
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
        public static readonly DynamicProperty EntityListProperty;
        /// <summary>
        /// Row-collection wrapper cache. It stays null until EntityList is first read and is then
        /// reused by every later read on this instance.
        /// </summary>
        private DynamicObjectViewCollection<Entity> _EntityList;
        public static readonly DynamicProperty EntityMainItemsListProperty;
        /// <summary>
        /// Same cache for the EntityMainItems collection, filled on the first EntityMainItemsList
        /// read.
        /// </summary>
        private DynamicObjectViewCollection<EntityMainItems> _EntityMainItemsList;
        public static readonly DynamicProperty ForbidDateProperty;
        public static readonly DynamicProperty ForbidderIdProperty;
        public static readonly DynamicProperty ForbidderId_IdProperty;
        public static readonly DynamicProperty ForbidStatusProperty;
        public static readonly DynamicProperty IdProperty;
        public static readonly DynamicProperty ModifierIdProperty;
        public static readonly DynamicProperty ModifierId_IdProperty;
        public static readonly DynamicProperty ModifyDateProperty;
        public static readonly DynamicProperty ReplacePolicyProperty;
        public static readonly DynamicProperty ReplaceTypeProperty;
        public static readonly DynamicProperty UseOrgIdProperty;
        public static readonly DynamicProperty UseOrgId_IdProperty;

        /// <summary>
        /// Runs once, before the class is first used. Every DynamicObjectType is created before any
        /// property is registered, because header references such as ApproverId and CreateOrgId
        /// need UserType and OrganizationType as their property types. The nested static
        /// constructors also reach into these fields. Each type block follows the same pattern:
        /// type name, base type or null, a fresh DataEntityTypeFlag, and a DataEntityTypeAttribute
        /// whose Alias names the table.
        /// </summary>
        static SubstitutionBillView()
        {
            string alias = "ENG_SUBSTITUTE";
            // The header type is built on NameNumberMasterIdViewType, the same base type that this
            // class's base class NameNumberMasterIdView is tied to.
            DynamicObjectType extendDataEntityType = NameNumberMasterIdView.NameNumberMasterIdViewType;
            DataEntityTypeFlag typeSign = new DataEntityTypeFlag();
            // This alias is the header table. The aliases on the header properties registered
            // further down name its columns.
            object[] engSubstituteAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_ENG_SUBSTITUTE" } };
            ENG_SUBSTITUTEType = new DynamicObjectType(alias, extendDataEntityType, null, typeSign, engSubstituteAttributes);
            string assistantDataEntryTypeName = "ASSISTANTDATAENTRY";
            // ASSISTANTDATAENTRY is the only type here built with a null base type. Its nested
            // view likewise derives from DynamicObjectView4Model rather than from one of the name,
            // number or id views.
            DynamicObjectType assistantDataEntryBaseType = null;
            DataEntityTypeFlag assistantDataEntryTypeFlag = new DataEntityTypeFlag();
            object[] assistantDataEntryAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_BAS_ASSISTANTDATAENTRY" } };
            ASSISTANTDATAENTRYType = new DynamicObjectType(assistantDataEntryTypeName, assistantDataEntryBaseType, null, assistantDataEntryTypeFlag, assistantDataEntryAttributes);
            string bdAuxPtySelectTypeName = "BD_AuxPty_Select";
            DynamicObjectType bdAuxPtySelectBaseType = NameNumberMasterIdView.NameNumberMasterIdViewType;
            DataEntityTypeFlag bdAuxPtySelectTypeFlag = new DataEntityTypeFlag();
            object[] bdAuxPtySelectAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_BD_FLEXAUXPROPERTY" } };
            BD_AuxPty_SelectType = new DynamicObjectType(bdAuxPtySelectTypeName, bdAuxPtySelectBaseType, null, bdAuxPtySelectTypeFlag, bdAuxPtySelectAttributes);
            string bdFlexSItemDetailVTypeName = "BD_FLEXSITEMDETAILV";
            // BD_FLEXSITEMDETAILV, the two row types, the four material sub-record types,
            // UNITCONVERTRATE and User are built on IdViewType, so their nested views derive from
            // IdView.
            DynamicObjectType bdFlexSItemDetailVBaseType = IdView.IdViewType;
            DataEntityTypeFlag bdFlexSItemDetailVTypeFlag = new DataEntityTypeFlag();
            object[] bdFlexSItemDetailVAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_BD_FLEXSITEMDETAILV" } };
            BD_FLEXSITEMDETAILVType = new DynamicObjectType(bdFlexSItemDetailVTypeName, bdFlexSItemDetailVBaseType, null, bdFlexSItemDetailVTypeFlag, bdFlexSItemDetailVAttributes);
            string bdUnitTypeName = "BD_UNIT";
            DynamicObjectType bdUnitBaseType = NameNumberMasterIdView.NameNumberMasterIdViewType;
            DataEntityTypeFlag bdUnitTypeFlag = new DataEntityTypeFlag();
            object[] bdUnitAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_BD_UNIT" } };
            BD_UNITType = new DynamicObjectType(bdUnitTypeName, bdUnitBaseType, null, bdUnitTypeFlag, bdUnitAttributes);
            string entityTypeName = "Entity";
            // Entity and EntityMainItems are the bill's two row types, each mapped to its own
            // table. They are attached to the header as collection properties further down, not as
            // base types.
            DynamicObjectType entityBaseType = IdView.IdViewType;
            DataEntityTypeFlag entityTypeFlag = new DataEntityTypeFlag();
            object[] entityAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_ENG_SUBSTITUTESUBITEMS" } };
            EntityType = new DynamicObjectType(entityTypeName, entityBaseType, null, entityTypeFlag, entityAttributes);
            string entityMainItemsTypeName = "EntityMainItems";
            DynamicObjectType entityMainItemsBaseType = IdView.IdViewType;
            DataEntityTypeFlag entityMainItemsTypeFlag = new DataEntityTypeFlag();
            object[] entityMainItemsAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_ENG_SUBSTITUTEMAINITEMS" } };
            EntityMainItemsType = new DynamicObjectType(entityMainItemsTypeName, entityMainItemsBaseType, null, entityMainItemsTypeFlag, entityMainItemsAttributes);
            string materialTypeName = "MATERIAL";
            DynamicObjectType materialBaseType = NameNumberMasterIdView.NameNumberMasterIdViewType;
            DataEntityTypeFlag materialTypeFlag = new DataEntityTypeFlag();
            object[] materialAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_BD_MATERIAL" } };
            MATERIALType = new DynamicObjectType(materialTypeName, materialBaseType, null, materialTypeFlag, materialAttributes);
            string materialAuxPtyTypeName = "MaterialAuxPty";
            DynamicObjectType materialAuxPtyBaseType = IdView.IdViewType;
            DataEntityTypeFlag materialAuxPtyTypeFlag = new DataEntityTypeFlag();
            object[] materialAuxPtyAttributes = new object[] { new DataEntityTypeAttribute { Alias = "t_BD_MaterialAuxPty" } };
            MaterialAuxPtyType = new DynamicObjectType(materialAuxPtyTypeName, materialAuxPtyBaseType, null, materialAuxPtyTypeFlag, materialAuxPtyAttributes);
            string materialBaseTypeName = "MaterialBase";
            DynamicObjectType materialBaseBaseType = IdView.IdViewType;
            DataEntityTypeFlag materialBaseTypeFlag = new DataEntityTypeFlag();
            object[] materialBaseAttributes = new object[] { new DataEntityTypeAttribute { Alias = "t_BD_MaterialBase" } };
            MaterialBaseType = new DynamicObjectType(materialBaseTypeName, materialBaseBaseType, null, materialBaseTypeFlag, materialBaseAttributes);
            string materialProduceTypeName = "MaterialProduce";
            DynamicObjectType materialProduceBaseType = IdView.IdViewType;
            DataEntityTypeFlag materialProduceTypeFlag = new DataEntityTypeFlag();
            object[] materialProduceAttributes = new object[] { new DataEntityTypeAttribute { Alias = "t_BD_MaterialProduce" } };
            MaterialProduceType = new DynamicObjectType(materialProduceTypeName, materialProduceBaseType, null, materialProduceTypeFlag, materialProduceAttributes);
            string materialStockTypeName = "MaterialStock";
            DynamicObjectType materialStockBaseType = IdView.IdViewType;
            DataEntityTypeFlag materialStockTypeFlag = new DataEntityTypeFlag();
            object[] materialStockAttributes = new object[] { new DataEntityTypeAttribute { Alias = "t_BD_MaterialStock" } };
            MaterialStockType = new DynamicObjectType(materialStockTypeName, materialStockBaseType, null, materialStockTypeFlag, materialStockAttributes);
            string orgOrganizationsTypeName = "ORG_Organizations";
            // Both organization types are built on NameNumberViewType, not the master-id variant
            // that units and materials use.
            DynamicObjectType orgOrganizationsBaseType = NameNumberView.NameNumberViewType;
            DataEntityTypeFlag orgOrganizationsTypeFlag = new DataEntityTypeFlag();
            object[] orgOrganizationsAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_ORG_Organizations" } };
            ORG_OrganizationsType = new DynamicObjectType(orgOrganizationsTypeName, orgOrganizationsBaseType, null, orgOrganizationsTypeFlag, orgOrganizationsAttributes);
            string organizationTypeName = "Organization";
            DynamicObjectType organizationBaseType = NameNumberView.NameNumberViewType;
            DataEntityTypeFlag organizationTypeFlag = new DataEntityTypeFlag();
            // Organization uses the same table alias as ORG_Organizations but is a separate type
            // object. Header organization references use Organization, while MATERIAL.UseOrgId
            // uses ORG_Organizations.
            object[] organizationAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_ORG_Organizations" } };
            OrganizationType = new DynamicObjectType(organizationTypeName, organizationBaseType, null, organizationTypeFlag, organizationAttributes);
            string unitTypeName = "UNIT";
            DynamicObjectType unitBaseType = NameNumberMasterIdView.NameNumberMasterIdViewType;
            DataEntityTypeFlag unitTypeFlag = new DataEntityTypeFlag();
            // UNIT shares its table alias with BD_UNIT. Row unit references use UNIT, which adds
            // Precision, RoundType and conversion-rate rows. The material sub-records use BD_UNIT,
            // which registers only Id.
            object[] unitAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_BD_UNIT" } };
            UNITType = new DynamicObjectType(unitTypeName, unitBaseType, null, unitTypeFlag, unitAttributes);
            string unitConvertRateTypeName = "UNITCONVERTRATE";
            DynamicObjectType unitConvertRateBaseType = IdView.IdViewType;
            DataEntityTypeFlag unitConvertRateTypeFlag = new DataEntityTypeFlag();
            object[] unitConvertRateAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_BD_UNITCONVERTRATE" } };
            UNITCONVERTRATEType = new DynamicObjectType(unitConvertRateTypeName, unitConvertRateBaseType, null, unitConvertRateTypeFlag, unitConvertRateAttributes);
            string userTypeName = "User";
            DynamicObjectType userBaseType = IdView.IdViewType;
            DataEntityTypeFlag userTypeFlag = new DataEntityTypeFlag();
            object[] userAttributes = new object[] { new DataEntityTypeAttribute { Alias = "T_SEC_user" } };
            UserType = new DynamicObjectType(userTypeName, userBaseType, null, userTypeFlag, userAttributes);
            // Header properties are registered from here on. Every date is typed DateTime?, so the
            // getters' casts accept a null value instead of failing to unbox.
            ApproveDateProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ApproveDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAPPROVEDATE" } });
            // The object side of a reference pair has no column alias and is tagged
            // DbIgnoreAttribute. The id lands in FAPPROVERID through the ApproverId_Id property on
            // the next line.
            ApproverIdProperty = ENG_SUBSTITUTEType.RegisterComplexProperty("ApproverId", UserType, false, new object[] { new DbIgnoreAttribute() });
            ApproverId_IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ApproverId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAPPROVERID" } });
            CreateDateProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("CreateDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATEDATE" } });
            CreateOrgIdProperty = ENG_SUBSTITUTEType.RegisterComplexProperty("CreateOrgId", OrganizationType, false, new object[] { new DbIgnoreAttribute() });
            CreateOrgId_IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("CreateOrgId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATEORGID" } });
            CreatorIdProperty = ENG_SUBSTITUTEType.RegisterComplexProperty("CreatorId", UserType, false, new object[] { new DbIgnoreAttribute() });
            CreatorId_IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("CreatorId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATORID" } });
            // Description is a LocaleValue. Unlike the other simple header properties, it carries
            // DbIgnoreAttribute as well as its column alias. LocaleValue properties on the nested
            // types (FDataValue, MEMO, Specification) follow the same pattern.
            DescriptionProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("Description", typeof(LocaleValue), null, false, new object[] { new SimplePropertyAttribute { Alias = "FDESCRIPTION" }, new DbIgnoreAttribute() });
            // DocumentStatus, ForbidStatus, ReplacePolicy and ReplaceType are plain strings.
            // Nothing in this class limits their values, and whatever a caller sets is passed on
            // to the base SetValue.
            DocumentStatusProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FDOCUMENTSTATUS" } });
            // The row collections are registered under the names Entity and EntityMainItems with
            // no attributes. Their table aliases come from the row types created above.
            EntityListProperty = ENG_SUBSTITUTEType.RegisterCollectionProperty("Entity", EntityType, null, new object[0]);
            EntityMainItemsListProperty = ENG_SUBSTITUTEType.RegisterCollectionProperty("EntityMainItems", EntityMainItemsType, null, new object[0]);
            ForbidDateProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ForbidDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFORBIDDATE" } });
            ForbidderIdProperty = ENG_SUBSTITUTEType.RegisterComplexProperty("ForbidderId", UserType, false, new object[] { new DbIgnoreAttribute() });
            ForbidderId_IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ForbidderId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFORBIDDERID" } });
            ForbidStatusProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ForbidStatus", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFORBIDSTATUS" } });
            // Id is the only header property whose SimplePropertyAttribute is built with true.
            // Every nested type that registers its own Id does the same.
            IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FID" } });
            ModifierIdProperty = ENG_SUBSTITUTEType.RegisterComplexProperty("ModifierId", UserType, false, new object[] { new DbIgnoreAttribute() });
            ModifierId_IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ModifierId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMODIFIERID" } });
            ModifyDateProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ModifyDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMODIFYDATE" } });
            ReplacePolicyProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ReplacePolicy", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FREPLACEPOLICY" } });
            ReplaceTypeProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("ReplaceType", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FREPLACETYPE" } });
            UseOrgIdProperty = ENG_SUBSTITUTEType.RegisterComplexProperty("UseOrgId", OrganizationType, false, new object[] { new DbIgnoreAttribute() });
            UseOrgId_IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUSEORGID" } });
        }

        /// <summary>
        /// Wraps an existing object. The getters read it through the header's DynamicProperty
        /// handles, so it should be an object of ENG_SUBSTITUTEType.
        /// </summary>
        public SubstitutionBillView(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Also hands the form model to the base. EntityList and EntityMainItemsList later pass
        /// base.Model into DynamicObjectViewCollection4Model.
        /// </summary>
        public SubstitutionBillView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be assigned or cast directly to this view. Null maps to null. Any
        /// other object gets a new wrapper on each conversion, so converting the same object twice
        /// yields two views with separate row-collection caches.
        /// </summary>
        public static implicit operator SubstitutionBillView(DynamicObject obj)
        {
            if (obj != null)
            {
                return new SubstitutionBillView(obj);
            }
            return null;
        }

        /// <summary>
        /// The getter returns null when the property holds null. The setter passes the field key
        /// FApproveDate, which is spelled differently from the column alias FAPPROVEDATE, to the
        /// base SetValue.
        /// </summary>
        public DateTime? ApproveDate
        {
            get
            {
                return (DateTime?) ApproveDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ApproveDateProperty, "FApproveDate", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only. To change the approver, set ApproverId_Id, which writes only the id property.
        /// This getter reads the separate object property.
        /// </summary>
        public User ApproverId
        {
            get
            {
                // GetValue returns object, so the inner cast to DynamicObject is needed for the
                // implicit User operator to apply. A null object property comes back as a null
                // User.
                return (User) (DynamicObject) ApproverIdProperty.GetValue(base.DataEntity);
            }
        }

        /// <summary>
        /// Unboxes the stored value as long. The cast throws if the property holds null or a boxed
        /// value of another type.
        /// </summary>
        public long ApproverId_Id
        {
            get
            {
                return (long) ApproverId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ApproverId_IdProperty, "FApproverId", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Same nullable-date pattern as ApproveDate, with field key FCreateDate.
        /// </summary>
        public DateTime? CreateDate
        {
            get
            {
                return (DateTime?) CreateDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(CreateDateProperty, "FCreateDate", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only organization that created the bill, wrapped through the Organization operator.
        /// A null object property yields null.
        /// </summary>
        public Organization CreateOrgId
        {
            get
            {
                return (Organization) (DynamicObject) CreateOrgIdProperty.GetValue(base.DataEntity);
            }
        }

        /// <summary>
        /// The settable side of the creating organization. It writes through the base SetValue
        /// under key FCreateOrgId, and column FCREATEORGID holds the value.
        /// </summary>
        public long CreateOrgId_Id
        {
            get
            {
                return (long) CreateOrgId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(CreateOrgId_IdProperty, "FCreateOrgId", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only creator user view, one of four header references that share UserType.
        /// </summary>
        public User CreatorId
        {
            get
            {
                return (User) (DynamicObject) CreatorIdProperty.GetValue(base.DataEntity);
            }
        }

        /// <summary>
        /// Long id of the creating user. Like the other _Id getters, it requires a boxed long to be
        /// present.
        /// </summary>
        public long CreatorId_Id
        {
            get
            {
                return (long) CreatorId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(CreatorId_IdProperty, "FCreatorId", base.DataEntity, value);
            }
        }

        /// <summary>
        /// The LocaleValue cast passes a null property value through as null. The setter uses field
        /// key FDescription.
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                return (LocaleValue) DescriptionProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(DescriptionProperty, "FDescription", base.DataEntity, value);
            }
        }

        /// <summary>
        /// The status string is read and written as is. The setter goes through the base SetValue
        /// with key FDocumentStatus.
        /// </summary>
        public string DocumentStatus
        {
            get
            {
                return (string) DocumentStatusProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(DocumentStatusProperty, "FDocumentStatus", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Wrapper for the Entity rows, built lazily and then cached on this instance.
        /// </summary>
        public DynamicObjectViewCollection<Entity> EntityList
        {
            get
            {
                // On the first read, this wraps the header's raw DynamicObjectCollection together
                // with the form model and the entity key FEntity. Later reads skip the right-hand
                // side of ?? and return the cached wrapper.
                this._EntityList = this._EntityList ?? new DynamicObjectViewCollection4Model<Entity>(base.Model, "FEntity", (DynamicObjectCollection) EntityListProperty.GetValue(base.DataEntity));
                return this._EntityList;
            }
        }

        /// <summary>
        /// Wrapper for the EntityMainItems rows, built lazily and cached the same way as
        /// EntityList.
        /// </summary>
        public DynamicObjectViewCollection<EntityMainItems> EntityMainItemsList
        {
            get
            {
                // Uses entity key FEntityMainItems. The cast assumes the registered collection
                // property returns a DynamicObjectCollection.
                this._EntityMainItemsList = this._EntityMainItemsList ?? new DynamicObjectViewCollection4Model<EntityMainItems>(base.Model, "FEntityMainItems", (DynamicObjectCollection) EntityMainItemsListProperty.GetValue(base.DataEntity));
                return this._EntityMainItemsList;
            }
        }

        /// <summary>
        /// Nullable date with key FForbidDate. It is independent of ForbidStatus, and no code here
        /// keeps the two consistent.
        /// </summary>
        public DateTime? ForbidDate
        {
            get
            {
                return (DateTime?) ForbidDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ForbidDateProperty, "FForbidDate", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only forbidding user. It is wrapped through the User operator, so null stays null.
        /// </summary>
        public User ForbidderId
        {
            get
            {
                return (User) (DynamicObject) ForbidderIdProperty.GetValue(base.DataEntity);
            }
        }

        /// <summary>
        /// Long id of the forbidding user, written under key FForbidderId to column FFORBIDDERID.
        /// </summary>
        public long ForbidderId_Id
        {
            get
            {
                return (long) ForbidderId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ForbidderId_IdProperty, "FForbidderId", base.DataEntity, value);
            }
        }

        /// <summary>
        /// String status with key FForbidStatus. Its values are not checked here.
        /// </summary>
        public string ForbidStatus
        {
            get
            {
                return (string) ForbidStatusProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ForbidStatusProperty, "FForbidStatus", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Bill identifier mapped to FID.
        /// </summary>
        public long Id
        {
            get
            {
                return (long) IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Unlike the other header setters, Id writes straight through IdProperty.SetValue
                // and does not call the base SetValue, so no field key is involved.
                IdProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only last-modifying user, wrapped through the User operator.
        /// </summary>
        public User ModifierId
        {
            get
            {
                return (User) (DynamicObject) ModifierIdProperty.GetValue(base.DataEntity);
            }
        }

        /// <summary>
        /// Long id of the last modifier, written under key FModifierId.
        /// </summary>
        public long ModifierId_Id
        {
            get
            {
                return (long) ModifierId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ModifierId_IdProperty, "FModifierId", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Nullable date with key FModifyDate. Nothing here updates it when other properties
        /// change.
        /// </summary>
        public DateTime? ModifyDate
        {
            get
            {
                return (DateTime?) ModifyDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ModifyDateProperty, "FModifyDate", base.DataEntity, value);
            }
        }

        /// <summary>
        /// String policy value with key FReplacePolicy, column FREPLACEPOLICY. It is not validated.
        /// </summary>
        public string ReplacePolicy
        {
            get
            {
                return (string) ReplacePolicyProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ReplacePolicyProperty, "FReplacePolicy", base.DataEntity, value);
            }
        }

        /// <summary>
        /// String type value with key FReplaceType, column FREPLACETYPE. It is not validated.
        /// </summary>
        public string ReplaceType
        {
            get
            {
                return (string) ReplaceTypeProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ReplaceTypeProperty, "FReplaceType", base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only using organization, typed Organization like CreateOrgId.
        /// </summary>
        public Organization UseOrgId
        {
            get
            {
                return (Organization) (DynamicObject) UseOrgIdProperty.GetValue(base.DataEntity);
            }
        }

        /// <summary>
        /// Long id of the using organization, written under key FUseOrgId.
        /// </summary>
        public long UseOrgId_Id
        {
            get
            {
                return (long) UseOrgId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(UseOrgId_IdProperty, "FUseOrgId", base.DataEntity, value);
            }
        }

        /// <summary>
        /// View over ASSISTANTDATAENTRYType objects, the target of BD_FLEXSITEMDETAILV.F100002. Its
        /// Id is a string mapped to FEntryID, matching the string-typed F100002_Id.
        /// </summary>
        public class ASSISTANTDATAENTRY : DynamicObjectView4Model
        {
            public static readonly DynamicProperty FDataValueProperty;
            public static readonly DynamicProperty FNumberProperty;
            public static readonly DynamicProperty IdProperty;

            /// <summary>
            /// Registers onto the type created by the outer static constructor. Reading
            /// SubstitutionBillView.ASSISTANTDATAENTRYType makes the outer class initialize first.
            /// </summary>
            static ASSISTANTDATAENTRY()
            {
                FDataValueProperty = SubstitutionBillView.ASSISTANTDATAENTRYType.RegisterSimpleProperty("FDataValue", typeof(LocaleValue), null, false, new object[] { new SimplePropertyAttribute { Alias = "FDATAVALUE" }, new DbIgnoreAttribute() });
                FNumberProperty = SubstitutionBillView.ASSISTANTDATAENTRYType.RegisterSimpleProperty("FNumber", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FNUMBER" } });
                IdProperty = SubstitutionBillView.ASSISTANTDATAENTRYType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FEntryID" } });
            }

            public ASSISTANTDATAENTRY(DynamicObject obj) : base(obj)
            {
            }

            public ASSISTANTDATAENTRY(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Null maps to null. Otherwise each conversion creates a new wrapper around the given
            /// object.
            /// </summary>
            public static implicit operator SubstitutionBillView.ASSISTANTDATAENTRY(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.ASSISTANTDATAENTRY(obj);
                }
                return null;
            }

            /// <summary>
            /// All three setters in this class write straight to the DynamicProperty, with no field
            /// key.
            /// </summary>
            public LocaleValue FDataValue
            {
                get
                {
                    return (LocaleValue) FDataValueProperty.GetValue(base.DataEntity);
                }
                set
                {
                    FDataValueProperty.SetValue(base.DataEntity, value);
                }
            }

            public string FNumber
            {
                get
                {
                    return (string) FNumberProperty.GetValue(base.DataEntity);
                }
                set
                {
                    FNumberProperty.SetValue(base.DataEntity, value);
                }
            }

            /// <summary>
            /// A string identifier, unlike the long Id of every other nested type that registers
            /// one.
            /// </summary>
            public string Id
            {
                get
                {
                    return (string) IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    IdProperty.SetValue(base.DataEntity, value);
                }
            }
        }

        /// <summary>
        /// Read-only view for the auxiliary property record that MaterialAuxPty.AuxPropertyId
        /// points to. It registers only Id, mapped to FID.
        /// </summary>
        public class BD_AuxPty_Select : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty;

            static BD_AuxPty_Select()
            {
                IdProperty = SubstitutionBillView.BD_AuxPty_SelectType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FID" } });
            }

            public BD_AuxPty_Select(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.BD_AuxPty_Select(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.BD_AuxPty_Select(obj);
                }
                return null;
            }

            /// <summary>
            /// Getter only. The value is unboxed as long, so a missing value throws.
            /// </summary>
            public long Id
            {
                get
                {
                    return (long) IdProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// View used for the auxiliary reference of both row types, Entity.SubAuxPropID and
        /// EntityMainItems.AuxPropID. All of its setters write directly to the DynamicProperty,
        /// with no field key.
        /// </summary>
        public class BD_FLEXSITEMDETAILV : IdView
        {
            public static readonly DynamicProperty F100001Property;
            public static readonly DynamicProperty F100002Property;
            public static readonly DynamicProperty F100002_IdProperty;
            public static readonly DynamicProperty OPCODEProperty;

            static BD_FLEXSITEMDETAILV()
            {
                // F100001 is a string mapped to FF100001. F100002 is a reference pair whose object
                // side is typed ASSISTANTDATAENTRYType and whose string _Id side is mapped to
                // FF100002.
                F100001Property = SubstitutionBillView.BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("F100001", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FF100001" } });
                F100002Property = SubstitutionBillView.BD_FLEXSITEMDETAILVType.RegisterComplexProperty("F100002", SubstitutionBillView.ASSISTANTDATAENTRYType, false, new object[] { new DbIgnoreAttribute() });
                F100002_IdProperty = SubstitutionBillView.BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("F100002_Id", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FF100002" } });
                // OPCODE is a plain string column, FOPCODE, with no checks.
                OPCODEProperty = SubstitutionBillView.BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("OPCODE", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FOPCODE" } });
            }

            public BD_FLEXSITEMDETAILV(DynamicObject obj) : base(obj)
            {
            }

            public BD_FLEXSITEMDETAILV(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator SubstitutionBillView.BD_FLEXSITEMDETAILV(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.BD_FLEXSITEMDETAILV(obj);
                }
                return null;
            }

            public string F100001
            {
                get
                {
                    return (string) F100001Property.GetValue(base.DataEntity);
                }
                set
                {
                    F100001Property.SetValue(base.DataEntity, value);
                }
            }

            /// <summary>
            /// Reads the reference as an ASSISTANTDATAENTRY view, or null.
            /// </summary>
            public SubstitutionBillView.ASSISTANTDATAENTRY F100002
            {
                get
                {
                    return (SubstitutionBillView.ASSISTANTDATAENTRY) (DynamicObject) F100002Property.GetValue(base.DataEntity);
                }
                set
                {
                    // Stores the given view's DataEntity, or null for a null view. Only the object
                    // property changes, and F100002_Id is written only by its own setter.
                    F100002Property.SetValue(base.DataEntity, (value == null) ? null : value.DataEntity);
                }
            }

            public string F100002_Id
            {
                get
                {
                    return (string) F100002_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    F100002_IdProperty.SetValue(base.DataEntity, value);
                }
            }

            public string OPCODE
            {
                get
                {
                    return (string) OPCODEProperty.GetValue(base.DataEntity);
                }
                set
                {
                    OPCODEProperty.SetValue(base.DataEntity, value);
                }
            }
        }

        /// <summary>
        /// Unit view used by the material sub-records for base, BOM and stock units. It registers
        /// only Id, keyed by FUNITID, in addition to what its base type provides.
        /// </summary>
        public class BD_UNIT : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty;

            static BD_UNIT()
            {
                IdProperty = SubstitutionBillView.BD_UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FUNITID" } });
            }

            public BD_UNIT(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.BD_UNIT(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.BD_UNIT(obj);
                }
                return null;
            }

            public long Id
            {
                get
                {
                    return (long) IdProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// One row of the Entity collection, mapped to its own table. Each reference field is a
        /// read-only object view plus a settable long _Id, except SubAuxPropID, which also has a
        /// setter. Field keys carry a Sub prefix while column aliases do not. For example, SubQty
        /// uses key FSubQty but column FQTY.
        /// </summary>
        public class Entity : IdView
        {
            public static readonly DynamicProperty EffectDateProperty;
            public static readonly DynamicProperty ExpireDateProperty;
            public static readonly DynamicProperty MEMOProperty;
            public static readonly DynamicProperty PriorityProperty;
            public static readonly DynamicProperty SeqProperty;
            public static readonly DynamicProperty SubAuxPropIDProperty;
            public static readonly DynamicProperty SubAuxPropID_IdProperty;
            public static readonly DynamicProperty SubBaseQtyProperty;
            public static readonly DynamicProperty SubBaseUnitIDProperty;
            public static readonly DynamicProperty SubBaseUnitID_IdProperty;
            public static readonly DynamicProperty SubIsKeyItemProperty;
            public static readonly DynamicProperty SubMaterialIDProperty;
            public static readonly DynamicProperty SubMaterialID_IdProperty;
            public static readonly DynamicProperty SubQtyProperty;
            public static readonly DynamicProperty SubUnitIDProperty;
            public static readonly DynamicProperty SubUnitID_IdProperty;

            /// <summary>
            /// Row properties are registered onto EntityType when Entity is first used. The
            /// header's EntityListProperty was registered in the outer static constructor, with
            /// EntityType as its item type, before this point.
            /// </summary>
            static Entity()
            {
                EffectDateProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("EffectDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FEFFECTDATE" } });
                ExpireDateProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("ExpireDate", typeof(DateTime?), null, false, new object[] { new SimplePropertyAttribute { Alias = "FEXPIREDATE" } });
                MEMOProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("MEMO", typeof(LocaleValue), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMEMO" }, new DbIgnoreAttribute() });
                // Priority is a long while Seq is an int. Neither has a range check here.
                PriorityProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("Priority", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRIORITY" } });
                SeqProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("Seq", typeof(int), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSeq" } });
                SubAuxPropIDProperty = SubstitutionBillView.EntityType.RegisterComplexProperty("SubAuxPropID", SubstitutionBillView.BD_FLEXSITEMDETAILVType, false, new object[] { new DbIgnoreAttribute() });
                SubAuxPropID_IdProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("SubAuxPropID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAUXPROPID" } });
                SubBaseQtyProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("SubBaseQty", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEQTY" } });
                SubBaseUnitIDProperty = SubstitutionBillView.EntityType.RegisterComplexProperty("SubBaseUnitID", SubstitutionBillView.UNITType, false, new object[] { new DbIgnoreAttribute() });
                SubBaseUnitID_IdProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("SubBaseUnitID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEUNITID" } });
                // The property type is bool, but the column is declared DbType.StringFixedLength.
                // IsKeyItem, IsEnable1 and IsExpParToFlot use the same pairing.
                SubIsKeyItemProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("SubIsKeyItem", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISKEYITEM", DbType = DbType.StringFixedLength } });
                SubMaterialIDProperty = SubstitutionBillView.EntityType.RegisterComplexProperty("SubMaterialID", SubstitutionBillView.MATERIALType, false, new object[] { new DbIgnoreAttribute() });
                SubMaterialID_IdProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("SubMaterialID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMATERIALID" } });
                SubQtyProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("SubQty", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FQTY" } });
                SubUnitIDProperty = SubstitutionBillView.EntityType.RegisterComplexProperty("SubUnitID", SubstitutionBillView.UNITType, false, new object[] { new DbIgnoreAttribute() });
                SubUnitID_IdProperty = SubstitutionBillView.EntityType.RegisterSimpleProperty("SubUnitID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUNITID" } });
            }

            public Entity(DynamicObject obj) : base(obj)
            {
            }

            public Entity(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Used by EntityList's typed items and by casts from raw rows. Null maps to null, and
            /// any other row gets a fresh wrapper.
            /// </summary>
            public static implicit operator SubstitutionBillView.Entity(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.Entity(obj);
                }
                return null;
            }

            /// <summary>
            /// Nullable date with key FEffectDate. No check ties it to ExpireDate, and either date
            /// may be null.
            /// </summary>
            public DateTime? EffectDate
            {
                get
                {
                    return (DateTime?) EffectDateProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(EffectDateProperty, "FEffectDate", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Nullable date with key FExpireDate. An expire date earlier than the effect date is
            /// not rejected here.
            /// </summary>
            public DateTime? ExpireDate
            {
                get
                {
                    return (DateTime?) ExpireDateProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ExpireDateProperty, "FExpireDate", base.DataEntity, value);
                }
            }

            /// <summary>
            /// LocaleValue memo written under key FMemo. Its registration carries DbIgnoreAttribute
            /// like the other LocaleValue properties.
            /// </summary>
            public LocaleValue MEMO
            {
                get
                {
                    return (LocaleValue) MEMOProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(MEMOProperty, "FMemo", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Unboxed as long. The setter uses key FPriority, and any long is accepted.
            /// </summary>
            public long Priority
            {
                get
                {
                    return (long) PriorityProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(PriorityProperty, "FPriority", base.DataEntity, value);
                }
            }

            public int Seq
            {
                get
                {
                    return (int) SeqProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Seq bypasses the base SetValue and writes the property directly, like the
                    // header's Id.
                    SeqProperty.SetValue(base.DataEntity, value);
                }
            }

            /// <summary>
            /// Settable reference to the auxiliary record, read through the BD_FLEXSITEMDETAILV
            /// operator.
            /// </summary>
            public SubstitutionBillView.BD_FLEXSITEMDETAILV SubAuxPropID
            {
                get
                {
                    return (SubstitutionBillView.BD_FLEXSITEMDETAILV) (DynamicObject) SubAuxPropIDProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Stores the view's DataEntity, or null. SubAuxPropID_Id is not touched by
                    // this setter.
                    SubAuxPropIDProperty.SetValue(base.DataEntity, (value == null) ? null : value.DataEntity);
                }
            }

            /// <summary>
            /// Key FSubAuxPropID, column FAUXPROPID. The id is a long, while the referenced type's
            /// own F100002_Id is a string.
            /// </summary>
            public long SubAuxPropID_Id
            {
                get
                {
                    return (long) SubAuxPropID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SubAuxPropID_IdProperty, "FSubAuxPropID", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Decimal base quantity under key FSubBaseQty, column FBASEQTY. Nothing here
            /// recomputes it from SubQty or the unit conversion rates.
            /// </summary>
            public decimal SubBaseQty
            {
                get
                {
                    return (decimal) SubBaseQtyProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SubBaseQtyProperty, "FSubBaseQty", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only UNIT view. SubBaseUnitID_Id is the settable side.
            /// </summary>
            public SubstitutionBillView.UNIT SubBaseUnitID
            {
                get
                {
                    return (SubstitutionBillView.UNIT) (DynamicObject) SubBaseUnitIDProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Key FSubBaseUnitID, column FBASEUNITID. Unboxing throws if the value is not a long.
            /// </summary>
            public long SubBaseUnitID_Id
            {
                get
                {
                    return (long) SubBaseUnitID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SubBaseUnitID_IdProperty, "FSubBaseUnitID", base.DataEntity, value);
                }
            }

            public bool SubIsKeyItem
            {
                get
                {
                    // Unboxes a bool. The property type is bool even though the column is
                    // fixed-length text.
                    return (bool) SubIsKeyItemProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SubIsKeyItemProperty, "FSubIsKeyItem", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only MATERIAL view of the substitute material. Set SubMaterialID_Id to change
            /// it.
            /// </summary>
            public SubstitutionBillView.MATERIAL SubMaterialID
            {
                get
                {
                    return (SubstitutionBillView.MATERIAL) (DynamicObject) SubMaterialIDProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Key FSubMaterialID, column FMATERIALID.
            /// </summary>
            public long SubMaterialID_Id
            {
                get
                {
                    return (long) SubMaterialID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SubMaterialID_IdProperty, "FSubMaterialID", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Decimal quantity under key FSubQty, column FQTY. Zero and negative values are not
            /// rejected here.
            /// </summary>
            public decimal SubQty
            {
                get
                {
                    return (decimal) SubQtyProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SubQtyProperty, "FSubQty", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only UNIT view for the row's unit. SubUnitID_Id is the settable side.
            /// </summary>
            public SubstitutionBillView.UNIT SubUnitID
            {
                get
                {
                    return (SubstitutionBillView.UNIT) (DynamicObject) SubUnitIDProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Key FSubUnitID, column FUNITID, which is the same column name used by the UNIT and
            /// BD_UNIT Id properties in their own tables.
            /// </summary>
            public long SubUnitID_Id
            {
                get
                {
                    return (long) SubUnitID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SubUnitID_IdProperty, "FSubUnitID", base.DataEntity, value);
                }
            }
        }

        /// <summary>
        /// One row of the EntityMainItems collection. It mirrors Entity without the Sub prefix and
        /// without the effect and expire dates, memo or priority. Both row types use the same
        /// column aliases, such as FMATERIALID, FQTY and FBASEQTY, inside their own tables.
        /// </summary>
        public class EntityMainItems : IdView
        {
            public static readonly DynamicProperty AuxPropIDProperty;
            public static readonly DynamicProperty AuxPropID_IdProperty;
            public static readonly DynamicProperty BaseQtyProperty;
            public static readonly DynamicProperty BaseUnitidProperty;
            public static readonly DynamicProperty BaseUnitid_IdProperty;
            public static readonly DynamicProperty IsKeyItemProperty;
            public static readonly DynamicProperty MaterialIDProperty;
            public static readonly DynamicProperty MaterialID_IdProperty;
            public static readonly DynamicProperty QtyProperty;
            public static readonly DynamicProperty SeqProperty;
            public static readonly DynamicProperty UnitIDProperty;
            public static readonly DynamicProperty UnitID_IdProperty;

            /// <summary>
            /// Registers onto EntityMainItemsType when EntityMainItems is first used. This happens
            /// after the header has registered its collection property for these rows.
            /// </summary>
            static EntityMainItems()
            {
                AuxPropIDProperty = SubstitutionBillView.EntityMainItemsType.RegisterComplexProperty("AuxPropID", SubstitutionBillView.BD_FLEXSITEMDETAILVType, false, new object[] { new DbIgnoreAttribute() });
                AuxPropID_IdProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("AuxPropID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAUXPROPID" } });
                BaseQtyProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("BaseQty", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEQTY" } });
                BaseUnitidProperty = SubstitutionBillView.EntityMainItemsType.RegisterComplexProperty("BaseUnitid", SubstitutionBillView.UNITType, false, new object[] { new DbIgnoreAttribute() });
                BaseUnitid_IdProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("BaseUnitid_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEUNITID" } });
                IsKeyItemProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("IsKeyItem", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISKEYITEM", DbType = DbType.StringFixedLength } });
                MaterialIDProperty = SubstitutionBillView.EntityMainItemsType.RegisterComplexProperty("MaterialID", SubstitutionBillView.MATERIALType, false, new object[] { new DbIgnoreAttribute() });
                MaterialID_IdProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("MaterialID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMATERIALID" } });
                QtyProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("Qty", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FQTY" } });
                SeqProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("Seq", typeof(int), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSeq" } });
                UnitIDProperty = SubstitutionBillView.EntityMainItemsType.RegisterComplexProperty("UnitID", SubstitutionBillView.UNITType, false, new object[] { new DbIgnoreAttribute() });
                UnitID_IdProperty = SubstitutionBillView.EntityMainItemsType.RegisterSimpleProperty("UnitID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUNITID" } });
            }

            public EntityMainItems(DynamicObject obj) : base(obj)
            {
            }

            public EntityMainItems(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator SubstitutionBillView.EntityMainItems(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.EntityMainItems(obj);
                }
                return null;
            }

            /// <summary>
            /// Settable reference to the auxiliary record. The getter wraps through the
            /// BD_FLEXSITEMDETAILV operator.
            /// </summary>
            public SubstitutionBillView.BD_FLEXSITEMDETAILV AuxPropID
            {
                get
                {
                    return (SubstitutionBillView.BD_FLEXSITEMDETAILV) (DynamicObject) AuxPropIDProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Stores the view's DataEntity, or null. AuxPropID_Id is written only by its
                    // own setter.
                    AuxPropIDProperty.SetValue(base.DataEntity, (value == null) ? null : value.DataEntity);
                }
            }

            /// <summary>
            /// Key FAuxPropID, column FAUXPROPID.
            /// </summary>
            public long AuxPropID_Id
            {
                get
                {
                    return (long) AuxPropID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(AuxPropID_IdProperty, "FAuxPropID", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Decimal base quantity under key FBaseQty. It is not derived from Qty here.
            /// </summary>
            public decimal BaseQty
            {
                get
                {
                    return (decimal) BaseQtyProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(BaseQtyProperty, "FBaseQty", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only UNIT view. The property name ends in lower-case id, while its setter key
            /// on BaseUnitid_Id is FBaseUnitID.
            /// </summary>
            public SubstitutionBillView.UNIT BaseUnitid
            {
                get
                {
                    return (SubstitutionBillView.UNIT) (DynamicObject) BaseUnitidProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Key FBaseUnitID, column FBASEUNITID.
            /// </summary>
            public long BaseUnitid_Id
            {
                get
                {
                    return (long) BaseUnitid_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(BaseUnitid_IdProperty, "FBaseUnitID", base.DataEntity, value);
                }
            }

            public bool IsKeyItem
            {
                get
                {
                    // Unboxes a bool from a column declared DbType.StringFixedLength.
                    return (bool) IsKeyItemProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(IsKeyItemProperty, "FIsKeyItem", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only MATERIAL view of the row's material.
            /// </summary>
            public SubstitutionBillView.MATERIAL MaterialID
            {
                get
                {
                    return (SubstitutionBillView.MATERIAL) (DynamicObject) MaterialIDProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Key FMaterialID, column FMATERIALID.
            /// </summary>
            public long MaterialID_Id
            {
                get
                {
                    return (long) MaterialID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(MaterialID_IdProperty, "FMaterialID", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Decimal quantity under key FQty, column FQTY. No sign or zero check is made.
            /// </summary>
            public decimal Qty
            {
                get
                {
                    return (decimal) QtyProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(QtyProperty, "FQty", base.DataEntity, value);
                }
            }

            public int Seq
            {
                get
                {
                    return (int) SeqProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Writes directly to the property, bypassing the base SetValue, as Entity.Seq
                    // does.
                    SeqProperty.SetValue(base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only UNIT view for the row's unit.
            /// </summary>
            public SubstitutionBillView.UNIT UnitID
            {
                get
                {
                    return (SubstitutionBillView.UNIT) (DynamicObject) UnitIDProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Key FUnitID, column FUNITID.
            /// </summary>
            public long UnitID_Id
            {
                get
                {
                    return (long) UnitID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(UnitID_IdProperty, "FUnitID", base.DataEntity, value);
                }
            }
        }

        /// <summary>
        /// Read-only material view, the target of MaterialID and SubMaterialID. Its four sub-record
        /// collections are each wrapped lazily in a plain DynamicObjectViewCollection, with no form
        /// model, unlike the header's row collections.
        /// </summary>
        public class MATERIAL : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty;
            public static readonly DynamicProperty MaterialAuxPtyListProperty;
            private DynamicObjectViewCollection<MaterialAuxPty> _MaterialAuxPtyList;
            public static readonly DynamicProperty MaterialBaseListProperty;
            private DynamicObjectViewCollection<MaterialBase> _MaterialBaseList;
            public static readonly DynamicProperty MaterialProduceListProperty;
            private DynamicObjectViewCollection<MaterialProduce> _MaterialProduceList;
            public static readonly DynamicProperty MaterialStockListProperty;
            private DynamicObjectViewCollection<MaterialStock> _MaterialStockList;
            public static readonly DynamicProperty SpecificationProperty;
            public static readonly DynamicProperty UseOrgIdProperty;
            public static readonly DynamicProperty UseOrgId_IdProperty;

            static MATERIAL()
            {
                // Id is keyed by FMATERIALID. The four sub-record collection properties are
                // registered without attributes, and their tables come from the sub-record types.
                IdProperty = SubstitutionBillView.MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FMATERIALID" } });
                MaterialAuxPtyListProperty = SubstitutionBillView.MATERIALType.RegisterCollectionProperty("MaterialAuxPty", SubstitutionBillView.MaterialAuxPtyType, null, new object[0]);
                MaterialBaseListProperty = SubstitutionBillView.MATERIALType.RegisterCollectionProperty("MaterialBase", SubstitutionBillView.MaterialBaseType, null, new object[0]);
                MaterialProduceListProperty = SubstitutionBillView.MATERIALType.RegisterCollectionProperty("MaterialProduce", SubstitutionBillView.MaterialProduceType, null, new object[0]);
                MaterialStockListProperty = SubstitutionBillView.MATERIALType.RegisterCollectionProperty("MaterialStock", SubstitutionBillView.MaterialStockType, null, new object[0]);
                SpecificationProperty = SubstitutionBillView.MATERIALType.RegisterSimpleProperty("Specification", typeof(LocaleValue), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSPECIFICATION" }, new DbIgnoreAttribute() });
                // The material's using organization is typed ORG_Organizations, not the
                // Organization type that the header uses.
                UseOrgIdProperty = SubstitutionBillView.MATERIALType.RegisterComplexProperty("UseOrgId", SubstitutionBillView.ORG_OrganizationsType, false, new object[] { new DbIgnoreAttribute() });
                UseOrgId_IdProperty = SubstitutionBillView.MATERIALType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUSEORGID" } });
            }

            public MATERIAL(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.MATERIAL(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.MATERIAL(obj);
                }
                return null;
            }

            public long Id
            {
                get
                {
                    return (long) IdProperty.GetValue(base.DataEntity);
                }
            }

            public DynamicObjectViewCollection<MaterialAuxPty> MaterialAuxPtyList
            {
                get
                {
                    // Built on first read from the raw collection and cached on this view. Later
                    // reads reuse it.
                    this._MaterialAuxPtyList = this._MaterialAuxPtyList ?? new DynamicObjectViewCollection<SubstitutionBillView.MaterialAuxPty>((DynamicObjectCollection) MaterialAuxPtyListProperty.GetValue(base.DataEntity));
                    return this._MaterialAuxPtyList;
                }
            }

            public DynamicObjectViewCollection<MaterialBase> MaterialBaseList
            {
                get
                {
                    // Same lazy pattern for the base sub-records.
                    this._MaterialBaseList = this._MaterialBaseList ?? new DynamicObjectViewCollection<SubstitutionBillView.MaterialBase>((DynamicObjectCollection) MaterialBaseListProperty.GetValue(base.DataEntity));
                    return this._MaterialBaseList;
                }
            }

            public DynamicObjectViewCollection<MaterialProduce> MaterialProduceList
            {
                get
                {
                    // Same lazy pattern for the production sub-records.
                    this._MaterialProduceList = this._MaterialProduceList ?? new DynamicObjectViewCollection<SubstitutionBillView.MaterialProduce>((DynamicObjectCollection) MaterialProduceListProperty.GetValue(base.DataEntity));
                    return this._MaterialProduceList;
                }
            }

            public DynamicObjectViewCollection<MaterialStock> MaterialStockList
            {
                get
                {
                    // Same lazy pattern for the stock sub-records.
                    this._MaterialStockList = this._MaterialStockList ?? new DynamicObjectViewCollection<SubstitutionBillView.MaterialStock>((DynamicObjectCollection) MaterialStockListProperty.GetValue(base.DataEntity));
                    return this._MaterialStockList;
                }
            }

            /// <summary>
            /// LocaleValue, read-only. Its registration carries DbIgnoreAttribute.
            /// </summary>
            public LocaleValue Specification
            {
                get
                {
                    return (LocaleValue) SpecificationProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Read-only ORG_Organizations view. A null object property yields null.
            /// </summary>
            public SubstitutionBillView.ORG_Organizations UseOrgId
            {
                get
                {
                    return (SubstitutionBillView.ORG_Organizations) (DynamicObject) UseOrgIdProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Getter only. The value is unboxed as long from FUSEORGID.
            /// </summary>
            public long UseOrgId_Id
            {
                get
                {
                    return (long) UseOrgId_IdProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Read-only sub-record of a material, tying it to a BD_AuxPty_Select record. IsEnable1
        /// maps to column FISENABLE, and the suffix 1 appears only in the property name.
        /// </summary>
        public class MaterialAuxPty : IdView
        {
            public static readonly DynamicProperty AuxPropertyIdProperty;
            public static readonly DynamicProperty AuxPropertyId_IdProperty;
            public static readonly DynamicProperty IsEnable1Property;

            static MaterialAuxPty()
            {
                // The reference pair follows the same pattern as the header's references. The
                // object side is tagged DbIgnoreAttribute, and the id is stored in FAUXPROPERTYID.
                AuxPropertyIdProperty = SubstitutionBillView.MaterialAuxPtyType.RegisterComplexProperty("AuxPropertyId", SubstitutionBillView.BD_AuxPty_SelectType, false, new object[] { new DbIgnoreAttribute() });
                AuxPropertyId_IdProperty = SubstitutionBillView.MaterialAuxPtyType.RegisterSimpleProperty("AuxPropertyId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAUXPROPERTYID" } });
                IsEnable1Property = SubstitutionBillView.MaterialAuxPtyType.RegisterSimpleProperty("IsEnable1", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISENABLE", DbType = DbType.StringFixedLength } });
            }

            public MaterialAuxPty(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.MaterialAuxPty(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.MaterialAuxPty(obj);
                }
                return null;
            }

            public SubstitutionBillView.BD_AuxPty_Select AuxPropertyId
            {
                get
                {
                    return (SubstitutionBillView.BD_AuxPty_Select) (DynamicObject) AuxPropertyIdProperty.GetValue(base.DataEntity);
                }
            }

            public long AuxPropertyId_Id
            {
                get
                {
                    return (long) AuxPropertyId_IdProperty.GetValue(base.DataEntity);
                }
            }

            public bool IsEnable1
            {
                get
                {
                    // Unboxes a bool from a fixed-length string column.
                    return (bool) IsEnable1Property.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Read-only base sub-record of a material, holding its base unit as a BD_UNIT view and the
        /// string ErpClsID.
        /// </summary>
        public class MaterialBase : IdView
        {
            public static readonly DynamicProperty BaseUnitIdProperty;
            public static readonly DynamicProperty BaseUnitId_IdProperty;
            public static readonly DynamicProperty ErpClsIDProperty;

            static MaterialBase()
            {
                BaseUnitIdProperty = SubstitutionBillView.MaterialBaseType.RegisterComplexProperty("BaseUnitId", SubstitutionBillView.BD_UNITType, false, new object[] { new DbIgnoreAttribute() });
                BaseUnitId_IdProperty = SubstitutionBillView.MaterialBaseType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBASEUNITID" } });
                ErpClsIDProperty = SubstitutionBillView.MaterialBaseType.RegisterSimpleProperty("ErpClsID", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FERPCLSID" } });
            }

            public MaterialBase(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.MaterialBase(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.MaterialBase(obj);
                }
                return null;
            }

            public SubstitutionBillView.BD_UNIT BaseUnitId
            {
                get
                {
                    // Wraps through the BD_UNIT operator, so null stays null.
                    return (SubstitutionBillView.BD_UNIT) (DynamicObject) BaseUnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long BaseUnitId_Id
            {
                get
                {
                    return (long) BaseUnitId_IdProperty.GetValue(base.DataEntity);
                }
            }

            public string ErpClsID
            {
                get
                {
                    // The string is returned as stored. No values are interpreted here.
                    return (string) ErpClsIDProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Read-only production sub-record of a material, exposing its BOM unit through BD_UNIT.
        /// </summary>
        public class MaterialProduce : IdView
        {
            public static readonly DynamicProperty BOMUnitIdProperty;
            public static readonly DynamicProperty BOMUnitId_IdProperty;

            static MaterialProduce()
            {
                BOMUnitIdProperty = SubstitutionBillView.MaterialProduceType.RegisterComplexProperty("BOMUnitId", SubstitutionBillView.BD_UNITType, false, new object[] { new DbIgnoreAttribute() });
                BOMUnitId_IdProperty = SubstitutionBillView.MaterialProduceType.RegisterSimpleProperty("BOMUnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBOMUNITID" } });
            }

            public MaterialProduce(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.MaterialProduce(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.MaterialProduce(obj);
                }
                return null;
            }

            public SubstitutionBillView.BD_UNIT BOMUnitId
            {
                get
                {
                    // Wraps through the BD_UNIT operator. BOMUnitId_Id gives the raw id from
                    // FBOMUNITID.
                    return (SubstitutionBillView.BD_UNIT) (DynamicObject) BOMUnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long BOMUnitId_Id
            {
                get
                {
                    return (long) BOMUnitId_IdProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Read-only stock sub-record of a material, with a bool flag stored as fixed-length text
        /// and a stock unit typed BD_UNIT.
        /// </summary>
        public class MaterialStock : IdView
        {
            public static readonly DynamicProperty IsExpParToFlotProperty;
            public static readonly DynamicProperty StoreUnitIDProperty;
            public static readonly DynamicProperty StoreUnitID_IdProperty;

            static MaterialStock()
            {
                IsExpParToFlotProperty = SubstitutionBillView.MaterialStockType.RegisterSimpleProperty("IsExpParToFlot", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISEXPPARTOFLOT", DbType = DbType.StringFixedLength } });
                StoreUnitIDProperty = SubstitutionBillView.MaterialStockType.RegisterComplexProperty("StoreUnitID", SubstitutionBillView.BD_UNITType, false, new object[] { new DbIgnoreAttribute() });
                StoreUnitID_IdProperty = SubstitutionBillView.MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSTOREUNITID" } });
            }

            public MaterialStock(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.MaterialStock(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.MaterialStock(obj);
                }
                return null;
            }

            public bool IsExpParToFlot
            {
                get
                {
                    // Unboxes a bool from FISEXPPARTOFLOT. The cast throws if the value is null.
                    return (bool) IsExpParToFlotProperty.GetValue(base.DataEntity);
                }
            }

            public SubstitutionBillView.BD_UNIT StoreUnitID
            {
                get
                {
                    // Wraps through the BD_UNIT operator. The raw id is in StoreUnitID_Id, from
                    // column FSTOREUNITID.
                    return (SubstitutionBillView.BD_UNIT) (DynamicObject) StoreUnitIDProperty.GetValue(base.DataEntity);
                }
            }

            public long StoreUnitID_Id
            {
                get
                {
                    return (long) StoreUnitID_IdProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Organization view used only by MATERIAL.UseOrgId. It registers just Id, keyed by FOrgID,
        /// in addition to what its name/number base provides.
        /// </summary>
        public class ORG_Organizations : NameNumberView
        {
            public static readonly DynamicProperty IdProperty;

            static ORG_Organizations()
            {
                IdProperty = SubstitutionBillView.ORG_OrganizationsType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FOrgID" } });
            }

            public ORG_Organizations(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.ORG_Organizations(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.ORG_Organizations(obj);
                }
                return null;
            }

            public long Id
            {
                get
                {
                    return (long) IdProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Organization view used by the header's CreateOrgId and UseOrgId. It has the same table
        /// alias and Id column as ORG_Organizations but is a separate type object.
        /// </summary>
        public class Organization : NameNumberView
        {
            public static readonly DynamicProperty IdProperty;

            static Organization()
            {
                IdProperty = SubstitutionBillView.OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FOrgID" } });
            }

            public Organization(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.Organization(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.Organization(obj);
                }
                return null;
            }

            public long Id
            {
                get
                {
                    return (long) IdProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Unit view behind every row unit reference. It adds Precision, RoundType and a
        /// conversion-rate collection on top of the name/number master-id base. No rounding or
        /// conversion is performed in this class; the values are only exposed.
        /// </summary>
        public class UNIT : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty;
            public static readonly DynamicProperty PrecisionProperty;
            public static readonly DynamicProperty RoundTypeProperty;
            public static readonly DynamicProperty UNITCONVERTRATEListProperty;
            private DynamicObjectViewCollection<UNITCONVERTRATE> _UNITCONVERTRATEList;

            static UNIT()
            {
                // Id is keyed by FUNITID, the same alias BD_UNIT uses for its Id in the shared
                // table.
                IdProperty = SubstitutionBillView.UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FUNITID" } });
                PrecisionProperty = SubstitutionBillView.UNITType.RegisterSimpleProperty("Precision", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRECISION" } });
                RoundTypeProperty = SubstitutionBillView.UNITType.RegisterSimpleProperty("RoundType", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FROUNDTYPE" } });
                UNITCONVERTRATEListProperty = SubstitutionBillView.UNITType.RegisterCollectionProperty("UNITCONVERTRATE", SubstitutionBillView.UNITCONVERTRATEType, null, new object[0]);
            }

            public UNIT(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.UNIT(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.UNIT(obj);
                }
                return null;
            }

            public long Id
            {
                get
                {
                    return (long) IdProperty.GetValue(base.DataEntity);
                }
            }

            public long Precision
            {
                get
                {
                    // Precision is unboxed as long. The getter does not check the range.
                    return (long) PrecisionProperty.GetValue(base.DataEntity);
                }
            }

            public string RoundType
            {
                get
                {
                    return (string) RoundTypeProperty.GetValue(base.DataEntity);
                }
            }

            public DynamicObjectViewCollection<UNITCONVERTRATE> UNITCONVERTRATEList
            {
                get
                {
                    // Built lazily from the raw conversion-rate collection without a form model,
                    // and cached on this view.
                    this._UNITCONVERTRATEList = this._UNITCONVERTRATEList ?? new DynamicObjectViewCollection<SubstitutionBillView.UNITCONVERTRATE>((DynamicObjectCollection) UNITCONVERTRATEListProperty.GetValue(base.DataEntity));
                    return this._UNITCONVERTRATEList;
                }
            }
        }

        /// <summary>
        /// Read-only conversion-rate row of a UNIT. It registers only the string ConvertType,
        /// mapped to FCONVERTTYPE.
        /// </summary>
        public class UNITCONVERTRATE : IdView
        {
            public static readonly DynamicProperty ConvertTypeProperty;

            static UNITCONVERTRATE()
            {
                ConvertTypeProperty = SubstitutionBillView.UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCONVERTTYPE" } });
            }

            public UNITCONVERTRATE(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.UNITCONVERTRATE(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.UNITCONVERTRATE(obj);
                }
                return null;
            }

            public string ConvertType
            {
                get
                {
                    return (string) ConvertTypeProperty.GetValue(base.DataEntity);
                }
            }
        }

        /// <summary>
        /// Read-only user view shared by the header's ApproverId, CreatorId, ForbidderId and
        /// ModifierId. It exposes Name and UserAccount as strings.
        /// </summary>
        public class User : IdView
        {
            public static readonly DynamicProperty NameProperty;
            public static readonly DynamicProperty UserAccountProperty;

            static User()
            {
                NameProperty = SubstitutionBillView.UserType.RegisterSimpleProperty("Name", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FNAME" } });
                UserAccountProperty = SubstitutionBillView.UserType.RegisterSimpleProperty("UserAccount", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUSERACCOUNT" } });
            }

            public User(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SubstitutionBillView.User(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new SubstitutionBillView.User(obj);
                }
                // Null maps to null, so header user getters return null when the reference object
                // is absent.
                return null;
            }

            public string Name
            {
                get
                {
                    return (string) NameProperty.GetValue(base.DataEntity);
                }
            }

            public string UserAccount
            {
                get
                {
                    // The string is returned as stored, and null passes through the cast.
                    return (string) UserAccountProperty.GetValue(base.DataEntity);
                }
            }
        }
    }
}
