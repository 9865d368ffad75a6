/*
 * Builds, once per type, the ORM metadata that describes a BOM expansion record and the lookup
 * objects it refers to. A root DynamicObjectType extends the inherited IdViewType and maps to the
 * head table, and every other type names a table or view alias and one of three base view types or
 * none. The constructor then registers the root's own properties on that root type: plain columns,
 * values kept out of the database, collections of option, result and source rows, and the use
 * organisation. Every type that a property refers to is created before that property is
 * registered.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    public partial class BomExpandView : IdView
    {
        #region 构造
        /// <summary>
        /// The runtime calls this static constructor once, before the first static member of
        /// BomExpandView is read or the first instance is created, so every field it assigns is
        /// filled before other code sees it. Reading IdViewType and the other base view types here
        /// first runs the static setup of the classes that declare them.
        /// </summary>
        static BomExpandView()
        {
            // Basing the root on IdViewType gives it the inherited id property. The alias
            // T_ENG_BomExpandHead is the table that the root record's aliased columns FBILLNO,
            // FBOMEXPANDID, FFormId and FUSEORGID belong to.
            BomExpandViewType = new DynamicObjectType("BomExpandView", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ENG_BomExpandHead" });
            // This lookup type passes null as its base, so it inherits no properties from any of
            // the view types the other types use.
            ASSISTANTDATAENTRYSELECTType = new DynamicObjectType("ASSISTANTDATAENTRYSELECT", null, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BAS_ASSISTANTDATAENTRY" });
            // Lookup types built on NameNumberMasterIdView.NameNumberMasterIdViewType carry name, number and master id;
            // those built on IdViewType carry only the id.
            BD_AuxPty_SelectType = new DynamicObjectType("BD_AuxPty_Select", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_FLEXAUXPROPERTY" });
            BD_BUYERType = new DynamicObjectType("BD_BUYER", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "V_BD_BUYER" });
            BD_DepartmentType = new DynamicObjectType("BD_Department", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_DEPARTMENT" });
            BD_FLEXSITEMDETAILVType = new DynamicObjectType("BD_FLEXSITEMDETAILV", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_FLEXSITEMDETAILV" });
            BD_FLEXVALUESDETAILType = new DynamicObjectType("BD_FLEXVALUESDETAIL", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BAS_FLEXVALUESDETAIL" });
            BD_MATERIALCATEGORYType = new DynamicObjectType("BD_MATERIALCATEGORY", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_MATERIALCATEGORY" });
            BD_StockType = new DynamicObjectType("BD_Stock", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_Stock" });
            BD_SupplierType = new DynamicObjectType("BD_Supplier", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_Supplier" });
            BD_UNITType = new DynamicObjectType("BD_UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_UNIT" });
            BomExpandOptionType = new DynamicObjectType("BomExpandOption", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ENG_BomExpandOption" });
            BomExpandResultType = new DynamicObjectType("BomExpandResult", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ENG_BomExpandResult" });
            BomExpandSourceType = new DynamicObjectType("BomExpandSource", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ENG_BomExpandSource" });
            // NameNumberView.NameNumberViewType is a third base, used here and below for flex
            // values, organisations, policies, need types, supply management and the work
            // calendar.
            BOS_FLEXVALUEType = new DynamicObjectType("BOS_FLEXVALUE", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BAS_FLEXVALUES" });
            ENG_BOMType = new DynamicObjectType("ENG_BOM", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ENG_BOM" });
            ENG_PROCESSType = new DynamicObjectType("ENG_PROCESS", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ENG_PROCESS" });
            FLEXVALUESENTRYType = new DynamicObjectType("FLEXVALUESENTRY", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BAS_FLEXVALUESENTRY" });
            ItemType = new DynamicObjectType("Item", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "V_ITEMCLASS_OWNER" });
            MATERIALType = new DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_MATERIAL" });
            MaterialAuxPtyType = new DynamicObjectType("MaterialAuxPty", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_MaterialAuxPty" });
            MaterialBaseType = new DynamicObjectType("MaterialBase", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_MaterialBase" });
            MaterialPlanType = new DynamicObjectType("MaterialPlan", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_MaterialPlan" });
            MaterialProduceType = new DynamicObjectType("MaterialProduce", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_MaterialProduce" });
            MaterialPurchaseType = new DynamicObjectType("MaterialPurchase", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_bd_MaterialPurchase" });
            MaterialQMType = new DynamicObjectType("MaterialQM", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_MATERIALQUALITY" });
            MaterialSaleType = new DynamicObjectType("MaterialSale", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_MaterialSale" });
            MaterialStockType = new DynamicObjectType("MaterialStock", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "t_BD_MaterialStock" });
            NeedTypeBillType = new DynamicObjectType("NeedTypeBill", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_META_NEEDTYPEBILL" });
            ORG_OrganizationsType = new DynamicObjectType("ORG_Organizations", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ORG_Organizations" });
            OrganizationType = new DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ORG_Organizations" });
            PLN_MANUFACTUREPOLICYType = new DynamicObjectType("PLN_MANUFACTUREPOLICY", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_PLN_MANUFACTUREPOLICY" });
            StockFlexItemType = new DynamicObjectType("StockFlexItem", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_STOCKFLEXITEM" });
            SUPPLYMANAGEType = new DynamicObjectType("SUPPLYMANAGE", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_PLN_SUPPLYMANAGE" });
            SUPPLYMANAGEENTRYType = new DynamicObjectType("SUPPLYMANAGEENTRY", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_PLN_SUPPLYMANAGEENTRY" });
            UNITType = new DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_UNIT" });
            UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", IdViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BD_UNITCONVERTRATE" });
            WorkCalType = new DynamicObjectType("WorkCal", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_ENG_WORKCAL" });
            // DbIgnoreAttribute keeps AlgorithmCost out of the table mapping, so this long value
            // exists only on the object in memory and is not read from or written to
            // T_ENG_BomExpandHead.
            AlgorithmCostProperty = BomExpandViewType.RegisterSimpleProperty("AlgorithmCost", typeof(long), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
            BillNoProperty = BomExpandViewType.RegisterSimpleProperty("BillNo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FBILLNO" });
            BomExpandIdProperty = BomExpandViewType.RegisterSimpleProperty("BomExpandId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FBOMEXPANDID" });
            BomExpandOptionListProperty = BomExpandViewType.RegisterCollectionProperty("BomExpandOption", BomExpandOptionType);
            BomExpandResultListProperty = BomExpandViewType.RegisterCollectionProperty("BomExpandResult", BomExpandResultType);
            BomExpandSourceListProperty = BomExpandViewType.RegisterCollectionProperty("BomExpandSource", BomExpandSourceType);
            // Unlike BillNo and BomExpandId, which map to upper-case F-prefixed columns, this
            // property's alias is the same text as its name.
            FFormIdProperty = BomExpandViewType.RegisterSimpleProperty("FFormId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FFormId" });
            // IsShowSubMtrl is a bool that DbIgnoreAttribute keeps out of the table, like
            // AlgorithmCost.
            IsShowSubMtrlProperty = BomExpandViewType.RegisterSimpleProperty("IsShowSubMtrl", typeof(bool), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
            // The complex UseOrgId property carries a full Organization object and is marked
            // DbIgnore. The value actually stored is the long in UseOrgId_Id, registered next.
            UseOrgIdProperty = BomExpandViewType.RegisterComplexProperty("UseOrgId", OrganizationType, false, new DbIgnoreAttribute());
            // This is the stored side of the pair, mapped to column FUSEORGID, while UseOrgId
            // above holds the Organization object. The pair follows the name plus _Id pattern,
            // with the object property registered first.
            UseOrgId_IdProperty = BomExpandViewType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FUSEORGID" });
        }
        #endregion
    }
 
} 
