using System.ServiceModel;

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Performance;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 热线性能数据服务WCF接口
    /// </summary>
    interface IPerformanceService
    {
        /// <summary>
        /// 采集统计并发送产品健康性能数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sql"></param>
        bool PublisherPerformanceData(Context ctx, string sql);
    }
}
