namespace Kingdee.BOS.Core.DynamicForm
{
	/// <summary>
	/// 系统参数服务接口
	/// </summary>
	public interface ISysParamterService
	{
		/// <summary>
		/// 获取系统参数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="orgId">业务组织</param>
		/// <param name="parameterObjId">参数分类（如SCM）</param>
		/// <param name="parameterName">参数名（如FEnableCostCalc）</param>
		/// <returns></returns>
		object GetParamter(Context ctx, long orgId, long acctBookId, string parameterObjId, string parameterName, long acctpolicyID = 0);

		/// <summary>
		/// 单据转换插件多语言整体切换日志开关参数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns></returns>
		bool GetPlugInLogEnabled(Context ctx);

		/// <summary>
		/// 单据转换插件多语言日志记录拼接基础信息开关参数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns></returns>
		bool GetIsLogBasicInfo(Context ctx);
	}
}
