/*
 * Builds the ORM metadata that maps BomView onto the ENG_BOM record and the base data it refers
 * to. It first creates a DynamicObjectType for the bill and for each related or child entity, each
 * tagged with a table or view alias and derived from one of three shared view types, or from none.
 * It then registers the bill's own fields on ENG_BOMType. Simple properties are bound to column
 * aliases, and each reference property is paired with an "_Id" scalar that holds the stored key.
 * Three collection properties hold child entries. Everything is assigned to static fields of
 * BomView, so each type object must exist before any property that points to it is registered.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
	public partial class BomView : NameNumberMasterIdView
	{
		/// <summary>
		/// The runtime runs a static constructor once, before the first BomView instance is created
		/// or any static member is used, so every field assigned here is ready by then. The parent
		/// types come from static members of NameNumberMasterIdView, NameNumberView and IdView, so
		/// reading them here starts those classes' static initialization before any type is derived
		/// from them.
		/// </summary>
		static BomView()
		{
			// ENG_BOMType is the root type, and every property registered further down is attached
			// to it. Its parent is NameNumberMasterIdViewType, which matches the class BomView
			// derives from.
			ENG_BOMType = new DynamicObjectType("ENG_BOM", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ENG_BOM"
				} });
			// This is the only type built with a null parent, so it inherits no members from any
			// of the shared view types.
			ASSISTANTDATAENTRYSELECTType = new DynamicObjectType("ASSISTANTDATAENTRYSELECT", null, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BAS_ASSISTANTDATAENTRY"
				} });
			BD_AuxPty_SelectType = new DynamicObjectType("BD_AuxPty_Select", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_FLEXAUXPROPERTY"
				} });
			BD_DepartmentType = new DynamicObjectType("BD_Department", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_DEPARTMENT"
				} });
			// Types derived from IdView.IdViewType get only that base. NameNumberViewType and
			// NameNumberMasterIdViewType are used for the other base-data types, so pick the
			// parent that matches what the related record exposes.
			BD_FLEXSITEMDETAILVType = new DynamicObjectType("BD_FLEXSITEMDETAILV", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_FLEXSITEMDETAILV"
				} });
			BD_FLEXVALUESDETAILType = new DynamicObjectType("BD_FLEXVALUESDETAIL", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BAS_FLEXVALUESDETAIL"
				} });
			BD_InvPtyType = new DynamicObjectType("BD_InvPty", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_INVPROPERTY"
				} });
			// BD_Stock and BD_STOCK (next) are two separate DynamicObjectType instances whose
			// names differ only by case, yet both carry the alias t_BD_Stock. Each keeps its own
			// name and identity.
			BD_StockType = new DynamicObjectType("BD_Stock", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_Stock"
				} });
			BD_STOCKType = new DynamicObjectType("BD_STOCK", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_Stock"
				} });
			BD_StockStatusType = new DynamicObjectType("BD_StockStatus", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_StockStatus"
				} });
			// BD_UNIT and the later UNIT type both alias T_BD_UNIT. The BaseUnitId and FUNITID
			// properties below use UNITType, not this one.
			BD_UNITType = new DynamicObjectType("BD_UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_UNIT"
				} });
			BD_UNITGROUPType = new DynamicObjectType("BD_UNITGROUP", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_UNITGROUP"
				} });
			BILLTYPEType = new DynamicObjectType("BILLTYPE", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BAS_BILLTYPE"
				} });
			// The next types are built before the collection registrations that take them as
			// element types. BopEntity, EntryBOMCOBY and TreeEntity each become one child
			// collection of the bill.
			BOMCHILDLOTBASEDQTYType = new DynamicObjectType("BOMCHILDLOTBASEDQTY", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ENG_BOMCHILDLOTBASEDQTY"
				} });
			// BopEntityType is the element type of the "BopEntity" collection registered near the
			// end. Its alias T_ENG_BOMBOPENTRY supplies the table for those rows, because the
			// collection registration itself carries no attributes.
			BopEntityType = new DynamicObjectType("BopEntity", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ENG_BOMBOPENTRY"
				} });
			BOS_FLEXVALUEType = new DynamicObjectType("BOS_FLEXVALUE", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BAS_FLEXVALUES"
				} });
			BOS_FLEXVALUE_SELECTType = new DynamicObjectType("BOS_FLEXVALUE_SELECT", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BAS_FLEXVALUESENTRY"
				} });
			ENG_PROCESSType = new DynamicObjectType("ENG_PROCESS", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ENG_PROCESS"
				} });
			EntryBOMCOBYType = new DynamicObjectType("EntryBOMCOBY", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ENG_BOMCOBY"
				} });
			FLEXVALUESENTRYType = new DynamicObjectType("FLEXVALUESENTRY", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BAS_FLEXVALUESENTRY"
				} });
			FormGroupType = new DynamicObjectType("FormGroup", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ENG_BOMGROUP"
				} });
			ItemType = new DynamicObjectType("Item", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "V_ITEMCLASS_OWNER"
				} });
			MATERIALType = new DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_MATERIAL"
				} });
			MaterialAuxPtyType = new DynamicObjectType("MaterialAuxPty", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_MaterialAuxPty"
				} });
			// The Material* types all derive from IdView and each has its own alias.
			MaterialBaseType = new DynamicObjectType("MaterialBase", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_MaterialBase"
				} });
			MaterialInvPtyType = new DynamicObjectType("MaterialInvPty", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_MaterialInvPty"
				} });
			MaterialPlanType = new DynamicObjectType("MaterialPlan", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_MaterialPlan"
				} });
			MaterialProduceType = new DynamicObjectType("MaterialProduce", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_MaterialProduce"
				} });
			MaterialQMType = new DynamicObjectType("MaterialQM", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_MATERIALQUALITY"
				} });
			MaterialStockType = new DynamicObjectType("MaterialStock", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "t_BD_MaterialStock"
				} });
			ORG_OrganizationsType = new DynamicObjectType("ORG_Organizations", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ORG_Organizations"
				} });
			// Organization and ORG_Organizations share the alias T_ORG_Organizations. The
			// CreateOrgId and UseOrgId properties below both point to OrganizationType.
			OrganizationType = new DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ORG_Organizations"
				} });
			ORMENG_PrdLiType = new DynamicObjectType("ORMENG_PrdLi", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "V_ENG_PRDLINELOCATION"
				} });
			PLN_MANUFACTUREPOLICYType = new DynamicObjectType("PLN_MANUFACTUREPOLICY", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_PLN_MANUFACTUREPOLICY"
				} });
			PLN_SUPPLYMANAGERType = new DynamicObjectType("PLN_SUPPLYMANAGER", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_PLN_SUPPLYMANAGE"
				} });
			StockFlexDetailType = new DynamicObjectType("StockFlexDetail", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_STOCKFLEXDETAIL"
				} });
			StockFlexItemType = new DynamicObjectType("StockFlexItem", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_STOCKFLEXITEM"
				} });
			TreeEntityType = new DynamicObjectType("TreeEntity", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_ENG_BOMCHILD"
				} });
			UNITType = new DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_UNIT"
				} });
			UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_BD_UNITCONVERTRATE"
				} });
			// UserType is shared by four reference properties below: ApproverId, CreatorId,
			// ForbidderId and ModifierId. Each pairs it with its own key column.
			UserType = new DynamicObjectType("User", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "T_SEC_user"
				} });
			WORKCENTERType = new DynamicObjectType("WORKCENTER", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[1] { new DataEntityTypeAttribute
				{
					Alias = "V_ENG_PRODUCTLINEF8"
				} });
			// From here on, properties are registered on ENG_BOMType. This has to follow type
			// creation, because complex and collection registrations take the type objects as
			// arguments. Moving a registration above the line that assigns its type would pass an
			// unassigned field. Date fields use DateTime?, so an unset date can be null.
			ApproveDateProperty = ENG_BOMType.RegisterSimpleProperty("ApproveDate", typeof(DateTime?), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FAPPROVEDATE"
				} });
			// Each reference property follows the same pattern. The complex property carries only
			// DbIgnoreAttribute and no alias, while its "_Id" partner carries the column alias.
			// For example, the key sits in FAPPROVERID through ApproverId_Id, and ApproverId holds
			// a UserType object for that key.
			ApproverIdProperty = ENG_BOMType.RegisterComplexProperty("ApproverId", UserType, false, new object[1] { new DbIgnoreAttribute() });
			ApproverId_IdProperty = ENG_BOMType.RegisterSimpleProperty("ApproverId_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FAPPROVERID"
				} });
			BaseQtyProperty = ENG_BOMType.RegisterSimpleProperty("BaseQty", typeof(decimal), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FBASEQTY"
				} });
			BaseUnitIdProperty = ENG_BOMType.RegisterComplexProperty("BaseUnitId", UNITType, false, new object[1] { new DbIgnoreAttribute() });
			BaseUnitId_IdProperty = ENG_BOMType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FBASEUNITID"
				} });
			// BILLTYPE points to BILLTYPEType, which derives from NameNumberView rather than the
			// master-id view.
			BILLTYPEProperty = ENG_BOMType.RegisterComplexProperty("BILLTYPE", BILLTYPEType, false, new object[1] { new DbIgnoreAttribute() });
			// BILLTYPE_Id is a string, unlike the long keys of the other reference properties.
			// Code that reads FBILLTYPE must not treat it as a number.
			BILLTYPE_IdProperty = ENG_BOMType.RegisterSimpleProperty("BILLTYPE_Id", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FBILLTYPE"
				} });
			// BOMCATEGORY, BOMSRC and BOMUSE are stored as plain strings in their own columns,
			// with no reference type behind them.
			BOMCATEGORYProperty = ENG_BOMType.RegisterSimpleProperty("BOMCATEGORY", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FBOMCATEGORY"
				} });
			BOMSRCProperty = ENG_BOMType.RegisterSimpleProperty("BOMSRC", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FBOMSRC"
				} });
			BOMUSEProperty = ENG_BOMType.RegisterSimpleProperty("BOMUSE", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FBOMUSE"
				} });
			// The collection is registered under the name "BopEntity" with an empty attribute
			// array, so its mapping comes from BopEntityType.
			BopEntityListProperty = ENG_BOMType.RegisterCollectionProperty("BopEntity", BopEntityType, null, new object[0]);
			CfgBomIdProperty = ENG_BOMType.RegisterSimpleProperty("CfgBomId", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FCFGBOMID"
				} });
			CreateDateProperty = ENG_BOMType.RegisterSimpleProperty("CreateDate", typeof(DateTime?), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FCREATEDATE"
				} });
			// CreateOrgId and UseOrgId both use OrganizationType, and each stores its key in a
			// separate column, FCREATEORGID and FUSEORGID.
			CreateOrgIdProperty = ENG_BOMType.RegisterComplexProperty("CreateOrgId", OrganizationType, false, new object[1] { new DbIgnoreAttribute() });
			CreateOrgId_IdProperty = ENG_BOMType.RegisterSimpleProperty("CreateOrgId_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FCREATEORGID"
				} });
			CreatorIdProperty = ENG_BOMType.RegisterComplexProperty("CreatorId", UserType, false, new object[1] { new DbIgnoreAttribute() });
			CreatorId_IdProperty = ENG_BOMType.RegisterSimpleProperty("CreatorId_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FCREATORID"
				} });
			// Description is typed LocaleValue rather than string. It is the one property here
			// that carries both a column alias and DbIgnoreAttribute, passed as separate arguments
			// rather than in an explicit array.
			DescriptionProperty = ENG_BOMType.RegisterSimpleProperty("Description", typeof(LocaleValue), null, false, new SimplePropertyAttribute
			{
				Alias = "FDESCRIPTION"
			}, new DbIgnoreAttribute());
			DocumentStatusProperty = ENG_BOMType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FDOCUMENTSTATUS"
				} });
			// EntryBOMCOBY rows take their table alias, T_ENG_BOMCOBY, from EntryBOMCOBYType.
			EntryBOMCOBYListProperty = ENG_BOMType.RegisterCollectionProperty("EntryBOMCOBY", EntryBOMCOBYType, null, new object[0]);
			ForbidDateProperty = ENG_BOMType.RegisterSimpleProperty("ForbidDate", typeof(DateTime?), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FFORBIDDATE"
				} });
			ForbidderIdProperty = ENG_BOMType.RegisterComplexProperty("ForbidderId", UserType, false, new object[1] { new DbIgnoreAttribute() });
			ForbidderId_IdProperty = ENG_BOMType.RegisterSimpleProperty("ForbidderId_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FFORBIDDERID"
				} });
			ForbidStatusProperty = ENG_BOMType.RegisterSimpleProperty("ForbidStatus", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FFORBIDSTATUS"
				} });
			// FUNITID and BaseUnitId both reference UNITType but store their keys in different
			// columns, FUNITID and FBASEUNITID.
			FUNITIDProperty = ENG_BOMType.RegisterComplexProperty("FUNITID", UNITType, false, new object[1] { new DbIgnoreAttribute() });
			FUNITID_IdProperty = ENG_BOMType.RegisterSimpleProperty("FUNITID_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FUNITID"
				} });
			// GROUP points to FormGroupType, aliased T_ENG_BOMGROUP, and keeps its long key in
			// FGROUP.
			GROUPProperty = ENG_BOMType.RegisterComplexProperty("GROUP", FormGroupType, false, new object[1] { new DbIgnoreAttribute() });
			GROUP_IdProperty = ENG_BOMType.RegisterSimpleProperty("GROUP_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FGROUP"
				} });
			// Id maps to FID. It is the only property whose SimplePropertyAttribute is built with
			// a constructor argument, true, rather than the parameterless form.
			IdProperty = ENG_BOMType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true)
			{
				Alias = "FID"
			});
			ISDEFAULTProperty = ENG_BOMType.RegisterSimpleProperty("ISDEFAULT", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FISDEFAULT"
				} });
			// IsValidate is a bool with a SimplePropertyAttribute that sets no alias, plus
			// DbIgnoreAttribute. Unlike the fields around it, it names no column.
			IsValidateProperty = ENG_BOMType.RegisterSimpleProperty("IsValidate", typeof(bool), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
			// MATERIALID references MATERIALType, aliased T_BD_MATERIAL. The Material* types built
			// above are not attached to ENG_BOMType by any registration in this constructor.
			MATERIALIDProperty = ENG_BOMType.RegisterComplexProperty("MATERIALID", MATERIALType, false, new object[1] { new DbIgnoreAttribute() });
			MATERIALID_IdProperty = ENG_BOMType.RegisterSimpleProperty("MATERIALID_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FMATERIALID"
				} });
			ModifierIdProperty = ENG_BOMType.RegisterComplexProperty("ModifierId", UserType, false, new object[1] { new DbIgnoreAttribute() });
			ModifierId_IdProperty = ENG_BOMType.RegisterSimpleProperty("ModifierId_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FMODIFIERID"
				} });
			ModifyDateProperty = ENG_BOMType.RegisterSimpleProperty("ModifyDate", typeof(DateTime?), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FMODIFYDATE"
				} });
			PLMBOMIdProperty = ENG_BOMType.RegisterSimpleProperty("PLMBOMId", typeof(string), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FPLMBOMID"
				} });
			// Qty, like BaseQty and YIELDRATE, is a non-nullable decimal, so these fields always
			// hold a number instead of null.
			QtyProperty = ENG_BOMType.RegisterSimpleProperty("Qty", typeof(decimal), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FQTY"
				} });
			// TreeEntity rows take their table alias, T_ENG_BOMCHILD, from TreeEntityType.
			TreeEntityListProperty = ENG_BOMType.RegisterCollectionProperty("TreeEntity", TreeEntityType, null, new object[0]);
			UseOrgIdProperty = ENG_BOMType.RegisterComplexProperty("UseOrgId", OrganizationType, false, new object[1] { new DbIgnoreAttribute() });
			UseOrgId_IdProperty = ENG_BOMType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FUSEORGID"
				} });
			// This is the last registration. To add a reference field, first create its type
			// above, then register both the DbIgnore complex property and its aliased "_Id" key
			// property in the same way.
			YIELDRATEProperty = ENG_BOMType.RegisterSimpleProperty("YIELDRATE", typeof(decimal), null, false, new object[1] { new SimplePropertyAttribute
				{
					Alias = "FYIELDRATE"
				} });
		}
	}
}
