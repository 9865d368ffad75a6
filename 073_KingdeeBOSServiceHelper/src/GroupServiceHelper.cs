/*
 * Forwards a group query to IGroupService and returns the grouping records it produces; the
 * service is closed in finally whether the call succeeds or fails, and any exception is rethrown
 * to the caller.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.ServiceHelper
{
    ///<summary>
    /// 分组查询服务
    /// </summary> 
    public class GroupServiceHelper
    {
        /// <summary>
        /// 根据分组查询参数返回对应的单据的分类信息
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="queryGroupEntity">进行分组查询的参数</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetGroupInfo(Context ctx, QueryGroupParameter queryGroupEntity)
        {
            IGroupService service = ServiceFactory.GetService<IGroupService>(ctx);
            try
            {
                // queryGroupEntity is passed on unchanged, and the helper does not filter the
                // returned records.
                return service.GetGroupInfo(ctx, queryGroupEntity);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
