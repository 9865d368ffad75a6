using System;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// 状态机内核异常信息
  /// </summary>
  [Serializable]
  public class WorkflowKernelException : Exception
  {
    /// <summary>
    /// 初始化内核异常的新实例
    /// </summary>
    public WorkflowKernelException() { }

    /// <summary>
    /// 使用指定的消息初始化内核异常的新实例
    /// </summary>
    public WorkflowKernelException(string message) : base(message) { }

    /// <summary>
    /// 使用指定的消息以及内部异常来初始化内核异常的新实例
    /// </summary>
    /// <param name="message">异常消息</param>
    /// <param name="inner">引发该异常的内部异常</param>
    public WorkflowKernelException(string message, Exception inner) : base(message, inner) { }

    /// <summary>
    /// 由序列化对象数据的方式初始化内核异常的新实例
    /// </summary>
    protected WorkflowKernelException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
      : base(info, context) { }
  }
}
