using Kingdee.BOS.DataCenterInfo;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DataCenter
{
    /// <summary>
    /// 登录数据中心清单过滤接口
    /// </summary>
    public interface ILoginDataCentersFilter
    {
        /// <summary>
        /// 过滤数据中心列表
        /// </summary>
        /// <param name="dataCenters"></param>
        /// <param name="clientRequestInfo"></param>
        /// <returns></returns>
        List<Kingdee.BOS.DataCenterInfo.DataCenter> Filter(List<Kingdee.BOS.DataCenterInfo.DataCenter> dataCenters, ClientRequestInformation clientRequestInfo);
    }
}
