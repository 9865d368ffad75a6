namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// 系统表单标识 -- 跨多个业务板块使用
    /// 一个实体一个标识
    /// 签名交互等服务类会使用到这里定义的标识
    /// </summary>
    public class SCMFormIdConst
    {        

        #region 库存管理/基础资料

        /// <summary>
        /// 库存状态
        /// </summary>
        public const string BD_StockStatus = "BD_StockStatus";

        /// <summary>
        /// 库存组织
        /// </summary>
        public const string BD_KeeperOrg = "BD_KeeperOrg";

        /// <summary>
        /// 货权组织
        /// </summary>
        public const string BD_OwnerOrg = "BD_OwnerOrg";

        /// <summary>
        /// 供应商
        /// </summary>
        public const string BD_Supplier = "BD_Supplier";

        /// <summary>
        /// 客户群组
        /// </summary>
        public const string BD_GroupCustomer = "BD_GroupCustomer";

         /// <summary>
        /// 物料
        /// </summary>
        public const string  BD_MATERIAL = "BD_MATERIAL";
        /// <summary>
        /// 客户
        /// </summary>
        public const string BD_Customer = "BD_Customer";
        /// <summary>
        /// 部门
        /// </summary>
        public const string BD_Department = "BD_Department";

        /// <summary>
        ///批号
        /// </summary>
        public const string BD_LotMaster = "BD_BatchMainFile";

        /// <summary>
        /// 联系人
        /// </summary>
        public const string BD_CommonContact = "BD_CommonContact";

        /// <summary>
        /// 操作员
        /// </summary>
        public const string BD_Operator = "BD_OPERATOR";

        /// <summary>
        /// 操作员组
        /// </summary>
        public const string BD_OperatorGroup = "BD_OPERATORGROUPBILL";

        /// <summary>
        /// 仓管员
        /// </summary>
        public const string BD_WAREHOUSEWORKERS = "BD_WAREHOUSEWORKERS";

        /// <summary>
        /// 采购员
        /// </summary>
        public const string BD_BUYER = "BD_BUYER";

        /// <summary>
        /// 销售员
        /// </summary>
        public const string BD_Saler = "BD_Saler";

        /// <summary>
        /// 计划员
        /// </summary>
        public const string BD_PLANNER = "BD_PLANNER";

        /// <summary>
        /// 财务人员
        /// </summary>
        public const string FIN_FINWORKER = "V_FIN_FINWORKER";

        /// <summary>
        /// 检验员
        /// </summary>
        public const string BD_Inspector = "BD_Inspector";

         /// <summary>
        /// 操作员组
        /// </summary>
        public const string BD_OperatorGroupView = "BD_OperatorGroup";

        /// <summary>
        /// 币别
        /// </summary>
        public const string BD_Currency = "BD_Currency";

        /// <summary>
        /// 业务关系
        /// </summary>
        public const string ORG_BizRelation = "ORG_BizRelation";

        /// <summary>
        /// 仓库
        /// </summary>
        public const string BD_STOCK = "BD_STOCK";

        /// <summary>
        /// 计量单位
        /// </summary>
        public const string BD_UNIT = "BD_UNIT";
        #endregion

        #region HTML工作台
        /// <summary>
        /// 常用功能区
        /// </summary>
        public const string SCM_OftenFunc = "SCM_OftenFunc";

        /// <summary>
        /// H5自定义卡片
        /// </summary>
        public const string SCM_H5DataViewCard = "SCM_H5DataViewCard";

        /// <summary>
        /// 供应链预警卡片
        /// </summary>
        public const string SCM_GZTWarnCard = "SCM_GZTWarnCard";

        /// <summary>
        /// 常用功能图标
        /// </summary>
        public const string SCM_OftenFuncPic = "SCM_OftenFuncPic";

        /// <summary>
        /// 供应链预警方案
        /// </summary>
        public const string SCM_WarnScheme = "SCM_WarnScheme";
        #endregion
        #region 采购管理

        /// <summary>
        /// 采购合同
        /// </summary>
        public const string PUR_Contract = "PUR_Contract";

        /// <summary>
        /// 采购合同变更
        /// </summary>
        public const string PUR_ContractChange = "PUR_ContractChange";

        /// <summary>
        /// 采购订单
        /// </summary>
        public const string PUR_PurchaseOrder = "PUR_PurchaseOrder";

        /// <summary>
        /// 供应商地点
        /// </summary>
        public const string BD_SupplierLocation = "BD_SupplierLocation";

        /// <summary>
        /// 产品型录
        /// </summary>
        public const string PUR_CATALOG = "PUR_CATALOG";

        /// <summary>
        /// 采购价目单
        /// </summary>
        public const string PUR_PriceCategory = "PUR_PriceCategory";

        /// <summary>
        /// 采购折扣表
        /// </summary>
        public const string BD_PurDiscount = "BD_PurDiscount";

        /// <summary>
        /// 作废特价清单
        /// </summary>
        public const string PUR_InvalidPriceList = "PUR_InvalidPriceList";

        /// <summary>
        /// 采购作废特价表
        /// </summary>
        public const string PUR_SpecInvalidPrice = "PUR_SpecInvalidPrice";

        /// <summary>
        /// 采购系统参数
        /// </summary>
        public const string PUR_PurchaseParameter = "PUR_SystemParameter";

        /// <summary>
        /// 采购订单交易类型
        /// </summary>
        public const string PUR_PurchaseOrderBillTypeParameter = "PUR_OrderParam";

        /// <summary>
        /// 采购变更单
        /// </summary>
        public const string PUR_POChanges = "PUR_POChange";

         /// <summary>
        /// 采购物料申请单
        /// </summary>
        public const string PUR_MRAPP = "PUR_MRAPP";

        /// <summary>
        /// 采购申请单
        /// </summary>
        public const string PUR_Requisition = "PUR_Requisition";

        /// <summary>
        /// 收料通知单
        /// </summary>
        public const string PUR_ReceiveBill = "PUR_ReceiveBill";

        /// <summary>
        /// 退料通知单
        /// </summary>
        public const string PUR_MRB = "PUR_MRB";

        /// <summary>
        /// 采购入库单 暂估用
        /// </summary>
        public const string STK_InStock = "STK_InStock";

         /// <summary>
        /// 退料处理单
        /// </summary>
        public const string PUR_PAT = "PUR_PAT";

        /// <summary>
        /// 采购初始入库
        /// </summary>
        public const string PUR_InitMRB = "PUR_InitMRB";

        /// <summary>
        /// 采购初始结存
        /// </summary>
        public const string PUR_InitMRS = "PUR_InitMRS";

        /// <summary>
        /// 采购初始入库
        /// </summary>
        public const string STK_InitInStock = "STK_InitInStock";

        #region PUR报表

        /// <summary>
        /// 采购报表汇总
        /// </summary>
        public const string PUR_PurchaseSummaryRpt = "PUR_PurchaseSummaryRpt"; 

        /// <summary>
        /// 合同执行明细表报表
        /// </summary>
        public const string PUR_ContractExuDetailRpt = "PUR_ContractExuDetailRpt"; 

        /// <summary>
        /// 采购订单明细表
        /// </summary>
        public const string PUR_PurchaseOrderDetailRpt = "PUR_PurchaseOrderDetailRpt"; 

        /// <summary>
        /// 物料报价汇总表
        /// </summary>
        public const string PUR_OfferGoodsSum = "PUR_OfferGoodsSum"; 

        /// <summary>
        /// 合同执行汇总表
        /// </summary>
        public const string PUR_ContractExeSumRpt = "PUR_ContractExeSumRpt"; 

        /// <summary>
        /// 采购订单跟踪表
        /// </summary>
        public const string PUR_RPT_POOrderTrace = "PUR_RPT_POOrderTrace"; 

        /// <summary>
        /// 采购业务进度统计表报表
        /// </summary>
        public const string PUR_PurReqExeSumRpt = "PUR_PurReqExeSumRpt"; 

        /// <summary>
        /// 采购申请执行状况表
        /// </summary>
        public const string PUR_PurReqExecuteRpt = "PUR_PurReqExecuteRpt"; 
        #endregion

        #region PUR参数设置
        /// <summary>
        /// 采购订单参数
        /// </summary>
        public const string PUR_OrderParam = "PUR_OrderParam";

        /// <summary>
        /// 采购入库参数
        /// </summary>
        public const string PUR_InStockParam = "PUR_InStockParam";

        /// <summary>
        /// 采购收料通知单参数
        /// </summary>
        public const string PUR_ReceiveBillParam = "PUR_ReceiveBillParam";

        /// <summary>
        /// 采购退料申请参数
        /// </summary>
        public const string PUR_MRBParam = "PUR_MRBParam";

        /// <summary>
        /// 采购物料申请参数
        /// </summary>
        public const string PUR_MRAPPParam = "PUR_MRAPPParam";

        /// <summary>
        /// 分期付款结算清单
        /// </summary>
        public const string PUR_InstallmentPaymentsList = "InstallmentPaymentsList";

        /// <summary>
        /// 供应统计劳务报表
        /// </summary>
        public const string PUR_SupplyOfStatisticalServices = "SupplyOfStatisticalServices";

        /// <summary>
        /// 批量修改采购价目表
        /// </summary>
        public const string PUR_PriceListBatchEdit = "PUR_PriceListBatchEdit";

        /// <summary>
        /// 批量修改采购折扣表
        /// </summary>
        public const string PUR_DiscountListBatchEdit = "PUR_DiscountListBatchEdit";

        /// <summary>
        /// 供应统计程序报表
        /// </summary>
        public const string PUR_SupplyStatisticalProcedures = "SupplyStatisticalProcedures";

        #endregion

        // VMI供应商库存管理 917---------Start ----------------
        // VMI 消耗汇总单
        public const string PUR_VMIConsumeSum = "PUR_VMIConsumeSum";

        // 批量生成VMI消耗汇总单
        public const string PUR_BatchCreateVMIConsumeSum = "PUR_BatchCreateVMIConsumeSum";

        // VMI供应商物料消耗结算单
        public const string PUR_VMIMaterialConsumeSettle = "PUR_VMIMaterialConsumeSettle";

        // 为VMI供应商进销存生成智能参数
        public const string PUR_CreateConfigForVMIConsum = "PUR_CreateConfigForVMIConsum";

        //厂商料号转换
        public const string PUR_PropertyConvert = "PUR_PropertyConvert";

        //VMI供应商物料进销存汇总表
        public const string PUR_VMIMateryInoutSumRpt = "PUR_VMIMateryInoutSumRpt";

        // VMI供应商物料进销存明细表
        public const string PUR_VMIMaterialInoutDetailRpt = "PUR_VMIMaterialInoutDetailRpt";

        //VMI供应商库存管理 917---------End ----------------

        /// <summary>
        /// 调价单
        /// </summary>
        public const string PUR_POXChange = "PUR_POXChange";

        /// <summary>
        /// 采购对账单
        /// </summary>
        public const string PUR_ReconciliationBill = "PUR_ReconciliationBill";
        #endregion

        #region 移动功能表单标识
        /// <summary>
        /// 移动采购订单编辑页
        /// </summary>
        public const string MobPurchaseOrderEdit = "Pur_MobPurchaseOrderEdit";

        /// <summary>
        /// 移动应付单编辑页
        /// </summary>
        public const string MobPayableEdit = "Pur_MobPayableEdit";

        /// <summary>
        /// 移动应付单列表页
        /// </summary>
        public const string MobPayableList = "Pur_MobPayableList";

        /// <summary>
        /// 移动采购订单列表
        /// </summary>
        public const string MobPurchaseOrderList = "Pur_MobPurchaseOrderList";

        /// <summary>
        /// 移动收料通知单编辑页
        /// </summary>
        public const string MobRecieveEdit = "Pur_MobRecieveEdit";

        /// <summary>
        /// 移动采购退料申请编辑页
        /// </summary>
        public const string MobPurReturnEdit = "Pur_MobPurReturnEdit";

        /// <summary>
        /// 移动采购退料申请列表页
        /// </summary>
        public const string MobPurReturnList = "Pur_MobPurReturnList";

        /// <summary>
        /// 移动收料通知单列表页
        /// </summary>
        public const string MobRecieveList = "Pur_MobRecieveList";

        /// <summary>
        /// 移动供应商注册列表页
        /// </summary>
        public const string MobSupplierRegList = "Pur_MobSupplierRegList";

        /// <summary>
        /// 移动采购入库编辑页
        /// </summary>
        public const string MobInStockEdit = "Pur_MobInStockEdit";
        
        /// <summary>
        /// 移动采购入库列表页
        /// </summary>
        public const string MobInStockList = "Pur_MobInStockList";

        // 移动采购申请编辑页
        public const string MobRequisitionEdit = "Pur_MobRequisitionEdit";

        /// <summary>
        /// 移动采购申请列表页
        /// </summary>
        public const string MobRequisitionList = "Pur_MobRequisitionList";

        /// <summary>
        /// 移动采购首页
        /// </summary>
        public const string MobPurIndex = "Pur_MobPurIndex";

        //作废特价清单
        public const string MobPriceInvalidList= "Pur_MobPriceInvalidList";

        /// <summary>
        /// 路由路径
        /// </summary>
        public const string RouterPathFormId = "MOB_WFRouterPath";

        /// <summary>
        ///移动工作流审批界面form
        /// </summary>
        public const string MobWFApproval = "MOB_WFApproval";

        /// <summary>
        /// 单据列表新增编辑
        /// </summary>
        public const string MobNewReqProductEdit = "Pur_MobNewReqProductEdit";

        /// <summary>
        /// 单据列表选择产品
        /// </summary>
        public const string MobNewReqSelProduct = "Pur_MobNewReqSelProduct";
        
        /// <summary>
        /// 购物车
        /// </summary>
        public const string MobPurShopCart = "Pur_MobShopCart";

        /// <summary>
        /// 供应商列表
        /// </summary>
        public const string MobSupplierList = "Pur_MobSupplierList";

        /// <summary>
        /// 暂存列表
        /// </summary>
        public const string MobPurPendingList = "Pur_MobTemporaryList";

        /// <summary>
        /// 采购减少步骤页
        /// </summary>
        public const string MobPurSaveOver = "Pur_MobSaveOver";

        /// <summary>
        /// 移动采购申请搜索
        /// </summary>
        public const string MobReqSearch = "Pur_MobReqSearch";
        #endregion

        #region 新移动采购询价报价
        /// <summary>
        /// 新移动模块，移动采购询价列表标识
        /// </summary>
        public const string MobInquiryBillList = "PUR_MobInquiryBillList";

        /// <summary>
        /// 新移动模块，移动采购询价编辑标识
        /// </summary>
        public const string MobInquiryBillEdit = "PUR_MobInquiryBillEdit";

        /// <summary>
        /// 新移动模块，移动采购询价报价列表页标识
        /// </summary>
        public const string MobQuoteBillList = "Pur_MobQuoteBillList";

        /// <summary>
        /// 新移动模块，移动采购询价报价编辑页标识
        /// </summary>
        public const string MobQuoteBillEdit = "Pur_MobQuoteBillEdit";
        #endregion
        #region 采购新移动产品
        /// <summary>
        /// 工作流单据查看
        /// </summary>
        public const string Pur_WFBillDetail = "Pur_WFBillDetail";

        /// <summary>
        /// 零散/财务新建表单
        /// </summary>
        public const string Pur_MobDetailsEdit = "Pur_MobDetailsEdit";

        /// <summary>
        /// 移动端供应链通用检索
        /// </summary>
        public const string MOBPUR_SEARCH = "SAL_MobileSearchV5";

        /// <summary>
        /// V2订单列表
        /// </summary>
        public const string MOBPUR_ORDERLIST_V2 = "Pur_MobPurchaseOrderListV2";

        /// <summary>
        /// V2订单详情
        /// </summary>
        public const string MOBPUR_ORDERDETAIL_V2 = "Pur_MobPurchaseOrderDetailV2";

        /// <summary>
        /// V2申请单列表
        /// </summary>
        public const string MOBPUR_REQORDERLIST_V2 = "PUR_MobReqOrderListV2";

        /// <summary>
        /// V2申请单详情
        /// </summary>
        public const string MOBPUR_REQORDERDETAIL_V2 = "PUR_MobReqOrderDetailV2";

        /// <summary>
        /// V2订单编辑
        /// </summary>
        public const string MOBPUR_ORDEREDIT_V2 = "Pur_MobPurchaseOrderEditV2";

        /// <summary>
        /// V2订单明细编辑
        /// </summary>
        public const string MOBPUR_ORDERENTRYEDIT_V2 = "Pur_MobPurchaseOrderEntryEditV2";

        /// <summary>
        /// V2产品选择
        /// </summary>
        public const string MOBPUR_ORDERPRODUCT_V2 = "PUR_MobOrderProductV2";

        /// <summary>
        /// V2物料申请单购物车
        /// </summary>
        public const string MOBPUR_PURSHOPCART_V2 = "PUR_MobPurShopCartV2";

        /// <summary>
        /// V2物料申请单入转订单
        /// </summary>
        public const string MOBPUR_PURADDTOORDER_V2 = "PUR_MobPurAddToOrderV2";

        /// <summary>
        /// V2采购申请编辑
        /// </summary>
        public const string MOBPUR_REQORDEREDIT_V2 = "Pur_MobReqOrderEditV2";

        /// <summary>
        /// V2申请单产品选择
        /// </summary>
        public const string MOBPUR_REQORDERPRODUCT_V2 = "PUR_MobReqOrderProductV2";

        /// <summary>
        /// V2申请单入转采购订单
        /// </summary>
        public const string MOBPUR_REQADDTOORDER_V2 = "PUR_MobReqAddToOrderV2";

        /// <summary>
        /// V2申请单购物车
        /// </summary>
        public const string MOBPUR_REQSHOPCART_V2 = "PUR_MobReqShopCartV2";

        /// <summary>
        /// V2类别
        /// </summary>
        public const string MOBPUR_MOBILECATEGORY_V2 = "PUR_MobileCategoryV2";

        /// <summary>
        /// V2完成情况
        /// </summary>
        public const string MOBPUR_PURCOMPLETE_V2 = "PUR_MobPurCompleteV2";

        /// <summary>
        /// V2供应商列表选择
        /// </summary>
        public const string MOBPUR_SUPPLIERLIST_V2 = "Pur_MobPurchaseSupplierListV2";

        /// <summary>
        /// 移动端收料通知单列表界面标识
        /// </summary>
        public const string MOBPUR_RECEIVEORDERLISTV2 = "PUR_MobReceiveOrderListV2";

        /// <summary>
        /// 移动端收料通知单详情界面标识
        /// </summary>
        public const string MOBPUR_RECEIVEORDERDETAILV2 = "PUR_MobReceiveOrderDetailV2";

        #region 移动扩展字段配置
        /// <summary>
        /// 移动扩展字段配置
        /// </summary>
        public const string SCM_MobExtendFieldConfig = "SCM_MobExtendFieldConfig";

        /// <summary>
        /// 缓存区域
        /// </summary>
        public const string MOBPUR_CACHEREGION = "5487453a-30c8-90e5-860f-040fea85659f";

        /// <summary>
        /// 缓存当前业务组织
        /// </summary>
        public const string MOBPUR_CURFUNORG_CACHEKEY = "AD013D63-C563-E2B9-A949-E14BD907BF08";

        /// <summary>
        /// 缓存供应商列表配置信息
        /// </summary>
        public const string MOBPUR_CONFIGKEY_ORDERLIST = "A96708BE-E054-95D1-AD44-5396CFA9E280";
        #endregion
        #endregion
        #region 销售管理

        /// <summary>
        /// 销售系统参数
        /// </summary>
        public const string SAL_SystemParameter = "SAL_SystemParameter";

        /// <summary>
        /// 有效库存量参数设置
        /// </summary>
        public const string Sal_AvailableQtySysParam = "Sal_AvailableQtySysParam";

        /// <summary>
        /// 报价业务类型参数设置
        /// </summary>
        public const string Sal_QuotationBillTypePara = "Sal_QuotationBillTypePara";

        /// <summary>
        /// 订单交易类型参数设置
        /// </summary>
        public const string SAL_SaleOrderBillTypeParameter = "Sal_SaleOrderBillTypeParaSetting";        

        /// <summary>
        /// 发货通知业务类型参数
        /// </summary>
        public const string SAL_DeliveryNoticeBillTypeParameter = "SAL_DNBillTypeParaSetting";

        /// <summary>
        /// 寄售结算单业务类型参数设置
        /// </summary>
        public const string SAL_ConsignmentSettleBillTypePara = "SAL_ConsignmentBillTypePara";

        /// <summary>
        /// 销售代表客户授权
        /// </summary>
        public const string SAL_SC_Authorization = "SAL_SC_Authorization";

        /// <summary>
        /// 客户物料代码表
        /// </summary>
        public const string SAL_SC_CustMat = "SAL_SC_CustMat";

        /// <summary>
        /// 物料客户
        /// </summary>
        public const string SAL_SC_MaterialCust = "SAL_SC_MaterialCust";
        /// <summary>
        /// 客户物料
        /// </summary>
        public const string SAL_SC_CustomerMat = "SAL_SC_CustomerMat";

        /// <summary>
        /// 物料客户列表页
        /// </summary>
        public const string SAL_SC_MatCustList = "SAL_SC_MatCustList";

        /// <summary>
        /// 物料-销售代表-默认销售渠道
        /// </summary>
        public const string SAL_SC_SalerMaterial = "SAL_SC_SalerMat";

        /// <summary>
        /// 物料-销售代表-默认销售渠道 编辑
        /// </summary>
        public const string SAL_SC_SalerMatEdit = "SAL_SC_SalerMatEdit";

        /// <summary>
        /// 销售代表-物料-默认销售渠道 编辑
        /// </summary>
        public const string SAL_SC_MaterialSalerEdit = "SAL_SC_MaterialSalerEdit";

        /// <summary>
        /// 物料-销售代表-默认销售渠道列表 
        /// </summary>
        public const string SAL_SC_SalerMatList = "SAL_SC_SalerMatList";

        /// <summary>
        /// 销售代表-客户-默认销售渠道
        /// </summary>
        public const string SAL_SC_SalerCustomer = "SAL_SC_SalerCust";

        /// <summary>
        /// 销售代表-客户-默认销售渠道修改
        /// </summary>
        public const string SAL_SC_SalerCustEdit = "SAL_SC_SalerCustEdit";

        /// <summary>
        /// 销售代表-客户-默认销售渠道修改
        /// </summary>
        public const string SAL_SC_CustomerSalerEdit = "SAL_SC_CustomerSalerEdit";

        /// <summary>
        /// 销售代表-客户-默认销售渠道列表
        /// </summary>
        public const string SAL_SC_SalerCustList = "SAL_SC_SalerCustList";

        /// <summary>
        /// 销售报价单
        /// </summary>
        public const string SAL_QUOTATION = "SAL_QUOTATION";

        /// <summary>
        /// 外销报价单
        /// </summary>
        public const string SAL_XQUOTATION = "SAL_XQUOTATION";

        /// <summary>
        /// 销售订单
        /// </summary>
        public const string SAL_ORDER = "SAL_SaleOrder";
        /// <summary>
        /// 销售订单变更单
        /// </summary>
        public const string SAL_ORDERCHANGE = "SAL_SaleOrderChange";
        /// <summary>
        /// 外销订单
        /// </summary>
        public const string SAL_XORDER = "SAL_XORDER";

        /// <summary>
        /// 销售价目单
        /// </summary>
        public const string SAL_PRICECATEGORY = "BD_SAL_PriceList";

        /// <summary>
        /// 销售折扣表
        /// </summary>
        public const string SAL_DISCOUNTLIST = "BD_SAL_DiscountList";

        /// <summary>
        /// 调价单
        /// </summary>
        public const string SAL_ADJUSTPRICE = "SAL_ADJUSTPRICE";

        /// <summary>
        /// 普通发货单
        /// </summary>
        public const string SAL_OUTSTOCK = "SAL_OUTSTOCK";

        /// <summary>
        /// 销售初始出库
        /// </summary>
        public const string SAL_INITOUTSTOCK = "SAL_INITOUTSTOCK";

        /// <summary>
        /// 退货单
        /// </summary>
        public const string SAL_RETURNSTOCK = "SAL_RETURNSTOCK";

        /// <summary>
        /// 作废特价清单
        /// </summary>
        public const string SAL_InvalidPriceList = "SAL_InvalidPriceList";

        /// <summary>
        /// 销售作废特价表
        /// </summary>
        public const string SAL_SpecInvalidPrice = "SAL_SpecInvalidPrice";

        /// <summary>
        /// 发货通知
        /// </summary>
        public const string SAL_DeliveryNotice = "SAL_DELIVERYNOTICE";

        /// <summary>
        /// 退货通知
        /// </summary>
        public const string SAL_RETURNNOTICE = "SAL_RETURNNOTICE";

        /// <summary>
        /// 发货通知数量查询
        /// </summary>
        public const string SAL_DNoticeQueryQty = "Sal_DNoticeQueryQty";

        /// <summary>
        /// 按发货组织查询
        /// </summary>
        public const string SAL_IssuedOrgQuery = "SAL_IssuedOrgQuery";

        /// <summary>
        /// 客户-物料映射
        /// </summary>
        public const string SAL_CustMatMapping = "SAL_CustMatMapping";

        /// <summary>
        /// 销售价格系统参数
        /// </summary>
        public const string SAL_PriceSysParameter = "SAL_PriceSysParameter";

        /// <summary>
        /// 订单发货情况跟踪查询
        /// </summary>
        public const string Sal_OrderDeliveryPlanQuery = "Sal_OrderDeliveryPlanQuery";

        /// <summary>
        /// 寄售结算单
        /// </summary>
        public const string SAL_ConsignmentSettle = "SAL_ConsignmentSettle";

        #region  报表

        /// <summary>
        /// 销售排行表
        /// </summary>
        public const string  SAL_RPT_SaleRankingList = "SAL_RPT_SaleRankingList";
        #endregion
        #region 销售业务汇总表
        
        /// <summary>
        /// 盈利分析明细表
        /// </summary>
        public const string Sal_ProfitAnalyse = "Sal_ProfitAnalyse";
        #endregion

        /// <summary>
        /// 快递面单
        /// </summary>
        public const string SAL_KuaidiBill = "SAL_KuaidiBill";

        /// <summary>
        /// 物流信息
        /// </summary>
        public const string SAL_LogisticsInfo = "SAL_LogisticsInfo";

        /// <summary>
        /// 客户价值评价结论
        /// </summary>
        public const string SAL_CustValueResult = "SAL_CustValueResult";

        /// <summary>
        /// OEMBOM表
        /// </summary>
        public const string SAL_OEMBOM = "SAL_OEMBOM";

        /// <summary>
        /// 消耗结转核销单
        /// </summary>
        public const string SAL_ConsignTransferWriteOff = "SAL_ConsignTransferWriteOff";

        /// <summary>
        /// 消耗结转退货单
        /// </summary>
        public const string SAL_ConsignTransferReturn = "SAL_ConsignTransferReturn";
        #endregion

        #region 信用管理
        /// <summary>
        /// 信用系统参数
        /// </summary>
        public const string CRE_SystemParameter = "CRE_SystemParameter";

        /// <summary>
        /// 特批规则
        /// </summary>
        public const string CRE_SpecPermission = "CRE_SpecPermission";

        /// <summary>
        /// 重算初始化
        /// </summary>
        public const string CRE_ReCalInit = "CRE_ReCalInit";

        /// <summary>
        /// 信用重算清单
        /// </summary>
        public const string CRE_ReCalCreditList = "CRE_ReCalCreditList";

        /// <summary>
        /// 月度统计控制
        /// </summary>
        public const string CRE_MonthControl = "Cre_MonthControl";

        /// <summary>
        /// 信用业务检查项
        /// </summary>
        public const string CRE_CheckRule = "CRE_CheckRule";

        /// <summary>
        /// 正式信用信息档案
        /// </summary>
        public const string CRE_CustArchives = "CRE_CustArchives";

        /// <summary>
        /// 临时信用信息档案
        /// </summary>
        public const string CRE_TmpCustArchives = "CRE_TmpCustArchives";

        /// <summary>
        /// 月度信用变动
        /// </summary>
        public const string CRE_CreditChange= "CRE_CreditChange";

        /// <summary>
        /// 信用重算结果
        /// </summary>
        public const string CRE_ReCalResult= "CRE_ReCalResult";

        /// <summary>
        /// 客户信用信息查询
        /// </summary>
        public const string CRE_Rpt_CreditInfo= "CRE_Rpt_CreditInfo";

        /// <summary>
        /// 重算过滤设置
        /// </summary>
        public const string CRE_RecalFilter= "CRE_RecalFilter";

        /// <summary>
        /// 重算业务设置
        /// </summary>
        public const string CRE_ReCalSet= "CRE_ReCalSet";

        /// <summary>
        /// 信用档案考评
        /// </summary>
        public const string CRE_Gade= "CRE_Gade";

        /// <summary>
        /// 信用评估指标
        /// </summary>
        public const string CRE_EvaluateIndex= "CRE_EvaluateIndex";

        /// <summary>
        /// 信用评分表
        /// </summary>
        public const string CRE_ScoringTable= "CRE_ScoringTable";

        /// <summary>
        /// 信用档案批量修改
        /// </summary>
        public const string CRE_CreArchBatchEdit= "CRE_CreArchBatchEdit";

        /// <summary>
        /// 信用额度调拨单列表
        /// </summary>
        public const string CRE_BalTransferList = "CRE_BalTransferList";
        
        /// <summary>
        /// 信用额度调拨单
        /// </summary>
        public const string CRE_BalanceTransfer = "CRE_BalanceTransfer";

        #endregion

        #region 第三方集成单据
        /// <summary>
        /// Third-party integration return-material bill. Its key starts with "SP_", while the
        /// constant name uses "Sp", so callers must compare against the value, not the name. This
        /// is a C# const, so the string is copied into every assembly that uses it at compile time.
        /// Changing it means recompiling those assemblies, or they will keep the old key.
        /// </summary>
        public const string SpReturnMtrlBill = "SP_ReturnMtrl";

        /// <summary>
        /// Third-party integration pick-material bill. It follows the same "SP_" prefix as the
        /// return-material key above. The value and name differ only in case and the "Bill" suffix.
        /// </summary>
        public const string SpPickMtrlBill = "SP_PickMtrl";

        /// <summary>
        /// Third-party integration in-stock bill. The key "SP_InStock" uses mixed case after the
        /// prefix.
        /// </summary>
        public const string SpInStockBill = "SP_InStock";

        /// <summary>
        /// Third-party integration out-stock bill. Unlike its three neighbours, this key is upper
        /// case after the prefix ("SP_OUTSTOCK"). Keep it exactly as written, since modules refer
        /// to each form by this one agreed string.
        /// </summary>
        public const string SpOutStockBill = "SP_OUTSTOCK";
        #endregion

        #region 库存管理
        /// <summary>
        /// 初始化
        /// </summary>
        public const string STK_INIT = "STK_Init";

        /// <summary>
        /// 库存账
        /// </summary>
        public const string STK_ACCOUNT = "STK_Account";

        /// <summary>
        /// 库存单据领域项目
        /// </summary>
        public const string STK_InventoryQuery = "STK_InventoryQuery";

        /// <summary>
        /// 即时库存表
        /// </summary>
        public const string STK_Inventory = "STK_Inventory";

        /// <summary>
        /// 库存系统参数
        /// </summary>
        public const string STK_StockParameter = "STK_StockParameter";

        /// <summary>
        /// 库存锁库操作
        /// </summary>
        public const string STK_LockStockBill = "STK_LockStockOperate";

        /// <summary>
        /// 即时库存信息单
        /// </summary>
        public const string STK_LockInventoryBill = "STK_InventoryLock";

        /// <summary>
        /// 库存锁设置
        /// </summary>
        public const string STK_LOCKSETTING = "STK_LockSetting";

        /// <summary>
        /// 期初日期
        /// </summary>
        public const string STK_StartDate = "StockStartDate";

        /// <summary>
        /// 销售锁库操作
        /// </summary>
        public const string SAL_LockOperateBill = "SAL_LockOperate";

        /// <summary>
        /// 销售解除锁库操作
        /// </summary>
        public const string Sal_UnlockOperateBill = "Sal_UnlockOperate";

        /// <summary>
        /// 库存解锁操作
        /// </summary>
        public const string STK_UnLockStockBill = "STK_UnLockStockOperate";

        /// <summary>
        /// 库存锁铺账表
        /// </summary>
        public const string STK_LockStock = "STK_LockStock";

        /// <summary>
        /// 库存锁操作日志表
        /// </summary>
        public const string STK_LockStockLog = "STK_LOCKSTOCKLOG";

        /// <summary>
        /// 批号实时库存查询
        /// </summary>
        public const string STK_LotQueryBill = "STK_LotQueryEdit";

        /// <summary>
        /// 盘点方案
        /// </summary>
        public const string STK_StockCountScheme = "STK_StockCountScheme";

        /// <summary>
        /// 盘点方案帐存筛选
        /// </summary>
        public const string STK_StkCountSchemeFilterFileds = "STK_StkCountSchemeFilterFileds";

        /// <summary>
        /// 盘点录入表
        /// </summary>
        public const string STK_StockCountInput = "STK_StockCountInput";

        /// <summary>
        /// 帐存盘点表
        /// </summary>
        public const string STK_StockCountData = "STK_StockCountData";

        /// <summary>
        /// 盘盈单
        /// </summary>
        public const string STK_StockCountGain = "STK_StockCountGain";

        /// <summary>
        /// 盘亏单
        /// </summary>
        public const string STK_StockCountLoss = "STK_StockCountLoss";

        /// <summary>
        /// 直接调拨单
        /// </summary>
        public const string STK_TransferDirect = "STK_TransferDirect";

        /// <summary>
        /// 移库申请转入
        /// </summary>
        public const string STK_TRANSFERIN = "STK_TRANSFERIN";

        /// <summary>
        /// 移库申请转出
        /// </summary>
        public const string STK_TRANSFEROUT = "STK_TRANSFEROUT";

        /// <summary>
        /// 批号主档
        /// </summary>
        public const string BD_BatchMainFile = "BD_BatchMainFile";

        /// <summary>
        /// 序列号主档
        /// </summary>
        public const string BD_SerialMainFile = "BD_SerialMainFile";

        /// <summary>
        /// 批号档案
        /// </summary>
        public const string STK_LOTADJUST = "STK_LOTADJUST";

        /// <summary>
        /// 组装拆卸单
        /// </summary>
        public const string STK_AssembledApp = "STK_AssembledApp";
        /// <summary>
        /// 其它入库单
        /// </summary>
        public const string STK_MISCELLANEOUS = "STK_MISCELLANEOUS";

        /// <summary>
        /// 其它出库单
        /// </summary>
        public const string STK_MisDelivery = "STK_MisDelivery";

        /// <summary>
        /// 库存状态转换单
        /// </summary>
        public const string STK_StatusConvert= "STK_StatusConvert";

        /// <summary>
        /// 初始库存表
        /// </summary>
        public const string STK_InvInit = "STK_InvInit";

        /// <summary>
        /// 主辅库转换单
        /// </summary>
        public const string STK_StockConvert = "STK_StockConvert";

        /// <summary>
        /// 库存明细表
        /// </summary>
        public const string STK_StockDetailRpt = "STK_StockDetailRpt";

        /// <summary>
        /// 库存汇总表
        /// </summary>
        public const string STK_StockSummaryRpt = "STK_StockSummaryRpt";
        #region 质检管理

        /// <summary>
        /// 循环盘点表
        /// </summary>
        public const string STK_CycleCountTable = "STK_CycleCountTable";

        /// <summary>
        /// 循环盘点计划表
        /// </summary>
        public const string STK_CycleCountPlan = "STK_CycleCountPlan";

        /// <summary>
        /// OEM账套收料通知单
        /// </summary>
        public const string STK_OEMReceive = "STK_OEMReceive";

        /// <summary>
        /// OEM账套采购入库单
        /// </summary>
        public const string STK_OEMInStock = "STK_OEMInStock";

        /// <summary>
        /// OEM账套采购入库参数
        /// </summary>
        public const string STK_OEMInStockUserParam = "STK_OEMInStockUserParam";

        /// <summary>
        /// OEM账套采购退料单
        /// </summary>
        public const string STK_OEMInStockReturn = "STK_OEMInStockRETURN";

        /// <summary>
        /// 盘点结果
        /// </summary>
        public const string STK_InvCheckResult = "STK_InvCheckResult";

        /// <summary>
        /// 拆装参数表
        /// </summary>
        public const string AssembledAppUserParam = "AssembledAppUserParam";

        /// <summary>
        /// 批号编码规则
        /// </summary>
        public const string BD_LotCodeRule = "BD_LotCodeRule";


        #endregion

        #region 库存报表

        /// <summary>
        /// 呆料账龄分析表
        /// </summary>
        public const string STK_DullMaterialAnalysisRpt = "STK_DullMaterialAnalysisRpt";

        /// <summary>
        /// 生成备份表数据
        /// </summary>
        public const string STK_BACKRESTDATATABLE = "STK_BackRestDataTable";

        /// <summary>
        /// 删除备份表数据
        /// </summary>
        public const string STK_DELETEBACKTABLEDATA = "STK_DeleteBackTableData";

        /// <summary>
        /// 库存调整单
        /// </summary>
        public const string STK_INVENTORYADJUST = "STK_InventoryAdjust";

        /// <summary>
        /// 备料申请单
        /// </summary>
        public const string STK_OutStockApply = "STK_OutStockApply";

        /// <summary>
        /// 库存检查明细
        /// </summary>
        public const string STK_InvCheckDetailMessage = "STK_InvCheckDetailMessage";

        /// <summary>
        /// 供货情况及库存表
        /// </summary>
        public const string STK_GetGyStock = "STK_GETGYSTOCK";

        /// <summary>
        /// 凭证生成插件
        /// </summary>
        public const string STK_AccountParaPlugIns = "STK_AccountParaPlugIns";

        /// <summary>
        /// 财务凭证参数设置
        /// </summary>
        public const string STK_AccountUserParaSetting = "STK_AccountUserParaSetting";

        /// <summary>
        /// 出入库盘点报表
        /// </summary>
        public const string STK_InvSumQuery = "STK_InvSumQuery";

        #endregion

        /// <summary>
        /// 移库申请单
        /// </summary>
        public const string STK_TRANSFERAPPLY = "STK_TRANSFERAPPLY";

        /// <summary>
        /// oem账套字段设置
        /// </summary>
        public const string STK_OEMFIELDCONSET = "STK_OEMSOURFIELDSET";

        #endregion                      

        /// <summary>
        /// 盘点调整单
        /// </summary>
        public const string WMS_WMSINVCHECKRESULT = "WMS_WMSInvCheckResult";

        #region 销售供应链协同

        /// <summary>
        /// 询价通知
        /// </summary>
        public const string SVM_InquiryBill = "SVM_InquiryBill";

        /// <summary>
        /// 报价单查询
        /// </summary>
        public const string SVM_QuoteBill = "SVM_QuoteBill";

        /// <summary>
        /// 业务通知单
        /// </summary>
        public const string SVM_BusinessBulletin = "SVM_BusinessBulletin";

        #endregion

        #region 采购供应链协同 供应商门户标识

        /// <summary>
        /// 询价单
        /// </summary>
        public const string SCP_InquiryBill = "SCP_InquiryBill";

        /// <summary>
        /// 报价单
        /// </summary>
        public const string SCP_QuoteBill = "SCP_QuoteBill";

        /// <summary>
        /// 业务通知单
        /// </summary>
        public const string SCP_BusinessBulletin = "SCP_BusinessBulletin";

        /// <summary>
        /// 采购订单跟踪表
        /// </summary>
        public const string SCP_POOrderTrace = "SCP_POOrderTrace";

        /// <summary>
        /// 采购订单明细表
        /// </summary>
        public const string SCP_PurchaseOrderDetailRpt = "SCP_PurchaseOrderDetailRpt";

        /// <summary>
        /// 收货通知单
        /// </summary>
        public const string SCP_ReceiveBill = "SCP_ReceiveBill";

        /// <summary>
        /// 采购订单
        /// </summary>
        public const string SCP_PurchaseOrder = "SCP_PurchaseOrder";

        /// <summary>
        /// 采购订单变更单
        /// </summary>
        public const string SCP_POChange = "SCP_POChange";

        /// <summary>
        /// 供应商档案
        /// </summary>
        public const string SCP_SupReg = "SCP_SupReg";

        /// <summary>
        /// 供应商应付信息
        /// </summary>
        public const string SCP_Payable = "SCP_Payable";

        /// <summary>
        /// 采购入库
        /// </summary>
        public const string SCP_InStock = "SCP_InStock";

        /// <summary>
        /// 采购退料申请
        /// </summary>
        public const string SCP_MRB = "SCP_MRB";

        /// <summary>
        /// 采购物料申请
        /// </summary>
        public const string SCP_MRAPP = "SCP_MRAPP";

        /// <summary>
        /// 质检单
        /// </summary>
        public const string SCP_InspectBill = "SCP_InspectBill";

        /// <summary>
        /// 采购对账单
        /// </summary>
        public const string SCP_ReconciliationBill = "SCP_ReconciliationBill";

        /// <summary>
        /// 询价通知
        /// </summary>
        public const string SCP_MobInquiryBillList = "SCP_MobInquiryBillList";

        /// <summary>
        /// 报价单查询
        /// </summary>
        public const string SCP_MobQuoteBillList = "SCP_MobQuoteBillList";

        /// <summary>
        /// 收料通知单
        /// </summary>
        public const string SCP_MobReceiveBillList = "SCP_MobReceiveBillList";

        /// <summary>
        /// 订单管理
        /// </summary>
        public const string SCP_MobPurchaseOrderList = "SCP_MobPurchaseOrderList";

        /// <summary>
        /// 工作流单据查看
        /// </summary>
        public const string SCP_WFBillDetail = "SCP_WFBillDetail";

        /// <summary>
        /// 零散新建表单
        /// </summary>
        public const string SCP_MobDetailsEdit = "SCP_MobDetailsEdit";

        /// <summary>
        /// 对账
        /// </summary>
        public const string SCP_MobSOA = "SCP_MobSOA";

        /// <summary>
        /// 消息中心
        /// </summary>
        public const string SCP_MobMessageCenter = "SCP_MobMessageCenter";

        /// <summary>
        /// 业务通知
        /// </summary>
        public const string SCP_MobBulletinEdit = "SCP_MobBulletinEdit";

        /// <summary>
        /// 单据操作
        /// </summary>
        public const string SCP_MobBillOperationEdit = "SCP_MobBillOperationEdit";
        /// <summary>
        /// 暂存
        /// </summary>
        public const string SCP_MobTempBill = "SCP_MobTempBill";


        #endregion

        #region 财务核算

        /// <summary>
        /// 财务核算--结算
        /// </summary>
        public const string IOS_Settlement = "IOS_Settlement";

        /// <summary>
        /// 财务核算--应付核销
        /// </summary>
        public const string IOS_APSettlement = "IOS_APSettlement";

        /// <summary>
        /// 财务核算--应收核销
        /// </summary>
        public const string IOS_ARSettlement = "IOS_ARSettlement";

        /// <summary>
        /// 财务核算--应付核销表（费用）
        /// </summary>
        public const string IOS_APSettlementExp = "IOS_APSettlementExp";

        /// <summary>
        /// 财务核算--应收核销表（费用）
        /// </summary>
        public const string IOS_ARSettlementExp = "IOS_ARSettlementExp";

        /// <summary>
        /// 财务核算--应付核销表（固资）
        /// </summary>
        public const string IOS_APSettlementFA = "IOS_APSettlementFA";

        /// <summary>
        /// 财务核算--应收核销表（固资）
        /// </summary>
        public const string IOS_ARSettlementFA = "IOS_ARSettlementFA";

        /// <summary>
        /// 财务核算--结算清单
        /// </summary>
        public const string IOS_SettleTranLst = "IOS_SettleTranLst";

        /// <summary>
        /// 财务核算--核销关系查询
        /// </summary>
        public const string IOS_SettleRelation = "IOS_SettleRelation";

        /// <summary>
        /// 财务核算--核销类型核销信息设置
        /// </summary>
        public const string IOS_PriceList = "IOS_PriceList";

        /// <summary>
        /// 财务核算--生成结算
        /// </summary>
        public const string IOS_CreateSettle = "IOS_CreateSettle";

        /// <summary>
        /// 财务核算--定时核销信息
        /// </summary>
        public const string IOS_ScheduleSettleInfo = "IOS_ScheduleSettleInfo";

        /// <summary>
        /// 财务核算--对账结果详细页面
        /// </summary>
        public const string IOS_CloseAccountCheckResultDetail = "IOS_CloseAccountCheckResultDetail";

        /// <summary>
        /// 财务核算--财务核算参数
        /// </summary>
        public const string IOS_SystemParameter = "IOS_SystemParameter";

        #endregion

        #region 采购寻源协同

        /// <summary>
        /// 采购寻源协同 -- 系统参数
        /// </summary>
        public const string CP_SystemParameter = "CP_SYSTEMPARAMETER";

        /// <summary>
        /// 商品发布单
        /// </summary>
        public const string CP_GoodsPublishBill = "CP_GoodsPublishBill";

        /// <summary>
        /// 商品发布单
        /// </summary>
        public const string CP_GoodsPublishBase = "CP_GoodsPublishBase";

        /// <summary>
        /// 商品发布单
        /// </summary>
        public const string CP_GoodsPublishList = "CP_GoodsPublishList";

        /// <summary>
        /// 商品发布单
        /// </summary>
        public const string CP_GoodsPublishMat = "CP_GoodsPublishMat";

        /// <summary>
        /// 商品发布单
        /// </summary>
        public const string CP_GoodsPublishBatch = "CP_GoodsPublishBatch";

        /// <summary>
        /// 商品发布单
        /// </summary>
        public const string CP_GoodsPublishSelect = "CP_GoodsPublishSelect";

        /// <summary>
        /// 商品发布单
        /// </summary>
        public const string CP_GoodsBatchMaintenance = "CP_GoodsBatchMaintenance";

        /// <summary>
        /// 商品发布客户
        /// </summary>
        public const string CP_GoodsPublishCust = "CP_GoodsPublishCust";

        /// <summary>
        /// 商品档案
        /// </summary>
        public const string CP_MainGoods = "CP_MainGoods";

        /// <summary>
        /// 采购单
        /// </summary>
        public const string CP_MainBasket = "CP_MainBasket";

        /// <summary>
        /// 商品采购单
        /// </summary>
        public const string CP_GoodsBasket = "CP_GoodsBasket";

        /// <summary>
        /// 收藏列表
        /// </summary> 
        public const string CP_FavoriteGoodsBase = "CP_FavoriteGoodsBase";

        /// <summary>
        /// 收藏列表
        /// </summary> 
        public const string CP_FavoriteGoods = "CP_FavoriteGoods";

        /// <summary>
        /// 商品详细信息
        /// </summary> 
        public const string CP_GoodsDetailInfo = "CP_GoodsDetailInfo";

        /// <summary>
        /// 商品类别管理
        /// </summary> 
        public const string CP_GoodsType = "CP_GoodsType";

        /// <summary>
        /// 动态商品类别管理
        /// </summary> 
        public const string CP_GoodsTypeDynamic = "CP_GoodsTypeDynamic";

        /// <summary>
        /// 动态销售订单
        /// </summary> 
        public const string CP_DySaleOrder = "CP_DySaleOrder";

        /// <summary>
        /// 普通销售订单
        /// </summary> 
        public const string CP_SaleOrder = "CP_SaleOrder";

        /// <summary>
        /// 下单 
        /// </summary> 
        public const string CP_BBCOrder = "CP_BBCOrder";

        /// <summary>
        /// 数据维护 
        /// </summary> 
        public const string CP_DataMaintenance = "CP_DataMaintenance";

        /// <summary>
        ///  用户和角色管理
        /// </summary> 
        public const string CP_MyUsersAdmin = "CP_MyUsersAdmin";

        /// <summary>
        ///  我的账户 
        /// </summary> 
        public const string CP_MyUsersNormal = "CP_MyUsersNormal";

        /// <summary>
        ///  新建用户
        /// </summary> 
        public const string CP_NewUser = "CP_NewUser";

        /// <summary>
        /// 角色管理
        /// </summary> 
        public const string CP_RoleManagement = "CP_RoleManagement";

        /// <summary>
        /// 角色
        /// </summary> 
        public const string CP_Role = "CP_Role";

        /// <summary>
        /// 许可权辅导员
        /// </summary> 
        public const string CP_PermissionsEntry = "CP_PermissionsEntry";

        /// <summary>
        /// 角色许可权
        /// </summary> 
        public const string CP_RolePermissions = "CP_RolePermissions";

        /// <summary>
        /// 员工管理
        /// </summary> 
        public const string CP_Users = "CP_Users";

        /// <summary>
        /// 用户
        /// </summary> 
        public const string CP_User = "CP_User";

        /// <summary>
        /// 员工信息
        /// </summary> 
        public const string CP_UserInfo = "CP_UserInfo";

        /// <summary>
        /// 信息报表
        /// </summary> 
        public const string CP_InfoReport = "CP_InfoReport";

        /// <summary>
        /// 角色管理
        /// </summary> 
        public const string CP_UserRole = "CP_UserRole";

        /// <summary>
        /// 修改密码
        /// </summary> 
        public const string CP_ChangePassword = "CP_ChangePassword";

        /// <summary>
        /// 档期方案
        /// </summary> 
        public const string CP_ToGoodsScheme = "CP_ToGoodsScheme";

        /// <summary>
        /// 动态发布方案
        /// </summary> 
        public const string CP_DyGoodsPlan = "CP_DyGoodsPlan";

        /// <summary>
        /// 库存余额
        /// </summary> 
        public const string CP_StockBalances = "CP_StockBalances";

        /// <summary>
        /// 新建角色
        /// </summary> 
        public const string CP_AddNewRole = "CP_AddNewRole";

        /// <summary>
        /// 新建用户
        /// </summary> 
        public const string CP_AddNewUsers = "CP_AddNewUsers";

        /// <summary>
        /// 库存余额明细
        /// </summary> 
        public const string CP_StockBalancesList = "CP_StockBalancesList";

        /// <summary>
        /// 角色管理
        /// </summary> 
        public const string CP_NewRole = "CP_NewRole";

        #endregion

        #region 供应链平台
        #region 分销管理
        /// <summary>
        /// 分销订单
        /// </summary> 
        public const string DRP_DistributionOrder = "DRP_DistributionOrder";

        /// <summary>
        /// 分销订货视图
        /// </summary> 
        public const string DRP_DistributionView = "DRP_DistributionView";

        /// <summary>
        /// 分销渠道
        /// </summary> 
        public const string DRP_Channel = "DRP_Channel";

        /// <summary>
        /// 订货申请单
        /// </summary> 
        public const string DRP_NeedApplication = "DRP_NeedApplication";

        /// <summary>
        /// 订货计算取数日志
        /// </summary> 
        public const string DRP_CalOrderLog = "DRP_CalOrderLog";

        /// <summary>
        /// 库存信息查询
        /// </summary> 
        public const string DRP_StockInfoQuery = "DRP_StockInfoQuery";

        /// <summary>
        /// 订货来源信息查询
        /// </summary> 
        public const string DRP_OrderSourceQuery = "DRP_OrderSourceQuery";

        /// <summary>
        /// 下订单清单
        /// </summary> 
        public const string DRP_ReleaseOrder = "DRP_ReleaseOrder";

        /// <summary>
        /// 渠道图表
        /// </summary> 
        public const string DRP_ChannelChart = "DRP_ChannelChart";

        /// <summary>
        /// 计算订货
        /// </summary> 
        public const string DRP_CalculateOrder = "DRP_CalculateOrder";

        /// <summary>
        /// 订货中心
        /// </summary> 
        public const string DRP_OrderCenter = "DRP_OrderCenter";

        /// <summary>
        /// 分销系统参数
        /// </summary> 
        public const string DRP_SysParameter = "DRP_SysParameter";

        /// <summary>
        /// 分销供应方信息选物料
        /// </summary> 
        public const string DRP_DisSelectOrder = "DRP_DisSelectOrder";

        /// <summary>
        /// 分销可供库存方信息选物料
        /// </summary> 
        public const string DRP_DisSelectStock = "DRP_DisSelectStock";

        /// <summary>
        /// 分销供货录入
        /// </summary> 
        public const string DRP_DisInput = "DRP_DisInput";

        /// <summary>
        /// 分销库存可供单
        /// </summary> 
        public const string DRP_DistributionBill = "DRP_DistributionBill";

        /// <summary>
        /// 分销中心
        /// </summary> 
        public const string DRP_DistributionCente = "DRP_DistributionCente";

        /// <summary>
        /// 分销物料扩展信息
        /// </summary> 
        public const string DRP_MatExtendEdit = "DRP_MatExtendEdit";

        /// <summary>
        /// 分销物料扩展信息列表
        /// </summary> 
        public const string DRP_MatExtendList = "DRP_MatExtendList";

        /// <summary>
        /// 分销网络设置
        /// </summary> 
        public const string DRP_DistributionNetworkEdit = "DRP_DistributionNetworkEdit";

        /// <summary>
        /// 分销网络设置子页
        /// </summary> 
        public const string DRP_DistributionNetworkSubEdit = "DRP_DistributionNetwork";

        /// <summary>
        /// 分销单表
        /// </summary> 
        public const string DRP_DistributeOfBill = "DRP_DistributeOfBill";

        /// <summary>
        /// 待处理平台
        /// </summary> 
        public const string DRP_NeedProcessPlatform = "DRP_NeedProcessPlatform";

        /// <summary>
        /// 重点跟踪清单
        /// </summary> 
        public const string DRP_NEEDFOCUSON = "DRP_NeedFocusOn";

        /// <summary>
        /// 再订货单
        /// </summary> 
        public const string DRP_ReOrderBill = "DRP_ReOrderBill";

        /// <summary>
        /// 再订货管理模式
        /// </summary> 
        public const string DRP_REORDERMODE = "DRP_REORDERMODE";

        /// <summary>
        /// 组织分支机构
        /// </summary> 
        public const string DRP_ORGBRANCH = "DRP_OrgBranch";
        #endregion
        #region 数据集成平台

        /// <summary>
        /// 业务数据同步配置表单标识
        /// </summary>
        public const string CPCM_BusinessDataSynSetting = "CPCM_BUSINESSDATASYNSETTING";
        /// <summary>
        /// 基础数据同步配置表单标识
        /// </summary>
        public const string CPCM_BaseDataSynSetting = "CPCM_BASEDATASYNSETTING";

        /// <summary>
        /// Automatic synchronisation setting for the data integration platform. The two sync
        /// settings above use all-upper-case values. This key keeps the mixed case of its constant
        /// name, so do not normalise it to match them.
        /// </summary>
        public const string CPCM_AutoSynSetting = "CPCM_AutoSynSetting";

        //快递100对应自动识别单据信息
        public const string BD_KD100Parameter = "BD_KD100Parameter";

        #endregion
        #endregion

        #region 委外管理

        /// <summary>
        /// 委外订单
        /// </summary>
        public const string SUB_SUBREQORDER = "SUB_SUBREQORDER";

        /// <summary>
        /// 委外发料通知单
        /// </summary>
        public const string SUB_PickMtrl = "SUB_PickMtrl";

        /// <summary>
        /// 委外订单退补通知单
        /// </summary>
        public const string SUB_RETURNMTRL = "SUB_RETURNMTRL";
        /// <summary>
        /// 委外加工补料单
        /// </summary>
        public const string SUB_FEEDMTRL = "SUB_FEEDMTRL";

        #endregion

        #region 生产管理

        /// <summary>
        /// 预测单
        /// </summary>
        public const string PLN_FORECAST = "PLN_FORECAST";

        /// <summary>
        /// 计划订单
        /// </summary>
        public const string PLN_PLANORDER = "PLN_PLANORDER";

        /// <summary>
        /// 生产订单
        /// </summary>
        public const string PRD_MO = "PRD_MO";

        /// <summary>
        /// 生产领料单
        /// </summary>
        public const string PRD_PickMtrl = "PRD_PickMtrl";

        /// <summary>
        /// 生产退料单
        /// </summary>
        public const string PRD_RETURNMTRL = "PRD_RETURNMTRL";
        /// <summary>
        /// 生产补料单
        /// </summary>
        public const string PRD_FeedMtrl = "PRD_FeedMtrl";

        #endregion

        #region 应收应付系统
        /// <summary>
        /// 应收单
        /// </summary>
        public const string AR_receivable = "AR_receivable";

        /// <summary>
        /// 应付单
        /// </summary>
        public const string AP_Payable = "AP_Payable";

        /// <summary>
        /// 付款单
        /// </summary>
        public const string AP_PayBill = "AP_PAYBILL";

        /// <summary>
        /// 采购发票
        /// </summary>
        public const string IV_PurchaseOC = "IV_PURCHASEOC";
        /// <summary>
        /// 采购发票(专)
        /// </summary>
        public const string IV_PurchaseIC = "IV_PURCHASEIC";


        /// <summary>
        /// 收款单
        /// </summary>
        public const string AR_RECEIVEBILL = "AR_RECEIVEBILL";

        /// <summary>
        /// 退款单
        /// </summary>
        public const string AR_REFUNDBILL = "AR_REFUNDBILL";

        /// <summary>
        /// 单据税改系统参数
        /// </summary>
        public const string TaxMixSystemParameter = "EnalbeTaxMixSystemParameter";
        #endregion

        #region 协同管理--费用申请单
        /// <summary>
        /// Expense requisition form used by collaboration management. The value is identical to the
        /// constant name. It is a separate key from the MEM_ expense request and reimbursement
        /// forms declared later.
        /// </summary>
        public const string FA_REQUISITION = "FA_REQUISITION";

        #endregion

        #region 促销管理

        #region 促销配比设置
        /// <summary>
        /// 促销配比
        /// </summary>
        public const string SPM_PromotionMatch = "SPM_PromotionMatch";

        /// <summary>
        /// 促销配比明细
        /// </summary>
        public const string SPM_PromotionMatchDetail = "SPM_PromotionMatchDetail";
        #endregion

        #region 促销参数设置
        /// <summary>
        /// 促销参数设置
        /// </summary>
        public const string SPM_SysParameter = "SPM_SysParameter";
        #endregion

        #region 促销评估清单查询

        /// <summary>
        /// 促销评估清单查询
        /// </summary>
        public const string K_SPM_PromotionAppraiseList = "K_SPM_PromotionAppraiseList";
        #endregion


        #region 促销评估
        /// <summary>
        /// 促销评估
        /// </summary>
        public const string SPM_PromotionAppraise = "SPM_PromotionAppraise";
        #endregion

        #region 促销方式
        /// <summary>
        /// 促销方式
        /// </summary>
        public const string SPM_PromotionWay = "SPM_PromotionWay";
        #endregion

        #region 促销类型
        /// <summary>
        /// 促销类型
        /// </summary>
        public const string SPM_PromotionType = "SPM_PromotionType";
        #endregion

        #region 促销方法
        /// <summary>
        /// 促销方法
        /// </summary>
        public const string SPM_PromotionMode = "SPM_PromotionMode";
        #endregion

        #region 促销申请
        /// <summary>
        /// 促销申请
        /// </summary>
        public const string SPM_PromotionApply = "SPM_PromotionApply";
        #endregion

        #region 促销政策
        /// <summary>
        /// 促销政策
        /// </summary>
        public const string SPM_PromotionPolicy = "SPM_PromotionPolicy";

        /// <summary>
        /// 查看历史费用
        /// </summary>
        public const string SPM_ViewHistoryCost = "SPM_ViewHistoryCost";

        #endregion

        #region 促销计提
        /// <summary>
        /// 促销计提
        /// </summary>
        public const string SPM_PromotionCount = "SPM_PromotionCount";
        #endregion

        #region 返利计提
        /// <summary>
        /// 返利模式
        /// </summary>
        public const string RPM_RPMode = "RPM_RPMode";

        /// <summary>
        /// 返利政策
        /// </summary>
        public const string RPM_RPPolicy = "RPM_RPPolicy";

        /// <summary>
        /// 返利周期
        /// </summary>
        public const string RPM_RPCycle = "RPM_RPCycle";

        /// <summary>
        /// 返利类型
        /// </summary>
        public const string RPM_RPTYPE = "RPM_RPTYPE";

        /// <summary>
        /// 返利计提方式
        /// </summary>
        public const string RPM_ReturnProfitWay = "RPM_ReturnProfitWay";

        /// <summary>
        /// 返利对账
        /// </summary>
        public const string RPM_RPStatements = "RPM_RPStatements";

        /// <summary>
        /// 返利销售数据准备
        /// </summary>
        public const string RPM_RPSaleDataReady= "RPM_RPSaleDataReady";

        /// <summary>
        /// 返利统计政策选择
        /// </summary>
        public const string RPM_RPCountPolicySelect = "RPM_RPCountPolicySelect";

        /// <summary>
        /// 返利计提平台
        /// </summary>
        public const string RPM_RPCalcPlatform = "RPM_RPCalcPlatform";

        /// <summary>
        /// 返利账户余额表
        /// </summary>
        public const string RPM_AccountBalance = "RPM_AccountBalance";

        /// <summary>
        /// 返利账户单批量修改页面
        /// </summary>
        public const string RPM_BatchUpdateAccount = "RPM_BatchUpdateAccount";

        /// <summary>
        /// 返利账户余额表-余额修改页面
        /// </summary>
        public const string RPM_AccountUpdateDetail = "RPM_AccountUpdateDetail";

        /// <summary>
        /// 返利账户余额表-查看账户余额明细
        /// </summary>
        public const string RPM_ViewAccountBalanceDetail = "RPM_ViewAccountBalanceDetail";

        /// <summary>
        /// 返利返利账户
        /// </summary>
        public const string RPM_Account = "RPM_Account";

        /// <summary>
        /// 返利系统参数
        /// </summary>
        public const string RPMSystemParameter = "RPMSystemParameter";

        /// <summary>
        /// 返利账户余额规则
        /// </summary>
        public const string RPM_AccountBalanceRule = "RPM_AccountBalanceRule";

        /// <summary>
        /// 返利单据设置
        /// </summary>
        public const string RPM_RebateBillSet = "RPM_RebateBillSet";

        /// <summary>
        /// 返利计提依据单
        /// </summary>
        public const string RPM_RpBasiseBill = "RPM_RpBasiseBill";

        #endregion

        #endregion

        #region 销售移动产品
        /// <summary>
        /// 销售服务一部移动标识-多组织选择
        /// </summary>
        public const string Mob_MultiSelectOrg = "Sal_MobileMultiSelectOrg";

        /// <summary>
        /// 销售服务一部移动标识-切换业务组织
        /// </summary>
        public const string Mob_ChangeOrg = "Sal_MobileChangeOrg";

        /// <summary>
        /// 销售服务一部移动标识-业务组织
        /// </summary>
        public const string Mob_FuncOrg = "Sal_MobileFuncOrg";

        /// <summary>
        /// 销售服务一部移动标识-铺货
        /// </summary>
        public const string Mob_PlaceOrder = "Sal_MobilePlaceOrder";

        /// <summary>
        /// 销售服务一部移动标识-查找物料
        /// </summary>
        public const string Mob_FindMaterial = "Sal_MobFindMaterial";

        /// <summary>
        /// 销售服务一部移动标识-加入购物车
        /// </summary>
        public const string Mob_AddCart = "Sal_MobileAddCart";

        /// <summary>
        /// 销售服务一部移动标识-购物车
        /// </summary>
        public const string Mob_ShopCart = "Sal_MobileShopCart";

        /// <summary>
        /// 销售服务一部移动标识-价格查询
        /// </summary>
        public const string Mob_PriceList = "Sal_MobilePriceList";

        /// <summary>
        /// 销售服务一部移动标识-客户查询
        /// </summary>
        public const string Mob_SelectCust = "Sal_MobileCustomer";

        /// <summary>
        /// 销售服务一部移动标识-铺货成功页
        /// </summary>
        public const string Mob_PlaceOrderSuc = "Sal_MobilePlaOrdSuc";

        /// <summary>
        /// 销售服务一部移动标识-客户销售分析
        /// </summary>
        public const string Mob_CustomerSalesAnalysis = "Sal_MobileCustomerSalesAnalysis";

        /// <summary>
        /// 销售服务一部移动标识-客户类型分析
        /// </summary>
        public const string Mob_CustomerTypeAnalysis = "Sal_MobileCustomerTypeAnalysis";

        /// <summary>
        /// 销售服务一部移动标识-畅销商品排行
        /// </summary>
        public const string Mob_BestSellerRanking = "Sal_MobileBestSellerRanking";

        /// <summary>
        /// 销售服务一部移动标识-经营盈利分析
        /// </summary>
        public const string Mob_OperationProfitAnalysis = "Sal_MobileOperationProfitAnalysis";

        /// <summary>
        /// 销售服务一部移动标识-经营KPI
        /// </summary>
        public const string Mob_OperatingKPI = "KD_Sal_MobileOperatingKPI";

        /// <summary>
        /// 销售服务一部移动标识-经营分析
        /// </summary>
        public const string Mob_BusinessAnalysis = "KD_Sal_MobileBusinessAnalysis";

        /// <summary>
        /// 销售服务一部移动标识-订单跟踪
        /// </summary>
        public const string Mob_OrderTrace = "KD_Sal_MobileOrderTrace";

        /// <summary>
        /// 销售服务一部移动标识-移动助手
        /// </summary>
        public const string Mob_Assistant = "KD_Sal_MobileAssistant";

        /// <summary>
        /// 销售服务一部移动标识-我的订单
        /// </summary>
        public const string Mob_SaleOrder = "Sal_MobileSaleOrder";

        /// <summary>
        /// 销售服务一部移动标识-商品价格
        /// </summary>
        public const string Mob_GoodsPrice = "Sal_MobileGoodsPrice";

        /// <summary>
        /// 销售服务一部移动标识-订单价格查询
        /// </summary>
        public const string Mob_PriceSearch = "Sal_MobilePriceSearch";

        /// <summary>
        /// 销售服务一部移动标识-分仓库存
        /// </summary>
        public const string Mob_SumInventory = "SAL_MobileSumInv";

        /// <summary>
        /// 销售服务一部移动标识-库存查询
        /// </summary>
        public const string Mob_InventorySearch = "Sal_MobileInventorySearch";

        /// <summary>
        /// 销售服务一部移动标识-未签收的订单
        /// </summary>
        public const string Mob_UnRecOrder = "Sal_MobileUnRecOrder";

        /// <summary>
        /// 销售服务一部移动标识-待审核的订单
        /// </summary>
        public const string Mob_UnAuditOrder = "Sal_MobileUnAuditOrder";

        /// <summary>
        /// 销售服务一部移动标识-待出库的订单
        /// </summary>
        public const string Mob_UnDeliveryOrder = "Sal_MobileUnDeliveryOrder";

        /// <summary>
        /// 销售服务二部移动标识-新建客户
        /// </summary>
        public const string Mob_NewCustomerEdit = "Sal_NewMobileCustomerEdit";

        /// <summary>
        /// 销售服务二部移动标识-客户
        /// </summary>
        public const string Mob_NewCustomerList = "Sal_NewMobileCustomerList";

        /// <summary>
        /// 销售服务二部移动标识-新建地址
        /// </summary>
        public const string Mob_NewAddAddress = "Sal_NewMobileAddAddress";

        /// <summary>
        /// 销售服务二部移动标识-选择业务组织
        /// </summary>
        public const string Mob_NewSelectOrg = "Sal_NewMobileSelectOrg";

        /// <summary>
        /// 销售服务二部移动标识-收款
        /// </summary>
        public const string Mob_NewSaleReceive = "CN_MobSalesCollection";

        /// <summary>
        /// 销售服务二部移动标识-收款
        /// </summary>
        public const string Mob_New2SaleReceive = "CN_MobSalesNewReceiveCollection";

        /// <summary>
        /// 销售服务二部移动标识-价格查询
        /// </summary>
        public const string Mob_NewPriceList = "Sal_NewMobilePriceList";

        /// <summary>
        /// 销售服务二部移动标识-商品
        /// </summary>
        public const string Mob_NewProduct = "Sal_NewMobileProduct";

        /// <summary>
        /// 销售服务二部移动标识-搜索
        /// </summary>
        public const string Mob_NewSearch = "Sal_NewMobileSearch";

        /// <summary>
        /// 销售服务二部移动标识-销售订单
        /// </summary>
        public const string Mob_NewSaleOrder = "Sal_NewMobileSaleOrder";

        /// <summary>
        /// Sales order page for the second mobile sales group. The constant is named "Info" but its
        /// key ends in "Edit", so search by the value when tracing where this page is opened.
        /// </summary>
        public const string Mob_NewSaleOrderInfo = "Sal_NewMobileSaleOrderEdit";

        /// <summary>
        /// 销售服务二部移动标识-类别
        /// </summary>
        public const string Mob_NewCategory = "Sal_NewMobileCategory";

        /// <summary>
        /// 销售服务二部移动标识-加入购物车
        /// </summary>
        public const string Mob_NewAddCart = "Sal_NewMobileAddCart";

        /// <summary>
        /// 销售服务二部移动标识-临时订单
        /// </summary>
        public const string Mob_TempOrder = "SAL_MobOrder";

        /// <summary>
        /// 销售服务二部移动标识-应收余额
        /// </summary>
        public const string Mob_NewSaleRec = "Sal_NewMobileSaleRec";

        /// <summary>
        /// 销售服务二部移动标识-扩展字段配置
        /// </summary>
        public const string BD_MobExtendFieldConfig = "BD_MobExtendFieldConfig";

        /// <summary>
        /// 销售服务二部移动标识-购物车
        /// </summary>
        public const string Mob_NewShopCart = "Sal_NewMobileShopCart";

        /// <summary>
        /// 销售服务二部移动标识-客户订单跟踪
        /// </summary>
        public const string Mob_NewOrderTrace = "Sal_NewMobileOrderTrace";

        /// <summary>
        /// 销售服务二部移动标识-我的待办
        /// </summary>
        public const string Mob_NewTmpView = "Sal_NewMobileTmpView";

        /// <summary>
        /// 销售服务二部移动标识-扩展字段
        /// </summary>
        public const string Mob_NewExtendField = "Sal_NewMobileExtendField";

        /// <summary>
        /// 销售服务二部移动标识-收货地址列表
        /// </summary>
        public const string Mob_NewAddressList = "Sal_NewMobileAddressList";

        /// <summary>
        /// 销售服务二部移动标识-待审核列表
        /// </summary>
        public const string Mob_NewPendingList = "Sal_NewMobilePendingList";

        /// <summary>
        /// 销售服务二部移动标识-运营控制台
        /// </summary>
        public const string Mob_NewSalConsole = "Sal_NewMobileConsole";

        /// <summary>
        /// 销售服务二部移动标识-销售收款排行榜
        /// </summary>
        public const string Mob_NewRecRank = "CN_MobSalesRanking";

        /// <summary>
        /// 销售服务二部移动标识-设置
        /// </summary>
        public const string Mob_NewSalSetting = "Sal_NewMobileSetting";

        /// <summary>
        /// 销售服务二部移动标识-参数设置
        /// </summary>
        public const string Mob_NewSalConfigSetting = "Sal_NewMobileConfigSetting";

        /// <summary>
        /// 销售服务二部移动标识-销售公告
        /// </summary>
        public const string Mob_NewSalMobileBulletin = "Sal_NewMobileBulletin";

        /// <summary>
        /// 销售服务二部移动标识-购物车
        /// </summary>
        public const string Mob_NewCartMenu = "Sal_NewMobileCartMenu";

        /// <summary>
        /// 销售服务二部移动标识-临时订单
        /// </summary>
        public const string Mob_NewTempOrderEdit = "Sal_NewMobileTempOrderEdit";

        /// <summary>
        /// 销售服务二部移动标识-库存查询
        /// </summary>
        public const string Mob_NewStock = "Sal_NewMobileStock";

        /// <summary>
        /// 销售服务二部移动标识-发货地址
        /// </summary>
        public const string Mob_NewDeliveryEdit = "Sal_NewMobileDeliveryEdit";

        /// <summary>
        /// 销售服务二部移动标识-收货地址
        /// </summary>
        public const string Mob_NewReturnEdit = "Sal_NewMobileReturnEdit";

        #endregion

        #region 询价报价开发
        /// <summary>
        /// 询价报价标识-询价单搜索
        /// </summary>
        public const string Mob_InquirySearch = "SCP_MobileInquirySearch";

        /// <summary>
        /// 询价报价标识-询价单查询
        /// </summary>
        public const string Mob_InquiryQuery = "SCP_MobileInquiryQuery";

        /// <summary>
        /// 询价报价标识-报价搜索
        /// </summary>
        public const string Mob_MobileQuote = "SCP_MobileQuote";

        /// <summary>
        /// 询价报价标识-通知公告
        /// </summary>
        public const string Mob_BusinessBulletin = "SCP_MobileBusinessBulletin";

        /// <summary>
        /// 询价报价标识-报价
        /// </summary>
        public const string Mob_MobileQuoting = "SCP_MobileQuoting";

        /// <summary>
        /// 询价报价标识-采购询价单
        /// </summary>
        public const string Mob_MobileInquiryBill = "SCP_MobileInquiryBill";

        /// <summary>
        /// 询价报价标识-报价单
        /// </summary>
        public const string Mob_MobileQuoteBill = "SCP_MobileQuoteBill";

        /// <summary>
        /// 询价报价标识-询价单搜索
        /// </summary>
        public const string Cloud_InquirySearch = "Cloud_MobileInquirySearch";

        /// <summary>
        /// 询价报价标识-询价单查询
        /// </summary>
        public const string Cloud_InquiryQuery = "Cloud_MobileInquiryQuery";

        /// <summary>
        /// 询价报价标识-报价搜索
        /// </summary>
        public const string Cloud_MobileQuote = "Cloud_MobileQuote";

        /// <summary>
        /// 询价报价标识-通知公告
        /// </summary>
        public const string Cloud_BusinessBulletinEdit = "Cloud_MobileBusinessBulletinEdit";

        /// <summary>
        /// 询价报价标识-通知公告
        /// </summary>
        public const string Cloud_BusinessBulletinList = "Cloud_MobileBusinessBulletinList";

        /// <summary>
        /// 询价报价标识-报价
        /// </summary>
        public const string Cloud_MobileQuoting = "Cloud_MobileQuoting";

        /// <summary>
        /// 询价报价标识-采购询价单
        /// </summary>
        public const string Cloud_MobileInquiryBill = "Cloud_MobileInquiryBill";

        /// <summary>
        /// 询价报价标识-报价单
        /// </summary>
        public const string Cloud_MobileQuoteBill = "Cloud_MobileQuoteBill";

        /// <summary>
        /// 询价报价标识-订单列表
        /// </summary>
        public const string Cloud_MobilePurList = "Cloud_MobilePurList";

        /// <summary>
        /// 询价报价标识-增加订单
        /// </summary>
        public const string Cloud_MobilePurSearch = "Cloud_MobilePurSearch";

        /// <summary>
        /// 询价报价标识-编辑订单
        /// </summary>
        public const string Cloud_MobilePurEdit = "Cloud_MobilePurEdit";

        /// <summary>
        /// 询价报价标识-企业资料
        /// </summary>
        public const string Cloud_MobileEnterprise = "Cloud_MobileEnterprise";

        /// <summary>
        /// 询价报价标识-首页
        /// </summary>
        public const string Cloud_MobileSrm = "Cloud_MobileSrm";

        #endregion

        #region 移动库存

        /// <summary>
        /// 库存移动查询
        /// </summary>
        public const string STK_MobileInventory = "STK_MobileInventory";

        /// <summary>
        /// 库存明细
        /// </summary>
        public const string STK_MobileInventoryDetail = "STK_MobileInventoryDetail";

        /// <summary>
        /// 库存查询筛选
        /// </summary>
        public const string STK_MobileInventoryFilter = "STK_MobileInventoryFilter";

        /// <summary>
        /// 多组织库存查询
        /// </summary>
        public const string STK_MobileInventorySearch = "STK_MobileInventorySearch";

        /// <summary>
        /// 库存数量筛选
        /// </summary>
        public const string STK_MobileInventoryQtyRange = "STK_MobileInventoryQtyRange";

        /// <summary>
        /// 自定义字段选择
        /// </summary>
        public const string STK_MobileInentoryFieldSelect = "STK_MobileInentoryFieldSelect";

        /// <summary>
        /// 物料明细
        /// </summary>
        public const string STK_MobileInventoryMaterialDetail = "STK_MobileInventoryMaterialDetail";
        #endregion

        #region 销售新移动产品
        /// <summary>
        /// 客户选择
        /// </summary>
        public const string Mob_CustomerListV5 = "SAL_MobileCustomerListV5";

        /// <summary>
        /// 商品列表选择
        /// </summary>
        public const string Mob_ProductV5 = "SAL_MobileProductV5";

        /// <summary>
        /// 新类别选择
        /// </summary>
        public const string Mob_CateGoryV5 = "SAL_MobileCategoryV5";

        /// <summary>
        /// 多仓库存详情
        /// </summary>
        public const string Mob_StockV5 = "SAL_MobileStockV5";

        /// <summary>
        /// 通用检索
        /// </summary>
        public const string Mob_SearchV5 = "SAL_MobileSearchV5";

        /// <summary>
        /// 添加购物车
        /// </summary>
        public const string Mob_AddCartV5 = "SAL_MobileAddCartV5";

        /// <summary>
        /// 购物车
        /// </summary>
        public const string Mob_ShopCartV5 = "SAL_MobileShopCartV5";

        /// <summary>
        /// 收货地址列表
        /// </summary>
        public const string Mob_AddressListV5 = "SAL_MobileAddressListV5";

        /// <summary>
        /// 铺货完成
        /// </summary>
        public const string Mob_CompleteV5 = "SAL_MobileCompleteV5";

        /// <summary>
        /// 授信明细
        /// </summary>
        public const string Mob_CustomerDetailV5 = "SAL_MobileCustomerDetailV5";

        /// <summary>
        /// 授信余额(新版)
        /// </summary>
        public const string Mob_CreditBalanceV5 = "SAL_MobileCreditBalanceV5";

        /// <summary>
        /// 客户编辑
        /// </summary>
        public const string Mob_CustomerEditV5 = "SAL_MobileCustomerEditV5";

        /// <summary>
        /// 地址编辑
        /// </summary>
        public const string Mob_AddressEditV5 = "SAL_MobileAddressEditV5";

        /// <summary>
        /// 订单列表
        /// </summary>
        public const string Mob_OrderListV5 = "SAL_MobileOrderV5";

        /// <summary>
        /// 订单详情
        /// </summary>
        public const string  Mob_OrderDetailV5 = "SAL_MobileOrderDetailV5";

        /// <summary>
        /// 发货通知
        /// </summary>
        public const string Mob_DeliveryNoticeV5 = "SAL_MobileDeliveryNoticeV5";

        /// <summary>
        /// 发货通知编辑界面
        /// </summary>
        public const string Mob_DeliveryNoticeEntryV5 = "SAL_MobileDeliveryNoticeEntryV5";

        /// <summary>
        /// 发货通知单列表
        /// </summary>
        public const string Mob_DeliveryNoticeListV5 = "SAL_MobileDeliveryNoticeListV5";

        /// <summary>
        /// 发货通知详情
        /// </summary>
        public const string Mob_DeliveryNoticeDetailV5 = "SAL_MobileDeliveryNoticeDetailV5";

        /// <summary>
        /// 退货通知单
        /// </summary>
        public const string Mob_ReturnNoticeV5 = "SAL_MobileReturnNoticeV5";

        /// <summary>
        /// 退货通知单编辑页
        /// </summary>
        public const string Mob_ReturnNoticeEntryV5 = "SAL_MobileReturnNoticeEntryV5";

        /// <summary>
        /// 退货通知单列表
        /// </summary>
        public const string Mob_ReturnNoticeListV5 = "SAL_MobileReturnNoticeListV5";

        /// <summary>
        /// 退货通知详情
        /// </summary>
        public const string Mob_ReturnNoticeDetailV5 = "SAL_MobileReturnNoticeDetailV5";

        /// <summary>
        /// 促销订单列表
        /// </summary>
        public const string Mob_PromotionMatchListV5 = "SAL_MobilePromotionMatchListV5";

        /// <summary>
        /// 促销订单详情
        /// </summary>
        public const string Mob_PromotionMatchDetailV5 = "SAL_MobilePromotionMatchDetailV5";

        #endregion

        #region 费用申请管理

        /// <summary>
        /// 费用申请管理-费用类别标识
        /// </summary>
        public const string MEM_FEETYPE = "MEM_FeeType";

        /// <summary>
        /// 费用管理-费用申请标识
        /// </summary>
        public const string MEM_REQUEST = "MEM_FeeRequest";

        /// <summary>
        /// 费用管理-费用报销标识
        /// </summary>
        public const string MEM_REIMBURSE = "MEM_FeeReimburse";

        /// <summary>
        /// 费用报销单参数配置
        /// </summary>
        public const string MEM_SYSPARAMETER = "MEM_SYSPARAMETER";

        #endregion
    }
}
