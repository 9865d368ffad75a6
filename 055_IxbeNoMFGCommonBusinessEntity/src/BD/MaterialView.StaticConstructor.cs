/*
 * Builds, once per application domain, the runtime schema behind the material list view: a set of
 * DynamicObjectType descriptors, each naming an entity, a base view type and a table or view
 * alias, and then the properties of the MATERIAL type itself. The static constructor runs before
 * the first use of MaterialView, so every static Type and Property field of the partial class is
 * assigned before any instance or accessor can read it. Every descriptor is created first and
 * properties afterwards, because the property registrations pass the type objects as arguments. An
 * exception thrown here surfaces as a TypeInitializationException and leaves the class unusable
 * for the rest of the process.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using IxbeNo.MFG.Common.BusinessEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    /// <summary>
    /// 物料动态列表对象
    /// </summary>
    public partial class MaterialView : NameNumberMasterIdView
    {
        /// <summary>
        /// 静态构造函数，用于动态对象类型以及属性的静态初始化
        /// </summary>
        static MaterialView()
        {
            // Root descriptor for the material header, aliased to T_BD_MATERIAL and derived from
            // NameNumberMasterIdViewType. All properties registered later in this constructor hang
            // off this object. The arguments are name, base type, a null third argument, the
            // default DataEntityTypeFlag and an attribute carrying the alias; every following line
            // has the same shape.
            MATERIALType = new DynamicObjectType(@"MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_MATERIAL" });
            // The only descriptor here created with a null base type, so it inherits none of the
            // shared Id, Name or Number view members that the others pick up from IdView,
            // NameNumberView or NameNumberMasterIdView.
            ASSISTANTDATAENTRYSELECTType = new DynamicObjectType(@"ASSISTANTDATAENTRYSELECT", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BAS_ASSISTANTDATAENTRY" });
            BD_BUYERType = new DynamicObjectType(@"BD_BUYER", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"V_BD_BUYER" });
            BD_CURRENCYType = new DynamicObjectType(@"BD_CURRENCY", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_CURRENCY" });
            // BD_DepartmentType and DepartmentType further down are separate descriptor objects
            // that both carry the alias T_BD_DEPARTMENT. Properties registered on one are not
            // visible on the other, so code must use whichever object a field was registered
            // against.
            BD_DepartmentType = new DynamicObjectType(@"BD_Department", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_DEPARTMENT" });
            // Descriptors built on IdView.IdViewType, such as this one and the material
            // sub-entities below, start from the id-only base rather than the name-and-number
            // bases.
            BD_FLEXVALUESDETAILType = new DynamicObjectType(@"BD_FLEXVALUESDETAIL", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BAS_FLEXVALUESDETAIL" });
            BD_LOTCODERULEType = new DynamicObjectType(@"BD_LOTCODERULE", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_LOTCODERULE" });
            BD_PLANNERType = new DynamicObjectType(@"BD_PLANNER", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"V_BD_PLANNER" });
            BD_StockType = new DynamicObjectType(@"BD_Stock", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_Stock" });
            BD_StockStatusType = new DynamicObjectType(@"BD_StockStatus", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_StockStatus" });
            BD_TaxRateType = new DynamicObjectType(@"BD_TaxRate", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_TAXRATE" });
            BD_UNITGROUPType = new DynamicObjectType(@"BD_UNITGROUP", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_UNITGROUP" });
            // The name BillHead is generic, and the alias T_QM_SAMPLESCHEME is what ties this
            // descriptor to a table; rely on the alias, not the name, when tracing where its rows
            // come from.
            BillHeadType = new DynamicObjectType(@"BillHead", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_QM_SAMPLESCHEME" });
            // NameNumberView-based descriptors such as this one use a base other than
            // NameNumberMasterIdView, so they do not share that base type's members.
            BOS_FLEXVALUEType = new DynamicObjectType(@"BOS_FLEXVALUE", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BAS_FLEXVALUES" });
            BOS_FLEXVALUE_SELECTType = new DynamicObjectType(@"BOS_FLEXVALUE_SELECT", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BAS_FLEXVALUESENTRY" });
            DepartmentType = new DynamicObjectType(@"Department", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_DEPARTMENT" });
            ENG_ROUTEType = new DynamicObjectType(@"ENG_ROUTE", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_ENG_ROUTE" });
            // Despite the generic name Entity, this descriptor is bound to T_PLN_PLANAREA_W, a
            // different alias from PLN_PLANAREAType further down.
            EntityType = new DynamicObjectType(@"Entity", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_PLN_PLANAREA_W" });
            ExpenseType = new DynamicObjectType(@"Expense", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_EXPENSE" });
            FLEXAUXPROPERTYType = new DynamicObjectType(@"FLEXAUXPROPERTY", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_FLEXAUXPROPERTY" });
            // MaterialGroup below references this descriptor, so the group of a material resolves
            // against the T_BD_MATERIALGROUP alias.
            FormGroupType = new DynamicObjectType(@"FormGroup", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_MATERIALGROUP" });
            InvPtyType = new DynamicObjectType(@"InvPty", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_INVPROPERTY" });
            MANUFACTUREPOLICYType = new DynamicObjectType(@"MANUFACTUREPOLICY", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_PLN_MANUFACTUREPOLICY" });
            // This line and the ones down to MaterialSubconType describe the per-area sub-entities
            // of a material. Each becomes the item type of a collection property registered on
            // MATERIALType further down.
            MaterialAuxPtyType = new DynamicObjectType(@"MaterialAuxPty", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_MaterialAuxPty" });
            MaterialBaseType = new DynamicObjectType(@"MaterialBase", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_MaterialBase" });
            MATERIALCATEGORYType = new DynamicObjectType(@"MATERIALCATEGORY", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_MATERIALCATEGORY" });
            MaterialInvPtyType = new DynamicObjectType(@"MaterialInvPty", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_MaterialInvPty" });
            MaterialPlanType = new DynamicObjectType(@"MaterialPlan", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_MaterialPlan" });
            MaterialProduceType = new DynamicObjectType(@"MaterialProduce", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_MaterialProduce" });
            MaterialPurchaseType = new DynamicObjectType(@"MaterialPurchase", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_bd_MaterialPurchase" });
            MaterialQMType = new DynamicObjectType(@"MaterialQM", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_MATERIALQUALITY" });
            MaterialSaleType = new DynamicObjectType(@"MaterialSale", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_MaterialSale" });
            MaterialStockType = new DynamicObjectType(@"MaterialStock", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_MaterialStock" });
            MaterialSubconType = new DynamicObjectType(@"MaterialSubcon", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_bd_MaterialSubcon" });
            // ORG_OrganizationsType and OrganizationType share the alias T_ORG_Organizations but
            // are distinct objects. The organization references on the material (CreateOrgId,
            // UseOrgId) use OrganizationType.
            ORG_OrganizationsType = new DynamicObjectType(@"ORG_Organizations", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_ORG_Organizations" });
            OrganizationType = new DynamicObjectType(@"Organization", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_ORG_Organizations" });
            ORMQM_QCScheType = new DynamicObjectType(@"ORMQM_QCSche", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_QM_QCSCHEME" });
            PLN_PLANAREAType = new DynamicObjectType(@"PLN_PLANAREA", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_PLN_PLANAREA" });
            PriorityOptionViewType = new DynamicObjectType(@"PriorityOptionView", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_PLN_PRIORITYOPT" });
            StockFlexDetailType = new DynamicObjectType(@"StockFlexDetail", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_STOCKFLEXDETAIL" });
            StockFlexItemType = new DynamicObjectType(@"StockFlexItem", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_STOCKFLEXITEM" });
            SupplierType = new DynamicObjectType(@"Supplier", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"t_BD_Supplier" });
            SUPPLYMANAGEType = new DynamicObjectType(@"SUPPLYMANAGE", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_PLN_SUPPLYMANAGE" });
            UNITType = new DynamicObjectType(@"UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_UNIT" });
            UNITCONVERTRATEType = new DynamicObjectType(@"UNITCONVERTRATE", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_BD_UNITCONVERTRATE" });
            // UserType must be assigned before the approver, creator, forbidder and modifier
            // properties are registered below. Moving this line after them would pass a null type
            // into RegisterComplexProperty, because the static field would still hold its default.
            UserType = new DynamicObjectType(@"User", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"T_SEC_user" });
            // Last descriptor. None of the descriptors other than MATERIALType receive any
            // properties in this constructor.
            V_BD_OPERATORGROUPType = new DynamicObjectType(@"V_BD_OPERATORGROUP", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = @"V_BD_OPERATORGROUP" });
            // Date columns are registered as Nullable<DateTime> with a null default. An unset date
            // therefore reads as null rather than a default DateTime value.
            ApproveDateProperty = MATERIALType.RegisterSimpleProperty(@"ApproveDate", typeof(System.Nullable<System.DateTime>), default(object), false, new SimplePropertyAttribute() { Alias = @"FAPPROVEDATE" });
            // Each user or organization reference is registered as a pair. The complex property
            // typed by a descriptor carries DbIgnoreAttribute and no alias. Its companion with the
            // _Id suffix is an Int64 simple property mapped to the actual column, here
            // FAPPROVERID. Changing one side without the other breaks that pairing.
            ApproverIdProperty = MATERIALType.RegisterComplexProperty(@"ApproverId", UserType, default(bool), new DbIgnoreAttribute());
            ApproverId_IdProperty = MATERIALType.RegisterSimpleProperty(@"ApproverId_Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute() { Alias = @"FAPPROVERID" });
            CreateDateProperty = MATERIALType.RegisterSimpleProperty(@"CreateDate", typeof(System.Nullable<System.DateTime>), default(object), false, new SimplePropertyAttribute() { Alias = @"FCREATEDATE" });
            CreateOrgIdProperty = MATERIALType.RegisterComplexProperty(@"CreateOrgId", OrganizationType, default(bool), new DbIgnoreAttribute());
            CreateOrgId_IdProperty = MATERIALType.RegisterSimpleProperty(@"CreateOrgId_Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute() { Alias = @"FCREATEORGID" });
            CreatorIdProperty = MATERIALType.RegisterComplexProperty(@"CreatorId", UserType, default(bool), new DbIgnoreAttribute());
            CreatorId_IdProperty = MATERIALType.RegisterSimpleProperty(@"CreatorId_Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute() { Alias = @"FCREATORID" });
            // Description is a LocaleValue and carries both an alias and DbIgnoreAttribute, unlike
            // the plain string columns. Specification further down is registered the same way.
            DescriptionProperty = MATERIALType.RegisterSimpleProperty(@"Description", typeof(Kingdee.BOS.LocaleValue), default(object), false, new SimplePropertyAttribute() { Alias = @"FDESCRIPTION" }, new DbIgnoreAttribute());
            // DocumentStatus and ForbidStatus further down are plain strings. No set of allowed
            // values is enforced at this layer.
            DocumentStatusProperty = MATERIALType.RegisterSimpleProperty(@"DocumentStatus", typeof(System.String), default(object), false, new SimplePropertyAttribute() { Alias = @"FDOCUMENTSTATUS" });
            ForbidDateProperty = MATERIALType.RegisterSimpleProperty(@"ForbidDate", typeof(System.Nullable<System.DateTime>), default(object), false, new SimplePropertyAttribute() { Alias = @"FFORBIDDATE" });
            ForbidderIdProperty = MATERIALType.RegisterComplexProperty(@"ForbidderId", UserType, default(bool), new DbIgnoreAttribute());
            ForbidderId_IdProperty = MATERIALType.RegisterSimpleProperty(@"ForbidderId_Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute() { Alias = @"FFORBIDDERID" });
            ForbidStatusProperty = MATERIALType.RegisterSimpleProperty(@"ForbidStatus", typeof(System.String), default(object), false, new SimplePropertyAttribute() { Alias = @"FFORBIDSTATUS" });
            // Id is the only simple property here built with SimplePropertyAttribute(true) instead
            // of the parameterless form. It maps to FMATERIALID and is an Int64, matching the _Id
            // companions that reference other entities.
            IdProperty = MATERIALType.RegisterSimpleProperty(@"Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute(true) { Alias = @"FMATERIALID" });
            // Image is stored as a raw byte array column with a null default.
            ImageProperty = MATERIALType.RegisterSimpleProperty(@"Image", typeof(System.Byte[]), default(object), false, new SimplePropertyAttribute() { Alias = @"FIMAGE" });
            // IsValidate has no alias and is marked DbIgnoreAttribute, so unlike its neighbours it
            // is not tied to a column name in this registration.
            IsValidateProperty = MATERIALType.RegisterSimpleProperty(@"IsValidate", typeof(System.Boolean), default(object), false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
            // The collection properties are registered under the sub-entity name (MaterialAuxPty),
            // while the static field adds a List suffix. Lookups by name must use the registered
            // string, not the field name.
            MaterialAuxPtyListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialAuxPty", MaterialAuxPtyType, default(Type));
            MaterialBaseListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialBase", MaterialBaseType, default(Type));
            // The material group follows the same reference pattern: FormGroupType supplies the
            // object, and MaterialGroup_Id holds the FMATERIALGROUP key.
            MaterialGroupProperty = MATERIALType.RegisterComplexProperty(@"MaterialGroup", FormGroupType, default(bool), new DbIgnoreAttribute());
            MaterialGroup_IdProperty = MATERIALType.RegisterSimpleProperty(@"MaterialGroup_Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute() { Alias = @"FMATERIALGROUP" });
            MaterialInvPtyListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialInvPty", MaterialInvPtyType, default(Type));
            MaterialPlanListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialPlan", MaterialPlanType, default(Type));
            MaterialProduceListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialProduce", MaterialProduceType, default(Type));
            MaterialPurchaseListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialPurchase", MaterialPurchaseType, default(Type));
            MaterialQMListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialQM", MaterialQMType, default(Type));
            MaterialSaleListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialSale", MaterialSaleType, default(Type));
            // MaterialSRC, MnemonicCode, OldNumber and PLMMaterialId are free-text string columns
            // registered with a null default.
            MaterialSRCProperty = MATERIALType.RegisterSimpleProperty(@"MaterialSRC", typeof(System.String), default(object), false, new SimplePropertyAttribute() { Alias = @"FMATERIALSRC" });
            MaterialStockListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialStock", MaterialStockType, default(Type));
            MaterialSubconListProperty = MATERIALType.RegisterCollectionProperty(@"MaterialSubcon", MaterialSubconType, default(Type));
            MnemonicCodeProperty = MATERIALType.RegisterSimpleProperty(@"MnemonicCode", typeof(System.String), default(object), false, new SimplePropertyAttribute() { Alias = @"FMNEMONICCODE" });
            // The modifier reference repeats the pattern of approver, creator and forbidder: a
            // DbIgnore complex property of UserType plus an Int64 column FMODIFIERID.
            ModifierIdProperty = MATERIALType.RegisterComplexProperty(@"ModifierId", UserType, default(bool), new DbIgnoreAttribute());
            ModifierId_IdProperty = MATERIALType.RegisterSimpleProperty(@"ModifierId_Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute() { Alias = @"FMODIFIERID" });
            ModifyDateProperty = MATERIALType.RegisterSimpleProperty(@"ModifyDate", typeof(System.Nullable<System.DateTime>), default(object), false, new SimplePropertyAttribute() { Alias = @"FMODIFYDATE" });
            OldNumberProperty = MATERIALType.RegisterSimpleProperty(@"OldNumber", typeof(System.String), default(object), false, new SimplePropertyAttribute() { Alias = @"FOLDNUMBER" });
            PLMMaterialIdProperty = MATERIALType.RegisterSimpleProperty(@"PLMMaterialId", typeof(System.String), default(object), false, new SimplePropertyAttribute() { Alias = @"FPLMMATERIALID" });
            SpecificationProperty = MATERIALType.RegisterSimpleProperty(@"Specification", typeof(Kingdee.BOS.LocaleValue), default(object), false, new SimplePropertyAttribute() { Alias = @"FSPECIFICATION" }, new DbIgnoreAttribute());
            // UseOrgId and CreateOrgId both point at OrganizationType, so the using and creating
            // organizations resolve through the same descriptor but from different columns.
            UseOrgIdProperty = MATERIALType.RegisterComplexProperty(@"UseOrgId", OrganizationType, default(bool), new DbIgnoreAttribute());
            // Final registration. Any new property must be added after the descriptor it
            // references has been created above, and must be assigned to its own static field so
            // the rest of the partial class can reach it.
            UseOrgId_IdProperty = MATERIALType.RegisterSimpleProperty(@"UseOrgId_Id", typeof(System.Int64), default(object), false, new SimplePropertyAttribute() { Alias = @"FUSEORGID" });
        }
    }
}
