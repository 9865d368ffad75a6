using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Core.Objects;

namespace Kingdee.BOS.Mobile.PlugIn
{
	/// <summary>
	/// 移动端自定义路由接口
	/// </summary>
	public interface ICustomizeMobRouteProvider
	{
		/// <summary>
		/// 自定义路由类继承这个接口，然后自定义修改info
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info">移动端路由</param>
		/// <returns>修改后的路由信息</returns>
		TranferInfo CustomizeRouteInfo(Context ctx, TranferInfo info);
	}
}
