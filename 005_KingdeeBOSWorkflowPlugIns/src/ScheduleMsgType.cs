/*
 * Schedule message kinds with explicit values 0 to 3; None is 0.
 */
namespace Kingdee.BOS.Workflow.PlugIns
{
    public enum ScheduleMsgType
    {
        None = 0,
        成功时消息 = 1,
        异常时消息 = 2,
        未执行时消息 = 3,
    }
}
