using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// AlleTraData扩展服务
    /// </summary>
    public interface IAlleTraDataExtendService
    {        
        /// <summary>
        /// 从消息中心获取一个业务数据中心
        /// </summary>
        /// <param name="dataCenterId">数据中心内码</param>
        /// <returns></returns>
        AbstarctDataCenterInfo GetThirdBusinessDataCenterFromMC(string dataCenterId);

        /// <summary>
        /// 从消息中心获取所有的业务数据中心
        /// </summary>
        /// <returns></returns>
        List<AbstarctDataCenterInfo> GetAllThirdBusinessDataCentersFromMC();

        /// <summary>
        /// 是否安装了云端开账助手应用
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        ResultInfo CheckDataCenterExistCloudInfo(AbstarctDataCenterInfo dc);

        /// <summary>
        /// 检测数据中心是否云端已经创建
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        ResultInfo CheckDataCenterIsCloudDataCenter(AbstarctDataCenterInfo dc);

        /// <summary>
        /// 是否存在云端的License
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool CheckIsExistsLicense(Context ctx);
    }
}
