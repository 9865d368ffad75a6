/*
 * Names the three patrol schedules by fixed ID strings and maps each ID to its display name.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// 排程方案定义
    /// </summary>
    public static class PatScheduleInfo
    {
        /// <summary>
        /// 业务云巡检id
        /// </summary>
        public static string CloudScheduleId
        {
            get { return "SCHEDULE_PATROL_SYSTEM"; }
        }

        /// <summary>
        /// 业务表巡检id
        /// </summary>
        public static string BusineTbScheduleId
        {
            get { return "BUSINESTABLE_PATROL_SYSTEM"; }
        }

        /// <summary>
        /// 功能模块巡检id
        /// </summary>
        public static string FuncmodTbScheduleId
        {
            get { return "FUNCMODULETABLE_PATROL_SYSTEM"; }
        }

        /// <summary>
        /// 数据巡检名称字典
        /// </summary>
        public static Dictionary<string, string> PatrolNameDic
        {
            get
            {
                // A new dictionary is built on every read, with names loaded through
                // ResManager.LoadKDString each time, so a caller's changes to it affect no other
                // caller. Keys are the three ID properties above; for example,
                // PatrolNameDic[BusineTbScheduleId] gives the business table patrol name.
                return new Dictionary<string, string>() { 
                    {CloudScheduleId,ResManager.LoadKDString("业务云巡检","0032630000033706",SubSystemType.HS)},
                    {BusineTbScheduleId,ResManager.LoadKDString("业务表巡检","0032630000033707",SubSystemType.HS)},
                    { FuncmodTbScheduleId, ResManager.LoadKDString("功能模块巡检", "0032630000033708", SubSystemType.HS)}};
            }
        }
    }
}
