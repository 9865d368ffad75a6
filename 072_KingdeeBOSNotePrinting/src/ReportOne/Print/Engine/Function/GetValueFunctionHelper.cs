/*
 * Expands GetValue and GetDataSourceValue calls embedded in an output string into their values.
 * The regexes extract the text between each call's opening quote and the nearest closing quote and
 * parenthesis, and the factory builds the evaluator. Each call's text is rebuilt from the
 * evaluator's key format and replaced with the stringified result. GetControlBindData uses the
 * same patterns to list which data source and field each call refers to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Framework;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    internal static class GetValueFunctionHelper
    {
        private static readonly string GetValueFunctionKey = "GetValue";

        private static readonly string GetDataSourceValueFunctionKey = "GetDataSourceValue";

        /// <summary>
        /// 匹配模式GetValue("arg1"),捕获组中为GetValue函数的参数，例如：GetValue("arg1")中的arg1
        /// </summary>
        private static readonly Regex GetValueFuncRegex = new Regex("(?<=GetValue[(]\").*?(?=\"[)])");

        /// <summary>
        /// 匹配模式GetDataSourceValue("arg1","arg2"),捕获组中为GetDataSourceValue函数的参数，例如：GetDataSourceValue("arg1","arg2")中的"arg1","arg2"
        /// </summary>
        private static readonly Regex GetDsValueFuncRegex = new Regex("(?<=GetDataSourceValue[(]\").*?(?=\"[)])");


        /// <summary>
        /// 快速判断输出项中是否为函数
        /// </summary>
        /// <param name="outputString"></param>
        /// <returns></returns>
        internal static bool FastValidate(string outputString)
        {
            // A plain substring test, so it returns true for text that only mentions a name
            // without a complete call; a null string throws.
            if (outputString.Contains(GetValueFunctionKey)) return true;
            if (outputString.Contains(GetDataSourceValueFunctionKey)) return true;

            // Also true for any name registered in FunctionTranslateContainer.FunctionList.
            foreach (var fun in FunctionTranslateContainer.FunctionList)
            {
                if (outputString.Contains(fun.FunctionName())) return true;
            }

            return false;
        }

        internal static GetValueFunctionResult GetFunctionVal(
            AbstractPrintWidget outputWidget,
            IWidgetExecuteHelper helper,
            string outputString,
            bool fastValidate = true
            )
        {
            GetValueFunctionResult res = new GetValueFunctionResult();

            //先执行GetValue
            if (
                outputWidget is PWDataGridCell ||
                outputWidget is PWSimpleDataGridCell
                )
            {
                // GetValue runs first and only for grid cells; with fastValidate false, the
                // substring prefilter is skipped and the regex always runs.
                if (!fastValidate || outputString.Contains(GetValueFunctionKey))
                {
                    // Lazy matching stops at the first closing quote and parenthesis, so
                    // GetValue("a") + GetValue("b") yields the two matches a and b.
                    var matches = GetValueFuncRegex.Matches(outputString);
                    if (matches.Count != 0)
                    {
                        var getFunction = GetValueFunctionFactory.CreateInstance(outputWidget, helper);
                        foreach (Match match in matches)
                        {
                            var matchText = match.Value;
                            var orignValue = string.Format(getFunction.GetFunctionKey(), matchText);
                            var matchValue = ObjectUtils.Object2String(getFunction.Execute(matchText));
                            // Replace substitutes every identical call at once, so a repeated call
                            // is resolved on its first match; later identical matches are executed
                            // again but have nothing left to replace.
                            outputString = outputString.Replace(orignValue, matchValue);
                        }
                        res.RunFunction = true;
                        res.FunctionFormat = getFunction.newVersion;
                    }
                }
            }

            //后执行GetDataSourceValue
            if (!fastValidate || outputString.Contains(GetDataSourceValueFunctionKey))
            {
                // This pass runs on the string already rewritten by GetValue, so a GetValue result
                // that itself contains a GetDataSourceValue call is expanded here too; any widget
                // type is allowed.
                var matches = GetDsValueFuncRegex.Matches(outputString);
                if (matches.Count != 0)
                {
                    var getFunction = GetValueFunctionFactory.CreateDataSourceInstance(outputWidget, helper);
                    foreach (Match match in matches)
                    {
                        var matchText = match.Value;
                        var orignValue = string.Format(getFunction.GetFunctionKey(), matchText);
                        var matchValue = ObjectUtils.Object2String(getFunction.Execute(matchText));
                        outputString = outputString.Replace(orignValue, matchValue);
                    }
                    res.RunFunction = true;
                    // OR-ed so the flag stays true if either pass used the new-version format.
                    res.FunctionFormat |= getFunction.newVersion;
                }
            }

            // The string is returned even when nothing matched, with RunFunction left false.
            res.ResultValue = outputString;

            return res;
        }
        
        /// <summary>
        /// Returns one (data source, field) pair per call. GetValue calls give a null data source
        /// and their first argument part. GetDataSourceValue calls give their first two parts and
        /// are skipped when they have fewer.
        /// </summary>
        internal static List<Tuple<string,string>> GetControlBindData(string text)
        {
            List<Tuple<string, string>> res = new List<Tuple<string, string>>();

            if (text.Contains(GetValueFunctionKey))
            {
                var matches = GetValueFuncRegex.Matches(text);
                foreach (Match match in matches)
                {
                    var ss = match.Value.Split(GetValueFunction.Separator, StringSplitOptions.None);
                    if (ss.Length < 1) continue;

                    res.Add(new Tuple<string,string>(null,ss[0]));
                }
            }

            if (text.Contains(GetDataSourceValueFunctionKey))
            {
                var matches = GetDsValueFuncRegex.Matches(text);
                foreach (Match match in matches)
                {
                    var ss = match.Value.Split(GetValueFunction.Separator, StringSplitOptions.None);
                    if (ss.Length < 2) continue;

                    res.Add(new Tuple<string, string>(ss[0], ss[1]));
                }
            }

            return res;
        }
    }
}
