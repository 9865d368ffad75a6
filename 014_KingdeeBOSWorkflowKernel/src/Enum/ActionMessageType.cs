/*
 * Names the message kinds that IActionEvent.IsMessageType tests a context against.
 */
namespace Kingdee.BOS.Workflow.Kernel.Enum
{
  /// <summary>
  /// 操作消息类型
  /// </summary>
  public enum ActionMessageType : int
  {
    Normal = 2,

    Exception = 4,

    Cancel = 8,
  }
}
