/*
 * Collects the field keys an expression refers to. Each variable parsed from the expression is
 * checked as a function named "BOS_" plus the variable. If the function library reports prepared
 * properties for it, those properties are collected instead of the variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 表达式助手
    /// </summary>
    public static class MFGExpressionUtil
    {
        /// <summary>
        /// 解析表达式
        /// 获取字段表达式中引用过的字段key列表，保证key不重复
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="expression"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static IEnumerable<String> GetReferenceFieldKeys(Context ctx ,String expression, BusinessInfo info)
        {
            List<String> lstKeys = new List<string>();
            AppServiceContext.GetService<Kingdee.BOS.Contracts.IFunctionService>();
            if (lstKeys == null) { lstKeys = new List<string>(); }
            // The variable names come from CalcExprParser, as they appear in the expression text.
            string[] vars = CalcExprParser.GetExprVariables(expression);
            FunctionManage fmFunctionManage = AppServiceContext.GetFunctionLib(ctx);
            List<string> lstProps;
            foreach (String var in vars)
            {
                // For example, a variable "X" is looked up as the function "BOS_X", with the
                // business info passed for property resolution.
                var funcName = string.Format("BOS_{0}", var);
                if (fmFunctionManage.TryGetFuncPreparePropertys(funcName, out lstProps, new FuncParameter { businessInfo = info }))
                {
                    if (lstProps != null)
                    {
                        foreach (var item in lstProps)
                        {
                            if (!lstKeys.Contains(item))
                            {
                                // Each property is stored in the form StringUtils.GetString
                                // returns for index 1 and separator ".".
                                lstKeys.Add(StringUtils.GetString(item, 1, "."));
                            }
                        }
                    }
                    // A variable recognized as a function is not itself added as a key.
                    continue;
                }
                // A plain variable is stored in the same form StringUtils.GetString returns for
                // index 1 and separator ".".
                lstKeys.Add(StringUtils.GetString(var, 1, "."));
            }
            return lstKeys;
        }
    }
}
