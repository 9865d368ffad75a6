using Kingdee.BOS.Core.DynamicForm.Business.Args;

namespace Kingdee.BOS.Core.DynamicForm.Business
{
	/// <summary>
	/// Description: 信用追踪对象插件
	/// </summary>	
	public interface ICreditTrackRuleServicePlugIn
	{
		/// <summary>
		/// 判断追踪对象是否关联对应的上游单据数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		bool IsLinkSourceBillData(Context ctx, CheckTrackRuleArgs args);

		/// <summary>
		/// 是否信用控制类型的上游单据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		bool IsCreditBill(Context ctx, CheckTrackRuleArgs args);
	}
}
