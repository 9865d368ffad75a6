using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// 测试用例执行结果
    /// </summary>
    [Serializable]
    public class TestCaseResult
    {
        /// <summary>
        /// 测试执行消息
        /// </summary>
        private string _message;

        /// <summary>
        /// 构造函数
        /// </summary>
        public TestCaseResult()
        {
            // The start time is taken at construction, so create the result just before the case
            // runs.
            this.StartDateTime = DateTime.Now;
        }


        /// <summary>
        /// 测试用例条目名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 测试开发代码中的方法名
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// 执行结果
        /// </summary>
        public bool Completed { get; set; }

        /// <summary>
        /// 执行信息
        /// </summary>
        public string Message
        {
            get
            {
                return this._message;
            }
            set
            {
                // Setting Message also stamps the end time. Setting it again moves the end time
                // and changes the measured duration.
                this._message = value;
                this.EndDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// 开始执行时间
        /// </summary>
        public DateTime StartDateTime
        {
            get;
            private set;
        }

        /// <summary>
        /// 结束执行时间
        /// </summary>
        public DateTime EndDateTime
        {
            get;set;
        }

        /// <summary>
        /// 获取基本信息方法执行耗时
        /// </summary>
        /// <returns></returns>
        public double GetTimeConsume()
        {
            // Milliseconds between construction and the last Message set. If Message was never
            // set, EndDateTime keeps its default value and the result is a large negative number.
            return (this.EndDateTime - this.StartDateTime).TotalMilliseconds;
        }
    }
}
