/*
 * Purchasing data-access helpers for the PurchaseService class, each running its own SQL through
 * DBUtils. They record actual payment lines against a purchase order installment, find catalog
 * suppliers for purchase request entries, list purchase catalogs by purchasing organization, and
 * maintain contract statistics. The statistics methods share the T_PUR_SUPPLYOFSTATIS table.
 * GetLatestHYTJInfo reads its latest execution time, and GetPurOrderDataByPurOrgId uses that time
 * as the lower bound for incremental order queries. After DeleteHYTJInfo clears the table, the
 * next incremental request finds no time and falls back to the unbounded query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.PUR;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls
using static Kingdee.BOS.Util.DateTimeFormatUtils;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 采购服务接口
    /// </summary>
    public partial class PurchaseService : IPurchaseService
    {

        /// <summary>
        /// 实际付款-插入付款单付款信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orderId"></param>
        /// <param name="installmentId"></param>
        /// <param name="payBillInfos"></param>
        private void InsertPOOrderActualPay(Context ctx, long orderId, long installmentId, List<PayBillInfo> payBillInfos)
        {
            // The parameter names repeat the DataTable column names below, and this statement is
            // passed with the filled table to the single bulk insert at the end.
            string insertSql = @" INSERT INTO T_PUR_POORDERACTUALPAY(FENTRYID,FDETAILID,FPOORDERID,FPAYADVANCEBILLID,FPAYBILLENTITYID,AMOUNT)
VALUES(@FENTRYID,@FDETAILID,@FPOORDERID,@FPAYADVANCEBILLID,@FPAYBILLENTITYID,@AMOUNT) ";

            DataTable t_pur_poorderactualpay = new DataTable("T_PUR_POORDERACTUALPAY");

            // The order of columns matters because each row is filled by index, dr[0] through
            // dr[5].
            t_pur_poorderactualpay.Columns.Add("FENTRYID", typeof(Int32));
            t_pur_poorderactualpay.Columns.Add("FDETAILID", typeof(Int32));
            t_pur_poorderactualpay.Columns.Add("FPOORDERID", typeof(Int32));

            t_pur_poorderactualpay.Columns.Add("FPAYADVANCEBILLID", typeof(Int32));
            t_pur_poorderactualpay.Columns.Add("FPAYBILLENTITYID", typeof(Int32));
            t_pur_poorderactualpay.Columns.Add("AMOUNT", typeof(Decimal));

            var dbServices = ServiceHelper.GetService<IDBService>();
            foreach (PayBillInfo adbillInfo in payBillInfos)
            {
                // Each payment bill entity row becomes one table row, so a pay bill with no entity
                // rows adds nothing.
                foreach (var row in adbillInfo.PaybillEntityRows)
                {
                    // One sequence value is taken per row and becomes that row's FDETAILID, while
                    // FENTRYID repeats installmentId on every row.
                    int[] iArray = dbServices.GetSequenceInt32(ctx, "T_PUR_POORDERACTUALPAY", 1);
                    DataRow dr = t_pur_poorderactualpay.NewRow();
                    dr[0] = installmentId;
                    dr[1] = iArray[0];
                    dr[2] = orderId;
                    dr[3] = adbillInfo.PayBillId;
                    dr[4] = row.PaybillEntityId;
                    dr[5] = row.Amount;

                    t_pur_poorderactualpay.Rows.Add(dr);
                }
            }
            // The rows are written in one call after both loops finish; when payBillInfos is
            // empty, the table is still passed, with no rows.
            DBUtils.BulkInserts(ctx, insertSql, "", t_pur_poorderactualpay);
        }

        /// <summary>
        /// 获取参考供应商信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fentryIds"></param>
        /// <returns></returns>
        public List<long> GetSupplierMaterialInfo(Context ctx, string fentryIds)
        {
            ITimeService TimeService = ServiceFactory.GetTimeService(ctx);

            List<KeyValuePair<long, long>> List = new List<KeyValuePair<long, long>>();
            List<long> mylist = new List<long>();

            // The left joins to B and A behave as inner joins because the WHERE clause tests their
            // columns, so only request materials with an audited, unforbidden catalog in effect on
            // the current server date are returned.
            string sqlstr = @"
                   SELECT DISTINCT  A.FSUPPLIERID,C.FMATERIALID  FROM T_PUR_REQENTRY C
                   LEFT JOIN T_PUR_CATALOGENTRY B ON B.FMATERIALID=C.FMATERIALID
                   INNER JOIN T_BD_MATERIAL M1 ON M1.FMATERIALID=C.FMATERIALID
                   INNER JOIN T_BD_MATERIAL M2 ON M1.FMASTERID=M2.FMASTERID
                   LEFT JOIN  T_PUR_CATALOG A ON A.FID=B.FID
                   WHERE C.FENTRYID IN ( {0} ) 
                   AND A.FDOCUMENTSTATUS='C' 
                   AND A.FFORBIDSTATUS='A' 
                   AND B.FFORBIDSTATUS='A' 
                   AND A.FEFFECTIVEDATE<={1} AND A.FEXPIRYDATE>={1}
                   ";

            // Only tokens that parse as long are kept, so " 1, 2,x" becomes "1,2".
            string safeEntryIds = string.Join(",", (fentryIds ?? string.Empty).Split(',')
                .Select(s => s.Trim())
                .Where(s => { long id; return long.TryParse(s, out id); }));

            sqlstr = string.Format(sqlstr, safeEntryIds, DateTimeFormatUtils.ToKSQlFormat(TimeService.GetSystemDateTime(ctx)));

            using (IDataReader idr = DBUtils.ExecuteReader(ctx, sqlstr))
            {
                long FSUPPLIERID = 0, FMATERIALID = 0;
                KeyValuePair<long, long> kvp;

                while (idr.Read())
                {
                    // A null supplier or material id is recorded as 0.
                    FSUPPLIERID = idr["FSUPPLIERID"] is DBNull ? 0 : Convert.ToInt64(idr["FSUPPLIERID"]);
                    FMATERIALID = idr["FMATERIALID"] is DBNull ? 0 : Convert.ToInt64(idr["FMATERIALID"]);
                    kvp = new KeyValuePair<long, long>(FSUPPLIERID, FMATERIALID);

                    List.Add(kvp);
                }
            }

            // The distinct material count is taken only over materials the query returned, not
            // over every request entry passed in.
            List<long> _FMATERIALID = new List<long>();
            foreach (KeyValuePair<long, long> Dictionary in List)
            {
                if (!_FMATERIALID.Contains(Dictionary.Value))
                {
                    _FMATERIALID.Add(Dictionary.Value);
                }
            }
            int _materCount = _FMATERIALID.Count;

            long FSUPPLIERID_ = 0;
            int count;
            // Example: rows (1,10), (1,20), (2,10) give two materials. At (1,10) the supplier
            // changes, so count becomes 1 plus the one other material of supplier 1, which is 2,
            // and supplier 1 is added. Rows (1,20) and (2,10) end with count 1, so the result is
            // [1].
            foreach (KeyValuePair<long, long> Dictionary in List)
            {
                count = 1;
                if (FSUPPLIERID_ != Dictionary.Key)
                {
                    FSUPPLIERID_ = Dictionary.Key;
                    foreach (KeyValuePair<long, long> Dictionary2 in List)
                    {
                        if (Dictionary.Key == Dictionary2.Key && Dictionary.Value != Dictionary2.Value)
                        {
                            count++;
                        }
                    }
                }

                // A row whose supplier equals the previous row's keeps count 1, so such a row adds
                // its supplier only when exactly one material was found.
                if (_materCount == count)
                {
                    mylist.Add(FSUPPLIERID_);
                }

            }

            return mylist;
        }

        /// <summary>
        /// 获取采购组织下最新采购目录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orglist"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPurCatalogByPurOrg(Context ctx, List<long> orglist)
        {
            // Grouping by both organization and catalog id yields one row per unforbidden catalog,
            // each with its creation date.
            string sqlstr = "select  FPURCHASEORGID,fid,  max(FCREATEDATE) FDATE from T_PUR_CATALOG where FFORBIDSTATUS = 'A'" +
                "and FPURCHASEORGID in ({0})  group by FPURCHASEORGID,fid";
            string orgstr = string.Join(",", orglist);
            sqlstr = string.Format(sqlstr, orgstr);

            return DBUtils.ExecuteDynamicObject(ctx, sqlstr);
        }

        /// <summary>
        /// 采购组织是否在合约清单中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<IxbeNo.Core.SCM.PUR.PurOrgArgs> PurOrgInHYQD(Context ctx, List<IxbeNo.Core.SCM.PUR.PurOrgArgs> list)
        {
            // Null or empty input returns null rather than an empty list.
            if (list == null || list.Count == 0)
            {
                return null;
            }
            var purorgids = list.Select(p => { return p.PurOrgId; }).ToArray();
            // The organization ids travel as one table-valued parameter that fn_StrSplit expands,
            // and their count is written into the cardinality hint.
            var sqlstr = string.Format(@" select distinct a.fid,a.FPURCHASEORGID,a.FDATE from T_PUR_CATALOG a inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) b on a.FPURCHASEORGID=b.fid where a.FFORBIDSTATUS = 'A' ", purorgids.Length);
            var sqlParam = new SqlParam("@FID", KDDbType.Udt_inttable, purorgids);
            List<IxbeNo.Core.SCM.PUR.PurOrgArgs> listModel = new List<IxbeNo.Core.SCM.PUR.PurOrgArgs>();
            using (IDataReader iReader = DBUtils.ExecuteReader(ctx, sqlstr, sqlParam))
            {
                while (iReader.Read())
                {
                    // Only organizations that appear in an unforbidden catalog produce entries,
                    // each flagged true. An organization with several catalogs yields several
                    // entries, and the input objects are left unchanged.
                    listModel.Add(new IxbeNo.Core.SCM.PUR.PurOrgArgs
                    {
                        PurOrgId = Convert.ToInt64(iReader["FPURCHASEORGID"]),
                        CatalogId = Convert.ToInt64(iReader["fid"]),
                        CatalogBillDate = Convert.ToDateTime(iReader["FDATE"]),
                        IsInHYQD = true
                    });
                }

            }

            return listModel;
        }


        /// <summary>
        /// 获取合约统计信息模块中记录的最新时间信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DynamicObject GetLatestHYTJInfo(Context ctx)
        {
            // The aggregate always returns one row; on an empty table FRowNum is 0 and FDate is
            // null.
            string sqlstr = @"select count(*) FRowNum, max(FEXEDATETIME) FDate from  T_PUR_SUPPLYOFSTATIS ";
            DynamicObjectCollection dynamiccolls = DBUtils.ExecuteDynamicObject(ctx, sqlstr);
            if (dynamiccolls == null || dynamiccolls.Count() == 0)
            {
                return null;
            }
            return dynamiccolls.FirstOrDefault();
        }

        /// <summary>
        /// 删除合约统计信息
        /// </summary>
        /// <param name="ctx"></param>
        public void DeleteHYTJInfo(Context ctx)
        {
            List<string> Sqllist = new List<string>() { " delete from T_PUR_SUPPLYOFSTATIS; ", " delete from T_PUR_SUPPLYOFSTATISETY; " };
            // Both deletes run in one transaction; if the batch throws, Complete is never reached
            // and neither delete is kept.
            using (KDTransactionScope ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                DBUtils.ExecuteBatch(ctx, Sqllist, Sqllist.Count());
                ts.Complete();
            }
        }

        /// <summary>
        /// 根据合约统计方式获取采购组织下采购订单信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgList">采购组织ID列表</param>
        /// <param name="statisticsType">统计类型 A 增量统计（默认）; B 全量统计； C 采购组织信息变化等场景需要全量刷新某个采购组织, 其他场景都认为是A  </param>
        /// <returns></returns>
        public DynamicObjectCollection GetPurOrderDataByPurOrgId(Context ctx, List<long> orgList, string statisticsType)
        {
            // Both queries return one row per order entry, because of the left joins, and exclude
            // orders dated after today through datediff. This one also requires FDATE to be
            // strictly later than @MinDATE, so an order dated exactly at the bound is left out.
            string sqlstrUseTimeLimit = @" select a.FId,a.FBILLNO,a.FDATE,a.FPURCHASEORGID,a.FSUPPLIERID,a.FBUSINESSTYPE,b.FMATERIALID,b.FUNITID,b.FBASEUNITID, b.FBASEUNITQTY,c.FALLAMOUNT_LC,d.FISSOURCECONTROL,b.FSUPMATID,b.FSUPMATNAME,a.FCREATEDATE
from t_PUR_POOrder a left join t_PUR_POOrderEntry b on a.fid=b.fid
left join t_Pur_Poorderentry_f c on b.fentryid = c.fentryid
left join t_bd_MaterialPurchase d on b.fmaterialid= d.fmaterialid
where  FDOCUMENTSTATUS ='C' and  FCANCELSTATUS = 'A' 
and a.FPURCHASEORGID in ({0}) and a.FDATE > @MinDATE and datediff(d,a.FDATE,GETDATE())>=0  ";

            string sqlstrNoTimeLimit = @" select a.FId,a.FBILLNO,a.FDATE,a.FPURCHASEORGID,a.FSUPPLIERID,a.FBUSINESSTYPE,b.FMATERIALID,b.FUNITID,b.FBASEUNITID, b.FBASEUNITQTY,c.FALLAMOUNT_LC,d.FISSOURCECONTROL,b.FSUPMATID,b.FSUPMATNAME,a.FCREATEDATE
from t_PUR_POOrder a left join t_PUR_POOrderEntry b on a.fid=b.fid
left join t_Pur_Poorderentry_f c on b.fentryid = c.fentryid
left join t_bd_MaterialPurchase d on b.fmaterialid= d.fmaterialid
where  FDOCUMENTSTATUS ='C' and  FCANCELSTATUS = 'A' 
and a.FPURCHASEORGID in ({0}) and datediff(d,a.FDATE,GETDATE())>=0  ";

            string orgstr = string.Join(",", orgList);
            sqlstrUseTimeLimit = string.Format(sqlstrUseTimeLimit, orgstr);
            sqlstrNoTimeLimit = string.Format(sqlstrNoTimeLimit, orgstr);

            string sqlstr = null;
            SqlParam[] sqlparams = null;


            // "A" is matched case-insensitively, and every other value, including null, takes the
            // unbounded query.
            if (StringUtils.EqualsIgnoreCase("A", statisticsType))
            {
                DynamicObject dynHYTJInfo = GetLatestHYTJInfo(ctx);

                if (dynHYTJInfo != null && dynHYTJInfo["FDate"] != null)
                {
                    DateTime dtFDate = Convert.ToDateTime(dynHYTJInfo["FDate"]);
                    DateTime dtMindate = GetMinDateTime();
                    // The bound is the later of the fixed floor and the last statistics time.
                    if (dtMindate < dtFDate)
                    {
                        dtMindate = dtFDate;
                    }

                    sqlparams = new SqlParam[]
                    {
                        new SqlParam("@MinDATE", DbType.DateTime, dtMindate)
                    };

                    sqlstr = sqlstrUseTimeLimit;

                }
                else
                {
                    sqlstr = sqlstrNoTimeLimit;
                }
            }
            else
            {
                sqlstr = sqlstrNoTimeLimit;
            }


            // sqlparams stays null for the unbounded query, which has no @MinDATE placeholder.
            return DBUtils.ExecuteDynamicObject(ctx, sqlstr, null, null, CommandType.Text, sqlparams);
        }

        /// <summary>
        /// 采购合约统计时间限制参数
        /// </summary>
        private DateTime GetMinDateTime()
        {
            // Fixed floor applied when the recorded statistics time is earlier than it.
            return new DateTime(1842, 08, 29);
        }
    }
}
