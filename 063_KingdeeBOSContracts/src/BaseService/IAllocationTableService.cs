using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.BaseData;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// 已分配数据模型对象
    /// </summary>
    public interface IAllocationTableService
    {
        /// <summary>
        /// 获取基础资料对应的已分配数据表对象
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="baseBusinessInfo">当前基础资料元数据</param>
        /// <returns>返回当前基础资料对应的已分配数据表对象，以及表名</returns>
        AllocatedDataTableInfo GetTableInfo(Context ctx, BusinessInfo baseBusinessInfo);        

        /// <summary>
        /// 获取基础资料对应的已分配数据表对象
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="baseDataFormId">基础资料业务对象编码</param>
        /// <returns>返回当前基础资料对应的已分配数据表对象，以及表名</returns>
        AllocatedDataTableInfo GetTableInfo(Context ctx, string baseDataFormId);

        /// <summary>
        /// 创建基础资料对应的已分配数据表对象
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="baseBusinessInfo">当前基础资料元数据</param>
        /// <returns>返回当前基础资料对应的已分配数据表对象,以及表名</returns>
        AllocatedDataTableInfo CreateTableInfo(Context ctx, BusinessInfo baseBusinessInfo);

        /// <summary>
        /// 创建基础资料对应的已分配数据表对象
        /// </summary>
        ///  <param name="ctx">当前用户上下文</param>
        /// <param name="baseDataFormId">基础资料业务对象编码</param>
        /// <returns>返回当前基础资料对应的已分配数据表对象，以及表名</returns>
        AllocatedDataTableInfo CreateTableInfo(Context ctx, string baseDataFormId);
    }
}
