/*
 * Keeps one registry of timers, keyed by string and shared through static state, so a caller can
 * see whether a timer for a key already exists before starting another. The first timer added for
 * a key stays; a lookup of an unknown key returns null.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.KDThread
{
    /// <summary>
    /// 计时器注册管理(已存在计时器，避免用户快速调用提交接口)
    /// </summary>
    public class KDTimerManager
    {
        //用户体验程序计计时器(3种提交方案,3种不同计时器)
        public const string UserExperienceTimer = "UserExperienceTimer";
        //定义一个计时器监视主键和计时器队列  
        private static Dictionary<string, System.Threading.Timer> timers = new Dictionary<string, System.Threading.Timer>();
        //添加计时器  
        public static void AddTimer(string timerKey, System.Threading.Timer timer)
        {
            // A key already present keeps its first timer and the new one is dropped; without this
            // check Dictionary.Add would throw on the duplicate key.
            if (timers.ContainsKey(timerKey)) return;

            timers.Add(timerKey, timer);
        }
        //获取计时器
        public static System.Threading.Timer ObtainTimer(string timerKey)
        {
            if (timers.ContainsKey(timerKey))
            {
                return timers[timerKey];
            }
            // Null means no timer has been registered under this key.
            return null;
        }

    }
}
