/*
 * Exposes LargeTextFieldTagDisplay to print expressions. Given a field key, it returns the value
 * of a large-text field on the current bill, fetched through the query data provider. During
 * parsing, GetRefFields and GetRegexMatchFields report the referenced field key. Before
 * evaluation, InitRuntimeArgs must supply the bill expression context, which the delegate returned
 * by GetFuncDelegate reads on every call.
 */
using IronPython.Compiler.Ast;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 单据超长文本显示包装函数
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    internal class LargeTextFieldTagDisplayFunc : AbstractFunc
    {
        /// <summary>
        /// Null until InitRuntimeArgs runs; while it is null the delegate returns null.
        /// </summary>
        BillFuncExpressionContext ExpContext;

        /// <summary>
        /// 函数名
        /// </summary>
        public override string GetFunctionKey()
        {
            return "LargeTextFieldTagDisplay";
        }

        public override AbstractFunc CreateNewInstance()
        {
            return new LargeTextFieldTagDisplayFunc();
        }
        /// <summary>
        /// 解析时，明确这个函数分析出来的所有引用字段
        /// </summary>
        /// <param name="walkArgs"></param>
        /// <returns></returns>
        public override List<string> GetRefFields(IList<Arg> walkArgs)
        {
            // Only a constant first argument names a field; a variable or missing argument reports
            // no reference. Example: LargeTextFieldTagDisplay(' FNote ') reports FNote.
            if (ListUtils.IsEmpty(walkArgs)) return null;
            if (walkArgs[0] == null) return null;
            ConstantExpression fieldkeyExpr = walkArgs[0].Expression as ConstantExpression;
            if (fieldkeyExpr == null) return null;

            return new List<string>() { ObjectUtils.Object2String(fieldkeyExpr.Value).Trim() };
        }

        public override List<string> GetRegexMatchFields(string regexValue, RegexMatchOption option)
        {

            return TakeFieldWithArgString(regexValue, option, 0);
        }

        /// <summary>
        /// 调用该函数进行表达式计算之前，先调用此方法初始化运行时的参数
        /// </summary>
        /// <param name="args"></param>
        public override void InitRuntimeArgs(object[] args)
        {
            if (ListUtils.IsEmpty(args)) return;
            ExpContext = args[0] as BillFuncExpressionContext;
        }
        /// <summary>
        /// 返回表达式代表的函数的真正函数
        /// </summary>
        /// <returns></returns>
        public override object GetFuncDelegate()
        {
            return new Func<string, object>(
                (fieldKey) =>
                {
                    object result = null;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey)
                        || ExpContext == null
                        || ExpContext.DataProvider == null)
                        return result;
                    #region 获取显示值
                    // Only a QureyDataProvider can load large-text values here; any other provider
                    // gives null.
                    var dataProvider = ExpContext.DataProvider as QureyDataProvider;
                    if (dataProvider == null)
                        return result;
                    fieldKey = fieldKey.Trim();
                    var dataField = ExpContext.BillBusinessInfo.GetField(fieldKey);
                    // Unknown keys and fields that are not large-text fields give null, so this
                    // function reads no other field types.
                    if (!(dataField is Kingdee.BOS.Core.Metadata.FieldElement.LargeTextField))
                        return result;
                    var dynamicProperty = ExpContext.BillDynamicObj.DynamicObjectType.Properties;
                    // The check uses the field key as the property name on the bill object; when
                    // that property is absent, null is returned without calling the provider.
                    if (dynamicProperty.ContainsKey(fieldKey))
                    {
                        result = dataProvider.GetLargeTextFieldValue(dataField, ExpContext.BillDynamicObj);
                    }

                    #endregion
                    return result;
                }
                );
        }

    }
}
