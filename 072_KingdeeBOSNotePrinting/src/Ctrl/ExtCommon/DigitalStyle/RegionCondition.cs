/*
 * Reports a condition string as a region condition exactly when it is non-null and starts with
 * '$'.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    public class RegionCondition
    {
        public static bool isRegionCondition(String condition)
        {
            return condition != null && condition.StartsWith("$");
        }
    }
}
