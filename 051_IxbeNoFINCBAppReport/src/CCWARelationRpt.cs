/*
 * Reports every cost center to work activity pairing. The opening parameter decides whether the
 * cost center or the work activity is the parent side. The SQL build selects all pairs, with codes
 * and current-locale names, into the report temp table, numbering rows by the parent's id. The
 * header then lists the parent's columns first. The header reads the parent choice stored during
 * the SQL build, so building headers first gives the work-activity-first layout.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Permission;

namespace IxbeNo.FIN.CB.App.Report
{
    [Description("成本中心和作业活动对应关系报表实现")]
    public class CCWARelationRpt : AbstractCBReportService
    {
        /// <summary>
        /// 父表格标识（成本中心或者作业活动）
        /// </summary>
        private string ParentFormId = string.Empty;

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The opening parameters must be a dictionary. Without the report key, ParentFormId
            // stays empty and the work activity is treated as parent.
            var customParams = (Dictionary<string, object>)filter.CustomParams;
            Dictionary<string, object> paraDic = customParams["OpenParameter"] as Dictionary<string, object>;
            if (paraDic.ContainsKey("CB_CCWARELATIONRPT"))
            {
                this.ParentFormId = paraDic["CB_CCWARELATIONRPT"].ToString();
            }

            StringBuilder strSql = new StringBuilder();
            // The name tables are left-joined by locale, so a record with no name in the current
            // language still appears, with a single space as its name.
            strSql.AppendFormat(" SELECT wa.FNUMBER AS FWORKACTIVITYRNUMBER,ISNULL(waL.FNAME,' ') AS FWORKACTIVITYNAME, ");
            strSql.AppendFormat(" cc.FNUMBER AS FCOSTCENTERNUMBER,ISNULL(ccL.FNAME,' ') AS FCOSTCENTERNAME,");

            // The KSQL_SEQ template receives the parent's id column as its ordering column: the
            // cost center id when the parent is CB_COSTCENTER, otherwise the work activity id.
            strSql.AppendFormat("{0} into {1} ", string.Format(KSQL_SEQ, this.ParentFormId == "CB_COSTCENTER" ? "ccwa.FCOSTCENTERID" : "ccwa.FWORKACTIVEID"), tableName);
            strSql.AppendFormat(" FROM T_CB_COSTCENTERWA ccwa");
            // Inner joins drop any relation row whose cost center or work activity record does not
            // exist.
            strSql.AppendFormat(" INNER JOIN T_CB_COSTCENTER cc ON cc.FCOSTCENTERID=ccwa.FCOSTCENTERID");
            strSql.AppendFormat(" LEFT JOIN T_CB_COSTCENTER_L ccL ON ccL.FCOSTCENTERID=cc.FCOSTCENTERID AND ccL.FLOCALEID={0}", LCID);
            strSql.AppendFormat(" INNER JOIN T_CB_WORKACTIVITIES wa ON wa.FWORKACTIVEID=ccwa.FWORKACTIVEID");
            strSql.AppendFormat(" LEFT JOIN T_CB_WORKACTIVITIES_L waL ON wa.FWORKACTIVEID=waL.FWORKACTIVEID AND waL.FLOCALEID={0}", LCID);

            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), null);
        }
        /// <summary>
        /// 获得列表的标题
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            // Column order mirrors the ordering column chosen in the SQL, so the parent's code and
            // name come first.
            if (this.ParentFormId == "CB_COSTCENTER")
            {
                header.AddChild("FCOSTCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FIN), this.LCID));
                header.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FIN), this.LCID));
                header.AddChild("FWORKACTIVITYRNUMBER", new LocaleValue(ResManager.LoadKDString("作业活动编码", "003215000011614", SubSystemType.FIN), this.LCID));
                header.AddChild("FWORKACTIVITYNAME", new LocaleValue(ResManager.LoadKDString("作业活动名称", "003215000011615", SubSystemType.FIN), this.LCID));
            }
            else
            {
                header.AddChild("FWORKACTIVITYRNUMBER", new LocaleValue(ResManager.LoadKDString("作业活动编码", "003215000011614", SubSystemType.FIN), this.LCID));
                header.AddChild("FWORKACTIVITYNAME", new LocaleValue(ResManager.LoadKDString("作业活动名称", "003215000011615", SubSystemType.FIN), this.LCID));
                header.AddChild("FCOSTCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FIN), this.LCID));
                header.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FIN), this.LCID));
            }
            return header;
        }

        /// <summary>
        /// 获取列头标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // An empty title set is returned, so the report shows no extra titles.
            return new ReportTitles();
        }
    }
}
