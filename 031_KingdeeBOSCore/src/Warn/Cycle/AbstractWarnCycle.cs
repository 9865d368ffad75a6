/*
 * Picks the warning interval type. GetInstance returns a new day, week or month cycle object for
 * the matching WarnCycleType value. The abstract class itself adds no other members.
 */
using Kingdee.BOS.Core.Interaction;
using System;

namespace Kingdee.BOS.Core.Warn.Cycle
{
    /// <summary>
    /// 预警间隔描述
    /// </summary>
    [Serializable]
    public abstract class AbstractWarnCycle : IWarnCycle
    {
        public static AbstractWarnCycle GetInstance(WarnCycleType warnCycleType)
        {
            switch (warnCycleType)
            {
                case WarnCycleType.WarnDayCycle:
                    return new WarnDayCycle();
                case WarnCycleType.WarnWeekCycle:
                    return new WarnWeekCycle();
                case WarnCycleType.WarnMonthCycle:
                    return new WarnMonthCycle();
                // Any other enum value returns null rather than throwing, so callers must
                // null-check the result.
                default:
                    return null; 
            }
        }
    }
}
