using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 暂不处理服务
	/// </summary>
	public interface IDoNothingService : IOperationService
	{
		/// <summary>
		/// 填充标识
		/// </summary>
		/// <param name="ctx">上下文环境</param>
		/// <param name="info">业务信息实体</param>
		/// <param name="Ids">数据包标识集合</param>
		IOperationResult DoNothing(Context ctx, BusinessInfo info, object[] Ids, string operationNumber, OperateOption option = null);

		/// <summary>
		/// 填充标识
		/// </summary>
		/// <param name="ctx">上下文环境</param>
		/// <param name="info">业务信息实体</param>
		/// <param name="dataEntities">数据包集合</param>
		IOperationResult DoNothingWithDataEntity(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string operationNumber, OperateOption option = null);

	}
}
