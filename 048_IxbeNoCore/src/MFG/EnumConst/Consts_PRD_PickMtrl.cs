/*
 * Defines string constants for the PRD_PickMtrl pick-material document in three naming schemes:
 * mixed-case field keys beginning with F, property names without the F, and upper-case column
 * keys, plus one table name. Many fields appear in more than one scheme, for example "FBillNo",
 * "BillNo" and "FBILLNO". Reference properties come as a pair: the object name and the same name
 * with "_Id". Several values also appear in the PPBOM class, such as "FLot", "FEntity" and
 * "FBFLowId".
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// PRD_PickMtrl常量类
    /// </summary>
    public static class Consts_PRD_PickMtrl
    {
        #region XPath路径
        //表头
        public const string FIELDKEY_FBILLNO = "FBillNo";
        public const string FIELDKEY_STOCKORGID = "FStockOrgId";
        public const string FIELDKEY_PRDORGID = "FPrdOrgId";
        /// <summary>
        /// The header owner keys end in "0", which keeps them distinct from
        /// FIELDKEY_ENTRY_OWNERTYPEID and FIELDKEY_ENTRY_OWNERID ("FOwnerTypeId", "FOwnerId").
        /// </summary>
        public const string FIELDKEY_OWNERTYPEID = "FOwnerTypeId0";
        public const string FIELDKEY_OWNERID = "FOwnerId0";
        public const string FIELDKEY_BILLDATE = "FDate";
        public const string FIELDKEY_CURRID = "FCurrId";
        public const string FIELDKEY_BILLTYPE = "FBillType";
        /// <summary>
        /// FIELDKEY_DOCUMENTSTATUS, FIELDKEY_ENTRY_DOCUMENTSTATUS and the PPBOM class's
        /// FKey_FDocumentStatus all hold the same "FDocumentStatus" string.
        /// </summary>
        public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";
        /// <summary>
        /// Unlike its neighbours, this value is all upper case. Its property form is
        /// ORMKEY_CANCELSTATUS.
        /// </summary>
        public const string FIELDKEY_CANCELSTATUS = "FCANCELSTATUS";

        //分录-记录
        public const string FIELDKEY_ENTRY_ENTRYID = "FEntryId";
        public const string FIELDKEY_ENTRY_MOBILLNO = "FMoBillNo";
        public const string FIELDKEY_ENTRY_MOENTRYSEQ = "FMoEntrySeq";

        //分录
        public const string FIELDKEY_ENTRY = "FEntity";
        /// <summary>
        /// Quantities come in four unit groups: plain, base, stock and secondary. Each group has
        /// its own unit key, applied-quantity key and actual-quantity key.
        /// </summary>
        public const string FIELDKEY_ENTRY_MATERIALID = "FMaterialId";
        public const string FIELDKEY_ENTRY_UNITID = "FUnitID";
        public const string FIELDKEY_ENTRY_APPQTY = "FAppQty";
        public const string FIELDKEY_ENTRY_ACTUALQTY = "FActualQty";
        public const string FIELDKEY_ENTRY_BASEUNITID = "FBaseUnitId";
        public const string FIELDKEY_ENTRY_BASEAPPQTY = "FBaseAppQty";
        public const string FIELDKEY_ENTRY_BASEACTUALQTY = "FBaseActualQty";
        public const string FIELDKEY_ENTRY_STOCKUNITID = "FStockUnitId";
        public const string FIELDKEY_ENTRY_STOCKAPPQTY = "FStockAppQty";
        public const string FIELDKEY_ENTRY_STOCKACTUALQTY = "FStockActualQty";
        public const string FIELDKEY_ENTRY_SECUNITID = "FSecUnitId";
        public const string FIELDKEY_ENTRY_SECAPPQTY = "FSecAppQty";
        public const string FIELDKEY_ENTRY_SECACTUALQTY = "FSecActualQty";
        public const string FIELDKEY_ENTRY_PARENTOWNERTYPEID = "FParentOwnerTypeId";//寄存母货主类型
        public const string FIELDKEY_ENTRY_PARENTOWNERID = "FParentOwnerId";//寄存母货主
        public const string FIELDKEY_ENTRY_OWNERTYPEID = "FOwnerTypeId";//货主类型
        public const string FIELDKEY_ENTRY_OWNERID = "FOwnerId";//货主
        public const string FIELDKEY_ENTRY_KEEPERTYPEID = "FKeeperTypeId";//保管者类型
        public const string FIELDKEY_ENTRY_KEEPERID = "FKeeperId";//保管者
        public const string FIELDKEY_ENTRY_EXPIRYDATE = "FExpiryDate";//过期时间
        public const string FIELDKEY_ENTRY_PRODDATE = "FProduceDate";//生产日期
        public const string FIELDKEY_ENTRY_DOCUMENTSTATUS = "FDocumentStatus";//单据状态
        public const string FIELDKEY_ENTRY_ENTRTYSTOCKID = "FStockId";//仓库
        public const string FIELDKEY_ENTRY_STOCKSTATUSID = "FStockStatusId";//库存状态
        public const string FIELDKEY_ENTRY_PROXYSTOCKSTATUSID = "FProxyStockStatusId";//委外库存状态
        public const string FIELDKEY_ENTRY_BOMID = "FBomId";//BOMID
        public const string FIELDKEY_ENTRY_LOT = "FLot";//批次
        public const string FIELDKEY_ENTRY_AUXPROPID = "FAuxPropId";//辅助属性ID
        public const string FIELDKEY_ENTRY_SEQ = "FSeq";//行序号（MPS使用）
        public const string FIELDKEY_ENTRY_PROJECTNO = "FProjectNo";//项目号(MTO项目)
        public const string FIELDKEY_ENTRY_MOID = "FMoId";//生产订单ID
        public const string FIELDKEY_ENTRY_MOENTRYID = "FMoEntryId";//生产订单分录ID
        /// <summary>
        /// These keys name the linked material-list entry and its bill number. The related
        /// constants are ORMKEY_ENTRY_PPBOMENTRYID, ORMKEY_ENTRY_PPBOMBILLNO and
        /// FKEY_ENTRY_PPBOMENTRYID.
        /// </summary>
        public const string FIELDKEY_ENTRY_PPBOMENTRYID = "FPPBomEntryId";//生产用料清单Id
        public const string FIELDKEY_ENTRY_PPBOMBILLNO = "FPPBomBillNo";//生产用料清单编码
        public const string FIELDKEY_ENTRY_SRCBILLTYPE = "FSrcBillType";//源单类型
        public const string FIELDKEY_ENTRY_ENTRYSRCENTERYID = "FEntrySrcEnteryId";//源单分录ID
        /// <summary>
        /// This is the same "FBFLowId" string as KEY_FBFLOWID in the PPBOM class. Only the _Id
        /// property form, ORMKEY_ENTRY_FBFLOWID_Id, is defined.
        /// </summary>
        public const string FIELDKEY_ENTRY_FBFLOWID = "FBFLowId";
        public const string FIELDKEY_ENTRY_FMTONO = "FMtoNo";//MTO号
        public const string FIELDKEY_ENTRY_ENTRYVMIBUSINESS = "FEntryVmiBusiness";//VMI业务明细(0'none'1'obtainMaterial'2'transferMaterial')
        public const string FIELDKEY_ENTRY_FCHECKRETURNMTRL = "FCheckReturnMtrl";//核对退料
        #endregion

        #region ORM
        //表头
        public const string ORMKEY_STOCKORGID = "StockOrgId";
        /// <summary>
        /// Stock org, owner and parent owner each have an object key and an "_Id" key. Owner type
        /// and parent owner type have only the plain form.
        /// </summary>
        public const string ORMKEY_STOCKORGID_ID = "StockOrgId_Id";
        public const string ORMKEY_BILLNO = "BillNo";
        public const string ORMKEY_BILLDATE = "Date";
        public const string ORMKEY_OWNERTYPEID = "OwnerTypeId";
        public const string ORMKEY_OWNERID = "OwnerId";
        public const string ORMKEY_OWNERID_ID = "OwnerId_Id";
        /// <summary>
        /// The parent owner has property keys in the header group, but its field keys are defined
        /// in the entry section as FIELDKEY_ENTRY_PARENTOWNERTYPEID and
        /// FIELDKEY_ENTRY_PARENTOWNERID.
        /// </summary>
        public const string ORMKEY_PARENTOWNERTYPEID = "ParentOwnerTypeId";
        public const string ORMKEY_PARENTOWNERID_ID = "ParentOwnerId_Id";
        public const string ORMKEY_PARENTOWNERID = "ParentOwnerId";
        public const string ORMKEY_CURRID = "CurrId";
        public const string ORMKEY_DOCUMENTSTATUS = "DocumentStatus";
        public const string ORMKEY_CANCELSTATUS = "CancelStatus";

        //分录
        public const string ORMKEY_ENTRY_ENTITYDATA = "Entity";
        /// <summary>
        /// The entry collection's property key ORMKEY_ENTRY_ENTITYDATA is "Entity", not "FEntity"
        /// as in FIELDKEY_ENTRY.
        /// </summary>
        public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropId";
        public const string ORMKEY_ENTRY_PPBOMENTRYID = "PPBomEntryId";
        public const string ORMKEY_ENTRY_PPBOMBILLNO = "PPBomBillNo";
        public const string ORMKEY_ENTRY_ACTUALQTY = "ActualQty";
        public const string ORMKEY_ENTRY_APPQTY = "AppQty";
        public const string ORMKEY_ENTRY_BASEACTUALQTY = "BaseActualQty";
        public const string ORMKEY_ENTRY_BASEAPPQTY = "BaseAppQty";
        public const string ORMKEY_ENTRY_SEQ = "Seq";
        public const string ORMKEY_ENTRY_MOID = "MoId";
        public const string ORMKEY_ENTRY_MOENTRYID = "MoEntryId";
        public const string ORMKEY_ENTRY_BOMID_ID = "BomId_Id";
        public const string ORMKEY_ENTRY_BOMID = "BomId";
        public const string ORMKEY_ENTRY_FBFLOWID_Id = "BFLowId_Id";
        public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialId_Id";
        public const string ORMKEY_ENTRY_MATERIALID = "MaterialId";
        /// <summary>
        /// MaterialStock, IsKFPeriod, ExpUnit and ExpPeriod have no matching field key in the XPath
        /// region.
        /// </summary>
        public const string ORMKEY_ENTRY_MATERIALSTOCK = "MaterialStock";
        public const string ORMKEY_ENTRY_PROJECTNO = "ProjectNo";
        public const string ORMKEY_ENTRY_ISKFPERIOD = "IsKFPeriod";
        public const string ORMKEY_ENTRY_EXPUNIT = "ExpUnit";
        public const string ORMKEY_ENTRY_EXPPERIOD = "ExpPeriod";
        public const string ORMKEY_ENTRY_ID = "Id";
        public const string ORMKEY_ENTRY_STOCKID_ID = "StockId_Id";
        public const string ORMKEY_ENTRY_ENTRTYSTOCKID = "StockId";

        //个性字段
        public const string ORMKEY_PRDORGID = "PrdOrgId";//生产组织
        /// <summary>
        /// PrdOrgId and StockStatusId have both object and _Id forms. ProduceDate, ExpiryDate and
        /// EntryVmiBusiness have only the plain form.
        /// </summary>
        public const string ORMKEY_PRDORGID_ID = "PrdOrgId_Id";//生产组织字段
        public const string ORMKEY_ENTRY_STOCKSTATUSID = "StockStatusId";//库存状态
        public const string ORMKEY_ENTRY_STOCKSTATUSID_ID = "StockStatusId_Id";//库存状态ID
        public const string ORMKEY_ENTRY_PRODATE = "ProduceDate";//分录生产日期
        public const string ORMKEY_ENTRY_EXPIRYDATE = "ExpiryDate";//分录有效期至
        public const string ORMKEY_ENTRY_ENTRYVMIBUSINESS = "EntryVmiBusiness";//分录的VMI业务类型

        #endregion

        #region key
        /// <summary>
        /// These are upper-case column keys. FBILLNO, FSEQ and FMOENTRYID equal FKEY_FBILLNO,
        /// FKEY_ENTRY_FSEQ and FKEY_ENTRY_FMOENTRYID in the PPBOM class.
        /// </summary>
        public const string FKEY_ENTRY_BILLNO = "FBILLNO";
        public const string FKEY_ENTRY_SEQ = "FSEQ";
        public const string FKEY_ENTRY_PPBOMENTRYID = "FPPBOMENTRYID";
        public const string FKEY_ENTRY_BASEACTUALQTY = "FBASEACTUALQTY";
        public const string FKEY_ENTRY_BASEAPPQTY = "FBASEAPPQTY";
        public const string FKEY_ENTRY_MOENTRYID = "FMOENTRYID";
        #endregion

        #region 表名
        /// <summary>
        /// This is the only table-name constant in this class. It follows the same T_PRD_ stem as
        /// the PPBOM table names.
        /// </summary>
        public const string T_PRD_PICKMTRLDATA = "T_PRD_PICKMTRLDATA";
        #endregion

    }
}
