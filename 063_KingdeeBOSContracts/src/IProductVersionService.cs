using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MainConsole;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 产品版本服务接口
    /// </summary>
    public interface IProductVersionService
    {
        /// <summary>
        /// 检查目录版本和数据中心版本是否一致
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo<int> ValidateDataCenterVersion(Context ctx);

        /// <summary>
        /// 获取产品版本更新历史
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<ProductVersion> GetProductVersionHistory(Context ctx);
    }
}
