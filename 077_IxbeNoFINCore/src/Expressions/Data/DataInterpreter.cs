/*
 * Turns an arithmetic formula over form field keys into a tree of DataExpressions nodes and
 * PropertyExpressions leaves. The public entry points resolve the form's BusinessInfo, either by
 * loading metadata for a form id or by taking it directly, and pass the text to a recursive
 * splitter. The splitter cuts at one top-level operator and parses both halves. When no operator
 * lies outside brackets, it strips the brackets. Otherwise it treats the text as a single field
 * reference. The resulting tree is later evaluated row by row through GetData.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
namespace IxbeNo.FIN.Core.Expressions.Data
{
    /// <summary>
    /// 数据运算解释器
    /// </summary>
    public static class DataInterpreter
    {
        /// <summary>
        /// 获取数据运算解释,需要注意单据体字段的一致性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="expressions"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static IBaseExpressions GetDataExpressions(Context ctx, string expressions, string formId)
        {
            // Form metadata is loaded on every call of this overload, before parsing begins.
            FormMetadata formMetaData = MetaDataServiceHelper.GetFormMetaData(ctx, formId);
            return GetDataExpressions(expressions, formMetaData.BusinessInfo);
        }
        /// <summary>
        /// 获取数据运算解释,需要注意单据体字段的一致性
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static IBaseExpressions GetDataExpressions(string expressions, BusinessInfo businessInfo)
        {
            return GetExpressions(expressions, businessInfo);
        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        private static IBaseExpressions GetExpressions(string expressions, BusinessInfo businessInfo)
        {
            expressions = expressions.Trim();
            // n is the current bracket depth, openIndex and closeIndex remember the latest
            // top-level bracket pair, and split holds the chosen operator position, or -1 when
            // none was found.
            int n = 0;
            bool isEnclose = false;
            int openIndex = 0;
            int closeIndex = 0;
            int split = -1;
            bool splitIsAdd = false;
            // The split happens at the last top-level '+' or '-', or failing that at the last
            // top-level '*' or '/', so "a+b*c" and "a*b+c" both split at '+' and "a-b-c" at the
            // second '-'.
            for (int idx = 0; idx < expressions.Length; idx++)
            {
                if (expressions[idx] == '(')
                {
                    isEnclose = true;
                    n++;
                    if (n == 1)
                    {
                        openIndex = idx;
                    }
                }
                else if (expressions[idx] == ')')
                {
                    n--;
                    if (n == 0)
                    {
                        closeIndex = idx;
                    }
                }
                else if (expressions[idx] == '+' || expressions[idx] == '-' || expressions[idx] == '*' || expressions[idx] == '/')
                {
                    // Only operators outside brackets are candidates for the split.
                    if (n == 0 && (expressions[idx] == '+' || expressions[idx] == '-' || !splitIsAdd))
                    {
                        split = idx;
                        // Once a '+' or '-' has been recorded, a later '*' or '/' can no longer
                        // replace it, which gives the additive operators the lower precedence.
                        splitIsAdd = expressions[idx] == '+' || expressions[idx] == '-';
                    }
                }
            }
            if (split >= 0)
            {
                DataExpressions relationResult = new DataExpressions();
                // The switch covers every character the scan can record, so Type is always set
                // when split is non-negative.
                switch (expressions[split])
                {
                    case '+': relationResult.Type = DataExpressionsType.Plus; break;
                    case '-': relationResult.Type = DataExpressionsType.Minus; break;
                    case '*': relationResult.Type = DataExpressionsType.Multiply; break;
                    case '/': relationResult.Type = DataExpressionsType.Divide; break;
                }
                // Each half is parsed afresh.
                relationResult.Left = GetExpressions(expressions.Substring(0, split), businessInfo);
                // The right half starts just after the operator; for "a*b+c" split is 3, giving
                // "a*b" on the left and "c" on the right, and the left half then splits at its
                // '*'.
                relationResult.Right = GetExpressions(expressions.Substring(split + 1, expressions.Length - split - 1), businessInfo);
                return relationResult;
            }
            if (isEnclose)
            {
                // Reached only when no operator is outside brackets; for "(a+b)" openIndex is 0
                // and closeIndex is 4, so "a+b" is parsed on its own.
                return GetExpressions(expressions.Substring(openIndex + 1, closeIndex - openIndex - 1), businessInfo);
            }
            // Text with no top-level operator and no brackets, such as a field key or
            // key.reference, becomes a leaf that resolves the field against the same BusinessInfo.
            return new PropertyExpressions(expressions, businessInfo);
        }
    }
}
