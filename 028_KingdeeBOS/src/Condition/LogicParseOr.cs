/*
 * OR stage of the condition evaluator: it folds each row marked Or into the row after it, leftmost
 * first, then hands the list to the stage it wraps, which in the chains built here ends the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Condition
{
    /// <summary>
    /// 解析左关系OR
    /// </summary>
    class LogicParseOr : LogicParseBase<CustomizeConditionRow>
    {

        public override void Parse()
        {
            this.DoParse();
            base.Parse();
        }

        /// <summary>
        /// or逻辑符的个数只有一个结果,且左值为false的时候替换右值(执行递归)
        /// </summary>
        private void DoParse()
        {
            //只有一行结果或者没有或逻辑
            if (this.LogicCollection.Count <= 1)
            {
                return;
            }
            CustomizeConditionRow customizeRow = this.LogicCollection.FirstOrDefault(t => t.Logic == Kingdee.BOS.Workflow.Enumeration.ConditionLogic.Or);
            //没有为or的判断行
            if (customizeRow == null)
            {
                return;
            }
            int currentIndex = this.LogicCollection.IndexOf(customizeRow);
            //为逻辑OR时已经没有后续行存在
            if (currentIndex + 1 == this.LogicCollection.Count)
            {
                return;
            }
            CustomizeConditionRow nextRow = this.LogicCollection[currentIndex + 1];
            // The result lands on the next row, which keeps its own Logic. Rows (False, Or),
            // (True, Or), (False) fold to (True, Or), (False) and then to (True).
            nextRow.ConditionResult = nextRow.ConditionResult || customizeRow.ConditionResult;
            //清除后续已经经过分析后的结果
            this.LogicCollection.Remove(customizeRow);
            this.DoParse();
        }
    }
}
