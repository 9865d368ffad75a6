/*
 * Builds a serial-number lookup report from serials entered in the "SnEntity" filter grid, limited
 * to the stock organizations listed in "StockOrgId". BuilderReportSqlAndTempTable first creates
 * the result table and copies the entered rows into a session temp table. It then fills the result
 * in three steps: from the live serial tables, from the archived ones, and finally with entered
 * serials that neither step found. GetReportData then reads one page of that table in FSEQ order
 * and turns auxiliary property ids and stock location ids into display text. It reuses the cache
 * fields across rows. Initialize sets the report type and the map of id columns to display
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Server-side report service; GetReportData reads the same table that
    /// BuilderReportSqlAndTempTable filled under the name both receive.
    /// </summary>
    [Description("序列号串号查询报表服务端插件")]
    public class SnCrossQuery : SysReportBaseService
    {
        // 临时表数据存储扩展包大字段
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>(); // 辅助属性大字段属性值
        /// <summary>
        /// Starts null; GetReportData passes it and auxPropDatas by ref to
        /// RptCommon.GetAuxPropExtValues for each row with a positive auxiliary property id, so
        /// whatever that call stores stays with this instance for later rows.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues;// 辅助属性下拉值
        /// <summary>
        /// Metadata handed to GetAuxPropExtValues together with iserver.
        /// </summary>
        protected FormMetadata flexMetadata;
        /// <summary>
        /// View service passed to both RptCommon lookups in GetReportData.
        /// </summary>
        protected IViewService iserver;

        /// <summary>
        /// Same role as auxPropDatas, but for stock location ids resolved through
        /// GetStockLocExtValues.
        /// </summary>
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();// 仓位属性大字段属性值
        /// <summary>
        /// Starts null and is passed by ref together with stockLocDatas, mirroring auxPropValues.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;// 仓位属性下拉值
        protected FormMetadata flexStockLocMetadata;// 仓位扩展属性元数据
        /// <summary>
        /// 是否显示仓位属性值名称，否的话就单独显示逗号分隔的属性值
        /// 默认显示属性名称，用于重写控制仓位辅助属性的显示
        /// </summary>
        protected virtual bool IsShowStockLocFlexItemName { get { return true; } }
        /// <summary>
        /// Runs the base setup first, then sets the report type to REPORTTYPE_NORMAL, takes the
        /// column layout from the UI designer and registers the display-instead columns.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;
            // Formats this report's KSQL_SEQ in place. After the first call it no longer
            // contains {0}, so later calls leave it unchanged.
            KSQL_SEQ = string.Format(KSQL_SEQ, "FSEQ");

            this.ReportProperty.IsUIDesignerColumns = true;
            SetDspInsteadColumns();
        }
        /// <summary>
        /// Maps each id column of the result table to the column shown in its place; for example
        /// FMATERIAL shows FMATERIALNUMBER and FORG shows FORGNAME. The first two INSERTs fill
        /// every target column. A fresh dictionary replaces any previous map, so a repeated call
        /// does not hit duplicate keys in Add.
        /// </summary>
        private void SetDspInsteadColumns()
        {
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIAL", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FORG", "FORGNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUS", "FSTOCKSTATUSNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FCUST", "FCUSTNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSUPPLY", "FSUPPLYNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FDEPT", "FDEPTNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCK", "FSTOCKNAME");
        }
        /// <summary>
        /// The result table is created before any early return, so GetReportData always finds it. A
        /// missing filter, a blank stock org list or an empty grid simply leaves the report empty.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            this.CreateDataTable(tableName);
            // Without custom filter values there is nothing to look up, and the table stays empty.
            if (filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }

            // StockOrgId holds comma-separated org ids; a missing or blank value ends the build
            // with an empty table.
            string strStockOrgId = filter.FilterParameter.CustomFilter["StockOrgId"] == null ? "" : filter.FilterParameter.CustomFilter["StockOrgId"].ToString();//库存组织Id
            if (string.IsNullOrWhiteSpace(strStockOrgId))
            {
                return;
            }
            using (var scope = new SessionScope())
            {
                // An empty name means the grid had no rows, so no filter table exists and the
                // report stays empty.
                string filterTable = CreateTempFilterTable(filter);
                if (string.IsNullOrWhiteSpace(filterTable))
                {
                    return;
                }
                // rowCount is used only in the cardinality hints of the three INSERTs; for
                // example, 200 entered serials give cardinality(A 200).
                long rowCount = DBUtils.ExecuteScalar<long>(this.Context, string.Format("SELECT COUNT(1) FCOUNT FROM {0}", filterTable), 0);


                //扩展属性
                Dictionary<string, string> flexNames = this.GetFlexValues(this.Context);
                // Each flex key from GetFlexValues (type 0, T_BAS_FLEXVALUES) yields one LEFT JOIN
                // in sbFlexSql and one label expression in sbFlexNames.
                StringBuilder sbFlexSql = new StringBuilder();
                List<string> sbFlexNames = new List<string>();
                int localId = Context.UserLocale.LCID;

                // A key K becomes alias VK joined on column FVD.K, so the key text goes straight
                // into the SQL as a column name. The flex name has its quotes doubled before it
                // becomes a literal.
                foreach (string flexKey in flexNames.Keys)
                {
                    sbFlexSql.AppendLine().AppendFormat(@"
                                                                LEFT JOIN T_BAS_FLEXVALUESENTRY_L AS V{0} 
                                                                ON FVD.{0}=V{0}.FENTRYID AND V{0}.FLOCALEID = @LocaleId", flexKey);

                    // When true, a present value renders as "name:value;". Otherwise the flex key
                    // itself is the prefix, as "Kvalue;". A NULL value renders as an empty string.
                    if (IsShowStockLocFlexItemName)
                    {
                        sbFlexNames.Add(string.Format(" (CASE WHEN V{1}.FNAME IS NOT NULL THEN N'{0}:'|| CONVERT(NVARCHAR(100),V{1}.FNAME) || N';' ELSE N'' END) ",
                            flexNames[flexKey].Replace("'", "''"), flexKey));
                    }
                    else
                    {
                        sbFlexNames.Add(string.Format(" (CASE WHEN V{0}.FNAME IS NOT NULL THEN N'{0}'|| CONVERT(NVARCHAR(100),V{0}.FNAME) || N';' ELSE N'' END) ",
                         flexKey));
                    }
                    
                }
                
                
                // Empty pieces are dropped, so "1,,2," gives two ids. The array is bound as the
                // integer table parameter @FID, and its length is the cardinality hint for the
                // split.
                string[] strOrgIds = strStockOrgId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);


                // Live serials: each entered serial is matched by number and kept only when its
                // org row is one of the chosen orgs, so one serial can give a row per matching
                // org. TR takes the trace row with the highest FBILLTRACEID per serial. Its
                // inventory record supplies stock status, stock name and location id; FSTOCK
                // itself comes from TSO. When the org row's FSTOCKSTATUS is '3', those become 0 or
                // blank. Rows get FISINUSE '1' and FFORMID 'BD_SerialMainFile', and FSTOCKLOC
                // stores the location id as text.
                string strSql = string.Format(@"INSERT INTO {0}(FSEQ,FSERIALNO,FISINUSE,FINMATERIAL,FINCUST,FINSTOCK,
FINA,FINB,FINC,FIND,FINE,FMATERIAL,FMATERIALNUMBER,FMATERIALNAME,FMODEL,FAUXPROPID,FLOT,FORG,FORGNAME,FSTATE,
FSTOCKSTATUS,FSTOCKSTATUSNAME,FCUST,FCUSTNAME,FSUPPLY,FSUPPLYNAME,FDEPT,FDEPTNAME,FSTOCK,FSTOCKNAME,FSTOCKLOC,
FPRODUCTDATE,FINSTOCKDATE,FGTSTARTDATE,FGTENDDATE,FFORMID,FSERIALID,FBILLFORMID)
SELECT /*+ cardinality(A {4})*/ A.FSEQ,A.FSERIAL,'1',A.FINMATERIAL,A.FINCUST,A.FINSTOCK,A.FINA,A.FINB,A.FINC,A.FIND,A.FINE,
TMB.FMATERIALID AS FMATERIAL,TMB.FNUMBER AS FMATERIALNUMBER,TML.FNAME AS FMATERIALNAME,TML.FSPECIFICATION AS FMODEL,
TSO.FAUXPROPID,TSO.FLOT_TEXT AS FLOT,TSG.FORGID AS FORG,TOGL.FNAME AS FORGNAME,TSG.FSTOCKSTATUS AS FSTATE,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN 0 ELSE TI.FSTOCKSTATUSID END AS FSTOCKSTATUS,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN N' ' ELSE TSSL.FNAME END AS FSTOCKSTATUSNAME,
TSO.FCUSTID AS FCUST,TCL.FNAME AS FCUSTNAME,TSO.FSUPPLYID AS FSUPPLY,
TSUL.FNAME AS FSUPPLYNAME,TSO.FPRODUCEDEPTID AS FDEPT,TDPL.FNAME AS FDEPTNAME,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN 0 ELSE TSO.FSTOCKID END AS FSTOCK,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN N' ' ELSE TSKL.FNAME END AS FSTOCKNAME,
--CASE WHEN TSG.FSTOCKSTATUS = '3' THEN N' ' ELSE {1} END AS FSTOCKLOC,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN '0' ELSE  CONVERT(VARCHAR(20),TI.FSTOCKLOCID) END AS FSTOCKLOC,
TSO.FPRODUCEDATE AS FPRODUCTDATE,TSO.FINPUTDATE AS FINSTOCKDATE,
TSO.FSTARTDATE AS FGTSTARTDATE,TSO.FENDDATE AS FGTENDDATE,'BD_SerialMainFile',TS.FSERIALID,TR.FBILLFORMID
FROM {2} A INNER JOIN T_BD_SERIALMASTER TS ON A.FSERIAL = TS.FNUMBER
INNER JOIN T_BD_MATERIAL TMB ON TS.FMATERIALID = TMB.FMATERIALID
INNER JOIN T_BD_SERIALMASTEROTHER TSO ON TS.FSERIALID = TSO.FSERIALID
INNER JOIN T_BD_SERIALMASTERORG TSG ON TS.FSERIALID = TSG.FSERIALID
INNER JOIN (SELECT /*+ cardinality(b {5})*/ FID FROM table(fn_StrSplit(@FID, ',', 1)) b) FOG ON TSG.FORGID = FOG.FID
LEFT JOIN T_ORG_ORGANIZATIONS_L TOGL ON TSG.FORGID = TOGL.FORGID AND TOGL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_MATERIAL_L TML ON TMB.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = @LocaleId
LEFT JOIN T_BD_CUSTOMER_L TCL ON TSO.FCUSTID = TCL.FCUSTID AND TCL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_SUPPLIER_L TSUL ON TSO.FSUPPLYID = TSUL.FSUPPLIERID AND TSUL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_DEPARTMENT_L TDPL ON TSO.FPRODUCEDEPTID = TDPL.FDEPTID AND TDPL.FLOCALEID = @LocaleId
LEFT JOIN (SELECT TRC.FSERIALID,TRC.FINVID,TRC.FBILLFORMID FROM T_BD_SERIALBILLTRACE TRC INNER JOIN
                (SELECT MAX(T1.FBILLTRACEID) AS FBILLTRACEID FROM T_BD_SERIALBILLTRACE T1 
                  INNER JOIN T_BD_SERIALMASTER T2 ON T1.FSERIALID = T2.FSERIALID
                  INNER JOIN {2} T3 ON T3.FSERIAL = T2.FNUMBER GROUP BY T1.FSERIALID ) TMX 
        ON TRC.FBILLTRACEID = TMX.FBILLTRACEID) TR ON TS.FSERIALID = TR.FSERIALID
LEFT JOIN T_STK_INVENTORY TI ON TR.FINVID = TI.FID
LEFT JOIN T_BD_STOCK_L TSKL ON TI.FSTOCKID = TSKL.FSTOCKID AND TSKL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_STOCKSTATUS_L TSSL ON TI.FSTOCKSTATUSID = TSSL.FSTOCKSTATUSID AND TSSL.FLOCALEID = @LocaleId
LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON TI.FSTOCKLOCID = FVD.FID
{3} ", tableName, sbFlexNames.Count == 0 ? "N' '" : string.Join(" || ", sbFlexNames), filterTable, sbFlexSql, rowCount, strOrgIds.Length);
                {
                    // @FID carries the org ids; @LocaleId is the user's LCID, used by every
                    // localized name join.
                    List<SqlParam> lstParass = new List<SqlParam>();
                    lstParass.Add(new SqlParam("@FID", KDDbType.udt_inttable, strOrgIds));
                    lstParass.Add(new SqlParam("@LocaleId", KDDbType.Int32, localId));
                    DBUtils.Execute(this.Context, strSql, lstParass);

                    // Same query against the archived (_A) serial, other, org and bill trace
                    // tables, tagged 'BD_ArchivedSerial'. Material, inventory, name and flex joins
                    // still use the unsuffixed tables. A serial present in both sets of tables
                    // gives a row from each.
                    strSql = string.Format(@"INSERT INTO {0}(FSEQ,FSERIALNO,FISINUSE,FINMATERIAL,FINCUST,FINSTOCK,
FINA,FINB,FINC,FIND,FINE,FMATERIAL,FMATERIALNUMBER,FMATERIALNAME,FMODEL,FAUXPROPID,FLOT,FORG,FORGNAME,FSTATE,
FSTOCKSTATUS,FSTOCKSTATUSNAME,FCUST,FCUSTNAME,FSUPPLY,FSUPPLYNAME,FDEPT,FDEPTNAME,FSTOCK,FSTOCKNAME,FSTOCKLOC,
FPRODUCTDATE,FINSTOCKDATE,FGTSTARTDATE,FGTENDDATE,FFORMID,FSERIALID,FBILLFORMID)
SELECT /*+ cardinality(A {4})*/ A.FSEQ,A.FSERIAL,'1',A.FINMATERIAL,A.FINCUST,A.FINSTOCK,A.FINA,A.FINB,A.FINC,A.FIND,A.FINE,
TMB.FMATERIALID AS FMATERIAL,TMB.FNUMBER AS FMATERIALNUMBER,TML.FNAME AS FMATERIALNAME,TML.FSPECIFICATION AS FMODEL,
TSO.FAUXPROPID,TSO.FLOT_TEXT AS FLOT,TSG.FORGID AS FORG,TOGL.FNAME AS FORGNAME,TSG.FSTOCKSTATUS AS FSTATE,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN 0 ELSE TI.FSTOCKSTATUSID END AS FSTOCKSTATUS,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN N' ' ELSE TSSL.FNAME END AS FSTOCKSTATUSNAME,
TSO.FCUSTID AS FCUST,TCL.FNAME AS FCUSTNAME,TSO.FSUPPLYID AS FSUPPLY,
TSUL.FNAME AS FSUPPLYNAME,TSO.FPRODUCEDEPTID AS FDEPT,TDPL.FNAME AS FDEPTNAME,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN 0 ELSE TSO.FSTOCKID END AS FSTOCK,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN N' ' ELSE TSKL.FNAME END AS FSTOCKNAME,
CASE WHEN TSG.FSTOCKSTATUS = '3' THEN '0' ELSE  CONVERT(VARCHAR(20),TI.FSTOCKLOCID) END AS FSTOCKLOC,
TSO.FPRODUCEDATE AS FPRODUCTDATE,TSO.FINPUTDATE AS FINSTOCKDATE,
TSO.FSTARTDATE AS FGTSTARTDATE,TSO.FENDDATE AS FGTENDDATE,'BD_ArchivedSerial',TS.FSERIALID,TR.FBILLFORMID
FROM {2} A INNER JOIN T_BD_SERIALMASTER_A TS ON A.FSERIAL = TS.FNUMBER
INNER JOIN T_BD_MATERIAL TMB ON TS.FMATERIALID = TMB.FMATERIALID
INNER JOIN T_BD_SERIALMASTEROTHER_A TSO ON TS.FSERIALID = TSO.FSERIALID
INNER JOIN T_BD_SERIALMASTERORG_A TSG ON TS.FSERIALID = TSG.FSERIALID
INNER JOIN (SELECT /*+ cardinality(b {5})*/ FID FROM table(fn_StrSplit(@FID, ',', 1)) b) FOG ON TSG.FORGID = FOG.FID
LEFT JOIN T_ORG_ORGANIZATIONS_L TOGL ON TSG.FORGID = TOGL.FORGID AND TOGL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_MATERIAL_L TML ON TMB.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = @LocaleId
LEFT JOIN T_BD_CUSTOMER_L TCL ON TSO.FCUSTID = TCL.FCUSTID AND TCL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_SUPPLIER_L TSUL ON TSO.FSUPPLYID = TSUL.FSUPPLIERID AND TSUL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_DEPARTMENT_L TDPL ON TSO.FPRODUCEDEPTID = TDPL.FDEPTID AND TDPL.FLOCALEID = @LocaleId
LEFT JOIN (SELECT TRC.FSERIALID,TRC.FINVID,TRC.FBILLFORMID FROM T_BD_SERIALBILLTRACE_A TRC INNER JOIN
                (SELECT MAX(T1.FBILLTRACEID) AS FBILLTRACEID FROM T_BD_SERIALBILLTRACE_A T1 
                  INNER JOIN T_BD_SERIALMASTER_A T2 ON T1.FSERIALID = T2.FSERIALID
                  INNER JOIN {2} T3 ON T3.FSERIAL = T2.FNUMBER GROUP BY T1.FSERIALID ) TMX 
        ON TRC.FBILLTRACEID = TMX.FBILLTRACEID) TR ON TS.FSERIALID = TR.FSERIALID
LEFT JOIN T_STK_INVENTORY TI ON TR.FINVID = TI.FID
LEFT JOIN T_BD_STOCK_L TSKL ON TI.FSTOCKID = TSKL.FSTOCKID AND TSKL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_STOCKSTATUS_L TSSL ON TI.FSTOCKSTATUSID = TSSL.FSTOCKSTATUSID AND TSSL.FLOCALEID = @LocaleId
LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON TI.FSTOCKLOCID = FVD.FID
{3} ",
tableName,
sbFlexNames.Count == 0 ? "N' '" : string.Join(" || ", sbFlexNames),
filterTable,
sbFlexSql,
rowCount,
strOrgIds.Length);
                    // Rebuilt with the same two values for the archived query.
                    lstParass = new List<SqlParam>();
                    lstParass.Add(new SqlParam("@FID", KDDbType.udt_inttable, strOrgIds));
                    lstParass.Add(new SqlParam("@LocaleId", KDDbType.Int32, localId));
                    DBUtils.Execute(this.Context, strSql, lstParass);

                    //垃圾数据
                    strSql = string.Format(@"INSERT INTO {0}(FSEQ,FSERIALNO,FISINUSE,FINMATERIAL,FINCUST,
FINSTOCK,FINA,FINB,FINC,FIND,FINE)
SELECT /*+ cardinality(T1 {1})*/ FSEQ,FSERIAL,'2',FINMATERIAL,FINCUST,FINSTOCK,FINA,FINB,FINC,FIND,FINE 
FROM {2} T1 WHERE NOT EXISTS (SELECT 1 FROM {0} TS WHERE T1.FSERIAL = TS.FSERIALNO)",
tableName,
rowCount,
filterTable);
                    // Entered serials that matched neither query, including those found only
                    // outside the chosen orgs, are copied with FISINUSE '2' and only their entered
                    // columns. This has to run after both inserts, because NOT EXISTS checks the
                    // result table itself.
                    DBUtils.Execute(this.Context, strSql);
                    // The filter table is dropped once all three inserts have read it.
                    DBUtils.DropSessionTemplateTable(this.Context, filterTable);
                }
            }
        }

        /// <summary>
        /// Numbers the rows with ROW_NUMBER over FSEQ and returns rows StartRow through EndRow. For
        /// example, 1 and 100 give the first 100 rows, and an EndRow of -1 removes the upper bound.
        /// Rows sharing an FSEQ (one serial in several orgs, or in both live and archived tables)
        /// have no fixed order among themselves.
        /// </summary>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {

            string sql = string.Format(@"SELECT T1.* FROM ( SELECT ROW_NUMBER() OVER(ORDER BY FSEQ ) AS FIDENTITYID,FSEQ,
FSERIALNO,FISINUSE,FINMATERIAL,FINCUST,FINSTOCK,
FINA,FINB,FINC,FIND,FINE,FMATERIAL,FMATERIALNUMBER,FMATERIALNAME,FMODEL,FAUXPROPID,FAUXPROP,FLOT,FORG,FORGNAME,FSTATE,
FSTOCKSTATUS,FSTOCKSTATUSNAME,FCUST,FCUSTNAME,FSUPPLY,FSUPPLYNAME,FDEPT,FDEPTNAME,FSTOCK,FSTOCKNAME,FSTOCKLOC,
FPRODUCTDATE,FINSTOCKDATE,FGTSTARTDATE,FGTENDDATE,FFORMID,FSERIALID FROM {0} ) T1 WHERE T1.FIDENTITYID >= {1} {2} ",
tablename, filter.StartRow, filter.EndRow == -1 ? "" : " AND T1.FIDENTITYID <= " + filter.EndRow.ToString());
            // Only the first table of the result set holds the page.
            DataTable dtReport = DBUtils.ExecuteDataSet(this.Context, sql).Tables[0];
            int rowIndex = 0;
            for (rowIndex = 0; rowIndex < dtReport.Rows.Count; rowIndex++)
            {
                //辅助属性
                if (dtReport.Rows[rowIndex]["FAUXPROPID"] != DBNull.Value && Convert.ToInt64(dtReport.Rows[rowIndex]["FAUXPROPID"]) > 0)
                {
                    // Only positive auxiliary property ids are resolved. Otherwise FAUXPROP stays
                    // as stored, which is NULL because no insert sets it.
                    dtReport.Rows[rowIndex]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(this.Context, flexMetadata, iserver, ref auxPropValues, ref auxPropDatas, Convert.ToInt64(dtReport.Rows[rowIndex]["FAUXPROPID"]));
                }
                //仓位扩展字段
                if (dtReport.Rows[rowIndex]["FSTOCKLOC"] != DBNull.Value && Convert.ToInt64(dtReport.Rows[rowIndex]["FSTOCKLOC"]) >= 0)
                {
                    // FSTOCKLOC holds a location id as text ('0' for rows whose org status is
                    // '3'). Any value of 0 or more, that '0' included, is replaced in place with
                    // the text returned by GetStockLocExtValues. NULL, which unmatched serials and
                    // rows without inventory have, is left alone.
                    dtReport.Rows[rowIndex]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(this.Context, flexStockLocMetadata, iserver, ref stockLocValues, ref stockLocDatas, Convert.ToInt64(dtReport.Rows[rowIndex]["FSTOCKLOC"]));
                }
            }
            return dtReport;
        }
        /// <summary>
        /// Creates the result table with every column GetReportData selects plus FBILLFORMID.
        /// FISINUSE defaults to '2', and FSERIALNO and FSTATE default to the per-database text
        /// below.
        /// </summary>
        private void CreateDataTable(string tableName)
        {

            // Default text for FSERIALNO and FSTATE: empty on Oracle, one space on other
            // databases.
            string NVARCHAR = (this.Context.DatabaseType == DatabaseType.Oracle) ? "" : " ";

            string sql = string.Format(@"CREATE TABLE {0} (
FIDENTITYID         INT NOT NULL DEFAULT(0),
FSEQ                INT  NOT NULL DEFAULT (0), 
FSERIALNO           NVARCHAR(255) NOT NULL DEFAULT N'{1}',
FISINUSE            CHAR(1) NOT NULL DEFAULT '2',
FINMATERIAL         NVARCHAR(510),
FINCUST             NVARCHAR(255),
FINSTOCK            NVARCHAR(255),
FINA                NVARCHAR(255),
FINB                NVARCHAR(255),
FINC                NVARCHAR(255),
FIND                NVARCHAR(255),
FINE                NVARCHAR(255),
FMATERIAL           INT,
FMATERIALNUMBER     NVARCHAR(255),
FMATERIALNAME       NVARCHAR(255),
FMODEL              NVARCHAR(510),
FAUXPROPID          INT,
FAUXPROP            NVARCHAR(1000),
FLOT                NVARCHAR(255),
FORG                INT,
FORGNAME            NVARCHAR(255),
FSTATE              CHAR(1) NOT NULL DEFAULT '{1}',
FSTOCKSTATUS        INT,
FSTOCKSTATUSNAME    NVARCHAR(255),
FCUST               INT,
FCUSTNAME           NVARCHAR(255),
FSUPPLY             INT,
FSUPPLYNAME         NVARCHAR(255),
FDEPT               INT,
FDEPTNAME           NVARCHAR(255),
FSTOCK              INT,
FSTOCKNAME          NVARCHAR(255),
FSTOCKLOC           NVARCHAR(1000),
FPRODUCTDATE        DATETIME,
FINSTOCKDATE        DATETIME,
FGTSTARTDATE        DATETIME,
FGTENDDATE          DATETIME,
FFORMID             VARCHAR(255),
FSERIALID           INT,
FBILLFORMID         VARCHAR(255))
", tableName, NVARCHAR);
            // The CREATE TABLE runs with the ambient transaction suppressed, so it is not enlisted
            // in any transaction open around the report build.
            using (KDTransactionScope tranScop = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, sql);
                tranScop.Complete();
            }
        }
        /// <summary>
        /// Copies the rows with a non-blank serial from the SnEntity grid into a new session temp
        /// table and returns its name. A grid with no rows returns "" and creates nothing.
        /// </summary>
        private string CreateTempFilterTable(IRptParams filter)
        {
            DynamicObjectCollection dataCollection = filter.FilterParameter.CustomFilter["SnEntity"] as DynamicObjectCollection;
            if (dataCollection.Count < 1)
            {
                return "";
            }

            //创建表结构
            string strQuery = @" (
FSEQ                INT ,
FSERIAL             NVARCHAR(255),
FINMATERIAL         NVARCHAR(255),
FINCUST             NVARCHAR(255),
FINSTOCK            NVARCHAR(255),
FINA                NVARCHAR(255),
FINB                NVARCHAR(255),
FINC                NVARCHAR(255),
FIND                NVARCHAR(255),
FINE                NVARCHAR(255))";
            // The returned name also becomes the DataTable's name, which is the only target
            // BulkInserts is given.
            string existingTable = DBUtils.CreateSessionTemplateTable(Context, "TM_STK_SNCROSSQUERY", strQuery);


            //往临时表里面插流水号
            DataTable table = new DataTable(existingTable);
            // Columns follow the temp table's order, because LoadDataRow fills them by position
            // from the ten-element array.
            table.Columns.Add(new DataColumn() { ColumnName = "FSEQ", DataType = Type.GetType("System.Int64") });
            table.Columns.Add(new DataColumn() { ColumnName = "FSERIAL", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FINMATERIAL", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FINCUST", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FINSTOCK", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FINA", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FINB", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FINC", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FIND", DataType = Type.GetType("System.String") });
            table.Columns.Add(new DataColumn() { ColumnName = "FINE", DataType = Type.GetType("System.String") });
            // Property handles come from the first row's type and are used for every row of the
            // collection.
            DynamicObjectType type = dataCollection[0].DynamicObjectType;
            DynamicProperty serialProp = type.Properties["Serial"];
            DynamicProperty matProp = type.Properties["InMaterial"];
            DynamicProperty custProp = type.Properties["InCust"];
            DynamicProperty stockProp = type.Properties["InStock"];
            DynamicProperty aProp = type.Properties["InA"];
            DynamicProperty bProp = type.Properties["InB"];
            DynamicProperty cProp = type.Properties["InC"];
            DynamicProperty dProp = type.Properties["InD"];
            DynamicProperty eProp = type.Properties["InE"];
            table.BeginLoadData();
            // i counts only accepted rows, so FSEQ has no gaps: serials A, blank, B get FSEQ 0 and
            // 1.
            int i = 0;
            object obj;
            foreach (DynamicObject row in dataCollection)
            {
                obj = serialProp.GetValueFast(row);
                // Rows with a null or blank serial are skipped entirely; the other nine fields are
                // optional and stay null when blank.
                if (obj != null
                && !string.IsNullOrWhiteSpace(obj.ToString()))
                {
                    object[] valArr = new object[10];
                    valArr[0] = i;
                    valArr[1] = obj.ToString();

                    obj = matProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[2] = obj.ToString();
                    }

                    obj = custProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[3] = obj.ToString();
                    }

                    obj = stockProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[4] = obj.ToString();
                    }

                    obj = aProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[5] = obj.ToString();
                    }

                    obj = bProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[6] = obj.ToString();
                    }

                    obj = cProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[7] = obj.ToString();
                    }

                    obj = dProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[8] = obj.ToString();
                    }

                    obj = eProp.GetValueFast(row);
                    if (obj != null
                    && !string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        valArr[9] = obj.ToString();
                    }

                    // Passing true loads each row as already accepted.
                    table.LoadDataRow(valArr, true);
                    i++;
                }
            }
            table.EndLoadData();
            // Writes the loaded rows into the session table in one bulk call, after EndLoadData.
            DBUtils.BulkInserts(this.Context, table);


            //创建索引
            string strIndex = string.Format(@"CREATE INDEX IDX_TM_STK_SNCROSSQUERY_SN ON {0} (FSERIAL) ", existingTable);
            // The FSERIAL index serves the serial-number joins and the NOT EXISTS check in
            // BuilderReportSqlAndTempTable.
            DBUtils.CreateSessionTemplateTableIndex(Context, strIndex);

            // If every serial was blank, the table exists but is empty. The caller still runs the
            // inserts, which then add nothing.
            return existingTable;
        }
        /// <summary>
        /// Returns FFLEXNUMBER mapped to its localized name, for rows with FDOCUMENTSTATUS 'C' and
        /// FFLEXNUMBER other than ' '. Type 0 reads T_BAS_FLEXVALUES ordered by FID, and any other
        /// type reads T_BD_FLEXAUXPROPERTY ordered by FNUMBER. The LCID is written into the SQL
        /// text as a number.
        /// </summary>
        private Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            Dictionary<string, string> flexValues = new Dictionary<string, string>();
            string fromWhereSql = type == 0 ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID) : string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ", ctx.UserLocale.LCID);

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, fromWhereSql))
            {
                while (reader.Read())
                {
                    // A missing localized name comes back as DBNull, whose ToString gives an empty
                    // string. A repeated FFLEXNUMBER would make Add throw.
                    flexValues.Add(reader["FKey"].ToString(), reader["FlexValue"].ToString());
                }
                reader.Close();
            }
            return flexValues;
        }
    }
}
