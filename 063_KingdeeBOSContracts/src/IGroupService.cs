/*
 * Declares one query returning group data rows for a given QueryGroupParameter.
 */
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 分组服务
    /// </summary>
    public interface IGroupService
    {
        DynamicObjectCollection GetGroupInfo(Context ctx, QueryGroupParameter queryGroupEntity);
    }
}
