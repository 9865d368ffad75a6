using System;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn.Args
{
  /// <summary>
  /// 单据保存失败事件参数
  /// </summary>
  public class SaveBillFailedEventArgs : EventArgs
  {
    /// <summary>
    /// 异常
    /// </summary>
    public Exception Error { get; set; }

    /// <summary>
    /// 是否取消错误信息
    /// </summary>
    public bool CancelErrorMessage { get; set; }

    /// <summary>
    /// 单据保存失败事件参数
    /// </summary>
    /// <param name="error"></param>
    public SaveBillFailedEventArgs(Exception error) {
      // CancelErrorMessage starts as false, so the error message is shown unless a handler sets
      // it.
      this.Error = error;
    }
  }
}
