/*
 * Exposes LotFieldTextDisplay to print expressions. Given the key of a lot field, it returns the
 * bill's companion text property for that lot, read directly from the bill data object. During
 * parsing, the constant first argument is reported as the referenced field. InitRuntimeArgs must
 * set the bill expression context before the delegate from GetFuncDelegate is called.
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
    /// 单据批号文本显示包装函数
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    internal class LotFieldTextDisplayFunc : AbstractFunc
    {
        /// <summary>
        /// Set by InitRuntimeArgs from its first argument; it is null when that argument is not a
        /// BillFuncExpressionContext, and then the delegate returns null.
        /// </summary>
        BillFuncExpressionContext ExpContext;

        /// <summary>
        /// 函数名
        /// </summary>
        public override string GetFunctionKey()
        {
            return "LotFieldTextDisplay";
        }

        public override AbstractFunc CreateNewInstance()
        {
            return new LotFieldTextDisplayFunc();
        }
        /// <summary>
        /// 解析时，明确这个函数分析出来的所有引用字段
        /// </summary>
        /// <param name="walkArgs"></param>
        /// <returns></returns>
        public override List<string> GetRefFields(IList<Arg> walkArgs)
        {
            if (ListUtils.IsEmpty(walkArgs)) return null;
            if (walkArgs[0] == null) return null;
            ConstantExpression fieldkeyExpr = walkArgs[0].Expression as ConstantExpression;
            if (fieldkeyExpr == null) return null;

            // Trims the constant, so a key written with spaces still matches the key that the
            // delegate trims later.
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
                    #region 获取批号文本显示值
                    // Requires a QureyDataProvider even though the value is read from the bill
                    // object, so any other provider gives null.
                    var dataProvider = ExpContext.DataProvider as QureyDataProvider;
                    if (dataProvider == null)
                        return result;
                    fieldKey = fieldKey.Trim();
                    var dataField = ExpContext.BillBusinessInfo.GetField(fieldKey);
                    // Only lot fields qualify; other field types and unknown keys give null.
                    if (!(dataField is Kingdee.BOS.Core.Metadata.FieldElement.LotField))
                        return result;
                    // The text is stored in a property named after the key plus _Text, so key FLot
                    // reads FLot_Text. Null is returned when the bill object has no such property.
                    var txtKey = string.Format("{0}_Text", fieldKey);
                    var dynamicProperty = ExpContext.BillDynamicObj.DynamicObjectType.Properties;
                    if (dynamicProperty.ContainsKey(txtKey))
                    {
                        result = ExpContext.BillDynamicObj[txtKey];
                    }

                    #endregion
                    return result;
                }
                );
        }

    }
}
