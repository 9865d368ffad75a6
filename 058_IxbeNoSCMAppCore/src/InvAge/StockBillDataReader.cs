/*
 * Builds database snapshots of stock bills for an inventory-age analysis. ReadBillData must run
 * first: it stores the context and scheme, works out the date range, and writes each stock
 * organisation's effective close date into a temporary table. If at least one organisation
 * qualifies, it rebuilds a per-task bill table, fills it and counts its rows. GetMatSummaryInfo
 * then reports row counts per material master ID so the caller can split the work. Each worker
 * calls GetThreadMatStatsData with its own table and material list, and gets back the last row
 * number of every stock-dimension group.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.InvAge
{
    /// <summary>
    /// 库存单据快照数据读取
    /// </summary>
    internal partial class StockBillDataReader
    {
        #region Variables
        /// <summary>
        /// Set only in ReadBillData and used by every database call, so the other public methods
        /// depend on ReadBillData having run first.
        /// </summary>
        private Context _context;
        private SchemeInfo _schemeInfo;
        /// <summary>
        /// End of the analysis range, taken from the scheme; it is also written back to the scheme
        /// as the last analysis time.
        /// </summary>
        private DateTime _endDt;
        /// <summary>
        /// Written into FORDERLEVEL of each synthesized opening-balance row, so it fixes where
        /// those rows sort among rows with the same bill date and stock direction.
        /// </summary>
        private int _initOrderLevel;

        #endregion Variables

        #region Properties
        /// <summary>
        /// 单据数据快照的表名
        /// </summary>
        public string BillDataTable { get; private set; }

        /// <summary>
        /// 单据数据快照的数量
        /// </summary>
        public int BillDataCount { get; private set; }

        /// <summary>
        /// 组织日期快照的表名
        /// </summary>
        public string OrgDateTable { get; private set; }

        /// <summary>
        /// 组织日期快照的数量
        /// </summary>
        public int OrgDataCount { get; private set; }

        /// <summary>
        /// 调测时指定的查询SQL条件
        /// </summary>
        public string DebugFilter { get; set; }

        /// <summary>
        /// 查询的开始日期
        /// </summary>
        public DateTime QueryBeginDate { get; private set; }
        #endregion Properties

        #region Method
        /// <summary>
        /// 读取单据信息
        /// </summary>
        public void ReadBillData(Context ctx,SchemeInfo info)
        {
            // These fields and QueryBeginDate must be set before FillOrgDate, which reads the
            // scheme's organisations and uses QueryBeginDate as its cutoff.
            _context = ctx;
            _schemeInfo = info;
            _endDt = _schemeInfo.GetRangeEndDate();
            this.QueryBeginDate = _schemeInfo.GetRangeStartDate();
            // Recorded before the organisation check, so the scheme gets its last analysis time
            // even when the early return below skips the bill table.
            _schemeInfo.LastAnalizTime = this._endDt;
            this.FillOrgDate();
            // With no organisation that has a start date, no bill table is created, and
            // BillDataTable and BillDataCount keep whatever values they already had.
            if (OrgDataCount < 1)
            {
                return;
            }
            this.ReCreateBillDataTable();
            this.FillBillData();
            // This count is later passed as a cardinality hint to the queries on BillDataTable.
            this.BillDataCount = DBUtils.ExecuteScalar<int>(_context, string.Format("SELECT COUNT(1) FROM {0} ", this.BillDataTable), 0);
        }

        /// <summary>
        /// 函数：按物料进行排序，用于分割账表数据(分段并行)
        /// </summary>
        public List<KeyValuePair<long, int>> GetMatSummaryInfo()
        {
            // Returns one pair per material master ID with that material's row count, largest
            // first. For example, 500 rows for material 101 and 20 rows for material 102 give
            // [(101,500),(102,20)], which lets the caller balance the materials across threads.
            List<KeyValuePair<long, int>> list = new List<KeyValuePair<long, int>>();
            string strSql = string.Format("SELECT /*+ cardinality(T {0})*/ T.FMATMASTERID,COUNT(1) FCNT FROM {1} T GROUP BY T.FMATMASTERID ORDER BY FCNT DESC ",
                this.BillDataCount, this.BillDataTable);
            using (IDataReader dr = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(_context, strSql))
            {
                while (dr.Read())
                {
                    list.Add(new KeyValuePair<long, int>(Convert.ToInt64(dr[0]), Convert.ToInt32(dr[1])));
                }
                dr.Close();
            }
            return list;
        }

        /// <summary>
        /// 并行计算每个线程时调用
        /// </summary>
        public List<int> GetThreadMatStatsData(string tmpTableName, List<long> matMasterIds)
        {
            //并行处理去掉该生成的临时表再自动生成
            //出现存货成本个数为"0"个
            Kingdee.BOS.App.Data.DBUtils.Execute(_context, string.Format("TRUNCATE TABLE {0}", tmpTableName));

            // The thread table has already been truncated at this point, so a null or empty list
            // leaves it empty and returns null rather than an empty list.
            if (matMasterIds == null || matMasterIds.Count < 1)
            {
                return null;
            }

            // Opening-balance rows are dated one day before the range starts, so they sort ahead
            // of every bill dated inside the range.
            DateTime initDt = this.QueryBeginDate.AddDays(-1);

            
            // Copies this thread's non-opening rows unchanged. It then collapses opening rows
            // (FISINIT '1') into one row per 17-field stock dimension key, with summed FBASEQTY,
            // 'Init' form and bill number, inbound 'I' and price 0. ROW_NUMBER orders by the
            // dimension key, then bill date, direction, order level, form and entry, so each
            // dimension's rows get consecutive numbers in time order. The INSERT is positional, so
            // a new column must be added to the column list and to both UNION branches in the same
            // position.
            string strSql = string.Format(@"INSERT INTO {0} (FROWNO,FFORMID,FENTRYID,FBILLNO,FBILLID,FCUSTID,FSUPLIERID,FDEPTID,FSRCFORMID,FSRCENTRYID,FORDERFORMID,
FORDERENTRYID,FBILLDATE,FINSTOCKDATE,FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FAUXPROPID,
FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO,FBASEUNITID,FBASEQTY,FUNITID,FSTOREURNUM,FSTOREURNOM,FBASEPRICE,FSTOCKIO,FISINIT,FORDERLEVEL,FROWTYPE,FENTRYNO)
SELECT ROW_NUMBER() OVER(ORDER BY FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,
     FSTOCKSTATUSID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO,FBILLDATE,FSTOCKIO,FORDERLEVEL,FFORMID,FENTRYID) AS FROWNO, * 
 FROM (SELECT /*+ cardinality(T0 {1})*/ T0.FFORMID,T0.FENTRYID,T0.FBILLNO,T0.FBILLID,T0.FCUSTID,T0.FSUPPLIERID,T0.FDEPTID,T0.FSRCFORMID,T0.FSRCENTRYID,
    T0.FORDERFORMID,T0.FORDERENTRYID,T0.FBILLDATE,T0.FINSTOCKDATE,T0.FMATMASTERID,T0.FMATERIALID,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,
    T0.FKEEPERID,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FSTOCKSTATUSID,T0.FAUXPROPID,T0.FLOTNO,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBOMID,T0.FMTONO,T0.FPROJECTNO,
    T0.FBASEUNITID,T0.FBASEQTY,T0.FUNITID,T0.FSTOREURNUM,T0.FSTOREURNOM,T0.FBASEPRICE,T0.FSTOCKIO,T0.FISINIT,T0.FORDERLEVEL,T0.FROWTYPE,T0.FENTRYNO
FROM {2} T0 WHERE T0.FISINIT = '0' AND T0.FMATMASTERID IN (SELECT /*+ cardinality(b1 {3})*/ FID FROM table(fn_StrSplit(@FIDB, ',',1)) b1) 
UNION ALL SELECT /*+ cardinality(T1 {1})*/ 'Init' FFORMID,MIN(T1.FENTRYID) FENTRYID,'Init' FBILLNO,0 AS FBILLID,0 FCUSTID,0 FSUPPLIERID,0 FDEPTID,' ' FSRCFORMID,0 FSRCENTRYID,
    ' ' FORDERFORMID, 0 FORDERENTRYID, @InitDate1,@InitDate2,T1.FMATMASTERID,T1.FMATERIALID,T1.FSTOCKORGID,T1.FOWNERTYPEID,T1.FOWNERID,T1.FKEEPERTYPEID,T1.FKEEPERID,
    T1.FSTOCKID,T1.FSTOCKLOCID,T1.FSTOCKSTATUSID,T1.FAUXPROPID,T1.FLOTNO,T1.FPRODUCEDATE,T1.FEXPIRYDATE,T1.FBOMID,T1.FMTONO,T1.FPROJECTNO,
    MIN(T1.FBASEUNITID) FBASEUNITID,SUM(T1.FBASEQTY) FBASEQTY,MIN(T1.FUNITID) FUNITID,MIN(T1.FSTOREURNUM) FSTOREURNUM,MIN(T1.FSTOREURNOM) FSTOREURNOM,
    0.0 AS FBASEPRICE, 'I' FSTOCKIO, '1' FISINIT, @InitLevel FORDERLEVEL,' ' FROWTYPE, 0 FENTRYNO
FROM {2} T1 WHERE T1.FISINIT = '1' AND T1.FMATMASTERID IN (SELECT /*+ cardinality(b2 {3})*/ FID FROM table(fn_StrSplit(@FIDI, ',',1)) b2)
GROUP BY T1.FMATMASTERID,T1.FMATERIALID,T1.FSTOCKORGID,T1.FOWNERTYPEID,T1.FOWNERID,T1.FKEEPERTYPEID,T1.FKEEPERID,T1.FSTOCKID,T1.FSTOCKLOCID,
     T1.FSTOCKSTATUSID,T1.FAUXPROPID,T1.FLOTNO,T1.FPRODUCEDATE,T1.FEXPIRYDATE,T1.FBOMID,T1.FMTONO,T1.FPROJECTNO
) T
ORDER BY FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,
  FSTOCKSTATUSID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO,FBILLDATE,FSTOCKIO,FORDERLEVEL,FFORMID,FENTRYID ",
  tmpTableName, this.BillDataCount, this.BillDataTable, matMasterIds.Count);

            // The same ID array is bound once per UNION branch, and the opening date is bound
            // twice, for FBILLDATE and FINSTOCKDATE.
            List<SqlParam> listParams = new List<SqlParam>();
            listParams.Add(new SqlParam("@FIDB", KDDbType.Binary, matMasterIds.ToArray()));
            listParams.Add(new SqlParam("@InitDate1", KDDbType.DateTime, initDt));
            listParams.Add(new SqlParam("@InitDate2", KDDbType.DateTime, initDt));
            listParams.Add(new SqlParam("@InitLevel", KDDbType.Int32, this._initOrderLevel));
            listParams.Add(new SqlParam("@FIDI", KDDbType.Binary, matMasterIds.ToArray()));
            Kingdee.BOS.App.Data.DBUtils.Execute(_context, strSql, listParams);

            //创建索引
            this.ReIndexOnTable(tmpTableName);

            //SELECT MAX(FROWNO) FSEPROWNO GROUP BY 多字段 ORDER BY FSEPROWNO
            strSql = string.Format(@"SELECT MAX(FROWNO) FSEPROWNO FROM {0} GROUP BY FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,
  FSTOCKSTATUSID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO ORDER BY FSEPROWNO ", tmpTableName);
            // Because row numbers run contiguously within each dimension group, MAX(FROWNO) per
            // group marks where each group ends. For example, groups numbered 1–3 and 4–7 give [3,
            // 7], sorted ascending.
            List<int> rowNos = new List<int>();
            using (IDataReader dr = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(_context, strSql))
            {
                while (dr.Read())
                {
                    rowNos.Add(Convert.ToInt32(dr[0]));
                }
                dr.Close();
            }
            return rowNos;
        }
       

        /// <summary>
        /// Builds one row per distinct organisation that has a parseable start-stock date. Each
        /// row's default close date is the start date minus one day, replaced where possible by the
        /// latest STK close date before QueryBeginDate. The rows are then bulk-inserted and
        /// indexed. Afterwards _unCloseOrgIds holds the added organisations that had no such close
        /// record.
        /// </summary>
        private void FillOrgDate()
        {
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // The temporary table name comes from IDBService, and the table is released here only
            // on the empty path.
            OrgDateTable = dbService.CreateTemporaryTableName(_context);
            string strSql = string.Format(@"CREATE TABLE {0}(
                            FORGID          INT NOT NULL DEFAULT(0),
                            FCLOSEDATE      DATETIME)", this.OrgDateTable);

            DBUtils.Execute(_context, strSql);
            DataTable dtDate = new DataTable(OrgDateTable);
            DataColumn colorgid = new DataColumn();
            colorgid.ColumnName = "FORGID";
            colorgid.DataType = typeof(long);      //BD_ORG 的ID字段为bigint类型
            dtDate.Columns.Add(colorgid);
            colorgid = new DataColumn();
            colorgid.ColumnName = "FCLOSEDATE";
            colorgid.DataType = typeof(DateTime);
            dtDate.Columns.Add(colorgid);
            List<string> orgIds = _schemeInfo.StockOrgIds.Split(',').ToList<string>();
            //注意：从账表方案中读取的数据归属组织信息很有可能存在重复，这种情况下不需要重复计算
            var countOrgIds = (from p in orgIds select Convert.ToInt64(p)).Distinct().ToList<long>();
            IStartStockService startStockService = new StartStockService();
            // The results are keyed by organisation ID as a string, and each value is converted to
            // a date below.
            Dictionary<string,object> closeDateDic = startStockService.GetBatchStockDate(_context, countOrgIds);
            foreach(string orgId in closeDateDic.Keys)
            {
                DateTime closeDate = DateTime.MinValue;
                // If TryParse fails, closeDate stays at MinValue, so organisations without a
                // usable start date are left out entirely.
                DateTime.TryParse(Convert.ToString(closeDateDic[orgId]), out closeDate);
                if(closeDate == DateTime.MinValue)
                {
                    continue;
                }
                long lOrgId = Convert.ToInt64(orgId);
                DataRow row = dtDate.NewRow();
                row[0] = lOrgId;
                // The start date minus one day stands in as the close date for an organisation
                // that has never closed, so its stock counts from the start date.
                row[1] = closeDate.AddDays(-1);
                dtDate.Rows.Add(row);
                // The organisation is marked as unclosed for now, and the closing-profile lookup
                // below removes it if a close record exists.
                _unCloseOrgIds.Add(lOrgId);
            }

            OrgDataCount = dtDate.Rows.Count;
            if (OrgDataCount < 1)
            {
                // When no organisation qualifies, the table is dropped straight away, and
                // ReadBillData stops on the same count.
                dbService.DeleteTemporaryTableName(_context, new string[] { this.OrgDateTable });
                return;
            }

            #region 从结账状态日期表取得每个核算组织实际的结账日期
            StringBuilder strQuery = new StringBuilder();
            strQuery.AppendLine(" SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE ");
            strQuery.AppendLine(" FROM T_STK_CLOSEPROFILE ");
            // The IDs are joined into the SQL text as longs. Only STK closings strictly before the
            // begin date count, and MAX picks the latest one per organisation.
            strQuery.AppendLine(string.Format(" WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE < @BeginDate ", string.Join(",", countOrgIds)));
            strQuery.AppendLine(" GROUP BY FORGID ");

            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@BeginDate", KDDbType.DateTime, this.QueryBeginDate));
            DynamicObjectCollection results = DBUtils.ExecuteDynamicObject(_context, strQuery.ToString(), null, null,
                CommandType.Text, lstParams.ToArray());
            if (results != null && results.Count() > 0)
            {
                foreach (DataRow row in dtDate.Rows)
                {
                    long orgId = Convert.ToInt64(row["FORGID"]);
                    // Linear search of the results for each row; an organisation with no match
                    // keeps its start-date default.
                    DynamicObject find = results.FirstOrDefault<DynamicObject>(p => Convert.ToInt64(p["FORGID"]) == orgId);
                    if (find != null)
                    {
                        _unCloseOrgIds.Remove(orgId);
                        // Replaces the start-date-minus-one default with the actual close date.
                        row["FCLOSEDATE"] = Convert.ToDateTime(find["FCLOSEDATE"]);
                    }
                }
            }
            #endregion
            // The bulk insert happens only after all overrides are applied, and the index is
            // created once the data is in place.
            DBUtils.BulkInserts(_context, dtDate);
            this.CreateOrgTableIndex();
        }

        private void CreateOrgTableIndex()
        {
            // The index name is the upper-cased table name with TMP replaced by IM. The IF NOT
            // EXISTS guard stops a repeated call from failing on an existing index.
            string strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FORGID)",
                this.OrgDateTable.ToUpper().Replace("TMP", "IM"), this.OrgDateTable);
            DBUtils.Execute(_context, strSql);
        }

        /// <summary>
        /// 物化增加一供应商ID字段
        /// </summary>
        private void ReCreateBillDataTable()
        {
            // The name depends only on TaskId, so running the same task again drops and rebuilds
            // the same table rather than using a temporary name.
            this.BillDataTable = "TINVAGE" + _schemeInfo.TaskId + "BD";
            string strSql = string.Format("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') DROP TABLE {0} ",
                this.BillDataTable);
            DBUtils.Execute(_context, strSql);

            // GetThreadMatStatsData reads these columns by name, so renaming or removing one here
            // also means changing both branches of its INSERT…SELECT.
            strSql = string.Format(@"CREATE TABLE {0}(
                            FFORMID         VARCHAR (36) ,          ---单据类型(FORMID)
                            FENTRYID        BIGINT,                    --单据分录内码
                            FENTRYNO        INT,                    --单据分录行号
                            FBILLNO         NVARCHAR(255),          --单据编号
                            FBILLID         INT,                    --单据内码
                            FCUSTID         INT,		            --客户ID
                            FSUPPLIERID     INT,                    --供应商ID
                            FDEPTID         INT,                    --部门ID
                            FSRCFORMID      VARCHAR (36) ,          --源单类型
                            FSRCENTRYID     BIGINT,                    --源单分录内码
                            FORDERFORMID    VARCHAR(36),            --订单类型
                            FORDERENTRYID   BIGINT,                    --订单分录内码
                            FBILLDATE       DATETIME,				--单据日期
                            FINSTOCKDATE    DATETIME,				--入库日期
                            FMATMASTERID    INT NOT NULL DEFAULT(0),   --物料MasterId
                            FMATERIALID     INT,		            --物料ID
                            FSTOCKORGID     INT,		            --库存组织ID
                            FOWNERTYPEID    VARCHAR (36),		    --货主类型ID
                            FOWNERID        INT,				    --货主ID
                            FKEEPERTYPEID   VARCHAR (36),	        --保管者类别ID
                            FKEEPERID       INT,			        --保管者ID
                            FSTOCKID        INT,				    --仓库ID
                            FSTOCKLOCID     INT,		            --仓位
                            FSTOCKSTATUSID  INT,	                --库存状态
                            FAUXPROPID      INT,		            --辅助属性
                            FLOTNO          NVARCHAR(255),          --批号文本
                            FPRODUCEDATE    DATETIME,		        --生产日期
                            FEXPIRYDATE     DATETIME,		        --有效期至
                            FBOMID          INT,					--BOMID
                            FMTONO          NVARCHAR(255),          --计划跟踪号
                            FPROJECTNO      NVARCHAR(255),          --项目编号
                            FBASEUNITID     INT,		            --基本单位ID                            
                            FBASEQTY        DECIMAL (23, 10),		--基本单位数量
                            FBASEPRICE      DECIMAL (23, 10),		--基本本位币单价
                            FUNITID         INT,                    --库存主单位
                            FSTOREURNUM     DECIMAL (23, 10),		--库存单位换算分母
                            FSTOREURNOM     DECIMAL (23, 10),		--库存单位换算分子
                            FSTOCKIO        CHAR(1) NULL, 			--出入库类型
                            FROWTYPE        CHAR(1),                --数据类型      调拨（A:普通.B:退货），转换（A:前，B:后）
                            FISINIT         CHAR(1),                --是否期初数据
                            FORDERLEVEL     INT                     --排序序号
                            )", this.BillDataTable);
            // The table is created empty; FillBillData fills it next in ReadBillData.
            DBUtils.Execute(_context, strSql);
        }

        #endregion Method
    }
}
