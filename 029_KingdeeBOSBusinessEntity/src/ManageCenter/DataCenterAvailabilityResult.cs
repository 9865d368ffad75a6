/*
 * Extends ResultInfo with a data center availability value and a numeric Result, whose codes one
 * to three are listed below.
 */
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    public class DataCenterAvailabilityResult :ResultInfo
    {
        /// <summary>
        /// 数据中心可用性情况
        /// </summary>
        public DataCenterAvailability Availability { get; set; }
        /// <summary>
        /// 1:表示站点上数据中心正常运行
        /// 2：表示站点上数据中心正异常：关闭服务
        /// 3：表示站点上数据中心异常：中转连接串
        /// </summary>
        public int Result { get; set; }
    }
}
