/*
 * Turns a stored formula into a display string in the user's language. CreateContext builds an
 * ExpTransContext for a form. TranslateFormula prefers an existing non-blank description.
 * Otherwise, it swaps each formula variable for a braced reference and lets the scripting engine's
 * DynamicText resolve those braces through the context. The result is returned tagged with the
 * user's locale id.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Scripting;

namespace IxbeNo.FIN.Core.Expressions
{
    /// <summary>
    /// 公式转名称帮助类
    /// </summary>
    public static class ExpTransHelper
    {
        /// <summary>
        /// 通过指定单据元数据创建转换环境
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="dctFuncDesc"></param>
        /// <returns></returns>
        public static ExpTransContext CreateContext(Context ctx, string formId, Dictionary<string, string> dctFuncDesc)
        {
            if (string.IsNullOrWhiteSpace(formId))
            {
                // A blank form id gives no context, which TranslateFormula then turns into an
                // empty LocaleValue.
                return null;
            }
            FormMetadata formMetadata = MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
            BusinessInfo info = formMetadata.BusinessInfo;
            ExpTransContext expContext = new ExpTransContext(info,ctx,dctFuncDesc);
            return expContext;
        }

        /// <summary>
        /// 公式转名称(支持多语言)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="expContext"></param>
        /// <param name="formula"></param>
        /// <param name="formulaDesc"></param>
        /// <returns></returns>
        public static LocaleValue TranslateFormula(Context ctx, ExpTransContext expContext, string formula, LocaleValue formulaDesc)
        {
            // 如果当前语言环境对应的值为空，则每公式原文解析公式
            if (formulaDesc != null && !string.IsNullOrWhiteSpace(formulaDesc.ToString()))
            {
                // A description already present for the current language wins, and the formula is
                // not parsed at all.
                return formulaDesc;
            }
            if (expContext == null)
            {
                return new LocaleValue();
            }
            string transResult = string.Empty;
            transResult = TranslateFormula(expContext, formula);
            // The translated text is stored only under the current user's locale id.
            return new LocaleValue(transResult, ctx.UserLocale.LCID);
        }

        /// <summary>
        /// 公式转名称
        /// BOS行项目工具(公式定义原文替换方案)
        /// 先转换为公式替换,即将变量全部提取出来,替换为类似于#1#的中转代码,然后进行标准公式替换为其它语言表述形式,最后将中转代码还原为原始值
        /// 因为公式内部有很多子查询参数其实不是键值,即需要做一个防止重复替换的机制,否则会出现替换后再替换造成问题
        /// </summary>
        /// <param name="expContext"></param>
        /// <param name="formula"></param>
        /// <returns></returns>
        private static string TranslateFormula(ExpTransContext expContext, string formula)
        {
            if (expContext == null || string.IsNullOrWhiteSpace(formula))
            {
                return "";
            }
            string str = formula;
            string text = formula;
            try
            {
                // Variables are first replaced by numbered tokens such as ###1### and ###2###, so
                // text that has already been rewritten is not matched again by a later variable.
                string[] array = CalcExprParser.GetExprVariables(formula);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                int num = 1;
                for (int i = 0; i < array.Length; i++)
                {
                    string exprVariable = array[i];
                    string varToken = string.Format("###{0}###", num.ToString());
                    // Each token maps back to its variable wrapped in braces, the form DynamicText
                    // resolves through the context.
                    dictionary.Add(varToken, "{" + exprVariable + "}");
                    str = str.Replace(exprVariable, varToken);
                    num++;
                }
                foreach (KeyValuePair<string, string> current in dictionary)
                {
                    // The second pass turns tokens into braced variables; e.g. "A+B" becomes
                    // "###1###+###2###" and then "{A}+{B}".
                    str = str.Replace(current.Key, current.Value);
                }
                DynamicText dynamicText = new DynamicText(str);
                // DynamicText asks expContext for each braced name, so the result holds display
                // names in place of keys.
                text = dynamicText.Parse(expContext);
            }
            catch
            {
            }
            // Any exception leaves text as the original formula, so a failed translation shows the
            // formula unchanged.
            return text;
        }
    }
}
