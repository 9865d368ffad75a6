/*
 * Turns a stored formula into readable text by replacing each variable with the display name of
 * the form field it refers to. ExpTransHelper.CreateContext loads the form's business metadata and
 * wraps it in an ExpTransContext, together with a map of function descriptions. TranslateFormula
 * then braces every variable and has DynamicText resolve the braces against that context, whose
 * constructor binds TryGetValue as its getter. The context only answers reads and refuses every
 * write. A formula description that is already filled in is returned as it is, and a failed parse
 * falls back to the raw formula.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    /// <summary>
    /// 表达式哈希变量上下文（filter's context)
    /// </summary>
    class ExpTransContext : ExpressionContext
    {
        /// <summary>
        /// 基础信息
        /// </summary>
        private BusinessInfo _info;
        private Context _ctx;
        /// <summary>
        /// Maps keys as they appear in formulas to description text; it may be null, in which case
        /// only field lookups apply.
        /// </summary>
        private Dictionary<string, string> _dctFuncDesc = new Dictionary<string, string>();

        public ExpTransContext(BusinessInfo info, Context ctx, Dictionary<string, string> dctFuncDesc)
        {
            _dctFuncDesc = new Dictionary<string, string>(); ;

            _info = info;
            _ctx = ctx;
            _dctFuncDesc = dctFuncDesc;

            // Routes the base class's variable reads and writes to the two overrides below.
            this.BindGetField(this.TryGetValue);
            this.BindSetField(this.TrySetValue);
        }

        #region IHashDataProvider Members

        /// <summary>
        /// 根据key返回对应的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public override bool TryGetValue(string key, out object value)
        {
            #region 函数解析
            // Every path returns true, so no name is reported missing; at worst the key itself
            // comes back.
            value = string.Empty;
            //针对函数
            if (_dctFuncDesc != null)
            {
                string funcDesc = string.Empty;
                // A function description wins over a field with the same key.
                if (_dctFuncDesc.TryGetValue(key, out funcDesc))
                {
                    value = funcDesc;
                    return true;
                }
            }
            #endregion
            // Only the part before the first dot names the field: "FF100001.Name" looks up
            // FF100001 and keeps "Name" as the attribute.
            string[] arr = key.Split('.');
            string fieldName = arr != null && arr.Length > 0 ? arr[0] : "";
            //获取节点对象，如果没有字段是自定义变量，没有字段对象，直接返回key
            Element ele = _info.GetElement(fieldName);
            if (ele == null)
            {
                // Unknown names, such as custom variables, are echoed unchanged.
                value = key;
                return true;
            }
            if (ele is BaseDataField && arr.Length > 1) //基础资料，显示问题，存过来的是FORMATNAME并不是真实的属性value
            {
                // The raw attribute text stays when the linked form cannot be loaded or has no
                // such element.
                string tempAttr = arr[1];
                //获得基础资料对象
                FormMetadata baseModel = GetBaseDataFieldLinkInfo((ele as BaseDataField));
                if (baseModel != null)
                {
                    Element tempEle = baseModel.BusinessInfo.GetElement(arr[1]);
                    if (tempEle != null)
                        tempAttr = tempEle.Name.ToString();
                }
                // Gives "FieldName.AttrName": a supplier field with attribute FName whose element
                // is named "Name" yields "Supplier.Name".
                value = string.Format("{0}.{1}", ele.Name.ToString(), tempAttr);
                return true;
            }
            else
            {
                value = ele.Name.ToString();
            }
            return true;
        }

        public override bool TrySetValue(string key, object newValue)
        {
            // Writes are refused, so parsing a formula cannot change values through this context.
            return false;
        }

        private FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField)
        {
            // Null here, or from an empty form id below, makes the caller keep the raw attribute.
            if (baseDataField.LookUpObject == null)
            {
                return null;
            }

            string formId = baseDataField.LookUpObject.FormId;
            if (string.IsNullOrWhiteSpace(formId))
            {
                return null;
            }
            return (FormMetadata)MetaDataServiceHelper.Load(_ctx, formId, true);
        }
        #endregion
    }

    /// <summary>
    /// 描述：表达式解析
    /// </summary>
    static class ExpTransHelper
    {
        public static ExpTransContext CreateContext(Context ctx, string formId, Dictionary<string, string> dctFuncDesc)
        {
            if (string.IsNullOrWhiteSpace(formId))
            {
                // A blank form id gives no context, which TranslateFormula turns into an empty
                // LocaleValue.
                return null;
            }
            var info = ((FormMetadata)MetaDataServiceHelper.Load(ctx, formId, true)).BusinessInfo;
            ExpTransContext expContext = new ExpTransContext(info, ctx, dctFuncDesc);
            return expContext;
        }

        public static LocaleValue TranslateFormula(Context ctx, ExpTransContext expContext, string formula, LocaleValue formulaDesc)
        {
            // A non-blank existing description wins, and the formula is not parsed at all.
            if (formulaDesc !=null && !string.IsNullOrWhiteSpace(formulaDesc.ToString()))
            {
               return formulaDesc;
            }
            if (expContext == null)
            {
                return new LocaleValue();
            }
            string formulaText = string.Empty;
            formulaText = TranslateFormula(expContext, formula);
            // The translated text is tagged with the user's locale id.
            return new LocaleValue(formulaText, ctx.UserLocale.LCID);
        }

        private static string TranslateFormula(ExpTransContext expContext, string formula)
        {
            if (expContext == null || string.IsNullOrWhiteSpace(formula))
            {
                return "";
            }
            // Holds the untouched formula, because formula itself is rewritten inside the try; any
            // exception makes this the result.
            string spFormuaDesc = formula;
            try
            {
                string[] vars = CalcExprParser.GetExprVariables(formula);

                //先排序，从后往前处理，防止包含的关系导致解析出问题
                //如：变量：{FF100001,FF100001.Name,FF100001.Name1}需要从FF100001.Name1从开始解析，才能解析出这些变量
                List<string> varOrder = vars.OrderByDescending(p => p.Length).ThenByDescending(p => p).ToList();
                Dictionary<string, string> dctMiddleSplit = new Dictionary<string, string>();
                int i = 1;
                foreach (var item in varOrder)
                {
                    // Two passes: each variable is first swapped for a unique "###n###" token so
                    // that shorter names cannot match inside text already braced, then the tokens
                    // become "{name}". For "FF100001.Name+FF100001" the order is FF100001.Name as
                    // ###1### and then FF100001 as ###2###, giving "###1###+###2###" and then
                    // "{FF100001.Name}+{FF100001}".
                    string tempStr = string.Format("###{0}###", i.ToString());
                    dctMiddleSplit.Add(tempStr, "{" + item + "}");
                    formula = formula.Replace(item, tempStr);
                    i = i + 1;
                }
                foreach (var item in dctMiddleSplit)
                {
                    formula = formula.Replace(item.Key, item.Value);
                }

                DynamicText dynamicText = new DynamicText(formula);
                // Parsing against the context replaces each braced name with what TryGetValue
                // returns for it.
                spFormuaDesc = dynamicText.Parse(expContext);
            }
            catch
            {

            }
            return spFormuaDesc;
        }
    }
}
