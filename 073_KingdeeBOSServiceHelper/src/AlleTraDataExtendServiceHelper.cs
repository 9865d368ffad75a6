/*
 * Static pass-through helpers for the data-extension service. Each method gets its own
 * IAlleTraDataExtendService proxy from ServiceFactory for the caller's Context, forwards its
 * arguments, returns the service's answer unchanged, and closes the proxy in a finally block.
 * Because of the finally block, the proxy is closed whether the call succeeds or throws. No state
 * is kept between calls. Most methods use the Context only to choose the proxy and do not pass it
 * on.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.ServiceHelper
{
	/// <summary>
	/// 云之家业务数据扩充服务的帮助类
	/// </summary>
	public static class AlleTraDataExtendServiceHelper
	{
		/// <summary>
		/// 从BOS管理中心获取第三方接入的业务数据中心信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="dataCenterId">数据中心的内码</param>
		/// <returns>存在：返回数据中心；不存在：返回空</returns>
		public static AbstarctDataCenterInfo GetThirdBusinessDataCenterFromMC(Context ctx, string dataCenterId)
		{
			// GetService runs before the try, so if getting the proxy fails the exception
			// propagates and CloseService is never reached with an unassigned variable.
			var iService = ServiceFactory.GetService<IAlleTraDataExtendService>(ctx);
			try
			{
				// Only dataCenterId is forwarded. If the data center is missing, the service's
				// result is returned as is, with no extra check here.
				return iService.GetThirdBusinessDataCenterFromMC( dataCenterId);
			}
			finally
			{
				ServiceFactory.CloseService(iService);
			}
		}
		/// <summary>
		/// 从BOS管理中心获取所有的第三方接入的业务数据中心信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>存在：返回数据中心集合；不存在：返回空</returns>
		public static List<AbstarctDataCenterInfo> GetAllThirdBusinessDataCentersFromMC(Context ctx)
		{
			var iService = ServiceFactory.GetService<IAlleTraDataExtendService>(ctx);
			try
			{
				return iService.GetAllThirdBusinessDataCentersFromMC();
			}
			finally
			{
				// Closed in finally, so an exception from the listing call still leaves the proxy
				// closed before it reaches the caller.
				ServiceFactory.CloseService(iService);
			}
		}
		/// <summary>
		/// 检查账套是否存在云之家账号相关的信息（如部署记录数据）
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dc"></param>
		/// <returns></returns>
		public static ResultInfo CheckDataCenterExistCloudInfo(Context ctx, AbstarctDataCenterInfo dc)
		{
			var iService = ServiceFactory.GetService<IAlleTraDataExtendService>(ctx);
			try
			{
				// The data center object is passed through as given. The helper does not check it
				// for null.
				return iService.CheckDataCenterExistCloudInfo(dc);
			}
			finally
			{
				ServiceFactory.CloseService(iService);
			}
		}
        /// <summary>
        /// 检查账套是否为云之家账套
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
	    public static ResultInfo CheckDataCenterIsCloudDataCenter(Context ctx, AbstarctDataCenterInfo dc)
	    {
            var iService = ServiceFactory.GetService<IAlleTraDataExtendService>(ctx);
            try
            {
                return iService.CheckDataCenterIsCloudDataCenter(dc);
            }
            finally
            {
                ServiceFactory.CloseService(iService);
            }
        }
        /// <summary>
        /// 是否存在License 产生调用API服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool CheckIsExistsLicense(Context ctx)
        {
            var iService = ServiceFactory.GetService<IAlleTraDataExtendService>(ctx);
            try
            {
                // Unlike the other methods in this class, this one passes the Context into the
                // service call as well as using it to get the proxy.
                return iService.CheckIsExistsLicense(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(iService);
            }
        }
    }
}
