using Kingdee.BOS.Core.Target.PlugIn.Args;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Target.PlugIn
{
    /// <summary>
    /// 指标计算插件
    /// </summary>
    public interface ITargetCalculatePlugIn
    {
        /// <summary>
        /// 获取指标结果分析辅助维度
        /// </summary>
        /// <returns></returns>
        List<TargetOutDimen> GetTargetOutDimen();

        /// <summary>
        /// 执行指标统计计算
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        List<TargetValue> ExcuteTargetCalculate(ExcuteTargetCalEventArgs e);
    }
}
