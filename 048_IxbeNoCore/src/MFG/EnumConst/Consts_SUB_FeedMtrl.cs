namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_SUB_FeedMtrl
	{
		/// <summary> 		
		///单据头
		/// </summary>
		public const string FIELDKEY_BILLHEAD = "FBillHead";

		///<Summary>
		///单据类型
		///</Summary>
		public const string FIELDKEY_BILLTYPE = "FBillType";

		///<Summary>
		///库存组织
		///</Summary>
		public const string FIELDKEY_STOCKORGID = "FStockOrgId";

		///<Summary>
		///库存组织
		///</Summary>
		public const string ORMKEY_STOCKORGID = "StockOrgId";


		///<Summary>
		///委外组织
		///</Summary>
		public const string FIELDKEY_PRDORGID = "FSubOrgId";

		///<Summary>
		///委外组织
		///</Summary>
		public const string ORMKEY_PRDORGID = "SubOrgId";

		///<Summary>
		///委外组织
		///</Summary>
		public const string ORMKEY_PRDORGID_ID = "SubOrgId_Id";

		///<Summary>
		///货主类型
		///</Summary>
		public const string FIELDKEY_OWNERTYPE = "FOwnerTypeId0";

		///<Summary>
		///货主类型
		///</Summary>
		public const string ORMKEY_OWNERTYPE = "OwnerTypeId";

		///<Summary>
		///货主
		///</Summary>
		public const string FIELDKEY_OWNERID = "FOwnerId0";

		///<Summary>
		///货主
		///</Summary>
		public const string ORMKEY_OWNERID = "OwnerId";

		///<Summary>
		///货主
		///</Summary>
		public const string ORMKEY_OWNERID_ID = "OwnerId_Id";


		///<Summary>
		///单据编号
		/// </summary>
		public const string ORMKEY_BILLNO = "BillNo";


		///<Summary>
		///日期
		///</Summary>
		public const string FIELDKEY_BILLDATE = "FDate";

		///<Summary>
		///供应方
		///</Summary>
		public const string FIELDKEY_SUBSUPPLIERID = "FSubSupplierId";

		///<Summary>
		///日期
		/// </summary>
		public const string ORMKEY_BILLDATE = "Date";

		///<Summary>
		///币别
		///</Summary>
		public const string FIELDKEY_CURRID = "FCurrId";

		///<Summary>
		///币别
		///</Summary>
		public const string ORMKEY_CURRID = "CurrId";

		///<Summary>
		///订单编号
		///</Summary>
		public const string FIELDKEY_FBILLNO = "FBillNo";

		///<Summary>
		///关闭状态
		///</Summary>
		public const string FIELDKEY_CANCELSTATUS = "FCANCELSTATUS";

		///<Summary>
		///单据状态
		///</Summary>
		public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";

		/// <summary>
		///物料明细
		/// </summary>
		public const string FIELDKEY_ENTRY = "FEntity";

		///<Summary>
		///序号
		///</Summary>
		public const string FIELDKEY_ENTRY_SEQ = "FSeq";

		///<Summary>
		///单据体内码
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYID = "FEntryId";

		///<Summary>
		///委外申请单号
		///</Summary>
		public const string FIELDKEY_ENTRY_SUBREQBILLNO = "FSubReqBillNo";

		///<Summary>
		///物料编码
		///</Summary>
		public const string FIELDKEY_ENTRY_MATERIALID = "FMaterialId";

		///<Summary>
		///辅助属性
		///</Summary>
		public const string FIELDKEY_ENTRY_AUXPROPID = "FAuxPropId";

		///<Summary>
		///单位
		///</Summary>
		public const string FIELDKEY_ENTRY_UNITID = "FUnitID";

		///<Summary>
		///申请数量
		///</Summary>
		public const string FIELDKEY_ENTRY_APPQTY = "FAppQty";

		///<Summary>
		///确认数量
		///</Summary>
		public const string FIELDKEY_ENTRY_ACTUALQTY = "FActualQty";

		///<Summary>
		///基本单位
		///</Summary>
		public const string FIELDKEY_ENTRY_BASEUNITID = "FBaseUnitId";

		///<Summary>
		///申请数量（基本）
		///</Summary>
		public const string FIELDKEY_ENTRY_BASEAPPQTY = "FBaseAppQty";

		///<Summary>
		///确认数量（基本）
		///</Summary>
		public const string FIELDKEY_ENTRY_BASEACTUALQTY = "FBaseActualQty";

		///<Summary>
		///库存单位
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKUNITID = "FStockUnitId";

		///<Summary>
		///申请数量（库存）
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKAPPQTY = "FStockAppQty";

		///<Summary>
		///确认数量（库存）
		///</Summary>
		public const string FIELDKEY_ENTRY_STOCKACTUALQTY = "FStockActualQty";

		///<Summary>
		///辅助单位
		///</Summary>
		public const string FIELDKEY_ENTRY_SECUNITID = "FSecUnitId";

		///<Summary>
		///申请数量（辅助）
		///</Summary>
		public const string FIELDKEY_ENTRY_SECAPPQTY = "FSecAppQty";

		///<Summary>
		///确认数量（辅助）
		///</Summary>
		public const string FIELDKEY_ENTRY_SECACTUALQTY = "FSecActualQty";

		///<Summary>
		///仓库Id
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRTYSTOCKID = "FStockId";

		///<Summary>
		///工序
		///</Summary>
		public const string FIELDKEY_ENTRY_OPERID = "FOperId";

		///<Summary>
		///报损数量
		///</Summary>
		public const string FIELDKEY_ENTRY_SCRAPQTY = "FScrapQty";

		///<Summary>
		///报损数量(基本)
		///</Summary>
		public const string FIELDKEY_ENTRY_BASESCRAPQTY = "FBaseScrapQty";

		///<Summary>
		///BOMID
		///</Summary>
		public const string FIELDKEY_ENTRY_BOMID = "FBomId";

		///<Summary>
		///批号
		///</Summary>
		public const string FIELDKEY_ENTRY_LOT = "FLot";

		///<Summary>
		///业务流程
		///</Summary>
		public const string FIELDKEY_ENTRY_FBFLOWID = "FBFLowId";

		///<Summary>
		///货主类型
		///</Summary>
		public const string FIELDKEY_ENTRY_OWNERTYPE = "FOwnerTypeId";

		///<Summary>
		///货主
		///</Summary>
		public const string FIELDKEY_ENTRY_OWNERID = "FOwnerId";

		///<Summary>
		///保管者类型
		///</Summary>
		public const string FIELDKEY_ENTRY_KEEPERTYPE = "FKeeperTypeId";

		///<Summary>
		///保管者
		///</Summary>
		public const string FIELDKEY_ENTRY_KEEPERID = "FKeeperId";

		///<Summary>
		///有效期至
		///</Summary>
		public const string FIELDKEY_ENTRY_EXPIRYDATE = "FExpiryDate";

		///<Summary>
		///生产日期
		///</Summary>
		public const string FIELDKEY_ENTRY_PRODDATE = "FProduceDate";

		///<Summary>
		///委外申请单ID
		///</Summary>
		public const string FIELDKEY_ENTRY_MOID = "FSUBReqId";

		///<Summary>
		///关联委外申请单
		///</Summary>
		public const string FIELDKEY_ENTRY_PROXYMOBILLNO = "FproxySubReqId";

		///<Summary>
		///委外申请单号
		///</Summary>
		public const string FIELDKEY_ENTRY_MOBILLNO = "FSUBReqBillNo";


		///<Summary>
		///委外申请单分录内码
		///</Summary>
		public const string FIELDKEY_ENTRY_MOENTRYID = "FSubReqEntryId";

		///<Summary>
		///委外申请单分录序号
		///</Summary>
		public const string FIELDKEY_ENTRY_MOENTRYSEQ = "FSUBReqEntrySeq";

		///<Summary>
		///PP-BOM编号
		///</Summary>
		public const string FIELDKEY_ENTRY_PPBOMBILLNO = "FPPBOMBillNo";

		///<Summary>
		///工序物料清单分录Id
		///</Summary>
		public const string FIELDKEY_ENTRY_PPBOMENTRYID = "FPPBomEntryId";

		///<Summary>
		///父项物料货主类型
		///</Summary>
		public const string FIELDKEY_ENTRY_PARENTOWNERTYPEID = "FParentOwnerTypeId";

		///<Summary>
		///父项物料货主
		///</Summary>
		public const string FIELDKEY_ENTRY_PARENTOWNERID = "FParentOwnerId";

		///<Summary>
		///父项物料
		///</Summary>
		public const string FIELDKEY_ENTRY_PARENTMATERIALID = "FParentMaterialId";

		///<Summary>
		///源单类型
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYSRCBILLTYPE = "FSrcBillType";

		///<Summary>
		///源单编号
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYSRCBILLNO = "FSrcBillNo";

		///<Summary>
		///源单内码
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYSRCINTERID = "FSrcBillId";

		///<Summary>
		///源单分录内码
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYSRCENTERYID = "FSrcEntryId";

		///<Summary>
		///源单分录行号
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYSRCENTRYSEQ = "FSrcEntrySeq";

		///<Summary>
		///库存状态
		///</Summary>
		public const string FIELDKEY_ENTRY_PROXYSTOCKSTATUSID = "FProxyStockStatusId";

		///<Summary>
		///VMI业务
		///</Summary>
		public const string FIELDKEY_ENTRY_ENTRYVMIBUSINESS = "FEntryVmiBusiness";

		///<Summary>
		///关闭状态
		///</Summary>
		public const string ORMKEY_CANCELSTATUS = "CancelStatus";

		///<Summary>
		///单据状态
		///</Summary>
		public const string ORMKEY_DOCUMENTSTATUS = "DocumentStatus";

		///<Summary>
		///物料明细
		/// </summary>
		public const string ORMKEY_ENTRY = "Entity";

		///<Summary>
		///物料明细
		///</Summary>
		public const string ORMKEY_ENTRY_ENTITYDATA = "Entity";

		///<Summary>
		///业务流程
		///</Summary>
		public const string ORMKEY_ENTRY_FBFLOWID_Id = "BFLowId_Id";

		///<Summary>
		///PP-BOM编号
		///</Summary>
		public const string ORMKEY_ENTRY_PPBOMBILLNO = "PPBOMBillNo";

		///<Summary>
		///PP-BOM分录Id
		///</Summary>
		public const string ORMKEY_ENTRY_PPBOMENTRYID = "PPBOMEntryId";

		///<Summary>
		///委外申请单ID
		///</Summary>
		public const string ORMKEY_ENTRY_MOID = "SUBReqId";

		///<Summary>
		///委外申请单号
		///</Summary>
		public const string ORMKEY_ENTRY_MOBILLNO = "SUBReqBillNo";

		///<Summary>
		///委外申请单分录内码
		///</Summary>
		public const string ORMKEY_ENTRY_MOENTRYID = "SubReqEntryId";

		///<Summary>
		///委外申请单分录序号
		///</Summary>
		public const string ORMKEY_ENTRY_MOENTRYSEQ = "SUBReqEntrySeq";

		///<Summary>
		///源单类型
		///</Summary>
		public const string ORMKEY_ENTRY_ENTRYSRCBILLTYPE = "SrcBillType";

		///<Summary>
		///源单编号
		///</Summary>
		public const string ORMKEY_ENTRY_ENTRYSRCBILLNO = "SrcBillNo";

		///<Summary>
		///源单内码
		///</Summary>
		public const string ORMKEY_ENTRY_ENTRYSRCINTERID = "SrcBillId";

		///<Summary>
		///源单分录内码
		///</Summary>
		public const string ORMKEY_ENTRY_ENTRYSRCENTERYID = "SrcEntryId";

		///<Summary>
		///源单分录行号
		///</Summary>
		public const string ORMKEY_ENTRY_ENTRYSRCENTRYSEQ = "SrcEntrySeq";

		///<Summary>
		///序号
		///</Summary>
		public const string ORMKEY_ENTRY_SEQ = "Seq";

		///<Summary>
		///物料与仓库的关系
		///</Summary>
		public const string ORMKEY_ENTRY_MATERIALSTOCK = "MaterialStock";

		///<Summary>
		///是否启用保质期
		///</Summary>
		public const string ORMKEY_ENTRY_ISKFPERIOD = "IsKFPeriod";

		///<Summary>
		///保质期单位
		///</Summary>
		public const string ORMKEY_ENTRY_EXPUNIT = "ExpUnit";

		///<Summary>
		///保质期
		///</Summary>
		public const string ORMKEY_ENTRY_EXPPERIOD = "ExpPeriod";

		///<Summary>
		///单据主键
		///</Summary>
		public const string ORMKEY_ID = "Id";

		///<Summary>
		///单据体内码
		///</Summary>
		public const string ORMKEY_ENTRY_ID = "Id";

		///<Summary>
		///物料编码
		///</Summary>
		public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialId_Id";

		///<Summary>
		///物料编码
		///</Summary>
		public const string ORMKEY_ENTRY_MATERIALID = "MaterialId";

		///<Summary>
		///委外BOM
		///</Summary>
		public const string ORMKEY_ENTRY_BOMID = "BomId";

		///<Summary>
		///委外BOM
		///</Summary>
		public const string ORMKEY_ENTRY_BOMID_ID = "BomId_Id";

		///<Summary>
		///项目号
		///</Summary>
		public const string ORMKEY_ENTRY_PROJECTNO = "ProjectNo";

		///<Summary>
		///辅助属性ID
		///</Summary>
		public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropId";

		///<Summary>
		///单位
		///</Summary>
		public const string ORMKEY_ENTRY_UNITID = "UnitId";

		///<Summary>
		///确认数量
		///</Summary>
		public const string ORMKEY_ENTRY_ACTUALQTY = "ActualQty";

		///<Summary>
		///报损数量
		///</Summary>
		public const string ORMKEY_ENTRY_SCRAPQTY = "ScrapQty";

		///<Summary>
		///基本单位
		///</Summary>
		public const string ORMKEY_ENTRY_BASEUNITID = "BaseUnitId";

		///<Summary>
		///申请数量(基本单位)
		///</Summary>
		public const string ORMKEY_ENTRY_BASEAPPQTY = "BaseAppQty";

		///<Summary>
		///确认数量（基本）
		///</Summary>
		public const string ORMKEY_ENTRY_BASEACTUALQTY = "BaseActualQty";

		///<Summary>
		///报损数量（基本）
		///</Summary>
		public const string ORMKEY_ENTRY_BASESCRAPQTY = "BaseScrapQty";

		///<Summary>
		///确认数量（库存）
		///</Summary>
		public const string ORMKEY_ENTRY_STOCKACTUALQTY = "StockActualQty";

		///<Summary>
		///确认数量（辅助）
		///</Summary>
		public const string ORMKEY_ENTRY_SECACTUALQTY = "SecActualQty";

		///<Summary>
		///工序ID
		///</Summary>
		public const string ORMKEY_ENTRY_OPERID = "OperId";

		///<Summary>
		///工序
		///</Summary>
		public const string ORMKEY_ENTRY_PROCESSID = "ProcessId";

		///<Summary>
		///备注
		///</Summary>
		public const string ORMKEY_ENTRY_MEMO = "Memo";

		///<Summary>
		///发料组织
		///</Summary>
		public const string ORMKEY_ENTRY_SUPPLYORGID = "StockOrgId";

		///<Summary>
		///发料组织
		///</Summary>
		public const string ORMKEY_ENTRY_SUPPLYORGID_ID = "StockOrgId_Id";

		///<Summary>
		///货主类型
		///</Summary>
		public const string ORMKEY_ENTRY_OWNERTYPE = "OwnerTypeId";

		///<Summary>
		///货主
		///</Summary>
		public const string ORMKEY_ENTRY_OWNERID = "OwnerId";

		///<Summary>
		///货主
		///</Summary>
		public const string ORMKEY_ENTRY_OWNERID_ID = "OwnerId_Id";

		///<Summary>
		///父项物料货主类型
		///</Summary>
		public const string ORMKEY_PARENTOWNERTYPEID = "ParentOwnerTypeId";

		///<Summary>
		///父项物料货主
		///</Summary>
		public const string ORMKEY_PARENTOWNERID_ID = "ParentOwnerId_Id";

		///<Summary>
		///父项物料货主
		///</Summary>
		public const string ORMKEY_PARENTOWNERID = "ParentOwnerId";

		///<Summary>
		///仓库
		///</Summary>
		public const string ORMKEY_ENTRY_STOCKID_ID = "StockId_Id";

		///<Summary>
		///仓库
		///</Summary>
		public const string ORMKEY_ENTRY_ENTRTYSTOCKID = "StockId";

		/// <summary>
		/// 库存状态
		/// </summary>
		public const string ORMKEY_ENTRY_STOCKSTATUSID = "StockStatusId";
		/// <summary>
		/// The stock status id value. The field key for this slip is "FStockStatusId"
		/// (FIELDKEY_ENTRY_STOCKSTATUSID), and FIELDKEY_ENTRY_PROXYSTOCKSTATUSID holds
		/// "FProxyStockStatusId".
		/// </summary>
		public const string ORMKEY_ENTRY_STOCKSTATUSID_ID = "StockStatusId_Id";

		///<Summary>
		///生产日期
		///</Summary>
		public const string ORMKEY_ENTRY_PRODATE = "ProduceDate";

		///<Summary>
		///有效期至
		///</Summary>
		public const string ORMKEY_ENTRY_EXPIRYDATE = "ExpiryDate";

		///<Summary>
		///供应商
		///</Summary>
		public const string ORMKEY_ENTRY_WORKSHOPID_ID = "SubSupplierId_Id";

		///<Summary>
		///源单类型
		///</Summary>
		public const string ORMKEY_ENTRY_SRCBILLTYPE = "SrcBillType";

		///<Summary>
		///源单
		///</Summary>
		public const string ORMKEY_ENTRY_SRCENTERYID = "SrcEntryId";

		///<Summary>
		///VMI业务
		///</Summary>
		public const string ORMKEY_ENTRY_ENTRYVMIBUSINESS = "EntryVmiBusiness";
		/// <summary>
		/// PP-BOMID
		/// </summary>
		public const string ORMKEY_ENTRY_PPBOMID = "PPBomId";

		/// <summary>
		/// 物料明细监控
		/// </summary>
		public const string ORMKEY_PRD_STATETRACKERDIAGRAM = "SUB_StateTrackerDiagram";

		/// <summary>
		/// BOM状态
		/// </summary>
		public const string ORMKEY_FPPBOMSTATE = "FPPBomState";

		///<Summary>
		///分录关联
		///</Summary>
		public const string ORMKEY_FENTITY_LINK = "FEntity_Link";

		/// <summary>
		/// 单据编号
		/// </summary>
		public const string FKEY_ENTRY_BILLNO = "FBILLNO";

		/// <summary>
		/// 序号
		/// </summary>
		public const string FKEY_ENTRY_SEQ = "FSEQ";

		/// <summary>
		/// PP-BOM分录Id
		/// </summary>
		public const string FKEY_ENTRY_PPBOMENTRYID = "FPPBOMENTRYID";

		/// <summary>
		/// 确认实发数量（基本单位）
		/// </summary>
		public const string FKEY_ENTRY_BASEACTUALQTY = "FBASEACTUALQTY";

		/// <summary>
		/// 申请数量（基本单位）
		/// </summary>
		public const string FKEY_ENTRY_BASEAPPQTY = "FBASEAPPQTY";

		/// <summary>
		/// 委外申请单分录内码
		/// </summary>
		public const string FKEY_ENTRY_MOENTRYID = "FSUBREQENTRYID";

		/// <summary>
		/// The constant name and its value are the same uppercase string. Unlike the other members,
		/// this is not a field key or a property name. It also differs in form from the "T_"-less
		/// keys above, so it should not be built by prefixing or stripping characters from any of
		/// them.
		/// </summary>
		public const string T_SUB_FEEDMTRL = "T_SUB_FEEDMTRL";

		/// <summary>
		/// 库存状态ID
		/// </summary>
		public const string FIELDKEY_ENTRY_STOCKSTATUSID = "FStockStatusId";

	}
}
