using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.ServiceModel;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 公共的业务服务，如果还需要业务对象的具体服务，可继承
	/// </summary>
	public interface ICommonBusinessService
	{
		/// <summary>
		/// 执行服务
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="parameter">参数值</param>
		/// <returns></returns>
		object ExecuteService(Context ctx, string parameter);
	}
}
