/*
 * Attribute that marks a test method with an execution order number and a wait time before the
 * next marked method runs. The constructors chain, so any value not given defaults to 0.
 */
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// 执行自动化测试方法标记
    /// </summary>
    public class TestMethodAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TestMethodAttribute() : this(0) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executeSeq"></param>
        public TestMethodAttribute(int executeSeq)
        {
            this.ExecuteSeq = executeSeq;
            // Both shorter constructors end here, so a zero wait is their default.
            this.NextMethodWaitTime = 0;
        }

        /// <summary>
        /// 初始化方法标记
        /// </summary>
        /// <param name="executeSeq">初始化方法执行排序序号</param>
        /// <param name="nextMethodWaitTime">等待执行下个标记测试方法的时间（单位秒）</param>
        public TestMethodAttribute(int executeSeq, int nextMethodWaitTime)
            : this(executeSeq)
        {
            this.ExecuteSeq = executeSeq;
            // The chained this(executeSeq) call runs first and sets the wait to 0; this line then
            // overrides it with the given value.
            this.NextMethodWaitTime = nextMethodWaitTime;
        }

        /// <summary>
        /// 初始化方法执行排序序号
        /// </summary>
        public int ExecuteSeq
        {
            get;
            // Public setter, so the order can still be changed after construction, for example
            // through a named argument.
            set;
        }

        /// <summary>
        /// 等待执行下个测试方法的时间
        /// </summary>
        public int NextMethodWaitTime
        {
            get;
            // Public setter; no check here rejects a negative wait.
            set;
        }

    }
}
