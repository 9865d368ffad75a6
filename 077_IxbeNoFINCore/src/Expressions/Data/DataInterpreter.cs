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
        /// <param name="itemCount"></param>
        /// <returns></returns>
        private static IBaseExpressions GetExpressions(string expressions, BusinessInfo businessInfo, int itemCount = 0)
        {
            // On the first call itemCount is zero, so every operator character is counted to size
            // the tree; for example, "a+b*c" gives 3 items.
            expressions = expressions.Trim();
            if (itemCount == 0)
            {
                itemCount = 1;
                // Minus signs are counted too, so a negative literal is treated as an operator.
                for (int idx = 0; idx < expressions.Length; idx++)
                {
                    if (expressions[idx] == '+' || expressions[idx] == '-' || expressions[idx] == '*' || expressions[idx] == '/')
                    {
                        itemCount++;
                    }
                }
            }
            int n = 0;
            bool isEnclose = false;
            int enclose1 = 0;
            int enclose2 = 0;
            int q = 0;
            // The split happens at the first top-level operator whose running count reaches half
            // the items. Operators are not ranked, so "a+b*c" splits at '+' (q=1 >= 3/2), but
            // "a*b+c" splits at '*'.
            for (int idx = 0; idx < expressions.Length; idx++)
            {
                if (expressions[idx] == '(')
                {
                    isEnclose = true;
                    n++;
                    if (n == 1)
                    {
                        enclose1 = idx;
                    }
                }
                else if (expressions[idx] == ')')
                {
                    n--;
                    if (n == 0)
                    {
                        enclose2 = idx;
                    }
                }
                else if (expressions[idx] == '+' || expressions[idx] == '-' || expressions[idx] == '*' || expressions[idx] == '/')
                {
                    q++;
                    // q also counts operators inside brackets, so the half-way point is measured
                    // over the whole string and not only the top level.
                    if (n == 0 && q >= itemCount / 2)
                    {
                        DataExpressions relationResult = new DataExpressions();
                        switch (expressions[idx])
                        {
                            case '+': relationResult.Type = DataExpressionsType.Plus; break;
                            case '-': relationResult.Type = DataExpressionsType.Minus; break;
                            case '*': relationResult.Type = DataExpressionsType.Multiply; break;
                            case '/': relationResult.Type = DataExpressionsType.Divide; break;
                        }
                        // Each half is given its own operator count as itemCount, so it does not
                        // count again.
                        relationResult.Left = GetExpressions(expressions.Substring(0, idx), businessInfo, q);
                        relationResult.Right = GetExpressions(expressions.Substring(idx + 1, expressions.Length - idx - 1), businessInfo, itemCount - q);
                        return relationResult;
                    }
                }
            }
            // With no top-level operator, a string that had brackets is re-parsed from the
            // contents of its first top-level bracket pair. Any text outside that pair is dropped.
            if (isEnclose)
            {
                return GetExpressions(expressions.Substring(enclose1 + 1, enclose2 - enclose1 - 1), businessInfo);
            }
            // Otherwise the remaining text is a single field reference.
            return new PropertyExpressions(expressions, businessInfo);
        }
    }
}
