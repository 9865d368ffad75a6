namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// 供应链核心系统表常量
    /// </summary>
    public class SCMTableConst
    {
        /// <summary>
        /// 用户表备份表
        /// </summary>
        public const string KSQL_USERTABLES = "KSQL_USERTABLES";
        /// <summary>
        /// 系统参数表
        /// </summary>
        public const string T_BAS_SYSPARAMETER = "T_BAS_SYSPARAMETER";
        /// <summary>
        /// 系统控制表
        /// </summary>
        public const string T_BAS_SYSTEMPROFILE = "T_BAS_SYSTEMPROFILE";
        /// <summary>
        /// 批号表[批号主档]
        /// </summary>
        public const string T_BD_LOTMASTER = "T_BD_LOTMASTER";
        /// <summary>
        /// 批号表[批号多语言]
        /// </summary>
        public const string T_BD_LOTMASTER_L = "T_BD_LOTMASTER_L";
        /// <summary>
        /// 批号单据痕迹表
        /// </summary>
        public const string T_BD_LOTMASTERBILLTRACE = "T_BD_LOTMASTERBILLTRACE";
        /// <summary>
        /// 采购订单折扣表
        /// </summary>
        public const string T_PUR_DISCOUNTLIST = "T_PUR_DISCOUNTLIST";
        /// <summary>
        /// 采购订单价格表
        /// </summary>
        public const string T_PUR_PRICELIST = "T_PUR_PRICELIST";
        /// <summary>
        /// 采购入库单
        /// </summary>
        public const string T_STK_INSTOCK = "T_STK_INSTOCK";
        /// <summary>
        /// 不合格品通知单
        /// </summary>
        public const string T_PUR_MRB = "T_PUR_MRB";
        /// <summary>
        /// 收料通知单
        /// </summary>
        public const string T_PUR_RECEIVE = "T_PUR_RECEIVE";
        #region 出入库表结构优化
        /// <summary>
        /// 关账方案表
        /// </summary>
        public const string T_STK_CLOSEPROFILE = "T_STK_CLOSEPROFILE";
        /// <summary>
        /// 组装拆卸单[成品行]
        /// </summary>
        public const string T_STK_ASSEMBLYPRODUCT = "T_STK_ASSEMBLYPRODUCT";
        /// <summary>
        /// 组装拆卸单[子件行]
        /// </summary>
        public const string T_STK_ASSEMBLYSUBITEM = "T_STK_ASSEMBLYSUBITEM";
        /// <summary>
        /// 查询表[物料现存量表]
        /// </summary>
        public const string T_STK_INVSUMQUERY = "T_STK_INVSUMQUERY";
        /// <summary>
        /// 即时库存表
        /// </summary>
        public const string T_STK_INVENTORY = "T_STK_INVENTORY";
        /// <summary>
        /// 即时库存过渡表
        /// </summary>
        public const string T_STK_INVENTORYLOG = "T_STK_INVENTORYLOG";
        /// <summary>
        /// 锁库存过渡表
        /// </summary>
        public const string T_STK_LOCKSTOCKLOG = "T_STK_LOCKSTOCKLOG";
        /// <summary>
        /// 初始化单
        /// </summary>
        public const string T_STK_INVINIT = "T_STK_INVINIT";
        /// <summary>
        /// 初始化单库存明细
        /// </summary>
        public const string T_STK_INVINITDETAIL = "T_STK_INVINITDETAIL";
        /// <summary>
        /// 期初余额
        /// </summary>
        public const string T_STK_INVBAL = "T_STK_INVBAL";
        /// <summary>
        /// 其他出库单
        /// </summary>
        public const string T_STK_MISDELIVERY = "T_STK_MISDELIVERY";
        /// <summary>
        /// 其他入库单
        /// </summary>
        public const string T_STK_MISCELLANEOUS = "T_STK_MISCELLANEOUS";
        /// <summary>
        /// 状态转换单
        /// </summary>
        public const string T_STK_STATUSCONVERT = "T_STK_STATUSCONVERT";
        /// <summary>
        /// 状态转换单分录
        /// </summary>
        public const string T_STK_STATUSCONVERTENTRY = "T_STK_STATUSCONVERTENTRY";
        /// <summary>
        /// 库存转换单
        /// </summary>
        public const string T_STK_STOCKCONVERT = "T_STK_STOCKCONVERT";
        /// <summary>
        /// 库存转换单分录
        /// </summary>
        public const string T_STK_STOCKCONVERTENTRY = "T_STK_STOCKCONVERTENTRY";
        /// <summary>
        /// 调入单
        /// </summary>
        public const string T_STK_STKTRANSFERIN = "T_STK_STKTRANSFERIN";
        /// <summary>
        /// 调出单
        /// </summary>
        public const string T_STK_STKTRANSFEROUT = "T_STK_STKTRANSFEROUT";
        /// <summary>
        /// 批号调整单
        /// </summary>
        public const string T_STK_LOTADJUST = "T_STK_LOTADJUST";
        /// <summary>
        /// 批号调整单分录
        /// </summary>
        public const string T_STK_LOTADJUSTENTRY = "T_STK_LOTADJUSTENTRY";
        #endregion
        /// <summary>
        /// 库存负数检查结果
        /// </summary>
        public const string T_STK_INVMINUSCHECKRESULT = "T_STK_INVMINUSCHECKRESULT";
        /// <summary>
        /// 库存盘点方案
        /// </summary>
        public const string T_STK_STKCOUNTSCHEME = "T_STK_STKCOUNTSCHEME";
        /// <summary>
        /// 库存盘点输入
        /// </summary>
        public const string T_STK_STKCOUNTINPUT = "T_STK_STKCOUNTINPUT";
        /// <summary>
        /// 盘点数据
        /// </summary>
        public const string T_STK_STKCOUNTDATA = "T_STK_STKCOUNTDATA";
        /// <summary>
        /// 盘盈单
        /// </summary>
        public const string T_STK_STKCOUNTGAIN = "T_STK_STKCOUNTGAIN";
        /// <summary>
        /// 盘盈单明细
        /// </summary>
        public const string T_STK_STKCOUNTGAINENTRY = "T_STK_STKCOUNTGAINENTRY";
        /// <summary>
        /// 盘亏单
        /// </summary>
        public const string T_STK_STKCOUNTLOSS = "T_STK_STKCOUNTLOSS";
        /// <summary>
        /// 盘亏单明细
        /// </summary>
        public const string T_STK_STKCOUNTLOSSENTRY = "T_STK_STKCOUNTLOSSENTRY";
        /// <summary>
        /// 周期盘点计划
        /// </summary>
        public const string T_STK_CYCLECOUNTTABLE = "T_STK_CYCLECOUNTTABLE";
        /// <summary>
        /// 周期盘点计划明细
        /// </summary>
        public const string T_STK_CYCLECOUNTTABLEITEM = "T_STK_CYCLECOUNTTABLEITEM";
        /// <summary>
        /// 销售退货单
        /// </summary>
        public const string T_SAL_RETURNSTOCK = "T_SAL_RETURNSTOCK";
        /// <summary>
        /// 销售出库单
        /// </summary>
        public const string T_SAL_OUTSTOCK = "T_SAL_OUTSTOCK";
        /// <summary>
        /// 发货通知单
        /// </summary>
        public const string T_SAL_DELIVERYNOTICE = "T_SAL_DELIVERYNOTICE";
        /// <summary>
        /// 销售订单
        /// </summary>
        public const string T_SAL_ORDER = "T_SAL_ORDER";
        /// <summary>
        /// 销售订单明细
        /// </summary>
        public const string T_SAL_ORDERENTRY = "T_SAL_ORDERENTRY";
        /// <summary>
        /// 退货通知单
        /// </summary>
        public const string T_SAL_RETURNNOTICE = "T_SAL_RETURNNOTICE";
        /// <summary>
        /// 应付结算表
        /// </summary>
        public const string T_IOS_APSettlement = "T_IOS_APSettlement";
        /// <summary>
        /// 应付结算明细表
        /// </summary>
        public const string T_IOS_APSETTLEMENTDETAIL = "T_IOS_APSETTLEMENTDETAIL";
        /// <summary>
        /// 应付结算汇总表
        /// </summary>
        public const string T_IOS_APSETTLEMENTSUMMARY = "T_IOS_APSETTLEMENTSUMMARY";
        /// <summary>
        /// 应收结算表
        /// </summary>
        public const string T_IOS_ARSettlement = "T_IOS_ARSettlement";
        /// <summary>
        /// 应收结算明细表
        /// </summary>
        public const string T_IOS_ARSETTLEMENTDETAIL = "T_IOS_ARSETTLEMENTDETAIL";
        /// <summary>
        /// 应收结算汇总表
        /// </summary>
        public const string T_IOS_ARSETTLEMENTSUMMARY = "T_IOS_ARSETTLEMENTSUMMARY";
        /// <summary>
        /// 结算进度表
        /// </summary>
        public const string T_IOS_SCHEDULESETTLEINFO = "T_IOS_SCHEDULESETTLEINFO";

        /// <summary>
        /// 应收结算明细关联表
        /// </summary>
        public const string T_IOS_ARSETTLEMENTDETAIL_R = "T_IOS_ARSETTLEMENTDETAIL_R";

        /// <summary>
        /// 应付结算明细关联表
        /// </summary>
        public const string T_IOS_APSETTLEMENTDETAIL_R = "T_IOS_APSETTLEMENTDETAIL_R";
        #region 信控类
        /// <summary>
        /// 信用类型
        /// </summary>
        public const string T_CRE_CREDITBILLSET = "T_CRE_CREDITBILLSET";
        /// <summary>
        /// 信控对象
        /// </summary>
        public const string V_CRE_CREDITOBJECTINFO = "v_CRE_CreditObjectInfo";
        /// <summary>
        /// 核算组织汇率
        /// </summary>
        public const string V_ORG_ORGRATETYPE = "V_ORG_ORGRATETYPE";
        /// <summary>
        /// 当前汇率
        /// </summary>
        public const string V_CRE_NEWRATE = "V_CRE_NEWRATE";
        /// <summary>
        /// 信控额度占用明细
        /// </summary>
        public const string T_CRE_CREDITUSEDETAIL = "T_CRE_CREDITUSEDETAIL";
        /// <summary>
        /// 特批额度占用明细
        /// </summary>
        public const string T_CRE_SPECIALUSEDETAIL = "T_CRE_SPECIALUSEDETAIL";
        /// <summary>
        /// 信控业务异常日志
        /// </summary>
        public const string T_CRE_EXCEPTIONINFO = "T_CRE_EXCEPTIONINFO";
        /// <summary>
        /// 信控核算辅助表
        /// </summary>
        public const string T_CRE_CREDITBILLDATA = "T_CRE_CREDITBILLDATA";
        /// <summary>
        /// 信控全量核算辅助表
        /// </summary>
        public const string T_CRE_CREDITBILLALLDATA = "T_CRE_CREDITBILLALLDATA";
        /// <summary>
        /// 信控源单核算临时表
        /// </summary>
        public const string T_CRE_CRESRCBILLDATA = "T_CRE_CRESRCBILLDATA";
        /// <summary>
        /// 信控核算对象审核结果
        /// </summary>
        public const string T_CRE_CHECKDATA = "T_CRE_CHECKDATA";
        /// <summary>
        /// 信控业务日志
        /// </summary>
        public const string T_CRE_TRACK = "T_CRE_TRACK";
        /// <summary>
        /// 销售订单-分录
        /// </summary>
        public const string T_SAL_ORDERENTRY_CRE = "T_SAL_ORDERENTRY_CRE";
        /// <summary>
        /// 销售出库单-分录
        /// </summary>
        public const string T_SAL_OUTSTOCKENTRY_CRE = "T_SAL_OUTSTOCKENTRY_CRE";
        /// <summary>
        /// 发货通知单-分录
        /// </summary>
        public const string T_SAL_DELIVERYENTRY_CRE = "T_SAL_DELIVERYENTRY_CRE";
        /// <summary>
        /// 退货通知单-分录
        /// </summary>
        public const string T_SAL_RETNOTICEENTRY_CRE = "T_SAL_RETNOTICEENTRY_CRE";
        /// <summary>
        /// 退货入库单-分录
        /// </summary>
        public const string T_SAL_RETSTOCKENTRY_CRE = "T_SAL_RETSTOCKENTRY_CRE";
        /// <summary>
        /// 应收款单-分录
        /// </summary>
        public const string T_AR_RECEIVABLEENTRY_CRE = "T_AR_RECEIVABLEENTRY_CRE";
        /// <summary>
        /// 收款单-分录
        /// </summary>
        public const string T_AR_RECEIVEENTRY_CRE = "T_AR_RECEIVEENTRY_CRE";
        /// <summary>
        /// 退款单-分录
        /// </summary>
        public const string T_AR_REFUNDENTRY_CRE = "T_AR_REFUNDENTRY_CRE";
        #endregion

        /// <summary>
        /// 物料拓展属性表
        /// </summary>
        public const string T_DRP_MATERIALEXTEND = "T_DRP_MATERIALEXTEND";
    }
}
