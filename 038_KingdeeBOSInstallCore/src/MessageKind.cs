namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 枚举类 : 信息类型 0: 信息，1: 警告，2：错误
    /// </summary>
    public enum MessageKind
    {
      /// <summary>
      /// Implicit values are 0, 1 and 2. Unlike MsgType, they cannot be combined.
      /// </summary>
      Info,
      Warnning,
      Error
    }
}
