/*
 * Fills a report temp table with the latest serial-number trace rows reached from inventory rows,
 * serial master files, archived serials or a single trace record, then adds display text to the
 * rows read back. BuilderReportSqlAndTempTable reads the form id and ids from the open parameters.
 * GetInvInstockSNInfo turns them into a filter: an inline id list, or, above 50 distinct ids, a
 * session table loaded by SetSessionTempTableData. SetFilterSqlString turns the chosen report
 * columns into select and join fragments, which are formatted into the form's ReportSQL template
 * and executed. GetReportData later reads the table back and resolves auxiliary-property and
 * stock-location text. The two session table names are shared fields, set while building and
 * cleared after the insert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存联查序列号报表服务端插件
    /// </summary>
    [Description("库存联查序列号报表服务端插件")]
    public class InvSerialViewRpt : SysReportBaseService
    {
        /// <summary>
        /// 辅助属性缓存
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues;

        /// <summary>
        /// 辅助属性数据缓存
        /// </summary>
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// 辅助属性元数据
        /// </summary>
        protected FormMetadata flexMetadata;

        /// <summary>
        /// 仓位属性缓存
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;

        /// <summary>
        /// 仓位数据缓存
        /// </summary>
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// 仓位属性元数据
        /// </summary>
        protected FormMetadata flexStockLocMetadata;

        /// <summary>
        /// 业务接口
        /// </summary>
        protected IViewService iserver;

        // 批量插入的库存表的物理表名
        protected string tmpInvRptName = "";
        // 批量插入的序列号表的物理表名
        protected string tmpSerialRptName = "";

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportType = ReportType.REPORT_NORMAL;

            // KSQL_SEQ is formatted here with FSEQ. The report framework sets it again, with its
            // placeholder, before each BuilderReportSqlAndTempTable, where GetInvInstockSNInfo
            // formats it with INV.FID,SM.FNUMBER.
            KSQL_SEQ = string.Format(KSQL_SEQ, "FSEQ");

            // Columns come from the designer layout, while SetFilterSqlString decides which of
            // them the SQL actually fills.
            this.ReportProperty.IsUIDesignerColumns = true;
            this.ReportProperty.FormIdFieldName = "FFORMID";
            // The template SQL has to yield FFORMID and FSERIALID columns, which the framework
            // uses as the form id, bill key and primary key of each row.
            this.ReportProperty.BillKeyFieldName = "FSERIALID";
            this.ReportProperty.PrimaryKeyFieldName = "FSERIALID";
            //设置报表中替换某些字段
            this.SetDspInsteadColumns();
        }

        /// <summary>
        /// 构建报表SQL及临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            //把数据写入临时表
            Dictionary<string, object> openParamter = null;
            // Any missing piece of the open parameters ends the build early, and nothing is
            // inserted into tableName.
            object obj = null;

            if (!filter.CustomParams.TryGetValue("OpenParameter", out obj))
            {
                return;
            }
            // The open parameter must be a string-keyed dictionary; any other type becomes null
            // through the as-cast and stops the build.
            openParamter = obj as Dictionary<string, object>;
            if (openParamter == null || openParamter.Count < 1)
            {
                return;
            }
            //这里取的是列表或编辑界面传进来的formid参数，作为查询条件
            obj = null;
            // BillFormId picks the branch in GetInvInstockSNInfo: STK_Inventory, BD_SerialMainFile
            // or BD_ArchivedSerial, and any other value is treated as a single trace id.
            openParamter.TryGetValue("BillFormId", out obj);
            if (obj == null || string.IsNullOrWhiteSpace(obj.ToString()))
            {
                return;
            }
            string strTableFormid = obj.ToString();


            obj = null;
            // BillIds keeps its raw type, which depends on the form id: a List<string> of
            // inventory ids, a List<long> of serial ids, or one scalar trace id. The check below
            // catches null or a blank scalar, and a list passes it whatever it holds.
            openParamter.TryGetValue("BillIds", out obj);
            if (obj == null || string.IsNullOrWhiteSpace(obj.ToString()))
            {
                return;
            }
            // The SQL is built and run into tableName only after both values are present.
            GetInvInstockSNInfo(filter, obj, tableName, strTableFormid);
        }

        /// <summary>
        /// 帮助过滤处理
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The base class reads the filled temp table. The loop then replaces the one-space
            // placeholders written by the FAUXPROP and FSTOCKLOC select fragments with readable
            // values.
            DataTable rpt = base.GetReportData(tablename, filter);

            for (int i = 0; i < rpt.Rows.Count; i++)
            {
                // The id column exists only when FAUXPROP was among the chosen columns, so the
                // Columns check lets other layouts pass. Null ids and ids of zero or below keep
                // the placeholder.
                if (rpt.Columns.Contains("FAuxPropComID") && rpt.Rows[i]["FAuxPropComID"] != DBNull.Value &&
                    Convert.ToInt64(rpt.Rows[i]["FAuxPropComID"]) > 0)
                {
                    // The caches are passed by ref so RptCommon may create or extend the
                    // dictionaries, and the next row sees the result.
                    rpt.Rows[i]["FAuxProp"] = RptCommon.GetAuxPropExtValues(this.Context, this.flexMetadata, this.iserver,
                        ref this.auxPropValues, ref auxPropDatas, 
                        Convert.ToInt64(rpt.Rows[i]["FAuxPropComID"]));
                }
                // A stock location id of zero is still passed to RptCommon; only null and negative
                // ids are skipped.
                if (rpt.Columns.Contains("FStockLocComID") && rpt.Rows[i]["FStockLocComID"] != DBNull.Value &&
                    Convert.ToInt64(rpt.Rows[i]["FStockLocComID"]) >= 0)
                {
                    rpt.Rows[i]["FStockLoc"] = RptCommon.GetStockLocExtValues(this.Context, this.flexStockLocMetadata, this.iserver,
                        ref this.stockLocValues, ref stockLocDatas,
                        Convert.ToInt64(rpt.Rows[i]["FStockLocComID"]));
                }
            }
            return rpt;
        }

        #region 设置替换字段

        /// <summary>
        /// Each pair maps an id column to the column shown in its place. Every target is produced
        /// by the matching case in SetFilterSqlString; for example, FSTOCKID selects BDST.FNUMBER
        /// AS FStockNumber next to FStockId.
        /// </summary>
        private void SetDspInsteadColumns()
        {
            //ID字段关联ID字段
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FStockOrgId", "FStockOrgNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMaterialId", "FMaterialNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBomId", "FBomNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FLot", "FLotNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FStockId", "FStockNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FStockStatusId", "FStockStatusName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOwnerTypeId", "FOwnerTypeName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOwnerId", "FOwnerName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKeeperTypeId", "FKeeperTypeName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKeeperId", "FKeeperName");
        }
        #endregion

        /// <summary>
        /// 联查物料在序列号档案的库存业务信息,出入库历史
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="strBillId"></param>
        /// <param name="tableName"></param>
        /// <param name="sFormid"></param>
        private void GetInvInstockSNInfo(IRptParams filter, object strBillId, string tableName, string sFormid)
        {
            // The scope wraps both the optional batch-table load and the main insert, and the
            // batch tables are dropped before it closes.
            using (new SessionScope())
            {
                // 联查序列号加sqlSelect
                KSQL_SEQ = string.Format(KSQL_SEQ, @" INV.FID,SM.FNUMBER ");

                // Both fragments start empty and are filled by SetFilterSqlString through ref
                // parameters.
                string sqlSelect = "";
                string sqlJoin = "";

                // The fragments depend only on the chosen report columns, not on the branch taken
                // below.
                SetFilterSqlString(filter, ref sqlSelect, ref sqlJoin);

                // Both default to a single space, so the template gets blank text where a branch
                // sets nothing. Only the STK_Inventory branch fills subFilter.
                string sqlsubWhere = " ";
                string subFilter = " ";
                // 联查源单的判断是：
                //1、联查表序列号表，取所有带当前序列号的表体库存ID；
                string strListFid;
                if (StringUtils.EqualsIgnoreCase(sFormid, "STK_Inventory"))
                {
                    // The ids must be a List<string>. Up to 50 distinct ids are quoted inline: a,
                    // b, a becomes 'a','b', and a quote inside an id is doubled, so x'y becomes
                    // 'x''y'.
                    if (((List<string>)strBillId).Distinct().Count() <= 50)
                    {
                        strListFid = string.Format("'{0}'", string.Join("','", ((List<string>)strBillId).Distinct().Select(id => (id ?? "").Replace("'", "''")).ToArray()));
                    }
                    else
                    {
                        // Above 50 distinct ids, the list goes into a session table and the filter
                        // becomes a subquery over it.
                        SetSessionTempTableData(sFormid, strBillId);
                        strListFid = string.Format("select FINVID FROM {0}", tmpInvRptName);
                    }

                    // For every serial with a trace row on any listed inventory id, this takes the
                    // highest FBILLTRACEID among that serial's trace rows with a non-blank FINVID.
                    // Each serial therefore yields one row.
                    sqlsubWhere = string.Format(@" SELECT MAX(T3.FBILLTRACEID) AS FBILLTRACEID FROM  T_BD_SERIALBILLTRACE T3 
                                                    INNER JOIN ( SELECT DISTINCT FSERIALID FROM T_BD_SERIALBILLTRACE WHERE  FINVID IN ({0})) T4  
                                                    ON T4.FSERIALID = T3.FSERIALID  WHERE T3.FINVID <> ' ' GROUP BY T3.FSERIALID", strListFid);
                    // The outer query is further limited to the listed inventory ids and to trace
                    // rows with FSTATE '1'. The template must define the aliases INV and TRA.
                    subFilter = string.Format(" AND INV.FID IN ({0}) AND TRA.FSTATE = '1' ", strListFid);
                }
                else if (StringUtils.EqualsIgnoreCase(sFormid, "BD_SerialMainFile") || StringUtils.EqualsIgnoreCase(sFormid, "BD_ArchivedSerial"))
                {
                    // 联查序列号档案，取FSERIALID对应的最后一行有库存业务的FBILLTRACEID；
                    if (((List<long>)strBillId).Distinct().Count() <= 50)
                    {
                        // The ids must be a List<long>. Up to 50 distinct values are joined
                        // unquoted, so 5, 7, 5 gives 5,7.
                        strListFid = string.Format("{0}", string.Join<long>(",", ((List<long>)strBillId).Distinct().ToArray()));
                    }
                    else
                    {
                        // Same batch path as for inventory ids, but using the serial-id table and
                        // its FSERIALID column.
                        SetSessionTempTableData(sFormid, strBillId);
                        strListFid = string.Format("select FSERIALID FROM {0}", tmpSerialRptName);
                    }
                    // This yields one row per listed serial: its highest trace id among rows with
                    // a non-blank inventory id. No inventory filter is added in this branch.
                    sqlsubWhere = string.Format(@" SELECT MAX(T3.FBILLTRACEID) AS FBILLTRACEID FROM  T_BD_SERIALBILLTRACE T3 
                                             WHERE T3.FSERIALID IN ({0}) AND T3.FINVID <> ' ' GROUP BY T3.FSERIALID ", strListFid);
                }
                // 2、联查离线的出入库记录，取FSERIALID对应的最后该行的FBILLTRACEID(业务追踪ID);
                // 只联查一笔离线记录；
                else
                {
                    // Any other form, including BD_ArchivedSerial_Bill, passes a single trace id
                    // that Convert.ToInt64 must accept. For example, "1001" selects trace row
                    // 1001, and a list here throws.
                    sqlsubWhere = string.Format(@" SELECT FBILLTRACEID FROM T_BD_SERIALBILLTRACE WHERE  FBILLTRACEID = {0} ", Convert.ToInt64(strBillId));
                }

                StringBuilder sql = new StringBuilder();
                // The template placeholders are filled in order: {0} select fragment, {1}
                // KSQL_SEQ, {2} target table, {3} trace-id subquery, {4} join fragment, {5} extra
                // filter. The template's indexes must follow that order.
                sql.AppendFormat(((this.BusinessInfo.GetForm() as SysReportForm).ReportSQL), sqlSelect, KSQL_SEQ, tableName, sqlsubWhere, sqlJoin, subFilter);
                string strSql = sql.ToString();
                // Archived serial forms read archive copies of the serial tables, so the finished
                // statement is rewritten as text instead of using a second template.
                if (StringUtils.EqualsIgnoreCase(sFormid, "BD_ArchivedSerial") || StringUtils.EqualsIgnoreCase(sFormid, "BD_ArchivedSerial_Bill"))
                {
                    // Every occurrence of the master-file form id text in the statement becomes
                    // the archived form id.
                    strSql = strSql.Replace("BD_SerialMainFile", "BD_ArchivedSerial");
                    // Plain string replacement also rewrites any longer name that starts with
                    // these names. The replacements run in a fixed order, and the org table name
                    // altered by the master replacement is restored before its own replacement.
                    strSql = strSql.Replace("T_BD_SERIALBILLTRACE", "T_BD_SERIALBILLTRACE_A").Replace("T_BD_SERIALMASTER", "T_BD_SERIALMASTER_A").Replace("T_BD_SERIALMASTER_AORG", "T_BD_SERIALMASTERORG").Replace("T_BD_SERIALMASTERORG", "T_BD_SERIALMASTERORG_A");
                }

                // A single statement performs the whole insert into tableName. Any batch table is
                // dropped only after it has run, because the statement reads from it.
                DBUtils.Execute(this.Context, strSql);
                DropBuilderSessionTempTable();
            }

        }

        // 批量插入的物理表存在会话中，清空
        protected void DropBuilderSessionTempTable()
        {
            // 批量插入库存表
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpInvRptName))
            {
                // Names are reset after dropping, so a later build or CreateRptTableIndex does not
                // touch a table that no longer exists.
                DBUtils.DropSessionTemplateTable(this.Context, tmpInvRptName);
                tmpInvRptName = "";
            }
            // 批量插入序列号表
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpSerialRptName))
            {
                DBUtils.DropSessionTemplateTable(this.Context, tmpSerialRptName);
                tmpSerialRptName = "";
            }
        }

        // 设置会话批量表的数据 
        private void SetSessionTempTableData(string sFormid, object strBillId)
        {
            // Only one table is made per call: inventory ids for STK_Inventory, and serial ids for
            // the master-file and archived-serial branch, the only other caller.
            if (StringUtils.EqualsIgnoreCase(sFormid, "STK_Inventory"))
            {
                CreateInvIdRptTable();
                List<string> strInvIdList = strBillId as List<string>;
                // The ids go in as one table-valued parameter split by fn_StrSplit, and the
                // cardinality hint carries the distinct count; for example, 120 ids give
                // cardinality(b 120).
                string strSqlinv = string.Format("INSERT INTO {0} (FINVID) select /*+ cardinality(b {1})*/ FID FROM table(fn_StrSplit(@FID, ',', 2)) b", tmpInvRptName, strInvIdList.Distinct().Count());
                // Distinct is applied again here, so the parameter holds exactly the count written
                // into the hint.
                DBUtils.Execute(this.Context, strSqlinv, new SqlParam("@FID", KDDbType.udt_varchartable, strInvIdList.Distinct().ToArray()));

            }
            else
            {
                CreateSerialIdRptTable();
                List<long> strSerialList = strBillId as List<long>;
                string strSqlSerial = string.Format("INSERT INTO {0} (FSERIALID) select /*+ cardinality(b {1})*/ FID FROM table(fn_StrSplit(@FID, ',', 1)) b", tmpSerialRptName, strSerialList.Distinct().Count());
                // Serial ids take the same path with an integer table parameter and the FSERIALID
                // column.
                DBUtils.Execute(this.Context, strSqlSerial, new SqlParam("@FID", KDDbType.udt_inttable, strSerialList.Distinct().ToArray()));
            }
            // This indexes whichever batch table name is currently set, after its rows are in
            // place.
            CreateRptTableIndex();
        }

        // 库存Id批量插入
        private void CreateInvIdRptTable()
        {
            // Inventory ids are stored as text of up to 36 characters.
            string fieldSql = " (FINVID VARCHAR(36)) ";
            // The framework returns the physical table name, which is kept in the field because
            // the filter subquery, the index and the drop all need it.
            tmpInvRptName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_INVSERIALRTINV", fieldSql);
        }

        // 序列号Id批量插入
        private void CreateSerialIdRptTable()
        {
            // Serial ids use an INT column, so values from the List<long> must fit that range for
            // the insert.
            string fieldSql = " (FSERIALID INT) ";
            tmpSerialRptName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_INVSERIALRTSER", fieldSql);
        }

        // 批量插入的物理表创建索引
        protected void CreateRptTableIndex()
        {
            string indexSql;
            // Both checks run, but DropBuilderSessionTempTable clears the names after each build,
            // so normally only the table just created is indexed.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpInvRptName))
            {
                // The index name is fixed, and the IF NOT EXISTS guard skips creation when an
                // index of that name is already recorded.
                indexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_TM_STK_INVSERIALRTINV') CREATE INDEX IDX_TM_STK_INVSERIALRTINV ON {0} (FINVID)", tmpInvRptName);
                DBUtils.CreateSessionTemplateTableIndex(this.Context, indexSql);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpSerialRptName))
            {
                indexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_TM_STK_INVSERIALRTSER') CREATE INDEX IDX_TM_STK_INVSERIALRTSER ON {0} (FSERIALID)", tmpSerialRptName);
                DBUtils.CreateSessionTemplateTableIndex(this.Context, indexSql);
            }
        }

        /// <summary>
        /// 由过滤字段返回要sql字段要引用的表的联展字符串
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="sqlSelect"></param>
        /// <param name="sqlJoin"></param>
        private void SetFilterSqlString(IRptParams filter, ref string sqlSelect, ref string sqlJoin)
        {
            // The fragments are built in two passes: first the column keys are normalised to an
            // upper-case list, then each known key is mapped to SQL.
            FilterParameter fileterParameter = filter.FilterParameter;
            //获取过滤字段字符串
            List<ColumnField> columns = fileterParameter.ColumnInfo;
            List<string> columnList = new List<string>();
            if (columns != null && columns.Count > 0)
            {
                foreach (ColumnField item in columns)
                {
                    // Child columns of a flex field contribute their parent key, so all children
                    // of one flex field map to a single case.
                    if (!string.IsNullOrWhiteSpace(item.FlexParentFieldKey))
                    {
                        if (!columnList.Contains(item.FlexParentFieldKey.ToUpper()))
                        {
                            columnList.Add(item.FlexParentFieldKey.ToUpper());
                        }
                    }
                    //物料名称，型号的字段属性为“根据物料显示”，会带出物料ID,但其不是列表SQL的一列,但实际使用时又需要用到.。物料分组和编码类型同理
                    else if (StringUtils.EqualsIgnoreCase(item.Key, "FMATERIALNAME") || StringUtils.EqualsIgnoreCase(item.Key, "FMATERIALMODEL"))
                    {
                        //列表不存在物料ID时，把物料ID加进来
                        if (!columns.Select(p => p.Key.ToUpper()).ToList<string>().Contains("FMATERIALID") && !columnList.Contains("FMATERIALID"))
                        {
                            // Name and model come from a language row joined on MA, so the
                            // material key is added first when the layout has no FMATERIALID
                            // column. A layout with only FMATERIALMODEL yields FMATERIALID,
                            // FMATERIALNAME.
                            columnList.Add("FMATERIALID");
                        }
                        //物料名称和型号统一按物料名称取数
                        if (!columnList.Contains("FMATERIALNAME"))
                        {
                            // Name and model are both served by the FMATERIALNAME case, which
                            // selects FMaterialName and FMaterialModel together.
                            columnList.Add("FMATERIALNAME");
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(item.Key, "FMATERIALGROUP"))
                    {
                        //列表不存在物料分组时，把物料ID加进来（又需要从物料表中取物料ID）
                        if (!columns.Select(p => p.Key.ToUpper()).ToList<string>().Contains("FMATERIALID") && !columnList.Contains("FMATERIALID"))
                        {
                            // The group join reads MA.FMATERIALGROUP, so the material join is
                            // needed here as well.
                            columnList.Add("FMATERIALID");
                        }
                        //列表存在物料ID字段的时候,物料分组也并入类型集合，主要为了保证后面的 li.Contains(object)
                        columnList.Add(item.Key.ToUpper());
                    }
                    else
                    {
                        columnList.Add(item.Key.ToUpper());
                    }
                }
            }


            StringBuilder strSqlInfoSelect = new StringBuilder();
            StringBuilder strSqlInfoJoin = new StringBuilder();
            // Keys with no case below add nothing, so both fragments can end up empty.
            if (columnList != null && columnList.Count > 0)
            {
                // Each select fragment ends with a comma, so the template must follow {0} with at
                // least one more column. The joins reference the aliases INV and SM from the
                // template, and MA from the material join.
                foreach (string colName in columnList.Distinct<string>())
                {
                    switch (colName)
                    {
                        case "FSTOCKORGID":
                            strSqlInfoSelect.Append(" INV.FStockOrgId , ORG.FNUMBER AS FStockOrgNumber, ");
                            // Only the org, material and serial-org lookups use INNER JOIN and
                            // drop unmatched rows; the others are LEFT JOINs that keep the row
                            // with a null value.
                            strSqlInfoJoin.AppendLine(" INNER JOIN T_ORG_ORGANIZATIONS ORG ON ORG.FORGID = INV.FSTOCKORGID  ");

                            break;
                        case "FSTOCKORGNAME":
                            strSqlInfoSelect.Append(" ORGL.FNAME AS FStockOrgName, ");
                            // Language rows are matched on the current user's locale id, so names
                            // follow the user's language.
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN T_ORG_ORGANIZATIONS_L ORGL ON ORGL.FORGID = INV.FSTOCKORGID AND ORGL.FLOCALEID ={0} ", this.Context.UserLocale.LCID));
                            break;

                        case "FMATERIALID":
                            strSqlInfoSelect.Append(" MA.FMaterialId, MA.FNUMBER AS FMaterialNumber, ");
                            // Material is matched by master id and by the stock org as use org.
                            // The name, model and group joins depend on this MA alias.
                            strSqlInfoJoin.AppendLine(" INNER JOIN T_BD_MATERIAL MA ON MA.FMASTERID = INV.FMATERIALID AND MA.FUSEORGID = INV.FSTOCKORGID  ");

                            break;
                        case "FMATERIALNAME":
                            strSqlInfoSelect.Append(" MAL.FNAME AS FMaterialName, MAL.FSpecification AS FMaterialModel,");
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN T_BD_MATERIAL_L MAL ON MAL.FMATERIALID = MA.FMATERIALID AND MAL.FLOCALEID ={0} ", this.Context.UserLocale.LCID));
                            break;

                        case "FMATERIALGROUP":
                            strSqlInfoSelect.Append(" MAG.FNUMBER AS FMATERIALGROUP,  ");
                            strSqlInfoJoin.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP MAG ON MAG.FID = MA.FMATERIALGROUP ");
                            break;

                        case "FMATERIALGROUPNAME":
                            strSqlInfoSelect.Append(" MAGL.FNAME AS FMATERIALGROUPNAME,  ");
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN T_BD_MATERIALGROUP_L MAGL ON MAGL.FID = MA.FMATERIALGROUP AND MAGL.FLOCALEID ={0} ", this.Context.UserLocale.LCID));

                            break;

                        case "FAUXPROP":
                            // Only the raw id and a one-space placeholder are selected;
                            // GetReportData later replaces the placeholder with display text.
                            strSqlInfoSelect.Append(" INV.FAuxPropID AS FAuxPropComID,' ' AS FAuxProp,  ");
                            break;
                        case "FAUXPROPID":
                            strSqlInfoSelect.Append(" INV.FAUXPROPID AS FAuxPropID,  ");
                            break;
                        case "FBOMID":
                            strSqlInfoSelect.Append(" INV.FBomId,ENG.FNUMBER AS FBomNumber,  ");
                            strSqlInfoJoin.AppendLine(" LEFT JOIN T_ENG_BOM ENG ON ENG.FID = INV.FBOMID ");
                            break;

                        case "FMTONO":
                            strSqlInfoSelect.Append(" INV.FMtoNo, ");
                            break;

                        case "FLOT":
                            strSqlInfoSelect.Append(" INV.FLOT,TL.FNUMBER AS FLotNumber,  ");
                            // The lot match also requires the stock org as use org and FBIZTYPE
                            // '1'.
                            strSqlInfoJoin.AppendLine(" LEFT JOIN T_BD_LOTMASTER TL ON INV.FLOT = TL.FMASTERID AND INV.FSTOCKORGID=TL.FUSEORGID AND TL.FBIZTYPE = '1' ");
                            break;

                        case "FPRODUCEDATE":
                            strSqlInfoSelect.Append(" INV.FProduceDate, ");
                            break;

                        case "FEXPIRYDATE":
                            strSqlInfoSelect.Append(" INV.FExpiryDate, ");
                            break;

                        case "FSTOCKID":
                            strSqlInfoSelect.Append(" INV.FStockId,BDST.FNUMBER AS FStockNumber,  ");
                            strSqlInfoJoin.AppendLine(" LEFT JOIN T_BD_STOCK BDST ON BDST.FSTOCKID = INV.FSTOCKID ");
                            break;

                        case "FSTOCKNAME":
                            strSqlInfoSelect.Append(" BDSTL.FNAME AS FStockName,  ");
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN T_BD_STOCK_L BDSTL ON BDSTL.FSTOCKID = INV.FSTOCKID AND BDSTL.FLOCALEID = {0}", this.Context.UserLocale.LCID));

                            break;
                        case "FSTOCKLOC":
                            // As with the auxiliary property, a placeholder is selected here and
                            // GetReportData fills in the stock location text.
                            strSqlInfoSelect.Append(" INV.FStockLocID AS FStockLocComID,' ' AS FStockLoc, ");
                            break;

                        case "FSTOCKLOCID":
                            strSqlInfoSelect.Append(" INV.FSTOCKLOCID AS FSTOCKLOCID, ");
                            break;

                        case "FSTOCKSTATUSID":
                            strSqlInfoSelect.Append(" INV.FStockStatusId,BDSSL.FName AS FStockStatusName,  ");
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN T_BD_STOCKSTATUS_L BDSSL ON BDSSL.FSTOCKSTATUSID = INV.FSTOCKSTATUSID AND BDSSL.FLOCALEID = {0} ", this.Context.UserLocale.LCID));
                            break;
                        case "FOWNERTYPEID":
                            strSqlInfoSelect.Append(" INV.FOwnerTypeId, TMWL.FNAME AS FOwnerTypeName,");
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN T_META_OBJECTTYPE_L TMWL ON INV.FOWNERTYPEID=TMWL.FID AND TMWL.FLOCALEID= {0} ", this.Context.UserLocale.LCID));
                            break;
                        case "FOWNERID":
                            strSqlInfoSelect.Append(" INV.FOwnerId, TKWL.FNAME AS FOwnerName, ");
                            // Owner names are read from a view matched on item id and the user's
                            // locale.
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN {0} TKWL  ON INV.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID= {1} ", "V_ITEMCLASS_OWNER_L", this.Context.UserLocale.LCID));
                            break;
                        case "FKEEPERTYPEID":
                            strSqlInfoSelect.Append(" INV.FKeeperTypeId, TMPL.FNAME AS FKeeperTypeName, ");
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN T_META_OBJECTTYPE_L TMPL ON INV.FKEEPERTYPEID=TMPL.FID AND TMPL.FLOCALEID= {0} ", this.Context.UserLocale.LCID));
                            break;
                        case "FKEEPERID":
                            strSqlInfoSelect.Append(" INV.FKeeperId, TKPL.FNAME AS FKeeperName, ");
                            strSqlInfoJoin.AppendLine(string.Format(" LEFT JOIN {0} TKPL  ON INV.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID= {1} ", "V_ITEMCLASS_KEEPER_L", this.Context.UserLocale.LCID));
                            break;
                        case "FSTOCKSTATUS":
                            strSqlInfoSelect.Append(" SMORG.FSTOCKSTATUS AS FStockStatus,  ");
                            // This needs alias SM from the template, and it keeps only serials
                            // that have an org record in the inventory's stock org.
                            strSqlInfoJoin.AppendLine(" INNER JOIN T_BD_SERIALMASTERORG SMORG ON SMORG.FSERIALID = SM.FSERIALID AND SMORG.FORGID = INV.FSTOCKORGID  ");
                            break;
                    }
                }
            }
            // Both strings are written back through ref parameters, and they are empty when no
            // known columns were chosen.
            sqlSelect = strSqlInfoSelect.ToString();
            sqlJoin = strSqlInfoJoin.ToString();
        }
    }
}
