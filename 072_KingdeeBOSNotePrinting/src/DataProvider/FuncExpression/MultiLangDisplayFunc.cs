/*
 * Exposes MultiLangDisplay, which picks the text for one language from a multilingual text field,
 * either on a referenced base-data object or on the bill itself. During parsing it reports the
 * reference as entity.field when both names are known, or just the entity otherwise, taken from
 * either the parsed arguments or the raw argument text. At run time InitRuntimeArgs must supply
 * the bill expression context first. The delegate then takes the base-data path when its first
 * argument is a BaseDataObjDataVec and the bill path for anything else, and every failed check
 * returns an empty string.
 */
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource.BillExpressContext.FieldTrans;
using Kingdee.BOS.Util;
using IronPython.Compiler.Ast;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 多语言数据显示函数 主要的数据有两类：
    /// 1. 单据上的多语言文本字段
    /// 2. 基础资料上的多语言文本字段
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    internal class MultiLangDisplayFunc : AbstractFunc
    {
        BillFuncExpressionContext ExpContext;

        /// <summary>
        /// 函数名
        /// </summary>
        public override string GetFunctionKey()
        {
            return "MultiLangDisplay";
        }

        public override AbstractFunc CreateNewInstance()
        {
            return new MultiLangDisplayFunc();
        }
        /// <summary>
        /// 解析时，明确这个函数分析出来的所有引用字段
        /// </summary>
        /// <param name="walkArgs"></param>
        /// <returns></returns>
        public override List<string> GetRefFields(IList<Arg> walkArgs)
        {
            // The delegate takes three arguments (data, field key, language id), so fewer than
            // three parsed arguments report no reference.
            if (walkArgs.Count <= 2) return null;
            if (walkArgs[0] == null) return null;
            List<string> refFields = new List<string>();
            string refEntityName = string.Empty;
            string fieldKey = string.Empty;
            // A bare name as the first argument plus a constant field key gives a reference such
            // as Entity.FName, with both parts trimmed.
            if (walkArgs[0].Expression is NameExpression)
            {
                refEntityName = (walkArgs[0].Expression as NameExpression).Name;
            }
            if (walkArgs[1] != null && walkArgs[1].Expression is ConstantExpression)
            {
                fieldKey = Kingdee.BOS.Util.ObjectUtils.Object2String((walkArgs[1].Expression as ConstantExpression).Value);
            }
            //明确引用的属性
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(refEntityName)
                && !Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
            {
                refFields.Add(string.Format("{0}.{1}", refEntityName.Trim(), fieldKey.Trim()));
                return refFields;
            }
            //明确引用的实体
            ConstantExpression refEntityConstExpr = walkArgs[0].Expression as ConstantExpression;
            if (refEntityConstExpr == null) return null;
            refFields.Add(Kingdee.BOS.Util.ObjectUtils.Object2String(refEntityConstExpr.Value).Trim());
            return refFields;
        }

        public override List<string> GetRegexMatchFields(string regexValue, RegexMatchOption option)
        {
            //传入参数格式为：原生语句中的参数部分。'666666,4001'
            var refEntityName = string.Empty;
            var fieldKey = string.Empty;
            //第一种情况：'对应实体名称','字段key'
            var exprArgs = regexValue.Split(',');
            if (exprArgs.Length <= 2) return null;
            refEntityName = exprArgs[0].TrimStart('\'').TrimEnd('\'');
            fieldKey = exprArgs[1].TrimStart('\'').TrimEnd('\'');

            // When either part is blank, only the entity name is reported, even if the entity name
            // is itself empty.
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(refEntityName)
                && !Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
            {
                var refFields = string.Format("{0}.{1}", refEntityName, fieldKey);
                return new List<string> { refFields };
            }
            //未匹配成功，第二种情况：'数据包对象.对应实体名称','字段key'
            return new List<string> { refEntityName };
        }

        /// <summary>
        /// 调用该函数进行表达式计算之前，先调用此方法初始化运行时的参数
        /// </summary>
        /// <param name="args">第一个参数为单据上下文表达式</param>
        public override void InitRuntimeArgs(object[] args)
        {
            if (args == null || args.Length <= 0) return;
            ExpContext = args[0] as BillFuncExpressionContext;
        }
        /// <summary>
        /// 返回表达式代表的函数的真正函数
        /// </summary>
        /// <returns></returns>
        public override object GetFuncDelegate()
        {
            // The delegate wraps the instance method, so it reads ExpContext when it is called,
            // not when it is created.
            return new Func<object, string, int, object>(MultiLangVal);
        }

        #region  私有实现

        private object MultiLangVal(object data, string fieldKey, int lcid)
        {
            object obj = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
                return obj;
            fieldKey = fieldKey.Trim();
            //基础资料属性
            var baseDataObj = data as BaseDataObjDataVec;
            // Base-data path: the field key is looked up in the metadata of the form that the
            // base-data field refers to, loaded through the context's cache manager, and the value
            // is read from the object's ActiveObject.
            if (baseDataObj != null)
            {
                #region 多语言值获取
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDataObj.BaseDataField)
                    || baseDataObj.BaseDataField.LookUpObject == null
                    || ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDataObj.BaseDataField.LookUpObject.FormId))
                    return obj;
                var refMetadata = ExpContext.CacheManager.LoadMetadata(baseDataObj.BaseDataField.LookUpObject.FormId);
                if (refMetadata == null)
                    return obj;
                var dataField = refMetadata.BusinessInfo.GetField(fieldKey);
                // The field must exist, have a property name, be a multilingual text field, and be
                // present on the active object's type; any failed check gives an empty string.
                if (dataField == null
                    || ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataField.PropertyName)
                    || !(dataField is MultiLangTextField)
                    || ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDataObj.ActiveObject)
                    || !baseDataObj.ActiveObject.DynamicObjectType.Properties.ContainsKey(dataField.PropertyName))
                    return obj;
                // A base-data multilingual value is a single LocaleValue; if it has no entry for
                // lcid, the result stays an empty string.
                var multiLocalVal = baseDataObj.ActiveObject[dataField.PropertyName] as LocaleValue;
                if (multiLocalVal == null)
                    return obj;
                string currentLcidVal = string.Empty;
                if (multiLocalVal.TryGetValue(lcid, out currentLcidVal))
                {
                    obj = currentLcidVal;
                }
                #endregion
            }
            else
            {
                #region 单据属性
                // Bill path: the key is resolved against the bill's own metadata and read from the
                // current bill object.
                var refMetadata = ExpContext.BillBusinessInfo;
                var dataField = refMetadata.GetField(fieldKey);
                if (dataField == null
                   || ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataField.PropertyName)
                   || !(dataField is MultiLangTextField)
                   || ObjectUtils.IsNullOrEmptyOrWhiteSpace(ExpContext.BillDynamicObj)
                   || !ExpContext.BillDynamicObj.DynamicObjectType.Properties.ContainsKey(dataField.PropertyName))
                    return obj;
                // On the bill, the value is taken as a List<LocaleValue> and scanned in order, and
                // the first entry that holds lcid wins. Example: if only the second entry has text
                // for lcid, that text is returned.
                var multiLocalVal = ExpContext.BillDynamicObj[dataField.PropertyName] as List<LocaleValue>;
                if (multiLocalVal == null)
                    return obj;
                string currentLcidVal = string.Empty;
                foreach (var item in multiLocalVal)
                {
                    if (item.TryGetValue(lcid, out currentLcidVal))
                    {
                        obj = currentLcidVal;
                        break;
                    }
                }
                #endregion
            }
            return obj;
        }
        #endregion

    }
}
