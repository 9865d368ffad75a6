namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 生产管理业务权限控制项
    /// </summary>
    public static class MFGPermissionConst
    {
        #region 公共
        /// <summary>
        /// 审核
        /// </summary>
        public const string Use = "24b596a2f33b4ab0818b7c271066660d";
        /// <summary>
        /// 反审
        /// </summary>
        public const string UnUse = "e7f18bd4dfbe418aab4726d7497592f8";

        #endregion

        #region 生产订单
        /// <summary>
        /// 工序穿透
        /// </summary>
        public const string RepSetup = "ad440ef0395e453891b47f9f6d41c3de";
        /// <summary>
        /// 生产任务单拆分
        /// </summary>
        public const string SplitRow = "61c308592a590f";
        /// <summary>
        /// 虚拟工位刷新
        /// </summary>
        public const string CVARefresh = "135ab7637ee448aca73b234a443f2875";
        /// <summary>
        /// 工时同步回写
        /// </summary>
        public const string SynsUpdate = "55488307023b99";

        /// <summary>
        /// 转计划确认
        /// </summary>
        public const string ToPlanConfirm = "E7F503423E9D4EE8A1B78BC8F84D36F1";
        /// <summary>
        /// 转下达
        /// </summary>
        public const string ToRelease = "6823DE87-4963-4AFC-8D54-968F9766B002";
        /// <summary>
        /// 转开工
        /// </summary>
        public const string ToStart = "FC1CE911-BA3C-4C88-9BCF-4CCE74096C51";
        /// <summary>
        /// 转完工
        /// </summary>
        public const string ToFinish = "E3CEA682-0349-4519-AC50-BDADB11CDCC5";
        /// <summary>
        /// 转结案
        /// </summary>
        public const string ToClose = "D8FD14C6-B7A7-45FA-9625-65522603D683";

        /// <summary>
        /// 撤销计划确认
        /// </summary>
        public const string UnDoPlan = "DD30872DFB58469AAB53603CDF081233";
        /// <summary>
        /// 临时添加的反向权限控制项：计划确认-》确认计划
        /// </summary>
        public const string UndoPlanConfirm = "DD30872DFB58469AAB53603CDF081233";
        /// <summary>
        /// 撤销下达
        /// </summary>
        public const string UnDoRelease = "5F2C7789-AE4C-46E1-8E78-4D619030616C";
        /// <summary>
        /// 反开工
        /// </summary>
        public const string UnDoStart = "F92A32F0-387F-4397-9EF7-F7B123533DF9";
        /// <summary>
        /// 反完工
        /// </summary>
        public const string UnDoFinish = "3B811090-49FA-4895-BD4C-CB1FC2686D1A";
        /// <summary>
        /// 反结案
        /// </summary>
        public const string UnDoClose = "F999276C-B4ED-449B-A88C-C9062AE35116";
        #endregion
    }
}
