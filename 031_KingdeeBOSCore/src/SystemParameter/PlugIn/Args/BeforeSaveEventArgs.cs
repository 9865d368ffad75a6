using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn.Args
{
  /// <summary>
  /// 保存前事件参数
  /// </summary>
  public class BeforeSaveEventArgs : EventArgs
  {
    /// <summary>
    /// 设置新值
    /// </summary>
    /// <param name="obj"></param>
    public BeforeSaveEventArgs(DynamicObject[] obj)
    {
      // The array is stored as given; Cancel and ignoreWarning both start as false.
      DynamicObjects = obj;
    }

    /// <summary>
    /// 本次处理的对象，请勿修改不属于当前参数类的数据
    /// </summary>
    public DynamicObject[] DynamicObjects { get; private set; }
    
    /// <summary>
    /// 是否需要忽略警告、提示消息继续保存
    /// </summary>
    public bool ignoreWarning { get; set; }

    /// <summary>
    /// 是否中断保存
    /// </summary>
    public bool Cancel { get; set; }
  }
}
