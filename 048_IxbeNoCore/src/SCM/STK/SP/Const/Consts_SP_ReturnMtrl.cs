using Kingdee.BOS;
using Kingdee.BOS.Orm;

namespace IxbeNo.Core.SCM.STK.SP.Const
{
    /// <summary>
    /// Keys for the material return form, kept in a single flat class. FIELDKEY_ constants hold
    /// field keys and, inside the ORMKEY region, ORMKEY_ constants hold property names. Several
    /// values match the stock-issue constants, for example "FOwnerTypeId0" and "FOwnerId0" on the
    /// header. FIELDKEY_STOCKID and FIELDKEY_ENTRY_STOCKID2 both hold "FStockId", and
    /// ORMKEY_STOCKID_ID and ORMKEY_ENTRY_STOCKID_ID both hold "StockId_Id". So either name reaches
    /// the same field. The workshop key here is "FWorkShopId", not the issue form's "FWorkShopId1".
    /// </summary>
    public static class Consts_SP_ReturnMtrl
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        public const string FIELDKEY_STOCKORGID = "FStockOrgId";

        /// <summary>
        /// 生产组织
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
        /// 退货日期
        /// </summary>
        public const string FIELDKEY_BILLDATE = "FDate";

        /// <summary>
        /// 币别
        /// </summary>
        public const string FIELDKEY_CURRID = "FCurrId";

        /// <summary>
        /// 所属车间
        /// </summary>
        public const string FIELDKEY_WORKSHOPID = "FWorkShopId";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FIELDKEY_FDOCUMENTSTATUS = "FDocumentStatus";

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FIELDKEY_BILLTYPE = "FBillType";
                        /// <summary>
        /// 主键
        /// </summary>
        public const string FIELDKEY_ID = "FID";

        /// <summary>
        /// 仓库
        /// </summary>
        public const string FIELDKEY_STOCKID = "FStockId";

        /// <summary>
        /// 分录主键
        /// </summary>
        public const string FIELDKEY_ENTITYID = "FENTRYID";

        /// <summary>
        /// 分录
        /// </summary>
        public const string FIELDKEY_ENTRY = "FEntity";

        /// <summary>
        /// 物料编码
        /// </summary>
        public const string FIELDKEY_ENTRY_MATERIALID = "FMaterialId";

        /// <summary>
        /// 物料名称
        /// </summary>
        public const string FIELDKEY_ENTRY_MATERIALNAME = "FMaterialName";

        /// <summary>
        /// 规格型号
        /// </summary>
        public const string FIELDKEY_ENTRY_SPECIFICATION = "FSpecification";

        /// <summary>
        /// 单位
        /// </summary>
        public const string FIELDKEY_ENTRY_UNITID = "FUnitID";

        /// <summary>
        /// 退料数量
        /// </summary>
        public const string FIELDKEY_ENTRY_QTY = "FQty";

        /// <summary>
        /// 辅单位数量
        /// </summary>
        public const string FIELDKEY_ENTRY_SECSTOCKQTY = "FSecStockQty";

        /// <summary>
        /// 状态
        /// </summary>
        public const string FIELDKEY_ENTRY_STATUS = "FStatus";

        /// <summary>
        /// 应退数量
        /// </summary>
        public const string FIELDKEY_ENTRY_APPQTY = "FAPPQty";

        /// <summary>
        /// BOM
        /// </summary>
        public const string FIELDKEY_ENTRY_BOMID = "FBomId";

        /// <summary>
        /// 退料类型
        /// </summary>
        public const string FIELDKEY_ENTRY_RETURNTYPE = "FReturnType";

        /// <summary>
        /// 退料原因
        /// </summary>
        public const string FIELDKEY_ENTRY_RETURNREASON = "FReturnReason";

        /// <summary>
        /// 入库仓库
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKID2 = "FStockId";

        /// <summary>
        /// 仓位
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKLOCID2 = "FStockLocId";

        /// <summary>
        /// 基本单位
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEUNITID = "FBaseUnitId";

        /// <summary>
        /// 应退数量（基本单位）
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEAPPQTY = "FBaseAppQty";

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public const string FIELDKEY_ENTRY_BASEQTY = "FBaseQty";

        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string FIELDKEY_ENTRY_AUXPROPID = "FAuxPropId";

        /// <summary>
        /// 库存单位
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKUNITID = "FStockUnitId";

        /// <summary>
        /// 应退数量（库存单位）
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKAPPQTY = "FStockAppQty";

        /// <summary>
        /// 实退数量(库存单位)
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKACTUALQTY = "FStockActualQty";

        /// <summary>
        /// 辅数量单位
        /// </summary>
        public const string FIELDKEY_ENTRY_SECUNITID = "FSecUnitId";

        /// <summary>
        /// 应退数量（辅数量单位）
        /// </summary>
        public const string FIELDKEY_ENTRY_SECAPPQTY = "FSecAppQty";

        /// <summary>
        /// 货主类型
        /// </summary>
        public const string FIELDKEY_ENTRY_OWNERTYPEID = "FOwnerTypeId";

        /// <summary>
        /// 货主
        /// </summary>
        public const string FIELDKEY_ENTRY_OWNERID = "FOwnerId";

        /// <summary>
        /// 保管者类型
        /// </summary>
        public const string FIELDKEY_ENTRY_KEEPERTYPEID = "FKeeperTypeId";

        /// <summary>
        /// 保管者
        /// </summary>
        public const string FIELDKEY_ENTRY_KEEPERID = "FKeeperId";

        /// <summary>
        /// MTO单号
        /// </summary>
        public const string FIELDKEY_ENTRY_MTONO = "FMtoNo";

        /// <summary>
        /// 批号
        /// </summary>
        public const string FIELDKEY_ENTRY_LOT = "FLot";

        /// <summary>
        /// 库存状态
        /// </summary>
        public const string FIELDKEY_ENTRY_STOCKSTATUSID = "FStockStatusId";

        /// <summary>
        /// 生产日期
        /// </summary>
        public const string FIELDKEY_ENTRY_PRODDATE = "FProduceDate";

        /// <summary>
        /// 有效期单位
        /// </summary>
        public const string FIELDKEY_ENTRY_EXPUNIT = "FExpUnit";

        /// <summary>
        /// 有效期
        /// </summary>
        public const string FIELDKEY_ENTRY_EXPPERIOD = "FExpPeriod";

        /// <summary>
        /// 失效日期
        /// </summary>
        public const string FIELDKEY_ENTRY_EXPIRYDATE = "FExpiryDate";

        /// <summary>
        /// 单价
        /// </summary>
        public const string FIELDKEY_ENTRY_PRICE = "FPrice";

        /// <summary>
        /// 金额
        /// </summary>
        public const string FIELDKEY_ENTRY_AMOUNT = "FAmount";

        /// <summary>
        /// 源单类型
        /// </summary>
        public const string FIELDKEY_ENTRY_SRCBILLTYPE = "FSrcBillType";

        /// <summary>
        /// 源单编号
        /// </summary>
        public const string FIELDKEY_ENTRY_SRCBILLNO = "FSrcBillNo";

        /// <summary>
        /// 源单内码
        /// </summary>
        public const string FIELDKEY_ENTRY_SRCENTRYID = "FSrcEntryId";

        /// <summary>
        /// 作废状态
        /// </summary>
        public const string FIELDKEY_CANCELSTATUS = "FCancelStatus";

        /// <summary>
        /// 生产批号
        /// </summary>
        public const string FIELDKEY_ENTRY_PRODUCTNO = "FProductNo";

        /// <summary>
        /// 序号
        /// </summary>
        public const string FIELDKEY_ENTRY_SEQ = "FSeq";

        /// <summary>
        /// 替代物料
        /// </summary>
        public const string FIELDKEY_ENTRY_PROXYMATERIALID = "FProxyMaterialId";
        /// <summary>
        /// A second substitute-material key that sits next to FProxyMaterialId. It has no summary
        /// text, and each key names its own field.
        /// </summary>
        public const string FIELDKEY_ENTRY_PROXYMATERIALID1 = "FProxyMaterialId1";

        #region ORMKEY
        /// <summary>
        /// 单据头
        /// </summary>
        public const string ORMKEY_BILLHEAD = "BillHead";

        /// <summary>
        /// 库存组织name
        /// </summary>
        public const string ORMKEY_STOCKORGID = "StockOrgId";

        /// <summary>
        /// 库存组织ID
        /// </summary>
        public const string ORMKEY_STOCKORGID_ID = "StockOrgId_Id";

        /// <summary>
        /// 生产组织name
        /// </summary>
        public const string ORMKEY_PRDORGID = "PrdOrgId";

        /// <summary>
        /// 生产组织ID
        /// </summary>
        public const string ORMKEY_PRDORGID_ID = "PrdOrgId_Id";

        /// <summary>
        /// 退料通知单号
        /// </summary>
        public const string ORMKEY_BILLNO = "BillNo";

        /// <summary>
        /// 退货日期
        /// </summary>
        public const string ORMKEY_BILLDATE = "Date";

        /// <summary>
        /// 货主对象类型
        /// </summary>
        public const string ORMKEY_OWNERTYPEID = "OwnerTypeId";

        /// <summary>
        /// 货主对象
        /// </summary>
        public const string ORMKEY_OWNERID = "OwnerId";

        /// <summary>
        /// 币别
        /// </summary>
        public const string ORMKEY_CURRID = "CurrId";
        /// <summary>
        /// 单据体
        /// </summary>
        public const string ORMKEY_ENTITY = "Entity";
        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string ORMKEY_AUXPROPID = "AuxPropId";

        /// <summary>
        /// 实退数量(基本单位)
        /// </summary>
        public const string ORMKEY_BASEACTUALQTY = "BaseActualQty";

        /// <summary>
        /// 应退数量(基本单位)
        /// </summary>
        public const string ORMKEY_BASEAPPQTY = "BaseAppQty";

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public const string ORMKEY_BASEQTY = "BaseQty";

        /// <summary>
        /// 单据体序号
        /// </summary>
        public const string ORMKEY_SEQ = "Seq";

        /// <summary>
        /// 分录ID
        /// </summary>
        public const string ORMKEY_ID = "Id";

        /// <summary>
        /// 仓库ID
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKID_ID = "StockId_Id";

        /// <summary>
        /// 仓位ID
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKLOCID_ID = "StockLocId_Id";

        /// <summary>
        /// 仓库
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKID = "StockId";

        /// <summary>
        /// 仓位
        /// </summary>
        public const string ORMKEY_ENTRY_STOCKLOCID = "StockLocId";

        /// <summary>
        /// 库存状态
        /// </summary>
        public const string ORMKEY_STOCKSTATUSID = "StockStatusId";

        /// <summary>
        /// 库存状态ID
        /// </summary>
        public const string ORMKEY_STOCKSTATUSID_ID = "StockStatusId_Id";

        /// <summary>
        /// 物料编码
        /// </summary>
        public const string ORMKEY_MATERIALID = "MaterialId";

        /// <summary>
        /// 生产日期
        /// </summary>
        public const string ORMKEY_PRODDATE = "ProduceDate";

        /// <summary>
        /// 失效日期
        /// </summary>
        public const string ORMKEY_EXPIRYDATE = "ExpiryDate";

        /// <summary>
        /// 退料类型
        /// </summary>
        public const string ORMKEY_RETURNTYPE = "ReturnType";

        /// <summary>
        /// 数量
        /// </summary>
        public const string ORMKEY_QTY = "Qty";

        /// <summary>
        /// 辅数量
        /// </summary>
        public const string ORMKEY_SECSTOCKQTY = "SecStockQty";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string ORMKEY_DOCUMENTSTATUS = "DocumentStatus";

        /// <summary>
        /// 作废状态
        /// </summary>
        public const string ORMKEY_CANCELSTATUS = "CancelStatus";

        /// <summary>
        /// 源单类型
        /// </summary>
        public const string ORMKEY_SRCBILLTYPE = "SrcBillType";

        /// <summary>
        /// 源单类型
        /// </summary>
        public const string ORMKEY_SRCBILLTYPE_ID = "SrcBillType";

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public const string ORMKEY_SRCENTERYID = "SrcEntryId";


        /// <summary>
        /// 分录内码
        /// </summary>
        public const string ORMKEY_ENTERYID = "EntryId";

        /// <summary>
        /// 物料编码ID
        /// </summary>
        public const string ORMKEY_MATERIALID_ID = "MaterialId_Id";

        /// <summary>
        /// 仓库ID
        /// </summary>
        public const string ORMKEY_STOCKID_ID = "StockId_Id";
        /// <summary>
        /// 车间
        /// </summary>
        public const string ORMKEY_WORKSHOPID_ID = "WorkShopId_Id";

        #endregion

    }
}
