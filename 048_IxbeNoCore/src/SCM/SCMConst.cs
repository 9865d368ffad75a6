/*
 * Holds the fixed string keys and identifiers that supply-chain code uses to find things by value.
 * These include parameter names for the purchase, stock, sales, credit, promotion, rebate and
 * mobile settings, as well as permission and button item ids, mobile app and indicator ids, URL
 * templates, type names, cache keys and field names. Most members are const strings, so the C#
 * compiler copies each value into every assembly that reads it, and changing a value means
 * rebuilding those callers. The members of ReturnProfitPolicy and CountSource are static fields
 * instead and are read at run time. Only GetCpUserCacheKey computes a value.
 */
namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// Static class, so it is never instantiated. Regions group the constants by business area, but
    /// a value is only text. Several constants in different regions hold the same string, so code
    /// that compares values cannot tell which constant produced it.
    /// </summary>
    public static class SCMConst
    {
        /// <summary>
        /// Codes for return-profit policies. These are static string fields rather than const, so
        /// callers read the current field value at run time instead of a copy baked in when they
        /// were compiled.
        /// </summary>
        public static class ReturnProfitPolicy
        {
            //1：累计时期内，2：慢慢被执行
            public static string CumulatationType_QELJ = "1";
            /// <summary>
            /// Both groups in this class reuse the codes "1" and "2". A stored code therefore only
            /// has meaning together with the field it was read from.
            /// </summary>
            public static string CumulatationType_CELJ = "2";

            //单据折扣，单据金额，1：扣量，2：扣金额，3：扣实物，4：扣指定金额
            public static string RpType_rate = "1";
            public static string RpType_amount = "2";
            public static string RpType_material = "3";
            public static string RpType_fixamount = "4";
        }

        /// <summary>
        /// Each value is spelled exactly like its constant name, so nameof(OutOwner) and OutOwner
        /// give the same text. Because these are const, they can be used in switch cases and
        /// attribute arguments.
        /// </summary>
        public static class PathLossRespParty
        {
            public const string OutOwner = "OutOwner";
            public const string InOwner = "InOwner";
        }
        #region 采购参数
        //数据中心组织ID 
        public const long SysParamDataCenterOrgID = 0;
        // 价格参数
        public const string PARAM_ENABLEDTAXMIX = "ENABLEDTAXMIX";
        //手机端点击跳转链接
        public const string LightAppRedirectUrl = "../../mobile/dForm.aspx?appId={0}&formId={1}&formType={2}&usertoken={3}&acctId={4}&wxappId={5}&entryrole={6}";

        //采购员工状态
        public const string CGYGZT = "CGYGZT";
        //销售员工状态
        public const string XSYGZT = "XSYGZT";
        //库存员工状态
        public const string KCGZT = "KCGZT";

        //取价日期
        public const string PARAM_PURPRICEDATE = "";
        //采购限价控制
        public const string PARAM_LIMITPURPRICECTL = "LimitPriceControl";
        //退的时候根据申请单价格生成采购单
        public const string PARAM_RETURNAUTOCREATEPO = "ReturnAutoCreatePO";
        //超申购控制
        public const string PARAM_ALLOWPUROVERREQ = "AllowPurOverReq";
        //采购订单变更单据
        public const string PARAM_USEPOALTERBILL = "UsePOAlterBill";
        //使用批次管理
        public const string PARAM_POUSEVERMANGER = "POUseVerManger";
        //采购关闭是否允许变更
        public const string PARAM_CLOSEPOALTERMATERIAL = "ClosePOAlterMaterial";
        /// <summary>
        /// The value is written all in capitals, unlike the mixed-case ClosePOAlterMaterial above.
        /// Keep the exact casing wherever the key is stored or compared.
        /// </summary>
        public const string PARAM_CLOSEPOCANCHANGE = "CLOSEPOCANCHANGE";
        /// <summary>
        /// Same all-capitals form as the key above, here for the contract case.
        /// </summary>
        public const string PARAM_CLOSEPOCONTRACTCANCHANGE = "CLOSEPOCONTRACTCANCHANGE";
        //采购目录管控材料范围
        public const string PARAM_GRIGOROUSPURDIRECTORY = "RigorousPurDirectory";
        //预测检验截止日期
        public const string PARAM_DATECHECK = "DateCheck";
        // 点点供修改采购目录
        public const string PARAM_UPDATEPURCHASECATALOG = "UpdatePurchaseCatalog";
        // 点点供必须生成订单
        public const string PARAM_MUSTDRAW = "MustDraw";
        // 采购订单控制方式勾选按收货计划控制
        public const string PARAM_POCONTROLBYPLAN = "ExecByDeliveryPlan";
        /// <summary>
        /// 价格来源（0： 按订单带出 1：按最新价格取价）
        /// </summary>
        public const string REFERENCEPRICESOURCE = "ReferencePriceSource";
        /// <summary>
        /// 参数采购组织分组数据权限
        /// </summary>
        public const string PUR_GROUPDATAISOLATION = "GroupDataIsolation";
        /// <summary>
        /// Vmi结算价格来源
        /// </summary>
        public const string VMISETTLEMENTPRICESOURCE = "VmiSettlementPriceSource";
        /// <summary>
        /// VMI耗料结算是否启用结算准备
        /// </summary>
        public const string VMIMATERIALCONSUMEBILL = "VmiMaterialConsumeBill";
        /// <summary>
        /// VMI结算取价时点
        /// </summary>
        public const string VMIGETPRICELISTTIMEPOINT = "VMIGetPriceListTimePoint";
        /// <summary>
        /// VMI结算取价时采购价取批号价格
        /// </summary>
        public const string ISGETPOPRICEWITHLOT = "IsGetPOPriceWithLot";
        /// <summary>
        /// VMI结算隐藏行
        /// </summary>
        public const string VMICONSUMEBILLROWS = "VMIConsumeBillRows";

        /// <summary>
        /// A parameter key with no comment of its own. Its value matches the constant name in mixed
        /// case.
        /// </summary>
        public const string QUOTAMATJUSTQUOTE = "QuotaMatJustQuote";
        /// <summary>
        /// Parameter key for automatically creating a return bill, next to the inbound-bill key
        /// below.
        /// </summary>
        public const string AUTOCREATERETURNBILL = "AutoCreateReturnBill";
        //自动转入库单
        public const string AUTOCREATEINSTOCKBILL = "AutoCreateInstockBill";
        /// <summary>
        /// 应付转收料通知单根据参数取汇率
        /// </summary>
        public const string SRCINSTOCGETCURREXRATE = "SrcInstocGetCurrExRate";
        /// <summary>
        /// Same pattern as SRCINSTOCGETCURREXRATE above: one key per source bill kind. This one is
        /// for a receive-bill source.
        /// </summary>
        public const string SRCRECBILLGETCURREXRATE = "SrcRecBillGetCurrExRate";
        /// <summary>
        /// The third key in the exchange-rate group, for an MRB-bill source.
        /// </summary>
        public const string SRCMRBBILLGETCURREXRATE = "SrcMrbBillGetCurrExRate";
        /// <summary>
        /// Key for whether a change takes effect only after audit. The contract variant below is a
        /// separate key.
        /// </summary>
        public const string ISEFFECTIVEAFTERAUDIT = "IsEffectiveAfterAudit";
        /// <summary>
        /// Purchase counterpart of SOChangeType in the sales region. The two keys have different
        /// values.
        /// </summary>
        public const string POCHANGETYPE = "POChangeType";
        /// <summary>
        /// 合同变更单是否审核后生效
        /// </summary>
        public const string ISEFFECTIVEAFTERCONTRACTAUDIT = "IsEffectiveAfterContractAudit";
        //是否允许建议供应商报价配额无价格、无供应商
        public const string QUOTAALLOWNOPRICEANDSOURCE = "QuotaAllowNoPriceAndSource";
        //启用物料变更版本管理
        public const string PUR_EnableVersionManage = "EnableVersionManage";
        // 参数目录支持基本并入辅助属性
        public const string CATALOGSUPPORTAUXPROP = "CataLogSupportAuxProp";
        //套件完整性检查，当启用此参数后，业务单据下推生成其他单据时会检查业务单据必须包含套件所有子件才允许下推，且会进行子件数量完整性检查
        public const string PUR_SUITECOMPLETECHECK = "SuiteCompleteCheck";
        // 采购手机版本号
        public const string PARAM_MOBPURVERSION = "MobPurVersion";
        /// <summary>
        /// One of several purchase mobile parameter keys that share the "MobPur" prefix.
        /// </summary>
        public const string PARAM_MOBPURINDEXHIDEMODEL = "MobPurIndexHideModel";
        // 手机申请单状态
        public const string PARAM_PMOBPURREQSTATUS = "MobReqStatus";
        /// <summary>
        /// Order-status key for the purchase mobile client. The request-status key above uses
        /// "MobReqStatus", without the "Pur".
        /// </summary>
        public const string PARAM_MOBPURORDERSTATUS = "MobPurOrderStatus";
        /// <summary>
        /// Stock-type key for the purchase mobile client, separate from the sales MobStockType key.
        /// </summary>
        public const string PARAM_MOBPURSTOCKTYPE = "MobPurStockType";
        //手机版配置项
        public const string PUR_MOBHISSETTING = "FF5C0821-1900-47AF-B0D6-2340BEB73F9A";

        //采购员统计
        /// <summary>
        /// 采购员统计首页指标标识
        /// </summary>
        public const string SCM_PurCheckUnkown = "5ad945b86e8fce";
        /// <summary>
        /// The indicator ids below, like the one above, are opaque strings with no pattern to rely
        /// on. Each must stay distinct, and a new indicator needs a value that no other constant
        /// here already holds.
        /// </summary>
        public const string SCM_PurCurrentPayable = "5ad945806e8fc8";
        public const string SCM_PurInOrder = "5ad9455c6e8fc6";
        public const string SCM_PurInstockAmount = "5ad944dd6e8fbe";
        public const string SCM_PurOverDueOrder = "5ad945286e8fc2";
        public const string SCM_PurOverduePayable = "5ad945926e8fca";
        public const string SCM_PurPdtRecieve = "5ad945116e8fc0";
        public const string SCM_PurPdtRefund = "5ad945a66e8fcc";
        public const string SCM_PurPriceInvalid = "5ad945c96e8fd0";
        public const string SCM_PurRemainReq = "5ad944826e8fba";
        public const string SCM_PurUnAuditOrder = "5ad945456e8fc4";
        /// <summary>
        /// Last of the indicator ids. The status and date filter names below are plain readable
        /// keys, not ids.
        /// </summary>
        public const string SCM_PurUnAuditSup = "5ad944b66e8fbc";
        /// <summary>
        /// 采购员统计状态过滤器
        /// </summary>
        public const string SCM_PurStatusFilter = "StatusFilter";
        /// <summary>
        /// 采购员统计日期过滤器
        /// </summary>
        public const string SCM_PurDateFilter = "DateFilter";

        /// <summary>
        /// An app id kept as a string, so it is compared and concatenated as text, not as a number.
        /// </summary>
        public const string PUR_MobAppId = "10803";
        /// <summary>
        /// Holds the same string as PARAM_MOBISSHOWMATERIALIMAGE in the sales region. Both names
        /// produce one identical key.
        /// </summary>
        public const string PUR_MOBISSHOWMATERIALIMAGE = "MobIsShowMaterialImage";
        /// <summary>
        /// Holds the same string as PARAM_PMOBPURREQSTATUS above. The two names are interchangeable
        /// by value.
        /// </summary>
        public const string PARAM_MOBREQSTATUS = "MobReqStatus";

        /// <summary>
        /// 供应商协同平台待办数量查询-轻应用Id
        /// </summary>
        public const string SCP_MobAppId = "10295";

        /// <summary>
        /// 供应商协同平台-供应商主动提交关系
        /// </summary>
        public const string SCP_AddParternerUrl = "{0}gateway/open/linkspace/spaceBizPartner/add?accessToken={1}";

        #endregion

        #region 库存参数

        //1-更新库存时间戳，2-单据审核的时候更新库存时间戳
        public const string PARAM_UPDATESTOCKPOINT = "UpdateStockPoint";
        //批号领用规则
        public const string PARAM_BATCHNUMPICKREGULATION = "BatchNumPickRegulation";
        //启用生产领料
        public const string PARAM_QGPPICKREGULATION = "QGPPickRegulation";
        //启用序列号
        public const string PARAM_CONTROLSERIALNO = "ControlSerialNo";
        //序列号管理级别(序列号)
        public const string PARAM_SERIALMANAGELEVEL = "SerialManageLevel";
        //启用日期
        public const string PARAM_STOCKSTARTDATE = "StockStartDate";
        //同时清理超期暂估库存
        public const string PARAM_CLEARATSAMETIME = "ClearAtSameTime";
        //判断库存活动可用性时是否排除下级库存
        public const string PARAM_BATCHNUMQUERYRETQTY = "BatchNumQueryRetQty";
        /// <summary>
        /// 参数库存组织分组数据权限
        /// </summary>
        public const string STK_GROUPDATAISOLATION = "GroupDataIsolation";


        #endregion

        #region 行业参数
        /// <summary>
        /// 账户组参数
        /// </summary>
        public const string PARAM_AccountParaEntity = "AccountParaEntity";
        /// <summary>
        /// 核销处理插件
        /// </summary>
        public const string PARAM_AccountParaVerifiPlugIn = "FVerifiPlugIn";

        #endregion

        #region 销售参数
        //(1 as 按销方、2 as 货主方)
        public const string PARAM_SELLEREQUALCREATOR = "SellerEqualBillCreator";
        //客户物料交易管控-客户物料范围
        public const string PARAM_CUSTMATERRANGECTRL = "CustMaterRangeCtrl";
        //客户物料交易管控-客户物料范围-交易范围
        public const string PARAM_CUSTMATERRANGEITEM = "CustMaterRangeItem";
        //物料交易管控-物料范围
        public const string PARAM_SELMATERRANGECTRL = "SelMaterRangeCtrl";
        //物料交易管控-物料范围-交易范围
        public const string PARAM_SELMATERRANGEITEM = "SelMaterRangeItem";
        //客户交易管控-客户范围
        public const string PARAM_SELCUSTRANGECTRL = "SelCustRangeCtrl";
        /// <summary>
        /// Part of the customer-range control group that starts with SelCustRangeCtrl. This key
        /// names the bill side of that control.
        /// </summary>
        public const string PARAM_SELCUSTCTRLBILL = "SelCustCtrlBill";
        /// <summary>
        /// Item key for the same customer-range group, matching the "…RangeItem" pattern used by
        /// the two material-range groups above.
        /// </summary>
        public const string PARAM_SELCUSTRANGEITEM = "SelCustRangeItem";
        //SO订单-价格发生变化时自动更新价格
        public const string PARAM_SOAUTOMANUALPRICE = "SOAutoManualPrice";
        //SO订单-折扣发生变化时自动更新折扣
        public const string PARAM_SOAUTOMANUALDISCOUNT = "SOAutoManualDiscount";
        //是否接入客户洞察
        public const string PARAM_ISUSECUSTOMERINSIGHT = "IsUseCustomerInsight";
        //获取优惠政策-折扣率
        public const string PARAM_GETSALEDISCOUNTDIRECTLY = "GetSaleDiscountDirectly";
        //继续下单时物料锁定数量大于订单数量业务关闭时删除锁定物料行
        public const string PARAM_RESERVELOCKWHENCLOSE = "ReserveLockWhenClose";
        //订单明细取不到价时允许当前价格为空
        public const string PARAM_NOTEMPTYCURRENTPRICEIFNOPRICE = "NotEmptyCurrentPriceIfNoPrice";
        //销售变更-销售关闭关闭订单后允许修改
        public const string PARAM_CLOSESOALTERMATERIAL = "CloseSOAlterMaterial";
        //订单锁库控制
        public const string PARAM_SOLOCKCONTROL = "SalesOrderLockControl";
        //销售订单价格保护控制方式
        public const string PARAM_LIMITPRICECONTROL = "LimitPriceControl";
        //直接从价目表获取限价
        public const string PARAM_GETLIMITSALEPRICEFROMPRICELIST = "GetLimitSalePriceFromPriceList";
        //发货通知单数量控制方式
        public const string PARAM_SOCONTROLDELIVERYRATE = "ControlDeliveryRate";
        //是否订单控制
        public const string PARAM_SOCONTROLBYPLAN = "ControlByPlan";
        //是否需要提前整单发货
        public const string PARAM_SOCONTROLBYPLANEARLY = "ControlByPlanEarly";
        //销售订单变更单审核后生效
        public const string PARAM_SOCHANGEEFFECTIVEAFTERAUDIT = "SOChangeEffectiveAfterAudit";
        //客户合同变更单审核后生效
        public const string PARAM_CONTRACTCHANGEEFFECTIVEAFTERAUDIT = "ContractChangeEffectiveAfterAudit";
        //下推后直接锁库存
        public const string PARAM_TAKELOCKINFOTODELIVERY = "TakeLockInfoToDelivery";
        //仅通过锁库产生发货通知单
        public const string PARAM_TAKETODELONLYBYLOCKINFO = "TakeToDelOnlyByLockInfo";
        //销售报价单变更审核后生效
        public const string PARAM_QUOTATIONCHANGEEFFECTIVEAFTERAUDIT = "QuotationChangeEffectiveAfterAudit";
        //发货通知单超出库数量后自动关闭
        public const string PARAM_DELIVERYBILLOUTSTOCKCLOSE = "DeliverBillOutStockClose";
        //启用客户物料对应码
        public const string PARAM_USECUSTMATMAPPING = "UseCustMatMapping";
        //下推-只默认带出 
        public const string PARAM_ONLYDEFAULTTAKEVALUE = "OnlyDefaultTakeValue";
        //工序拆卸是否进行超出货商检的限制
        public const string PARAM_ISOUTDISASSEMBLYAFTERHSCLOSED = "IsOutDisassemblyAfterHSClosed";
        //销售出库单反审核校验已付款无付款关系应付单 false 不校验：true 校验
        public const string PARAM_OUTSTOCKUNAUDITVALIDATEPAYABLE = "OutStockUnAuditValidatePayable";
        //（合同）取价变更，订单价格/折扣/折扣额发生变化时选项，0-提示是否确认修改；1-直接修改；2-不修改
        public const string PARAM_SOCHANGETYPE = "SOChangeType";
        //启用物料变更版本管理
        public const string PARAM_ENABLEVERSIONMANAGE = "EnableVersionManage";
        //参数销售组织分组数据权限
        public const string SAL_GROUPDATAISOLATION = "GroupDataIsolation";
        //寄售销货匹配取价日期规则
        public const string SAL_ConsignMatchBeforeDate = "ConsignMatchBeforeDate";
        //变更调整数量时不校验的采购条件
        public const string SAL_SOChangeNotValidatePOMOQty = "SOChangeNotValidatePOMOQty";

        /// <summary>
        /// 手机销售订单提交后自动审核
        /// </summary>
        public const string PARAM_MOBSOAUTOAUDITAFTERSUBMIT = "MobSoAutoAuditAfterSubmit";
        /// <summary>
        /// 移动销售-订单保存状态
        /// </summary>
        public const string PARAM_MOBSOSTATUS = "MobSoStatus";
        /// <summary>
        /// 移动销售-发货通知单保存状态
        /// </summary>
        public const string PARAM_MOBDELIVERYSTAUTS = "MobDeliveryStauts";
        /// <summary>
        /// 移动销售-退货单保存状态
        /// </summary>
        public const string PARAM_MOBRETURNSTAUTS = "MobReturnStauts";
        /// <summary>
        /// 移动销售-发货通知单删除单据体时更新价税合计
        /// </summary>
        public const string PARAM_MOBAUTOUPDATEPRICE = "MobAutoUpdatePrice";
        /// <summary>
        /// 移动销售-物料查询结果显示图片
        /// </summary>
        public const string PARAM_MOBISSHOWMATERIALIMAGE = "MobIsShowMaterialImage";

        /// <summary>
        /// 轻应用-订单确认，我下属的订单参数搬载网盘
        /// </summary>
        public const string PARAM_MOBSALERCARRYTYPE = "MobSalerCarryType";
        /// <summary>
        /// 移动销售-保存自动更新APP
        /// </summary>
        public const string PARAM_MOBAUTOUPDATE = "MobAutoUpdate";
        /// <summary>
        /// 移动销售-当前版本 
        /// </summary>
        public const string PARAM_MOBSALEVERSION = "MobSaleVersion";

        /// <summary>
        /// 移动销售-销售退货版本
        /// </summary>
        public const string PARAM_MOBSALERECEIVEVERSION = "MobSaleReceiveVersion";

        //手机版参数
        /// <summary>
        /// 移动销售-输入关键字后不带出库存
        /// </summary>
        public const string PARAM_MOBSTOCKTYPE = "MobStockType";

        /// <summary>
        /// 移动销售-发货通知单下推销售出库单时保留退货行
        /// </summary>
        public const string PARAM_MOBMERGEROW = "MobMergeRow";

        /// <summary>
        /// 移动销售-查看历史凭单，可以调是那会快速
        /// </summary>
        public const string PARAM_MOBISSPEED = "MobIsSpeed";

        /// <summary>
        /// 移动销售-手机结果机订单是否已经」推送过消息推送过了，即用来控制审核重复推送
        /// </summary>
        public const string PARAM_MOBISPUSHMESSAGE = "MobIsPushMessage";

        /// <summary>
        /// 移动销售-可以提交的状态
        /// </summary>
        public const string PARAM_MOBSALCONSOLECONFIG = "MobSoConsoleConfig";

        /// <summary>
        /// 移动销售-物料选择查询按钮显示按照销售订单控制，按照销售订单控制还是按供应关系查询
        /// </summary>
        public const string PARAM_MOBPRODUCTLIMIT = "MobProductLimit";

        //超级组织参数
        /// <summary>
        /// 启用套件
        /// </summary>
        public const string PARAM_USESUITEPRODUCT = "UseSuiteProduct";
        /// <summary>
        /// 销售订单子件取价方式
        /// </summary>
        public const string PARAM_SONMATERIALGETPRICE = "SonMaterialGetPrice";
        /// <summary>
        /// 套件子件不需要退货
        /// </summary>
        public const string PARAM_NOTNEEDRETURNSUITE = "NotNeedReturnSuite";
        /// <summary>
        /// 销售订单以套件出库控制
        /// </summary>
        public const string PARAM_OUTSTOCKBYSUITE = "OutStockBySuite";
        /// <summary>
        /// 启用BOM拆套件
        /// </summary>
        public const string PARAM_OUTSTOCKBYSUITEWITHBOM = "OutStockBySuiteWithBOM";
        /// <summary>
        /// 启用BOM拆套件的单据
        /// </summary>
        public const string PARAM_OUTSTOCKBYSUITEWITHBOMBILL = "OutStockBySuiteWithBomBill";
        /// <summary>
        /// These four values are bill kind names kept beside the BOM-split keys. As string
        /// constants they are compared as exact text.
        /// </summary>
        public const string PARAM_OUTSTOCKBYSUITE_SALEORDER = "SaleOrder";
        /// <summary>
        /// The value is "DeliveryNotice", although the constant name says DELIVERYNOTE. Use the
        /// value as written.
        /// </summary>
        public const string PARAM_OUTSTOCKBYSUITE_DELIVERYNOTE = "DeliveryNotice";
        /// <summary>
        /// Bill kind name for the outbound stock bill, in the same group.
        /// </summary>
        public const string PARAM_OUTSTOCKBYSUITE_OUTSTOCK = "OutStock";
        /// <summary>
        /// Bill kind name for the return stock bill, and the last of the group.
        /// </summary>
        public const string PARAM_OUTSTOCKBYSUITE_RETURNSTOCK = "ReturnStock";

        /// <summary>
        /// 手机销售-是否保存自展开
        /// </summary>
        public const string PARAM_SaveAutoExpandForm = "SaveAutoExpandForm";//保存自展开开关
        /// <summary>
        /// Pairs with PARAM_SaveAutoExpandForm above. That key holds the switch, and this one holds
        /// the stored result.
        /// </summary>
        public const string PARAM_SaveAutoExpand = "SaveAutoExpand";//保存自展开结果

        /// <summary>
        /// 手机销售-是否需要验签
        /// </summary>
        public const string PARAM_HASSIGNINGBILLS = "MobHasSigningBills";
        /// <summary>
        /// ShowZeroStock and NoShowZeroStock below are two independent keys, not one setting and
        /// its negation. Each is read under its own name.
        /// </summary>
        public const string PARAM_SHOWZEROSTOCK = "ShowZeroStock";
        public const string PARAM_NOSHOWZEROSTOCK = "NoShowZeroStock";
        /// <summary>
        /// Key for direct transfer across organizations.
        /// </summary>
        public const string PARAM_OVERORGTRANSDIRECT = "OverOrgTransDirect";
        /// <summary>
        /// Key for whether lot filtering skips the stock item.
        /// </summary>
        public const string PARAM_NOTLOTFILTERBYSTOCKITEM = "NotLotFilterByStockItem";
        /// <summary>
        /// Key that turns on automatic stock locking.
        /// </summary>
        public const string PARAM_ENABLEAUTOLOCKSTOCK = "EnableAutoLockStock";

        #endregion

        #region 业务协同参数
        /// <summary>
        /// Unlike most keys in this class, both values in this region begin with "F". The prefix is
        /// part of the key text.
        /// </summary>
        public const string para_GetLastOrderToUpdateOrderWithP = "FGetLastOrderToUpdateOrderWithP";
        /// <summary>
        /// Key for taking a price from purchase to sales, with the same "F" prefix as the key
        /// above.
        /// </summary>
        public const string para_PurToSalTakePrice = "FPurToSalTakePrice";
        #endregion

        #region 轻应用参数
        /// <summary>
        /// 采购-入库金额从手机端入库金额取(入库金额=本位币入库金额合计+(本位币入库金额合计/数量合计)*退货数量，入库单合计重量=入库数量合计*物料毛重)
        /// </summary>
        public const string PARAM_MOBRCVAMOUNTFROMMOBILERCV = "MobRcvAmountFromMobileRcv";
        /// <summary>
        /// 采购-切换组织清空购物车
        /// </summary>
        public const string PARAM_MOBCLEARCARTWHENTOGGLEORG = "MobClearCartWhenToggleOrg";
        /// <summary>
        /// 采购-提交自动转暂存
        /// </summary>
        public const string PARAM_MOBXNOAUTODRAFT = "XMobNoAutoDraft";
        /// <summary>
        /// 采购-条码扫描后自动确认
        /// </summary>
        public const string PARAM_XMOBCONFIRMWHILESCAN = "XMobConfirmWhileScan";
        /// <summary>
        /// 采购-超期未完工显示订单流程状态(执行中/完全入库)
        /// </summary>
        public const string PARAM_MOBSHOWPROCESSSTATUS = "FShowProcessStatus";
        /// <summary>
        /// 采购-采购申请转采购订单时取不到价目表取供应商物料价目表价格。
        /// </summary>
        public const string PARAM_MOBUSEPRODUCTLISTPRICE = "XMobUseProductListPrice";

        #endregion

        #region 授信管理参数

        /// <summary>
        /// 开始变更期间的序号，根据参数控制开始判断授信变更期间是否冻结
        /// </summary>
        public const string PARAM_StartCreditCtl = "StartCreditCtl";

        /// <summary>
        /// Control-scope keys: group, legal person and organization. Each is a separate key name.
        /// </summary>
        public const string PARAM_CtrlScopeGroup = "CtrlScopeGroup";
        public const string PARAM_CtrlScopeArtificialPerson = "CtrlScopeArtificialPerson";
        public const string PARAM_CtrlScopeOrg = "CtrlScopeOrg";
        /// <summary>
        /// 额度使用率
        /// </summary>
        public const string PARAM_RangeCtlIntensity = "RangeCtlIntensity";
        /// <summary>
        /// The control-object keys list what a credit limit can be set against. Most values start
        /// with "CtrlObject".
        /// </summary>
        public const string PARAM_CtrlObjectCustomer = "CtrlObjectCustomer";
        public const string PARAM_CtrlObjectSaleOrg = "CtrlObjectSaleOrg";
        public const string PARAM_CtrlObjectSaleDept = "CtrlObjectSaleDept";
        public const string PARAM_CtrlObjectSaleGroup = "CtrlObjectSaleGroup";
        public const string PARAM_CtrlObjectSaler = "CtrlObjectSaler";
        public const string PARAM_CtrlObjectGroup = "CtrlObjectGroup";
        /// <summary>
        /// Unlike its neighbours, this value has no "CtrlObject" prefix; it is just "CustMaterial".
        /// </summary>
        public const string PARAM_CtrlObjectCustMaterial = "CustMaterial";
        /// <summary>
        /// Also without the prefix; the value is "CustMaterialGroup".
        /// </summary>
        public const string PARAM_CtrlObjectCustMaterialGroup = "CustMaterialGroup";
        /// <summary>
        /// 对象使用率
        /// </summary>
        public const string PARAM_ObjectCtlIntensity = "ObjectCtlIntensity";
        //额度业主申请终止系统自动授信前经营情况变更后额度管控自动变更为预警
        public const string PARAM_CreditPBAndMCBusinessTermination = "CreditPBAndMCBusinessTermination";
        /// <summary>
        /// 是否启用授信额度控制
        /// </summary>
        public const string PARAM_StartCreditAmountCtrl = "StartCreditAmountCtrl";
        /// <summary>
        /// Key for credit-level tips. It has no comment of its own and is matched by exact text.
        /// </summary>
        public const string PARAM_CtrlCreditLevelTip = "CtrlCreditLevelTip";
        /// <summary>
        /// 根据额度管控设置的管控级别和对象使用率，自动评定额度
        /// </summary>
        public const string PARAM_ArWithoutNeg = "ArWithoutNeg";
        //参数客户档案业绩数据更新
        public const string PARAM_IsUpdateArchives = "IsUpdateArchives";
        //客户档案业绩数据是否根据考核状态更新
        public const string PARAM_IsUpdateArchivesAuditStatus = "IsUpdateAuditStatus";
        //客户档案的分录类型标识
        public const string CRE_CustArchives = "CRE_CustArchives";
        /// <summary>
        /// This id is in upper case, while the other ids in this class are lower case. Copy it
        /// exactly when comparing.
        /// </summary>
        public const string CheckRule_AllBillType = "8F7BFAF1AB0A4DCFBCE09A540F19C5C3";//流程审批泛型

        /// <summary>
        /// The value is the generic text "StartDate", so it names a credit-region parameter only in
        /// the context where credit parameters are read.
        /// </summary>
        public const string PARAM_CREStartDate = "StartDate";
        /// <summary>
        /// Generic "ResetDate" key, paired with StartDate above.
        /// </summary>
        public const string PARAM_CREResetDate = "ResetDate";
        #endregion

        #region IOS参数
        /// <summary>
        /// 发货单推送时机
        /// </summary>
        public const string PARAM_IOSPushBillPoint = "IOSPushBillPoint";

        #endregion
        /// <summary>
        /// Declared outside every region. Its value matches its name.
        /// </summary>
        public const string PARAM_IsSettleBySM = "IsSettleBySM";

        #region 客户协同参数
        /// <summary>
        /// 优先按新规则结算
        /// </summary>
        public const string PARAM_SettleBySuit = "SettleBySuit";
        /// <summary>
        /// 根据关联关系优先进行多工厂结算
        /// </summary>
        public const string PARAM_NoLinkNoSettle = "NoLinkNoSettle";

        /// <summary>
        /// 审核后自动生效
        /// </summary>
        public const string PARAM_IsAutoEffectAfterAudit = "IsAutoEffectAfterAudit";

        /// <summary>
        /// 允许匿名访问
        /// </summary>
        public const string PARAM_AnonymousAccess = "AnonymousAccess";
        /// <summary>
        /// 匿名用户显示库存信息
        /// </summary>
        public const string PARAM_ShowStockInfo = "ShowStockInfo";
        /// <summary>
        /// 匿名用户显示物料信息
        /// </summary>
        public const string PARAM_ShowCustMatMappingInfo = "ShowCustMatMappingInfo";

        //自动审批
        public const string PARAM_AutoApproved = "AutoApproved";

        #endregion

        #region 促销
        /// <summary>
        /// 用户创建销售订单时，是否要促销活动弹框
        /// </summary>
        public const string PARAM_CreditControl = "CreditControl";
        /// <summary>
        /// Key that switches on selection of a promotion.
        /// </summary>
        public const string PARAM_EnableSelectPromotion = "EnableSelectPromotion";

        /// <summary>
        /// The constants from here to PromotionMatchPolicy have no PARAM_ prefix, but they are
        /// still plain key strings.
        /// </summary>
        public const string AutoCreateSOByApp = "AutoCreateSOByApp";
        /// <summary>
        /// Key for creating an inbound bill automatically from an outbound bill.
        /// </summary>
        public const string AutoCreateInStockByOut = "AutoCreateInStockByOut";
        /// <summary>
        /// Key for creating a return automatically from an MRB bill.
        /// </summary>
        public const string AutoCreateReturnByMRB = "AutoCreateReturnByMRB";
        /// <summary>
        /// Key that enables promotion management.
        /// </summary>
        public const string EnablePromotionMgr = "EnablePromotionMgr";
        /// <summary>
        /// Key for the promotion matching policy.
        /// </summary>
        public const string PromotionMatchPolicy = "PromotionMatchPolicy";
        /// <summary>
        /// 转换内部物料赠品
        /// </summary>
        public const string PresentIsConvert = "PresentIsConvert";
        #endregion

        #region 返利系统
        //返利政策
        //分录
        public const string PARAM_RPM_FEntity = "FEntity";
        /// <summary>
        /// 覆盖匹配
        /// </summary>
        public const string PARAM_RPM_IsOverlayMatch = "IsOverlayMatch";
        /// <summary>
        /// 返利单据生成系统自动结算
        /// </summary>
        public const string PARAM_RPM_IsAutoSettle = "IsAutoSettle";
        /// <summary>
        /// 启用订购单返利
        /// </summary>
        public const string PARAM_RPM_IsBizBillUseRebate = "IsBizBillUseRebate";
        /// <summary>
        /// 使用共享返利政策
        /// </summary>
        public const string PARAM_RPM_UseGroupRebate = "UseGroupRebate";
        /// <summary>
        /// 同价退货退差价
        /// </summary>
        public const string PARAM_RPM_IsReturnProfit = "IsReturnProfit";
        #endregion

        #region 模块缩写
        /// <summary>
        /// Each module has an Id and a Number. For purchase, stock and sales the Id is a digit
        /// string and the Number is a three-letter code, so the two are not interchangeable.
        /// </summary>
        public const string PurchaseId = "20";
        public const string PurchaseNumber = "PUR";
        public const string StockId = "21";
        public const string StockNumber = "STK";
        public const string SaleId = "23";
        public const string SaleNumber = "SAL";
        /// <summary>
        /// For IOS, CRE, CP and DRP the Id and the Number hold the same text. A comparison cannot
        /// tell them apart for those modules.
        /// </summary>
        public const string IOSId = "IOS";
        public const string IOSNumber = "IOS";
        /// <summary>
        /// 客户协同
        /// </summary>
        public const string CREId = "CRE";
        public const string CRENumber = "CRE";
        /// <summary>
        /// 云销
        /// </summary>
        public const string CustPortalId = "CP";
        public const string CustPortalNumber = "CP";
        public const string DRPId = "DRP";
        /// <summary>
        /// Last module pair. Like the three above it, the Id and the Number hold the same text.
        /// </summary>
        public const string DRPNumber = "DRP";
        #endregion

        #region 字段

        //FID
        public const string FIELDNAMEFID = "FID";
        //FBILLNO
        public const string FIELDNAMEFBILLNO = "FBILLNO";
        /// <summary>
        /// Upper-case column names, in the same form as FID and FBILLNO above.
        /// </summary>
        public const string FIELDNAMEFOBJECTTYPEID = "FOBJECTTYPEID";
        public const string FIELDNAMEFSTOCKORGID = "FSTOCKORGID";

        #endregion

        #region 辅助资料

        /// <summary>
        /// Assist-data item ids, used as opaque strings. The two entries must keep distinct values.
        /// </summary>
        public const string ASSIST_RETURNGOODS = "4151a33171a04ba6af24524c656b5f79";
        public const string ASSIST_RETURNREPL = "b9349cf911cd4fdbbf18bec028ee7fe1";
        #endregion

        #region 会计配置

        /// <summary>
        /// The accounting-configuration ids come in pairs: close and unclose account, then
        /// initialize and uninitialize. Each item has its own id.
        /// </summary>
        public const string SECITEM_CLOSEACCOUNT = "1046d14017fd45dbaff9b1fe4affe0c6";
        public const string SECITEM_UNCLOSEACCOUNT = "4cc4dea42de6441ebeb21c509358d73d";
        /// <summary>
        /// Id for the inventory-initialize item. Its counterpart for undoing initialization
        /// follows.
        /// </summary>
        public const string SECITEM_INVINITIALIZE = "6e010cfad06e4371bbcf87ae7d2f9c44";
        public const string SECITEM_INVUNINITIALIZE = "3d609f6910784ac88276b7b432346f15";

        #endregion

        #region 权限类型
        //关账权限
        public const string LockPermission = "6ff9853429aa4384892b4f5d0f86dd1b";
        /// <summary>
        /// Unlock counterpart of LockPermission above.
        /// </summary>
        public const string UnLockPermission = "f483e76da3ba4fdb96052059b5d71c6c";
        //订单锁库权限
        public const string OrderLockPermission = "6ff9853429aa4384892b4f5d0f86dd1b";
        /// <summary>
        /// OrderLockPermission and OrderUnLockPermission hold the same strings as LockPermission
        /// and UnLockPermission. A check against either name tests the same permission item.
        /// </summary>
        public const string OrderUnLockPermission = "f483e76da3ba4fdb96052059b5d71c6c";

        //授信管理
        /// <summary>
        /// 授信重算
        /// </summary>
        public const string ReCalCreditPermission = "550e094398104f72b2601e4b124758b1";
        /// <summary>
        /// 授信月度控制
        /// </summary>
        public const string ReMonthControlPermission = "580ef370941ada";
        /// <summary>
        /// 授信初始化
        /// </summary>
        public const string ReCalCreditInitPermission = "32b37ad92eeb4956a36a5481283bb262";
        /// <summary>
        /// 订单重置密码权限
        /// </summary>
        public const string OrderResetPWPermission = "99f33841255c45c892c7f206c7f840d7";

        //云销
        public const string CP_EffectivePermission = "926553ea9df043c8aa73b8c5b5d1f5e6";
        /// <summary>
        /// Pairs with CP_EffectivePermission: one id grants the effective action, the other grants
        /// the reverse.
        /// </summary>
        public const string CP_UnEffectivePermission = "7bfd78f5cc574caf85e34cdcb2a05fe0";
        #endregion

        #region 按钮类型
        /// <summary>
        /// The button ids here differ in length and form. Treat each as an opaque string and copy
        /// it unchanged.
        /// </summary>
        public const string BackupPermission = "552e0a3b43553f";
        public const string RestorePermission = "00505694265cb6cf11e3b590d1da8712";
        public const string DeletePermission = "24f64c0dbfa945f78a6be123197a63f5";
        /// <summary>
        /// Button id whose name mentions customers and suppliers. It is an opaque string like the
        /// others here.
        /// </summary>
        public const string GETCUSTANDSUPPLY = "22acc52260854ff39e1fd31b39e8c33d";
        #endregion

        #region 轻应用

        /// <summary>
        /// 移动销售-销售订单
        /// </summary>
        public const string MOBSALORDER = "593a4050f85da6";
        /// <summary>
        /// 移动销售-我的客户（获取所有启用的客户）
        /// </summary>
        public const string MOBALLCUSTOMER = "5976fa5722b882";
        /// <summary>
        /// 我的销售趋势。（销售人员）
        /// </summary>
        public const string MOBSALTREND = "59c5fd5a202d64";
        /// <summary>
        /// 个人销售趋势。（老板）
        /// </summary>
        public const string MOBSALTRENDPERSONAL = "5e7c6b258016c0";
        /// <summary>
        /// 我的客户情况。（销售人员）
        /// </summary>
        public const string MOBCUSTSALA = "59e84190ff5fc0";
        /// <summary>
        /// 每日新增客户情况。（销售人员）
        /// </summary>
        public const string MOBNEWCUSTA = "59e84154ff5f99";
        /// <summary>
        /// 销售公告。（销售人员）
        /// </summary>
        public const string MOBSALBULLETIN = "59e83f5fff5f54";
        /// <summary>
        /// 我下属的销售人员的销售情况。（销售经理）
        /// </summary>
        public const string MOBSALDEPTA = "59e840f5ff5f5b";
        /// <summary>
        /// 我的下属部门的销售趋势。（销售经理部门趋势）
        /// </summary>
        public const string MOBSALORGA = "59e84079ff5f57";
        /// <summary>
        /// 销售订单确认。（销售经理）
        /// </summary>
        public const string MOBSALSIGN = "60e2c642aeb2db";

        #endregion

        #region 打印/扫描 动态表达式
        /// <summary>
        /// Dynamic-expression ids for printing, grouped under the print/scan region. Each is opaque
        /// and must stay distinct.
        /// </summary>
        public const string SAL_QUICKPRINT = "5b14ce533e8d1a";
        public const string SAL_AUTOPRINT = "5b14ce6e3e8d23";
        /// <summary>
        /// The auto-print variant that also carries a printer. It is separate from SAL_AUTOPRINT
        /// above.
        /// </summary>
        public const string SAL_AUTOPRINTWITHPRINTER = "5f4de5cd01615b";
        #endregion

        #region 报表
        /// <summary>
        /// 库存余额表
        /// </summary>
        public const string TAG_INVENTORYLIST_FORQUERY = "STK_InventoryList_ForQuery";
        #endregion

        #region 默认值
        public const string DefaultTaxType = "9e855eb97bec43e7b50c3e0e0bf51210"; // 增值税
        #endregion

        //通过收货计划安排采购订单参数
        public const string OrderDeliveryPlanQuery = "d6b1d274b2e748b8985700522ac0fcfb";
        /// <summary>
        /// 库存要求参数传感器类型名全称（过账校验，库存更新）
        /// </summary>
        public const string MinusCheckSensor = "IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core";
        /// <summary>
        /// An assembly-qualified type name. The text before the comma is the full type name and the
        /// text after it is the assembly name. Renaming the class, its namespace or the assembly
        /// stops this string from resolving.
        /// </summary>
        public const string ShelfLifeCheckSensor = "IxbeNo.SCM.App.Validator.ShelfLifeValidator,IxbeNo.SCM.App";
        /// <summary>
        /// Opaque id string, declared between the sensor type names.
        /// </summary>
        public const string Pur_ReqEditNetCtrl = "c5fe6a77fa584c4ea0962d9767d58e7f";

        /// <summary>
        /// 云仓储库存更新传感器类型名
        /// </summary>
        public const string WMSMinusCheckSensor = "IxbeNo.SCM.WMS.App.Core.AppBusinessService.UpdateWMSStockService,IxbeNo.SCM.WMS.App.Core";

        /// <summary>
        /// 云门户缓存,地区
        /// </summary>
        public const string CP_Cache_CustomerPortalRegion = "CP_Cache_CustomerPortalRegion";
        //云门户权限缓存,商品发布
        public const string CP_CacheKey_GoodsPublish = "CP_CacheKey_GoodsPublish";
        //云门户权限缓存,商品分类
        public const string CP_CacheKey_GoodsType = "CP_CacheKey_GoodsType";
        //云门户权限缓存,角色管理用户列表
        public const string CP_CacheKey_UserRoleMgr = "CP_CacheKey_UserRoleMgr";



        /// <summary>
        /// A region name written in type-name form, followed by three keys used within it. Each key
        /// names one organization relationship.
        /// </summary>
        public const string OrgRelateCacheRegion = "Kingdee.BOS.App.Core.OrganizationService";
        public const string StockOrgOwnerCacheKey = "StockOrgOwnerBizRelationship";
        public const string SupplyOrgOwnerCacheKey = "SupplyOrgOwnerBizRelationship";
        /// <summary>
        /// Cache key for the relationship between sales organization and settlement organization.
        /// </summary>
        public const string SaleOrgSettleOrgCacheKey = "SaleOrgSettleOrgBizRelationship";


        /// <summary>
        /// Builds a per-user cache key by adding the user id to a fixed prefix. For example, userId
        /// "100" gives "SCM-CP-UserKey-100". A null userId adds nothing, which leaves just the
        /// prefix.
        /// </summary>
        public static string GetCpUserCacheKey(string userId)
        {
            // Interpolation inserts the id exactly as given. Two ids that differ only in case or
            // spacing therefore produce different keys.
            return $"SCM-CP-UserKey-{userId}";
        }

        #region 门户可用额度
        /// <summary>
        /// Section keys for the portal's available-amount view. Each is a plain name matched by
        /// exact text.
        /// </summary>
        public const string BusinessInfo = "BusinessInfo";
        public const string OrderAmountSeq = "OrderAmountSeq";

        public const string ReceiveableInfo = "ReceiveableInfo";
        /// <summary>
        /// The value is spelled "TransDetial", and that spelling is part of the key.
        /// </summary>
        public const string TransDetial = "TransDetial";
        public const string RecentTransInfo = "RecentTransInfo";
        public const string RecentRecInfo = "RecentRecInfo";
        public const string CustomerArrRate = "CustomerArrRate";
        /// <summary>
        /// Last section key in the group.
        /// </summary>
        public const string UnPromiseInfo = "UnPromiseInfo";

        #endregion
    }

    /// <summary>
    /// Count-source codes. These are static readonly, so unlike the const values above they are
    /// read at run time and cannot be used as switch cases.
    /// </summary>
    public static class CountSource
    {
        /// <summary>
        /// Codes "0", "1" and "2" in declaration order. As strings they match only exact text.
        /// </summary>
        public static readonly string COUNTEXPORT = "0";
        public static readonly string COUNTSCHEME = "1";
        /// <summary>
        /// Highest code in this set.
        /// </summary>
        public static readonly string CYCLECOUNTPLAN = "2";

    }
}
