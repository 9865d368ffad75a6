namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 生产领料单-自身字段/属性标识常量
    /// </summary>
    public static class Consts_PRD_FeedMtrl
    {
        // 返回值中字段的标识
        public const string FIELDKEY_BILLHEAD = "FBillHead";
        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FIELDKEY_BILLTYPE = "FBillType";
        /// <summary>
        /// 发料组织
        /// </summary>
        public const string FIELDKEY_STOCKORGID = "FStockOrgId";
        /// <summary>
        /// 需求计划组织
        /// </summary>
        public const string FIELDKEY_PRDORGID = "FPrdOrgId";
        /// <summary>
        /// 货主类型
        /// </summary>
        public const string FIELDKEY_OWNERTYPEID = "FOwnerTypeId0";
        /// <summary>
        /// 货主
        /// </summary>
        public const string FIELDKEY_OWNERID = "FOwnerId0";

        /// <summary>
        /// 日期
        /// </summary>
        public const string FIELDKEY_BILLDATE = "FDate";
        /// <summary>
        /// 本位币
        /// </summary>
        public const string FIELDKEY_CURRID = "FCurrId";
        /// <summary>
        /// 单据编号
        /// </summary>
        public const string FIELDKEY_FBILLNO = "FBillNo";
        /// <summary>
        /// 作废状态
        /// </summary>
        public const string FIELDKEY_CANCELSTATUS = "FCANCELSTATUS";
        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";

        /// <summary>
        /// 项目号
        /// </summary>
        public const string FIELDKEY_ENTRY_PROJECTNO = "FProjectNo";
        /// <summary>
        /// 单据体
        /// </summary>
        public const string FIELDKEY_ENTRY = "FEntity";
        /// <summary>
        /// 物料编码
        /// </summary>
        public const string FIELDKEY_ENTRY_MATERIALID = "FMaterialId";
        /// <summary>
        /// BOM版本
        /// </summary>
        public const string FIELDKEY_ENTRY_BOMID = "FBomId";
        /// <summary>
        /// 单位
        /// </summary>
        public const string FIELDKEY_ENTRY_UNITID = "FUnitID";
        /// <summary>
        /// 应发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_APPQTY = "FAppQty";
        /// <summary>
        /// 实发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_ACTUALQTY = "FActualQty";
        /// <summary>
        /// 基本单位
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEUNITID = "FBaseUnitId";
        /// <summary>
        /// 基本应发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEAPPQTY = "FBaseAppQty";
        /// <summary>
        /// 基本实发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEACTUALQTY = "FBaseActualQty";
        /// <summary>
        /// 库存单位
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKUNITID = "FStockUnitId";
        /// <summary>
        /// 库存应发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKAPPQTY = "FStockAppQty";
        /// <summary>
        /// 库存实发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKACTUALQTY = "FStockActualQty";
        /// <summary>
        /// 辅助单位
        /// </summary>
        public const string FIELDKEY_ENTRY_SECUNITID = "FSecUnitId";
        /// <summary>
        /// 辅助应发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_SECAPPQTY = "FSecAppQty";
        /// <summary>
        /// 辅助实发数量
        /// </summary>
        public const string FIELDKEY_ENTRY_SECACTUALQTY = "FSecActualQty";
        /// <summary>
        /// 上级货主类型
        /// </summary>
        public const string FIELDKEY_ENTRY_PARENTOWNERTYPEID = "FParentOwnerTypeId";
        /// <summary>
        /// 上级货主
        /// </summary>
        public const string FIELDKEY_ENTRY_PARENTOWNERID = "FParentOwnerId";
        /// <summary>
        /// 父项物料
        /// </summary>
        public const string FIELDKEY_ENTRY_PARENTMATERIALID = "FParentMaterialId";
        /// <summary>
        /// 序号
        /// </summary>
        public const string FIELDKEY_ENTRY_SEQ = "FSeq";
        /// <summary>
        /// 内码
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYID = "FEntryId";
        /// <summary>
        /// 业务流程
        /// </summary>
        public const string FIELDKEY_ENTRY_FBFLOWID = "FBFLowId";
        /// <summary>
        /// 仓库
        /// </summary>
        public const string FIELDKEY_ENTRY_SOCKID = "FStockId";
        /// <summary>
        /// 仓位
        /// </summary>
        public const string FIELDKEY_ENTRY_SOCKLOCID = "FStockLocId";
        /// <summary>
        /// 货主类型
        /// </summary>
        public const string FIELDKEY_ENTRY_OWNERTYPE = "FOwnerTypeId";
        /// <summary>
        /// 货主
        /// </summary>
        public const string FIELDKEY_ENTRY_OWNERID = "FOwnerId";
        /// <summary>
        /// 保管者类型
        /// </summary>
        public const string FIELDKEY_ENTRY_KEEPERTYPE = "FKeeperType";
        /// <summary>
        /// 保管者
        /// </summary>
        public const string FIELDKEY_ENTRY_KEEPERID = "FKeeperId";
        /// <summary>
        /// 有效期至
        /// </summary>
        public const string FIELDKEY_ENTRY_EXPIRYDATE = "FExpiryDate";
        /// <summary>
        /// 生产日期
        /// </summary>
        public const string FIELDKEY_ENTRY_PRODDATE = "FProduceDate";
        /// <summary>
        /// 生产订单
        /// </summary>
        public const string FIELDKEY_ENTRY_MOID = "FMoId";
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public const string FIELDKEY_ENTRY_MOBILLNO = "FMoBillNo";
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public const string FIELDKEY_ENTRY_PROXYMOBILLNO = "FProxyField11";
        /// <summary>
        /// 损耗数量
        /// </summary>
        public const string FIELDKEY_ENTRY_SCRAPQTY = "FScrapQty";
        /// <summary>
        /// 基本损耗数量
        /// </summary>
        public const string FIELDKEY_ENTRY_BASESCRAPQTY = "FBaseScrapQty";
        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        public const string FIELDKEY_ENTRY_MOENTRYID = "FMoEntryId";
        /// <summary>
        /// 生产订单分录序号
        /// </summary>
        public const string FIELDKEY_ENTRY_MOENTRYSEQ = "FMoEntrySeq";
        /// <summary>
        /// 关联ERP生产用料清单
        /// </summary>
        public const string FIELDKEY_ENTRY_PPBOMBILLNO = "FPPBomBillNo";
        /// <summary>
        /// 关联ERP生产用料清单分录内码
        /// </summary>
        public const string FIELDKEY_ENTRY_PPBOMENTRYID = "FPPBomEntryId";
        /// <summary>
        /// 仓库
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRTYSTOCKID = "FStockId";
        /// <summary>
        /// 库存状态
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKSTATUSID = "FStockStatusId";
        /// <summary>
        /// 代管库存状态
        /// </summary>
        public const string FIELDKEY_ENTRY_PROXYSTOCKSTATUSID = "FProxyStockStatusId";
        /// <summary>
        /// 辅助属性内码
        /// </summary>
        public const string FIELDKEY_ENTRY_AUXPROPID = "FAuxPropId";
        /// <summary>
        /// 批号
        /// </summary>
        public const string FIELDKEY_ENTRY_LOT = "FLot";

        /// <summary>
        /// 源单类型
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYSRCBILLTYPE = "FEntrySrcBillType";
        /// <summary>
        ///  源单编号
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYSRCBILLNO = "FEntrySrcBillNo";
        /// <summary>
        ///  源单内码
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYSRCINTERID = "FEntrySrcInterId";
        /// <summary>
        /// 源单分录内码
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYSRCENTERYID = "FEntrySrcEnteryId";
        /// <summary>
        /// 源单分录行号
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYSRCENTRYSEQ = "FEntrySrcEntrySeq";
        /// <summary>
        /// MTO号
        /// </summary>
        public const string FIELDKEY_ENTRY_FMTONO = "FMtoNo";
        /// <summary>
        /// VMI业务
        /// </summary>
        public const string FIELDKEY_ENTRY_ENTRYVMIBUSINESS = "FEntryVmiBusiness";


        #region 后台业务用到的字段

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string ORMKEY_DOCUMENTSTATUS = "DocumentStatus";
        /// <summary>
        /// 作废状态
        /// </summary>
        public const string ORMKEY_CANCELSTATUS = "CancelStatus";
        /// <summary>
        /// 供应/发料组织
        /// </summary>
        public const string ORMKEY_SUPPLYORGID = "StockOrgId";
        /// <summary>
        ///供应/发料组织ID
        /// </summary>
        public const string ORMKEY_SUPPLYORGID_ID = "StockOrgId_Id";
        /// <summary>
        /// 需求计划组织
        /// </summary>
        public const string ORMKEY_PRDORGID = "PrdOrgId";
        /// <summary>
        /// 需求计划组织ID
        /// </summary>
        public const string ORMKEY_PRDORGID_ID = "PrdOrgId_Id";
        /// <summary>
        /// 单据编号
        /// </summary>
        public const string ORMKEY_BILLNO = "BillNo";
        /// <summary>
        /// 日期
        /// </summary>
        public const string ORMKEY_BILLDATE = "Date";
        /// <summary>
        /// 货主类型
        /// </summary>
        public const string ORMKEY_OWNERTYPE = "OwnerTypeId";
        /// <summary>
        /// 货主
        /// </summary>
        public const string ORMKEY_OWNERID = "OwnerId";
        /// <summary>
        /// 本位币
        /// </summary>
        public const string ORMKEY_CURRID = "CurrId";
        /// <summary>
        /// 货主ID
        /// </summary>
        public const string ORMKEY_OWNERID_ID = "OwnerId_Id";

        /// <summary>
        /// 单据体（ORM标识）
        /// </summary>
        public const string ORMKEY_ENTRY_ENTITYDATA = "Entity";
        /// <summary>
        /// 业务流程
        /// </summary>
        public const string ORMKEY_ENTRY_FBFLOWID = "BFLowId";
        /// <summary>
        /// 关联ERP生产用料清单
        /// </summary>
        public const string ORMKEY_ENTRY_PPBOMID = "PPBomId";
        /// <summary>
        /// 关联ERP生产用料清单编号
        /// </summary>
        public const string ORMKEY_ENTRY_PPBOMBILLNO = "PPBomBillNo";
        /// <summary>
        /// 关联ERP生产用料清单分录内码
        /// </summary>
        public const string ORMKEY_ENTRY_PPBOMENTRYID = "PPBomEntryId";
        /// <summary>
        /// 生产订单
        /// </summary>
        public const string ORMKEY_ENTRY_MOID = "MoId";
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public const string ORMKEY_ENTRY_MOBILLNO = "MoBillNo";
        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        public const string ORMKEY_ENTRY_MOENTRYID = "MoEntryId";
        /// <summary>
        /// 生产订单分录序号
        /// </summary>
        public const string ORMKEY_ENTRY_MOENTRYSEQ = "MoEntrySeq";
        /// <summary>
        /// 业务流程ID
        /// </summary>
        public const string ORMKEY_ENTRY_FBFLOWID_Id = "BFLowId_Id";
        /// <summary>
        /// 源单类型
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRYSRCBILLTYPE = "SrcBillType";
        /// <summary>
        /// 源单编号
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRYSRCBILLNO = "SrcBillNo";
        /// <summary>
        /// 源单内码
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRYSRCINTERID = "SrcInterId";
        /// <summary>
        /// 源单分录内码
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRYSRCENTERYID = "SrcEnteryId";
        /// <summary>
        /// 源单分录行号
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRYSRCENTRYSEQ = "SrcEntrySeq";

        /// <summary>
        /// 单据体(ORM标识)
        /// </summary>
        public const string ORMKEY_ENTRY = "Entity";
        /// <summary>
        /// 序号
        /// </summary>
        public const string ORMKEY_ENTRY_SEQ = "Seq";
        /// <summary>
        /// ERP物料档案信息
        /// </summary>
        public const string ORMKEY_ENTRY_MATERIALSTOCK = "MaterialStock";
        /// <summary>
        /// 启用保质期管理
        /// </summary>
        public const string ORMKEY_ENTRY_ISKFPERIOD = "IsKFPeriod";
        /// <summary>
        /// 保质期单位
        /// </summary>
        public const string ORMKEY_ENTRY_EXPUNIT = "ExpUnit";
        /// <summary>
        /// 保质期限
        /// </summary>
        public const string ORMKEY_ENTRY_EXPPERIOD = "ExpPeriod";
        /// <summary>
        /// ID标识
        /// </summary>
        public const string ORMKEY_ID = "Id";
        /// <summary>
        /// ID标识
        /// </summary>
        public const string ORMKEY_ENTRY_ID = "Id";
        /// <summary>
        /// 物料编码ID标识
        /// </summary>
        public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialId_Id";
        /// <summary>
        /// 物料编码
        /// </summary>
        public const string ORMKEY_ENTRY_MATERIALID = "MaterialId";
        /// <summary>
        /// BOM版本
        /// </summary>
        public const string ORMKEY_ENTRY_BOMID = "BomId";
        /// <summary>
        /// BOM版本ID
        /// </summary>
        public const string ORMKEY_ENTRY_BOMID_ID = "BomId_Id";
        /// <summary>
        /// 批号
        /// </summary>
        public const string ORMKEY_ENTRY_LOT = "Lot";
        /// <summary>
        /// 批号
        /// </summary>
        public const string ORMKEY_ENTRY_LOT_TEXT = "Lot_Text";
        /// <summary>
        /// 项目号
        /// </summary>
        public const string ORMKEY_ENTRY_PROJECTNO = "ProjectNo";
        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropId";
        /// <summary>
        /// 单位
        /// </summary>
        public const string ORMKEY_ENTRY_UNITID = "UnitId";
        /// <summary>
        /// 实发数量
        /// </summary>
        public const string ORMKEY_ENTRY_ACTUALQTY = "ActualQty";
        /// <summary>
        /// 损耗数量
        /// </summary>
        public const string ORMKEY_ENTRY_SCRAPQTY = "ScrapQty";
        /// <summary>
        /// 基本单位
        /// </summary>
        public const string ORMKEY_ENTRY_BASEUNITID = "BaseUnitId";
        /// <summary>
        /// 基本应发数量
        /// </summary>
        public const string ORMKEY_ENTRY_BASEAPPQTY = "BaseAppQty";
        /// <summary>
        /// 基本实发数量
        /// </summary>
        public const string ORMKEY_ENTRY_BASEACTUALQTY = "BaseActualQty";
        /// <summary>
        /// 基本损耗数量
        /// </summary>
        public const string ORMKEY_ENTRY_BASESCRAPQTY = "BaseScrapQty";
        /// <summary>
        /// 库存实发数量
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKACTUALQTY = "StockActualQty";
        /// <summary>
        /// 辅助实发数量
        /// </summary>
        public const string ORMKEY_ENTRY_SECACTUALQTY = "SecActualQty";

        /// <summary>
        /// 工序编码
        /// </summary>
        public const string ORMKEY_ENTRY_OPERID = "OperId";
        /// <summary>
        /// 工序内码
        /// </summary>
        public const string ORMKEY_ENTRY_PROCESSID = "ProcessId";
        /// <summary>
        /// 备注
        /// </summary>
        public const string ORMKEY_ENTRY_MEMO = "Memo";
        /// <summary>
        /// 供应组织
        /// </summary>
        public const string ORMKEY_ENTRY_SUPPLYORGID = "StockOrgId";
        /// <summary>
        /// 供应组织ID
        /// </summary>
        public const string ORMKEY_ENTRY_SUPPLYORGID_ID = "StockOrgId_Id";
        /// <summary>
        /// 货主类型
        /// </summary>
        public const string ORMKEY_ENTRY_OWNERTYPE = "OwnerTypeId";
        /// <summary>
        /// 货主
        /// </summary>
        public const string ORMKEY_ENTRY_OWNERID = "OwnerId";
        /// <summary>
        /// 货主ID
        /// </summary>
        public const string ORMKEY_ENTRY_OWNERID_ID = "OwnerId_Id";
        /// <summary>
        /// 上级货主类型
        /// </summary>
        public const string ORMKEY_PARENTOWNERTYPEID = "ParentOwnerTypeId";
        /// <summary>
        /// 上级货主ID
        /// </summary>
        public const string ORMKEY_PARENTOWNERID_ID = "ParentOwnerId_Id";
        /// <summary>
        /// 上级货主
        /// </summary>
        public const string ORMKEY_PARENTOWNERID = "ParentOwnerId";
        /// <summary>
        /// 车间ID标识
        /// </summary>
        public const string ORMKEY_ENTRY_WORKSHOPID_ID = "WorkShopId_Id";
        /// <summary>
        /// 仓库
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRTYSTOCKID = "StockId";
        /// <summary>
        /// 仓库ID标识
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKID_ID = "StockId_Id";
        /// <summary>
        /// VMI业务
        /// </summary>
        public const string ORMKEY_ENTRY_ENTRYVMIBUSINESS = "EntryVmiBusiness";
        /// <summary>
        /// 库存状态
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKSTATUSID = "StockStatusId";
        /// <summary>
        /// 库存状态ID标识
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKSTATUSID_ID = "StockStatusId_Id";
        /// <summary>
        /// 生产日期
        /// </summary>
        public const string ORMKEY_ENTRY_PRODATE = "ProduceDate";
        /// <summary>
        /// 有效期至
        /// </summary>
        public const string ORMKEY_ENTRY_EXPIRYDATE = "ExpiryDate";
        /// <summary>
        /// 源单类型
        /// </summary>
        public const string ORMKEY_ENTRY_SRCBILLTYPE = "SrcBillType";
        /// <summary>
        /// 源单分录内码
        /// </summary>
        public const string ORMKEY_ENTRY_SRCENTERYID = "SrcEnteryId";

        // 审核反写生产订单-相关字段常量
        public const string ORMKEY_PRD_STATETRACKERDIAGRAM = "PRD_StateTrackerDiagram";
        /// <summary>
        /// Production material list state field, looked up in the state-tracker diagram when audit
        /// writes back to the production order.
        /// </summary>
        public const string ORMKEY_FPPBOMSTATE = "FPPBomState";
        /// <summary>
        /// Link entity of the row entity FEntity. It relates each issue row to its source rows for
        /// the write-back.
        /// </summary>
        public const string ORMKEY_FENTITY_LINK = "FEntity_Link";

        // 操作日志-操作明细相关字段常量
        // 单据编号
        public const string FKEY_ENTRY_BILLNO = "FBILLNO";
        // 单据行号
        public const string FKEY_ENTRY_SEQ = "FSEQ";
        /// <summary>
        /// The operation-log detail keys are upper-case column names, unlike the mixed-case form
        /// keys used elsewhere in this class.
        /// </summary>
        public const string FKEY_ENTRY_PPBOMENTRYID = "FPPBOMENTRYID";
        /// <summary>
        /// Base-unit actual and required quantities are logged so the quantities written back can
        /// be traced per row.
        /// </summary>
        public const string FKEY_ENTRY_BASEACTUALQTY = "FBASEACTUALQTY";
        public const string FKEY_ENTRY_BASEAPPQTY = "FBASEAPPQTY";
        /// <summary>
        /// The production-order entry id ties each logged row to the order entry it was written
        /// back to.
        /// </summary>
        public const string FKEY_ENTRY_MOENTRYID = "FMOENTRYID";

        #endregion

        /// <summary>
        /// 生产领料表
        /// </summary>
        public const string T_PRD_FEEDMTRLDATA = "T_PRD_FEEDMTRLDATA";
    }
}
