/*
 * First stage of the condition evaluator: it keeps its own list of the rows and ends the
 * delegation chain. InitParse stacks bracket, AND and OR stages around it. Parse on the returned
 * object runs the outermost stage first, so brackets are collapsed, then AND pairs, then OR pairs,
 * leaving the outcome in ResultRow.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Condition
{
    /// <summary>
    /// 自定义条件解析
    /// </summary>
    public class CustomizeLogicParse : LogicParseBase<CustomizeConditionRow>
    {
        /// <summary>
        /// 需要经过解析的条件集合
        /// </summary>
        /// <param name="logicCollection"></param>
        public CustomizeLogicParse(IEnumerable<CustomizeConditionRow> logicCollection)
        {
            // The list is copied but the row objects are not, so parsing edits the caller's rows
            // while removing them only from this list.
            this.LogicCollection = new List<CustomizeConditionRow>();
            this.LogicCollection.AddRange(logicCollection);
        }

        /// <summary>
        /// Does nothing, which stops the chain of base Parse calls.
        /// </summary>
        public override void Parse()
        {
        }
        /// <summary>
        /// 初始化解析的位置(先解析括号)(左关系操作的顺序为从左到右,优先级为第一)
        /// </summary>
        /// <param name="logicCollection"></param>
        /// <returns></returns>
        public static LogicParseBase<CustomizeConditionRow> InitParse(IEnumerable<CustomizeConditionRow> logicCollection)
        {
            //先计算括号内部(分析算法作用域时忽略自身影响)
            CustomizeLogicParse logicParse = new CustomizeLogicParse(logicCollection);
            //再计算OR
            LogicParseOr logicParseOr = new LogicParseOr();
            logicParseOr.InitParse(logicParse);
            //再计算AND
            LogicParseAnd logicParseAnd = new LogicParseAnd();
            logicParseAnd.InitParse(logicParseOr);
            //最后解析
            LogicParseBracket logicParseBracket = new LogicParseBracket();
            logicParseBracket.InitParse(logicParseAnd);
            return logicParseBracket;
        }

        /// <summary>
        /// 流程条件表达式
        /// </summary>
        /// <returns></returns>
        public string ParseExpression()
        {
            // Reads ConditionResult as it stands. Each row except the last is followed by its
            // Logic, written as Or for Or and as And for anything else. For example, rows (True,
            // Or) and (False) inside one bracket pair give (True Or False) plus trailing blanks.
            string conditionExpession = string.Empty;
            string blank = " ";

            for (int i = 0; i < this.LogicCollection.Count; i++)
            {
                CustomizeConditionRow item = this.LogicCollection[i];
                string logicType = string.Empty;
                if (i < (this.LogicCollection.Count - 1))
                {
                    logicType = Kingdee.BOS.Workflow.Enumeration.ConditionLogic.And.ToString();
                    if (item.Logic == Kingdee.BOS.Workflow.Enumeration.ConditionLogic.Or)
                    {
                        logicType = Kingdee.BOS.Workflow.Enumeration.ConditionLogic.Or.ToString();
                    }
                }
                conditionExpession += item.LeftBracket + item.ConditionResult.ToString() + item.RightBracket + blank + logicType + blank;
            }
            return conditionExpession;
        }
    }
}
