using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn.Args
{
  /// <summary>
  /// 校验前事件参数
  /// </summary>
  public class BeforeVerifyEventArgs : EventArgs
  {
    /// <summary>
    /// 设置新值
    /// </summary>
    /// <param name="objs"></param>
    [Obsolete("请使用两个参数的构造")]
    public BeforeVerifyEventArgs(DynamicObject[] objs)
    {
      // The obsolete constructor leaves ValidateContext null.
      DynamicObjects = objs;
    }

    /// <summary>
    /// 校验前事件参数
    /// </summary>
    /// <param name="objs"></param>
    /// <param name="validateContext">校验上下文</param>
    public BeforeVerifyEventArgs(DynamicObject[] objs, ValidateContext validateContext) {
      // DynamicObjects and ValidateContext can only be set through the constructor.
      DynamicObjects = objs;
      ValidateContext = validateContext;
    }

    /// <summary>
    /// 本次处理的对象，请勿修改不属于当前参数类的数据
    /// </summary>
    public DynamicObject[] DynamicObjects { get; private set; }
    
    /// <summary>
    /// 是否中断校验
    /// </summary>
    public bool Cancel { get; set; }

    /// <summary>
    /// 校验上下文
    /// </summary>
    public ValidateContext ValidateContext { get; private set; }
  }
}
