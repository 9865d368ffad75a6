using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxbeNo.SCM.App.Core.InvAge
{
    internal partial class StockBillDataReader
    {
        private List<long> _unCloseOrgIds = new List<long>();
        private string _billDateFilter = "";

        private void WriteLog(string formId, long maxId)
        {
        }

        /// <summary>
        /// Fills the bill snapshot table: the stock bills of the scheme's organisations from each one's close date (the
        /// day before its stock start date when it was never closed) to the range end, read through StockBillDataService
        /// (the update-stock settings of each bill form, as the stock close reads them), and the organisation's opening
        /// balance of T_STK_INVBAL at that date. Rows dated before the range start are opening data (FISINIT '1',
        /// signed quantity); the others are stock-in ('I') or stock-out ('O') rows with their own quantity.
        /// </summary>
        private void FillBillData()
        {
            List<IxbeNo.Core.SCM.STK.OrgDate> orgDates = new List<IxbeNo.Core.SCM.STK.OrgDate>();
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(_context, string.Format("SELECT FORGID,FCLOSEDATE FROM {0}", this.OrgDateTable)))
            {
                orgDates.Add(new IxbeNo.Core.SCM.STK.OrgDate { OrgId = Convert.ToInt64(row["FORGID"]), BeginDate = Convert.ToDateTime(row["FCLOSEDATE"]), EndDate = _endDt });
            }
            // The opening rows take the order level of the initial inventory bill (value without evidence: no file names it).
            _initOrderLevel = GetBillOrderLevel("STK_InvInit");
            string insertSql = string.Format(@"INSERT INTO {0} (FFORMID,FENTRYID,FENTRYNO,FBILLNO,FBILLID,FCUSTID,FSUPPLIERID,FDEPTID,FSRCFORMID,FSRCENTRYID,
FORDERFORMID,FORDERENTRYID,FBILLDATE,FINSTOCKDATE,FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,
FSTOCKLOCID,FSTOCKSTATUSID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO,FBASEUNITID,FBASEQTY,FBASEPRICE,FUNITID,
FSTOREURNUM,FSTOREURNOM,FSTOCKIO,FROWTYPE,FISINIT,FORDERLEVEL)
SELECT {{0}},0,0,{{1}},{{2}},0,0,0,' ',0,' ',0,{{3}},{{3}},M.FMASTERID,T0.FMATERIALID,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,
T0.FKEEPERID,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FSTOCKSTATUSID,T0.FAUXPROPID,ISNULL(NULLIF(RTRIM(L.FNUMBER),''),' '),T0.FPRODUCEDATE,T0.FEXPIRYDATE,
T0.FBOMID,ISNULL(NULLIF(RTRIM(T0.FMTONO),''),' '),ISNULL(NULLIF(RTRIM(T0.FPROJECTNO),''),' '),T0.FBASEUNITID,CASE WHEN {{3}} < @BeginDate THEN {{4}} ELSE ABS({{4}}) END,0,S.FSTOREUNITID,
S.FSTOREURNUM,S.FSTOREURNOM,CASE WHEN {{3}} < @BeginDate OR {{4}} >= 0 THEN 'I' ELSE 'O' END,' ',CASE WHEN {{3}} < @BeginDate THEN '1' ELSE '0' END,
CASE WHEN {{3}} < @BeginDate THEN @InitLevel WHEN {{4}} >= 0 THEN @InLevel ELSE @OutLevel END
FROM {{5}} T0 INNER JOIN T_BD_MATERIAL M ON T0.FMATERIALID = M.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK S ON T0.FMATERIALID = S.FMATERIALID
LEFT JOIN T_BD_LOTMASTER L ON T0.FLOT = L.FLOTID WHERE {{6}}", this.BillDataTable);

            // Blank texts are one space whichever way the bill or balance stored them (empty or blank), so rows of one stock
            // dimension fall in one group.
            // The bills: only rows that updated stock, as the stock service's own summary takes them; the initial
            // inventory bills are left out, their quantities stand in the opening balance.
            StockBillDataService billService = new StockBillDataService(_context, orgDates);
            string billTable = billService.BuildStockBillData(new List<string> { "STK_InvInit" }, this.DebugFilter ?? "");
            try
            {
                List<string> formIds = DBUtils.ExecuteDynamicObject(_context, string.Format("SELECT DISTINCT FFORMID FROM {0}", billTable))
                    .Select(p => Convert.ToString(p["FFORMID"])).ToList();
                foreach (string formId in formIds)
                {
                    string sql = string.Format(insertSql, "T0.FFORMID", "T0.FBILLNO", "T0.FBILLID", "T0.FBILLDATE", "T0.FBASEQTY * T0.FQTYADDOPTION", billTable,
                        "T0.FFORMID = @FormId AND T0.FUPSTOCKFLAG = '1' AND T0.FBASEQTY <> 0");
                    DBUtils.Execute(_context, sql, new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, formId),
                        new SqlParam("@BeginDate", KDDbType.DateTime, this.QueryBeginDate), new SqlParam("@InitLevel", KDDbType.Int32, _initOrderLevel),
                        new SqlParam("@InLevel", KDDbType.Int32, GetBillOrderLevel(formId)), new SqlParam("@OutLevel", KDDbType.Int32, GetBillOrderLevel(formId, true)) });
                }
            }
            finally
            {
                CommonService.DropTmpTable(_context, billTable);
            }

            // The opening balance of each organisation: at its close date (balance type 0), or at its stock start date
            // (type 1) when it was never closed.
            string balSql = string.Format(insertSql, "'STK_INVBAL'", "' '", "0", "T0.FBALDATE", "T0.FBASEENDQTY", "T_STK_INVBAL",
                "T0.FSTOCKORGID = @OrgId AND T0.FBALTYPE = @BalType AND T0.FBALDATE = @BalDate AND T0.FBASEENDQTY <> 0");
            foreach (IxbeNo.Core.SCM.STK.OrgDate orgDate in orgDates)
            {
                bool unClosed = _unCloseOrgIds.Contains(orgDate.OrgId);
                DBUtils.Execute(_context, balSql, new List<SqlParam> { new SqlParam("@OrgId", KDDbType.Int64, orgDate.OrgId),
                    new SqlParam("@BalType", KDDbType.Int32, unClosed ? 1 : 0), new SqlParam("@BalDate", KDDbType.DateTime, unClosed ? orgDate.BeginDate.AddDays(1) : orgDate.BeginDate),
                    new SqlParam("@BeginDate", KDDbType.DateTime, this.QueryBeginDate), new SqlParam("@InitLevel", KDDbType.Int32, _initOrderLevel),
                    new SqlParam("@InLevel", KDDbType.Int32, _initOrderLevel), new SqlParam("@OutLevel", KDDbType.Int32, GetBillOrderLevel("STK_InvInit", true)) });
            }
            this.CreateTableIndex();
        }

        /// <summary>
        /// 获取单据优先级
        /// </summary>
        /// <param name="billFormId"></param>
        /// <param name="isOutOrder">是否是出库单</param>
        /// <returns></returns>
        private int GetBillOrderLevel(string billFormId, bool isOutOrder = false)
        {
            int level = -10;
            //出库单
            if (isOutOrder)
            {
                return 0;
            }

            var keyValuePair= _schemeInfo.InstockOrderSet.FirstOrDefault(p => p.Key.Equals(billFormId));
            if(!string.IsNullOrWhiteSpace(keyValuePair.Key))
            {
                level = keyValuePair.Value;
            }

            return level;
        }

        private void CreateTableIndex()
        {
            string sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATMASTERID)","IM"+ BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);

             sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FFORMID)", "IF" + BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);

             sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FENTRYID)", "IE" + BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);

             sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FSRCFORMID)", "IRF" + BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);
        }

        /// <summary>数据重建
        ///
        /// </summary>
        private void ReIndexOnTable(string tableName)
        {
            List<string> sqls = IxbeNo.SCM.App.Utils.CommonFunction.GetReIndexSqls(_context, new HashSet<string> { tableName });
            DBUtils.ExecuteBatch(_context, sqls, sqls.Count);
        }
    }
}
