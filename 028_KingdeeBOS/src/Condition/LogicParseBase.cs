/*
 * Base of the chained condition stages. Each stage wraps another and shares its row list; its
 * Parse does its own folding and then calls the wrapped stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Condition
{
    public abstract class LogicParseBase<T> where T : Kingdee.BOS.Workflow.Model.WfCustomizeCondition
    {
        /// <summary>
        /// 实际解析的内容(对象嵌套)
        /// </summary>
        protected LogicParseBase<T> _actualParse = null;
        /// <summary>
        /// 当前对象解析后的结果
        /// </summary>
        public List<T> LogicCollection { get; protected set; }

        public string Expression { get; set; }
        /// <summary>
        /// 解析后的结果只有一行,代表其中一类解析后的最终结果
        /// </summary>
        public T ResultRow
        {
            get
            {
                // Null or empty lists give default(T), which is null because T is a class.
                if (this.LogicCollection == null || this.LogicCollection.Count <= 0)
                {
                    return default(T);
                }
                return this.LogicCollection[0];
            }
        }

        /// <summary>
        /// 初始化参与解析的对象类(自己不能作为自己的parse对象)
        /// </summary>
        /// <param name="actualParse"></param>
        public void InitParse(LogicParseBase<T> actualParse)
        {
            // Takes the wrapped stage's list by reference, so both stages edit the same list.
            this._actualParse = actualParse;
            this.LogicCollection = this._actualParse.LogicCollection;
        }
        /// <summary>
        /// 开始解析算法
        /// </summary>
        public virtual void Parse()
        {
            if (this._actualParse != null)
            {
                // Passes this stage's current list down, so the inner stage works on it even if
                // LogicCollection was reassigned after InitParse.
                this._actualParse.LogicCollection = this.LogicCollection;
                this._actualParse.Parse();
            }
        }

    }
}
