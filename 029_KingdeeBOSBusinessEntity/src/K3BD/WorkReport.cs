/*
 * Gives a typed view over a login statistics row stored in a DynamicObject: login days, total
 * duration, earliest login time and top count. Each property is read from and written to the
 * column of the same name.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.K3BD
{
    /// <summary>
    /// 登录信息
    /// </summary>
    public class WorkReport : Kingdee.BOS.Orm.DataEntity.DynamicObjectView
    {
        public static implicit operator WorkReport(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            return new WorkReport(obj);
        }

        public WorkReport(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj) { }

        /// <summary>
        /// 登录天数
        /// </summary>
        public int FLOGINDAYS
        {
            get
            {
                // A null column reads as 0, and any other value goes through Convert.ToInt32.
                if (this.DataEntity["FLOGINDAYS"] != null)
                {
                    return Convert.ToInt32(this.DataEntity["FLOGINDAYS"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["FLOGINDAYS"] = value;
            }
        }
        /// <summary>
        /// 使用时长
        /// </summary>
        public int FTOTALDURATION
        {
            get
            {
                // Null reads as 0, and any larger value is capped at 720 on read, so a stored 900
                // returns 720 while 300 returns 300.
                if (this.DataEntity["FTOTALDURATION"] == null)
                {
                    return 0;
                }
                else
                {
                    if (720 < Convert.ToInt32(this.DataEntity["FTOTALDURATION"]))
                    {
                        return 720;
                    }
                    else
                    {
                        return Convert.ToInt32(this.DataEntity["FTOTALDURATION"]);
                    }
                }
            }
            set
            {
                // The setter stores the raw value, so the 720 cap applies only when reading and a
                // stored 900 stays 900 in the row.
                this.DataEntity["FTOTALDURATION"] = value;
            }
        }
        /// <summary>
        /// 最早登录时间
        /// </summary>
        public DateTime FEARLISTTIME
        {
            get
            {
                // This getter has no null check. Convert.ToDateTime(null) returns
                // DateTime.MinValue, and a value that is neither a DateTime nor parsable date text
                // throws.
                return Convert.ToDateTime(this.DataEntity["FEARLISTTIME"]);
            }
            set
            {
                this.DataEntity["FEARLISTTIME"] = value;
            }
        }
        /// <summary>
        /// 使用最多
        /// </summary>
        public int FTOPCOUNTS
        {
            get
            {
                if (this.DataEntity["FTOPCOUNTS"] != null)
                {
                    // A null column reads as 0, and other values are converted with
                    // Convert.ToInt32.
                    return Convert.ToInt32(this.DataEntity["FTOPCOUNTS"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["FTOPCOUNTS"] = value;
            }
        }
    }
}
