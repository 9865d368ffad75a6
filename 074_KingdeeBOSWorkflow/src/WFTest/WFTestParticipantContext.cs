/*
 * Participant-resolution context for the test run; it differs from its base only in using
 * WFTestWrapperForParticipant as its WF wrapper.
 */
using Kingdee.BOS.Workflow.Engine;

namespace Kingdee.BOS.Workflow.WFTest
{
    public class WFTestParticipantContext : WorkflowParticipantContext
    {
        public WFTestParticipantContext(ActionEventContext ctx) : base(ctx) { }

        /// <summary>
        /// 工作流测试平台重写创建WFWrapper对象的方法，获取测试运行底下的WFWrapper对象
        /// </summary>
        protected override WFWrapper CreateWFWrapper(ActionEventContext ctx)
        {
            return new WFTestWrapperForParticipant(ctx);
        }
    }
}
