/*
 * Parses a textual filter condition into a tree of FilterExpressions nodes with
 * FilterItemExpressions leaves. The public overloads resolve the form's BusinessInfo and prefix
 * the text with an always-true term. The recursive GetExpressions counts 'and' and 'or'
 * connectives and splits at the first top-level one that reaches half that count, which keeps the
 * tree balanced. If no connective qualifies, it falls back to the last top-level connective.
 * Failing that, it unwraps a bracketed group, marking the group inverted when 'not' precedes it,
 * or else hands the single remaining comparison to a leaf.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Core.Expressions.Filter
{
    /// <summary>
    /// 过滤条件解释器
    /// </summary>
    public static class FilterInterpreter
    {
        /// <summary>
        /// 获取一个过滤条件解释,需要注意单据体字段的一致性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="expressions"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static IFilterBaseExpressions GetFilterExpressions(Context ctx, string expressions, string formId)
        {
            // Form metadata is loaded on each call of this overload before the text is parsed.
            FormMetadata formMetaData = MetaDataServiceHelper.GetFormMetaData(ctx, formId);
            return GetFilterExpressions(expressions, formMetaData.BusinessInfo);
        }
        /// <summary>
        /// 获取一个过滤条件解释,需要注意单据体字段的一致性
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static IFilterBaseExpressions GetFilterExpressions(string expressions, BusinessInfo businessInfo)
        {
            // The prefix guarantees at least one connective, so even a single condition or a
            // bracketed group comes back wrapped in a FilterExpressions node; the bracket branch
            // below relies on that for its cast.
            expressions = "1=1 and " + expressions;
            return GetExpressions(expressions, businessInfo);
        }
        /// <summary>
        /// 基础解析过滤条件
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="businessInfo"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        private static IFilterBaseExpressions GetExpressions(string expressions, BusinessInfo businessInfo, int itemCount = 0)
        {
            expressions = expressions.Trim();
            // itemCount is the number of terms, one more than the connectives counted. Recursive
            // calls pass the count for each half instead of recounting. This first count also
            // includes connectives inside brackets and quotes.
            if (itemCount == 0)
            {
                itemCount = 1;
                for (int idx = 0; idx < expressions.Length; idx++)
                {
                    // A connective is a space, then the word in any letter case, then a space or
                    // '('; e.g. 'a=1 OR(b=2)' counts one.
                    if (idx + 3 < expressions.Length && expressions[idx] == ' ')
                    {
                        if (expressions[idx + 1] == 'o' || expressions[idx + 1] == 'O')
                        {
                            if (expressions[idx + 2] == 'r' || expressions[idx + 2] == 'R')
                            {
                                if (expressions[idx + 3] == ' ' || expressions[idx + 3] == '(')
                                {
                                    itemCount++;
                                    // continue skips the 'and' test, since one position cannot
                                    // start both words.
                                    continue;
                                }
                            }
                        }
                    }
                    if (idx + 4 < expressions.Length && expressions[idx] == ' ')
                    {
                        if (expressions[idx + 1] == 'a' || expressions[idx + 1] == 'A')
                        {
                            if (expressions[idx + 2] == 'n' || expressions[idx + 2] == 'N')
                            {
                                if (expressions[idx + 3] == 'd' || expressions[idx + 3] == 'D')
                                {
                                    if (expressions[idx + 4] == ' ' || expressions[idx + 4] == '(')
                                    {
                                        itemCount++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // isText tracks being inside single quotes so brackets there are ignored. n is the
            // bracket depth. q counts every connective matched so far, including those in quotes
            // or brackets, in the same way itemCount was counted.
            bool isText = false;
            bool isNot = false;
            bool isEnclose = false;
            int n = 0;
            int openIndex = 0;
            int closeIndex = 0;
            int q = 0;
            int lastIdx = -1;
            int lastLength = 0;
            int lastQ = 0;
            FilterExpressionsRelation lastRelation = FilterExpressionsRelation.And;
            for (int idx = 0; idx < expressions.Length; idx++)
            {
                if (!isText && expressions[idx] == '(')
                {
                    isEnclose = true;
                    n++;
                    if (n == 1)
                    {
                        openIndex = idx;
                        // The text before the first top-level bracket, with trailing spaces
                        // dropped, is tested for ending in 'not'; e.g. 'not (a=1 or b=2)' sets
                        // isNot.
                        string t = expressions.Substring(0, idx).TrimEnd(' ');
                        if (t.Length >= 3 && (expressions[t.Length - 3] == 'n' || expressions[t.Length - 3] == 'N') && (expressions[t.Length - 2] == 'o' || expressions[t.Length - 2] == 'O') && (expressions[t.Length - 1] == 't' || expressions[t.Length - 1] == 'T'))
                        {
                            isNot = true;
                        }
                    }
                }
                else if (!isText && expressions[idx] == ')')
                {
                    n--;
                    if (n == 0)
                    {
                        closeIndex = idx;
                    }
                }
                else if (expressions[idx] == '\'')
                {
                    isText = !isText;
                }
                else if (idx + 3 < expressions.Length && expressions[idx] == ' ' && (expressions[idx + 1] == 'o' || expressions[idx + 1] == 'O') && (expressions[idx + 2] == 'r' || expressions[idx + 2] == 'R') && (expressions[idx + 3] == ' ' || expressions[idx + 3] == '('))
                {
                    q++;
                    // The split comes at the half-way connective, so And and Or have no precedence
                    // over each other.
                    if (!isText && n == 0 && q >= itemCount / 2)
                    {
                        // Left gets the text before the space, and Right starts right after ' or',
                        // keeping the following space or '(' for the recursive Trim and bracket
                        // scan to handle.
                        return new FilterExpressions
                        {
                            Relation = FilterExpressionsRelation.Or,
                            Left = GetExpressions(expressions.Substring(0, idx), businessInfo, q),
                            Right = GetExpressions(expressions.Substring(idx + 3, expressions.Length - (idx + 3)), businessInfo, itemCount - q)
                        };
                    }
                    // A top-level connective reached before the half-way count is remembered as a
                    // fallback, so the last such one is used when none qualifies, e.g. when the
                    // counted ones lay inside brackets.
                    if (!isText && n == 0)
                    {
                        lastIdx = idx;
                        lastLength = 3;
                        lastQ = q;
                        lastRelation = FilterExpressionsRelation.Or;
                    }
                }
                else if (idx + 4 < expressions.Length && expressions[idx] == ' ' && (expressions[idx + 1] == 'a' || expressions[idx + 1] == 'A') && (expressions[idx + 2] == 'n' || expressions[idx + 2] == 'N') && (expressions[idx + 3] == 'd' || expressions[idx + 3] == 'D') && (expressions[idx + 4] == ' ' || expressions[idx + 4] == '('))
                {
                    q++;
                    // For 'a=1 and b=2 or c=3', itemCount is 3 and 3 / 2 is 1, so the first 'and'
                    // splits at once: Left is 'a=1' with count 1 and Right is 'b=2 or c=3' with
                    // count 2.
                    if (!isText && n == 0 && q >= itemCount / 2)
                    {
                        return new FilterExpressions
                        {
                            Relation = FilterExpressionsRelation.And,
                            Left = GetExpressions(expressions.Substring(0, idx), businessInfo, q),
                            Right = GetExpressions(expressions.Substring(idx + 4, expressions.Length - (idx + 4)), businessInfo, itemCount - q)
                        };
                    }
                    if (!isText && n == 0)
                    {
                        lastIdx = idx;
                        lastLength = 4;
                        lastQ = q;
                        lastRelation = FilterExpressionsRelation.And;
                    }
                }
            }
            // The remembered connective splits the text the same way, with its count passed to the
            // left half and the remainder to the right.
            if (lastIdx >= 0)
            {
                return new FilterExpressions
                {
                    Relation = lastRelation,
                    Left = GetExpressions(expressions.Substring(0, lastIdx), businessInfo, lastQ),
                    Right = GetExpressions(expressions.Substring(lastIdx + lastLength), businessInfo, itemCount - lastQ)
                };
            }
            if (isEnclose)
            {
                // With no top-level connective left, the bracketed group is parsed as a fresh
                // condition and the recorded 'not' is applied to its root node.
                FilterExpressions result = GetFilterExpressions(expressions.Substring(openIndex + 1, closeIndex - openIndex - 1), businessInfo) as FilterExpressions;
                result.Invert = isNot;
                return result;
            }
            // Anything else is a single comparison, which the leaf parses against the same
            // BusinessInfo.
            FilterItemExpressions itemExpressions = new FilterItemExpressions();
            itemExpressions.Eval(expressions, businessInfo);
            return itemExpressions;
        }
    }
}
