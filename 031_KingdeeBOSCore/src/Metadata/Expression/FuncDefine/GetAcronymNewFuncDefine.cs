/*
 * Turns a string into a per-character letter code for expressions. GetFuncDefine exposes
 * GetAcronym as a Func<string, int, int, string>. GetAcronym runs GetSpell on each character, then
 * folds the joined result to lower or upper case. GetSpell filters punctuation, symbols and
 * single-byte characters by generationType, and maps two-byte characters through an ascending code
 * table to a letter. If no range matches, it asks an IExprFuncService from the active row's model
 * and then AcronymUtil, using the parameter bag given to the constructor, so working instances
 * come from GetFunctionDefine or GetFunctionDefineV2.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata.Util;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    /// <summary>
    /// Kingdee.BOS.Core.Metadata.Expression.FuncDefine.GetAcronymNewFuncDefine 类型
    ///  取拼音/简码（GetAcronymNew）
    ///  取字符串的拼音
    /// </summary>
    [Serializable]
    public class GetAcronymNewFuncDefine : AbstractFuncDefine
    {
        /// <summary>
        /// 拼音简码常量定义
        /// </summary>
        private enum Constant
        {
            /// <summary>
            /// 返回类型：空字符串
            /// </summary>
            Null = 0,
            /// <summary>
            /// 返回类型：首字符
            /// </summary>
            FirstLetter = 1,
            /// <summary>
            /// 符号不转成拼音
            /// </summary>
            Symbol = 2,
            /// <summary>
            /// 附带字符
            /// </summary>
            Symbol_FirstLetter = 3,

            /// <summary>
            /// 首字符转换成大写
            /// </summary>
            Upper = 1,
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public GetAcronymNewFuncDefine()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="obj">表达式运行时参数包</param>
        public GetAcronymNewFuncDefine(Context ctx, object obj)
        {
            this.m_ctx = ctx;
            // m_obj is read only by GetSpell's fallback and must be an IDictionary<string, Object>
            // for that path to find the active row.
            this.m_obj = obj;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="obj">表达式运行时参数包</param>
        public GetAcronymNewFuncDefine(Context ctx, IDictionary<string, Object> obj)
        {
            this.m_ctx = ctx;
            // GetSpell checks m_objV2 before m_obj, so a bag passed through this overload is the
            // one used.
            this.m_objV2 = obj;
        }

        /// <summary>
        /// 获取自定义函数定义，主要是生成无状态的实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="obj">表达式运行时参数包</param>
        /// <returns>函数定义</returns>
        public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
        {
            // Each call builds a new instance carrying this ctx and obj, so the delegate later
            // returned by GetFuncDefine reads this evaluation's bag.
            GetAcronymNewFuncDefine funcDefine = new GetAcronymNewFuncDefine(ctx, obj);
            return funcDefine;
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
        {
            // Same as GetFunctionDefine, but for a bag already typed as a dictionary, which lands
            // in m_objV2.
            GetAcronymNewFuncDefine funcDefine = new GetAcronymNewFuncDefine(ctx, obj);
            return funcDefine;
        }

        /// <summary>
        /// 获取简写拼音
        /// </summary>
        /// <param name="chineseCharacters">汉字字符串</param>
        /// <param name="generationType">0：空字符串、1：首字母、2：表示符号、3：首字母和符号</param>
        /// <param name="caseType">首字母大小写0小写1大写</param>
        /// <returns>指定汉字的简写拼音</returns>
        public string GetAcronym(string chineseCharacters, int generationType, int caseType)
        {
            // Null, empty or all-whitespace input gives an empty string without reaching the
            // lookup service.
            if (string.IsNullOrWhiteSpace(chineseCharacters))
                return string.Empty;

            int length = chineseCharacters.Length;
            StringBuilder sb = new StringBuilder();
            // Characters are converted one at a time; a whitespace character inside the string
            // adds nothing because GetSpell returns empty for it.
            for (int i = 0; i < length; i++)
                sb.Append(this.GetSpell(chineseCharacters.Substring(i, 1), generationType));
            //小写
            if (caseType != (int)Constant.Upper)
                return sb.ToString().ToLowerInvariant();
            //大写
            else
                return sb.ToString().ToUpperInvariant();
        }

        /// <summary>
        /// 获取函数的定义
        /// </summary>
        /// <returns>函数定义</returns>
        public override object GetFuncDefine()
        {
            // The delegate is bound to this instance, so calls through it use this instance's
            // m_ctx and parameter bag.
            Func<string, int, int, string> objDynamicDefine = GetAcronym;
            return objDynamicDefine;
        }

        /// <summary>
        /// 获取简写拼音
        /// </summary>
        /// <param name="cnChar">指定的汉字</param>
        /// <param name="generationType">参考GetAcronym的参数</param>
        /// <returns>指定汉字的简写拼音</returns>
        private string GetSpell(string cnChar, int generationType)
        {
            if (string.IsNullOrWhiteSpace(cnChar))
                return string.Empty;

            //过滤符号
            if (char.IsPunctuation(cnChar[0]) || char.IsSymbol(cnChar[0]))
            {
                //表示符号
                if (generationType == (int)Constant.Symbol || generationType == (int)Constant.Symbol_FirstLetter)
                    return cnChar;
                else
                    return string.Empty;
            }

            // A character that encodes to one byte or fewer in Encoding.Default is kept only for
            // generationType 1 or 3. With generationType 0, both symbols and such characters
            // vanish and only mapped letters remain.
            byte[] arrCN = Encoding.Default.GetBytes(cnChar);
            //非汉字
            if (arrCN.Length <= 1)
            {
                //首字母
                if (generationType == (int)Constant.FirstLetter || generationType == (int)Constant.Symbol_FirstLetter)
                    return cnChar;
                else
                    return string.Empty;
            }

            int i = (short)(arrCN[0]);
            int j = (short)(arrCN[1]);

            // The first two bytes form a 16-bit code, for example bytes 0xB0 and 0xA1 give 176 *
            // 256 + 161 = 45217.
            int iCnChar = (i << 8) + j;

            // zm holds 26 ascending lower bounds, one per letter from a to z; 55290 closes the
            // last range.
            int[] zm = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906
                , 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481 };

            int k;
            for (k = 0; k < 26; k++)
            {
                int nextIndex = 55290;
                if (k != 25)
                    nextIndex = zm[k + 1];

                // Index k matches when zm[k] <= code < zm[k + 1] and returns the single byte 97 +
                // k, so 45217 falls in k = 0 and yields "a". Where neighbouring bounds are equal,
                // as at indexes 8 and 9, that k has an empty range and never matches.
                if (zm[k] <= iCnChar && iCnChar < nextIndex)//大于字母对应的始字位 and 小于字母对应的尾数
                    return Encoding.Default.GetString(new byte[] { (byte)(97 + k) });
            }

            //编码区间取不出来的，从简码词典中获取
            IDictionary<string, Object> objPara = null;
            if (m_objV2 != null)
            {
                objPara = m_objV2;
            }
            else
            {
                objPara = this.m_obj as IDictionary<string, Object>;
            }
            // This path needs the bag to hold an "ActiveObject" entry that is an IBOSDynamicRow
            // whose Model supplies an IExprFuncService.
            IBOSDynamicRow activeObject = objPara["ActiveObject"] as IBOSDynamicRow;
            var dynamicFormModel = activeObject.Model;
            IExprFuncService exprFuncService = dynamicFormModel.GetService<IExprFuncService>();
            string result = exprFuncService.GetAcronym(this.m_ctx, cnChar);//如果需要更新词典，修改ExprFuncService.GetAcronym方法
            // A null or empty answer from the service falls through to
            // AcronymUtil.GetSpellFromLevelTwo, whose result is returned as is.
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            result = AcronymUtil.GetSpellFromLevelTwo(cnChar);
            return result;
        }

    }
}
