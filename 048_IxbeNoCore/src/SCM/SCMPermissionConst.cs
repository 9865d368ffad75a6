namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// Permission item IDs checked by SCM features. Each must equal a permission item registered in
    /// the system, or the check never matches.
    /// </summary>
    public class SCMPermissionConst
    {
        /// <summary>
        /// 价目表查询
        /// </summary>
        public const string PriceListQuery = "f8cccd969aa842df9ab3191086d36d69";
        /// <summary>
        /// 历史价目表-查询(FMeteringMode = 210)
        /// </summary>
        public const string HistoryPriceQuery = "d716c2ed10744cd4bfad5a1a4cdebeb6";

        /// <summary>
        /// 发布
        /// </summary>
        public const string Release = "6987e61dddf24389893f8149d30b772f";

        /// <summary>
        /// 录入客户资料-录入客户资料
        /// </summary>
        public const string InputCustomerData = "66713d952a3549e196b1ced41232e053";

        /// <summary>
        /// 供货统计分析权限
        /// </summary>
        public const string SupplyStatistical = "c834221f2907455293f542f2c824f3a6";


        /// <summary>
        /// 历史价目表-导出(FMeteringMode = 210)
        /// </summary>
        public const string HistoryPriceQueryExport = "34ae52915c494b5da2ef7d2b48874421";

        /// <summary>
        /// 客户通讯录 权限项标识
        /// </summary>
        public const string ImportContact = "f29b693a10bf494196a57b356001e64c";

        /// <summary>
        /// 预测利润率-查询（0050569434bb917411e31acef444555e）
        /// </summary>
        public const string EstimateProfitQuery = "0050569434bb917411e31acef444555e";

        /// <summary>
        /// 关注 权限项标识
        /// </summary>
        public const string FocusOn = "000ffecf861ca1f011e339f3f2a44eea";



        /// <summary>
        /// 促销匹配 权限项标识
        /// </summary>
        public const string PromotionMatch = "00215a2eb247897811e350c65e20b0f3";

        /// <summary>
        /// 取消促销匹配 权限项标识
        /// </summary>
        public const string CancelPromotionMatch = "00215a2eb247897811e350c6719a5f9f";


        /// <summary>
        /// RP资源平台-返利计算-权限项标识(id='0050569415dd9e7711e3c89a18d908f2')
        /// </summary>
        public const string RPCalcPlatform = "0050569415dd9e7711e3c89a18d908f2";

        /// <summary>
        /// 授信月度控制
        /// </summary>
        public const string UpdateCredit = "0050569402c1b17611e3b624118299a8";

        /// <summary>
        /// 查看销售订单变更单版本
        /// </summary>
        public const string SOChangeVersionView = "4157dca00fdb4eb18727f90f0d9af704";
        /// <summary>
        /// 引入供应商管理方相关信息
        /// </summary>
        public const string ImportSupORGMSG = "57889a02490827";

        /// <summary>
        /// 供应商确认权限
        /// </summary>
        public const string SupplierConfirm = "5731c2cab06768";

        /// <summary>
        /// 更新供应商管理方货流信息
        /// </summary>
        public const string UpdateSupplierOrgMsg = "59391bd6bf8748";

        /// <summary>
        /// 查看成本
        /// </summary>
        public const string ViewCost = "5988313abf9ce4";
        /// <summary>
        /// 寻源确定供应商
        /// </summary>
        public const string InquiryConfirm = "5704c9e6a1d92c";

        /// <summary>
        /// 应付UR加权
        /// </summary>
        public const string SCM_QUERYRECAMT = "5c36db3165e669";

        /// <summary>
        /// 采购订单预计交货明细-查看
        /// </summary>
        public const string SCM_EXPECTQTYDETAILVIEW = "5e4cae574cbf16";

        /// <summary>
        /// 查询最新入库价
        /// </summary>
        public const string SCM_GetLatestInPrice = "5f0d6b8aa82669";

        /// <summary>
        /// 查看客户洞察
        /// </summary>
        public const string SCM_CustomerInsight = "5f4607190d5116";

        /// <summary>
        /// 业务禁用解冻-点检查按钮权限
        /// </summary>
        public const string SCM_DisableFreezeBusinessInspect = "609cbb64abab69";

        /// <summary>
        /// 财务禁用解冻-点检查按钮权限
        /// </summary>
        public const string SCM_DisableFreezeFinaceInspect = "609cbbcfabab6c";
    }
}
