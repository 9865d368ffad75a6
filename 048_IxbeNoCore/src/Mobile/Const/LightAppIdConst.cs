using Kingdee.BOS;

namespace IxbeNo.Core.Mobile.Const
{
    /// <summary>
    /// 轻应用ID
    /// </summary>
    public class LightAppIdConst
    {
        /// <summary>
        /// 销售助手
        /// </summary>
        public const string SaleMobile = "10694";

        /// <summary>
        /// 报销管理
        /// </summary>
        public const string MobileReimb = "10728";

        /// <summary>
        /// Debug菜单
        /// </summary>
        public const string ITManager = "10675";

        /// <summary>
        /// 轻应用平台
        /// </summary>
        public const string LightAppManager = "10829";

        /// <summary>
        /// 供需市场企微套件
        /// </summary>
        public const string SupplyDemandWeChaSuiteId = "YOUR_WECOM_SUITE_ID";

        /// <summary>
        /// 供需市场
        /// </summary>
        public static string SupplyDemand =>KDConfiguration.Current.SupplyMarketAppId;

        /// <summary>
        /// 款项管理
        /// </summary>
        public const string MobileFund = "10697";

        /// <summary>
        /// 工作台 
        /// </summary>
        public const string WorkBench = "10990";

        /// <summary>
        /// 供应商列表，任务中心用
        /// </summary>
        public const string Supplier = "10295";

        /// <summary>
        /// 业务审批
        /// </summary>
        public const string BusinessApproval = "10681";

        /// <summary>
        /// 移动采购
        /// </summary>
        public const string MobilePurchase = "10803";

        /// <summary>
        /// 即时库存查询
        /// </summary>
        public const string InventoryQuery = "10702";

        /// <summary>
        /// 直播
        /// </summary>
        public const string Live = "10983";

        /// <summary>
        /// 销售分析
        /// </summary>
        public const string SaleAnalysis = "10703";

        /// <summary>
        /// 生产动态
        /// </summary>
        public const string Amoeba= "10758";

        /// <summary>
        /// 移动收货
        /// </summary>
        public const string MobileRecieve = "10691";

        /// <summary>
        /// 制造执行(移动工厂)
        /// </summary>
        public const string MobileFactory = "10498";

        /// <summary>
        /// BBC
        /// </summary>
        public const string BBC = "10732";

        /// <summary>
        /// 业务监控
        /// </summary>
        public const string BusinessMonitor = "10701";

        /// <summary>
        /// 计划看板
        /// </summary>
        public const string PlanBoard = "10760";

        /// <summary>
        /// 专卖店订购
        /// </summary>
        public const string StoreOrder = "10971";

        /// <summary>
        /// 企业360
        /// </summary>
        public const string Business360 = "10505";

        /// <summary>
        /// 经营报表
        /// </summary>
        public const string BusinessReport = "10708";

        /// <summary>
        /// 移动零售
        /// </summary>
        public const string MobileStore = "10731";

        /// <summary>
        /// 审批
        /// </summary>
        public const string WISEApproval = "10838";

        /// <summary>
        /// 移动点餐
        /// </summary>
        public const string CateringMobileOrder = "10873";

        /// <summary>
        /// 移动点餐
        /// </summary>
        public const string CateringMobileOrderPlus = "10877";

        /// <summary>
        /// 消息中心
        /// </summary>
        public const string MessageCenter = "11023";
        
        /// <summary>
        /// 二维码
        /// </summary>
        public const string DynamicCode = "10700";
    }
}
