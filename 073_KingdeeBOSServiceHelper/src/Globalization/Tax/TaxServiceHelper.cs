using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Globalization.Tax;
using Kingdee.BOS.Core.Globalization.Tax;
using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.Globalization.Tax
{
    /// <summary>
    /// [分类 系统管理]
    /// [模块 本地化组件->税费管理]
    /// [是否主类]
    /// [实体主键ID]
    /// 税费服务
    /// </summary>
    public static class TaxServiceHelper
    {
        /// <summary>
        ///     加载税费规则列表
        /// </summary>
        /// <param name="ctx">
        ///     <see cref="Context" />
        /// </param>
        /// <param name="filter">过滤器</param>
        /// <returns>
        ///     返回一组税费规则信息的列表
        /// </returns>
        public static List<TaxRule> Load(Context ctx, OQLFilter filter)
        {
            // Each method opens the tax service for one call and closes it in finally, letting
            // exceptions propagate.
            var service = ServiceFactory.GetService<ITaxService>(ctx);
            try
            {
                // The filter is forwarded as given. Filtering is done by the service.
                return service.Load(ctx, filter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        ///     执行税费计算
        /// </summary>
        /// <param name="ctx">
        ///     <see cref="Context" />
        /// </param>
        /// <param name="param">
        ///     <see cref="TaxRuleConditionParam" />
        /// </param>
        /// <returns>
        ///     返回计算结果，如果没有匹配成功的规则匹配，那么返回null
        /// </returns>
        public static TaxRuleResult GetResult(Context ctx, TaxRuleConditionParam param)
        {
            var service = ServiceFactory.GetService<ITaxService>(ctx);
            try
            {
                // A null result means no rule matched, per the documented contract, so callers
                // must check for null.
                return service.GetResult(ctx, param);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        ///     执行税费计算
        /// </summary>
        /// <param name="ctx">
        ///     <see cref="Context" />
        /// </param>
        /// <param name="param">
        ///     <see cref="TaxRuleConditionParam" />
        /// </param>
        /// <param name="taxRules">
        ///     税费规则集
        /// </param>
        /// <returns>
        ///     返回计算结果，如果没有匹配成功的规则匹配，那么返回null
        /// </returns>
        public static TaxRuleResult GetResult(Context ctx, TaxRuleConditionParam param, List<TaxRule> taxRules)
        {
            // This overload supplies the rule set directly, so the service evaluates these rules
            // instead of loading its own.
            var service = ServiceFactory.GetService<ITaxService>(ctx);
            try
            {
                // Null is again the documented result when none of the supplied rules match.
                return service.GetResult(ctx, param, taxRules);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
