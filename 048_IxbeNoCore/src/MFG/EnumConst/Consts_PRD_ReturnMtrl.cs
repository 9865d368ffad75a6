namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 退料单 常量定义
    /// </summary>
    public static class Consts_PRD_ReturnMtrl
	{
		///<Summary>
		///单据头
		///</Summary>
		public const string FIELDKEY_BILLHEAD = "FBillHead";
		/// <summary>
		/// Each field has up to three keys. The FIELDKEY_ string is the form field key and starts
		/// with "F". The ORMKEY_ string is the data property name. An ORMKEY_..._ID string, ending
		/// in "_Id", holds the referenced record's id rather than the record itself. For example,
		/// "FBillHead" pairs with "BillHead". These are const, so their values are compiled into
		/// every calling assembly. Changing a value here does nothing for callers until they are
		/// rebuilt.
		/// </summary>
		public const string ORMKEY_BILLHEAD = "BillHead";

		///<Summary>
		///单据类型
		///</Summary>
		public const string FIELDKEY_BILLTYPE = "FBillType";

		///<Summary>
		///生产组织
		///</Summary>
		public const string FIELDKEY_PRDORGID = "FPrdOrgId";

		///<Summary>
		///生产车间
		///</Summary>
		public const string FIELDKEY_WORKSHOPID = "FWorkShopId";

		/// <Summary>
		/// 库存组织
		/// </Summary>
		public const string FIELDKEY_STOCKORGID = "FStockOrgId";

		/// <Summary>
		/// 库存组织
		/// </Summary>
		public const string ORMKEY_STOCKORGID = "StockOrgId";

		/// <Summary>
		/// 库存组织ID
		/// </Summary>
		public const string ORMKEY_STOCKORGID_ID = "StockOrgId_Id";

		///<Summary>
		///退料单号
		///</Summary>
		public const string FIELDKEY_BILLNO = "FBillNo";
		/// <summary>
		/// The property name is the field key without its leading "F". Keep the two in step if
		/// either one changes.
		/// </summary>
		public const string ORMKEY_BILLNO = "BillNo";

		///<Summary>
		///日期
		///</Summary>
		public const string FIELDKEY_BILLDATE = "FDate";
		/// <summary>
		/// The field key "FDate" maps to the property "Date", not to "BillDate". The constant names
		/// do not follow the strings.
		/// </summary>
		public const string ORMKEY_BILLDATE = "Date";

		///<Summary>
		///货主类型
		///</Summary>
		public const string FIELDKEY_OWNERTYPEID = "FOwnerTypeId0";
		/// <summary>
		/// The head field key ends in "0" ("FOwnerTypeId0"), which keeps it apart from the entry
		/// field "FOwnerTypeId". The property name has no "0". It only resolves correctly when it
		/// is read from the head object, not from an entry row.
		/// </summary>
		public const string ORMKEY_OWNERTYPEID = "OwnerTypeId";

		///<Summary>
		///货主
		///</Summary>
		public const string FIELDKEY_OWNERID = "FOwnerId0";
		/// <summary>
		/// Same "0" suffix on the head field key as the owner type. The property "OwnerId" is the
		/// same name used on entry rows.
		/// </summary>
		public const string ORMKEY_OWNERID = "OwnerId";
		/// <summary>
		/// This is the owner's id value, as opposed to "OwnerId", which is the owner record.
		/// </summary>
		public const string ORMKEY_OWNERID_ID = "OwnerId_Id";

		///<Summary>
		///父项货主类型
		///</Summary>
		public const string ORMKEY_PARENTOWNERTYPEID = "ParentOwnerTypeId";

		///<Summary>
		///父项货主
		///</Summary>
		public const string ORMKEY_PARENTOWNERID_ID = "ParentOwnerId_Id";
		/// <summary>
		/// There is no head field key for the parent owner here. Only the property names are
		/// defined.
		/// </summary>
		public const string ORMKEY_PARENTOWNERID = "ParentOwnerId";

		///<Summary>
		///仓库
		///</Summary>
		public const string FIELDKEY_STOCKID = "FStockId0";
		

		///<Summary>
		///货币
		///</Summary>
		public const string FIELDKEY_CURRID = "FCurrId";
		/// <summary>
		/// The head and entry currency use the same field key "FCurrId" (see
		/// FIELDKEY_ENTRY_CURRID). They are told apart only by which object they are read from.
		/// </summary>
		public const string ORMKEY_CURRID = "CurrId";

		///<Summary>
		///备注
		///</Summary>
		public const string FIELDKEY_DESCRIPTION = "FDescription";

		///<Summary>
		///单据状态
		///</Summary>
		public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";
		/// <summary>
		/// The property name of the head document status. It has the same string as the subcontract
		/// feeding slip's ORMKEY_DOCUMENTSTATUS.
		/// </summary>
		public const string ORMKEY_DOCUMENTSTATUS = "DocumentStatus";

		///<Summary>
		///创建人
		///</Summary>
		public const string FIELDKEY_CREATORID = "FCreatorId";

		///<Summary>
		///创建日期
		///</Summary>
		public const string FIELDKEY_CREATEDATE = "FCreateDate";

		///<Summary>
		///修改人
		///</Summary>
		public const string FIELDKEY_MODIFIERID = "FModifierId";

		///<Summary>
		///修改日期
		///</Summary>
		public const string FIELDKEY_MODIFYDATE = "FModifyDate";

		///<Summary>
		///审核人
		///</Summary>
		public const string FIELDKEY_APPROVERID = "FApproverId";

		///<Summary>
		///审核日期
		///</Summary>
		public const string FIELDKEY_APPROVEDATE = "FApproveDate";

		///<Summary>
		///关闭状态
		///</Summary>
		public const string FIELDKEY_CANCELSTATUS = "FCancelStatus";
		/// <summary>
		/// The field key and property name differ only by the leading "F".
		/// </summary>
		public const string ORMKEY_CANCELSTATUS = "CancelStatus";

		///<Summary>
		///退料明细
		///</Summary>
		public const string ORMKEY_FENTITY_LINK = "FEntity_Link";
		/// <summary>
		/// "FEntity" is the entry field key, "Entity" is the entry property, and "FEntity_Link" is
		/// the entry's link data.
		/// </summary>
		public const string FIELDKEY_ENTRY_ENTITY = "FEntity";
		/// <summary>
		/// Spelled "BFLowId_Id" with a capital L, matching the field key "FBFLowId". Lookups use
		/// the exact spelling.
		/// </summary>
		public const string ORMKEY_ENTRY_FBFLOWID_Id = "BFLowId_Id";
		public const string ORMKEY_ENTRY_ENTITY = "Entity";
		public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropId";
		public const string ORMKEY_ENTRY_PPBOMENTRYID = "PPBomEntryId";
		public const string ORMKEY_ENTRY_PPBOMBILLNO = "PPBomBillNo";
		public const string ORMKEY_ENTRY_BASEACTUALQTY = "BaseActualQty";
		public const string ORMKEY_ENTRY_BASEAPPQTY = "BaseAppQty";
		public const string ORMKEY_ENTRY_BASEQTY = "BaseQty";
		/// <summary>
		/// Row sequence property. The matching field key is "FSeq" (FIELDKEY_ENTRY_SEQ).
		/// </summary>
		public const string ORMKEY_ENTRY_SEQ = "Seq";

		///<Summary>
		///业务流程
		///</Summary>
		public const string FIELDKEY_ENTRY_FBFLOWID = "FBFLowId";

		///<Summary>
		///工单ID
		///</Summary>
		public const string FIELDKEY_ENTRY_MOID = "FMoId";
		/// <summary>
		/// The property name is the field key without the "F".
		/// </summary>
		public const string ORMKEY_ENTRY_MOID = "MoId";

		/// <summary>
		/// 分录内码
		/// </summary>
		public const string ORMKEY_ENTRY_ID = "Id";

		///<Summary>
		///工单分录内码
		///</Summary>
		public const string FIELDKEY_ENTRY_MOENTRYID = "FMoEntryId";
		/// <summary>
		/// The field key "FMoEntrySeq" has no property constant here. Only the entry id pair is
		/// defined.
		/// </summary>
		public const string ORMKEY_ENTRY_MOENTRYID = "MoEntryId";

		///<Summary>
		///工单分录序号
		///</Summary>
		public const string FIELDKEY_ENTRY_MOENTRYSEQ = "FMoEntrySeq";
		
		///<Summary>
		///仓库
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKID2 = "FStockId";

		///<Summary>
		///保管者类型
		///</Summary>
		public const string FIELDKEY_ENTRY_KEEPERTYPEID = "FKeeperTypeId";

		///<Summary>
		///保管者
		///</Summary>
		public const string FIELDKEY_ENTRY_KEEPERID = "FKeeperId";

		///<Summary>
		///仓位ID
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKLOCID2 = "FStockLocId";
		/// <summary>
		/// The value is "StockId", the entry's stock property, even though it sits under the stock
		/// location summary. The location field key "FStockLocId" has no property constant.
		/// </summary>
		public const string ORMKEY_ENTRY_ENTRTYSTOCKID = "StockId";

		///<Summary>
		///库存状态
		/// </summary>
		public const string FIELDKEY_ENTRY_STOCKSTATUSID = "FStockStatusId";
		/// <summary>
		/// The same string as ORMKEY_ENTRY_FSTOCKSTATUSID further down. Both constants name one
		/// property.
		/// </summary>
		public const string ORMKEY_ENTRY_STOCKSTATUSID = "StockStatusId";
		/// <summary>
		/// The stock status id value, as opposed to the status record.
		/// </summary>
		public const string ORMKEY_ENTRY_STOCKSTATUSID_ID = "StockStatusId_Id";
		/// <summary>
		/// The property for the field key "FEntryVmiBusiness" (FIELDKEY_ENTRY_ENTRYVMIBUSINESS).
		/// </summary>
		public const string ORMKEY_ENTRY_ENTRYVMIBUSINESS = "EntryVmiBusiness";

		///<Summary> 
		///车间ID
		///</Summary>
		public const string FIELDKEY_ENTRY_FWORKSHOPID1 = "FWorkShopId1";

		///<Summary>
		///物料编码ID
		///</Summary>
		public const string FIELDKEY_ENTRY_MATERIALID = "FMaterialId";
		/// <summary>
		/// The material record on an entry row. The next constant holds its id.
		/// </summary>
		public const string ORMKEY_ENTRY_MATERIALID = "MaterialId";
		public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialId_Id";

		///<Summary>
		///工单号
		///</Summary>
		public const string FIELDKEY_ENTRY_MOBILLNO = "FMoBillNo";

		///<Summary>
		///工序ID
		///</Summary>
		public const string FIELDKEY_ENTRY_PROCESSID = "FProcessId";

		///<Summary>
		///币别
		///</Summary>
		public const string FIELDKEY_ENTRY_CURRID = "FCurrId";

		///<Summary>
		///BOM版本
		///</Summary>
		public const string FIELDKEY_ENTRY_BOMID = "FBomId";

		///<Summary>
		///Bom
		///</Summary>
		public const string FIELDKEY_ENTRY_PPBOMBILLNO = "FPPBomBillNo";

		///<Summary>
		///PP-BOMID
		///</Summary>
		public const string FIELDKEY_ENTRY_PPBOMENTRYID = "FPPBOMEntryId";

		///<Summary>
		///物料名称
		///</Summary>
		public const string FIELDKEY_ENTRY_MATERIALNAME = "FMaterialName";

		///<Summary>
		///规格型号
		///</Summary>
		public const string FIELDKEY_ENTRY_SPECIFICATION = "FSpecification";

		///<Summary>
		///退料条目序号
		///</Summary>
		public const string FIELDKEY_ENTRY_SEQ = "FSeq";

		///<Summary>
		///单据体内码
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYID = "FEntryId";

		///<Summary>
		///行状态
		///</Summary>
		public const string FIELDKEY_ENTRY_STATUS = "FStatus";

		///<Summary>
		///计划开工时间
		///</Summary>
		public const string FIELDKEY_ENTRY_PLANSTARTDATE = "FPlanStartDate";

		///<Summary>
		///计划完工时间
		///</Summary>
		public const string FIELDKEY_ENTRY_PLANFINISHDATE = "FPlanFinishDate";

		///<Summary>
		///单位
		///</Summary>
		public const string FIELDKEY_ENTRY_UNITID = "FUnitID";

		///<Summary>
		///计算单位
		///</Summary>
		public const string FIELDKEY_PROXYUNITID = "FProxyUnitId";

		///<Summary>
		///申请数量（计算单位）
		///</Summary>
		public const string FIELDKEY_ENTRY_APPQTY = "FAPPQty";

		///<Summary>
		///确认实退数量（计算单位）
		///</Summary>
		public const string FIELDKEY_ENTRY_QTY = "FQty";
		/// <summary>
		/// The return type property. Its field key is "FReturnType" (FIELDKEY_ENTRY_RETURNTYPE).
		/// </summary>
		public const string ORMKEY_ENTRY_RETURNTYPE = "ReturnType";
		/// <summary>
		/// The property for the field key "FQty", the confirmed return quantity in the calculation
		/// unit.
		/// </summary>
		public const string ORMKEY_ENTRY_QTY = "Qty";

		///<Summary>
		///申请退料组织
		///</Summary>
		public const string FIELDKEY_ENTRY_REQUESTORGID = "FRequestOrgId";

		///<Summary>
		///保管者
		///</Summary>
		public const string FIELDKEY_PROXYKEEPER = "FProxyKeeper";

		///<Summary>
		///库存确认实退库存单位
		///</Summary>
		public const string FIELDKEY_PROXYSTOCKUNITID = "FProxyStockUnitId";

		///<Summary>
		///辅助单位
		///</Summary>
		public const string FIELDKEY_PROXYAUXUNITID = "FProxyAuxUnitId";

		///<Summary>
		///退料类型
		///</Summary>
		public const string FIELDKEY_ENTRY_RETURNTYPE = "FReturnType";

		///<Summary>
		///退料原因
		///</Summary>
		public const string FIELDKEY_ENTRY_RETURNREASON = "FReturnReason";

		/// <summary>
		/// 父项物料可补料量（补料单位）
		/// </summary>
		public const string FIELDKEY_ENTRY_SELREPICKEDQTY = "FSelRePickedQty";
		/// <summary>
		/// The property name is the field key without the "F".
		/// </summary>
		public const string ORMKEY_ENTRY_SELREPICKEDQTY = "SelRePickedQty";

		///<Summary>
		///基本单位
		///</Summary>
		public const string FIELDKEY_ENTRY_BASEUNITID = "FBaseUnitId";

		///<Summary>
		///可退料量(基本单位)
		///</Summary>
		public const string FIELDKEY_ENTRY_BASEAPPQTY = "FBaseAppQty";

		///<Summary>
		///确认实退数量（基本单位）
		///</Summary>
		public const string FIELDKEY_ENTRY_BASEQTY = "FBaseQty";

		///<Summary>
		///辅助属性
		///</Summary>
		public const string FIELDKEY_ENTRY_AUXPROPID = "FAuxPropId";

		///<Summary>
		///库存单位
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKUNITID = "FStockUnitId";

		///<Summary>
		///可退料量(库存单位)
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKAPPQTY = "FStockAppQty";

		///<Summary>
		///确认实退数量（库存单位）
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKPQTY = "FStockQty";

		/// <summary>
		/// 确认实退数量（辅助单位）
		/// </summary>
		public const string FIELDKEY_ENTRY_SECSTOCKPQTY = "FSecStockQty";

		///<Summary>
		///实退数量(库存单位)
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKACTUALQTY = "FStockActualQty";

		///<Summary>
		///辅助单位
		///</Summary>
		public const string FIELDKEY_ENTRY_SECUNITID = "FSecUnitId";

		///<Summary>
		///可退料量(辅助单位)
		///</Summary>
		public const string FIELDKEY_ENTRY_SECAPPQTY = "FSecAppQty";

		///<Summary>
		///实退数量(辅助单位)
		///</Summary>
		public const string FIELDKEY_ENTRY_SECACTUALQTY = "FSecActualQty";

		///<Summary>
		///货主类型
		///</Summary>
		public const string FIELDKEY_ENTRY_OWNERTYPEID = "FOwnerTypeId";

		///<Summary>
		///货主
		///</Summary>
		public const string FIELDKEY_ENTRY_OWNERID = "FOwnerId";

		///<Summary>
		///BOM版本
		///</Summary>
		public const string FIELDKEY_PROXYBOMID = "FProxyBomId";

		///<Summary>
		///父项物料货主类型
		///</Summary>
		public const string FIELDKEY_ENTRY_PARENTOWNERTYPEID = "FParentOwnerTypeId";

		///<Summary>
		///父项物料货主
		///</Summary>
		public const string FIELDKEY_ENTRY_PARENTOWNERID = "FParentOwnerId";

		///<Summary>
		///计划跟踪号
		///</Summary>
		public const string FIELDKEY_ENTRY_MTONO = "FMtoNo";

		///<Summary>
		///项目号
		///</Summary>
		public const string FIELDKEY_ENTRY_PROJECTNO = "FProjectNo";

		///<Summary>
		///批号
		///</Summary>
		public const string FIELDKEY_ENTRY_LOT = "FLot";

		///<Summary>
		///批次号(指标 的文本值)
		///</Summary>
		public const string FIELDKEY_ENTRY_LOT_TEXT = "FLot_Text";

		///<Summary>
		///批号
		///</Summary>
		public const string FIELDKEY_ENTRY_PROXYLOT = "FProxyLotNo";

		///<Summary>
		///生产日期
		///</Summary>
		public const string FIELDKEY_ENTRY_PRODDATE = "FProduceDate";
		/// <summary>
		/// "FProduceDate" maps to "ProduceDate". The constant names use the shorter "PRODDATE".
		/// </summary>
		public const string ORMKEY_ENTRY_PRODDATE = "ProduceDate";

		///<Summary>
		///保质期单位
		///</Summary>
		public const string FIELDKEY_ENTRY_EXPUNIT = "FExpUnit";

		///<Summary>
		///保质期
		///</Summary>
		public const string FIELDKEY_ENTRY_EXPPERIOD = "FExpPeriod";

		///<Summary>
		///有效期至
		///</Summary>
		public const string FIELDKEY_ENTRY_EXPIRYDATE = "FExpiryDate";
		/// <summary>
		/// The property name is the field key without the "F".
		/// </summary>
		public const string ORMKEY_ENTRY_EXPIRYDATE = "ExpiryDate";

		///<Summary>
		///工序
		///</Summary>
		public const string FIELDKEY_ENTRY_OPERID = "FOperId";

		///<Summary>
		///备注
		///</Summary>
		public const string FIELDKEY_ENTRY_DESCRIPTION2 = "FDescription2";

		///<Summary>
		///单价
		///</Summary>
		public const string FIELDKEY_ENTRY_PRICE = "FPrice";

		///<Summary>
		///金额
		///</Summary>
		public const string FIELDKEY_ENTRY_AMOUNT = "FAmount";

		///<Summary>
		///源单类型
		///</Summary>
		public const string FIELDKEY_ENTRY_SRCBILLTYPE = "FSrcBillType";
		/// <summary>
		/// The source bill type property. Its field key is "FSrcBillType".
		/// </summary>
		public const string ORMKEY_ENTRY_SRCBILLTYPE = "SrcBillType";

		///<Summary>
		///源单编号
		///</Summary>
		public const string FIELDKEY_ENTRY_SRCBILLNO = "FSrcBillNo";

		///<Summary>
		///源单分录内码
		///</Summary>
		public const string FIELDKEY_ENTRY_SRCENTERYID = "FEntrySrcEnteryId";
		/// <summary>
		/// This property name cannot be derived from the field key. The field key is
		/// "FEntrySrcEnteryId" and the property is "SrcEnteryId". Both strings must be kept exactly
		/// as written.
		/// </summary>
		public const string ORMKEY_ENTRY_SRCENTERYID = "SrcEnteryId";

		///<Summary>
		///库存状态
		///</Summary>
		public const string FIELDKEY_ENTRY_FSTOCKSTATUSID = "FStockStatusId";
		/// <summary>
		/// The same value as ORMKEY_ENTRY_STOCKSTATUSID above. If one is changed without the other,
		/// the two will refer to different properties.
		/// </summary>
		public const string ORMKEY_ENTRY_FSTOCKSTATUSID = "StockStatusId";

		///<Summary>
		///VMI业务
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYVMIBUSINESS = "FEntryVmiBusiness";

		///<Summary>
		///关联工单号
		///</Summary>
		public const string FIELDKEY_ENTRY_PROXYMOBILLNO = "FProxyMoBillNo1";

		///<Summary>
		///父项物料
		///</Summary>
		public const string FIELDKEY_ENTRY_PARENTMATERIALID = "FParentMaterialId";
	}
}
