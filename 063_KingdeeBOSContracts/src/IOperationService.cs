using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 表单操作服务的WCF接口
	/// </summary>
	public interface IOperationService
	{
		/// <summary>
		/// 调用指定的操作
		/// </summary>
		IOperationResult Validate(Context ctx, BusinessInfo info, object[] pkArray, string operationNumber,
			Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null);

		/// <summary>
		/// 调用指定的操作
		/// </summary>
		IOperationResult Validate(Context ctx, BusinessInfo info, DynamicObject[] obj, string operationNumber,
			Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null);

        /// <summary>
        /// 尝试调用校验，并返回每条数据的校验结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="operationNumber"></param>
        /// <param name="timingPoint"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        ValidateContext TryValidate(Context ctx, BusinessInfo info, IEnumerable<DynamicObject> dataEntities, string operationNumber, Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null);
	}
}
