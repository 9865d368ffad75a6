/*
 * Reads two boolean platform settings for the current context from the system parameter service.
 * Each value is converted with Convert.ToBoolean and defaults to false when the service returns
 * null.
 */
using Kingdee.BOS.ServiceHelper;
using System;

namespace Kingdee.BOS.NotePrinting.Util
{
    class PrintParameterUtil
    {
        /// <summary>
        /// 获取套打跨页自动另存-是否跨页正常显示原始数据
        /// </summary>
        /// <param name="ctx">当前用户</param>
        /// <returns></returns>
        public static bool IsCrossEconomizePaper(Context ctx)
        {
            object paramObj = SystemParameterServiceHelper.GetParamter(ctx, 0,
                    0, "BOS_PlatformConfig", "IsCrossEconomizePaper", 0);
            bool IsCrossEconomizePaper = false;
            if (paramObj != null)
            {
                // Convert.ToBoolean accepts a bool, a number (any non-zero value is true) or the
                // text "True" or "False" in any case. Any other string throws FormatException.
                IsCrossEconomizePaper = Convert.ToBoolean(paramObj);
            }
            return IsCrossEconomizePaper;
        }

        /// <summary>
        /// 跨页时，使用真实页码
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsCrossPageUsedRealNum(Context ctx)
        {
            object paramObj = SystemParameterServiceHelper.GetParamter(ctx, 0,
                    0, "BOS_PlatformConfig", "IsCrossPageUsedRealNum", 0);
            bool IsCrossPageUsedRealNum = false;
            if (paramObj != null)
            {
                IsCrossPageUsedRealNum = Convert.ToBoolean(paramObj);
            }
            return IsCrossPageUsedRealNum;
        }
    }
}
