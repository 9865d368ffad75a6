/*
 * Answers stock-count scheme checks by turning a scheme's organization, owner, keeper, stock,
 * material and free filter fields into SQL filter text and running it against platform query
 * metadata, and recomputes book, gain and loss quantities on a count-input bill. GetSchemeFilter
 * is the shared core. CheckBackUpDataForSchecmeAudit runs it without bill conditions against the
 * STK_Inventory query. CheckBillForSchecmeAudit runs it with bill conditions and per-organization
 * date windows against a temporary table that StockBillDataService fills, and drops that table
 * once every scheme has been queried. GetDateBackInputUpQty acts only for close-date schemes: it
 * builds a stock snapshot table, runs a fixed sequence of MERGE statements in one batch, then
 * deletes the table.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.SQL;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 盘点服务
    /// </summary>
    public class StockCountService : IStockCountService
    {
        /// <summary>
        /// 检查方案备份数据是否盈亏，有则删除方案ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">FormMetadata信息StkCountScheme</param>
        /// <param name="schemes">符合条件的方案列表</param>
        /// <returns>删除后的方案列表</returns>
        public List<long> CheckBackUpDataForSchecmeAudit(Context ctx, BusinessInfo info, DynamicObject[] schemes)
        {
            #region 获取待处理方案
            // The list starts with every scheme id, and ids are removed as matches are found, so
            // the result holds the schemes whose filter matched no inventory row. If the same id
            // appears twice, each pass removes one copy, so both copies go.
            List<long> adSchemeIds = new List<long>();
            adSchemeIds.AddRange(schemes.Select(p => Convert.ToInt64(p["Id"])).ToArray());
            #endregion

            string filter = "";            //盘点方案条件
            string sqlBackUpData = "";     //盈亏表查询条件

            // The STK_Inventory metadata is loaded once before the loop, and every scheme's filter
            // runs against its query info.
            IMetaDataService metaDataService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            var fd = (FormMetadata)metaDataService.Load(ctx, "STK_Inventory", true);
            var invBusInfo = fd.BusinessInfo;

            //用for循环的原因在于需要根据方案①② 筛盈亏>筛调整>关联物料、仓库计算方式会导致①筛完是空但②筛完能查着，那会误删①（或偏少了回零方案的删除）
            foreach (DynamicObject scheme in schemes)
            {
                // With isFilterBill false and no date list, the filter holds the organization,
                // owner, keeper, stock and material ranges and the scheme's FilterString, and no
                // bill-status or date conditions.
                filter = GetSchemeFilter(ctx, scheme, false);
                // The query selects FID and FBaseQty, but only whether a first row exists is used;
                // neither column is read.
                sqlBackUpData = GetInvBackUpIdSelectString(ctx, invBusInfo, filter);
                using (IDataReader bakUpReader = DBUtils.ExecuteReader(ctx, sqlBackUpData))
                {
                    // One row is enough to decide; the rest of the result is never fetched.
                    if (bakUpReader.Read())
                    {
                        adSchemeIds.Remove(Convert.ToInt64(scheme["Id"]));       //有备份数据，从待处理方案集合中移除
                    }
                    // Closing here comes before Dispose at the end of the using block, which also
                    // releases the reader.
                    bakUpReader.Close();
                }
            }
            // A scheme left in this list had no row; an empty list means every scheme matched.
            return adSchemeIds;
        }

        /// <summary>
        /// 检查方案备份数据是否已被使用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">FormMetadata信息StkCountScheme</param>
        /// <param name="schemes">方案列表</param>
        /// <returns>返回方案对应盘点单据字典(key:方案id，value:对应盘点单据ID报名报单据名称)</returns>
        public Dictionary<long, DynamicObjectCollection> CheckBillForSchecmeAudit(Context ctx, BusinessInfo info, DynamicObject[] schemes)
        {

            #region  1、 取盘点方案使用表备份数据

            // One organization id per scheme, in scheme order, repeats included;
            // GetPreCloseDateInfo enumerates this sequence more than once, and repeated ids give
            // repeated OrgDate entries.
            var orgIds = schemes.Select(p => Convert.ToInt64(p["StockOrgId_Id"]));

            // The list passed to BuildStockBillData holds the single form id STK_InvInit.
            List<string> statusList = new List<string>();
            statusList.Add("STK_InvInit");
            // Each organization gets a begin date: its latest STK close date, or the day before
            // its opening date when it has never closed.
            StockBillDataService sbService = new StockBillDataService(ctx, GetPreCloseDateInfo(ctx, orgIds));
            // Rows whose FDOCUMENTSTATUS is 'Z' or 'C' are left out of the temporary table.
            string commonBillfilter = " SETTING[FDOCUMENTSTATUS] <> 'Z' AND SETTING[FDOCUMENTSTATUS] <> 'C' ";
            string tmpTableName = sbService.BuildStockBillData(statusList, commonBillfilter);
            #endregion

            #region  2、 取单据信息条件
            // One OrgDate per scheme; GetSchemeFilter uses it to add an FBillDate window for
            // close-date schemes.
            var schemesFilterList = GetStockOrgDate(ctx, schemes);
            string filter = "";        //过滤条件
            string sqlSelectBill = "";   //单据选择语句

            IMetaDataService metaDataService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            // This form's query SQL reads T_STK_STKCNTSCHEMEFIELDS, and GetBillSelectString swaps
            // that name for the temporary table built above.
            var fd = (FormMetadata)metaDataService.Load(ctx, "STK_StkCountSchemeFilterFileds", true);
            var busInfo = fd.BusinessInfo;

            Dictionary<long, DynamicObjectCollection> BillExist = new Dictionary<long, DynamicObjectCollection>();

            foreach (DynamicObject scheme in schemes)
            {
                // isFilterBill true adds the bill-status, cancel-status and STK_InvInit exclusions
                // on top of the scheme conditions.
                filter = GetSchemeFilter(ctx, scheme, true, schemesFilterList);
                sqlSelectBill = GetBillSelectString(ctx, busInfo, filter, tmpTableName);
                // Each scheme id maps to the bills its filter finds; an empty collection means
                // none. A repeated scheme id overwrites the earlier entry.
                BillExist[Convert.ToInt64(scheme["Id"])] = DBUtils.ExecuteDynamicObject(ctx, sqlSelectBill);
            }

            // The table is dropped only after the loop, because every scheme's query reads from
            // it.
            CommonService.DropTmpTable(ctx, tmpTableName);
            #endregion
            return BillExist;
        }

        /// <summary>
        /// 获取各盘点方案库存组织的起止日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dyc">方案实体</param>
        /// <returns></returns>
        private List<OrgDate> GetStockOrgDate(Context ctx, DynamicObject[] dyc)
        {
            #region  1、 逻辑：根据库存组织求开始日期
            // Repeated organizations are collapsed so each id is looked up once, keeping
            // first-seen order.
            List<long> orgIds = new List<long>();
            long orgid = 0L;
            for (int i = 0; i < dyc.Length; i++)
            {
                orgid = Convert.ToInt64(dyc[i]["StockOrgId_Id"]);
                if (!orgIds.Contains(orgid))
                    orgIds.Add(orgid);
            }
            // closeOrg maps an organization id to its stock close date; organizations that have
            // never closed are absent.
            Dictionary<long, DateTime> closeOrg = CommonService.GetStkCloseDate(ctx, orgIds);
            StartStockService ssService = new StartStockService();
            // The opening-date map is keyed by values that Convert.ToInt64 turns into ids, and its
            // dates are read through their string form.
            var orgBeginDate = ssService.GetBatchStockDate(ctx, orgIds);
            Dictionary<long, DateTime> orgPreEndDateDic = new Dictionary<long, DateTime>();
            var keys = orgBeginDate.Keys;
            foreach (var key in keys)
            {
                // Only organizations with no close date take the opening date, and the ContainsKey
                // check keeps Add from failing on a key seen twice.
                if (!closeOrg.ContainsKey(Convert.ToInt64(key)) && !orgPreEndDateDic.ContainsKey(Convert.ToInt64(key)))
                {
                    orgPreEndDateDic.Add(Convert.ToInt64(key), Convert.ToDateTime(orgBeginDate[key].ToString()));
                }
            }
            #endregion

            List<OrgDate> orgdateList = new List<OrgDate>();

            #region  备份类型为结账日期时的历史截止时间
            OrgDate model = null;
            // One OrgDate per scheme, in input order, so the list can hold several entries for one
            // organization.
            for (int i = 0; i < dyc.Length; i++)
            {
                orgid = Convert.ToInt64(dyc[i]["StockOrgId_Id"]);
                model = new OrgDate();
                // A close date wins over the opening date. An organization with neither keeps
                // OrgId unset, so no scheme's organization lookup in GetSchemeFilter can find that
                // entry.
                if (closeOrg.ContainsKey(orgid))
                {
                    model.BeginDate = closeOrg[orgid];
                    model.OrgId = orgid;
                }
                else if (orgPreEndDateDic.ContainsKey(orgid))
                {
                    model.BeginDate = orgPreEndDateDic[orgid];
                    model.OrgId = orgid;
                }

                // Only close-date schemes get an EndDate, taken from their BackUpDATE text; for
                // other types it stays unset.
                if (dyc[i]["BackUpType"].ToString() == "CloseDate")
                {
                    model.EndDate = Convert.ToDateTime(dyc[i]["BackUpDATE"].ToString());
                }

                orgdateList.Add(model);
            }
            #endregion
            return orgdateList;
        }
        /// <summary>
        /// 获取盘点方案过滤语句
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="scheme">盘点方案</param>
        /// <param name="isFilterBill">是否过滤单据，默认过滤</param>
        /// <returns>过滤语句</returns>
        public string GetSchemeFilter(Context ctx, DynamicObject scheme, bool isFilterBill = true, List<OrgDate> orgDateList = null)
        {
            #region 基本过滤
            // The organization condition is always present; ISNULL turns a null organization into
            // 0 so the comparison still evaluates.
            StringBuilder sbFilter = new StringBuilder();
            sbFilter.AppendFormat(" ISNULL(FStockOrgID,0) = {0} ", scheme["StockOrgId_Id"]);
            if (isFilterBill)   // 取盘点方案过滤到的的单据信息时，过滤条件不需要筛选单据状态及下列两种单据  --已盘点过滤此逻辑
            {
                sbFilter.Append(" AND ISNULL(FBillStatus,' ') <> 'Z' AND ISNULL(FBillStatus,' ') <> 'C' AND ISNULL(FBillCancelStatus,' ') <> 'B' AND FFormId <> 'STK_InvInit' ");
            }
            // The date window is added only for close-date schemes and only when a list is passed,
            // so the single-scheme call from CheckBackUpDataForSchecmeAudit and the dictionary
            // overload never get it.
            if (scheme["BackUpType"].ToString() == "CloseDate" && orgDateList != null)     //盘点方案取备份数据为结账日期时，对业务过滤到的单据进行二次过滤使该方案不会受业务日期变化影响
            {
                
                // The match needs the scheme's organization and an EndDate equal to its
                // BackUpDATE; GetStockOrgDate fills EndDate from that same field, so a scheme
                // finds its own entry or one with identical values.
                OrgDate odData = orgDateList.Where(d=>d.OrgId== Convert.ToInt64(scheme["StockOrgId_Id"]) && d.EndDate == Convert.ToDateTime(scheme["BackUpDATE"].ToString())).FirstOrDefault();
                if (odData != null)
                {
                    // The window spans BeginDate (close date, or opening date) to EndDate (backup
                    // date), both bounds included, written by GetDateFormat as a quoted literal or
                    // an Oracle to_date call.
                    sbFilter.AppendFormat(" AND FBillDate BETWEEN {0} AND {1} ", GetDateFormat(ctx, odData.BeginDate), GetDateFormat(ctx, odData.EndDate));
                }
            }
            // Each remaining condition is optional and added only when its field is filled; type
            // fields are compared as text and reference fields through the referenced record's
            // FNumber.
            if (scheme["OwnerTypeId"] != null && !string.IsNullOrWhiteSpace(scheme["OwnerTypeId"].ToString()))
            {
                sbFilter.AppendFormat(" AND FOwnerTypeId = '{0}' ", EscapeSqlText(scheme["OwnerTypeId"]));
            }
            if (scheme["OwnerId"] != null && Convert.ToInt64(scheme["OwnerId_Id"]) > 0)
            {
                // The reference is tested for null but the id test reads OwnerId_Id; both must
                // hold before Number is read from the reference.
                sbFilter.AppendFormat(" AND FOwnerId.FNumber = '{0}' ", EscapeSqlText(((DynamicObject)scheme["OwnerId"])["Number"]));
            }
            if (scheme["KeeperTypeId"] != null && !string.IsNullOrWhiteSpace(scheme["KeeperTypeId"].ToString()))
            {
                sbFilter.AppendFormat(" AND FKeeperTypeId = '{0}' ", EscapeSqlText(scheme["KeeperTypeId"]));
            }
            if (scheme["KeeperId"] != null && Convert.ToInt64(scheme["KeeperId_Id"]) > 0)
            {
                sbFilter.AppendFormat(" AND FKeeperID.FNumber = '{0}' ", EscapeSqlText(((DynamicObject)scheme["KeeperId"])["Number"]));
            }
            // Stock and material bounds are a text range on FNumber: StockId 'WH01' and StockIdTo
            // 'WH05' give FNumber >= 'WH01' AND FNumber <= 'WH05'. Either bound may appear alone,
            // and the ordering follows the database's string collation, not numeric value.
            if (scheme["StockId"] != null && Convert.ToInt64(scheme["StockId_Id"]) > 0)
            {
                sbFilter.AppendFormat(" AND FStockID.FNumber >= '{0}' ", EscapeSqlText(((DynamicObject)scheme["StockId"])["Number"]));
            }
            if (scheme["StockIdTo"] != null && Convert.ToInt64(scheme["StockIdTo_Id"]) > 0)
            {
                sbFilter.AppendFormat(" AND FStockID.FNumber <= '{0}' ", EscapeSqlText(((DynamicObject)scheme["StockIdTo"])["Number"]));
            }
            if (scheme["MaterialId"] != null && Convert.ToInt64(scheme["MaterialId_Id"]) > 0)
            {
                sbFilter.AppendFormat(" AND FMaterialID.FNumber >= '{0}' ", EscapeSqlText(((DynamicObject)scheme["MaterialId"])["Number"]));
            }
            if (scheme["MaterialIdTo"] != null && Convert.ToInt64(scheme["MaterialIdTo_Id"]) > 0)
            {
                sbFilter.AppendFormat(" AND FMaterialID.FNumber <= '{0}' ", EscapeSqlText(((DynamicObject)scheme["MaterialIdTo"])["Number"]));
            }
            #endregion

            #region 过滤字符串过滤

            // The base conditions are wrapped in parentheses so an OR inside FilterString cannot
            // bind across them; the result reads ( base ) AND ( FilterString ).
            string baseFilter = sbFilter.ToString();
            sbFilter.Clear();
            sbFilter.AppendFormat(" ({0}) ", baseFilter);
            if (scheme["FilterString"] != null && !string.IsNullOrWhiteSpace(scheme["FilterString"].ToString()))
            {
                // FilterString is inserted as it is stored, inside its own parentheses.
                sbFilter.AppendFormat(" AND ( {0} ) ", scheme["FilterString"].ToString());
            }

            #endregion

            return sbFilter.ToString();
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value">取值</param>
        /// <returns></returns>
        private static string EscapeSqlText(object value)
        {
            // Doubling each quote keeps the value inside its literal: A'B becomes A''B. A null
            // value gives an empty string, so the condition compares with ''.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 转换过滤条件日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt"></param>
        /// <returns></returns>

        private string GetDateFormat(Context ctx, DateTime dt)
        {
            // The text is written in one fixed pattern, which to_date's mask matches.
            return ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle ? $"to_date('{dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}','yyyy-mm-dd hh24:mi:ss')" : string.Format("'{0}'", dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 获取盘点方案过滤语句
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="schemes">盘点方案</param>
        /// <param name="isFilterBill">是否过滤单据，默认过滤</param>
        /// <returns>过滤语句字典，key为方案ID，value为过滤语句</returns>
        public Dictionary<long, string> GetSchemeFilter(Context ctx, DynamicObject[] schemes, bool isFilterBill = true)
        {
            // This overload passes no date list, so close-date schemes get no FBillDate window
            // here; a repeated scheme id keeps the later filter.
            Dictionary<long, string> dicScheme = new Dictionary<long, string>();
            foreach (DynamicObject scheme in schemes)
            {
                dicScheme[Convert.ToInt64(scheme["Id"])] = GetSchemeFilter(ctx, scheme, isFilterBill);
            }
            return dicScheme;
        }

        /// <summary>
        /// Returns the key of the entity that owns the field, or an empty string when the key is
        /// blank or the form has no such field.
        /// </summary>
        private string SelectEntity(BusinessInfo info, string fieldKey)
        {
            string entityKey = string.Empty;
            if (!string.IsNullOrWhiteSpace(fieldKey))
            {
                Field field = info.GetField(fieldKey);
                if (field != null)
                {
                    entityKey = field.Entity.Key;
                }
            }
            return entityKey;
        }

        /// <summary>
        /// The SQL comes from the form's query info with the filter text applied, selecting FID and
        /// FBaseQty.
        /// </summary>
        private string GetInvBackUpIdSelectString(Context ctx, BusinessInfo info, string filter)
        {
            string sqlSelectString = string.Empty;
            List<SelectorItemInfo> fieldList = new List<SelectorItemInfo>();
            fieldList.Add(new SelectorItemInfo("FID"));
            fieldList.Add(new SelectorItemInfo("FBaseQty"));

            DynamicSqlBuilder builder = new DynamicSqlBuilder(ctx, info.GetQueryInfo(), filter, "", fieldList);
            sqlSelectString = builder.BuildSqlForQuery();

            return sqlSelectString;
        }

        /// <summary>
        /// The inner query comes from the filter-field form's query info; the outer query adds the
        /// bill type's display name.
        /// </summary>
        private string GetBillSelectString(Context ctx, BusinessInfo info, string filter, string tmpTableName)
        {
            string sqlSelectString = string.Empty;
            #region    期初盘点单据字段
            List<SelectorItemInfo> fieldList = new List<SelectorItemInfo>();
            fieldList.Add(new SelectorItemInfo("FBillNo"));
            fieldList.Add(new SelectorItemInfo("FFormId"));
            fieldList.Add(new SelectorItemInfo("FBillId"));
            #endregion

            DynamicSqlBuilder builder = new DynamicSqlBuilder(ctx, info.GetQueryInfo(), filter, "", fieldList);
            sqlSelectString = builder.BuildSqlForQuery();

            StringBuilder sbSqlString = new StringBuilder();
            // Swapping the physical table name points the metadata query at the rows built for
            // this call; DISTINCT collapses repeated rows for the same bill.
            sbSqlString.AppendFormat("SELECT DISTINCT B.FNAME AS FBILLNAME,A.* from ( {0} ) A ", sqlSelectString.Replace("T_STK_STKCNTSCHEMEFIELDS", tmpTableName));
            // Names are taken in the user's locale; a form type with no name in that locale still
            // keeps its row, with a null FBILLNAME.
            sbSqlString.AppendFormat("LEFT JOIN T_META_OBJECTTYPE_L B  ON A.FFORMID=B.FID AND B.FLOCALEID={0}", ctx.UserLocale.LCID);             //不会产生多余数据

            return sbSqlString.ToString();
        }

        //获取四大模块现存量查询model  含结账日期（组织，结账日期）  期初（组织名，期初日期）
        private List<OrgDate> GetPreCloseDateInfo(Context ctx, IEnumerable<long> orgIds)
        {
            List<OrgDate> orgDateInfos = new List<OrgDate>();

            #region  查询出指定组织的截止日期（结账日期或倒推出的期初日期）
            StringBuilder sbSql = new StringBuilder();
            // GROUP BY FORGID yields at most one row per organization, carrying its latest close
            // date in the STK category.
            sbSql.AppendLine("SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE ");
            sbSql.AppendLine("FROM T_STK_CLOSEPROFILE ");
            // The ids are longs joined into the IN list as plain numbers.
            sbSql.AppendFormat(" WHERE FCATEGORY = 'STK' AND FORGID IN ({0}) ", string.Join(",", orgIds.ToArray()));
            sbSql.AppendLine(" GROUP BY FORGID ");
            var closeDates = DBUtils.ExecuteDataSet(ctx, sbSql.ToString()).Tables[0];

            StartStockService ssService = new StartStockService();
            var orgBeginDate = ssService.GetBatchStockDate(ctx, orgIds.ToList());

            DateTime dtStartDate = new DateTime(1753, 1, 1);          //SQLSERVER最小日期
            #endregion

            #region 构建组织对象信息
            DataRow[] drOrg;
            foreach (long orgId in orgIds)
            {
                // DataTable.Select filters the rows already in memory; with the grouping above, a
                // row is found exactly when the organization has closed.
                drOrg = closeDates.Select($"FORGID = {orgId} ");
                if (drOrg.Count() == 1)
                {
                    orgDateInfos.Add(new OrgDate
                    {
                        OrgId = Convert.ToInt64(orgId),
                        BeginDate = Convert.ToDateTime(drOrg[0]["FCLOSEDATE"])
                    });
                }
                else if (orgBeginDate != null && orgBeginDate.Keys.Contains(orgId.ToString()))
                {
                    DateTime.TryParse(orgBeginDate[orgId.ToString()].ToString(), out dtStartDate);
                    orgDateInfos.Add(new OrgDate
                    {
                        OrgId = Convert.ToInt64(orgId),
                        BeginDate = dtStartDate.AddDays(-1)      //取期初日期时，只能取精确到天的日期，所以要求如此
                    });
                }
            }
            #endregion

            return orgDateInfos;
        }

        /// <summary>
        /// 根据盘点录入单号（已审核）获取基本、辅助单位盘点库存短单来重新设置库存数量[用于上级组织录入盘点单及期初方案盘点反填账面数量]
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billNo">盘点录入单号</param>
        /// <returns></returns>
        public DynamicObjectCollection GetCountDataByInputBillNo(Context ctx, string billNo)
        {
            // Returns one row per entry of the count-input bill with that number, or an empty
            // collection when none exists; no document-status condition is applied.
            string sql = @" SELECT Head.FSchemeNo,Head.FBillNo,Detail.FEntryId,Detail.FStockId,Detail.FStockLocId,Detail.FMaterialId,
                    Detail.FLot,Detail.FAuxpropId,Detail.FUnitID,Detail.FSecUnitID,Detail.FBaseUnitID,Detail.FAcctQty,Detail.FOwnerId 
                    FROM T_STK_STKCOUNTINPUT Head INNER JOIN T_STK_STKCOUNTINPUTENTRY Detail ON Head.FID=Detail.FID
                    WHERE Head.FBillNo= @BillNo";
            // The bill number goes in as a parameter, not as inlined text.
            List<SqlParam> prams = new List<SqlParam>() { new SqlParam("@BillNo", DbType.String, billNo) };
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, prams.ToArray());
        }

        /// <summary>
        /// 获取补盈亏单据明细（动态列设置）KSQL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="countType">盘点类型（轮盘、盘点属性、盘点排序等）</param>
        /// <returns></returns>
        public DynamicObjectCollection GetCountSepBillItem(Context ctx, string countType)
        {
            string cndStr = "";
            // 'Cycle' and 'Table' are compared case-insensitively; any other value, null included,
            // adds no flag condition and returns every active item.
            if (StringUtils.EqualsIgnoreCase(countType, "Cycle"))
            {
                cndStr = " AND T0.FFORCYCLECOUNT = '1' ";
            }
            else if (StringUtils.EqualsIgnoreCase(countType, "Table"))
            {
                cndStr = " AND T0.FFORTABLECOUNT = '1' ";
            }

            // Both halves keep only rows with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A' that have
            // a name in the user's locale; the locale test in WHERE drops unnamed rows despite the
            // LEFT JOIN. The second half adds flexible auxiliary properties with Value set to
            // minus their FID and Seq set to their FID, mapped to FAUXPROPID through a fixed join
            // text, and ignores countType. The whole union is ordered by Seq.
            string sql = $@" SELECT * FROM (SELECT t0.FID as Value, t0.FSEQ as Seq, t1.FNAME as Caption
                    , t0.FNUMBER as EnumId,t0.FKEY,t0.FFIELDTYPE,t0.FSRCFIELDNAME,t0.FINVFIELDNAME,t0.FTABLERELATION, t0.FTableName 
                    FROM T_STK_COUNTSEPBILLITEM t0 
                    LEFT JOIN T_STK_COUNTSEPBILLITEM_L t1 ON t0.FID = t1.FID 
                    WHERE t0.FDOCUMENTSTATUS = 'C' AND t0.FFORBIDSTATUS='A' AND t1.FLOCALEID = {ctx.UserLocale.LCID} {cndStr}
                    UNION ALL
                    SELECT -1*t0.FID as Value, t0.FID as Seq, t1.FNAME as Caption, t0.FNumber as EnumId,t0.FNumber as FKey
                    ,1 as FFIELDTYPE, t0.FFLEXNUMBER as FSRCFIELDNAME, 'FAUXPROPID' as FINVFIELDNAME
                    ,' LEFT JOIN T_BD_FLEXSITEMDETAILV TFlex on t2.FAUXPROPID = TFlex.FID' as FTABLERELATION 
                    , 'T_BD_FLEXSITEMDETAILV' as FTableName
                    FROM T_BD_FLEXAUXPROPERTY t0
                    LEFT JOIN T_BD_FLEXAUXPROPERTY_l t1 on t0.FID=t1.FID
                    WHERE t0.FDOCUMENTSTATUS = 'C' AND t0.FFORBIDSTATUS='A' and t1.FLOCALEID = {ctx.UserLocale.LCID}) A ORDER BY SEQ";
            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>                                                                     
        /// 获取盘点排序设置项 SQL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="countType">盘点类型（轮盘、盘点属性、盘点排序等）</param>
        /// <returns></returns>
        public DynamicObjectCollection GetCountSortItem(Context ctx, string countType)
        {
            // Same countType rule as GetCountSepBillItem: 'Cycle' or 'Table' adds a flag
            // condition, anything else adds none.
            string cndStr = "";
            if (StringUtils.EqualsIgnoreCase(countType, "Cycle"))
            {
                cndStr = " AND T0.FFORCYCLECOUNT = '1' ";
            }
            else if (StringUtils.EqualsIgnoreCase(countType, "Table"))
            {
                cndStr = " AND T0.FFORTABLECOUNT = '1' ";
            }

            // Only sort items with FDOCUMENTSTATUS 'C', FFORBIDSTATUS 'A' and a name in the user's
            // locale are returned, ordered by FSEQ.
            string sql = $@" SELECT t0.FID as Value, t0.FSEQ as Seq, t1.FNAME as Caption
                    , t0.FNUMBER as EnumId,t0.FKEY,t0.FSRCFIELDNAME,t0.FINVFIELDNAME,t0.FTABLERELATION, t0.FTableName 
                    FROM T_STK_COUNTSORTITEM t0 
                    LEFT JOIN T_STK_COUNTSORTITEM_L t1 ON t0.FID = t1.FID 
                    WHERE t0.FDOCUMENTSTATUS = 'C' AND t0.FFORBIDSTATUS='A' AND t1.FLOCALEID = {ctx.UserLocale.LCID} {cndStr}
                    ORDER BY t0.FSEQ";
            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 实时盘点录入单备份盈亏库存账面数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fid">盘点单FID</param>
        /// <param name="orgId">库存组织ID</param>
        /// <returns></returns>
        public bool GetDateBackInputUpQty(Context ctx, long fid, long orgId)
        {
            // Non-positive ids return true at once and touch nothing; other early exits below
            // return false.
            if (orgId <= 0 || fid <= 0)
            {
                return true;
            }

            #region  1、如果不是备份结账日期的话直接跳过不记录账面数量[默认不记录账面数量]
            // Only input bills with FSOURCE '1' are looked at; when no row matches, the scalar
            // falls back to a single space.
            string sqlBackUpType = @"SELECT ISNULL(T1.FBACKUPTYPE ,' ') FBACKUPTYPE FROM T_STK_STKCOUNTINPUT T0 INNER JOIN T_STK_STKCOUNTSCHEME T1 ON T0.FSCHEMEID = T1.FID 
WHERE T0.FID = @Fid AND T0.FSOURCE = '1' ";
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@Fid", KDDbType.Int64, fid));
            string backUpType = DBUtils.ExecuteScalar<string>(ctx, sqlBackUpType, " ", sqlParam.ToArray());
            // Any scheme type other than CloseDate, or no scheme at all, ends here with false and
            // no rows changed.
            if (string.IsNullOrWhiteSpace(backUpType) || !backUpType.Equals("CloseDate"))
            {
                return false;
            }
            #endregion

            #region  2、构建备份业务日期条件【结账日期及期初日期】、构建盘点明细条件
            string tmpTableName = "";
            List<OrgDate> orgDateList = new List<OrgDate>();
            List<long> listOrg = new List<long>() { orgId };
            bool isBatchOk = false;

            try
            {
                sqlBackUpType = @"SELECT FBACKUPDATE FROM T_STK_STKCOUNTINPUT WHERE FID = @Fid";
                sqlParam = new List<SqlParam>();
                sqlParam.Add(new SqlParam("@Fid", KDDbType.Int64, fid));
                // A missing row gives DateTime.MinValue; the date is cut to the start of its day
                // before it becomes the window end.
                DateTime dtBackUpDate = DBUtils.ExecuteScalar<DateTime>(ctx, sqlBackUpType, DateTime.MinValue, sqlParam.ToArray());
                dtBackUpDate = DateTimeFormatUtils.BeginDateTimeOfDay(dtBackUpDate);

                var closeOrg = CommonService.GetStkCloseDate(ctx, listOrg);

                Dictionary<long, DateTime> orgPrecloseDic = new Dictionary<long, DateTime>();
                StartStockService ssService = new StartStockService();
                var orgBeginDate = ssService.GetBatchStockDate(ctx, listOrg);
                // The opening date is kept as is here; the one-day step back is applied below when
                // it is chosen as the begin date.
                if (orgBeginDate != null && orgBeginDate.ContainsKey(orgId.ToString()) && orgBeginDate[orgId.ToString()] != null)
                {
                    DateTime dtPreCloseDate = DateTime.Parse(orgBeginDate[orgId.ToString()].ToString());
                    orgPrecloseDic[orgId] = dtPreCloseDate;
                }
                // A close date wins; otherwise the begin date is the day before the opening date,
                // and in both cases the end is the backup date.
                if (closeOrg != null && closeOrg.ContainsKey(orgId))
                {
                    orgDateList.Add(new OrgDate { OrgId = orgId, BeginDate = closeOrg[orgId], EndDate = dtBackUpDate });
                }
                else if (orgPrecloseDic != null && orgPrecloseDic.ContainsKey(orgId))
                {
                    orgDateList.Add(new OrgDate { OrgId = orgId, BeginDate = orgPrecloseDic[orgId].AddDays(-1), EndDate = dtBackUpDate });
                }

                // With neither date there is no window, so nothing is built or updated and no
                // temporary table exists for the finally block.
                if (orgDateList.Count <= 0)
                {
                    return false;
                }

                GetStockDataParameter param = null;
                param = new GetStockDataParameter();
                // Limits source bills to materials and stocks on this input bill's entries; fid is
                // a long, so inlining it yields only digits.
                param.BillDataCommonFilter = $"SETTING[FMATERIALID] IN (SELECT FMATERIALID FROM \r\nT_STK_STKCOUNTINPUTENTRY WHERE FID = {fid}) AND SETTING[FSTOCKID] IN (SELECT FSTOCKID FROM T_STK_STKCOUNTINPUTENTRY WHERE FID = {fid}) ";

                // The EXISTS clause keeps balance rows only when every dimension equals one entry
                // of this bill; the TM, TSK, TI, TB, TON and TKP aliases belong to the balance
                // query this text is appended to. The Oracle form differs only in NVL.
                param.BalDataFilterForSql = $@" AND EXISTS(SELECT 1 FROM T_STK_STKCOUNTINPUTENTRY TIPTE 
WHERE TM.FMATERIALID = TIPTE.FMATERIALID AND TSK.FSTOCKID = TIPTE.FSTOCKID AND TI.FSTOCKLOCID = TIPTE.FSTOCKLOCID 
AND ISNULL(TB.FID,0) = TIPTE.FBOMID AND TI.FAUXPROPID = TIPTE.FAUXPROPID AND TI.FSTOCKSTATUSID = TIPTE.FSTOCKSTATUSID 
AND TI.FOWNERTYPEID = TIPTE.FOWNERTYPEID AND TON.FITEMID = TIPTE.FOWNERID AND TI.FKEEPERTYPEID = TIPTE.FKEEPERTYPEID
AND TKP.FITEMID = TIPTE.FKEEPERID AND TI.FMTONO = TIPTE.FMTONO AND TI.FPROJECTNO = TIPTE.FPROJECTNO AND TIPTE.FID = {fid} ) ";

                param.BalDataFilterForOracle = $@" AND EXISTS(SELECT 1 FROM T_STK_STKCOUNTINPUTENTRY TIPTE 
WHERE TM.FMATERIALID = TIPTE.FMATERIALID AND TSK.FSTOCKID = TIPTE.FSTOCKID AND TI.FSTOCKLOCID = TIPTE.FSTOCKLOCID 
AND NVL(TB.FID,0) = TIPTE.FBOMID AND TI.FAUXPROPID = TIPTE.FAUXPROPID AND TI.FSTOCKSTATUSID = TIPTE.FSTOCKSTATUSID 
AND TI.FOWNERTYPEID = TIPTE.FOWNERTYPEID AND TON.FITEMID = TIPTE.FOWNERID AND TI.FKEEPERTYPEID = TIPTE.FKEEPERTYPEID
AND TKP.FITEMID = TIPTE.FKEEPERID AND TI.FMTONO = TIPTE.FMTONO AND TI.FPROJECTNO = TIPTE.FPROJECTNO AND TIPTE.FID = {fid}) ";

                // The returned temporary table holds stock per dimension for the window and is
                // read by the first MERGE below.
                StockBillDataService sbService = new StockBillDataService(ctx, orgDateList, closeOrg, orgPrecloseDic);
                tmpTableName = sbService.GetStockDataInUseOrg(param, true);
                #endregion

                #region  3、更新账面数量
                // Every statement joins this list and runs in one ExecuteBatch, in order: set book
                // base and secondary quantities, convert and round to the count unit, convert and
                // round to the extra auxiliary unit, then compute gain, loss and error from the
                // stored results.
                var totalData = new List<SqlObject>();
                // Entries without matching stock get 0 through the LEFT JOIN and ISNULL. The entry
                // lot (biz type '2') is mapped by material, use organization and number to its biz
                // type '1' lot, with 0 when absent. Production and expiry dates match when equal
                // or both null. Only materials with FISSNMANAGE '0' are updated.
                sqlBackUpType = $@"MERGE INTO T_STK_STKCOUNTINPUTENTRY IT
USING (SELECT T0.FENTRYID,ISNULL(T2.FBASEQTY,0.0) FBASEQTY,ISNULL(T2.FSECQTY,0.0) FSECQTY FROM T_STK_STKCOUNTINPUTENTRY T0 
LEFT JOIN T_BD_LOTMASTER TL1 ON T0.FLOT = TL1.FLOTID AND TL1.FBIZTYPE = '2'
LEFT JOIN T_BD_LOTMASTER TL2 ON TL1.FMATERIALID = TL2.FMATERIALID 
     AND TL1.FUSEORGID = TL2.FUSEORGID AND TL1.FNUMBER = TL2.FNUMBER AND TL2.FBIZTYPE = '1'
INNER JOIN T_STK_STKCOUNTINPUT T1 ON T1.FID = T0.FID
LEFT JOIN {tmpTableName} T2 ON T1.FSTOCKORGID = T2.FSTOCKORGID AND T0.FMATERIALID = T2.FMATERIALID 
AND T0.FAUXPROPID = T2.FAUXPROPID AND T0.FKEEPERID = T2.FKEEPERID AND T0.FKEEPERTYPEID = T2.FKEEPERTYPEID 
AND T0.FOWNERID = T2.FOWNERID AND T0.FOWNERTYPEID = T2.FOWNERTYPEID AND T0.FSTOCKID = T2.FSTOCKID 
AND T0.FSTOCKLOCID = T2.FSTOCKLOCID AND T0.FSTOCKSTATUSID = T2.FSTOCKSTATUSID AND T0.FBOMID = T2.FBOMID 
AND T0.FMTONO = T2.FMTONO AND T0.FPROJECTNO = T2.FPROJECTNO AND T2.FLOT = ISNULL(TL2.FLOTID, 0)
AND (T0.FPRODUCEDATE = T2.FPRODUCEDATE OR (T0.FPRODUCEDATE IS NULL AND T2.FPRODUCEDATE IS NULL))
AND (T0.FEXPIRYDATE = T2.FEXPIRYDATE OR (T0.FEXPIRYDATE IS NULL AND T2.FEXPIRYDATE IS NULL))
INNER JOIN T_BD_MATERIALSTOCK TMS ON T0.FMATERIALID = TMS.FMATERIALID    
WHERE T0.FID = @InputId AND TMS.FISSNMANAGE ='0'
) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET IT.FBASEACCTQTY = IT2.FBASEQTY, IT.FSECACCTQTY = IT2.FSECQTY";
                sqlParam = new List<SqlParam>();
                sqlParam.Add(new SqlParam("@InputId", KDDbType.Int64, fid));
                totalData.Add(new SqlObject(sqlBackUpType, sqlParam));

                //更新账面数量[转成辅助单位]
                IUnitConvertService unitService = ServiceHelper.GetService<IUnitConvertService>();
                string strSplit = "";
                string strNvl = "";
                string strInputId = "";
                // Oracle takes a colon parameter prefix, NVL and no statement terminator; other
                // databases take '@', ';' and ISNULL.
                if (ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle)
                {
                    strInputId = ":InputId";
                    strNvl = "NVL";
                }
                else
                {
                    strInputId = "@InputId";
                    strSplit = ";";
                    strNvl = "ISNULL";
                }

                // This one parameter list is shared by the next four statements, which all use the
                // same placeholder name.
                sqlParam = new List<SqlParam>();
                sqlParam.Add(new SqlParam(strInputId, KDDbType.Int64, fid));

                // Builds conversion factors from each entry's FBASEUNITID to its FUNITID for this
                // bill's rows, then translates the SQL into the current database dialect.
                UnitConvertParam ucParam = new UnitConvertParam(true);
                ucParam.TablePrimaryKey = "FENTRYID";
                ucParam.MaterialFieldName = "FMATERIALID";
                ucParam.SrcUnitFieldName = "FBASEUNITID";
                ucParam.DstUntiFieldName = "FUNITID";
                ucParam.IsMasterId = false;
                ucParam.TableName = "T_STK_STKCOUNTINPUTENTRY";
                ucParam.TableNameAlias = "TR";
                string strSql = unitService.GetUnitConvertSql(ucParam);
                strSql += $@"  WHERE TR.FID = {strInputId} ";
                string strBasicUnit = TransUtil.Translate(strSql, (int)ctx.DatabaseType);

                // Example: FBASEACCTQTY 24 with numerator 1 and denominator 12 sets FACCTQTY to 24
                // * 1 / 12 = 2.
                sqlBackUpType = $@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING ({strBasicUnit}) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FACCTQTY = IT.FBASEACCTQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR  {strSplit}";          //账面基本数量---->账面数量
                totalData.Add(new SqlObject(sqlBackUpType, sqlParam));

                // ISNULL in the rounding expression is replaced by NVL on Oracle, because this
                // statement is marked as dialect SQL and is not translated.
                string strRound = IxbeNo.Core.MFG.EntityHelper.SqlMetaUtil.GetRoundSqlString("T1.FACCTQTY", "TMU", "TMU.FROUNDTYPE");
                sqlBackUpType = $@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING (SELECT {strRound.Replace("ISNULL", strNvl)} AS FACCTQTY ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_BD_UNIT TMU 
   ON T1.FUNITID = TMU.FUNITID 
WHERE T1.FID = {strInputId} ) IT2 
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FACCTQTY = IT2.FACCTQTY {strSplit}";           //账面数量的单位按根据配置的单位精度约定的舍入方式进行约定
                totalData.Add(new SqlObject(sqlBackUpType, sqlParam));

                // Same conversion, this time from FSECUNITID to FEXTAUXUNITID, to fill
                // FEXTSECACCTQTY from FSECACCTQTY.
                ucParam = new UnitConvertParam(true);
                ucParam.TablePrimaryKey = "FENTRYID";
                ucParam.MaterialFieldName = "FMATERIALID";
                ucParam.SrcUnitFieldName = "FSECUNITID";
                ucParam.DstUntiFieldName = "FEXTAUXUNITID";
                ucParam.IsMasterId = false;
                ucParam.TableName = "T_STK_STKCOUNTINPUTENTRY";
                ucParam.TableNameAlias = "TR";
                strSql = unitService.GetUnitConvertSql(ucParam);
                strSql += $@"  WHERE TR.FID = {strInputId} ";
                strBasicUnit = TransUtil.Translate(strSql, (int)ctx.DatabaseType);
                sqlBackUpType = $@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING ({strBasicUnit}) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FEXTSECACCTQTY = IT.FSECACCTQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR {strSplit}";          //账面辅助数量---->账面辅单位数量
                totalData.Add(new SqlObject(sqlBackUpType, sqlParam));

                // Rounding follows the FEXTAUXUNITID unit's rounding setting, joined through
                // T_BD_UNIT.
                strRound = IxbeNo.Core.MFG.EntityHelper.SqlMetaUtil.GetRoundSqlString("T1.FEXTSECACCTQTY", "TMU", "TMU.FROUNDTYPE");
                sqlBackUpType = $@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING (SELECT {strRound.Replace("ISNULL", strNvl)} AS FEXTSECACCTQTY ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_BD_UNIT TMU 
   ON T1.FEXTAUXUNITID = TMU.FUNITID 
WHERE T1.FID = {strInputId} ) IT2 
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FEXTSECACCTQTY = IT2.FEXTSECACCTQTY {strSplit}";           //账面数量的单位按根据配置的单位精度约定的舍入方式进行约定
                totalData.Add(new SqlObject(sqlBackUpType, sqlParam));

                //计算盈亏差异
                sqlBackUpType = $@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING (SELECT CASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FBASECOUNTQTY - T1.FBASEACCTQTY ELSE 0 END AS FBASEGAINQTY,
CASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FCOUNTQTY - T1.FACCTQTY ELSE 0 END AS FGAINQTY,
CASE WHEN T1.FSECCOUNTQTY > T1.FSECACCTQTY THEN T1.FSECCOUNTQTY - T1.FSECACCTQTY ELSE 0 END AS FSECGAINQTY,
CASE WHEN T1.FEXTAUXUNITQTY > T1.FEXTSECACCTQTY THEN T1.FEXTAUXUNITQTY - T1.FEXTSECACCTQTY ELSE 0 END AS FEXTSECGAINQTY,
CASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FBASEACCTQTY - T1.FBASECOUNTQTY ELSE 0 END AS FBASELOSSQTY,
CASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FACCTQTY - T1.FCOUNTQTY ELSE 0 END AS FLOSSQTY,
CASE WHEN T1.FSECCOUNTQTY < T1.FSECACCTQTY THEN T1.FSECACCTQTY - T1.FSECCOUNTQTY ELSE 0 END AS FSECLOSSQTY,
CASE WHEN T1.FEXTAUXUNITQTY < T1.FEXTSECACCTQTY THEN T1.FEXTSECACCTQTY - T1.FEXTAUXUNITQTY ELSE 0 END AS FEXTSECLOSSQTY,
CASE WHEN T1.FBASEACCTQTY = 0 AND T1.FBASECOUNTQTY <> 0 THEN 9999.0 
WHEN T1.FBASEACCTQTY = T1.FBASECOUNTQTY THEN 0.0
WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY AND T1.FBASEACCTQTY <> 0 THEN ROUND(ABS((T1.FBASECOUNTQTY - T1.FBASEACCTQTY)/T1.FBASEACCTQTY)*100.0,2)
WHEN T1.FBASEACCTQTY > T1.FBASECOUNTQTY AND T1.FBASEACCTQTY <> 0 THEN ROUND(ABS((T1.FBASEACCTQTY - T1.FBASECOUNTQTY)/T1.FBASEACCTQTY)*(-100.0),2) END
 AS FCOUNTERROR,
CASE WHEN T1.FSECACCTQTY = 0 AND T1.FSECCOUNTQTY <> 0 THEN 9999.0 
WHEN T1.FSECACCTQTY = T1.FSECCOUNTQTY THEN 0.0
WHEN T1.FSECCOUNTQTY > T1.FSECACCTQTY AND T1.FSECACCTQTY <> 0 THEN ROUND(ABS((T1.FSECCOUNTQTY - T1.FSECACCTQTY)/T1.FSECACCTQTY)*100.0,2)
WHEN T1.FSECACCTQTY > T1.FSECCOUNTQTY AND T1.FSECACCTQTY <> 0 THEN ROUND(ABS((T1.FSECACCTQTY - T1.FSECCOUNTQTY)/T1.FSECACCTQTY)*(-100.0),2) END
 AS FSECCOUNTERROR, T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 WHERE T1.FID={strInputId} ) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FBASEGAINQTY = IT2.FBASEGAINQTY, IT.FGAINQTY = IT2.FGAINQTY, IT.FSECGAINQTY = IT2.FSECGAINQTY,    
IT.FBASELOSSQTY = IT2.FBASELOSSQTY, IT.FLOSSQTY = IT2.FLOSSQTY, IT.FSECLOSSQTY = IT2.FSECLOSSQTY,    
IT.FCOUNTERROR = IT2.FCOUNTERROR, IT.FEXTSECGAINQTY = IT2.FEXTSECGAINQTY, IT.FEXTSECLOSSQTY = IT2.FEXTSECLOSSQTY,IT.FSECCOUNTERROR = IT2.FSECCOUNTERROR
{strSplit}
";          //账面数量、实盘数量转成核算单位数量[盘盈、盘亏、误差值] =  账面数量、实盘数量根据舍入方式根据显示精度进行舍入
                totalData.Add(new SqlObject(sqlBackUpType, sqlParam));
                // The batch runs after all statements are assembled; isBatchOk becomes true only
                // once it returns.
                DBUtils.ExecuteBatch(ctx, totalData);
                isBatchOk = true;
                #endregion
            }
            catch (KDException ex)
            {
                // A KDException is rethrown after marking failure; other exceptions pass straight
                // out, and the finally block still runs in both cases.
                isBatchOk = false;
                throw ex;
            }
            finally
            {
                // The snapshot table is deleted whether the batch succeeded or failed; the name is
                // empty when the failure came before the table was built.
                if (!string.IsNullOrWhiteSpace(tmpTableName))
                {
                    IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
                    dbService.DeleteTemporaryTableName(ctx, new string[] { tmpTableName });
                }
            }
            // Reached only on success, so a normal return here is true.
            return isBatchOk;
        }
    }
}
