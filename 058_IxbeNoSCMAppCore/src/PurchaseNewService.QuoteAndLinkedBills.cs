/*
 * Runs SQL queries and updates for purchasing and sourcing documents through DBUtils, using the
 * caller's Context, and returns rows, dictionaries, id lists or a success flag. Most methods pass
 * id arrays as one udt_inttable parameter that fn_StrSplit expands inside the query, and format
 * the id count into a cardinality hint. The link-tracking methods put table names, and sometimes
 * ids, straight into the SQL text, so they first pass names through CheckTableName and ids through
 * ToSafeIdList. UpdateQuoteMsg runs three statements whose order matters: copy quote values, reset
 * every result flag, then mark the lowest prices. The methods share no state beyond the Context
 * they are given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 后续提供的采购类服务，优先使用SQL语句实现
    /// </summary>
    public partial class PurchaseNewService : IxbeNo.SCM.Contracts.IPurchaseNewService
    {
        /// <summary>
        /// 获取当前单据FormId可用的单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns>单据内码</returns>
        public Dictionary<string,string> GetBillTypes(Context ctx, string formId)
        {
            // Keyed by bill type id and valued by name; a query that returns nothing yields an
            // empty dictionary, never null.
            Dictionary<string,string> dicBillType = new Dictionary<string, string>();
            // The join to the name table is not limited to one locale, so DISTINCT can still
            // return several rows for one type id when it has names in several languages.
            string sql = @"SELECT distinct T.FBILLTYPEID,TL.FNAME FROM T_BAS_BILLTYPE T
                    INNER JOIN T_BAS_BILLTYPE_L TL ON T.FBILLTYPEID=TL.FBILLTYPEID
                    where fbillformid=@formId AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
            List<SqlParam> paraList = new List<SqlParam>();
            paraList.Add(new SqlParam("@formId", KDDbType.AnsiString, formId));

            // The row set is checked for null and for zero rows before the loop, so both cases
            // fall through to an empty dictionary.
            DynamicObjectCollection dyBillTypes = DBUtils.ExecuteDynamicObject(ctx,sql,null,null,System.Data.CommandType.Text,paraList.ToArray());
            if (dyBillTypes != null && dyBillTypes.Count > 0)
            {
                foreach (DynamicObject dyBillType in dyBillTypes)
                {
                    // Assigning through the indexer rather than Add means a type id that appears
                    // again with another name overwrites the earlier entry, so the last name read
                    // wins and no duplicate-key exception is thrown.
                    dicBillType[Convert.ToString(dyBillType["FBILLTYPEID"])] = Convert.ToString(dyBillType["FNAME"]);
                }
            }
            return dicBillType;
        }

        /// <summary>
        /// 获取采购申请单表体单据类型字典(涉及BOTP分单):
        /// K:采购申请单表体内码
        /// V:采购申请单表体单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="notStandBillTypeEntryIds"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetQuoteReqEntryBillTypeDics(Context ctx, List<long> notStandBillTypeEntryIds)
        {
            Dictionary<string,string> dicBillType = new Dictionary<string,string>();
            #region 仅查询结果所需要的字段
            // Keeps only requisition entries whose header bill type differs from one fixed bill
            // type id, so entries of that type are simply missing from the result. The hint
            // receives the distinct id count, e.g. ids [5, 5, 7] give 2.
            string sql = string.Format(@"SELECT tR.fentryid ,t.FBillTypeId
                           from T_PUR_ReqENTRY tR
                           INNER JOIN T_PUR_Requisition T ON tR.FID=t.FID
                           INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))tmp) b ON tR.fentryid = b.FID 
                           WHERE t.FBillTypeId<>'93591469feb54ca2b08eb635f8b79de3' ", notStandBillTypeEntryIds.Distinct().Count());
            #endregion

            List<SqlParam> paraList = new List<SqlParam>();
            // Distinct is applied here as well, so the array bound to @FID matches the count
            // written into the hint.
            paraList.Add(new SqlParam("@FID", KDDbType.udt_inttable, notStandBillTypeEntryIds.Distinct().ToArray()));

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paraList))
            {
                while (reader.Read())
                {
                    string key = Convert.ToString(reader["fentryid"]);
                    // The first bill type read for an entry id is kept and any later row for the
                    // same key is skipped rather than raising an error.
                    if (!dicBillType.ContainsKey(key))
                    {
                        dicBillType.Add(key, Convert.ToString(reader["FBillTypeId"]));
                    }
                }
            }

            // Callers must treat a missing key as either an unknown entry or one with the excluded
            // bill type; the two cases cannot be told apart from this dictionary.
            return dicBillType;
        }

        /// <summary>
        /// 查询调出数量+合理损耗数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIdList"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetTransferoutQtyList(Context ctx, long[] entryIdList)
        {
            string sql = default(string);
            List<SqlParam> listPara = new List<SqlParam>();
            // A null or empty id array returns null rather than an empty collection, so callers
            // must check for null.
            if (entryIdList == null || entryIdList.Length == 0)
            {
                return null;
            }
            #region sql
            // TransferoutQty is the transfer entry quantity plus its path loss quantity, e.g. 100
            // + 2 = 102. The inner join to the _T table drops any entry that has no row there.
            // Unlike the methods that use Distinct, the hint uses the raw array length.
            sql = string.Format(
                @" select a.fentryid SrcEntryid, a.FQTY+at.FPATHLOSSQTY TransferoutQty 
from T_STK_STKTRANSFERINENTRY a 
inner join T_STK_STKTRANSFERINENTRY_T at on a.fentryid=at.fentryid where exists (select /*+ cardinality(b {0})*/1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = a.fentryid )", entryIdList.Length);
            // The whole array is bound as one table-valued parameter rather than being written
            // into the SQL text.
            listPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIdList));
            #endregion
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, listPara.ToArray());
        }

        /// <summary>
        /// 查询单据批号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetMaterialUseLot(Context ctx, long[] materialIds)
        {
            // Returns null for a null or empty material list, matching the other lookup methods in
            // this class.
            if (materialIds == null || materialIds.Length == 0)
            {
                return null;
            }
            string sql = string.Empty;
            List<SqlParam> listPara = new List<SqlParam>();
            // Only materials whose stock record has FISBATCHMANAGE = '1' come back. A material
            // with another flag or with no t_BD_MaterialStock row is absent, so callers read lot
            // management from whether an id is present.
            sql = string.Format("select a.FMATERIALID from t_BD_MaterialStock a " +
                                " where exists (select /*+ cardinality(b {0})*/ 1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = a.FMATERIALID ) " +
                                "and a.FISBATCHMANAGE='1' ", materialIds.Length);
            listPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, materialIds));
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, listPara.ToArray());
        }

        /// <summary>
        /// 查询供应商币别
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="suppIdList"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSupplierCurrencyIdList(Context ctx, long[] suppIdList)
        {
            string sql = null;
            List<SqlParam> listPara = new List<SqlParam>();
            // Null or empty input returns null before any SQL is built.
            if (suppIdList == null || suppIdList.Length == 0)
            {
                return null;
            }
            #region sql
            // Returns each supplier's pay currency from its finance record. A supplier with no
            // finance row is left out, and one with several rows appears several times.
            sql = string.Format(
                "select a.fsupplierid,a.FPAYCURRENCYID from t_BD_SupplierFinance a where exists (select /*+ cardinality(b {0})*/ 1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = a.fsupplierid )", suppIdList.Length);
            listPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, suppIdList));
            #endregion
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, listPara.ToArray());
        }

        /// <summary>
        /// 获取报价单单据体自定义字段与采购订单自定义字段的关系表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<IxbeNo.Core.SCM.PUR.QuotaCustomFields> GetQuoteCustomFieldMapping(Context ctx)
        {
            List<IxbeNo.Core.SCM.PUR.QuotaCustomFields> data = new List<IxbeNo.Core.SCM.PUR.QuotaCustomFields>();
            // Reads the whole mapping table with no filter and no parameters.
            string sql = " select FQUOTEFIELDKEY,FPOFIELDKEY from T_PUR_QUOTAMAP ";

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    // One mapping object is built per row, in reader order. An empty table gives
                    // an empty list.
                    IxbeNo.Core.SCM.PUR.QuotaCustomFields d = new IxbeNo.Core.SCM.PUR.QuotaCustomFields();
                    d.QuotaFieldKey = Convert.ToString(reader["FQUOTEFIELDKEY"]);
                    d.POFieldKey = Convert.ToString(reader["FPOFIELDKEY"]);
                    data.Add(d);
                }
            }
            return data;

        }

        /// <summary>
        /// 查询付款申请单单据体信息，用于反写付款合同付款计划的预付款金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orderId"></param>
        /// <param name="supplierId"></param>
        /// <param name="currencyId"></param>
        /// <param name="purchaseOrgId"></param>
        /// <param name="settleOrgIdList"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPayBillDataForContractPayPlan(Context ctx, long orderId, long[] supplierId, long currencyId, long purchaseOrgId, List<long> settleOrgIdList)
        {
            // The supplier ids are widened to every supplier row that shares their fmasterid, and
            // a pay bill matches only when its contact unit is such a row and its pay org equals
            // that row's use org. The t1 subquery sums amounts already allocated from each pay
            // bill entry to orders other than @POORDERID, skipping zero amounts. Because it is a
            // left join, both sums are null when no other order has used the entry.
            string sql = string.Format(@"select 
a.FID,
b.FEntryID FEntryID_E,
a.FDATE, 
a.FBILLNO,a.FCURRENCYID,
b.FPAYTOTALAMOUNTFOR  FPAYTOTALAMOUNTFOR_E ,
b.FREALPAYAMOUNTFOR FREALPAYAMOUNTFOR_E,
b.FASSTOTALAMOUNTFOR FASSTOTALAMOUNTFOR_E,
t1.FACTUALAMOUNTSUM,
t1.FPREAMOUNTSUM
from  T_AP_PAYBILLENTRY b
inner join T_AP_PAYBILL a  on a.fid=b.fid
inner join (select tb.fsupplierid ,tb.Fuseorgid from T_BD_SUPPLIER ta inner join T_BD_SUPPLIER tb on ta.fmasterid = tb.fmasterid inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))tmp ) tc on tc.FID = ta.fsupplierid)  t 
on t.fsupplierid = a.FCONTACTUNIT and t.Fuseorgid=a.FPAYORGID
inner join  (select /*+ cardinality(tmp2 {1})*/fid from TABLE(fn_StrSplit(@FORGID, ',', 1)) tmp2)tbo on tbo.FID = a.FSETTLEORGID
left join (select FPAYADVANCEBILLID,FPAYBILLENTITYID,sum(FAMOUNT) FACTUALAMOUNTSUM,sum(FPREAMOUNT) FPREAMOUNTSUM from T_PUR_POORDERACTUALPAY where FAMOUNT!=0 and FPOORDERID != @POORDERID group by FPAYADVANCEBILLID,FPAYBILLENTITYID) t1 
on b.fid=t1.FPAYADVANCEBILLID and b.fentryid=t1.FPAYBILLENTITYID
where a.FDOCUMENTSTATUS = 'C' and FCANCELSTATUS = 'A' and  b.FPURPOSEID = 20018 and b.FPAYITEMTYPE ='1' and b.FPAYTOTALAMOUNTFOR-b.FASSTOTALAMOUNTFOR>0
and a.FSETTLECUR = @CURRENCYID and a.FCONTACTUNITTYPE='BD_Supplier' and a.FPURCHASEORGID=@PURCHASEORGID
order by a.FDATE,a.FID,b.FEntryID ", supplierId.Distinct().Count(), settleOrgIdList.Distinct().Count());
            // The WHERE clause keeps entries whose total minus associated amount is still
            // positive, e.g. 1000 - 300 = 700 qualifies while 500 - 500 does not. Results are
            // sorted by date, bill id and entry id, so the earliest pay bills come first.
            List<SqlParam> listPara = new List<SqlParam>();
            // Both id lists are de-duplicated so that they match the distinct counts formatted
            // into the two cardinality hints.
            listPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, supplierId.Distinct().ToArray()));
            listPara.Add(new SqlParam("@FORGID", KDDbType.udt_inttable, settleOrgIdList.Distinct().ToArray()));
            // The order id is used only to leave the current order's own allocations out of the t1
            // sums.
            listPara.Add(new SqlParam("@POORDERID", KDDbType.Int64, orderId));
            listPara.Add(new SqlParam("@CURRENCYID", KDDbType.Int64, currencyId));
            listPara.Add(new SqlParam("@PURCHASEORGID", KDDbType.Int64, purchaseOrgId));
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, listPara.ToArray());
        }

        /// <summary>
        /// 判断询价单是否询价所有供应商
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inquiryBill">询价单编号</param>
        /// <returns></returns>
        public bool IsToAllSuppliers(Context ctx, string inquiryBill)
        {
            // Matches an inquiry by bill number and requires FTOALLSUPPLIERS = '1'.
            string sql = " select 1 from T_SVM_INQUIRY where fbillno=@fbillno and FTOALLSUPPLIERS='1' ";
            var billParam = new SqlParam("@fbillno", DbType.String, inquiryBill);
            // If no row matches, ExecuteScalar returns the default of 0 given here, so an unknown
            // bill number yields false.
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, new SqlParam[] { billParam }) == 1;
        }

        #region 查询关联的单据
        /// <summary>
        /// 查询关联的单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="linkTableName">关联表</param>
        /// <param name="srcTableName">上游表tablename</param>
        /// <param name="trackIds">单据id</param>
        /// <param name="isTrackDown">是否关联下游</param>
        /// <returns></returns>
        public List<long> GetLinkBillEntryIds(Context ctx, string linkTableName, string srcTableName, string[] trackIds, string[] trackEntryIds, bool isTrackDown)
        {
            // The list is seeded with -1, so it always holds at least one element and any ids
            // found follow after it.
            var sourceIds = new List<long>() { -1 };

            // Table names cannot be bound as parameters and are formatted into the SQL, so both
            // are validated first. A bad name throws before any query runs.
            linkTableName = CheckTableName(linkTableName);
            srcTableName = CheckTableName(srcTableName);

            string sql = string.Empty;

            // Tracking down returns downstream entry ids (fentryid) from the link table, matched
            // on the upstream header ids (fsbillid) or entry ids (fsid). Tracking up returns
            // upstream entry ids (fsid).
            if (isTrackDown)
            {
                // Header ids take precedence; entry ids are used only when the header id array is
                // null or empty.
                if (trackIds != null && trackIds.Length > 0)
                {
                    // Ids are written into the IN list as text after ToSafeIdList reduces each one
                    // to a number, e.g. ["12", "x"] becomes "12,0".
                    sql = string.Format(@"select fentryid as fresultid from {0} where  fstablename='{2}' and  fsbillid in ({1}) ",
                        linkTableName,
                        ToSafeIdList(trackIds),
                        srcTableName
                        );
                }
                else
                {
                    sql = string.Format(@"select fentryid as fresultid from {0} where  fstablename='{2}' and  fsid in ({1}) ",
                        linkTableName,
                        ToSafeIdList(trackEntryIds),
                        srcTableName
                        );
                }

            }
            else
            {
                // Tracking up by entry ids matches the link table's own fentryid.
                if (trackEntryIds != null && trackEntryIds.Length > 0)
                {
                    sql = string.Format(@"select fsid as fresultid from {0} where  fstablename='{2}' and  fentryid in ({1}) ",
                                           linkTableName,
                                           ToSafeIdList(trackEntryIds),
                                           srcTableName
                                           );
                }
                else
                {
                    // Tracking up by header ids joins srcTableName on fentryid and filters on its
                    // fid. Here srcTableName serves both as the fstablename filter value and as
                    // the joined table.
                    sql = string.Format(@"select fsid as fresultid from {0} t1 inner join {2} t2 on t1.fentryid = t2.fentryid  where t1. fstablename='{2}' and  t2.fid in ({1}) ",
                                          linkTableName,
                                          ToSafeIdList(trackIds),
                                          srcTableName
                                          );
                }
            }

            // The query has no bound parameters because every value is already in the text. Ids
            // are appended in the order returned, and duplicates are kept.
            var dyRet = DBUtils.ExecuteDynamicObject(ctx, sql);
            if (dyRet != null && dyRet.Count > 0)
            {
                foreach (var dy in dyRet)
                {
                    sourceIds.Add(Convert.ToInt64(dy["fresultid"]));
                }
            }
            return sourceIds;
        }

        /// <summary>
        /// 将单据id转换为仅含数字的逗号分隔串
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToSafeIdList(string[] ids)
        {
            // Each id is parsed as a long and written back in invariant culture; anything that
            // fails to parse becomes "0". The output therefore holds only integers and commas,
            // e.g. {"7", " 8", "a"} gives "7,8,0", since leading whitespace parses.
            return string.Join(",", ids.Select(id =>
            {
                long value;
                return long.TryParse(id, out value) ? value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "0";
            }));
        }

        /// <summary>
        /// 校验表名仅含字母、数字和下划线
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private static string CheckTableName(string tableName)
        {
            // Throws ArgumentException for null, blank, or any character other than a letter,
            // digit or underscore. For example, "T_PUR_LK" passes while a name that contains a
            // space or a semicolon fails. char.IsLetterOrDigit also accepts non-ASCII letters.
            if (string.IsNullOrWhiteSpace(tableName) || !tableName.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                throw new ArgumentException("Invalid table name.", "tableName");
            }
            return tableName;
        }
        #endregion

        #region 查询关联的表头ID(取最多上游数据)
        /// <summary>
        /// 查询关联的表头ID(取最多上游数据)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trackIds">单据id</param>
        /// <param name="isTrackUp">是否追溯上游</param>
        /// <param name="isShowEntry">是否转成分录层</param>
        /// <returns></returns>
        public List<long> GetTrackBillIdsForScp(Context ctx, string linkTableName, string srcTableName, string tableName, 
            string[] trackIds,bool isTrackUp, bool isShowEntry)
        {
            // Unlike GetLinkBillEntryIds, this list has no -1 seed, so a query that finds nothing
            // returns an empty list.
            var trackBillIds = new List<long>();

            linkTableName = CheckTableName(linkTableName);
            srcTableName = CheckTableName(srcTableName);

            string sql = string.Empty;

            List<SqlParam> par = new List<SqlParam>();
            // All four query shapes bind the ids as one @FID table parameter for fn_StrSplit to
            // expand.
            par.Add(new SqlParam("@FID", KDDbType.udt_inttable, trackIds));

            if (isTrackUp)
            {
                // Tracking up at entry level matches the ids against the link table's FENTRYID and
                // returns FSID.
                if (isShowEntry)
                {
                    sql = $@" SELECT FSID AS FRESULTID FROM {linkTableName} td
INNER JOIN (select /*+ cardinality(b {ToSafeIdList(trackIds)})*/ fid from TABLE(fn_StrSplit(@FID, ',', 1)) b) T ON T.FID = td.FENTRYID
WHERE td.FSTABLENAME='{srcTableName}' ";
                }
                else
                {
                    // Tracking up at header level joins tableName on entry id and matches the ids
                    // against its FID. tableName is validated only in the branches that use it.
                    sql = $@" SELECT FSID AS FRESULTID FROM {linkTableName} T1 INNER JOIN {CheckTableName(tableName)} T2 ON T1.FENTRYID = T2.FENTRYID  
INNER JOIN (select /*+ cardinality(b {srcTableName})*/ fid from TABLE(fn_StrSplit(@FID, ',', 1)) b) T ON T.FID = T2.FID
WHERE T1. FSTABLENAME='{srcTableName}'";
                }
            }
            else
            {
                if (isShowEntry)
                {
                    // Tracking down at entry level matches the ids against FSID and returns the
                    // downstream FENTRYID.
                    sql = $@" SELECT FENTRYID AS FRESULTID FROM {linkTableName} td
INNER JOIN (select /*+ cardinality(b {ToSafeIdList(trackIds)})*/ fid from TABLE(fn_StrSplit(@FID, ',', 1)) b) T ON T.FID = td.FSID
WHERE td.FSTABLENAME='{srcTableName}' ";
                }
                else
                {
                    // Tracking down at header level matches the ids against FSBILLID and returns
                    // entry ids taken from the joined tableName rows.
                    sql = $@" SELECT T2.FENTRYID AS FRESULTID FROM {linkTableName} T1 INNER JOIN {CheckTableName(tableName)} T2 ON T1.FENTRYID = T2.FENTRYID  
INNER JOIN (select /*+ cardinality(b {ToSafeIdList(trackIds)})*/ fid from TABLE(fn_StrSplit(@FID, ',', 1)) b) T ON T.FID = T1.FSBILLID
WHERE T1.FSTABLENAME='{srcTableName}' ";
                }
            }

            var res = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, par.ToArray());
            if (res.Any())
            {
                // Each fresultid is converted to long and appended in query order, with duplicates
                // kept.
                trackBillIds.AddRange(res.Select(x=> Convert.ToInt64(x["fresultid"])));
            }

            return trackBillIds;
        }
        #endregion

        /// <summary>
        /// 入库分析查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="dtNow"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetInStockAnalysis(Context ctx, long orgId, DateTime dtNow)
        {
            var sb = new StringBuilder();
            var paras = new List<SqlParam>();
            // The outer query sums amounts per month, type tag and local currency symbol over a
            // UNION ALL of purchase receipts and purchase returns. The 'instock' and 'mrb' tags
            // keep the two kinds apart, so they are never netted here.
            sb.AppendLine(" SELECT FDATE,FSYSMBOL,SUM(FAMOUNT) FAMOUNT,FTYPEINFO FROM (");
            #region 采购入库
            // The date is cut to its year-month prefix and '01' is appended, so all documents in
            // one month share a single FDATE group key.
            sb.AppendLine(" SELECT SUBSTRING(TO_CHAR(TSTK.FDATE,'YYYY-MM-DD'),0,8) || '01' FDATE,TBCU.FSYSMBOL,TSTKF.FBILLALLAMOUNT_LC FAMOUNT,'instock' FTYPEINFO");
            sb.AppendLine(" FROM T_STK_INSTOCK TSTK");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSTKF ON TSTK.FID = TSTKF.FID ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBCU ON TSTKF.FLOCALCURRID=TBCU.FCURRENCYID ");//添加本位币
            // The window starts six months before dtNow. Rows with a local currency id of 0 are
            // excluded.
            sb.AppendLine(" WHERE TSTK.FDATE >= add_months(@FDATETIME1,-6) AND TSTKF.FLOCALCURRID <> 0");//汇总本位币不为0的数据
            sb.AppendLine(" AND TSTK.FDATE <= @FDATETIME2 AND TSTK.FPURCHASEORGID = @FORGID1");
            sb.AppendLine(" AND TSTK.FDOCUMENTSTATUS = 'C' AND TSTK.FCANCELSTATUS = 'A'");
            sb.AppendLine(" UNION ALL");
            #endregion
            #region 退料
            sb.AppendLine(" SELECT SUBSTRING(TO_CHAR(TSTK.FDATE,'YYYY-MM-DD'),0,8) || '01' FDATE,TBCU.FSYSMBOL,TSTKF.FBILLALLAMOUNT_LC FAMOUNT,'mrb' FTYPEINFO");//FROM注意大小写
            sb.AppendLine(" FROM T_PUR_MRB TSTK");
            sb.AppendLine(" INNER JOIN T_PUR_MRBFIN TSTKF ON TSTK.FID = TSTKF.FID");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBCU ON TSTKF.FLOCALCURRID=TBCU.FCURRENCYID ");//添加本位币
            sb.AppendLine(" WHERE TSTK.FDATE >= add_months(@FDATETIME3,-6) AND TSTKF.FLOCALCURRID <> 0");//汇总本位币不为0的数据
            sb.AppendLine(" AND TSTK.FDATE <= @FDATETIME4 AND TSTK.FPURCHASEORGID = @FORGID2");
            sb.AppendLine(" AND TSTK.FDOCUMENTSTATUS = 'C' AND TSTK.FCANCELSTATUS = 'A') T");
            sb.AppendLine(" GROUP BY FDATE,FTYPEINFO,FSYSMBOL");
            #endregion
            // Each placeholder in the text has its own SqlParam, even though both org parameters
            // carry the same value and all four date parameters carry dtNow.
            paras.Add(new SqlParam("@FORGID1", KDDbType.Int64, orgId));
            paras.Add(new SqlParam("@FORGID2", KDDbType.Int64, orgId));
            paras.Add(new SqlParam("@FDATETIME1", KDDbType.DateTime, dtNow));
            paras.Add(new SqlParam("@FDATETIME2", KDDbType.DateTime, dtNow));
            paras.Add(new SqlParam("@FDATETIME3", KDDbType.DateTime, dtNow));
            paras.Add(new SqlParam("@FDATETIME4", KDDbType.DateTime, dtNow));
            return DBUtils.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, paras.ToArray());
        }

        /// <summary>
        /// Step one is a MERGE that copies supplier, contact, quantities, prices and tax rate from
        /// quote entries onto the comparison rows of bill billId. It only uses quote entries with
        /// quantity and price above 0 and a header status of 'C', so other rows keep their old
        /// values. billId is a long, so interpolating it yields only digits. On Oracle a trailing
        /// ';' is appended to the dialect statement.
        /// </summary>
        public bool UpdateQuoteMsg(Context ctx, long billId)
        {
            //报价信息传递
            string sql = $@"/*dialect*/MERGE INTO  T_SVM_COMPAREQUOTEENTRY  IT1
                                        USING(  SELECT TCN.FQUOTEBILLENTRYID,TH.FSUPPLIERID,TH.FCONTACT,TR.FQTY,TR.FBASEQTY,TR.FPRICE,TR.FTAXPRICE,TR.FTAXRATE
                                                FROM  T_SVM_QUOTEENTRY TR 
                                                INNER JOIN T_SVM_QUOTE TH ON TR.FID=TH.FID AND TR.FQTY>0 AND TR.FPRICE>0 AND TH.FDOCUMENTSTATUS='C'
                                                INNER JOIN  (SELECT TN.FQUOTEBILLENTRYID FROM T_SVM_COMPAREENTRY TC 
                                                      INNER JOIN  T_SVM_COMPAREQUOTEENTRY TN  on TC.FENTRYID=TN.FENTRYID
                                                      WHERE TC.FID={billId}) TCN ON  TCN.FQUOTEBILLENTRYID=TR.FENTRYID
                                        ) IT2 ON (IT1.FQUOTEBILLENTRYID = IT2.FQUOTEBILLENTRYID)
                                        WHEN MATCHED THEN
                                        UPDATE SET IT1.FQUOTESUPPLIER = IT2.FSUPPLIERID,IT1.FQUOTECONTACTER = IT2.FCONTACT
                                                    ,IT1.FQUOTEQTY = IT2.FQTY,IT1.FQUOTEBASEQTY = IT2.FBASEQTY
                                                    ,IT1.FQUOTECOMFIRMQTY = IT2.FQTY,IT1.FQUOTECOMFIRMBASEQTY = IT2.FBASEQTY
                                                    ,IT1.FQUOTEPRICE = IT2.FPRICE,IT1.FQUOTETAXPRICE = IT2.FTAXPRICE,IT1.FTAXRATE = IT2.FTAXRATE
                                                    ,IT1.FQUOTECOMFIRMPRICE = IT2.FPRICE,IT1.FQUOTECOMFIRMTAXPRICE = IT2.FTAXPRICE {(ctx.DatabaseType == DatabaseType.Oracle ? ";" : "")}";
            DBUtils.Execute(ctx, sql);

            //经办人精确报价状态推荐
            sql = $@"UPDATE T_SVM_COMPAREQUOTEENTRY 
                                SET FQUOTERESULT='9' 
                                WHERE FDETAILID IN (
                                    SELECT DISTINCT TN.FDETAILID 
                                        FROM T_SVM_COMPAREENTRY TC 
                                        INNER JOIN  T_SVM_COMPAREQUOTEENTRY TN  on TC.FENTRYID=TN.FENTRYID
                                        WHERE TC.FID={billId})";
            // Step two sets the result flag of every comparison row of the bill to '9'. This reset
            // has to run before step three, which then marks only the winning rows.
            DBUtils.Execute(ctx, sql);
            // Step three sets '1' on each row for which no other row in the same comparison entry
            // has a lower tax price. Ties all win: with prices 10, 8 and 8, both 8 rows get '1'
            // and the 10 row stays '9'.
            sql = $@"UPDATE T_SVM_COMPAREQUOTEENTRY 
                                SET FQUOTERESULT='1' 
                                WHERE FDETAILID IN (
                                    SELECT FDETAILID FROM 
                                        (SELECT TN.FENTRYID,TN.FDETAILID,TN.FQUOTETAXPRICE  
                                        FROM T_SVM_COMPAREENTRY TC 
                                        INNER JOIN  T_SVM_COMPAREQUOTEENTRY TN  on TC.FENTRYID=TN.FENTRYID
                                        WHERE TC.FID={billId}) T
                                    WHERE NOT EXISTS (SELECT 1 FROM 
                                            (SELECT TN.FENTRYID,TN.FDETAILID,TN.FQUOTETAXPRICE  
                                            FROM T_SVM_COMPAREENTRY TC 
                                            INNER JOIN  T_SVM_COMPAREQUOTEENTRY TN  on TC.FENTRYID=TN.FENTRYID
                                            WHERE TC.FID={billId}) TS 
                                    WHERE  TS.FENTRYID=T.FENTRYID AND  TS.FQUOTETAXPRICE<T.FQUOTETAXPRICE))";
            // The return value reflects only this last update: it is true when at least one row
            // was marked '1', whatever the first two statements did.
            return DBUtils.Execute(ctx, sql) > 0;
        }

        /// <summary>
        /// 汇总预测单对应的销售预测单数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstEntryids"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSummaryPredictData(Context ctx, List<long> lstEntryids)
        {
            // Returns one row per matching forecast entry, carrying its header bill number and org
            // together with the entry's customer, material, units, quantities, start date, BOM and
            // auxiliary property. The hint receives the distinct id count.
            string strSql = String.Format(@"SELECT T2.FENTRYID,
                                     T1.FBILLNO,
                                     T2.FSEQ,
                                     T1.FFOREORGID,
                                     T2.FCUSTID,
                                     T2.FMATERIALID,
                                     T2.FUNITID,
                                     T2.FQTY,
                                     T2.FSTARTDATE,
                                     T2.FBOMID,
                                     T2.FBASEUNITID,
                                     T2.FBASEQTY,
                                     T2.FAUXPROPID
                            FROM T_PLN_FORECAST T1
                            INNER JOIN T_PLN_FORECASTENTRY T2 ON T2.FID = T1.FID
                            INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID,',',1))tmp ) T3 ON T3.FID = T2.FENTRYID",
                                    lstEntryids.Distinct().Count());
            // The de-duplicated ids are bound as a single table parameter, and the
            // single-parameter overload is used.
            SqlParam para = new SqlParam("@FID", KDDbType.udt_inttable, lstEntryids.Distinct().ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, para);
        }
    }
}
