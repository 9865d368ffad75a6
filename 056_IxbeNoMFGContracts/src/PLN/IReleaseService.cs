using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 生产下达操作类
	/// </summary>
	public interface IReleaseService
	{
		/// <summary>
		/// 下达计划订单
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="plItems">计划订单集合</param>
		/// <param name="option">计算选项</param>
		/// <returns>包含方案包和运行进度的结果对象</returns>
		IOperationResult Release(Context ctx, IEnumerable<DynamicObject> plItems, ReleaseOption option);
	}
}
