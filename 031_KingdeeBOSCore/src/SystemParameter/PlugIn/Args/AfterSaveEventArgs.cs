using System;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn.Args
{
  /// <summary>
  /// 保存后事件参数
  /// </summary>
  public class AfterSaveEventArgs : EventArgs
  {
  }
}
