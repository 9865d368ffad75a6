/*
 * Wraps a material record held as a Kingdee DynamicObject in a typed view over its fields and
 * sub-entity lists. Each scalar property reads by casting what its static DynamicProperty returns
 * from DataEntity. Each setter passes that descriptor, a field key such as FApproveDate, the
 * entity and the value to the base SetValue helper. References to users, organizations and the
 * material group appear twice: once as a read-only wrapped object, and once as a writable long _Id
 * companion. Each sub-entity list is wrapped on first read in a DynamicObjectViewCollection4Model,
 * bound to the form model and an entry key, and then cached.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    using Kingdee.BOS;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using System;

        /// <summary>
        /// 物料档案
        /// </summary>
        public partial class MaterialView : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            /// <summary>
            /// Wraps an existing data object without passing a form model. The list properties hand
            /// this.Model to every collection wrapper they build, so the constructor used decides
            /// which model those wrappers receive.
            /// </summary>
            public MaterialView(DynamicObject obj):base(obj){}

            /// <summary>
            /// Wraps a data object together with the form model it belongs to. This model is the
            /// one each lazily built list wrapper below is given.
            /// </summary>
            public MaterialView(IDynamicFormModel model, DynamicObject dataEntity):base(model, dataEntity){}

            /// <summary>
            /// Lets a DynamicObject be assigned directly where a MaterialView is expected. Each
            /// call builds a new wrapper, so converting the same object twice gives two distinct
            /// view instances.
            /// </summary>
            public static implicit operator MaterialView(DynamicObject obj)
            {
                // A null input yields a null view rather than a view around null, so callers must
                // test the result. For example, converting the value of an empty reference field
                // gives null.
                return obj != null ? new MaterialView(obj) : null;
            }

            protected static readonly DynamicObjectType MATERIALType = null;
            protected static readonly DynamicObjectType ASSISTANTDATAENTRYSELECTType = null;
            protected static readonly DynamicObjectType BD_BUYERType = null;
            protected static readonly DynamicObjectType BD_CURRENCYType = null;
            protected static readonly DynamicObjectType BD_DepartmentType = null;
            protected static readonly DynamicObjectType BD_FLEXVALUESDETAILType = null;
            protected static readonly DynamicObjectType BD_LOTCODERULEType = null;
            protected static readonly DynamicObjectType BD_PLANNERType = null;
            protected static readonly DynamicObjectType BD_StockType = null;
            protected static readonly DynamicObjectType BD_StockStatusType = null;
            protected static readonly DynamicObjectType BD_TaxRateType = null;
            protected static readonly DynamicObjectType BD_UNITGROUPType = null;
            protected static readonly DynamicObjectType BillHeadType = null;
            protected static readonly DynamicObjectType BOS_FLEXVALUEType = null;
            protected static readonly DynamicObjectType BOS_FLEXVALUE_SELECTType = null;
            protected static readonly DynamicObjectType DepartmentType = null;
            protected static readonly DynamicObjectType ENG_ROUTEType = null;
            protected static readonly DynamicObjectType EntityType = null;
            protected static readonly DynamicObjectType ExpenseType = null;
            protected static readonly DynamicObjectType FLEXAUXPROPERTYType = null;
            protected static readonly DynamicObjectType FormGroupType = null;
            protected static readonly DynamicObjectType InvPtyType = null;
            protected static readonly DynamicObjectType MANUFACTUREPOLICYType = null;
            protected static readonly DynamicObjectType MaterialAuxPtyType = null;
            protected static readonly DynamicObjectType MaterialBaseType = null;
            protected static readonly DynamicObjectType MATERIALCATEGORYType = null;
            protected static readonly DynamicObjectType MaterialInvPtyType = null;
            protected static readonly DynamicObjectType MaterialPlanType = null;
            protected static readonly DynamicObjectType MaterialProduceType = null;
            protected static readonly DynamicObjectType MaterialPurchaseType = null;
            protected static readonly DynamicObjectType MaterialQMType = null;
            protected static readonly DynamicObjectType MaterialSaleType = null;
            protected static readonly DynamicObjectType MaterialStockType = null;
            protected static readonly DynamicObjectType MaterialSubconType = null;
            protected static readonly DynamicObjectType ORG_OrganizationsType = null;
            protected static readonly DynamicObjectType OrganizationType = null;
            protected static readonly DynamicObjectType ORMQM_QCScheType = null;
            protected static readonly DynamicObjectType PLN_PLANAREAType = null;
            protected static readonly DynamicObjectType PriorityOptionViewType = null;
            protected static readonly DynamicObjectType StockFlexDetailType = null;
            protected static readonly DynamicObjectType StockFlexItemType = null;
            protected static readonly DynamicObjectType SupplierType = null;
            protected static readonly DynamicObjectType SUPPLYMANAGEType = null;
            protected static readonly DynamicObjectType UNITType = null;
            protected static readonly DynamicObjectType UNITCONVERTRATEType = null;
            protected static readonly DynamicObjectType UserType = null;
            protected static readonly DynamicObjectType V_BD_OPERATORGROUPType = null;

            public System.Nullable<System.DateTime> ApproveDate
            {
                get
                {
                    // The value is stored boxed. The cast to a nullable DateTime turns a stored
                    // null into null and a boxed DateTime into a value.
                    return (System.Nullable<System.DateTime>)ApproveDateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The setter does not write the descriptor directly. It hands the descriptor,
                    // the key FApproveDate, the entity and the value to the base SetValue helper,
                    // as every other setter except Id does.
                    this.SetValue(ApproveDateProperty, "FApproveDate", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Descriptor that both accessors of ApproveDate go through. Being static readonly, it
            /// is shared by every MaterialView and can only be assigned by an initializer or a
            /// static constructor.
            /// </summary>
            public static readonly DynamicProperty ApproveDateProperty = null;

            /// <summary>
            /// Read-only view of the approving user, with no setter. The approver is changed by
            /// writing ApproverId_Id, which passes the key FApproverId.
            /// </summary>
            public MaterialView.User ApproverId
            {
                get
                {
                    // GetValue returns object. The inner cast fixes the static type as
                    // DynamicObject, so the outer cast to the wrapper type is resolved from
                    // DynamicObject. A user-defined conversion, like this class's own operator, is
                    // not applied to a plain object-typed value.
                    return (MaterialView.User)(DynamicObject)ApproverIdProperty.GetValue(this.DataEntity);
                }
            }
            
            public static readonly DynamicProperty ApproverIdProperty = null;

            public long ApproverId_Id
            {
                get
                {
                    // Unboxing demands a boxed long. A stored null throws NullReferenceException,
                    // and a boxed int or other type throws InvalidCastException, rather than
                    // reading as zero.
                    return (long)ApproverId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes only the key. Whether the wrapped ApproverId object is refreshed is
                    // up to the base helper, not this view.
                    this.SetValue(ApproverId_IdProperty, "FApproverId", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty ApproverId_IdProperty = null;

            public System.Nullable<System.DateTime> CreateDate
            {
                get
                {
                    // Same nullable date pattern as ApproveDate; a stored null reads as null.
                    return (System.Nullable<System.DateTime>)CreateDateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(CreateDateProperty, "FCreateDate", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty CreateDateProperty = null;

            /// <summary>
            /// Creating organization as a wrapped Organization. It is read-only like the other
            /// references; write CreateOrgId_Id to change it.
            /// </summary>
            public MaterialView.Organization CreateOrgId
            {
                get
                {
                    return (MaterialView.Organization)(DynamicObject)CreateOrgIdProperty.GetValue(this.DataEntity);
                }
            }
            
            public static readonly DynamicProperty CreateOrgIdProperty = null;

            public long CreateOrgId_Id
            {
                get
                {
                    // Same unboxing rule as ApproverId_Id: the entity must hold a boxed long here.
                    return (long)CreateOrgId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(CreateOrgId_IdProperty, "FCreateOrgId", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty CreateOrgId_IdProperty = null;

            public MaterialView.User CreatorId
            {
                get
                {
                    // Creating user, read through the same double cast as ApproverId.
                    return (MaterialView.User)(DynamicObject)CreatorIdProperty.GetValue(this.DataEntity);
                }
            }
            
            public static readonly DynamicProperty CreatorIdProperty = null;

            public long CreatorId_Id
            {
                get
                {
                    // Unboxes the creator's key; a null or non-long stored value throws.
                    return (long)CreatorId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(CreatorId_IdProperty, "FCreatorId", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty CreatorId_IdProperty = null;

            public Kingdee.BOS.LocaleValue Description
            {
                get
                {
                    // The stored value is cast to a Kingdee LocaleValue, so the field holds a
                    // locale value object rather than a plain string. Assigning through the setter
                    // replaces that whole object.
                    return (Kingdee.BOS.LocaleValue)DescriptionProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(DescriptionProperty, "FDescription", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty DescriptionProperty = null;

            public string DocumentStatus
            {
                get
                {
                    // Status is kept as a plain string. Any code placed here is passed through
                    // unchanged, with no checking in this view.
                    return (string)DocumentStatusProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(DocumentStatusProperty, "FDocumentStatus", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty DocumentStatusProperty = null;

            public System.Nullable<System.DateTime> ForbidDate
            {
                get
                {
                    // Nullable date written under the key FForbidDate; null means no value is
                    // stored.
                    return (System.Nullable<System.DateTime>)ForbidDateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ForbidDateProperty, "FForbidDate", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty ForbidDateProperty = null;

            public MaterialView.User ForbidderId
            {
                get
                {
                    // Wrapped user for the forbid action, read-only. Its writable side is
                    // ForbidderId_Id.
                    return (MaterialView.User)(DynamicObject)ForbidderIdProperty.GetValue(this.DataEntity);
                }
            }
            
            public static readonly DynamicProperty ForbidderIdProperty = null;

            public long ForbidderId_Id
            {
                get
                {
                    // Same unboxing rule as the other _Id properties: a boxed long is required.
                    return (long)ForbidderId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ForbidderId_IdProperty, "FForbidderId", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty ForbidderId_IdProperty = null;

            public string ForbidStatus
            {
                get
                {
                    // Plain string like DocumentStatus; this view applies no range or code check.
                    return (string)ForbidStatusProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ForbidStatusProperty, "FForbidStatus", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty ForbidStatusProperty = null;

            public long Id
            {
                get
                {
                    // Primary key of the record, unboxed from a boxed long.
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // This is the only setter that skips the base SetValue helper and field key,
                    // writing straight through the descriptor. Whatever that helper does per key
                    // is not done for Id.
                    IdProperty.SetValue(this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty IdProperty = null;

            public byte[] Image
            {
                get
                {
                    // Returns the byte array object held by the entity; null when no picture is
                    // stored.
                    return (byte[])ImageProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The key passed is FImage1, not a name derived from the property. Keep that
                    // key if the property is renamed.
                    this.SetValue(ImageProperty, "FImage1", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty ImageProperty = null;

            public bool IsValidate
            {
                get
                {
                    // Unboxes to bool, so a stored null throws instead of reading as false.
                    return (bool)IsValidateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(IsValidateProperty, "FIsValidate", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty IsValidateProperty = null;

            /// <summary>
            /// 辅助属性信息
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialAuxPty> MaterialAuxPtyList
            {
                get
                {
                    // Built on first read and cached in _MaterialAuxPtyList; the ?? makes every
                    // later read return that same wrapper. The entry key FEntityAuxPty and the
                    // collection fetched at that first read stay inside the wrapper. If the
                    // entity's collection object is replaced afterwards, this wrapper still refers
                    // to the old one.
                    this._MaterialAuxPtyList = this._MaterialAuxPtyList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialAuxPty>(this.Model, "FEntityAuxPty", (DynamicObjectCollection)MaterialAuxPtyListProperty.GetValue(this.DataEntity));
                    return this._MaterialAuxPtyList;
                }
            }
            
            public static readonly DynamicProperty MaterialAuxPtyListProperty = null;

            /// <summary>
            /// Cache behind MaterialAuxPtyList. It is null until the first read and is only
            /// assigned inside that getter.
            /// </summary>
            private DynamicObjectViewCollection<MaterialView.MaterialAuxPty> _MaterialAuxPtyList;

            /// <summary>
            /// 物料基本属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialBase> MaterialBaseList
            {
                get
                {
                    // Keyed SubHeadEntity with no number. The numbered keys do not follow the
                    // property order: stock 1, sale 2, purchase 3, plan 4, produce 5, QM 6,
                    // subcontract 7. Check this map before changing any key.
                    this._MaterialBaseList = this._MaterialBaseList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialBase>(this.Model, "SubHeadEntity", (DynamicObjectCollection)MaterialBaseListProperty.GetValue(this.DataEntity));
                    return this._MaterialBaseList;
                }
            }
            
            public static readonly DynamicProperty MaterialBaseListProperty = null;

            /// <summary>
            /// Cache behind MaterialBaseList, filled once by its getter.
            /// </summary>
            private DynamicObjectViewCollection<MaterialView.MaterialBase> _MaterialBaseList;

            public MaterialView.FormGroup MaterialGroup
            {
                get
                {
                    // Material group as a wrapped FormGroup, read through the same double cast as
                    // the user references.
                    return (MaterialView.FormGroup)(DynamicObject)MaterialGroupProperty.GetValue(this.DataEntity);
                }
            }
            
            public static readonly DynamicProperty MaterialGroupProperty = null;

            public long MaterialGroup_Id
            {
                get
                {
                    // Unboxes the group key; it must be stored as a boxed long.
                    return (long)MaterialGroup_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes the group key under FMaterialGroup. The MaterialGroup reference
                    // itself has no setter.
                    this.SetValue(MaterialGroup_IdProperty, "FMaterialGroup", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty MaterialGroup_IdProperty = null;

            /// <summary>
            /// 物料库存核算属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialInvPty> MaterialInvPtyList
            {
                get
                {
                    // Lazy and cached like the other lists. Its entry key is FEntityInvPty, which,
                    // like FEntityAuxPty, uses an FEntity prefix instead of SubHeadEntity.
                    this._MaterialInvPtyList = this._MaterialInvPtyList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialInvPty>(this.Model, "FEntityInvPty", (DynamicObjectCollection)MaterialInvPtyListProperty.GetValue(this.DataEntity));
                    return this._MaterialInvPtyList;
                }
            }
            
            public static readonly DynamicProperty MaterialInvPtyListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialInvPty> _MaterialInvPtyList;

            /// <summary>
            /// 物料计划属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialPlan> MaterialPlanList
            {
                get
                {
                    // Plan attributes under SubHeadEntity4; the wrapper is created once per view
                    // and reused.
                    this._MaterialPlanList = this._MaterialPlanList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialPlan>(this.Model, "SubHeadEntity4", (DynamicObjectCollection)MaterialPlanListProperty.GetValue(this.DataEntity));
                    return this._MaterialPlanList;
                }
            }
            
            public static readonly DynamicProperty MaterialPlanListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialPlan> _MaterialPlanList;

            /// <summary>
            /// 物料生产属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialProduce> MaterialProduceList
            {
                get
                {
                    // Production attributes under SubHeadEntity5, built on first read with
                    // this.Model.
                    this._MaterialProduceList = this._MaterialProduceList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialProduce>(this.Model, "SubHeadEntity5", (DynamicObjectCollection)MaterialProduceListProperty.GetValue(this.DataEntity));
                    return this._MaterialProduceList;
                }
            }
            
            public static readonly DynamicProperty MaterialProduceListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialProduce> _MaterialProduceList;

            /// <summary>
            /// 物料采购属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialPurchase> MaterialPurchaseList
            {
                get
                {
                    // Purchase attributes under SubHeadEntity3, not 1, which belongs to the stock
                    // list.
                    this._MaterialPurchaseList = this._MaterialPurchaseList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialPurchase>(this.Model, "SubHeadEntity3", (DynamicObjectCollection)MaterialPurchaseListProperty.GetValue(this.DataEntity));
                    return this._MaterialPurchaseList;
                }
            }
            
            public static readonly DynamicProperty MaterialPurchaseListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialPurchase> _MaterialPurchaseList;

            /// <summary>
            /// 物料质检属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialQM> MaterialQMList
            {
                get
                {
                    // Quality attributes under SubHeadEntity6; later reads return the cached
                    // wrapper.
                    this._MaterialQMList = this._MaterialQMList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialQM>(this.Model, "SubHeadEntity6", (DynamicObjectCollection)MaterialQMListProperty.GetValue(this.DataEntity));
                    return this._MaterialQMList;
                }
            }
            
            public static readonly DynamicProperty MaterialQMListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialQM> _MaterialQMList;

            /// <summary>
            /// 物料销售属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialSale> MaterialSaleList
            {
                get
                {
                    // Sale attributes under SubHeadEntity2, wrapped once with the model current at
                    // first read.
                    this._MaterialSaleList = this._MaterialSaleList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialSale>(this.Model, "SubHeadEntity2", (DynamicObjectCollection)MaterialSaleListProperty.GetValue(this.DataEntity));
                    return this._MaterialSaleList;
                }
            }
            
            public static readonly DynamicProperty MaterialSaleListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialSale> _MaterialSaleList;

            /// <summary>
            /// 物料来源
            /// </summary>
            public string MaterialSRC
            {
                get
                {
                    // Plain string cast; a stored null reads as null with no conversion.
                    return (string)MaterialSRCProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(MaterialSRCProperty, "FMaterialSRC", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty MaterialSRCProperty = null;

            /// <summary>
            /// 物料仓库属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialStock> MaterialStockList
            {
                get
                {
                    // Stock attributes under SubHeadEntity1, cached in _MaterialStockList after
                    // the first read.
                    this._MaterialStockList = this._MaterialStockList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialStock>(this.Model, "SubHeadEntity1", (DynamicObjectCollection)MaterialStockListProperty.GetValue(this.DataEntity));
                    return this._MaterialStockList;
                }
            }
            
            public static readonly DynamicProperty MaterialStockListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialStock> _MaterialStockList;

            /// <summary>
            /// 物料委外属性
            /// </summary>
            public DynamicObjectViewCollection<MaterialView.MaterialSubcon> MaterialSubconList
            {
                get
                {
                    // Subcontract attributes under SubHeadEntity7, the highest numbered entry key
                    // used here.
                    this._MaterialSubconList = this._MaterialSubconList ?? new DynamicObjectViewCollection4Model<MaterialView.MaterialSubcon>(this.Model, "SubHeadEntity7", (DynamicObjectCollection)MaterialSubconListProperty.GetValue(this.DataEntity));
                    return this._MaterialSubconList;
                }
            }
            
            public static readonly DynamicProperty MaterialSubconListProperty = null;

            private DynamicObjectViewCollection<MaterialView.MaterialSubcon> _MaterialSubconList;

            public string MnemonicCode
            {
                get
                {
                    // String field; any value is written as given under FMnemonicCode.
                    return (string)MnemonicCodeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(MnemonicCodeProperty, "FMnemonicCode", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty MnemonicCodeProperty = null;

            public MaterialView.User ModifierId
            {
                get
                {
                    // Last-modifying user, read-only; change it through ModifierId_Id.
                    return (MaterialView.User)(DynamicObject)ModifierIdProperty.GetValue(this.DataEntity);
                }
            }
            
            public static readonly DynamicProperty ModifierIdProperty = null;

            public long ModifierId_Id
            {
                get
                {
                    // Unboxes the modifier key; a non-long stored value throws.
                    return (long)ModifierId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ModifierId_IdProperty, "FModifierId", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty ModifierId_IdProperty = null;

            public System.Nullable<System.DateTime> ModifyDate
            {
                get
                {
                    // Nullable date, so a stored null reads as null rather than a default date.
                    return (System.Nullable<System.DateTime>)ModifyDateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ModifyDateProperty, "FModifyDate", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty ModifyDateProperty = null;

            public string OldNumber
            {
                get
                {
                    // Plain string written under FOldNumber with no check in this view.
                    return (string)OldNumberProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(OldNumberProperty, "FOldNumber", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty OldNumberProperty = null;

            /// <summary>
            /// PLM中物料主数据ID
            /// </summary>
            public string PLMMaterialId
            {
                get
                {
                    // Stored as a string, so an external identifier is kept as text with no
                    // numeric parsing.
                    return (string)PLMMaterialIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PLMMaterialIdProperty, "FPLMMaterialId", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty PLMMaterialIdProperty = null;

            public Kingdee.BOS.LocaleValue Specification
            {
                get
                {
                    // Locale value like Description; the setter replaces the whole LocaleValue
                    // object.
                    return (Kingdee.BOS.LocaleValue)SpecificationProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(SpecificationProperty, "FSpecification", this.DataEntity, value);
                }
            }
            
            public static readonly DynamicProperty SpecificationProperty = null;

            public MaterialView.Organization UseOrgId
            {
                get
                {
                    // Using organization as a wrapped Organization. It is read-only, and its
                    // writable side is UseOrgId_Id.
                    return (MaterialView.Organization)(DynamicObject)UseOrgIdProperty.GetValue(this.DataEntity);
                }
            }
            
            public static readonly DynamicProperty UseOrgIdProperty = null;

            public long UseOrgId_Id
            {
                get
                {
                    // Unboxes the using organization's key; the entity must hold a boxed long.
                    return (long)UseOrgId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes the key under FUseOrgId through the base helper. The wrapped UseOrgId
                    // object is read again from the entity on each access.
                    this.SetValue(UseOrgId_IdProperty, "FUseOrgId", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Descriptor for UseOrgId_Id, separate from the one behind the wrapped UseOrgId
            /// reference.
            /// </summary>
            public static readonly DynamicProperty UseOrgId_IdProperty = null;
        }
    }
