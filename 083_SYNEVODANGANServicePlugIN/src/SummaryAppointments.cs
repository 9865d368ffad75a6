/*
 * Builds a summary report of archive consultations and file receipts, with one row per date (or
 * year) and enterprise nature. GetReportHeaders declares the column keys.
 * BuilderReportSqlAndTempTable writes rows under those same keys into the temp table by running
 * SELECT INTO. GetSummaryColumnInfo marks the five count columns as summed totals. The key strings
 * must match in all three places, or columns show empty or totals fail to bind.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using SYNEVO.LicVerify;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace SYNEVO.DANGAN.ServicePlugIN
{
    /// <summary>
    /// 动态报表插件
    /// </summary>
    [Description("预约汇总")]
    [HotUpdate]
    public class SummaryAppointments : SysReportBaseService
    {
        /// <summary>
        /// 插件初始操作,设置报表类型及是否使用界面设计器的列
        /// </summary>
        public override void Initialize()
        {
            // A plain flat report, with no tree or grouping mode.
            base.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL; //普通报表
            // With designer columns off, the visible columns come only from the headers that
            // GetReportHeaders builds in code.
            base.ReportProperty.IsUIDesignerColumns = false; //是否使用界面设计器的列
            // The base Initialize runs after both properties are set, so it sees the chosen report
            // type.
            base.Initialize();
        }

        /// <summary>
        /// 设置报表列
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // The license check runs before any column is built, so an expired license stops the
            // report from opening with a plain Exception.
            if (!LicScheduler.LicVerify()) throw new Exception("lic过期");
            //默认方法可能包含了从过滤条件中过滤参数列,不使用的话可以自行构建
            ReportHeader header = base.GetReportHeaders(filter);

            //添加非绑定到列表的字段列
            header.AddChild("FDate", new LocaleValue("&时间", base.Context.UserLocale.LCID));
            // FDate holds a year number when FType is "1", and a yyyy-MM-dd text otherwise, so
            // this one column carries two formats.
            header.AddChild("FirmNature", new LocaleValue("&企业性质", base.Context.UserLocale.LCID));
            // FCYCount and FCYFCount both come from the same COUNT(*) in the SQL, so every row
            // shows the same number in these two columns.
            header.AddChild("FCYCount", new LocaleValue("&总查阅次数", base.Context.UserLocale.LCID));
            header.AddChild("FCYFCount", new LocaleValue("&查阅份数", base.Context.UserLocale.LCID));
            // Online-appointment consultations are access rows with FNOAPPOINTMENT '0'; the
            // offline column below counts those with '1'.
            header.AddChild("FXSCYCount", new LocaleValue("&线上预约查阅次数", base.Context.UserLocale.LCID));
            header.AddChild("FXXCYCount", new LocaleValue("&线下未预约查阅次数", base.Context.UserLocale.LCID));
            // Transfer counts come only from the file-management branch of the query, not from
            // access records.
            header.AddChild("FYYFCount", new LocaleValue("&移交份数", base.Context.UserLocale.LCID));
            return header;
        }

        /// <summary>
        ///  构建报表，查询语句，并创建临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Executes the dialect SQL below, which creates and fills the framework-supplied temp
            // table.
            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // FType "1" selects grouping by year; any other value groups by day.
            string FType = customFilter["FType"].ToString();
            // Both bounds default to today, so a filter with no dates set reports a single day.
            string FDate = DateTime.Now.ToString("yyyy-MM-dd");
            string FDate1 = DateTime.Now.ToString("yyyy-MM-dd");
            // Fills the base class sequence template with the ordering FDate Desc; the result is
            // emitted as an extra column of the SELECT INTO.
            string KSQL_SEQ1 = string.Format(KSQL_SEQ, "FDate Desc");
            if (customFilter["FDate"] != null)
            {
                // Normalizing to zero-padded yyyy-MM-dd lets the SQL compare dates as text, with
                // the same result as comparing them as dates.
                FDate = DateTime.Parse(customFilter["FDate"].ToString()).ToString("yyyy-MM-dd");
            }
            if (customFilter["FDate1"] != null)
            {
                // FDate1 is the inclusive upper bound, compared with <= in both branches.
                FDate1 = DateTime.Parse(customFilter["FDate1"].ToString()).ToString("yyyy-MM-dd");
            }

            string sql = "";
            if (FType == "1")
            {
                // The yearly query unions two grouped sets and then re-sums them by (FDate,
                // FirmNature), giving one row per pair. The first set comes from processed,
                // enabled access records; LEFT(FDATETIME1,10) takes the date part of the stored
                // text timestamp. Those records are left-joined to files on FIDCARD, so access
                // rows without a matching file fall into a NULL FirmNature group. The second set
                // counts approved, non-invalidated files by receipt date. Example: 3 access rows
                // (two '0', one '1') plus 2 received files for the same year and nature give
                // FCYCount 3, FXSCYCount 2, FXXCYCount 1, FYYFCount 2.
                sql = $@"/*dialect*/SELECT FDate, FirmNature,
                                       SUM(CYCount) AS FCYCount, 
                                       SUM(CYFCount) AS FCYFCount, 
                                       SUM(XSCYCount)AS FXSCYCount,
                                       SUM(XXCYCount)AS FXXCYCount,
                                       SUM(YYFCount) AS FYYFCount,
                                                {KSQL_SEQ1} into {tableName}
                                    FROM (
                                    SELECT
                                    YEAR(CAST(LEFT(FDATETIME1,10) AS DATE)) AS FDate,
                                    t2.FENTERPRISEQUALITY as FirmNature,--企业性质
                                    COUNT(*) AS CYCount,
                                    COUNT(*) AS CYFCount,
                                    SUM(CASE WHEN FNOAPPOINTMENT = '0' AND FHANDLESTATES = 'Y' AND FFORBIDSTATUS = 'A' THEN 1 ELSE 0 END) AS XSCYCount,
                                    SUM(CASE WHEN FNOAPPOINTMENT = '1' AND FHANDLESTATES = 'Y' AND FFORBIDSTATUS = 'A' THEN 1 ELSE 0 END) AS XXCYCount,
                                    0 AS YYFCount
                                    FROM
                                        T_DA_ArchiveAccess t1 left join T_SYNEVO_FilesManage t2 on t1.FIDCARD=t2.FIDCARD 
                                    WHERE
                                        FHANDLESTATES = 'Y'
                                        AND FFORBIDSTATUS = 'A'
                                        AND FORMAT(CAST(LEFT(t1.FDATETIME1, 10) AS DATE), 'yyyy-MM-dd') >= '{FDate}'
                                        AND FORMAT(CAST(LEFT(t1.FDATETIME1, 10) AS DATE), 'yyyy-MM-dd') <= '{FDate1}'
                                    GROUP BY
                                        YEAR(CAST(LEFT(FDATETIME1,10) AS DATE)),t2.FENTERPRISEQUALITY
                                    
                                    UNION ALL
                                    
                                    select
                                    YEAR(FRECEIPTDATE)  AS FDate, 
                                    FENTERPRISEQUALITY as FirmNature,--企业性质
                                               0 AS CYCount, 
                                               0 AS CYFCount,
                                               0 AS XSCYCount,
                                               0 AS XXCYCount,
                                               COUNT(*) AS YYFCount
                                    from  T_SYNEVO_FilesManage 
                                    where FDOCUMENTSTATUS='C' and FINVALIDATEDSTATUS='A'
                                    and FORMAT(FRECEIPTDATE, 'yyyy-MM-dd')>='{FDate}'
                                    and FORMAT(FRECEIPTDATE, 'yyyy-MM-dd')<='{FDate1}'
                                    GROUP BY YEAR(FRECEIPTDATE),FENTERPRISEQUALITY) AS CombinedResults
                                    GROUP BY FDate,FirmNature
                                    ";
            }
            else
            {

                // The daily variant has the same shape as the yearly query, but groups both
                // branches by the yyyy-MM-dd date text instead of the year. Each distinct day and
                // nature pair becomes one row.
                sql = $@"/*dialect*/SELECT FDate, 
                                        		FirmNature,
                                               SUM(CYCount) AS FCYCount, 
                                                SUM(CYFCount) AS FCYFCount, 
                                                SUM(XSCYCount)AS FXSCYCount,
                                                SUM(XXCYCount)AS FXXCYCount,
                                                SUM(YYFCount) AS FYYFCount,
                                                {KSQL_SEQ1} into {tableName} 
                                        	   FROM (
                                            SELECT
                                            FORMAT(CAST(LEFT(t1.FDATETIME1, 10) AS DATE), 'yyyy-MM-dd') AS FDate,
                                        	t2.FENTERPRISEQUALITY as FirmNature,--企业性质
                                            COUNT(*) AS CYCount,
                                            COUNT(*) AS CYFCount,
                                            SUM(CASE WHEN FNOAPPOINTMENT = '0' AND FHANDLESTATES = 'Y' AND FFORBIDSTATUS = 'A' THEN 1 ELSE 0 END) AS XSCYCount,
                                            SUM(CASE WHEN FNOAPPOINTMENT = '1' AND FHANDLESTATES = 'Y' AND FFORBIDSTATUS = 'A' THEN 1 ELSE 0 END) AS XXCYCount,
                                            0 AS YYFCount
                                        FROM
                                            T_DA_ArchiveAccess t1 left join T_SYNEVO_FilesManage t2 on t1.FIDCARD=t2.FIDCARD 
                                        WHERE
                                            FHANDLESTATES = 'Y'
                                            AND FFORBIDSTATUS = 'A'
                                            AND FORMAT(CAST(LEFT(t1.FDATETIME1, 10) AS DATE), 'yyyy-MM-dd') >= '{FDate}'
                                            AND FORMAT(CAST(LEFT(t1.FDATETIME1, 10) AS DATE), 'yyyy-MM-dd') <= '{FDate1}'
                                        GROUP BY
                                            FORMAT(CAST(LEFT(t1.FDATETIME1, 10) AS DATE), 'yyyy-MM-dd'),t2.FENTERPRISEQUALITY
                                        
                                            UNION ALL
                                        
                                            select
                                        FORMAT(FRECEIPTDATE, 'yyyy-MM-dd')  AS FDate, 
                                        FENTERPRISEQUALITY as FirmNature,--企业性质
                                                   0 AS CYCount, 
                                                   0 AS CYFCount,
                                                   0 AS XSCYCount,
                                                   0 AS XXCYCount,
                                                   COUNT(*) AS YYFCount
                                        from  T_SYNEVO_FilesManage 
                                        where FDOCUMENTSTATUS='C' and FINVALIDATEDSTATUS='A'
                                        and FORMAT(FRECEIPTDATE, 'yyyy-MM-dd')>='{FDate}'
                                        and FORMAT(FRECEIPTDATE, 'yyyy-MM-dd')<='{FDate1}'
                                        GROUP BY FORMAT(FRECEIPTDATE, 'yyyy-MM-dd'),FENTERPRISEQUALITY
                                        ) AS CombinedResults
                                        GROUP BY FDate,FirmNature";
            }

            // The temp table must exist before the base method runs. SELECT INTO creates it, so a
            // table with that name must not exist beforehand.
            dbService.Execute(this.Context, sql);

            // The base call comes after the table is filled.
            base.BuilderReportSqlAndTempTable(filter, tableName);
        }

        /// <summary>
        /// 设置汇总列
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // The base list is extended, not replaced. The keys added must match the header keys;
            // FDate and FirmNature are left out because they are grouping columns, not amounts.
            List<SummaryField> summaryColumnInfo = base.GetSummaryColumnInfo(filter);
            //汇总求和
            summaryColumnInfo.Add(new SummaryField("FCYCount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryColumnInfo.Add(new SummaryField("FCYFCount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryColumnInfo.Add(new SummaryField("FXSCYCount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryColumnInfo.Add(new SummaryField("FXXCYCount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryColumnInfo.Add(new SummaryField("FYYFCount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return summaryColumnInfo;
        }
    }
}
