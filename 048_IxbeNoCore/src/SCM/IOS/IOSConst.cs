/*
 * Shared codes and names for the IOS settlement code: business type, item type, price type,
 * direction and receive/pay codes, the table and column names of two settlement ledger tables, and
 * the entity property names of a third ledger. Nothing here computes anything; callers compare
 * against these strings or build queries and model lookups from them. A changed value must still
 * match stored data. For const members, consumers must also be recompiled, because const values
 * are copied into the calling assemblies at compile time. Two business type code sets exist side
 * by side, and their spellings partly differ.
 */
namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// Every member is static or a nested type, so the class is used only through its name. The
    /// cache region name is a plain static field rather than const or readonly. It is therefore
    /// read at run time instead of being copied into callers, and an assignment anywhere changes it
    /// for every later reader.
    /// </summary>
    public class IOSConst
    {
        /// <summary>
        /// The instance holds no state, so creating one has no effect on any of the values.
        /// </summary>
        public IOSConst()
        {
        }

        #region 公共常量
        //IOS 缓存区域名称
        public static string IOSConfigCacheRegion = "IOSSourceConfig";
        /// <summary>
        /// 数据来源
        /// </summary>
        public static class EnumConstBizType
        {
            /// <summary>
            /// 内部交易
            /// </summary>
            public readonly static string InnerOrg_Transfer = "InnerOrgTransfer";

            /// <summary>
            /// 跨组织销售发货
            /// </summary>
            public readonly static string OverOrg_Transfer = "OverOrgTransfer";

            /// <summary>
            /// 跨组织销售
            /// </summary>
            public readonly static string OverOrg_Sale = "OverOrgSale";

            /// <summary>
            /// 跨组织采购
            /// </summary>
            public readonly static string OverOrg_Purchase = "OverOrgPurchase";

            /// <summary>
            /// 跨组织委外
            /// </summary>
            public readonly static string OverOrg_SubPick = "OverOrgSubPick";

            /// <summary>
            /// 跨组织领料
            /// </summary>
            public readonly static string OverOrg_Pick = "OverOrgPick";

            /// <summary>
            /// 跨组织杂发
            /// </summary>
            public readonly static string OverOrg_MisDelivery = "OverOrgMisDelivery";
        }

        #endregion
        /// <summary>
        /// Item category codes. Because they are const, callers can use them directly in switch
        /// case labels.
        /// </summary>
        public static class ConstIOSItemType
        {
            /// <summary>
            /// 物料
            /// </summary>
            public const string MATERIAL = "MATERIAL";
            /// <summary>
            /// 固定资产
            /// </summary>
            public const string FA = "FA";
            /// <summary>
            /// 费用项目
            /// </summary>
            public const string EXPENSE = "EXPENSE";

            /// <summary>
            /// EXPTRANS is a separate code from EXPENSE, so a test for EXPENSE alone does not match
            /// items carrying EXPTRANS.
            /// </summary>
            public const string EXPTRANS = "EXPTRANS";
            
        }

        #region 结算事务处理中的全局类型

        /// <summary>
        /// Unlike the static readonly fields of EnumConstBizType, these are const and so can be
        /// switch case labels. Five codes have the same text in both sets: InnerOrgTransfer,
        /// OverOrgTransfer, OverOrgSubPick, OverOrgPick and OverOrgMisDelivery. Purchase and sale
        /// differ: "OverOrgPur" here versus "OverOrgPurchase" there, and "OverOrgSal" versus
        /// "OverOrgSale". A value from one set tested against the other matches for the five shared
        /// codes but not for those two. OverOrgFA, OverOrgExp and OverOrgExpTrans exist only in
        /// this set.
        /// </summary>
        public static class EnumConstBiz
        {
            /// <summary>
            /// 库存组织间调拨
            /// </summary>
            public const string InnerOrgTransfer = "InnerOrgTransfer";

            /// <summary>
            /// 跨组织采购
            /// </summary>
            public const string OverOrgPur = "OverOrgPur";

            /// <summary>
            /// 跨组织销售
            /// </summary>
            public const string OverOrgSal = "OverOrgSal";

            /// <summary>
            /// 跨组织销售发货
            /// </summary>
            public const string OverOrgTransfer = "OverOrgTransfer";

            /// <summary>
            /// 跨组织领料
            /// </summary>
            public const string OverOrgPick = "OverOrgPick";

            /// <summary>
            /// 跨组织委外
            /// </summary>
            public const string OverOrgSubPick = "OverOrgSubPick";

            /// <summary>
            /// 跨组织杂发
            /// </summary>
            public const string OverOrgMisDelivery = "OverOrgMisDelivery";

            /// <summary>
            /// 跨组织资产发货
            /// </summary>
            public const string OverOrgFA = "OverOrgFA";

            /// <summary>
            /// 跨组织费用发货
            /// </summary>
            public const string OverOrgExp = "OverOrgExp";

            /// <summary>
            /// 跨组织费用发货
            /// </summary>
            public const string OverOrgExpTrans = "OverOrgExpTrans";

        }

        /// <summary>
        /// Each value's text equals its identifier (for example, IOSPRICE holds "IOSPRICE"), so a
        /// type string read back from data can be compared with == against these members.
        /// </summary>
        public static class EnumConstPriceType
        {
            /// <summary>
            /// 转移价格
            /// </summary>
            public const string IOSPRICE = "IOSPRICE";

            /// <summary>
            /// 结算价格
            /// </summary>
            public const string SETTLEPRICE = "SETTLEPRICE";

            /// <summary>
            /// 采购价格
            /// </summary>
            public const string PURPRICE = "PURPRICE";

            /// <summary>
            /// 销售价格
            /// </summary>
            public const string SALPRICE = "SALPRICE";

            /// <summary>
            /// 配置物料价格
            /// </summary>
            public const string CONFIGPRICE = "CONFIGPRICE";

            /// <summary>
            /// 成本价格
            /// </summary>
            public const string COSTPRICE = "COSTPRICE";

            /// <summary>
            /// 自定义插件类价格
            /// </summary>
            public const string DEFINEDPLUGIN = "DEFINEDPLUGIN";

            /// <summary>
            /// 物料单价
            /// </summary>
            public const string MATERIALPRICE = "MATERIALPRICE";
        }

        /// <summary>
        /// Only two codes exist, so any other text falls outside this set.
        /// </summary>
        public static class EnumConstReferType
        {
            /// <summary>
            /// 收款
            /// </summary>
            public const string RECEIVE = "RECEIVE";

            /// <summary>
            /// 付款
            /// </summary>
            public const string PAY = "PAY";
        }

        /// <summary>
        /// Two direction codes. Both ledger detail layouts below have a transfer direction field:
        /// FTRANSFERDIRECT in the tables and TransferDirect in the entity.
        /// </summary>
        public static class EnumConstTransferDirect
        {
            /// <summary>
            /// 正向
            /// </summary>
            public const string GENERAL = "GENERAL";

            /// <summary>
            /// 反向
            /// </summary>
            public const string RETURN = "RETURN";
        }

        #endregion

        #region 内部交易结算流水表
        /// <summary>
        /// Column names for the T_IOS_SETTLETRANILST head table and its _D detail table. Shared
        /// entries such as HEAD_FBILLNO have the same text as in IOS_Settle_DB. The layouts differ
        /// in the head, which has FSOURCEORGID, FSOURCEOWNERID and FSETTLETRANOID instead of
        /// FAIMORGID and FAIMOWNERID. They also differ in the detail, which has FPROVSETTLEORGID,
        /// FARORGID, FSUPPLYID and FBIZFINDATE instead of FRECESETTLEORGID, FAPORGID and FCUSTID. A
        /// query built from one class therefore names different columns than one built from the
        /// other.
        /// </summary>
        public static class IOS_SettleIn_DB
        {
            /// <summary>
            /// HEAD_ names belong to the head table and SUB_ names to the detail table named by
            /// SUB_TABLE_NAME. The values are raw column names, used as written in SQL text.
            /// </summary>
            public const string HEAD_TABLE_NAME = "T_IOS_SETTLETRANILST";
            public const string HEAD_FACCTSYSTEMID = "FACCTSYSTEMID";
            public const string HEAD_FACCTORGID = "FACCTORGID";
            public const string HEAD_FSETTLEORGID = "FSETTLEORGID";
            public const string HEAD_FSTOCKORGID = "FSTOCKORGID";
            public const string HEAD_FOWNERID = "FOWNERID";
            public const string HEAD_FSOURCEORGID = "FSOURCEORGID";
            public const string HEAD_FSOURCEOWNERID = "FSOURCEOWNERID";
            public const string HEAD_FBILLNO = "FBILLNO";
            public const string HEAD_FDATE = "FDATE";
            public const string HEAD_FCURRENCYID = "FCURRENCYID";
            /// <summary>
            /// FSETTLETRANOID appears only in this head layout; the payable-side head has no such
            /// column.
            /// </summary>
            public const string HEAD_FSETTLETRANOID = "FSETTLETRANOID";
            public const string HEAD_FDOCUMENTSTATUS = "FDOCUMENTSTATUS";
            public const string HEAD_FCREATORID = "FCREATORID";
            public const string HEAD_FCREATEDATE = "FCREATEDATE";
            public const string HEAD_FMODIFIERID = "FMODIFIERID";
            public const string HEAD_FMODIFYDATE = "FMODIFYDATE";
            public const string HEAD_FAPPROVERID = "FAPPROVERID";
            public const string HEAD_FAPPROVEDATE = "FAPPROVEDATE";
            /// <summary>
            /// The source bill and entry identifiers sit on the head, so each head row carries a
            /// single source bill id and a single entry id.
            /// </summary>
            public const string HEAD_FSRCBILLID = "FSRCBILLID";
            public const string HEAD_FSRCENTRYID = "FSRCENTRYID";
            //-----------------------明细实体
            public const string SUB_TABLE_NAME = "T_IOS_SETTLETRANILST_D";//表名
            public const string SUB_FTRANSFERBIZTYPE = "FTRANSFERBIZTYPE";
            public const string SUB_FTRANSFERDIRECT = "FTRANSFERDIRECT";
            public const string SUB_FMATERIALID = "FMATERIALID";
            public const string SUB_FUNITID = "FUNITID";
            public const string SUB_FQTY = "FQTY";
            public const string SUB_FBASEUNITID = "FBASEUNITID";
            public const string SUB_FBASEQTY = "FBASEQTY";
            public const string SUB_FPRICEUNITID = "FPRICEUNITID";
            public const string SUB_FPRICEQTY = "FPRICEQTY";
            public const string SUB_FPRICEBASE = "FPRICEBASE";
            public const string SUB_FPRICE = "FPRICE";
            public const string SUB_FAMOUNT = "FAMOUNT";
            public const string SUB_FAUXPROPERTYID = "FAUXPROPERTYID";
            /// <summary>
            /// In this layout the detail organisation fields are the providing settle org, the
            /// receivable org and the supplier.
            /// </summary>
            public const string SUB_FPROVSETTLEORGID = "FPROVSETTLEORGID";
            public const string SUB_FARORGID = "FARORGID";
            public const string SUB_FSUPPLYID = "FSUPPLYID";
            public const string SUB_FSRCFORMID = "FSRCFORMID";
            public const string SUB_FSRCBILLTYPEID = "FSRCBILLTYPEID";
            public const string SUB_FSRCBILLNO = "FSRCBILLNO";
            public const string SUB_FSRCSEQ = "FSRCSEQ";
            public const string SUB_FBIZFORMID = "FBIZFORMID";
            public const string SUB_FBIZBILLTYPEID = "FBIZBILLTYPEID";
            public const string SUB_FBIZBILLNO = "FBIZBILLNO";
            public const string SUB_FBIZSEQ = "FBIZSEQ";
            public const string SUB_FBIZDATE = "FBIZDATE";
            /// <summary>
            /// FBIZFINDATE exists only in this detail layout; IOS_Settle_DB has no counterpart.
            /// </summary>
            public const string SUB_FBIZFINDATE = "FBIZFINDATE";
            public const string SUB_FBASERECEIVEQTY = "FBASERECEIVEQTY";
            public const string SUB_FRECEIVEQTY = "FRECEIVEQTY";
        }
        #endregion

        #region  付后结算流水表
        /// <summary>
        /// Names for the T_IOS_SETTLETRANOLST head table and its _D detail table. The table names
        /// differ from IOS_Settle_DB's only by the letter before LST.
        /// </summary>
        public static class IOS_Settle_DB
        {
            //-----------------------单据头实体
            public const string HEAD_TABLE_NAME = "T_IOS_SETTLETRANOLST";
            public const string HEAD_FACCTSYSTEMID = "FACCTSYSTEMID";
            public const string HEAD_FACCTORGID = "FACCTORGID";
            public const string HEAD_FSETTLEORGID = "FSETTLEORGID";
            public const string HEAD_FSTOCKORGID = "FSTOCKORGID";
            public const string HEAD_FOWNERID = "FOWNERID";
            /// <summary>
            /// FAIMORGID and FAIMOWNERID take the place that FSOURCEORGID and FSOURCEOWNERID hold
            /// in IOS_Settle_DB.
            /// </summary>
            public const string HEAD_FAIMORGID = "FAIMORGID";
            public const string HEAD_FAIMOWNERID = "FAIMOWNERID";
            public const string HEAD_FBILLNO = "FBILLNO";
            public const string HEAD_FDATE = "FDATE";
            public const string HEAD_FCURRENCYID = "FCURRENCYID";
            public const string HEAD_FDOCUMENTSTATUS = "FDOCUMENTSTATUS";
            public const string HEAD_FCREATORID = "FCREATORID";
            public const string HEAD_FCREATEDATE = "FCREATEDATE";
            public const string HEAD_FMODIFIERID = "FMODIFIERID";
            public const string HEAD_FMODIFYDATE = "FMODIFYDATE";
            public const string HEAD_FAPPROVERID = "FAPPROVERID";
            public const string HEAD_FAPPROVEDATE = "FAPPROVEDATE";
            public const string HEAD_FSRCBILLID = "FSRCBILLID";
            public const string HEAD_FSRCENTRYID = "FSRCENTRYID";
            //-----------------------明细实体
            public const string SUB_TABLE_NAME = "T_IOS_SETTLETRANOLST_D";//表名
            public const string SUB_FTRANSFERBIZTYPE = "FTRANSFERBIZTYPE";
            public const string SUB_FTRANSFERDIRECT = "FTRANSFERDIRECT";
            public const string SUB_FMATERIALID = "FMATERIALID";
            public const string SUB_FUNITID = "FUNITID";
            public const string SUB_FQTY = "FQTY";
            public const string SUB_FBASEUNITID = "FBASEUNITID";
            public const string SUB_FBASEQTY = "FBASEQTY";
            public const string SUB_FPRICEUNITID = "FPRICEUNITID";
            public const string SUB_FPRICEQTY = "FPRICEQTY";
            public const string SUB_FPRICEBASE = "FPRICEBASE";
            public const string SUB_FPRICE = "FPRICE";
            public const string SUB_FAMOUNT = "FAMOUNT";
            public const string SUB_FAUXPROPERTYID = "FAUXPROPERTYID";
            /// <summary>
            /// Here the detail organisation fields are the receiving settle org, the payable org
            /// and the customer. They replace the providing org, receivable org and supplier of the
            /// other layout.
            /// </summary>
            public const string SUB_FRECESETTLEORGID = "FRECESETTLEORGID";
            public const string SUB_FAPORGID = "FAPORGID";
            public const string SUB_FCUSTID = "FCUSTID";
            public const string SUB_FSRCFORMID = "FSRCFORMID";
            public const string SUB_FSRCBILLTYPEID = "FSRCBILLTYPEID";
            public const string SUB_FSRCBILLNO = "FSRCBILLNO";
            public const string SUB_FSRCSEQ = "FSRCSEQ";
            public const string SUB_FBIZFORMID = "FBIZFORMID";
            public const string SUB_FBIZBILLTYPEID = "FBIZBILLTYPEID";
            public const string SUB_FBIZBILLNO = "FBIZBILLNO";
            public const string SUB_FBIZSEQ = "FBIZSEQ";
            public const string SUB_FBIZDATE = "FBIZDATE";
            public const string SUB_FRECEIVEQTY = "FRECEIVEQTY";
            public const string SUB_FBASERECEIVEQTY = "FBASERECEIVEQTY";
        }
        #endregion

        #region 结算流水表
        /// <summary>
        /// The values are entity property names, not column names; reference properties carry an
        /// _Id suffix. Head constants keep the HEAD_F prefix of the DB classes, while detail
        /// constants drop the F. The detail set combines both layouts' organisation fields
        /// (receiving org, AP org and customer together with providing org, AR org and supplier),
        /// so one model covers either side. There is no head table name. SUB_TABLE_NAME is
        /// T_IOS_SETTLETRANLST_D, which differs from both detail tables above. Values are kept
        /// exactly as written, including the casing of AcctSysTemId_Id.
        /// </summary>
        public static class IOS_Settle_ORM
        {
            //-----------------------单据头实体
            public const string HEAD_FACCTSYSTEMID = "AcctSysTemId_Id";
            public const string HEAD_FACCTORGID = "AcctOrgId_Id";
            public const string HEAD_FSETTLEORGID = "SettleOrgId_Id";
            public const string HEAD_FSTOCKORGID = "StockOrgId_Id";
            public const string HEAD_FOWNERID = "OwnerId_Id";
            public const string HEAD_FAIMORGID = "AimOrgId_Id";
            public const string HEAD_FAIMOWNERID = "AimOwnerId_Id";
            public const string HEAD_FBILLNO = "BillNo";
            public const string HEAD_FDATE = "Date";
            public const string HEAD_FCURRENCYID = "CurrencyId_Id";
            public const string HEAD_FDOCUMENTSTATUS = "DocumentStatus";
            /// <summary>
            /// The creator and modifier properties keep a leading F (FCreatorId_Id, FCreateDate,
            /// FModifierId_Id, FModifyDate), unlike the other head properties here.
            /// </summary>
            public const string HEAD_FCREATORID = "FCreatorId_Id"; //创建人
            public const string HEAD_FCREATEDATE = "FCreateDate";
            public const string HEAD_FMODIFIERID = "FModifierId_Id";
            public const string HEAD_FMODIFYDATE = "FModifyDate";
            /// <summary>
            /// The approver property is ApproveId_Id, so lookups must use this value rather than
            /// text derived from the constant name.
            /// </summary>
            public const string HEAD_FAPPROVERID = "ApproveId_Id";
            public const string HEAD_FAPPROVEDATE = "ApproveDate";
            public const string HEAD_FSRCBILLID = "SrcBillId";
            public const string HEAD_FSRCENTRYID = "SrcEntryId";
            /// <summary>
            /// SettleTranId, ReferType and IsShow have no matching column in either DB class.
            /// </summary>
            public const string HEAD_FSETTLETRANID = "SettleTranId";
            public const string HEAD_FREFERTYPE = "ReferType";
            public const string HEAD_FISSHOW = "IsShow";

            //-----------------------明细实体
            public const string SUB_TABLE_NAME = "T_IOS_SETTLETRANLST_D";//表名
            public const string SUB_TRANSFERBIZTYPE = "TransferBizType";
            public const string SUB_TRANSFERDIRECT = "TransferDirect";
            public const string SUB_MATERIALID = "MaterialId_Id";
            public const string SUB_UNITID = "UnitId_Id";
            public const string SUB_QTY = "Qty";
            public const string SUB_BASEUNITID = "BaseUnitId_Id";
            public const string SUB_BASEQTY = "BaseQty";
            public const string SUB_PRICEUNITID = "PriceUnitId_Id";
            public const string SUB_PRICEQTY = "PriceQty";
            public const string SUB_PRICEBASE = "PriceBase";
            public const string SUB_PRICE = "Price";
            public const string SUB_AMOUNT = "Amount";
            public const string SUB_AUXPROPERTYID = "AuxPropertyId_Id";
            public const string SUB_RECESETTLEORGID = "ReceSettleOrgId_Id";
            public const string SUB_APORGID = "ApOrgId_Id";
            public const string SUB_CUSTID = "CustId_Id";
            /// <summary>
            /// The property is spelled ProveSettleOrgId_Id, while the related table column in
            /// IOS_SettleIn_DB is FPROVSETTLEORGID.
            /// </summary>
            public const string SUB_PROVESETTLEORGID = "ProveSettleOrgId_Id";
            public const string SUB_ARORGID = "ArOrgId_Id";
            public const string SUB_SUPPLYID = "SupplyId_Id";
            public const string SUB_SRCFORMID = "SrcFormId_Id";
            public const string SUB_SRCBILLTYPEID = "SrcBillTypeId_Id";
            public const string SUB_SRCBILLNO = "SrcBillNo";
            public const string SUB_SRCSEQ = "SrcSeq";
            public const string SUB_BIZFORMID = "BizFormId_Id";
            public const string SUB_BIZBILLTYPEID = "BizBillTypeId_Id";
            public const string SUB_BIZBILLNO = "BizBillNo";
            public const string SUB_BIZSEQ = "BizSeq";
            public const string SUB_BIZDATE = "BizDate";
            /// <summary>
            /// The constant names follow the tables' receive quantity columns, but the property
            /// values are ReferQty and BaseReferQty.
            /// </summary>
            public const string SUB_RECEIVEQTY = "ReferQty";
            public const string SUB_BASERECEIVEQTY = "BaseReferQty";
            /// <summary>
            /// ReferAmount is a separate property from Amount and has no column counterpart in
            /// either DB class.
            /// </summary>
            public const string SUB_REFERAMOUNT = "ReferAmount";

        }
        #endregion

        /// <summary>
        /// 转出信息界面--列表按钮操作视图
        /// </summary>
        public enum TransferBillViewEnum
        {
            /// <summary>
            /// UnderView is 0, which makes it the enum's default value, so an unset field of this
            /// type reads as UnderView. The explicit numbers keep each member's integer fixed even
            /// if the members are reordered.
            /// </summary>
            UnderView = 0,
            SettleOut = 1
        }
    }
}
