/*
 * Builds an SQL condition that matches rows whose comma-separated field contains the current
 * user's name. The script filter reuses that same condition.
 */
using System.ComponentModel;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    /// <summary>
    /// 多级审核信息-当前处理人，当前用户
    /// </summary>
    [Description("多级审核信息-当前处理人，当前用户")]
    public class CURRENTRECEIVERNAMEAnalysis : AbstractVariableAnalysisPlugin
    {
        /// <summary>
        /// 构建过滤条件
        /// </summary>
        /// <param name="ctx">条件变量解析上下文</param>
        /// <returns></returns>
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            // A null user name becomes empty, and single quotes are doubled so the name fits
            // inside the N'...' literal.
            string userName = (ctx.Context.UserName ?? string.Empty).Replace("'", "''");
            // Commas around the field make whole entries match. With LIKE, user Li and value
            // 'Wang,Li', ',Wang,Li,' is compared with '%,Li,%'.
            return string.Format(" CONCAT(CONCAT(',',{0}),',') {1} N'%,{2},%'", ctx.FieldName, ctx.Operater, userName);
        }
        /// <summary>
        /// 构建决策分析方案过滤条件
        /// </summary>
        /// <param name="ctx">条件变量解析上下文</param>
        /// <returns></returns>
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            return GetVariableFilter(ctx);
        }
    }
}
