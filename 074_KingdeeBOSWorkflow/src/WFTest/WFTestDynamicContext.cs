/*
 * Script evaluation context for the test run. It builds a WFTestWrapperForText as its WF wrapper,
 * and a case-insensitive lookup of "WF" returns the wrapper held in _wfWrapper, while every other
 * key goes to the base context.
 */
using Kingdee.BOS.Workflow.Engine;
using System;

namespace Kingdee.BOS.Workflow.WFTest
{
    public class WFTestDynamicContext : WorkflowDynamicContext
    {
        public WFTestDynamicContext(ActionEventContext ctx) : base(ctx) { }

        /// <summary>
        /// 可创建测试平台运行环境下的WFWrapper对象
        /// </summary>
        protected override WFWrapper CreateWFWrapper(ActionEventContext ctx)
        {
            return new WFTestWrapperForText(ctx);
        }

        /// <summary>
        /// 返回动态上下文wf属性的值
        /// </summary>
        /// <param name="key">属性名,不区分大小写</param>
        protected override object GetWfWrapperField(string key)
        {
            //调用脚本WF.属性名时，返回此对象
            if (key.Equals("WF", StringComparison.OrdinalIgnoreCase))
                return _wfWrapper;
            return base.GetWfWrapperField(key);
        }
    }
}
