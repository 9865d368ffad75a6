using Kingdee.BOS.Core.Globalization.Tax;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Rpc;
using Kingdee.BOS;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.Globalization.Tax
{
	/// <summary>
	/// Loads tax rules and evaluates condition parameters against them. One GetResult overload
	/// loads its own rules. The other takes rules already loaded through Load, so a caller can
	/// evaluate many conditions without reloading.
	/// </summary>
	public interface ITaxService
	{
		/// <summary>
		/// 获取税务规则
		/// </summary>
		/// <param name="filter">筛选条件</param>
		List<TaxRule> Load(Context ctx, OQLFilter filter);

		/// <summary>
		/// 获取计算结果
		/// </summary>
		/// <param name="param">条件参数</param>
		TaxRuleResult GetResult(Context ctx, TaxRuleConditionParam param);

		/// <summary>
		/// 获取计算结果
		/// </summary>
		/// <param name="param">条件参数</param>
		/// <param name="taxRules">税务规则集合</param>
		TaxRuleResult GetResult(Context ctx, TaxRuleConditionParam param, List<TaxRule> taxRules);
	}
}
