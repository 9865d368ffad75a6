using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ThirdSystem.SimplePassport;

namespace Kingdee.BOS.Contracts
{
    // 注意: 如果更改此处的接口名称“ISimplePassportService”，也必须更新 ConfigFile 中对 ISimplePassportService 的引用。
    public interface ISimplePassportService
    {
        /// <summary>
        /// 获取实体信息
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="linkId">绑定ID</param>
        ResultInfo<SimplePassportEntityInfo> GetSimpleEntityInfo(Context ctx, string linkId);

        /// <summary>
        /// 编辑实体
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="info">实体信息</param>
        ResultInfo UpdateSimpleEntityInfo(Context ctx, SimplePassportEntityInfo info);

        /// <summary>
        /// 增加实体
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="info">实体信息</param>
        ResultInfo InsertSimpleEntityInfo(Context ctx, SimplePassportEntityInfo info);

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="info">实体信息</param>
        ResultInfo DeleteSimpleEntityInfo(Context ctx, SimplePassportEntityInfo info);

        /// <summary>
        /// 清除所有数据
        /// </summary>
        /// <param name="ctx">用户信息</param>
        ResultInfo ClearSimpleEntityInfo(Context ctx);
    }
}
