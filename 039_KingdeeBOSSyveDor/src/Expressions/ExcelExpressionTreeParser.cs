/*
 * Turns a set of cell formulas, keyed by "row:col", into Expression objects and orders the ones
 * that reference other cells so that each comes after the formulas it references. Formulas with no
 * references are queued first, and they are the only ones whose function calls go into the
 * returned list. The remaining formulas are taken off in rounds. Each round takes every formula
 * that no other still-pending formula references, and the rounds stop when none are left or a
 * round takes nothing.
 */
using Kingdee.BOS.MeldaRo.Util;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ExcelExpressionTreeParser
    {
        /// <summary>
        /// Keys must be "row:col" with integer parts, or Convert.ToInt32 or the index into the
        /// split array throws; an empty dictionary gives an empty list.
        /// </summary>
        public List<FunctionExpression> Parse(Dictionary<string, string> dictFormulas)
        {
            Dictionary<string, Expression> dictExpression = new Dictionary<string, Expression>();//需要计算的表达式,key--为位置。
            Expression expression = null;//临时表达式对象
            String formulaA1 = "";//公式A1格式
            List<FunctionExpression> listFunctions = new List<FunctionExpression>();
            Dictionary<string, Expression> dictNeedCalc = new Dictionary<string, Expression>();//需要根据依赖关系计算的表达式
            Queue<string> queueFormulaPos = new Queue<string>();//保存计算的顺序

            string[] arrPs;
            int row;
            int col;
            foreach (string key in dictFormulas.Keys)
            {
                arrPs = key.Split(':');
                row = Convert.ToInt32(arrPs[0]);
                col = Convert.ToInt32(arrPs[1]);
                // The key's column and row are passed with the formula text so Tools.RCToA1Format
                // can rewrite it in A1 notation before it is parsed.
                formulaA1 = Kingdee.BOS.MeldaRo.Util.Tools.RCToA1Format(col, row, dictFormulas[key]);
                expression = new Expression(formulaA1);
                // A new context and provider are created for each formula rather than shared
                // between them.
                GARTEDORCalContext cont = new GARTEDORCalContext();
                expression.ReferenceValueProvider = new ReferenceValuesProvider(cont);
                dictExpression.Add(key, expression);
                if (expression.References.Count == 0)
                {//无表达式依赖
                    queueFormulaPos.Enqueue(key);
                    if (expression.ListFunctions.Count > 0)
                    {
                        listFunctions.AddRange(expression.ListFunctions);
                    }
                }
                else
                {
                    dictNeedCalc.Add(key, expression);
                }
            }
            {
                string checkKey = "";//检查是否选中的表达式。
                bool bNoParentFormula = false;//没有父级公式依赖
                List<string> listParents = new List<string>();
                while (dictNeedCalc.Keys.Count != 0)
                {
                    // listParents keeps growing across rounds, so comparing its size before and
                    // after a round shows whether this round found anything.
                    int parentCountBefore = listParents.Count;
                    foreach (var item in dictNeedCalc.Keys)
                    {
                        checkKey = item;//检查的公式
                        bNoParentFormula = false;//检查的公式是否在依赖关系中.
                        foreach (var otherKey in dictNeedCalc.Keys)
                        {
                            // A formula is held back while any other pending formula lists its key
                            // in References. Example: if X references Y and both are pending,
                            // round one takes only X, and Y is taken in round two.
                            if (otherKey != checkKey && dictNeedCalc[otherKey].References.Contains(item))
                            {
                                bNoParentFormula = true;
                                break;
                            }
                        }

                        if (!bNoParentFormula)
                        {
                            listParents.Add(item);
                        }
                    }
                    // No progress means every pending formula is referenced by another pending
                    // one, as in a cycle where X and Y reference each other; those formulas are
                    // left out of the order.
                    if (listParents.Count == parentCountBefore)
                    {
                        break;
                    }
                    #region 移除计算项，加入计算顺序，如果其下有依赖则可以计算.该过程遍历两次，取得当前可计算表达式
                    foreach (string item in listParents)
                    {
                        if (dictNeedCalc.ContainsKey(item))
                        {
                            dictNeedCalc.Remove(item);
                        }
                    }
                }
                // Formulas were collected from the outermost dependent inward, so they are
                // enqueued in reverse. In the example listParents is [X, Y] and Y is queued before
                // X, so a referenced formula comes before the one that uses it.
                for (int i = listParents.Count; i > 0; i--)
                {
                    queueFormulaPos.Enqueue(listParents[i - 1]);
                }
                #endregion
                return listFunctions;
            }
        }
    }
}
