/*
 * Reports how many temporary tables are due for deletion, using a service obtained from the
 * dedicated ServiceFactory.GetTemporaryTableService accessor rather than the generic one. Both
 * methods release the service in finally and hold no state, so they can be called in any order.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 获取临时表数量服务类
    /// </summary>
    public static class TemporaryTableServiceHelper
    {
        /// <summary>
        /// 得到将要删除的临时表数量(多少分钟前创建的数据，可以放心删了)
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <returns>数量</returns>
        public static int CountNeedDeleteTemporaryTable(Context ctx)
        {
            ITemporaryTableService iTemporaryTable = ServiceFactory.GetTemporaryTableService(ctx);
            try
            {
                return iTemporaryTable.CountNeedDeleteTemporaryTable(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(iTemporaryTable);
            }
        }

        /// <summary>
        /// 获取需求删除的临时表数量,可以传一个bool参数来告诉服务是否要刷新读零时表的dbo.sys_dataentity数据
        ///  默认的false 是不需要刷新
        /// </summary>
        /// <param name="ctx">环境变量</param>
        /// <param name="isRefresh">是否刷新</param>
        /// <returns>数量</returns>
        public static int GetNeedDeleteTemporaryTableCount(Context ctx, bool isRefresh = false)
        {
            ITemporaryTableService iTemporaryTable = ServiceFactory.GetTemporaryTableService(ctx);
            try
            {
                // isRefresh defaults to false, so a call that omits it forwards false to the
                // service.
                return iTemporaryTable.GetNeedDeleteTemporaryTableCount(ctx, isRefresh);
            }
            finally
            {
                ServiceFactory.CloseService(iTemporaryTable);
            }
        }
    }
}
