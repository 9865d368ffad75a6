/*
 * Exposes a BOM data entity, held as a DynamicObject, through strongly typed properties, so
 * callers can read and write its header fields without string keys. Each getter reads through a
 * shared static DynamicProperty and casts the result. Each scalar setter passes that property,
 * together with its form field key, to the base SetValue helper; Id is the exception and is
 * written straight onto the entity. Reference fields come in pairs: a read-only property that
 * returns the linked object as a nested type, and a writable _Id property that holds its key. The
 * three entry collections are wrapped on first access and cached per view instance.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Data;
namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    /// <summary>
    /// Bom视图
    /// </summary>
    public partial class BomView : NameNumberMasterIdView
    {
        /// <summary>
        /// 父类构造函数
        /// </summary>
        public BomView(DynamicObject obj):base(obj)
        {
        }

        /// <summary>
        /// This constructor is the one that hands a form model to the base. The collection
        /// properties below pass Model, along with entry keys such as FTreeEntity, when they build
        /// their wrappers.
        /// </summary>
        public BomView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// 隐式转换
        /// </summary>
        public static implicit operator BomView(DynamicObject obj)
        {
           // A null object converts to a null view rather than to a view over nothing, so a
           // DynamicObject can be assigned to a BomView and then null-checked. Any other object is
           // wrapped by the one-argument constructor, which passes no form model.
           return (obj != null) ? new BomView(obj) : null;
        }
        #region 属性
        public System.Nullable<System.DateTime> ApproveDate
        {
            // The nullable cast means an entity that stores null for this date yields null instead
            // of throwing. The same holds for CreateDate, ForbidDate and ModifyDate.
            get { return (System.Nullable<System.DateTime>)ApproveDateProperty.GetValue(DataEntity); }
            // The setter names the form field FApproveDate alongside the ORM property, so the base
            // helper receives both. Every scalar setter below repeats this pattern with its own
            // key.
            set { this.SetValue(ApproveDateProperty, "FApproveDate", this.DataEntity, value); }
        }

        /// <summary>
        /// This property is read-only. The linked approver is changed by setting ApproverId_Id, not
        /// by assigning through this property.
        /// </summary>
        public BomView.User ApproverId
        {
            get { return (BomView.User)ApproverIdProperty.GetValue(DataEntity); }
        }

        public long ApproverId_Id
        {
            // Unboxing to long throws if the stored value is null or a boxed type other than long.
            // This getter and every other _Id getter therefore rely on the entity holding a long
            // key.
            get { return (long)ApproverId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(ApproverId_IdProperty, "FApproverId", this.DataEntity, value); }
        }

        public decimal BaseQty
        {
            // The decimal unbox has the same requirement: a null or non-decimal stored value makes
            // the cast throw. No range check is made here in either direction.
            get { return (decimal)BaseQtyProperty.GetValue(DataEntity); }
            set { this.SetValue(BaseQtyProperty, "FBaseQty", this.DataEntity, value); }
        }

        public BomView.UNIT BaseUnitId
        {
            get { return (BomView.UNIT)BaseUnitIdProperty.GetValue(DataEntity); }
        }

        public long BaseUnitId_Id
        {
            get { return (long)BaseUnitId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(BaseUnitId_IdProperty, "FBaseUnitId", this.DataEntity, value); }
        }

        public BomView.BILLTYPE BillType
        {
            // The property is named BillType, but it reads through BILLTYPEProperty. Its key is
            // written through BILLTYPE_Id, the only paired key property here that is a string
            // rather than a long.
            get { return (BomView.BILLTYPE)BILLTYPEProperty.GetValue(DataEntity); }
        }

        public string BILLTYPE_Id
        {
            get { return (string)BILLTYPE_IdProperty.GetValue(this.DataEntity); }
            // A bill type key is a string, so this setter passes a string to SetValue under the
            // field key FBILLTYPE. The unit, user and organization keys use long instead.
            set { this.SetValue(BILLTYPE_IdProperty, "FBILLTYPE", this.DataEntity, value); }
        }

        public string BOMCATEGORY
        {
            get { return (string)BOMCATEGORYProperty.GetValue(DataEntity); }
            set { this.SetValue(BOMCATEGORYProperty, "FBOMCATEGORY", this.DataEntity, value); }
        }

        public string BOMSRC
        {
            get { return (string)BOMSRCProperty.GetValue(DataEntity); }
            set { this.SetValue(BOMSRCProperty, "FBOMSRC", this.DataEntity, value); }
        }

        public string BOMUSE
        {
            get { return (string)BOMUSEProperty.GetValue(DataEntity); }
            set { this.SetValue(BOMUSEProperty, "FBOMUSE", this.DataEntity, value); }
        }

        public DynamicObjectViewCollection<BomView.BopEntity> BopEntityList
        {
            // The ?? builds the wrapper once per view instance. The first read creates it from
            // Model, the entry key FBopEntity and the collection on the entity at that moment.
            // Every later read returns that same wrapper object, so all callers share one wrapper.
            get { _BopEntityList = _BopEntityList ?? new DynamicObjectViewCollection4Model<BomView.BopEntity>(Model, "FBopEntity", (DynamicObjectCollection)BopEntityListProperty.GetValue(DataEntity)); return _BopEntityList; }
        }

        /// <summary>
        /// CfgBomId is a plain long with no paired reference property. Unlike the _Id members, it
        /// exposes only a key.
        /// </summary>
        public long CfgBomId
        {
            get { return (long)CfgBomIdProperty.GetValue(DataEntity); }
            set { this.SetValue(CfgBomIdProperty, "FCfgBomId", this.DataEntity, value); }
        }

        public System.Nullable<System.DateTime> CreateDate
        {
            get { return (System.Nullable<System.DateTime>)CreateDateProperty.GetValue(DataEntity); }
            set { this.SetValue(CreateDateProperty, "FCreateDate", this.DataEntity, value); }
        }

        public BomView.Organization CreateOrgId
        {
            // The organization reference is read-only, like the other reference properties. The
            // creating organization is changed only through CreateOrgId_Id.
            get { return (BomView.Organization)CreateOrgIdProperty.GetValue(DataEntity); }
        }

        public long CreateOrgId_Id
        {
            get { return (long)CreateOrgId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(CreateOrgId_IdProperty, "FCreateOrgId", this.DataEntity, value); }
        }

        public BomView.User CreatorId
        {
            get { return (BomView.User)CreatorIdProperty.GetValue(DataEntity); }
        }

        public long CreatorId_Id
        {
            get { return (long)CreatorId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(CreatorId_IdProperty, "FCreatorId", this.DataEntity, value); }
        }

        public LocaleValue Description
        {
            // The description is a LocaleValue rather than a string, so it can carry text per
            // language. Callers read or replace the whole value through this property.
            get { return (LocaleValue)DescriptionProperty.GetValue(DataEntity); }
            set { this.SetValue(DescriptionProperty, "FDescription", this.DataEntity, value); }
        }

        public string DocumentStatus
        {
            get { return (string)DocumentStatusProperty.GetValue(DataEntity); }
            set { this.SetValue(DocumentStatusProperty, "FDocumentStatus", this.DataEntity, value); }
        }

        public DynamicObjectViewCollection<BomView.EntryBOMCOBY> EntryBOMCOBYList
        {
            // This follows the same lazy pattern as BopEntityList, with its own cache field and
            // the entry key FEntryBOMCOBY. The wrapper is bound to whatever collection the entity
            // held on first read.
            get { _EntryBOMCOBYList = _EntryBOMCOBYList ?? new DynamicObjectViewCollection4Model<BomView.EntryBOMCOBY>(Model, "FEntryBOMCOBY", (DynamicObjectCollection)EntryBOMCOBYListProperty.GetValue(DataEntity)); return _EntryBOMCOBYList; }
        }

        public System.Nullable<System.DateTime> ForbidDate
        {
            get { return (System.Nullable<System.DateTime>)ForbidDateProperty.GetValue(DataEntity); }
            set { this.SetValue(ForbidDateProperty, "FForbidDate", this.DataEntity, value); }
        }

        public BomView.User ForbidderId
        {
            get { return (BomView.User)ForbidderIdProperty.GetValue(DataEntity); }
        }

        public long ForbidderId_Id
        {
            get { return (long)ForbidderId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(ForbidderId_IdProperty, "FForbidderId", this.DataEntity, value); }
        }

        public string ForbidStatus
        {
            get { return (string)ForbidStatusProperty.GetValue(DataEntity); }
            set { this.SetValue(ForbidStatusProperty, "FForbidStatus", this.DataEntity, value); }
        }

        public BomView.UNIT FUNITID
        {
            // Both the property and its field key are spelled FUNITID. This is a separate unit
            // reference from BaseUnitId, with its own key property.
            get { return (BomView.UNIT)FUNITIDProperty.GetValue(DataEntity); }
        }

        public long FUNITID_Id
        {
            get { return (long)FUNITID_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(FUNITID_IdProperty, "FUNITID", this.DataEntity, value); }
        }

        public BomView.FormGroup GROUP
        {
            get { return (BomView.FormGroup)GROUPProperty.GetValue(DataEntity); }
        }

        public long GROUP_Id
        {
            get { return (long)GROUP_IdProperty.GetValue(this.DataEntity); }
            // The field key here is FGroup, while the property is GROUP. The key passed to
            // SetValue must match the form field, not the C# name.
            set { this.SetValue(GROUP_IdProperty, "FGroup", this.DataEntity, value); }
        }

        public long Id
        {
            get { return (long)IdProperty.GetValue(DataEntity); }
            set
            {
                // Unlike every other setter, Id writes directly through IdProperty with no field
                // key. Whatever the base SetValue helper does with field keys is therefore not
                // done for the primary key.
                IdProperty.SetValue(DataEntity, value);
            }
        }

        public string ISDEFAULT
        {
            get { return (string)ISDEFAULTProperty.GetValue(DataEntity); }
            // ISDEFAULT is stored and passed as a string, whereas IsValidate below is a bool.
            // Callers must use the string form for this flag.
            set { this.SetValue(ISDEFAULTProperty, "FISDEFAULT", this.DataEntity, value); }
        }

        public bool IsValidate
        {
            // Unboxing to bool throws if the stored value is null or not a bool.
            get { return (bool)IsValidateProperty.GetValue(DataEntity); }
            set { this.SetValue(IsValidateProperty, "FIsValidate", this.DataEntity, value); }
        }

        public BomView.MATERIAL MATERIALID
        {
            get { return (BomView.MATERIAL)MATERIALIDProperty.GetValue(DataEntity); }
        }

        public long MATERIALID_Id
        {
            get { return (long)MATERIALID_IdProperty.GetValue(this.DataEntity); }
            // Changing the key sets only the FMATERIALID value. The MATERIALID getter reads the
            // material reference back through its own property.
            set { this.SetValue(MATERIALID_IdProperty, "FMATERIALID", this.DataEntity, value); }
        }

        public BomView.User ModifierId
        {
            get { return (BomView.User)ModifierIdProperty.GetValue(DataEntity); }
        }

        public long ModifierId_Id
        {
            get { return (long)ModifierId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(ModifierId_IdProperty, "FModifierId", this.DataEntity, value); }
        }

        public System.Nullable<System.DateTime> ModifyDate
        {
            get { return (System.Nullable<System.DateTime>)ModifyDateProperty.GetValue(DataEntity); }
            set { this.SetValue(ModifyDateProperty, "FModifyDate", this.DataEntity, value); }
        }

        public string PLMBOMId
        {
            get { return (string)PLMBOMIdProperty.GetValue(DataEntity); }
            set { this.SetValue(PLMBOMIdProperty, "FPLMBOMId", this.DataEntity, value); }
        }

        public decimal Qty
        {
            get { return (decimal)QtyProperty.GetValue(DataEntity); }
            set { this.SetValue(QtyProperty, "FQty", this.DataEntity, value); }
        }

        public DynamicObjectViewCollection<BomView.TreeEntity> TreeEntityList
        {
            // This uses the same once-per-instance caching as the other two entry collections,
            // with the entry key FTreeEntity. A view built without a model hands a null-free
            // collection but whatever Model the base holds.
            get { _TreeEntityList = _TreeEntityList ?? new DynamicObjectViewCollection4Model<BomView.TreeEntity>(Model, "FTreeEntity", (DynamicObjectCollection)TreeEntityListProperty.GetValue(DataEntity)); return _TreeEntityList; }
        }

        public BomView.Organization UseOrgId
        {
            get { return (BomView.Organization)UseOrgIdProperty.GetValue(DataEntity); }
        }

        public long UseOrgId_Id
        {
            get { return (long)UseOrgId_IdProperty.GetValue(this.DataEntity); }
            // UseOrgId_Id is set separately from CreateOrgId_Id. Setting one does nothing to the
            // other here.
            set { this.SetValue(UseOrgId_IdProperty, "FUseOrgId", this.DataEntity, value); }
        }

        public decimal YIELDRATE
        {
            get { return (decimal)YIELDRATEProperty.GetValue(DataEntity); }
            // The yield rate is passed to SetValue as given; no bound such as zero to one hundred
            // is applied in this setter.
            set { this.SetValue(YIELDRATEProperty, "FYIELDRATE", this.DataEntity, value); }
        }
        #endregion
        #region 动态属性
        /// <summary>
        /// Static readonly fields can be assigned only during type initialization, so all BomView
        /// instances share one set of these type descriptors. They are protected, so derived views
        /// can reach the header, entry and base-data types.
        /// </summary>
        protected static readonly DynamicObjectType ENG_BOMType;
        protected static readonly DynamicObjectType ASSISTANTDATAENTRYSELECTType;
        protected static readonly DynamicObjectType BD_AuxPty_SelectType;
        protected static readonly DynamicObjectType BD_DepartmentType;
        protected static readonly DynamicObjectType BD_FLEXSITEMDETAILVType;
        protected static readonly DynamicObjectType BD_FLEXVALUESDETAILType;
        protected static readonly DynamicObjectType BD_InvPtyType;
        protected static readonly DynamicObjectType BD_StockType;
        /// <summary>
        /// This is a separate field from BD_StockType above. C# identifiers are case-sensitive, so
        /// the two names declare two distinct descriptors.
        /// </summary>
        protected static readonly DynamicObjectType BD_STOCKType;
        protected static readonly DynamicObjectType BD_StockStatusType;
        protected static readonly DynamicObjectType BD_UNITType;
        protected static readonly DynamicObjectType BD_UNITGROUPType;
        protected static readonly DynamicObjectType BILLTYPEType;
        protected static readonly DynamicObjectType BOMCHILDLOTBASEDQTYType;
        protected static readonly DynamicObjectType BopEntityType;
        protected static readonly DynamicObjectType BOS_FLEXVALUEType;
        protected static readonly DynamicObjectType BOS_FLEXVALUE_SELECTType;
        protected static readonly DynamicObjectType ENG_PROCESSType;
        protected static readonly DynamicObjectType EntryBOMCOBYType;
        protected static readonly DynamicObjectType FLEXVALUESENTRYType;
        protected static readonly DynamicObjectType FormGroupType;
        protected static readonly DynamicObjectType ItemType;
        protected static readonly DynamicObjectType MATERIALType;
        protected static readonly DynamicObjectType MaterialAuxPtyType;
        protected static readonly DynamicObjectType MaterialBaseType;
        protected static readonly DynamicObjectType MaterialInvPtyType;
        protected static readonly DynamicObjectType MaterialPlanType;
        protected static readonly DynamicObjectType MaterialProduceType;
        protected static readonly DynamicObjectType MaterialQMType;
        protected static readonly DynamicObjectType MaterialStockType;
        protected static readonly DynamicObjectType ORG_OrganizationsType;
        protected static readonly DynamicObjectType OrganizationType;
        protected static readonly DynamicObjectType ORMENG_PrdLiType;
        protected static readonly DynamicObjectType PLN_MANUFACTUREPOLICYType;
        protected static readonly DynamicObjectType PLN_SUPPLYMANAGERType;
        protected static readonly DynamicObjectType StockFlexDetailType;
        protected static readonly DynamicObjectType StockFlexItemType;
        protected static readonly DynamicObjectType TreeEntityType;
        protected static readonly DynamicObjectType UNITType;
        protected static readonly DynamicObjectType UNITCONVERTRATEType;
        protected static readonly DynamicObjectType UserType;
        protected static readonly DynamicObjectType WORKCENTERType;
        /// <summary>
        /// These property descriptors are public and static. Other code can therefore read values
        /// straight from a DynamicObject without building a view, using the same descriptors the
        /// getters use.
        /// </summary>
        public static readonly DynamicProperty ApproveDateProperty;
        public static readonly DynamicProperty ApproverIdProperty;
        public static readonly DynamicProperty ApproverId_IdProperty;
        public static readonly DynamicProperty BaseQtyProperty;
        public static readonly DynamicProperty BaseUnitIdProperty;
        public static readonly DynamicProperty BaseUnitId_IdProperty;
        public static readonly DynamicProperty BILLTYPEProperty;
        public static readonly DynamicProperty BILLTYPE_IdProperty;
        public static readonly DynamicProperty BOMCATEGORYProperty;
        public static readonly DynamicProperty BOMSRCProperty;
        public static readonly DynamicProperty BOMUSEProperty;
        public static readonly DynamicProperty BopEntityListProperty;
        /// <summary>
        /// This stays null until BopEntityList is first read. After that it holds the wrapper that
        /// property returns on every later read.
        /// </summary>
        private DynamicObjectViewCollection<BopEntity> _BopEntityList;
        public static readonly DynamicProperty CfgBomIdProperty;
        public static readonly DynamicProperty CreateDateProperty;
        public static readonly DynamicProperty CreateOrgIdProperty;
        public static readonly DynamicProperty CreateOrgId_IdProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreatorId_IdProperty;
        public static readonly DynamicProperty DescriptionProperty;
        public static readonly DynamicProperty DocumentStatusProperty;
        public static readonly DynamicProperty EntryBOMCOBYListProperty;
        /// <summary>
        /// Cache behind EntryBOMCOBYList, filled on first read in the same way.
        /// </summary>
        private DynamicObjectViewCollection<EntryBOMCOBY> _EntryBOMCOBYList;
        public static readonly DynamicProperty ForbidDateProperty;
        public static readonly DynamicProperty ForbidderIdProperty;
        public static readonly DynamicProperty ForbidderId_IdProperty;
        public static readonly DynamicProperty ForbidStatusProperty;
        public static readonly DynamicProperty FUNITIDProperty;
        public static readonly DynamicProperty FUNITID_IdProperty;
        public static readonly DynamicProperty GROUPProperty;
        public static readonly DynamicProperty GROUP_IdProperty;
        /// <summary>
        /// IdProperty is the only descriptor that a setter here uses directly, rather than going
        /// through the base SetValue helper.
        /// </summary>
        public static readonly DynamicProperty IdProperty;
        public static readonly DynamicProperty ISDEFAULTProperty;
        public static readonly DynamicProperty IsValidateProperty;
        public static readonly DynamicProperty MATERIALIDProperty;
        public static readonly DynamicProperty MATERIALID_IdProperty;
        public static readonly DynamicProperty ModifierIdProperty;
        public static readonly DynamicProperty ModifierId_IdProperty;
        public static readonly DynamicProperty ModifyDateProperty;
        public static readonly DynamicProperty PLMBOMIdProperty;
        public static readonly DynamicProperty QtyProperty;
        public static readonly DynamicProperty TreeEntityListProperty;
        /// <summary>
        /// Cache behind TreeEntityList. Like the other two, it belongs to one view instance, so two
        /// views over the same entity build two separate wrappers.
        /// </summary>
        private DynamicObjectViewCollection<TreeEntity> _TreeEntityList;
        public static readonly DynamicProperty UseOrgIdProperty;
        public static readonly DynamicProperty UseOrgId_IdProperty;
        /// <summary>
        /// This is the last of the descriptors paired with the properties above. Each scalar
        /// property reads and writes through exactly one of these fields.
        /// </summary>
        public static readonly DynamicProperty YIELDRATEProperty;
        #endregion
    }
}
