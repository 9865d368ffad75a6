/*
 * Common list filter for mobile queries: an optional start and end time, a document status and a
 * person flag.
 */
using IxbeNo.Core.MFG.ENG;
using System;

namespace IxbeNo.Core.Mobile.Objects
{
    public class MobCommonFilterParams
    {
        public MobCommonFilterParams()
        {
           
        }

        /// <summary>
        /// Sets the time range and status; IsPerson stays false until set.
        /// </summary>
        public MobCommonFilterParams(DateTime? sTime, DateTime? eTime,string documentStatus)
        {
            StartTime = sTime;
            EndTime = eTime;
            DocumentStatus = documentStatus;
        }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public string DocumentStatus { get; set; }

        /// <summary>
        /// 是否过滤人员相关
        /// </summary>
        public bool IsPerson { get; set; }
    }
}
