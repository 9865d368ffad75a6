using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.Business
{
	/// <summary>
	/// Description: 信用更新金额服务插件
	/// </summary>	
	public interface ICreditUpdateAmountServicePlugIn
	{
		/// <summary>
		/// 判断单据是否可以参与检查
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntity"></param>
		/// <param name="setting"></param>
		/// <param name="reason"></param>
		/// <returns></returns>
		bool CheckIsNeedToCheck(Context ctx, DynamicObject dataEntity, UpdateCreditBusinessServiceMeta setting, ref string reason);

		/// <summary>
		/// 判断单据是否需要更新信用累积金额
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntity"></param>
		/// <param name="setting"></param>
		/// <param name="reason"></param>
		/// <returns></returns>
		bool CheckIsNeedToUpdate(Context ctx, DynamicObject dataEntity, UpdateCreditBusinessServiceMeta setting, ref string reason);

		/// <summary>
		/// 单据客户替换
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntity"></param>
		/// <returns></returns>
		DynamicObject CustomerReplace(Context ctx, DynamicObject dataEntity);

		/// <summary>
		/// 构建信控检查所需的实体任务对象
		/// </summary>
		/// <param name="args"></param>
		void BeforeLoadData(Args.BeforeLoadDataArgs args);
		/// <summary>
		/// 构建信控检查所需的实体明细并授予参数下标
		/// </summary>
		/// <param name="args"></param>
		void BeforeLoadEntryData(Args.BeforeLoadEntryDataArgs args);
		/// <summary>
		/// 准备需要加载的字段
		/// </summary>
		/// <param name="fieldKeys"></param>
		void PreparePropertys(List<string> fieldKeys);
	}
}
