using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn.Args
{
  /// <summary>
  /// 校验事件参数
  /// </summary>
  public class VerifyEventArgs : EventArgs
  {
    /// <summary>
    /// 消息
    /// </summary>
    [Obsolete("请使用ValidateContext属性管理错误")]
    public Dictionary<string, Object> ErrorDictionary{get; set;}

    /// <summary>
    /// 消息
    /// </summary>
    [Obsolete("请使用ValidateContext属性管理错误")]
    public string ErrorMessage { get; set; }

    /// <summary>
    /// 错误行，为-1表示不是某行
    /// </summary>
    [Obsolete("请使用ValidateContext属性管理错误")]
    public int ErrorRow { get; set; }

    /// <summary>
    /// 出错字段
    /// </summary>
    [Obsolete("请使用ValidateContext属性管理错误")]
    public string ErrorField{ get; set;}

    /// <summary>
    /// 校验上下文，用于管理插件消息
    /// </summary>
    public ValidateContext ValidateContext { get; private set; }

    /// <summary>
    /// 校验事件
    /// </summary>
    [Obsolete("请使用校验构造。")]
    public VerifyEventArgs()
    {
      // The default ErrorRow of -1 means the error does not belong to a particular row; the
      // ValidateContext constructor leaves ErrorRow at 0.
      this.ErrorRow = -1;
    }

    /// <summary>
    /// 校验事件
    /// </summary>
    /// <param name="validateContext"></param>
    public VerifyEventArgs(ValidateContext validateContext) {
      // Only this constructor sets ValidateContext; the obsolete constructor leaves it null.
      ValidateContext = validateContext;
    }
  }
}
