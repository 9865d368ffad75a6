/*
 * Builds the opening-balance (期初) SQL for the stock detail report from the inventory balance table
 * T_STK_INVBAL. InitialOrgDate must run first: it splits the organizations into those with a
 * closed period and those without, and stores one date filter for each group. GetQcDataSql then
 * loads a sharing flag for each base-data type into dIsShareDataBase. Next it emits one
 * INSERT…SELECT for each non-empty filter through GetDataSql and GetClosedQcDataSql, and then
 * clears the flags. The join helpers read those flags to decide whether base data is matched by
 * master ID alone or also by use organization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Core;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 即时库存期初取数
    /// </summary>
    public class StkInvGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Condition for organizations found in the closed map; stays empty when there are none,
        /// and then GetDataSql emits no closed-period query.
        /// </summary>
        protected string closedbalDateFilter = string.Empty;
        /// <summary>
        /// Condition for organizations without a closed period; empty means no open-period query is
        /// emitted.
        /// </summary>
        protected string initDateFilter = string.Empty;
        /// <summary>
        /// Sharing flag per base-data type or view name, filled only for the duration of
        /// GetQcDataSql; true makes the join helpers skip the use-organization match.
        /// </summary>
        protected Dictionary<string, bool> dIsShareDataBase = new Dictionary<string, bool>();

        #region 初始化期初日期过滤条件
        /// <summary>
        /// 初始化期初日期过滤条件
        /// 即时库存分为关闭账期和没有关闭账期两种情况
        /// 关闭账期的查即时库存表（期初日期结账日的最后时刻）
        /// 没有关闭账期的查即时库存初始数据 （期初日的开始时刻）
        /// </summary>
        public override void InitialOrgDate(Dictionary<long, DateTime> dct, Dictionary<long, bool> closed)
        {
            dctOrgDate = dct;
            dctOrgClosed = closed;

            List<string> lstClosed = new List<string>();
            List<string> lstInit = new List<string>();
            // Reset first so a repeated call cannot keep conditions left over from an earlier
            // organization set.
            closedbalDateFilter = "";
            initDateFilter = "";
            DynamicObject customFilter = RptParam.FilterParameter.CustomFilter;
            // 遍历组织，取出期初日期，分别加入关账、未关账过滤条件中
            foreach (long orgId in dctOrgDate.Keys)
            {
                DateTime balDate = dctOrgDate[orgId];

                // 期初日期晚于查询截止日期的组织跳过
                if (DateTimeFormatUtils.BeginDateTimeOfDay(Convert.ToDateTime(customFilter["EndDate"])) < DateTimeFormatUtils.BeginDateTimeOfDay(balDate))
                {
                    continue;
                }

                // Only the presence of the key decides; an entry whose value is false still counts
                // as closed.
                if (dctOrgClosed.ContainsKey(orgId))
                {
                    // Closed periods read the balance row of the previous day, balance type 0: for
                    // opening day D the condition is FBALDATE = D minus one day.
                    lstClosed.Add(string.Format(" ( TSE.FSTOCKORGID={0} AND {1} = DATEADD(D,-1,{2}) ) ", orgId, "TSE.FBALDATE", GetKsqlDatetime(balDate, false)));
                }
                else
                {
                    // Open periods read the initial data stored on the opening date itself,
                    // balance type 1.
                    lstInit.Add(string.Format(" ( TSE.FSTOCKORGID={0} AND {1} = {2}) ", orgId, "TSE.FBALDATE", GetKsqlDatetime(balDate, false))); // BalanceDate=期初日期
                }
            }

            // 组合过滤条件
            if (lstClosed.Count > 0)
            {
                // Organizations are OR-ed inside one group, e.g. closed orgs 1 and 2 give " AND
                // (FBALTYPE = 0 AND ( (TSE.FSTOCKORGID=1 AND …) OR (TSE.FSTOCKORGID=2 AND …) )) ",
                // appended after the WHERE in GetClosedQcDataSql.
                closedbalDateFilter = string.Format(" AND (FBALTYPE = 0 AND ({0})) ", string.Join(" OR ", lstClosed));
            }
            if (lstInit.Count > 0)
            {
                initDateFilter = string.Format(" AND (FBALTYPE = 1 AND ({0})) ", string.Join(" OR ", lstInit));
            }
        }
        #endregion

        #region 取数sql
        /// <summary>
        /// Order matters. The flags must exist before GetDataSql, because GetItemJoinConditionSql
        /// indexes dIsShareDataBase directly and a missing key throws. Clearing them afterwards
        /// lets the next call load them again; GetIsShareDataBase uses Add, which would throw on a
        /// leftover key.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            this.SetIsShareDataBase();
            this.GetDataSql(lstSql);
            this.dIsShareDataBase.Clear();
        }

        /// <summary>
        /// 即时库存取数
        /// </summary>
        /// <param name="lstSql"></param>
        public virtual void GetDataSql(List<SqlObject> lstSql)
        {
            // 1.1.关闭账期
            if (!string.IsNullOrWhiteSpace(closedbalDateFilter))
            {
                // Each non-empty condition yields its own statement; if InitialOrgDate skipped
                // every organization, nothing is added to lstSql.
                GetClosedQcDataSql(lstSql, "Closed");
            }

            // 1.2.打开账期
            if (!string.IsNullOrWhiteSpace(initDateFilter))
            {
                GetClosedQcDataSql(lstSql, "UnClosed");
            }
        }

        /// <summary>
        /// 取即时库存的sql
        /// </summary>
        /// <param name="lstSql"></param>
        /// <param name="stype"></param>
        public virtual void GetClosedQcDataSql(List<SqlObject> lstSql, string stype)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" {0} ", this.GetInsertQcSql()));
            sbSql.AppendLine(" SELECT 'STKINV' AS FFormId,");
            sbSql.AppendLine(" TM.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" TSE.FStockOrgId AS FSTOCKORGID, ");
            sbSql.AppendLine(" TSE.FOWNERTYPEID AS FOWNERTYPEID, ");
            sbSql.AppendLine(" VO.FITEMID AS FOWNERID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID, ");
            sbSql.AppendLine(" VK.FITEMID AS FKEEPERID, ");
            sbSql.AppendLine(" TBS.FSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" ISNULL(TBLM.FLOTID,0) AS FLOTID, ");
            // Dates come from the lot master only when the material is batch managed, under
            // shelf-life control and treats expiry as part of the lot; otherwise the balance row's
            // own dates are used.
            sbSql.AppendLine(" CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FPRODUCEDATE ELSE TSE.FPRODUCEDATE END FPRODUCEDATE, ");
            sbSql.AppendLine(" CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FEXPIRYDATE ELSE TSE.FEXPIRYDATE END FEXPIRYDATE, ");
            sbSql.AppendLine(" ISNULL(TB.FID, 0) AS FBOMID, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sbSql.AppendLine(" TSE.FBASEUNITID AS FBASEUNITID,");
            sbSql.AppendLine(" TMS.FSTOREUNITID AS FUNITID,");
            sbSql.AppendLine(" TSE.FSECUNITID AS FSECUNITID,");
            sbSql.AppendLine(" TSE.FBASEENDQTY AS FBASEQTY_qc, ");
            // The stock-unit quantity is set to 0; only base and secondary quantities are taken
            // from the balance.
            sbSql.AppendLine(" 0 AS FQTY_qc, ");
            sbSql.AppendLine(" TSE.FSECENDQTY AS FSECQTY_qc ");
            sbSql.AppendLine(" FROM T_STK_INVBAL TSE ");
            // Material, stock and BOM joins match on use organization only when that type is not
            // share-all; the BOM join is LEFT, so balance rows without a BOM stay and get FBOMID
            // 0.
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_BD_MATERIAL", "TM", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID"));
            sbSql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID ");
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_BD_STOCK", "TBS", "BD_STOCK", "FSTOCKID", "FSTOCKORGID"));
            sbSql.AppendLine(GetItemJoinSql(this.Context, "TSE", "T_ENG_BOM", "TB", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"));
            // Owner and keeper are left joined through the type-plus-ID views, so a balance row
            // without a matching owner or keeper entry is still returned.
            sbSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "TSE", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", true));
            sbSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "TSE", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", true));
            // The lot master is matched within the row's stock organization, and a null lot is
            // compared as 0. Append adds no line break here; the next fragment begins with a
            // space, which keeps the SQL valid.
            sbSql.Append(" LEFT JOIN T_BD_LOTMASTER TBLM ON ISNULL(TSE.FLOT,0)=TBLM.FMASTERID AND TBLM.FUSEORGID = TSE.FSTOCKORGID ");
            sbSql.AppendLine(string.Format(" WHERE TSE.FSTOCKORGID IN ({0}) ", stkOrgFilter));
            // Any stype other than "Closed", in any letter case, takes the open-period condition.
            if (stype.ToUpper().Equals("CLOSED"))
            {
                sbSql.AppendLine(closedbalDateFilter);
            }
            else
            {
                sbSql.AppendLine(initDateFilter);
            }
            if (mtrlFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", mtrlFilter));
            }
            if (stkFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", stkFilter));
            }
            if (lotFilter.Length > 0)
            {
                // The shared lot filter refers to E.FLOT_TEXT, an alias this query lacks, so it is
                // rewritten to match the lot master's number.
                sbSql.AppendLine(string.Format(" AND ({0}) ", lotFilter.Replace("E.FLOT_TEXT", "TBLM.FNUMBER")));
            }
            if (forbidFilter.Length > 0)
            {
                sbSql.AppendLine(string.Format(" AND ({0}) ", forbidFilter));
            }
            // All values are embedded in the text, so the parameter list is empty.
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        #endregion
        /// <summary>
        /// Loads the five keys that the join helpers look up; each is queried once per GetQcDataSql
        /// call.
        /// </summary>
        private void SetIsShareDataBase()
        {
            this.GetIsShareDataBase("BD_MATERIAL");
            this.GetIsShareDataBase("BD_STOCK");
            this.GetIsShareDataBase("ENG_BOM");
            this.GetIsShareDataBase("V_ITEMCLASS_KEEPER");
            this.GetIsShareDataBase("V_ITEMCLASS_OWNER");
        }
        private void GetIsShareDataBase(string formId)
        {
            string sql = string.Empty;
            // Strategy type 1 is the value compared against FSTRATEGYTYPE; a match marks the type
            // as share-all.
            int BASE_DataControl_Share_All = 1;
            switch (formId)
            {
                case "BD_MATERIAL":
                case "BD_STOCK":
                case "ENG_BOM":
                    sql = string.Format(@" SELECT 1 FROM T_META_BASEDATATYPE BT WHERE BT.FBASEDATATYPEID= '{0}' AND BT.FSTRATEGYTYPE={1} ", formId, BASE_DataControl_Share_All);
                    break;
                case "V_ITEMCLASS_KEEPER":
                    // For the owner and keeper views the metadata is joined on every form ID the
                    // view lists, so the result is 1 when any one of those forms has that
                    // strategy.
                    sql = string.Format(@" SELECT 1 FROM T_META_BASEDATATYPE BT 
                                            INNER JOIN V_ITEMCLASS_KEEPER VK ON (BT.FBASEDATATYPEID = VK.FFORMID AND BT.FSTRATEGYTYPE = {0}) ", BASE_DataControl_Share_All);
                    break;
                case "V_ITEMCLASS_OWNER":
                    sql = string.Format(@" SELECT 1 FROM T_META_BASEDATATYPE BT  
                                            INNER JOIN V_ITEMCLASS_OWNER VK ON (BT.FBASEDATATYPEID = VK.FFORMID AND BT.FSTRATEGYTYPE = {0}) ", BASE_DataControl_Share_All);
                    break;
            }
            // A formId outside the switch leaves sql empty and adds no entry, so a later lookup of
            // that key would throw.
            if (!string.IsNullOrEmpty(sql))
            {
                // The default 0 is returned when no row exists, so only a found row gives true.
                if (DBUtils.ExecuteScalar<int>(Context, sql, 0, null) == 1)
                {
                    dIsShareDataBase.Add(formId, true);
                }
                else
                {
                    dIsShareDataBase.Add(formId, false);
                }
            }


        }
        /// <summary>
        /// 基础资料内关联
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mainTableAlias"></param>
        /// <param name="itemTableName"></param>
        /// <param name="itemTableAlias"></param>
        /// <param name="baseDataTypeId"></param>
        /// <param name="itemKey"></param>
        /// <param name="orgKey"></param>
        /// <param name="joinType"></param>
        /// <returns></returns>
        private string GetItemJoinSql(
            Context ctx,
            string mainTableAlias,
            string itemTableName,
            string itemTableAlias,
            string baseDataTypeId,
            string itemKey,
            string orgKey,
            string joinType = "INNER")
        {
            // Example: BD_STOCK with alias TBS from TSE on FSTOCKID gives " INNER JOIN T_BD_STOCK
            // TBS ON  ( TBS.FMASTERID = TSE.FSTOCKID )  " when the type is shared.
            return string.Format(" {0} JOIN {1} {2} ON {3} ", joinType, itemTableName, itemTableAlias, this.GetItemJoinConditionSql(ctx, mainTableAlias, itemTableAlias, baseDataTypeId, itemKey, orgKey));
        }
        private string GetItemJoinConditionSql(
            Context ctx,
            string mainTableAlias,
            string itemTableAlias,
            string baseDataTypeId,
            string itemKey,
            string orgKey)
        {
            string condition = string.Empty;
            if (this.dIsShareDataBase[baseDataTypeId])
            {
                // orgKey is passed but not referenced by this format, so shared data joins on the
                // master ID alone.
                condition = string.Format(" ( {0}.FMASTERID = {1}.{2} ) ", itemTableAlias, mainTableAlias, itemKey, orgKey);
            }
            else
            {
                // Non-shared data adds the use-organization match, e.g. " ( TM.FMASTERID =
                // TSE.FMATERIALID AND TM.FUSEORGID = TSE.FSTOCKORGID ) ".
                condition = string.Format(" ( {0}.FMASTERID = {1}.{2} AND {0}.FUSEORGID = {1}.{3} ) ",
                                                        itemTableAlias,
                                                        mainTableAlias,
                                                        itemKey,
                                                        orgKey);
            }
            return condition;
        }
        private string GetMultiItemJoinSql(
            Context ctx,
            string mainTableAlias,
            string itemViewName,
            string itemTableAlias,
            string itemTypeKey,
            string itemKey,
            string orgKey,
            string joinType = "INNER",
            bool needLangInfo = true)
        {
            string condition = string.Empty;
            int localeId = ctx.UserLocale.LCID;
            // The flag is looked up by the view name, i.e. the V_ITEMCLASS_* keys loaded in
            // SetIsShareDataBase.
            if (this.dIsShareDataBase[itemViewName])
            {
                condition = string.Format(@" {0} JOIN {1} {2} ON {2}.FMASTERID={3}.{4} AND {2}.FFORMID={3}.{5}  ",
                joinType, itemViewName, itemTableAlias, mainTableAlias, itemKey, itemTypeKey);
            }
            else
            {
                // Besides the row's own organization, entries with FUSEORGID 0 also match, so
                // records not bound to an organization still join.
                condition = string.Format(@" {0} JOIN {1} {2} ON {2}.FMASTERID={3}.{4} AND {2}.FFORMID={3}.{5} 
                                         AND ({2}.FUSEORGID = {3}.{6} OR {2}.FUSEORGID = 0  ) ",
                 joinType, itemViewName, itemTableAlias, mainTableAlias, itemKey, itemTypeKey, orgKey);
            }
            string joinLang = "";
            if (needLangInfo)
            {
                // The _L table supplies text in the current user's locale (LCID); as a left join
                // it keeps rows that have no translation.
                joinLang = string.Format(@" LEFT JOIN {0}_L {1}_L 
                                            ON {1}.FITEMID = {1}_L.FITEMID AND {1}_L.FLOCALEID = {2} ",
                                           itemViewName, itemTableAlias, localeId);
            }
            return condition + joinLang;
        }
    }
}
