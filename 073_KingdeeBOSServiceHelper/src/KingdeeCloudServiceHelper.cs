/*
 * A single helper asks IKingdeeCloudService for a registered user's activation type by product
 * instance id. It returns the service's ResultInfo<int> as is and closes the proxy in finally.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
	/// <summary>
	/// 云家相关服务(部署,生产模式互相切换等)
	/// </summary>
	public static class KingdeeCloudServiceHelper
	{
		/// <summary>
		/// 获取注册用户的激活类型
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="productInstanceId"></param>
		/// <returns></returns>
		public static ResultInfo<int> GetRegUserActivateType(Context ctx, string productInstanceId)
		{
			IKingdeeCloudService iService = ServiceFactory.GetService<IKingdeeCloudService>(ctx);
			try
			{
				return iService.GetRegUserActivateType(ctx, productInstanceId);
			}
			finally
			{
				ServiceFactory.CloseService(iService);
			}
		}
    }
}
