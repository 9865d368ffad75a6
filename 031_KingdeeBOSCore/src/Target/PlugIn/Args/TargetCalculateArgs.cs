using System;

namespace Kingdee.BOS.Core.Target.PlugIn.Args
{
    /// <summary>
    /// 指标计算插件输出的维度
    /// </summary>
    public class TargetOutDimen
    {
    }

    /// <summary>
    /// 执行指标计算的事件参数
    /// </summary>
    public class ExcuteTargetCalEventArgs : EventArgs
    {
    }
}
