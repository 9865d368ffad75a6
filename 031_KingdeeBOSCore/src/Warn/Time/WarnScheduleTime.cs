/*
 * Abstract base for warning schedule times. GetInstance chooses the day, week or month subclass
 * from an ExecuteIntervalUnit. Each subclass must fill itself with LoadData, either from a data
 * reader row or from a DynamicObject, and must compute the next run with GetNextDateTime. The base
 * holds no state of its own, so every loading and date rule lives in the subclasses.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.Core.Warn.Time
{
    [Serializable]
    [JsonWithInstClassName]
    public abstract class WarnScheduleTime
    {
        public static WarnScheduleTime GetInstance(ExecuteIntervalUnit ScheduleType)
        {
            switch (ScheduleType)
            {
                case ExecuteIntervalUnit.Day:
                    return new WarnScheduleDay();
                case ExecuteIntervalUnit.Week:
                    return new WarnScheduleWeek();
                case ExecuteIntervalUnit.Month:  
                    return new WarnScheduleMonth();  
                // Units other than Day, Week and Month give null, so a caller must check the
                // result before calling LoadData or GetNextDateTime on it.
                default:
                    return null;
            }
             
        }

        /// <summary>
        /// 根据调度表数据集加载调度表对象
        /// </summary>
        /// <param name="reader"></param>
        public abstract void LoadData(IDataReader reader);

        /// <summary>
        /// 根据调度表数据包加载调度表对象
        /// </summary>
        /// <param name="dObj"></param>
        public abstract void LoadData(DynamicObject dObj);

        /// <summary>
        /// 根据当前时间推算出下一次的调度时间
        /// </summary>
        /// <param name="warnCycleExecuteTime"></param>
        /// <param name="curDateTime"></param>
        /// <returns></returns>
        public abstract DateTime GetNextDateTime(DateTime warnCycleExecuteTime, DateTime curDateTime, bool isContainsThisMonth = false);
    }
}
