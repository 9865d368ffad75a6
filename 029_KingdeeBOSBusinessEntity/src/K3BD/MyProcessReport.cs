/*
 * Holds process statistics. MyProcessReport keeps two counts, ProcessReportItem is a typed view
 * over a DynamicObject row with form type ID, name and count columns, and BusinessProcessReport
 * pairs a count with a list of those rows.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.K3BD
{
    /// <summary>
    /// 我的流程统计
    /// </summary>
    public class MyProcessReport
    {
        /// <summary>
        /// 我的流程
        /// </summary>
        public int ProcessCount { get; set; }

        /// <summary>
        /// 整个账套用户流程数
        /// </summary>
        public int ProcessCountAllUsers { get; set; }
    }

    public class ProcessReportItem : Kingdee.BOS.Orm.DataEntity.DynamicObjectView
    {
        /// <summary>
        /// The implicit conversion lets a DynamicObject be added to a
        /// List&lt;ProcessReportItem&gt;, such as ReportItems, without an explicit constructor
        /// call.
        /// </summary>
        public static implicit operator ProcessReportItem(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            return new ProcessReportItem(obj);
        }

        public ProcessReportItem(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj) { }

        public string FOBJECTTYPEID
        {
            get
            {
                // A null column yields an empty string instead of null.
                if (this.DataEntity["FOBJECTTYPEID"] != null)
                {
                    return Convert.ToString(this.DataEntity["FOBJECTTYPEID"]);
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["FOBJECTTYPEID"] = value;
            }
        }
        public string FNAME
        {
            get
            {
                if (this.DataEntity["FNAME"] != null)
                {
                    return Convert.ToString(this.DataEntity["FNAME"]);
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["FNAME"] = value;
            }
        }
        public int FCOUNTS
        {
            get
            {
                // Null reads as 0. Otherwise Convert.ToInt32 converts the value, so a stored
                // decimal such as 4.5 rounds to even and gives 4.
                if (this.DataEntity["FCOUNTS"] != null)
                {
                    return Convert.ToInt32(this.DataEntity["FCOUNTS"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["FCOUNTS"] = value;
            }
        }
    }

    /// <summary>
    /// ReportItems is null until it is assigned, so it must be set before callers enumerate it.
    /// </summary>
    public class BusinessProcessReport
    {
        /// <summary>
        /// 浏览单据数
        /// </summary>
        public int ProcessCount { get; set; }

        /// <summary>
        /// 业务流程统计
        /// </summary>
        public List<ProcessReportItem> ReportItems { get; set; }

    }
}
