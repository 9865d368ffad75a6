/*
 * TestObjectResult gathers the case results for one tested object. It starts with an empty list
 * and a creation timestamp, then derives its success flag and message from the first case that did
 * not complete. UnitTestContext only carries a Context for test code to use.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// 测试对象执行结果
    /// </summary>
    [Serializable]
    public class TestObjectResult
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TestObjectResult()
        {
            // Starts empty so Completed and Message work before any result is added. If the setter
            // later assigns null, both of them throw.
            TestCaseResults = new List<TestCaseResult>();
            // Set once at construction through a private setter, so it records when this object
            // was created, not when the cases finished.
            this.Datetime = DateTime.Now;
        }

        /// <summary>
        /// 执行结果对象名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 测试用例执行结果
        /// </summary>
        public List<TestCaseResult> TestCaseResults { get; set; }

        /// <summary>
        /// 执行结果对象类
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 执行结果
        /// </summary>
        public bool Completed
        {
            get
            {
                // True when no case failed, including when the list is empty. For example, results
                // [done, failed, done] give false.
                return this.TestCaseResults.FirstOrDefault(result => !result.Completed) == null;
            }
        }

        /// <summary>
        /// 执行消息
        /// </summary>
        public string Message
        {
            get
            {
                // Only the first failing case's message is returned; later failures are not
                // combined into it.
                var failedResult = this.TestCaseResults.FirstOrDefault(result => !result.Completed);
                if (failedResult == null)
                {
                    // No case failed, so a fixed success text is returned.
                    return ResManager.LoadKDString("执行成功。", "002022030011632", SubSystemType.BOS);
                }
                else
                {
                    return failedResult.Message;
                }
            }
        }

        /// <summary>
        /// 执行时间
        /// </summary>
        public DateTime Datetime { get; private set; }

        /// <summary>
        /// 测试单元所属子系统
        /// </summary>
        public string SubSystemId { get; set; }
    }

    /// <summary>
    /// 单元测试上下文
    /// </summary>
    public class UnitTestContext
    {
        /// <summary>
        /// Read-only to callers; assigned only by the constructor.
        /// </summary>
        public Context Context { get; private set; }

        public UnitTestContext(Context context)
        {
            this.Context = context;
        }
    }
}
