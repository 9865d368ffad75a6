/*
 * Serializable pairing of a schedule ID with a list of MonitoringSchemeInfo entries; the list is
 * null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    [Serializable]
    public class ScheduleSchemeInfo
    {
        /// <summary>
        /// 计划ID
        /// </summary>
        public string ScheduleID { get; set; }

        /// <summary>
        /// 方案信息
        /// </summary>
        public List<MonitoringSchemeInfo> SchemeInfos { get; set; }
    }
}
