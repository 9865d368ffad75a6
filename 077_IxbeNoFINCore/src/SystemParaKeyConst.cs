/*
 * Gathers the string keys under which system parameters are read, grouped by prefixes such as AP,
 * AR, HS, CN, SC, TM, IV and GL; UserParaKeyConst holds keys for per-user settings. The first six
 * members are const and are compiled into the code that uses them. Every later member is a public
 * static string field, read at run time and assignable from any code, and a new value is seen by
 * every later reader in the process. Several keys repeat under different prefixes, so a key alone
 * does not tell subsystems apart.
 */
namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 系统参数的键ID集合
    /// </summary>
    public class SystemParaKeyConst
    {
        /// <summary>
        /// Being const, keys like this one can be used as switch case labels and attribute
        /// arguments. The static string fields further down cannot.
        /// </summary>
        public const string HS_SECONDARYALLOTYPE = "FSECONDARYALLOTYPE";
        /// <summary>
        /// These keys have no leading F, unlike most keys here. The whole string, F included, is
        /// what gets matched.
        /// </summary>
        public const string CN_SendAudit = "SendAudit";
        public const string WB_SendSubmitBank = "SendSubmitBank";
        public const string CN_FSTARTNEWMBCONSOLE = "FSTARTNEWMBCONSOLE";
        public const string CN_FMobileFundVersion = "MobileFundVersion";
        public const string CN_FcheckBillIsAllUsed = "FCHECKBILLISALLUSED";

        //应付基础资料默认参数
        public static string AP_ATVYPANDPB = "ATVYPANDPB";               //判收判付基础资料应用

        //应付核算默认参数
        public static string AP_ATVYMPANDPIC = "ATVYMPANDPIC";           //外购入库核算和应付核算应用
        public static string AP_ATVYMPYLEANDPYLL = "ATVYMPYLEANDPYLL";   //采购验收入库单与应付单应用
        public static string AP_OPENICANDPAYINRANGE = "OPENICANDPAYINRANGE";//启用信用控制和自动生成付款通知

        //应付收款单与发票匹配默认参数
        public static string AP_ISCLSHVNTCHCKBILL = "IsClsHvNtChckBill"; //关闭不核销付款申请单据应用

        //汇率核算参数
        public static string AP_EXCHANGEISMODIFY = "ExchangeIsModify";   //修改单据汇率重算单价和金额

        //应付单预警参数
        public static string AP_FHookAPReturn = "FHookAPReturn";				///启用应付的退货闭环参数

        public static string AP_FRealizedExchange = "FRealizedExchange"; // 弃用，参数换成 FAPNewRealizedExchange，启用应付自动生成已实现汇兑损益

        /// <summary>
        /// The old and new realized-exchange members map to different keys, FRealizedExchange and
        /// FAPNewRealizedExchange. A value stored under one is never returned for the other.
        /// </summary>
        public static string AP_NewFRealizedExchange = "FAPNewRealizedExchange";

        /// <summary>
        /// AR_FISEXCHANGEADJ holds this same key, FISEXCHANGEADJ. Both members read one entry
        /// unless the subsystem is supplied separately.
        /// </summary>
        public static string AP_FISEXCHANGEADJ = "FISEXCHANGEADJ";          //启用应付收付款单计提汇兑损益参数 

        public static string AP_Frule = "FRULE";		

        public static string AP_FORDERCLOSEPRERECMATCH = "FORDERCLOSEPRERECMATCH";//订单关闭预收款不自动核销

        //应收基础资料预警参数
        public static string AR_ATVYARANDSALEIC = "ATVYARANDSALEIC";				//应收核算和销售核算

        public static string AR_ATVYRECANDRECB = "ATVYRECANDRECB";				//判收判付的基础资料应用

        public static string AR_ATVYRECEABLEANDRECE = "ATVYRECEABLEANDRECE";			//应收单核算

        /// <summary>
        /// This is the same key as AP_ISCLSHVNTCHCKBILL, IsClsHvNtChckBill. Likewise,
        /// AR_EXCHANGEISMODIFY below holds the same string as AP_EXCHANGEISMODIFY.
        /// </summary>
        public static string AR_ISCLSHVNTCHCKBILL = "IsClsHvNtChckBill";				///关闭不核销收款申请单据应用

        //应收
        public static string AR_EXCHANGEISMODIFY = "ExchangeIsModify";				///修改单据汇率重算单价和金额

        //应收片预警参数
        public static string AR_FHookARReturn = "FHookARReturn";						///启用应收的退货闭环参数

        /// <summary>
        /// IV_FUseCustMatMapping holds the same key, FUseCustMatMapping, so the subsystem has to be
        /// given separately to tell the two apart.
        /// </summary>
        public static string AR_FUseCustMatMapping = "FUseCustMatMapping";				///启用客户物料对应关系参数

        public static string AR_NewFRealizedExchange = "FARNewRealizedExchange";// 应收已实现汇兑损益计提参数

        public static string AR_FISEXCHANGEADJ = "FISEXCHANGEADJ";          //启用应付收付款单计提汇兑损益参数  

        public static string AR_FMobReceiveVersion = "MobReceiveVersion";	// 移动应收系统参数，可选|移动应收2.0|移动应收3.0;对应语言ID:20150520141530轻应用版 V3.0

        #region 订单折扣计算类型
        /// <summary>
        /// This key has no subsystem prefix, either in the member name or in the string.
        /// </summary>
        public static string FOrderDiscountType = "FOrderDiscountType";
        #endregion 订单折扣计算类型

        /// <summary>
        /// The key FORDERCLOSEPRERECMATCH is also held by AP_FORDERCLOSEPRERECMATCH, so the AP and
        /// AR settings share one key name.
        /// </summary>
        public static string AR_FORDERCLOSEPRERECMATCH = "FORDERCLOSEPRERECMATCH";//订单关闭预收款不自动核销

        
        
        public static string AR_FMobOutStockUnRevDueDate = "MobOutStockUnRevDueDate";	// 移动应收系统参数-按不含税单据显示未核销到期金额。对应语言ID:20150717195624应收完善
        #region 进销存发票参数
        //进销存发票
        public static string IV_EXAMPLE = "IV";
        /// <summary>
        /// IV_EXAMPLE holds IV, the same string as ReleaseSubSystemIdConst.IV.
        /// </summary>
        public static string IV_FUseCustMatMapping = "FUseCustMatMapping";				///启用客户物料对应关系参数
        #endregion

        #region 税务处理
        public static string TM_ENABLEDTAXMIX = "ENABLEDTAXMIX";
        public static string TM_ALLOWCROSSTAXSYSTEMCOMPOUND = "ALLOWCROSSTAXSYSTEMCOMPOUND";
        #endregion

        #region 核算系统参数ID;
        public static string HS_CheckAuditBill = "CheckAuditBill";		/*月结检查未审核单据*/
        public static string HS_FullBillHook = "FullBillHook";			/*允许单据闭环*/
        public static string HS_FInStockToOutStock = "FInStockToOutStock";/*是否发货入库明细生成领料出库明细*/
        public static string HS_EstimatedSettlement = "EstimatedSettlement";/*是否自动生成暂估结算更新单*/
        public static string HS_CashDiscountAcctg = "CashDiscountAcctg";/*是否采用新会计准则核算现金折扣*/
        public static string HS_ExchangeGainsLosses = "ExchangeGainsLosses";/*是否计提汇兑损益*/
        public static string HS_ADTATARTICULATION = "ADTATARTICULATION";/*核算系统和供应链订单关联生成下游单据的折扣率原则*/
        public static string HS_AutoCalCost = "AuditBillAutoAccount";/*审核单据自动核算*/
        public static string HS_CloseWithZero = "AllowCloseWithZero";/*结存数量为零关闭*/
        public static string HS_CloseWithZeroPrice = "AllowCloseWithZeroPrice";/*期初余额全部发生额为零的期初期末成本率均为0*/
        public static string HS_AUTOALLOCTYPE = "FAUTOALLOCTYPE";/*整单自动分摊类型*/
        public static string HS_CalSaleBySettle = "FChkCalDSaleBySettle";/*会计月结时 按销售结算类型计算*/
        public static string HS_ZEROCOSTALLOWCLOSE = "FZEROCOSTALLOWCLOSE";/*差异率为0产品可以关闭*/
        public static string HS_ESTIMATEMAXNUM = "FEstimateMaxRowNum";/*暂估最大行数*/
        public static string HS_CHECKOUTWRITECOSTCAL = "FCheckOutWriteCostCal";
        public static string HS_CheckOutNoCheckIOSBill = "FChkNoCheckIOSBill";  /*期末处理时 不校验手工库存调整单*/
        public static string HS_COSTMAINTAINNETNOTCTRL = "COSTMAINTAINNETNOTCTRL"; /*成本估价类型：计划价不参与单据成本更新*/
        /// <summary>
        /// The string keeps the HS_ prefix, HS_GETSOTCKINITDATA. The other HS keys drop the prefix,
        /// for example HS_FullBillHook holds FullBillHook.
        /// </summary>
        public static string HS_GETSOTCKINITDATA = "HS_GETSOTCKINITDATA";/*核算系统,期初参数 参考业务系统 明细*/
        #endregion

        #region 总账系统参数ID
        /// <summary>
        /// The value GL is the same string as ReleaseSubSystemIdConst.GL.
        /// </summary>
        public static string GL_EXAMPLE = "GL";
        #endregion

        #region 出纳系统参数ID
        public static string CN_EDITEXCHANGEBYMANUALLY = "EDITEXCHANGEBYMANUALLY";//手动修改汇率后不跟随会计日期变化
        public static string CN_CLOSEWITHUNAUDIT = "CLOSEWITHUNAUDIT";//结账允许存在未审核单据
        public static string CN_FINNERBANKDIS = "FINNERBANKDIS";            //关闭内部银行转账
        public static string CN_FBillIsPost = "FBillIsPost";             //已醒单据生成凭证
        #endregion

        #region 销售系统参数ID
        public static string SC_FFundsControl = "FFundsControl";          //资金控制
        public static string SC_FIsFromBank = "FIsFromBank";            //由银企互联生成
        #endregion

        /// <summary>
        /// 结账时的凭证是否过账参数键
        /// </summary>
        public static string CN_FCloseVchIsPost = "FCloseVchIsPost";
    }

    /// <summary>
    /// 个性化参数键，用于区分操作字段相关
    /// </summary>
    public class UserParaKeyConst
    {
        #region 编辑态快捷键
        /// <summary>
        /// In each per-user key here the string matches the member name letter for letter. A
        /// refactoring rename changes the name but not the stored key, so settings saved earlier
        /// stay reachable.
        /// </summary>
        public static string FSaveAndNew = "FSaveAndNew";       //保存并新增
        public static string FSaveAndSubmit = "FSaveAndSubmit";   //保存并提交
        /// <summary>
        /// 过账时批量填充为空的键值
        /// </summary>
        public static string FBatchFillIsNull = "FBatchFillIsNull";
        public static string FTrackWholeBill = "FTrackWholeBill";
        public static string FMegerHeader = "FMegerHeader";
        /// <summary>
        /// 是否显示过滤条件
        /// </summary>
        public static string FIsShowFilter = "FIsShowFilter";

        /// <summary>
        /// 是否在下推F7界面显示明细
        /// </summary>
        public static string FDspDetailToF8 = "FDspDetailToF8";

        /// <summary>
        /// 是否默认 预算占用 选中
        /// </summary>
        public static string FPreForzen = "FPreForzen";

        /// <summary>
        /// 是否默认 预算控制 选中
        /// </summary>
        public static string FForzen = "FForzen";

        /// <summary>
        /// 不允许穿透单据单据头排序
        /// </summary>
        public static string FNotAllowBillHeaderSort = "FNotAllowBillHeaderSort";

        #endregion
    }
}
