/*
 * When the first calculation option enables substitute materials, this logic unit fills the
 * substitute-suggestion report table for the current MRP run. GetRLTable first builds a temporary
 * relation table. It links demand rows of production BOMs, subcontract BOMs and planned orders to
 * their reservation links for this ComputeId. For each of those three form ids that has rows in
 * that table, three builders return matching SQL fragments that share the aliases T0 to T9: a
 * select list, a FROM/JOIN body and an extra replace-group filter. Their output feeds one INSERT
 * ... SELECT. The relation table is dropped once all three forms have been processed.
 */
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using System.Transactions;
using Kingdee.BOS.Util;
namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 汇总供需明细功能
    /// <remarks>
    /// <para>0064101: 实现汇总供需明细功能，供报表取值使用</para>
    /// </remarks>
    /// </summary>
    [StartLog("L0027")]
    [MrpProgressItem("P0070", "100")]
    [EndLog("L0028")]
    public class SumDSDetailLogicUnit : AbstractMrpLogicUnit
    {
        /// <summary>
        /// 逻辑块功能描述
        /// </summary>
        public override string Description { get { return ResManager.LoadKDString("实现汇总供需明细功能，供报表取值使用", "015095000012665", SubSystemType.MFG); } }

        #region 逻辑执行
        /// <summary>
        /// 逻辑块执行
        /// </summary>
        protected override void OnExecuteLogicUnit()
        {
            // The base logic runs before the collection step.
            base.OnExecuteLogicUnit();

            CollectMtrlSubSugInfo();  // 获取物料替代建议
            // Progress is set to 100 even when the collection returns early because the option is
            // off.
            ProgressValue = 100;
        }

        /// <summary>
        /// 获取物料替代建议
        /// </summary>
        protected virtual void CollectMtrlSubSugInfo()
        {
            // Only the first entry of the option list is read, and First() throws if the list is
            // empty. When CsdSubsMtrl is false, no temporary table is created and no rows are
            // inserted.
            if (!this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl)
            {
                return;
            }
            // This list is used twice: GetRLTable filters relation rows by these ids, and the loop
            // below inserts one batch per id in this order.
            List<string> ppbFormIds = new List<string>() { FormIdConst.PRD_PPBOM, FormIdConst.SUB_PPBOM, FormIdConst.PLN_PLANORDER };

            // The relation table is built once, shared by all three iterations and dropped after
            // the loop.
            string rlTbl = GetRLTable(ppbFormIds);
            StringBuilder lvSql = new StringBuilder();
            // The column list is positional, so each case of GetSelectFieldSql must produce these
            // 24 columns in the same order after FKEY.
            string fields = GetSubSugFields();
            foreach (string formId in ppbFormIds)
            {
                // 判断是否有需要替代建议的单据
                string sql = string.Format("SELECT TOP 1 1 FROM {0} WHERE FDEMANDFORMID='{1}'", rlTbl, formId);
                // The probe returns at most one row. A zero result means no relation rows exist
                // for this form, so the three SQL fragments are not even built.
                int count = AppServiceContext.DbUtils.ExecuteScalar<int>(Context, sql, 0);
                if (count == 0)
                {
                    continue;
                }
                {
                    var selectFieldsSql = GetSelectFieldSql(formId);
                    var joinTableSql = GetJoinTableSql(formId, rlTbl);
                    var whereSql = GetJoinTableExSql(formId, rlTbl);
                    // A form id that none of the switches handle yields an empty select list;
                    // checking it skips the form, because the join and filter fragments would also
                    // be empty.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(selectFieldsSql))
                    {
                        continue;
                    }
                    lvSql = new StringBuilder();
                    // Every inserted row gets a fresh NEWID() as FKEY. The hint is written inside
                    // a comment, so a database that does not recognise it ignores it.
                    lvSql.AppendFormat(" INSERT /*+append*/ INTO {0} (FKEY, {1}) ", TableNameConst.T_PLN_MTRLSUBSUGRPT, fields).AppendLine();
                    lvSql.AppendFormat(" SELECT NEWID() AS FKEY, {0}  ", selectFieldsSql).AppendLine();
                    // The filter fragment is appended after the joins as one more INNER JOIN. It
                    // narrows the rows to BOM entries whose replace group holds a linked main or
                    // substitute item.
                    lvSql.AppendFormat(" FROM {0} {1} ", joinTableSql, whereSql).AppendLine();
                    AppServiceContext.DbUtils.Execute(Context, lvSql.ToString());
                }
            }
            List<string> tmpTbs = new List<string>() { rlTbl };
            // Only the relation table is dropped here; the intermediate table was already dropped
            // inside GetRLTable.
            AppServiceContext.DbUtils.TruncateAndDropTmpTbl(this.Context, tmpTbs);
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// 获取关联关系临时表
        /// </summary>
        /// <param name="ppbFormIds">BOM单据标识，预计值生产BOM,预计委外BOM,计划订单</param>
        /// <returns>临时表名称</returns>
        private string GetRLTable(List<string> ppbFormIds)
        {
            // The GUID becomes a suffix that makes the index names of this call unique. Without
            // hyphens it is 32 hex characters, so iPos = 32 - 21 = 11 and Substring(11) keeps the
            // last 21 characters; the fallback value 1 is not reached for a 32-character string.
            Guid newGuid = Guid.NewGuid();
            string strUID = newGuid.ToString().Replace("-", "");
            int iPos = strUID.Length > 21 ? strUID.Length - 21 : 1;
            strUID = strUID.Substring(iPos);

            // 根据需求信息表，关联获取关联关系数据
            string fields = @" TDD.FRELATIONFORMID AS FDEMANDFORMID, TDD.FRELATIONBILLNO AS FDEMANDBILLNO, TDD.FRELATIONINTERID AS FDEMANDINTERID, TDD.FRELATIONENTRYID AS FDEMANDENTRYID, 
CONVERT(INT, TDD.FRELATIONINTERID) AS FINTDEMANDID, CONVERT(INT, TDD.FRELATIONENTRYID) AS FINTDEMANDENTRYID, TDD.FBASEDEMANDQTY, 
TRL.FPARENTFORMID, TRL.FPARENTBILLNO, TRL.FPARENTINTERID, TRL.FPARENTENTRYID, TRL.FINTPARENTENTRYID, 
TRL.FSRCFORMID, TRL.FSRCBILLNO, TRL.FSRCINTERID, TRL.FSRCENTRYID, TRL.FINTSRCENTRYID ";

            // The first table holds demand data joined to T_PLN_RESERVELINK for this ComputeId.
            // The form ids become ('A','B','C') via Join with "','". Rows with blank or null inter
            // or entry ids are excluded, which keeps the CONVERT(INT) inputs non-blank.
            string tmpNewTable = AppServiceContext.DBService.CreateTemporaryTableName(Context);
            string lvSql = string.Format(@" 
SELECT {0} INTO {1} 
FROM {2} TDD 
INNER JOIN T_PLN_RESERVELINK TRL ON TRL.FDEMANDENTRYID=TDD.FRELATIONENTRYID AND TRL.FDEMANDFORMID=TDD.FRELATIONFORMID 
WHERE TDD.FRELATIONFORMID IN ('{3}') AND TRL.FGENERATEID='{4}'
AND (TDD.FRELATIONINTERID<>' ' AND TDD.FRELATIONINTERID IS NOT NULL) 
AND (TDD.FRELATIONENTRYID<>' ' AND TDD.FRELATIONENTRYID IS NOT NULL) ", fields, tmpNewTable, MrpGlobalDataContext.T_MRP_DEMANDDATA, string.Join("','", ppbFormIds),
MrpGlobalDataContext.ComputeId);
            // SELECT INTO runs in its own RequiresNew scope and is committed by Complete,
            // independently of any surrounding transaction, before the index is built on the
            // table.
            using (var ts = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                AppServiceContext.DbUtils.Execute(Context, lvSql);
                ts.Complete();
            }

            List<string> sqlList = new List<string>();
            // This index covers FDEMANDFORMID and FINTDEMANDENTRYID, the columns the union below
            // joins on.
            sqlList.Add(string.Format(@"CREATE INDEX I_RL_TEM{0} ON {1}(FDEMANDFORMID,FINTDEMANDENTRYID);", strUID, tmpNewTable));
            AppServiceContext.DbUtils.ExecuteBatch(Context, sqlList, sqlList.Count);

            // 增加其它关联关系，这样就能保证关联关系的闭环（即根关联信息的父都必须存在）

            string allFields = @" TRL.FDEMANDFORMID, TRL.FDEMANDBILLNO, TRL.FDEMANDINTERID, TRL.FDEMANDENTRYID, TRL.FINTDEMANDID, TRL.FINTDEMANDENTRYID, TRL.FBASEDEMANDQTY, 
TRL.FPARENTFORMID, TRL.FPARENTBILLNO, TRL.FPARENTINTERID, TRL.FPARENTENTRYID, TRL.FINTPARENTENTRYID, TRL.FSRCFORMID, TRL.FSRCBILLNO, TRL.FSRCINTERID, TRL.FSRCENTRYID, TRL.FINTSRCENTRYID ";

            // Each branch keeps relation rows whose demand entry is an entry of the matching BOM
            // table with material type 1 or 3 and replace type 1, 2 or 3. UNION ALL keeps
            // duplicates, since each branch is tied to a different FDEMANDFORMID.
            string lvSql1 = string.Format(@"  
     SELECT {0} 
     FROM {1} TRL 
     INNER JOIN T_PRD_PPBOMENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID AND TRL.FDEMANDFORMID = '{2}'
     INNER JOIN T_PRD_PPBOMENTRY_C T1C ON T1C.FENTRYID=T1.FENTRYID AND T1.FMATERIALTYPE IN('1','3') AND T1C.FREPLACETYPE IN('1','2','3') 
     UNION ALL 
     SELECT {0} 
     FROM {1} TRL 
     INNER JOIN T_SUB_PPBOMENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID AND TRL.FDEMANDFORMID = '{3}'
     INNER JOIN T_SUB_PPBOMENTRY_C T1C ON T1C.FENTRYID=T1.FENTRYID AND T1.FMATERIALTYPE IN('1','3') AND T1C.FREPLACETYPE IN('1','2','3') 
     UNION ALL 
     SELECT {0} 
     FROM {1} TRL 
     INNER JOIN T_PLN_PLBOMENTRY T1 ON TRL.FINTDEMANDENTRYID=T1.FENTRYID AND TRL.FDEMANDFORMID = '{4}'
     INNER JOIN T_PLN_PLBOMENTRY_C T1C ON T1C.FENTRYID=T1.FENTRYID AND T1.FMATERIALTYPE IN('1','3') AND T1C.FREPLACETYPE IN('1','2','3') 
",
               allFields, tmpNewTable,
               FormIdConst.PRD_PPBOM, FormIdConst.SUB_PPBOM, FormIdConst.PLN_PLANORDER);

            // The second temporary table materialises the union and is the table handed back to
            // the caller, which is responsible for dropping it.
            string rlTable = AppServiceContext.DBService.CreateTemporaryTableName(Context);
            lvSql = string.Format(@" 
SELECT {0} 
INTO {1} 
FROM ( {2} ) TRL ", allFields, rlTable, lvSql1);

            using (var ts = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                AppServiceContext.DbUtils.Execute(Context, lvSql);
                ts.Complete();
            }
            sqlList = new List<string>();
            // These three indexes match the T4 join keys used later: demand entry, parent entry
            // (T5) and root source entry (T6 to T9).
            sqlList.Add(string.Format(@"CREATE INDEX I_RL_DEM{0} ON {1}(FDEMANDFORMID,FINTDEMANDENTRYID);", strUID, rlTable));
            sqlList.Add(string.Format(@"CREATE INDEX I_RL_PAR{0} ON {1}(FPARENTFORMID,FINTPARENTENTRYID);", strUID, rlTable));
            sqlList.Add(string.Format(@"CREATE INDEX I_RL_SRC{0} ON {1}(FSRCFORMID,FINTSRCENTRYID);", strUID, rlTable));
            AppServiceContext.DbUtils.ExecuteBatch(Context, sqlList, sqlList.Count);

            // The first table is only an input to the union, so it is dropped once the second
            // table and its indexes exist.
            IList<string> tmpTabs = new List<string>() { tmpNewTable };
            AppServiceContext.DbUtils.TruncateAndDropTmpTbl(this.Context, tmpTabs);

            return rlTable;
        }

        /// <summary>
        /// 获取物料替代建议表字段
        /// </summary>
        /// <returns>字段</returns>
        private string GetSubSugFields()
        {
            // The order of these 24 columns is the contract every select list must follow. For
            // example, FSECQTY is the 13th column in each case of GetSelectFieldSql.
            string fields = @"
FID, FENTRYID, FCOMPUTEID, FORGID, FMATERIALID, FBILLNO, FFORMID, FSRCBILLNO, FSRCFORMID, 
FAUXPROPID, FUNITID, FBOMID, FSECQTY, FMTONO, FDEMANDQTY, FDEMANDDATE, FISKEY, 
FREPLACEGROUP, FREPLACEPRIORITY, FMATERIALTYPE, FPARENTBILLNO, FBILLSEQ, FSRCBILLSEQ, FPARENTBILLSEQ 
";
            return fields;
        }

        /// <summary>
        /// 获取物料替代建议 查询字段SQL
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <returns>查询字段</returns>
        private string GetSelectFieldSql(string formId)
        {
            // Each case reads the organisation from a different header column (production,
            // subcontract or supply org). Any other form id returns an empty string, which the
            // caller treats as a skip.
            StringBuilder lvSql = new StringBuilder();
            switch (formId)
            {
                case FormIdConst.PRD_PPBOM: // 生产BOM
                    lvSql.AppendFormat(" T1.FID,T1.FENTRYID,'{0}' AS FCOMPUTEID,T0.FPRDORGID AS FORGID,T1.FMATERIALID,T0.FBILLNO,T0.FFORMID,T4.FSRCBILLNO,T4.FSRCFORMID, ", MrpGlobalDataContext.ComputeId).AppendLine();
                    // T4 is left-joined, so a BOM entry with no relation row gets FDEMANDQTY 0
                    // through ISNULL instead of null.
                    lvSql.AppendLine(" T1.FAUXPROPID,T1.FUNITID,T1.FBOMID,T3.FSELPICKEDQTY AS FSECQTY,T1.FMTONO,ISNULL(T4.FBASEDEMANDQTY,0) AS FDEMANDQTY,T1.FNEEDDATE AS FDEMANDDATE,T1.FISKEYITEM AS FISKEY, ");
                    lvSql.AppendLine(" T1.FREPLACEGROUP,T2.FREPLACEPRIORITY,T1.FMATERIALTYPE,T4.FPARENTBILLNO AS FPARENTBILLNO,T1.FSEQ AS FBILLSEQ, ");
                    // The root-source line sequence is chosen by FSRCFORMID. For example,
                    // 'PLN_FORECAST' takes T7.FSEQ, and any value other than the first three falls
                    // through to T9, the reserve entry.
                    lvSql.AppendLine(" CASE T4.FSRCFORMID WHEN 'SAL_SaleOrder' THEN T6.FSEQ ELSE(CASE T4.FSRCFORMID WHEN 'PLN_FORECAST' THEN T7.FSEQ ELSE(CASE T4.FSRCFORMID WHEN 'PRD_MO' THEN T8.FSEQ ELSE T9.FSEQ END)END)END AS FSRCBILLSEQ, ");
                    lvSql.AppendLine(" T5.FSEQ AS FPARENTBILLSEQ ");
                    break;
                case FormIdConst.SUB_PPBOM: // 委外BOM
                    lvSql.AppendFormat(" T1.FID,T1.FENTRYID,'{0}' AS FCOMPUTEID,T0.FSUBORGID AS FORGID,T1.FMATERIALID,T0.FBILLNO,T0.FFORMID,T4.FSRCBILLNO,T4.FSRCFORMID, ", MrpGlobalDataContext.ComputeId).AppendLine();
                    lvSql.AppendLine(" T1.FAUXPROPID,T1.FUNITID,T1.FBOMID,T3.FSELPICKEDQTY AS FSECQTY,T1.FMTONO,ISNULL(T4.FBASEDEMANDQTY,0) AS FDEMANDQTY,T1.FNEEDDATE AS FDEMANDDATE,T1.FISKEYITEM AS FISKEY, ");
                    lvSql.AppendLine(" T1.FREPLACEGROUP,T2.FREPLACEPRIORITY,T1.FMATERIALTYPE,T4.FPARENTBILLNO AS FPARENTBILLNO,T1.FSEQ AS FBILLSEQ, ");
                    lvSql.AppendLine(" CASE T4.FSRCFORMID WHEN 'SAL_SaleOrder' THEN T6.FSEQ ELSE(CASE T4.FSRCFORMID WHEN 'PLN_FORECAST' THEN T7.FSEQ ELSE(CASE T4.FSRCFORMID WHEN 'PRD_MO' THEN T8.FSEQ ELSE T9.FSEQ END)END)END AS FSRCBILLSEQ, ");
                    lvSql.AppendLine(" T5.FSEQ AS FPARENTBILLSEQ ");
                    break;
                case FormIdConst.PLN_PLANORDER: // 计划订单BOM
                    lvSql.AppendFormat(" T1.FID,T1.FENTRYID,'{0}' AS FCOMPUTEID,T0.FSUPPLYORGID AS FORGID,T1.FMATERIALID,T0.FBILLNO,T0.FFORMID,T4.FSRCBILLNO,T4.FSRCFORMID, ", MrpGlobalDataContext.ComputeId).AppendLine();
                    // Planned orders have no picked-quantity table, so FSECQTY is the constant
                    // 0.0. MTO number, key-item flag and replace group come from the _C table T2
                    // instead of T1.
                    lvSql.AppendLine(" T1.FAUXPROPID,T1.FUNITID,T1.FBOMID,0.0 AS FSECQTY,T2.FMTONO,ISNULL(T4.FBASEDEMANDQTY,0) AS FDEMANDQTY,T1.FDEMANDDATE AS FDEMANDDATE,T2.FISKEYITEM AS FISKEY, ");
                    // A planned order has no parent bill join, so the parent bill number and
                    // parent sequence are emitted as empty strings.
                    lvSql.AppendLine(" T2.FREPLACEGROUP,T2.FREPLACEPRIORITY,T1.FMATERIALTYPE,'' AS FPARENTBILLNO,T1.FSEQ AS FBILLSEQ, ");
                    lvSql.AppendLine(" CASE T4.FSRCFORMID WHEN 'SAL_SaleOrder' THEN T6.FSEQ ELSE(CASE T4.FSRCFORMID WHEN 'PLN_FORECAST' THEN T7.FSEQ ELSE(CASE T4.FSRCFORMID WHEN 'PRD_MO' THEN T8.FSEQ ELSE T9.FSEQ END)END)END AS FSRCBILLSEQ, ");
                    lvSql.AppendLine(" '' AS FPARENTBILLSEQ ");
                    break;
            }
            return lvSql.ToString();
        }

        /// <summary>
        /// 获取物料替代建议 关联表SQL
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="rlTbl">关联关系表</param>
        /// <returns>关联表SQL</returns>
        private string GetJoinTableSql(string formId, string rlTbl)
        {
            // The aliases here must match those used by GetSelectFieldSql: T0 is the header, T1
            // the entry, T2/T3 the _C/_Q extension tables, T4 the relation table and T5 to T9 the
            // parent and root-source entries.
            StringBuilder lvSql = new StringBuilder();
            switch (formId)
            {
                case FormIdConst.PRD_PPBOM: // 生产BOM
                    lvSql.AppendLine(" T_PRD_PPBOM T0 ");
                    lvSql.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY T1 ON T0.FID = T1.FID ");
                    // S0 is never selected; this inner join only drops production BOMs whose
                    // FMOENTRYID has no row in T_PRD_MOENTRY_A.
                    lvSql.AppendLine(" INNER JOIN T_PRD_MOENTRY_A S0 ON S0.FENTRYID = T0.FMOENTRYID ");
                    lvSql.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY_C T2 ON T1.FENTRYID = T2.FENTRYID ");
                    lvSql.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY_Q T3 ON T1.FENTRYID = T3.FENTRYID ");
                    // A left join keeps entries without a relation row, for example a substitute
                    // sibling pulled in by the replace-group filter. All T4-based columns are then
                    // null.
                    lvSql.AppendFormat(" LEFT JOIN {0} T4 ON T1.FENTRYID = T4.FINTDEMANDENTRYID AND T4.FDEMANDFORMID = 'PRD_PPBOM' ", rlTbl).AppendLine();
                    lvSql.AppendLine(" --源单信息 ");
                    // The parent line is resolved only when the parent form is PRD_MO; otherwise
                    // T5.FSEQ is null.
                    lvSql.AppendLine(" LEFT JOIN T_PRD_MOENTRY T5 ON T4.FINTPARENTENTRYID = T5.FENTRYID AND T4.FPARENTFORMID = 'PRD_MO' ");
                    lvSql.AppendLine(" --根需求信息");
                    lvSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY T6 ON T4.FINTSRCENTRYID = T6.FENTRYID AND T4.FSRCFORMID = 'SAL_SaleOrder' ");
                    lvSql.AppendLine(" LEFT JOIN T_PLN_FORECASTENTRY T7 ON T4.FINTSRCENTRYID = T7.FENTRYID AND T4.FSRCFORMID = 'PLN_FORECAST' ");
                    lvSql.AppendLine(" LEFT JOIN T_PRD_MOENTRY T8 ON T4.FINTSRCENTRYID = T8.FENTRYID AND T4.FSRCFORMID = 'PRD_MO' ");
                    lvSql.AppendLine(" LEFT JOIN T_PLN_RESERVEBILLENTRY T9 ON T4.FINTSRCENTRYID = T9.FENTRYID AND T4.FSRCFORMID = 'PLN_RESERVE' ");
                    break;
                case FormIdConst.SUB_PPBOM: // 委外BOM
                    lvSql.AppendLine(" T_SUB_PPBOM T0 ");
                    lvSql.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY T1 ON T0.FID = T1.FID ");
                    // For subcontract BOMs, the inner join on the subcontract request entry plays
                    // the same row-limiting role that the MO entry plays above.
                    lvSql.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY S0 ON S0.FENTRYID = T0.FSUBREQENTRYID ");
                    lvSql.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY_C T2 ON T1.FENTRYID = T2.FENTRYID ");
                    lvSql.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY_Q T3 ON T1.FENTRYID = T3.FENTRYID ");
                    lvSql.AppendFormat(" LEFT JOIN {0} T4 ON T1.FENTRYID = T4.FINTDEMANDENTRYID AND T4.FDEMANDFORMID = 'SUB_PPBOM' ", rlTbl).AppendLine();
                    lvSql.AppendLine(" --源单信息 ");
                    lvSql.AppendLine(" LEFT JOIN T_SUB_REQORDERENTRY T5 ON T4.FINTPARENTENTRYID = T5.FENTRYID AND T4.FPARENTFORMID = 'SUB_SUBREQORDER' ");
                    lvSql.AppendLine(" --根需求信息");
                    lvSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY T6 ON T4.FSRCFORMID = 'SAL_SaleOrder' AND T4.FINTSRCENTRYID = T6.FENTRYID ");
                    lvSql.AppendLine(" LEFT JOIN T_PLN_FORECASTENTRY T7 ON T4.FINTSRCENTRYID = T7.FENTRYID AND T4.FSRCFORMID = 'PLN_FORECAST' ");
                    lvSql.AppendLine(" LEFT JOIN T_PRD_MOENTRY T8 ON T4.FINTSRCENTRYID = T8.FENTRYID AND T4.FSRCFORMID = 'PRD_MO' ");
                    lvSql.AppendLine(" LEFT JOIN T_PLN_RESERVEBILLENTRY T9 ON T4.FINTSRCENTRYID = T9.FENTRYID AND T4.FSRCFORMID = 'PLN_RESERVE' ");
                    break;
                case FormIdConst.PLN_PLANORDER: // 计划订单BOM
                    // The planned-order join has no T3, S0 or T5, which is why the select list
                    // uses constants for those values.
                    lvSql.AppendLine(" T_PLN_PLANORDER T0 ");
                    lvSql.AppendLine(" INNER JOIN T_PLN_PLBOMENTRY T1 ON T0.FID = T1.FID ");
                    lvSql.AppendLine(" INNER JOIN T_PLN_PLBOMENTRY_C T2 ON T1.FENTRYID = T2.FENTRYID ");
                    lvSql.AppendFormat(" LEFT JOIN {0} T4 ON T1.FENTRYID = T4.FINTDEMANDENTRYID AND T4.FDEMANDFORMID = 'PLN_PLANORDER' ", rlTbl).AppendLine();
                    lvSql.AppendLine(" --根需求信息 ");
                    lvSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY T6 ON T4.FINTSRCENTRYID = T6.FENTRYID AND T4.FSRCFORMID = 'SAL_SaleOrder' ");
                    lvSql.AppendLine(" LEFT JOIN T_PLN_FORECASTENTRY T7 ON T4.FINTSRCENTRYID = T7.FENTRYID AND T4.FSRCFORMID = 'PLN_FORECAST' ");
                    lvSql.AppendLine(" LEFT JOIN T_PRD_MOENTRY T8 ON T4.FINTSRCENTRYID = T8.FENTRYID AND T4.FSRCFORMID = 'PRD_MO' ");
                    lvSql.AppendLine(" LEFT JOIN T_PLN_RESERVEBILLENTRY T9 ON T4.FINTSRCENTRYID = T9.FENTRYID AND T4.FSRCFORMID = 'PLN_RESERVE' ");
                    break;
            }
            return lvSql.ToString();
        }

        /// <summary>
        /// 获取物料替代建议 关联表SQL
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="rlTbl">关联关系表</param>
        /// <returns>关联表SQL</returns>
        private string GetJoinTableExSql(string formId, string rlTbl)
        {
            // The fragment inner-joins a set of entry ids (TZT). It first finds each (FID,
            // FREPLACEGROUP) pair where some linked entry is a main item (type 1) or substitute
            // (type 3) with replace type 1 to 3, then returns every entry of that bill in that
            // group. For example, if main entry A of bill 10, group 2, is linked and substitute B
            // is not, both A and B are emitted.
            StringBuilder lvSql = new StringBuilder();
            switch (formId)
            {
                case FormIdConst.PRD_PPBOM: // 生产BOM
                    lvSql.AppendLine(" INNER JOIN ( ");
                    lvSql.AppendLine("     SELECT DISTINCT TT1.FENTRYID ");
                    lvSql.AppendLine("     FROM T_PRD_PPBOMENTRY TT1 ");
                    lvSql.AppendLine("     INNER JOIN ( --关联主料子查询 ");
                    lvSql.AppendLine("         SELECT DISTINCT G1.FID, G1.FREPLACEGROUP ");
                    lvSql.AppendLine("         FROM T_PRD_PPBOMENTRY G1 ");
                    lvSql.AppendLine("         INNER JOIN T_PRD_PPBOMENTRY_C G1C ON G1C.FENTRYID=G1.FENTRYID ");
                    lvSql.AppendFormat("         INNER JOIN {0} G4 ON G4.FINTDEMANDENTRYID=G1.FENTRYID AND G4.FDEMANDFORMID = '{1}' ", rlTbl, FormIdConst.PRD_PPBOM).AppendLine();
                    // This filter sits in the ON clause of the inner join on G4, so it restricts
                    // rows just as a WHERE would.
                    lvSql.AppendLine("         AND G1.FMATERIALTYPE='1' AND G1C.FREPLACETYPE IN('1','2','3') ");
                    // The two halves differ only in material type. UNION, with no ALL, removes
                    // pairs found by both.
                    lvSql.AppendLine("     UNION --关联替料子查询 ");
                    lvSql.AppendLine("         SELECT DISTINCT G1.FID, G1.FREPLACEGROUP ");
                    lvSql.AppendLine("         FROM T_PRD_PPBOMENTRY G1 ");
                    lvSql.AppendLine("         INNER JOIN T_PRD_PPBOMENTRY_C G1C ON G1C.FENTRYID=G1.FENTRYID ");
                    lvSql.AppendFormat("         INNER JOIN {0} G4 ON G4.FINTDEMANDENTRYID=G1.FENTRYID AND G4.FDEMANDFORMID = '{1}' ", rlTbl, FormIdConst.PRD_PPBOM).AppendLine();
                    lvSql.AppendLine("         AND G1.FMATERIALTYPE='3' AND G1C.FREPLACETYPE IN('1','2','3') ");
                    lvSql.AppendLine("     ) TTL ON TTL.FID=TT1.FID AND TTL.FREPLACEGROUP=TT1.FREPLACEGROUP ");
                    lvSql.AppendLine(" ) TZT ON TZT.FENTRYID=T1.FENTRYID ");
                    break;
                case FormIdConst.SUB_PPBOM: // 委外BOM
                    lvSql.AppendLine(" INNER JOIN ( ");
                    lvSql.AppendLine("     SELECT DISTINCT TT1.FENTRYID ");
                    lvSql.AppendLine("     FROM T_SUB_PPBOMENTRY TT1 ");
                    lvSql.AppendLine("     INNER JOIN ( --关联主料子查询 ");
                    lvSql.AppendLine("         SELECT DISTINCT G1.FID, G1.FREPLACEGROUP ");
                    lvSql.AppendLine("         FROM T_SUB_PPBOMENTRY G1 ");
                    lvSql.AppendLine("         INNER JOIN T_SUB_PPBOMENTRY_C G1C ON G1C.FENTRYID=G1.FENTRYID ");
                    lvSql.AppendFormat("         INNER JOIN {0} G4 ON G4.FINTDEMANDENTRYID=G1.FENTRYID AND G4.FDEMANDFORMID = '{1}' ", rlTbl, FormIdConst.SUB_PPBOM).AppendLine();
                    lvSql.AppendLine("         AND G1.FMATERIALTYPE='1' AND G1C.FREPLACETYPE IN('1','2','3') ");
                    lvSql.AppendLine("     UNION --关联替料子查询 ");
                    lvSql.AppendLine("         SELECT DISTINCT G1.FID, G1.FREPLACEGROUP ");
                    lvSql.AppendLine("         FROM T_SUB_PPBOMENTRY G1 ");
                    lvSql.AppendLine("         INNER JOIN T_SUB_PPBOMENTRY_C G1C ON G1C.FENTRYID=G1.FENTRYID ");
                    lvSql.AppendFormat("         INNER JOIN {0} G4 ON G4.FINTDEMANDENTRYID=G1.FENTRYID AND G4.FDEMANDFORMID = '{1}' ", rlTbl, FormIdConst.SUB_PPBOM).AppendLine();
                    lvSql.AppendLine("         AND G1.FMATERIALTYPE='3' AND G1C.FREPLACETYPE IN('1','2','3') ");
                    lvSql.AppendLine("     ) TTL ON TTL.FID=TT1.FID AND TTL.FREPLACEGROUP=TT1.FREPLACEGROUP ");
                    lvSql.AppendLine(" ) TZT ON TZT.FENTRYID=T1.FENTRYID ");
                    break;
                case FormIdConst.PLN_PLANORDER: // 计划订单BOM
                    lvSql.AppendLine(" INNER JOIN ( ");
                    lvSql.AppendLine("     SELECT DISTINCT TT1.FENTRYID ");
                    lvSql.AppendLine("     FROM T_PLN_PLBOMENTRY TT1 ");
                    // Planned-order entries keep the replace group on the _C table, so TT1C is
                    // joined to supply it.
                    lvSql.AppendLine("     INNER JOIN T_PLN_PLBOMENTRY_C TT1C ON TT1C.FENTRYID=TT1.FENTRYID ");
                    lvSql.AppendLine("     INNER JOIN ( --关联主料子查询 ");
                    lvSql.AppendLine("         SELECT DISTINCT G1.FID, G1C.FREPLACEGROUP ");
                    lvSql.AppendLine("         FROM T_PLN_PLBOMENTRY G1 ");
                    lvSql.AppendLine("         INNER JOIN T_PLN_PLBOMENTRY_C G1C ON G1C.FENTRYID=G1.FENTRYID ");
                    lvSql.AppendFormat("         INNER JOIN {0} G4 ON G4.FINTDEMANDENTRYID=G1.FENTRYID AND G4.FDEMANDFORMID = '{1}' ", rlTbl, FormIdConst.PLN_PLANORDER).AppendLine();
                    lvSql.AppendLine("         AND G1.FMATERIALTYPE='1' AND G1C.FREPLACETYPE IN('1','2','3') ");
                    lvSql.AppendLine("     UNION --关联替料子查询 ");
                    lvSql.AppendLine("         SELECT DISTINCT G1.FID, G1C.FREPLACEGROUP ");
                    lvSql.AppendLine("         FROM T_PLN_PLBOMENTRY G1 ");
                    lvSql.AppendLine("         INNER JOIN T_PLN_PLBOMENTRY_C G1C ON G1C.FENTRYID=G1.FENTRYID ");
                    lvSql.AppendFormat("         INNER JOIN {0} G4 ON G4.FINTDEMANDENTRYID=G1.FENTRYID AND G4.FDEMANDFORMID = '{1}' ", rlTbl, FormIdConst.PLN_PLANORDER).AppendLine();
                    lvSql.AppendLine("         AND G1.FMATERIALTYPE='3' AND G1C.FREPLACETYPE IN('1','2','3') ");
                    // The group match compares against TT1C.FREPLACEGROUP rather than TT1, in line
                    // with the G1C column selected above.
                    lvSql.AppendLine("     ) TTL ON TTL.FID=TT1.FID AND TTL.FREPLACEGROUP=TT1C.FREPLACEGROUP ");
                    lvSql.AppendLine(" ) TZT ON TZT.FENTRYID=T1.FENTRYID ");
                    break;
            }
            return lvSql.ToString();
        }
        #endregion

    }
}
