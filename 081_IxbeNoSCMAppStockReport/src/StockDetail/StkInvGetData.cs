/*
 * Builds the SQL that loads opening stock balances from the inventory balance table into the
 * report's temporary table. It chooses, for each stock organisation, between a closed-period
 * balance and an initial balance. InitialOrgDate turns the organisation-to-date map and the closed
 * map into two WHERE fragments. GetFullSql then runs only when opening data is requested: it
 * records which base data types are shared, emits one INSERT…SELECT for each non-empty fragment,
 * and clears that record. The join helpers read the shared-data record, so SetIsShareDataBase has
 * to run before any statement is built. Statements are appended to the caller's list, not executed
 * here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 库存查询明细账，取期初数据方案2(年结期初余额表取，余额表初始化日期取，混合取法)
    /// 期初数据按行以年结期初数 or 余额表初始化日期 为准
    /// </summary>
    public class StkInvGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 根据账簿获取对应的日期
        /// </summary>
        /// <param name="dct"></param>
        /// <param name="closed"></param>
        public override void InitialOrgDate(Dictionary<long, DateTime> dct, Dictionary<long, bool> closed)
        {
            // Both maps are kept on the instance. dct supplies each organisation's date; closed is
            // only tested for key presence, so its bool values are not read here.
            this.dctOrgDate = dct;
            this.dctOrgClosed = closed;
            List<string> closedBal = new List<string>();
            List<string> initBal = new List<string>();
            // Both filters are reset so a repeat call does not keep fragments from an earlier run.
            // An empty filter means GetQcDataSql skips the matching statement.
            this.closedbalDateFilter = string.Empty;
            this.initDateFilter = string.Empty;
            // The report end date comes from the custom filter and is compared below, day only,
            // with each organisation's date.
            DynamicObject customFilter = RptParam.FilterParameter.CustomFilter;
            foreach (long lOrg in this.dctOrgDate.Keys)
            {
                DateTime dInitDate = this.dctOrgDate[lOrg];

                // Both sides are cut to the start of the day, so times are ignored. An
                // organisation whose date falls after the end date adds no opening clause. A date
                // on the same day as the end date is still kept.
                if (DateTimeFormatUtils.BeginDateTimeOfDay(Convert.ToDateTime(customFilter["EndDate"])) < DateTimeFormatUtils.BeginDateTimeOfDay(dInitDate))
                {
                    // 期间内没有用到的组织不用处理
                    continue;
                }

                // Only presence in the closed map decides the branch; any organisation absent from
                // it goes to the initial-balance branch.
                if (this.dctOrgClosed.ContainsKey(lOrg))
                {
                    // For closed organisation 100 with date D this adds ' ( FSTOCKORGID=100 AND
                    // TSE.FBALDATE = DATEADD(D,-1,<D>) ) ', so the balance row dated the day
                    // before D is picked. GetClosedQcDataSql later adds that day back.
                    closedBal.Add(string.Format(" ( FSTOCKORGID={0} AND {1} = DATEADD(D,-1,{2}) ) ", lOrg.ToString(), "TSE.FBALDATE", GetKsqlDatetime(dInitDate, false)));
                    // 已结账，一定是结账后一天
                }
                else
                {
                    // An unclosed organisation matches balance rows dated exactly on its date,
                    // with no shift, and the unclosed statement writes that date unchanged as
                    // FDATE.
                    initBal.Add(string.Format(" ( FSTOCKORGID={0} AND {1} = {2}) ", lOrg.ToString(), "TSE.FBALDATE", GetKsqlDatetime(dInitDate, false)));
                    // 未结账 则用期初余额表初始日期
                }
            }
            // The clauses for each organisation are OR-ed together and bounded by balance type: 0
            // for closed rows, 1 for initial rows. With closed organisations 100 and 200 the
            // result is ' AND (FBALTYPE = 0 AND ( (…100…) OR (…200…) )) '. One statement per type
            // then covers all of them.
            if (closedBal.Count > 0)
            {
                this.closedbalDateFilter = string.Format(" AND (FBALTYPE = 0 AND ({0})) ", string.Join(" OR ", closedBal));
            }
            if (initBal.Count > 0)
            {
                this.initDateFilter = string.Format(" AND (FBALTYPE = 1 AND ({0})) ", string.Join(" OR ", initBal));
            }
        }
        /// <summary>
        /// 产生取数逻辑语句
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // When opening data is not requested, nothing is added to the list.
            if (this.IncludeQcData)
            {
                //设置基础资料库是否是公用
                this.SetIsShareDataBase();
                // The join helpers index dIsShareDataBase by form id, so it must be filled first;
                // otherwise the lookup throws KeyNotFoundException.
                this.GetQcDataSql(lstSql);
                // Clearing is needed because GetIsShareDataBase uses Dictionary.Add, which throws
                // when a form id is already present from an earlier call.
                this.dIsShareDataBase.Clear();
            }
        }
        /// <summary>
        /// 产生期初数据取数逻辑
        /// </summary>
        public virtual void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Either statement may be left out. When InitialOrgDate skipped every organisation,
            // neither is added.
            if (!string.IsNullOrWhiteSpace(this.closedbalDateFilter))
            {
                this.GetClosedQcDataSql(lstSql);
            }
            if (!string.IsNullOrWhiteSpace(this.initDateFilter))
            {
                this.GetUnClosedQcDataSql(lstSql);
            }
        }
        /// <summary>
        /// 未结账期初取数，DateTime取余额表期初日期
        /// </summary>
        /// <param name="lstSql"></param>
        public virtual void GetUnClosedQcDataSql(List<SqlObject> lstSql)
        {
            // 计算期初日期，当天期初为最终合计数（明细账、汇总表 序时账表 均同样处理合计行）
            StringBuilder sbSql = new StringBuilder();
            // The INSERT column list and the SELECT list are matched by position, so a column
            // added to one must be added to the other at the same place.
            sbSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", this.tmpFullTbl));
            sbSql.AppendLine(" FFORMID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FDATE,FORDERBY,FSTOCKIO, ");
            sbSql.AppendLine(" FMATERIALID,FAUXPROPID,FLOTNO,FMTONO, ");
            sbSql.AppendLine(" FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID, ");
            sbSql.AppendLine(" FKEEPERTYPEID, FKEEPERID, FPRODUCEDATE, FEXPIRYDATE, FBOMID,");
            sbSql.AppendLine(" FBASEQCQTY,FSECQCQTY ");
            sbSql.AppendLine(" ) ");
            sbSql.AppendLine(" SELECT ");
            // 'STKINV' tags the rows' source. FDATE is the balance date itself, because unclosed
            // balances are matched on the organisation's date with no shift.
            sbSql.AppendLine(" 'STKINV'," + "TSE.FSTOCKORGID AS FSTOCKORGID, TSE.FOWNERTYPEID AS FOWNERTYPEID, VO.FITEMID AS FOWNERID, TSE.FBALDATE AS FDATE ,");
            // -200 orders opening rows ahead of rows with a higher FORDERBY, such as the 0 used
            // for lot adjustment entries. All opening rows are marked inbound 'I'.
            sbSql.AppendLine(" -200 AS FORDERBY, ");
            sbSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sbSql.AppendLine(" TM.FMATERIALID AS FMATERIALID, ");
            // A null auxiliary property, location or BOM becomes 0, and a null lot or MTO becomes
            // a single space. Rows that differ only by null versus default therefore fall into one
            // group.
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" ISNULL(TBLM.FNUMBER,' ') AS FLOTNO, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sbSql.AppendLine(" TBS.FSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,VK.FITEMID AS FKEEPERID,");
            // Production and expiry dates come from the lot master only when all three material
            // flags are '1'. Otherwise the balance row's own dates are used. If no lot master row
            // matched, the first branch yields null.
            sbSql.AppendLine(" CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FPRODUCEDATE ELSE TSE.FPRODUCEDATE END FPRODUCEDATE,");
            sbSql.AppendLine(" CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FEXPIRYDATE ELSE TSE.FEXPIRYDATE END FEXPIRYDATE,");
            sbSql.AppendLine(" ISNULL(TB.FID, 0) AS FBOMID,");
            // The end quantities of the matched balance rows, summed per group, become the opening
            // quantities.
            sbSql.AppendLine(" SUM(TSE.FBASEENDQTY) AS FBASEQCQTY, ");
            sbSql.AppendLine(" SUM(TSE.FSECENDQTY) AS FBASEQCQTY ");
            sbSql.AppendLine(" FROM T_STK_INVBAL TSE ");
            // Material, material-stock and warehouse are inner joins, so balance rows without
            // those records are dropped. BOM, owner and keeper are requested as left joins and
            // only add columns.
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_BD_MATERIAL", "TM", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID", "INNER"));
            sbSql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID ");
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_BD_STOCK", "TBS", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"));
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_ENG_BOM", "TB", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"));
            sbSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "TSE", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT"));
            sbSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "TSE", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT"));
            // The lot join is limited to the balance row's organisation; a null lot becomes 0, so the
            // join finds a lot master only where FMASTERID matches that value.
            sbSql.AppendFormat(" LEFT JOIN T_BD_LOTMASTER TBLM ON ISNULL(TSE.FLOT,0)=TBLM.FMASTERID AND TBLM.FUSEORGID = TSE.FSTOCKORGID ");
            // stkOrgFilter is placed inside an IN list, so it has to be a comma-separated list of
            // ids.
            sbSql.AppendLine(string.Format(" WHERE TSE.FSTOCKORGID IN ({0}) ", this.stkOrgFilter));
            // The date filter begins with AND, which lets it follow the WHERE clause directly. It
            // also restricts rows to balance type 1.
            sbSql.AppendLine(this.initDateFilter);
            // Each optional filter is added only when non-empty. It is wrapped in parentheses so
            // an OR inside it cannot widen the WHERE clause.
            if (this.mtrlFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.mtrlFilter));
            }
            if (this.stkFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.stkFilter));
            }
            if (this.lotFilter.Length > 0)
            {
                // The lot filter is written against the entry's lot text. Here it is rewritten to
                // the lot master number, because this statement takes the lot number from TBLM.
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.lotFilter.Replace("TSE.FLOT_TEXT", "TBLM.FNUMBER")));
            }
            if (forbidFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.forbidFilter));
            }
            // 分组处理明细
            sbSql.AppendLine(" GROUP BY TSE.FSTOCKORGID,TSE.FOWNERTYPEID,VO.FITEMID,TSE.FBALDATE,TM.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ");
            sbSql.AppendLine(" ISNULL(TBLM.FNUMBER,' '),ISNULL(TSE.FMTONO,' '),TBS.FSTOCKID,ISNULL(TSE.FSTOCKLOCID,0),TSE.FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,VK.FITEMID,TSE.FLOT,");
            sbSql.AppendLine(" TMS.FISBATCHMANAGE,TMS.FISKFPERIOD,TMS.FISEXPPARTOFLOT,TBLM.FPRODUCEDATE,TSE.FPRODUCEDATE,");
            sbSql.AppendLine(" TBLM.FEXPIRYDATE,TSE.FEXPIRYDATE,ISNULL(TB.FID, 0)");
            // No parameters are passed; every value is already formatted into the text.
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// 已结账期初取数，DateTime取上一个期间的结账日期
        /// </summary>
        /// <param name="lstSql"></param>
        public virtual void GetClosedQcDataSql(List<SqlObject> lstSql)
        {
            // This matches the unclosed statement except for three things: the balance-type date
            // filter, the one-day shift of FDATE, and the shifted date in GROUP BY.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", this.tmpFullTbl));
            sbSql.AppendLine(" FFORMID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FDATE,FORDERBY,FSTOCKIO, ");
            sbSql.AppendLine(" FMATERIALID,FAUXPROPID,FLOTNO,FMTONO, ");
            sbSql.AppendLine(" FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID, ");
            sbSql.AppendLine(" FKEEPERTYPEID, FKEEPERID, FPRODUCEDATE, FEXPIRYDATE, FBOMID,");
            sbSql.AppendLine(" FBASEQCQTY,FSECQCQTY ");
            sbSql.AppendLine(" ) ");
            sbSql.AppendLine(" SELECT ");
            // Closed balances are matched on the day before the organisation's date, so adding one
            // day puts FDATE back on that date.
            sbSql.AppendLine(" 'STKINV'," + "TSE.FSTOCKORGID AS FSTOCKORGID, TSE.FOWNERTYPEID AS FOWNERTYPEID, VO.FITEMID AS FOWNERID, DATEADD(D,1,TSE.FBALDATE) AS FDATE ,"); //期初余额表的时间已经减去1天
            sbSql.AppendLine(" -200 AS FORDERBY, ");
            sbSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sbSql.AppendLine(" TM.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" ISNULL(TBLM.FNUMBER,' ') AS FLOTNO, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sbSql.AppendLine(" TBS.FSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,VK.FITEMID AS FKEEPERID,");
            sbSql.AppendLine(" CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FPRODUCEDATE ELSE TSE.FPRODUCEDATE END FPRODUCEDATE,");
            sbSql.AppendLine(" CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FEXPIRYDATE ELSE TSE.FEXPIRYDATE END FEXPIRYDATE,");
            sbSql.AppendLine(" ISNULL(TB.FID, 0) AS FBOMID,");
            sbSql.AppendLine(" SUM(TSE.FBASEENDQTY) AS FBASEQCQTY, ");
            sbSql.AppendLine(" SUM(TSE.FSECENDQTY) AS FBASEQCQTY ");
            sbSql.AppendLine(" FROM T_STK_INVBAL TSE ");
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_BD_MATERIAL", "TM", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID", "INNER"));
            sbSql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID ");
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_BD_STOCK", "TBS", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"));
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_ENG_BOM", "TB", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"));
            sbSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "TSE", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT"));
            sbSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "TSE", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT"));
            sbSql.AppendFormat(" LEFT JOIN T_BD_LOTMASTER TBLM ON ISNULL(TSE.FLOT,0)=TBLM.FMASTERID AND TBLM.FUSEORGID = TSE.FSTOCKORGID ");
            sbSql.AppendLine(string.Format(" WHERE TSE.FSTOCKORGID IN ({0}) ", this.stkOrgFilter));
            // Restricts to balance type 0 rows dated the day before each closed organisation's
            // date.
            sbSql.AppendLine(this.closedbalDateFilter);
            if (this.mtrlFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.mtrlFilter));
            }
            if (this.stkFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.stkFilter));
            }
            if (this.lotFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.lotFilter.Replace("TSE.FLOT_TEXT", "TBLM.FNUMBER")));
            }
            if (forbidFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", this.forbidFilter));
            }
            // 分组处理明细
            sbSql.AppendLine(" GROUP BY TSE.FSTOCKORGID,TSE.FOWNERTYPEID,VO.FITEMID,DATEADD(D,1,TSE.FBALDATE),TM.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ");
            sbSql.AppendLine(" ISNULL(TBLM.FNUMBER,' '),ISNULL(TSE.FMTONO,' '),TBS.FSTOCKID,ISNULL(TSE.FSTOCKLOCID,0),TSE.FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,VK.FITEMID,TSE.FLOT,");
            sbSql.AppendLine(" TMS.FISBATCHMANAGE,TMS.FISKFPERIOD,TMS.FISEXPPARTOFLOT,TBLM.FPRODUCEDATE,TSE.FPRODUCEDATE,");
            sbSql.AppendLine(" TBLM.FEXPIRYDATE,TSE.FEXPIRYDATE,ISNULL(TB.FID, 0)");
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        #region private method
        /// <summary>
        /// 设置基础资料是否公用
        /// </summary>
        private void SetIsShareDataBase()
        {
            // Five form ids are looked up: the three item joins built by GetItemJoinSql, plus the
            // owner and keeper views.
            this.GetIsShareDataBase("BD_MATERIAL");
            this.GetIsShareDataBase("BD_STOCK");
            this.GetIsShareDataBase("ENG_BOM");
            this.GetIsShareDataBase("V_ITEMCLASS_KEEPER");
            this.GetIsShareDataBase("V_ITEMCLASS_OWNER");
        }
        /// <summary>
        /// 根据基础资料FormId获取SQL语句，查询是否公用
        /// </summary>
        /// <param name="formId"></param>
        private void GetIsShareDataBase(string formId)
        {
            string sql = string.Empty;
            // Only rows with this strategy type count as shared in the queries below.
            int pulicDataStrategyType = 1;
            switch (formId)
            {
                case "BD_MATERIAL":
                case "BD_STOCK":
                case "ENG_BOM":
                    // For plain base data the check is whether the form id itself has this
                    // strategy type.
                    sql = string.Format(" SELECT 1 FROM T_META_BASEDATATYPE BT WHERE BT.FBASEDATATYPEID= '{0}' AND BT.FSTRATEGYTYPE={1} ", formId, pulicDataStrategyType);
                    break;
                case "V_ITEMCLASS_KEEPER":
                    // For the keeper and owner views the check joins on each view row's form id.
                    // It asks whether any form referenced by the view has this strategy type, and
                    // more than one row may match.
                    sql = string.Format(@" SELECT 1 FROM T_META_BASEDATATYPE BT 
                                            INNER JOIN V_ITEMCLASS_KEEPER VK ON (BT.FBASEDATATYPEID = VK.FFORMID AND BT.FSTRATEGYTYPE = {0}) ", pulicDataStrategyType);
                    break;
                case "V_ITEMCLASS_OWNER":
                    sql = string.Format(@" SELECT 1 FROM T_META_BASEDATATYPE BT  
                                            INNER JOIN V_ITEMCLASS_OWNER VK ON (BT.FBASEDATATYPEID = VK.FFORMID AND BT.FSTRATEGYTYPE = {0}) ", pulicDataStrategyType);
                    break;
                default:
                    break;
            }
            // An unknown form id builds no SQL and gets no entry, so a later lookup of that id
            // would throw.
            if (!string.IsNullOrEmpty(sql))
            {
                // Only a scalar of exactly 1 marks the form as shared; any other value records
                // false.
                if (DBUtils.ExecuteScalar<int>(this.Context, sql, 0) == 1)
                {
                    this.dIsShareDataBase.Add(formId, true);
                }
                else
                {
                    this.dIsShareDataBase.Add(formId, false);
                }
            }
        }
        /// <summary>
        /// 获取物料基础资料关联sql（FITEMID）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mainTableAlias">主表别名</param>
        /// <param name="itemTableName">物料关联表名</param>
        /// <param name="itemTableAlias">物料关联表别名</param>
        /// <param name="itemKey">物料编码字段</param>
        /// <param name="orgKey">业务组织字段</param>
        /// <param name="joinType">关联方式</param>
        /// <returns>关联sql</returns>
        private string GetItemJoinSql(Context ctx, string mainTableAlias, string itemTableName, string itemTableAlias, string baseDataTypeId, string itemKey, string orgKey, string joinType = "INNER")
        {
            // Produces ' <joinType> JOIN <table> <alias> ON <condition> '. For a non-shared
            // warehouse this is ' INNER JOIN T_BD_STOCK TBS ON ( TBS.FMASTERID = TSE.FSTOCKID AND
            // TBS.FUSEORGID = TSE.FSTOCKORGID ) '.
            return string.Format(" {0} JOIN {1} {2} ON {3} ", joinType, itemTableName, itemTableAlias, this.GetItemJoinConditionSql(ctx, mainTableAlias, itemTableAlias, baseDataTypeId, itemKey, orgKey));
        }
        /// <summary>
        /// 获取物料关联的on条件语句
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mainTableAlias">主表别名</param>
        /// <param name="itemTableAlias">关联表别名</param>
        /// <param name="baseDataTypeId">关联表的FormID</param>
        /// <param name="itemKey">物料编码字段，eg. FMATERIALID</param>
        /// <param name="orgKey">业务组织字段，eg. FSTOCKORGID</param>
        /// <returns></returns>
        private string GetItemJoinConditionSql(Context ctx, string mainTableAlias, string itemTableAlias, string baseDataTypeId, string itemKey, string orgKey)
        {
            string sql = string.Empty;

            //如果该资料公用
            if (this.dIsShareDataBase[baseDataTypeId])
            {
                // Shared base data is matched on the master id alone, with no organisation
                // condition.
                sql = string.Format(" ( {0}.FMASTERID = {1}.{2} ) ", itemTableAlias, mainTableAlias, itemKey, orgKey);
            }
            else
            {
                // Non-shared data must also belong to the balance row's organisation, for example
                // TM.FMASTERID = TSE.FMATERIALID AND TM.FUSEORGID = TSE.FSTOCKORGID.
                sql = string.Format(" ( {0}.FMASTERID = {1}.{2} AND {0}.FUSEORGID = {1}.{3} ) ", itemTableAlias, mainTableAlias, itemKey, orgKey);
            }

            return sql;
        }
        /// <summary>
        /// 获取多类别物料基础资料关联sql
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mainTableAlias">主表别名</param>
        /// <param name="itemViewName">物料关联试图名</param>
        /// <param name="itemTableAlias">物料关联表别名</param>
        /// <param name="itemTypeKey">物料类别字段</param>
        /// <param name="itemKey">物料编码字段</param>
        /// <param name="orgKey">业务组织字段</param>
        /// <param name="joinType">关联方式</param>
        /// <param name="needLangInfo">是否本地化</param>
        /// <returns>关联sql</returns>
        private string GetMultiItemJoinSql(Context ctx, string mainTableAlias, string itemViewName, string itemTableAlias, string itemTypeKey, string itemKey, string orgKey, string joinType = "INNER", bool needLangInfo = true)
        {
            string sql = string.Empty;
            // The user's locale id selects the language row in the optional _L join below.
            int lcid = ctx.UserLocale.LCID;

            //如果该资料公用
            if (this.dIsShareDataBase[itemViewName])
            {
                // Shared: matched on master id and form type only.
                sql = string.Format(" {0} JOIN {1} {2} ON {2}.FMASTERID={3}.{4} AND {2}.FFORMID={3}.{5}  ", joinType, itemViewName, itemTableAlias, mainTableAlias, itemKey, itemTypeKey);
            }
            else
            {
                // Not shared: rows owned by the balance row's organisation and rows with FUSEORGID
                // 0 are both accepted.
                sql = string.Format(@" {0} JOIN {1} {2} ON {2}.FMASTERID={3}.{4} AND {2}.FFORMID={3}.{5} 
                                         AND ({2}.FUSEORGID = {3}.{6} OR {2}.FUSEORGID = 0  ) ",
                                     joinType, itemViewName, itemTableAlias, mainTableAlias, itemKey, itemTypeKey, orgKey);

            }

            string localSql = "";
            if (needLangInfo)
            {
                // The language view and its alias are named by appending _L. The join is a left
                // join, so items without a row for the locale remain.
                localSql = string.Format(@" LEFT JOIN {0}_L {1}_L 
                                            ON {1}.FITEMID = {1}_L.FITEMID AND {1}_L.FLOCALEID = {2} ",
                    itemViewName, itemTableAlias, lcid);
            }

            // The language join is placed after the main join, because it refers to the main
            // join's alias.
            return sql + localSql;
        }
        #endregion

        /// <summary>
        /// Set by InitialOrgDate; when empty, no closed-balance statement is built.
        /// </summary>
        protected string closedbalDateFilter = string.Empty;
        /// <summary>
        /// Set by InitialOrgDate; when empty, no initial-balance statement is built.
        /// </summary>
        protected string initDateFilter = string.Empty;
        /// <summary>
        /// Maps a form id to whether its base data is shared. It is filled and cleared within each
        /// GetFullSql call that includes opening data.
        /// </summary>
        protected Dictionary<string, bool> dIsShareDataBase = new Dictionary<string, bool>();
    }
}
