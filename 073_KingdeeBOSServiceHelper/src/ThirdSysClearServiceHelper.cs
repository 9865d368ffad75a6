/*
 * Lets callers fetch third-party clear-up entries and then run them through IThirdSysClearService.
 * Both methods borrow the service from ServiceFactory, catch and rethrow any exception, and close
 * the service in finally. The List<ThirdClearInfo> carried by GetClearSqlInfo's result has the
 * type ClearThirdSysInfo accepts, so the fetched list can be passed on to the clearing step.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ThirdPartySystem;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 第三方系统清理服务类
    /// </summary>
    public class ThirdSysClearServiceHelper
    {
        /// <summary>
        /// 获取第三方系统清理sql
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <returns>清理集合</returns>
        public static ResultInfo<List<ThirdClearInfo>> GetClearSqlInfo(Context ctx)
        {
            IThirdSysClearService r = ServiceFactory.GetService<IThirdSysClearService>(ctx);
            try
            {
                return r.GetClearSqlInfo(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 第三方系统清理单据数据
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="sqlList">清理sql集合</param>
        /// <returns>清理结果集</returns>
        public static ResultInfo ClearThirdSysInfo(Context ctx, List<ThirdClearInfo> sqlList)
        {
            IThirdSysClearService r = ServiceFactory.GetService<IThirdSysClearService>(ctx);
            try
            {
                // sqlList is forwarded by reference without checks, so an empty or null list
                // reaches the service as is.
                return r.ClearThirdSysInfo(ctx, sqlList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }
    }
}
