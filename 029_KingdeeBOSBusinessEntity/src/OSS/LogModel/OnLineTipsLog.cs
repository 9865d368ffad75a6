/*
 * Records how users interact with online tips. The constructor fills in the passport, time,
 * database, tip entry and extra text, and the remaining fields, such as stay and open times and
 * the menu, link and object identifiers, are set afterwards.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 在线提示使用日志
    /// </summary>
    [Serializable]
    public class OnLineTipsLog : BaseLogInfo
    {
        public OnLineTipsLog(int invokingId, string kdPassportId, DateTime time, string dbId, string entryId, string extra)
            : base(invokingId)
        {
            this.KDPassportId = kdPassportId;
            this.Time = time;
            // DBID is the member inherited from BaseLogInfo.
            this.DBID = dbId;
            this.EntryId = entryId;
            this.Extra = extra;
        }

        public string KDPassportId { get; set; }

        /// <summary>
        /// The time is passed in rather than read from the clock, so the caller decides which
        /// moment it records.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 提示分录
        /// </summary>
        public string EntryId { get; set; }

        public string Extra { get; set; }

        public string TempId { get; set; }

        public string POSId { get; set; }

        /// <summary>
        /// 收集类型（点击问号/提交反馈）
        /// </summary>
        public string CollectType { get; set; }

        /// <summary>
        /// 停留时长（毫秒）
        /// </summary>
        public string TipsStayTimes { get; set; }

        public string TipsOpenTimes { get; set; }

        public string TipsType { get; set; }

        public string SubSystem { get; set; }

        public string MenuID { get; set; }

        public string LinkUrl { get; set; }

        public string ObjEntityId { get; set; }

        public string ObjectId { get; set; }

        public string ObjEntityBarId { get; set; }

        public string ObjFieldId { get; set; }
    }
}
