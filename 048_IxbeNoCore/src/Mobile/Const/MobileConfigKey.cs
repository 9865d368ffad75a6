using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Const
{
    /// <summary>
    /// 移动配置的Key类
    /// </summary>
    public class MobileConfigKey
    {
        /// <summary>
        /// 经营分析配置Key
        /// </summary>
        public const string JYFX_USERCONFIG = "5107243A-6CC6-4659-83EB-7E491CA9A536";
        /// <summary>
        /// 部门收入分析报表Key
        /// </summary>
        public const string JYFX_BMSRFX = "SalDepIncome";
        /// <summary>
        /// 产品销售分析报表Key
        /// </summary>
        public const string JYFX_CPXSLRFX = "ProductionMarketing";
        /// <summary>
        /// 产品销售占比分析报表Key
        /// </summary>
        public const string JYFX_CPXSZBFX = "ProductionSals";
        /// <summary>
        /// 销售订单交货及时率报表Key
        /// </summary>
        public const string JYFX_KHDDJHJSLFX = "DeliveryRate";
        /// <summary>
        /// 客户到期账款分析报表Key
        /// </summary>
        public const string JYFX_KHDQZKFX = "DueAccount";
        /// <summary>
        /// 客户销售动态分析报表Key
        /// </summary>
        public const string JYFX_KHXSDTFX = "CustomerDynamic";
        /// <summary>
        /// 销售员业绩排名报表Key
        /// </summary>
        public const string JYFX_XSYPMFX = "SalerSeqencing";
        /// <summary>
        /// 新增客户分析报表Key
        /// </summary>
        public const string JYFX_XZKHFX = "NewProfit";
        /// <summary>
        /// 组织利润分析报表Key
        /// </summary>
        public const string JYFX_ZZLRFX = "OrganizationalProfit";
        /// <summary>
        /// 销售组织收入分析报表Key
        /// </summary>
        public const string JYFX_ZZSRFX = "SalOrgIncome";
        /// <summary>
        /// 销售员收款排名报表Key
        /// </summary>
        public const string JYFX_XSSKPM = "SaleRecRanking";
        /// <summary>
        /// 销售易配置Key
        /// </summary>
        public const string YDXS_XSYBILLCONFIG = "3969B14B-4CF1-473F-811C-222C1AFEC865";

        /// <summary>
        /// 实时库存配置Key
        /// </summary>
        public const string ZSKC_KCCXCONFIG = "1f46dd1e-9b47-4477-ad7a-ab8c44c6bbe2";
        /// <summary>
        /// 云_资金配置Key
        /// </summary>
        public const string ZSZJ_CONFIG = "cd0fcac3-1ec4-4251-a1dd-bb202acb7c64";
        /// <summary>
        /// 云_应收配置Key
        /// </summary>
        public const string ZSYS_CONFIG = "d2532251-ca88-b7c4-332d-3dc0a4dcc86d";
        /// <summary>
        /// 经营分析报表Key集合
        /// </summary>
        public Dictionary<string, string> ReportBillKeyName = new Dictionary<string, string>() {
            {JYFX_ZZSRFX,ResManager.LoadKDString("销售组织收入分析","002405000008201",(SubSystemType)3)},
            {JYFX_BMSRFX,ResManager.LoadKDString("销售部门收入分析","002405000008202",(SubSystemType)3)},
            {JYFX_CPXSLRFX,ResManager.LoadKDString("产品销售利润分析","002405000008203",(SubSystemType)3)},
            {JYFX_CPXSZBFX,ResManager.LoadKDString("产品销售占比分析","002405000008204",(SubSystemType)3)},
            {JYFX_KHDDJHJSLFX,ResManager.LoadKDString("客户订单交货及时率","002405000008205",(SubSystemType)3)},
            {JYFX_KHDQZKFX,ResManager.LoadKDString("客户到期账款分析","002405000008206",(SubSystemType)3)},
            {JYFX_KHXSDTFX,ResManager.LoadKDString("客户销售动态","002405000008207",(SubSystemType)3)},
            {JYFX_XSYPMFX,ResManager.LoadKDString("销售员业绩排名","002405000008319",(SubSystemType)3)},
            {JYFX_XZKHFX,ResManager.LoadKDString("新增客户分析","002405000008209",(SubSystemType)3)},
            {JYFX_ZZLRFX,ResManager.LoadKDString("组织利润分析","002405000008210",(SubSystemType)3)},
            {JYFX_XSSKPM,ResManager.LoadKDString("销售员收款排名","002405000008337",(SubSystemType)3)}
        };
        /// <summary>
        /// 经营分析的新页面报表配置Key
        /// </summary>
        public const string JDYXX_CONFIG = "095379D7-6710-45EF-BCB4-F0D267D58249";

    }
}
