/*
 * Implements the FlexFormat formula, which renders a bill's flex (auxiliary) field as one
 * multi-language string built from a user-supplied format. GetFuncVal resolves the field key,
 * which may be split as 'field.subfield', and loads the flex data object through the context's
 * cache. It then turns the tokens Type, Name, Code and Text in the format string into numbered
 * placeholders. SingleFlexFormatArgs renders each selected sub field per language, blank results
 * are dropped, and MergeLocaleVal joins the rest with the separator. When no sub field is named,
 * the sub fields are visited in the display order from GetDisplayOrderSubFieldList.
 */
using IronPython.Compiler.Ast;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 此类不可删除，是因为文档中心对应的文档解析公式在这里添加的公式FlexFormat，请注意这点
    /// </summary>
    /// <remarks>辅助资料格式化显示</remarks>
    /// <example>
    /// FlexFormat(F_下管理类型,'{1}-{3}')（需保证F_下管理类型为单据主体中辅助资料字段）
    /// </example>
    internal class FlexFormatFunc : AbstractFunc
    {
        /// <summary>
        /// 运行时数据上下文
        /// </summary>
        BillFuncExpressionContext ExpContext;

        /// <summary>
        /// 获取公式关键字
        /// </summary>
        /// <returns>公式名称</returns>
        public override string GetFunctionKey()
        {
            return "FlexFormat";
        }

        /// <summary>
        /// 创建函数实例
        /// </summary>
        /// <returns>函数实例</returns>
        public override AbstractFunc CreateNewInstance()
        {
            return new FlexFormatFunc();
        }

        public override List<string> GetRefFields(IList<Arg> walkArgs)
        {
            // Only the first argument is reported as a referenced field, and only when it is a
            // literal constant; calls with fewer than two arguments report nothing.
            if (walkArgs.Count <= 1)
            {
                return null;
            }
            var walkArg = walkArgs[0];
            if (walkArg == null)
            {
                return null;
            }
            var constExp = walkArg.Expression as ConstantExpression;
            if (constExp == null)
            {
                return null;
            }
            return new List<string>() { ObjectUtils.Object2String(constExp.Value).Trim() };
        }

        public override List<string> GetRegexMatchFields(string regexValue, RegexMatchOption option)
        {
            // Argument index 0 is passed, which is the same position GetRefFields reads the field
            // name from.
            return TakeFieldWithArgString(regexValue, option, 0);
        }
        
        public override void InitRuntimeArgs(object[] args)
        {
            if (args == null || args.Length <= 0)
            {
                return;
            }
            // A context of any other type leaves ExpContext null, and GetFuncVal then returns
            // null.
            ExpContext = args[0] as BillFuncExpressionContext;
        }

        /// <summary>
        /// 公式实现者方法
        /// </summary>
        /// <returns>公式实际执行方法</returns>
        public override object GetFuncDelegate()
        {
            // The delegate's three string parameters are the field key, the format string and the
            // separator, in that order.
            return new Func<string, string, string, object>(GetFuncVal);
        }

        /// <summary>
        /// This list's order, not the tokens' positions in the format string, decides placeholder
        /// numbers: the first token found becomes {0}, the next {1}, and so on.
        /// </summary>
        static readonly List<string> FormatFlags = new List<string>() { "Type", "Name", "Code", "Text" };

        class FormatStruct
        {
            public string FormatKey { set; get; }

            public object FormatResult { set; get; }

            /// <summary>
            /// LocaleValue results are read for the requested language. Any other result, such as a
            /// plain code string, is converted to a string and is the same in every language.
            /// </summary>
            public string GetLocaleResult(int lcid)
            {
                var localeVal = FormatResult as LocaleValue;
                if (localeVal == null)
                {
                    return ObjectUtils.Object2String(FormatResult);
                }
                return localeVal[lcid];
            }
        }

        class SingleFlexFormatArgs
        {
            public BillFuncExpressionContext ExpContext { set; get; }

            public RelatedFlexGroupField FlexField { set; get; }

            public string FlexSubFieldKey { set; get; }

            public DynamicObject FlexDataObj { set; get; }

            public List<FormatStruct> FormatStructs { set; get; }

            public Dictionary<string, FormatStruct> FormatSructMap { set; get; }

            public string FormatString { set; get; }

            public LocaleValue GetSingleFormatValue()
            {
                Field subField = FlexField.RelateFlexBusinessInfo.GetField(FlexSubFieldKey);
                if (subField == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(subField.PropertyName))
                {
                    return null;
                }
                if (!FlexDataObj.DynamicObjectType.Properties.ContainsKey(subField.PropertyName))
                {
                    return null;
                }
                // The FormatStruct objects are shared by every sub field within one GetFuncVal
                // call, so all results are reset to empty first. Without the reset, a sub field
                // with no Name or Code would reuse the previous sub field's values.
                FormatStructs.ForEach(x => x.FormatResult = string.Empty);
                object flexSubObjVal = FlexDataObj[subField.PropertyName];
                // 公式"Text"与普通辅助资料字段一致
                if (FormatSructMap.ContainsKey("Text"))
                {
                    // Text holds the raw value only for sub fields whose value is not a
                    // DynamicObject; GetFlexTextFunc returns an empty string for object values.
                    FormatSructMap["Text"].FormatResult = GetFlexTextFunc(flexSubObjVal);
                }
                // Type, Name and Code are filled only for base-data sub fields whose value is a
                // loaded DynamicObject. For any other sub field they stay empty.
                var flexSubFormField = subField as BaseDataField;
                if (flexSubFormField != null)
                {
                    DynamicObject flexSubObj = flexSubObjVal as DynamicObject;
                    if (flexSubObj != null)
                    {
                        if (FormatSructMap.ContainsKey("Type"))
                        {
                            FormatSructMap["Type"].FormatResult = GetFlexTypeFunc(flexSubFormField);
                        }
                        if (FormatSructMap.ContainsKey("Name"))
                        {
                            FormatSructMap["Name"].FormatResult = GetFlexNameFunc(flexSubObj, flexSubFormField);
                        }
                        if (FormatSructMap.ContainsKey("Code"))
                        {
                            FormatSructMap["Code"].FormatResult = GetFlexNumberFunc(flexSubObj, flexSubFormField);
                        }
                    }
                }
                // 如果所有的格式都空的就返回null
                if (!FormatStructs.Any(x => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.FormatResult)))
                {
                    // Returning null when every token is blank lets the caller skip the sub field
                    // entirely, so no separator or bare format text is emitted for it.
                    return null;
                }
                else
                {
                    return GetFormatLocaleValue(FormatString, FormatStructs);
                }
            }

            private object GetFlexTypeFunc(BaseDataField subFlexLookUpField)
            {
                // Type comes from the cache manager, keyed by the sub field's key, not from the
                // data row.
                return ExpContext.CacheManager.GetFlexTypeName(subFlexLookUpField.Key);
            }

            private object GetFlexNameFunc(DynamicObject flexSubObj, BaseDataField subFlexLookUpField)
            {
                // Returns null when the field defines no name property or the object's type lacks
                // that property.
                if (subFlexLookUpField.NameProperty == null || !flexSubObj.DynamicObjectType.Properties.Contains(subFlexLookUpField.NameProperty.PropertyName))
                {
                    return null;
                }
                return flexSubObj[subFlexLookUpField.NameProperty.PropertyName];
            }

            private object GetFlexNumberFunc(DynamicObject flexSubObj, ILookUpField subFlexLookUpField)
            {
                // Number lookup follows the same rule as Name: null when there is no number
                // property or the object does not carry it.
                if (subFlexLookUpField.NumberProperty == null || !flexSubObj.DynamicObjectType.Properties.Contains(subFlexLookUpField.NumberProperty.PropertyName))
                {
                    return null;
                }
                return flexSubObj[subFlexLookUpField.NumberProperty.PropertyName];
            }

            private object GetFlexTextFunc(object flexSubVal)
            {
                DynamicObject dyobj = flexSubVal as DynamicObject;
                if (dyobj != null)
                {
                    return string.Empty;
                }
                return ObjectUtils.Object2String(flexSubVal);
            }

            private LocaleValue GetFormatLocaleValue(string formatString, List<FormatStruct> formatStructs)
            {
                LocaleValue result = new LocaleValue();
                foreach (var lcid in ExpContext.View.Context.UseLanguageIds)
                {
                    var formatArgs = formatStructs.Select(x => x.GetLocaleResult(lcid)).ToArray();
                    // One formatted string is built per language in use, each using the token
                    // values read for that language.
                    result[lcid] = string.Format(formatString, formatArgs);
                }
                return result;
            }
        }

        /// <summary>
        /// 公式实现
        /// </summary>
        private object GetFuncVal(string fieldKey, string formatString, string separator)
        {
            // The field key and format are required; the separator may be null, and StringBuilder
            // then appends nothing for it.
            if (ExpContext == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey) 
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(formatString))
            {
                return null;
            }

            fieldKey = fieldKey.Trim();
            // Only the first dot splits the key: 'F_A.F_B.F_C' gives field 'F_A' and sub field
            // 'F_B.F_C'.
            int num = fieldKey.IndexOf('.');
            string fieldTag = null;
            string subFieldTag = null;
            if (num == -1)
            {
                fieldTag = fieldKey;
            }
            else
            {
                fieldTag = fieldKey.Substring(0, num);
                subFieldTag = fieldKey.Substring(num + 1);
            }
            var flexField = ExpContext.BillBusinessInfo.GetField(fieldTag) as RelatedFlexGroupField;
            //判断是否是辅助资料
            if (flexField == null)
            {
                return null;
            }
            // The field must be a RelatedFlexGroupField whose related base-data field also exists
            // in the bill's metadata; otherwise nothing is rendered.
            var baseDataField = ExpContext.BillBusinessInfo.GetField(flexField.RelatedBaseDataFlexGroupField) as BaseDataField;
            if (baseDataField == null)
            {
                return null;
            }
            if (!ExpContext.BillDynamicObj.DynamicObjectType.Properties.ContainsKey(flexField.Key))
            {
                return null;
            }
            var flexPKValue = ExpContext.BillDynamicObj[flexField.Key];
            // The stored value is the flex data key. Blank values and values that Object2Int64
            // converts to 0 or less mean there is no flex data.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexPKValue) || ObjectUtils.Object2Int64(flexPKValue, 0) <= 0)
            {
                return null;
            }
            // The related base-data reference, stored under its key plus '_Ref', is required here
            // even though only the branch without a sub field reads it.
            if (!ExpContext.BillDynamicObj.DynamicObjectType.Properties.ContainsKey(baseDataField.Key + "_Ref"))
            {
                return null;
            }
            var flexDataObj = ExpContext.CacheManager.LoadData(flexPKValue, flexField.RelateFlexBusinessInfo);
            if (flexDataObj == null)
            {
                return null;
            }
            Dictionary<string, FormatStruct> formatStructMap = new Dictionary<string, FormatStruct>();
            List<FormatStruct> formatStructList = new List<FormatStruct>();
            foreach (var flag in FormatFlags)
            {
                //检查格式化字符串中是否包含目标标记
                if (formatString.Contains(flag))
                {
                    //替换格式化字符串中的格式标记
                    formatString = formatString.Replace(flag, string.Format("{{{0}}}", formatStructList.Count));
                    // For example, 'Code-Name' becomes '{1}-{0}' with structs [Name, Code], and
                    // Name 'Red' with Code '01' renders as '01-Red'. Replace works on plain
                    // substrings, so every occurrence of a token word is swapped, including inside
                    // other text.
                    var formatStruct = new FormatStruct() { FormatKey = flag };
                    formatStructList.Add(formatStruct);
                    formatStructMap[formatStruct.FormatKey] = formatStruct;
                }
            }
            // A format containing none of the four tokens yields an empty string rather than null.
            if (formatStructList.Count <= 0)
            {
                return string.Empty;
            }

            List<LocaleValue> itemDisplayList = new List<LocaleValue>();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subFieldTag))
            {
                SingleFlexFormatArgs flexFormatArgs = new SingleFlexFormatArgs()
                {
                    ExpContext = this.ExpContext,
                    FlexDataObj = flexDataObj,
                    FlexField = flexField,
                    FlexSubFieldKey = subFieldTag,
                    FormatSructMap = formatStructMap,
                    FormatString = formatString,
                    FormatStructs = formatStructList
                };
                var flexSubVal = flexFormatArgs.GetSingleFormatValue();
                // A single named sub field whose tokens are all blank adds nothing, leaving the
                // merged result empty in every language.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexSubVal))
                {
                    itemDisplayList.Add(flexSubVal);
                }
            }
            else
            {
                //未指定辅助资料子项时，按显示顺序取所有子项的多语言值
                var flexBaseDataObj = ExpContext.BillDynamicObj[baseDataField.Key + "_Ref"] as DynamicObject;
                if (flexBaseDataObj == null) return null;

                // The reference is reloaded by its Id through the cache for the base-data form. If
                // that load returns null, the bill's own reference object is used instead.
                var targetDataObj = ExpContext.CacheManager.LoadData(flexBaseDataObj["Id"], baseDataField.LookUpObject.FormId);
                if (targetDataObj != null)
                {
                    flexBaseDataObj = targetDataObj;
                }

                // 获取这个辅助资料对应的子项内码集合，需要按辅助资料设计器界面布局的保存排序主键
                List<string> flexSubFieldKeys = GetDisplayOrderSubFieldList(flexField, baseDataField, flexBaseDataObj);
                // 按设置主键集合循环取多语言格式化后的值，拼接到ItemDsiplayList集合中
                foreach (var tempFlexSubFieldKey in flexSubFieldKeys)
                {
                    SingleFlexFormatArgs flexFormatArgs = new SingleFlexFormatArgs()
                    {
                        ExpContext = this.ExpContext,
                        FlexDataObj = flexDataObj,
                        FlexField = flexField,
                        FlexSubFieldKey = tempFlexSubFieldKey,
                        FormatSructMap = formatStructMap,
                        FormatString = formatString,
                        FormatStructs = formatStructList
                    };
                    var flexSubVal = flexFormatArgs.GetSingleFormatValue();
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexSubVal))
                    {
                        // Blank sub fields are skipped so they do not add an empty item between
                        // separators.
                        continue;
                    }
                    itemDisplayList.Add(flexSubVal);
                }
            }
            // 合并返回
            var mergeResultVal = MergeLocaleVal(itemDisplayList, separator);
            // The merged value is wrapped in a one-element list. An empty item list still produces
            // a LocaleValue holding an empty string for each language.
            return new List<LocaleValue>() { mergeResultVal };
        }

        /// <summary>
        /// 所有多语言值合并为一个
        /// </summary>
        private LocaleValue MergeLocaleVal(List<LocaleValue> itemDisplayList, string seperator)
        {
            // One builder is created per language in use, so every item must carry a value
            // indexable by each of those languages.
            var dct = new Dictionary<int, System.Text.StringBuilder>();
            int lcid;
            foreach (var item in ExpContext.View.Context.UseLanguageIds)
            {
                lcid = item;
                dct[lcid] = new System.Text.StringBuilder();
            }
            foreach (var itemVal in itemDisplayList)
            {
                foreach (var item in ExpContext.View.Context.UseLanguageIds)
                {
                    lcid = item;
                    // The separator is added only when that language's builder already has text:
                    // items 'A' and 'B' with ',' give 'A,B', and an item that is empty in a
                    // language adds no leading separator there.
                    if (dct[lcid].Length > 0)
                    {
                        dct[lcid].Append(seperator);
                    }
                    dct[lcid].Append(itemVal[lcid]);
                }
            }
            LocaleValue result = new LocaleValue();
            foreach (var item in ExpContext.View.Context.UseLanguageIds)
            {
                lcid = item;
                result[lcid] = dct[lcid].ToString();
            }
            return result;
        }

        /// <summary>
        /// 获取指定的辅助资料中需要显示的字段集合，保证按主键排序
        /// </summary>
        private List<string> GetDisplayOrderSubFieldList(RelatedFlexGroupField flexField, BaseDataField baseDataField, DynamicObject baseDataObj)
        {
            List<string> needOrderFields = new List<string>();
            // FormUI是全局缓存的，不需要和表单生命周期相关，故使用表单中的RelatedFlexGroupFieldAppearance
            var appearance = this.ExpContext.View.LayoutInfo.GetAppearance(flexField.Key) as RelatedFlexGroupFieldAppearance;
            if (appearance != null)
            {
                //按设计器中的排布排序主键排序
                List<FieldAppearance> subfieldAppList = appearance.RelateFlexLayoutInfo
                    .GetFieldAppearances().OrderBy(p => p.Tabindex).ToList();
                foreach (FieldAppearance tempFieldApp in subfieldAppList)
                {
                    needOrderFields.Add(tempFieldApp.Key);
                }
            }
            else
            {
                // 这里是为了兜底，如果取不到设计器中的值，所保险起见，还是按字段排序主键排序下
                List<Field> fieldList = flexField.RelateFlexBusinessInfo.GetFieldList();
                foreach (Field tempField in fieldList)
                {
                    needOrderFields.Add(tempField.Key);
                }
            }
            // 补上原来没有设置设计器中没有设置的字段主键，同时也解决了后续新增字段的主键和原来前端不一致的情况
            return baseDataField.Controller.FlexValueDisplayOrder(this.ExpContext.View, baseDataObj).Union(needOrderFields).ToList();
        }
    }
}
