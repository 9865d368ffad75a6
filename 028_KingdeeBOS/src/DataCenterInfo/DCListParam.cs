using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 获取数据中心列表时要传入的筛选条件
    /// </summary>
    [Serializable]
    [JsonObject]
    [DataContract]
    public class DCListParam
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DCListParam()
        {
            // The parameterless constructor sets Category to Normal; the full constructor runs
            // this first through : this() and then overwrites it with the argument.
            Category = Context.DataBaseCategory.Normal;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="curDBCategory">数据中心类型，默认：DataBaseCategory.Normal</param>
        /// <param name="siteId">站点,为空则不进行筛选</param>
        /// <param name="tenantId">租户,为空则不进行筛选</param>
        /// <param name="hostName">主控域名称,为空则不进行筛选</param>
        /// <param name="onlyMobileDC">只查找允许运行移动应用数据中心</param>
        public DCListParam(Context.DataBaseCategory curDBCategory, string siteId = null, string tenantId = null, string hostName = null, bool onlyMobileDC = false)
            : this()
        {
            this.Category = curDBCategory;
            this.SiteId = siteId;
            this.TenantId = tenantId;
            this.HostName = hostName;
            // OtherCondtion is set by neither constructor, so it stays null unless assigned
            // afterwards.
            this.OnlyMobileDC = onlyMobileDC;

        }
        /// <summary>
        /// 数据中心类型，默认：DataBaseCategory.Normal
        /// </summary>
        public Context.DataBaseCategory Category { get; set; }

        /// <summary>
        /// 站点,为空则不进行筛选
        /// </summary>
        public string SiteId { get; set; }

        /// <summary>
        /// 租户,为空则不进行筛选
        /// </summary>
        public string TenantId { get; set; }

        /// <summary>
        /// 主控域名称,为空则不进行筛选
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// 只查找允许运行移动应用数据中心
        /// </summary>
        public bool OnlyMobileDC { get; set; }

        /// <summary>
        /// 其他条件
        /// </summary>
        public string OtherCondtion { get; set; }
    }
}
