/*
 * Bracket stage: it repeatedly finds an innermost bracket pair, evaluates the rows inside with a
 * fresh AND-then-OR chain, and replaces them with the single surviving row until no row opens a
 * bracket. The outer list then goes on to the stages it wraps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Condition
{
    /// <summary>
    ///括号解析
    /// </summary>
    class LogicParseBracket : LogicParseBase<CustomizeConditionRow>
    {

        public override void Parse()
        {
            this.DoParse();
            base.Parse();
        }

        private void DoParse()
        {
            //查找左括号
            CustomizeConditionRow leftRow = this.LogicCollection.FirstOrDefault(t => t.LeftBracket == "(");
            //没有左括号代表没有括号
            if (leftRow == null)
            {
                return;
            }
            int leftIndex = this.LogicCollection.IndexOf(leftRow);
            //查找右括号(不包含左括号)
            CustomizeConditionRow rightRow = this.LogicCollection.FirstOrDefault(t => t.RightBracket == ")");
            int rightIndex = this.LogicCollection.IndexOf(rightRow);
            //取与该右括号配对的最内层左括号
            if (rightIndex >= 0)
            {
                // FindLastIndex searches backward from the first closing row for the nearest row
                // whose LeftBracket is exactly "(", which pairs the innermost brackets. With
                // openers at 0 and 2 and a closer at 3, rows 2 to 3 are taken first.
                leftIndex = Math.Max(leftIndex, this.LogicCollection.FindLastIndex(rightIndex, t => t.LeftBracket == "("));
            }

            // This also catches an opener with no closer, since rightIndex is then -1.
            if (leftIndex > rightIndex)
            {
                throw new KDException("Condition",ResManager.LoadKDString("左右括号设置错误，左括号在右括号之后。","002013030033228",SubSystemType.SVC));
            }

            //截取括号内部(包含左右括号)
            List<CustomizeConditionRow> bracketsRows = this.LogicCollection.GetRange(leftIndex, rightIndex + 1 - leftIndex);

            //执行括号内部
            CustomizeConditionRow bracketsRow = this.ExeceteBracketParse(bracketsRows);
            // The surviving row is one of the bracketed rows, so it is removed with them and
            // reinserted where the group began.
            bracketsRows.ForEach(t => { this.LogicCollection.Remove(t); });
            //剪贴
            this.LogicCollection.Insert(leftIndex, bracketsRow);
            this.DoParse();
        }

        /// <summary>
        ///执行括号的解析(解析后的结果不应该在抛出是否拥有括号的情况)
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private CustomizeConditionRow ExeceteBracketParse(List<CustomizeConditionRow> rows)
        {
            // Clearing the brackets stops the inner parse from seeing them again and lets the
            // outer search move past this group.
            rows.ForEach(t => { t.LeftBracket = ""; t.RightBracket = ""; });
            LogicParseBase<CustomizeConditionRow> customizeConditionParse = this.SetupParse(rows);
            customizeConditionParse.Parse();
            // The survivor is the group's last row, and its Logic links the whole group to what
            // follows it.
            return customizeConditionParse.LogicCollection.FirstOrDefault();
        }

        /// <summary>
        /// 准备解析
        /// </summary>
        /// <param name="logicCollection"></param>
        /// <returns></returns>
        private LogicParseBase<CustomizeConditionRow> SetupParse(List<CustomizeConditionRow> logicCollection)
        {
            //先计算括号内部(分析算法作用域时忽略自身影响)
            CustomizeLogicParse logicParse = new CustomizeLogicParse(logicCollection);
            //再计算OR
            LogicParseOr logicParseOr = new LogicParseOr();
            logicParseOr.InitParse(logicParse);
            //再计算AND
            LogicParseAnd logicParseAnd = new LogicParseAnd();
            logicParseAnd.InitParse(logicParseOr);
            return logicParseAnd;
        }
    }
}
