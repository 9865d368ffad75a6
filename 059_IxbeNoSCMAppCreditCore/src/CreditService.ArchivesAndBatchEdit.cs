/*
 * Supports batch credit recalculation and batch editing of credit archives. BuildCreditBillDataSql
 * inserts the rows of the given bills into a temporary bill table, in a "+" pass and/or a "-"
 * pass. GetCreditArchiveData reads that same table by FSESSIONID to copy the matching audited
 * archive entries into an archive temporary table, so it depends on the bill rows for that session
 * already being there. BatchEditCreditArchives saves edited archive objects through the platform
 * save service and throws with the collected messages on failure. GetReCalProgressValue reads a
 * progress JSON object that other code puts in the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using IxbeNo.SCM.Core.CRE;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using IxbeNo.SCM.Common.BusinessEntity.Credit;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        #region 批量回算和反算核心方法
        /// <summary>
        /// 获取互联的总账相关信用档案临时表数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="creditArchiveTableName">信用档案临时表</param>
        /// <param name="creSysParam">信控档案对象参数</param>
        /// <param name="sessionId">会话id</param>
        /// <param name="temprecalbilldatatable">临时表名称</param>
        private void GetCreditArchiveData(Context ctx, string formId, string creditArchiveTableName, CreditSystemParam creSysParam, string sessionId, string temprecalbilldatatable)
        {
            // Gathers one INSERT per control-object type; none runs until ExecuteSqlArray receives
            // the whole list at the end of the method.
            List<string> updateSql = new List<string>();
            #region  sql generator
            // Customer archives: each bill's FCUSTID is mapped to the customer's FMASTERID, and
            // DISTINCT keeps one row per master. For example, customers 100 and 101 sharing master
            // 500 give 500 once. Only entries with frowauditstatus 'A' qualify, and their check
            // rule must target formId or be the fixed rule id passed as {2}. A matching entry is
            // inserted once for each check-rule entry row joined on its FCHECKRULEID.
            string sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct tcust.FMASTERID 
					from {4} tbill 
					join T_BD_CUSTOMER tcust on tbill.FCUSTID = tcust.FCUSTID
               where tbill.FSESSIONID = '{3}'
			) tb on b.FOBJECTID = tb.FMASTERID AND a.FOBJECTTYPE = 'BD_Customer'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
            // The customer statement is added whenever the method runs; every later statement
            // depends on a flag in creSysParam.
            updateSql.Add(sql);


            // Group-customer archives: the bill customer's FGROUPCUSTID leads to the group
            // customer row, and that row's FMASTERID is matched against archives of type
            // BD_GroupCustomer.
            if (creSysParam.CtrlObjectGroupCustomer)
            {
                sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct tgc.FMASTERID 
					from {4} tbill 
					join T_BD_CUSTOMER tcust on tbill.FCUSTID = tcust.FCUSTID
                    join T_BD_CUSTOMER tgc on tcust.FGROUPCUSTID = tgc.FCUSTID
                where tbill.FSESSIONID = '{3}'
			) tb on b.FOBJECTID = tb.FMASTERID AND a.FOBJECTTYPE = 'BD_GroupCustomer'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
                updateSql.Add(sql);
            }

            // Sales-group archives compare the temporary table's FSALEGROUPID directly with
            // FOBJECTID, with no master-id lookup.
            if (creSysParam.CtrlObjectSaleGroup)
            {
                sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct FSALEGROUPID FROM {4} where FSESSIONID = '{3}') tb on b.FOBJECTID = tb.FSALEGROUPID AND a.FOBJECTTYPE = 'BD_SaleGroup'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
                updateSql.Add(sql);
            }

            // Saler archives: distinct FSALERID values from the session's bill rows are matched to
            // BD_Saler entries.
            if (creSysParam.CtrlObjectSaler)
            {
                sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct FSALERID FROM {4} where FSESSIONID = '{3}') tb on b.FOBJECTID = tb.FSALERID AND a.FOBJECTTYPE = 'BD_Saler'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
                updateSql.Add(sql);
            }

            // Department archives: distinct FDEPTID values from the session's bill rows are
            // matched to BD_Department entries.
            if (creSysParam.CtrlObjectSaleDept)
            {
                sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct FDEPTID FROM {4} where FSESSIONID = '{3}') tb on b.FOBJECTID = tb.FDEPTID AND a.FOBJECTTYPE = 'BD_Department'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
                updateSql.Add(sql);
            }

            // Sales-organization archives: distinct FORGID values from the session's bill rows are
            // matched to ORG_Organizations entries.
            if (creSysParam.CtrlObjectSaleOrg)
            {
                sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct FORGID FROM {4} where FSESSIONID = '{3}') tb on b.FOBJECTID = tb.FORGID AND a.FOBJECTTYPE = 'ORG_Organizations'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
                updateSql.Add(sql);
            }

            // Material archives: each bill row's FMATERIALID is mapped through T_BD_MATERIAL to
            // its FMASTERID before matching BD_MATERIAL entries.
            if (creSysParam.CtrlObjectCustMaterial)
            {
                sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct tm.FMASTERID 
					from {4} tbill 
					join T_BD_MATERIAL tm on tbill.FMATERIALID = tm.FMATERIALID
                where tbill.FSESSIONID = '{3}'
			) tb on b.FOBJECTID = tb.FMASTERID AND a.FOBJECTTYPE = 'BD_MATERIAL'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
                updateSql.Add(sql);
            }
            // Material-group archives: the material's FMATERIALGROUP, not the material itself, is
            // matched against BD_MATERIALGROUP entries.
            if (creSysParam.CtrlObjectCustMaterialGroup)
            {
                sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FCTRLSCOPE,FARCHIVEENTRYID,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,
    FOBJECTID,FCREDITSTATUS,FBILLTYPEID,FCHECKPOINT,FSALERID,FSALEPERSONID,FSALEGROUPID)
SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,
    b.FOBJECTID,b.FCREDITSTATUS,tcl.FBILLTYPEID ,tcl.FCHECKPOINT,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        join (select distinct tm.FMATERIALGROUP 
					from {4} tbill 
					join T_BD_MATERIAL tm on tbill.FMATERIALID = tm.FMATERIALID
                where tbill.FSESSIONID = '{3}'
			) tb on b.FOBJECTID = tb.FMATERIALGROUP AND a.FOBJECTTYPE = 'BD_MATERIALGROUP'
WHERE b.frowauditstatus='A' and (tcl.FBILLFORMID = '{1}' OR b.fcheckruleid = {2}) ", creditArchiveTableName, formId, 10147L.ToString(), sessionId, temprecalbilldatatable);
                updateSql.Add(sql);
            }
            #endregion
           // Runs every collected INSERT. With all flags off, only the customer statement is run.
           ExecuteSqlArray(ctx, ref updateSql);
        }
        #endregion 

        #region 历史数据加入信控档案
        /// <summary>
        /// 构建单据批量回算SQL生成器
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="setting">业务数据包配置</param>
        /// <param name="formId">表单Id</param>
        /// <param name="pkIds">单据内码</param>
        /// <returns>写入的行数</returns>
        private int BuildCreditBillDataSql(Context ctx, CreditSetting setting, string formId, List<long> pkIds, string sessionId, string tempbilldatatable)
        {
            // Row counts of the "+" and "-" inserts, kept apart and summed on return.
            int billUpdateCount = 0;
            int opUpdateCount = 0;
            // Field keys for the query builder to select, de-duplicated by AddSelectedField.
            List<string> selectedField = new List<string>();
            StringBuilder insertSqlBuilder = new StringBuilder();

            // 构建数据查询SQL的相关信息
            IMetaDataService metadataService = ServiceHelper.GetService<IMetaDataService>();
            BusinessInfo businessInfo = (metadataService.Load(ctx, formId, true) as FormMetadata).BusinessInfo;
            // The primary-key column name is used below to build the IN filter on pkIds.
            string pkFieldName = businessInfo.GetForm().PkFieldName;
            // This column list is shared by both inserts. The SELECT that BuildCreditQuery appends
            // must produce its columns in this same order and count for the INSERT to succeed.
            insertSqlBuilder.AppendLine(string.Format(@"INSERT INTO {0} (FSESSIONID,FBILLFORMID,FBILLTYPEID,FBILLID,FENTRYID,FORGID,FCUSTID,FDEPTID,FSALERID,FSALEGROUPID,
FCURRENCYID,FBASEUNITQTY,FSRCTYPE,FBILLCREDITAMOUNT,FDOCUMENTSTATUS,FORIENT,FMATERIALID)", tempbilldatatable));

            // 需要关联的基础资料字段
            AddSelectedField(businessInfo, selectedField, setting.BillTypeIdFieldKey, setting.EntryEntityKey);
            // Each key comes from the credit setting. AddSelectedField drops a key that names no
            // field on the form, or a field on an entry other than setting.EntryEntityKey.
            AddSelectedField(businessInfo, selectedField, setting.CustIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.DeptIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.SalerIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.SaleOrgIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.SaleGroupIdFieldKey, setting.EntryEntityKey);

            // Quantity, source, currency, date, amount, material and customer-item fields follow
            // the same rule as the organisational fields above.
            AddSelectedField(businessInfo, selectedField, setting.BaseUnitIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.BaseUnitQtyFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.SrcTypeFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.CurrencyIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.DateFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.AmountFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.MaterialIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.CustItemIdFieldKey, setting.EntryEntityKey);
            AddSelectedField(businessInfo, selectedField, setting.CustItemTypeFieldKey, setting.EntryEntityKey);

            string filter;
            StringBuilder fromTableSqlBuilder = new StringBuilder();
            QueryInfo queryInfoService = businessInfo.GetQueryInfo();
            // The entity tables worked out from the selected fields are passed to both query
            // builders as SelectEntityTables.
            List<EntityTable> selectFromTable = CreditUtils.SelectFromTable(queryInfoService, businessInfo, selectedField);

            // Builds the key filter. For example, pkIds [1001, 1002] with primary key FID give
            // "FID in (1001,1002)".
            string ids = string.Join(",", pkIds);
            string fromClause = string.Format("{0} in ({1})", pkFieldName, ids);
            // The "+" pass runs only when IsForUpdate is the string "1". Its own ForFilter, if
            // any, is appended.
            if (setting.IsForUpdate == "1")
            {
                filter = fromClause;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.ForFilter))
                {
                    // Wrapping ForFilter in parentheses keeps any OR inside it bound to it. For
                    // example, ForFilter "A=1 OR B=2" gives " FID in (1,2) AND (A=1 OR B=2)".
                    filter = string.Format(" {0} AND ({1})", filter, setting.ForFilter);
                }

                SqlBuilderParameter par = new SqlBuilderParameter
                {
                    SelectedFieldKeys = selectedField,
                    SelectEntityTables = selectFromTable,
                    FilterClauseWihtKey = filter
                };

                // The builder receives sessionId. GetCreditArchiveData later selects the temporary
                // bill rows by that same FSESSIONID value.
                CreditSqlBuilder builder = new CreditSqlBuilder(ctx, queryInfoService, par, setting, sessionId);
                fromTableSqlBuilder = new StringBuilder();
                fromTableSqlBuilder.AppendLine(insertSqlBuilder.ToString());
                // "+" selects the positive-direction query; the opposite pass below passes "-".
                fromTableSqlBuilder.AppendLine(builder.BuildCreditQuery("+"));
                string sql = fromTableSqlBuilder.ToString();
                // DBUtils.Execute returns the number of rows the INSERT wrote.
                billUpdateCount = DBUtils.Execute(ctx, sql);
            }
            // The "-" pass does not depend on the "+" pass. When both flags are "1", two separate
            // INSERTs run against the same bills, each with its own filter.
            if (setting.IsOppUpdate == "1")
            {
                filter = fromClause;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.OppFilter))
                {
                    // Same shape as the "+" filter, but uses OppFilter instead of ForFilter.
                    filter = string.Format(" {0} AND ({1})", fromClause, setting.OppFilter);
                }

                SqlBuilderParameter par = new SqlBuilderParameter
                {
                    SelectedFieldKeys = selectedField,
                    SelectEntityTables = selectFromTable,
                    FilterClauseWihtKey = filter
                };

                CreditSqlBuilder builder = new CreditSqlBuilder(ctx, queryInfoService, par, setting, sessionId);
                fromTableSqlBuilder = new StringBuilder();
                fromTableSqlBuilder.AppendLine(insertSqlBuilder.ToString());
                fromTableSqlBuilder.AppendLine(builder.BuildCreditQuery("-"));
                string sql = fromTableSqlBuilder.ToString();
                opUpdateCount = DBUtils.Execute(ctx, sql);
            }


            // Total rows written across both passes. This is zero when neither IsForUpdate nor
            // IsOppUpdate is "1".
            return billUpdateCount + opUpdateCount;
        }

        /// <summary>
        /// 添加查询字段
        /// </summary>
        /// <param name="info">业务对象</param>
        /// <param name="selectedField">必选字段</param>
        /// <param name="fieldKey">当前查询的字段标识</param>
        /// <param name="entityKey">当前单据体标识</param>
        public void AddSelectedField(BusinessInfo info, List<string> selectedField, string fieldKey, string entityKey)
        {
            // A key that GetField cannot resolve to a field is skipped without error.
            Field field = info.GetField(fieldKey);
            if (!ObjectUtils.IsNullOrEmpty(field))
            {
                Entity entity = info.GetField(fieldKey).Entity;
                // Header and sub-header fields are always accepted. Entry fields are accepted only
                // when their entity key equals entityKey, compared case-insensitively, so fields
                // from other entries are not mixed into the row set.
                if (entity is HeadEntity ||
                    entity is SubHeadEntity ||
                    (entity is EntryEntity && StringUtils.EqualsIgnoreCase(entity.Key, entityKey)))
                {
                    // Prevents duplicates when two setting keys name the same field.
                    if (!selectedField.Contains(fieldKey))
                    {
                        selectedField.Add(fieldKey);
                    }
                }
            }
        }

        public void UpdateTrackAndCreditBySettle()
        {

        }

        /// <summary>
        /// 数据预测回算信用额度    
        /// </summary>
        private void UpdateCredit(Context ctx, string formId, DynamicObject[] dataObjs)
        {
            // The form's single credit setting supplies every value below. Each column is
            // converted to a string with Convert.ToString.
            DynamicObject creditSetting = GetSingleCreditSetting(ctx, formId);
            //创建插件元数据
            UpdateCreditBusinessServiceMeta updateAmountBusinessServiceMeta = new UpdateCreditBusinessServiceMeta();
            updateAmountBusinessServiceMeta.Amount = Convert.ToString(creditSetting["FAMOUNT"]);
            updateAmountBusinessServiceMeta.BaseUnitID = Convert.ToString(creditSetting["FBASEUNITID"]);
            updateAmountBusinessServiceMeta.BaseUnitQty = Convert.ToString(creditSetting["FBASEUNITQTY"]);
            updateAmountBusinessServiceMeta.BillNo = Convert.ToString(creditSetting["FBILLNO"]);
            updateAmountBusinessServiceMeta.BillTypeId = Convert.ToString(creditSetting["FBILLTYPEID"]);
            // The check result starts empty and UpdateType is set to "0" for this path.
            updateAmountBusinessServiceMeta.CreditCheckResult = "";
            updateAmountBusinessServiceMeta.CreditDetailsTableName = Convert.ToString(creditSetting["FCREDETAILTABLENAME"]);
            updateAmountBusinessServiceMeta.CustId = Convert.ToString(creditSetting["FCUSTID"]);
            updateAmountBusinessServiceMeta.CustItemType = Convert.ToString(creditSetting["FCUSTITEMTYPE"]);
            updateAmountBusinessServiceMeta.CustItemId = Convert.ToString(creditSetting["FCUSTITEMID"]);
            updateAmountBusinessServiceMeta.Date = Convert.ToString(creditSetting["FDATE"]);
            updateAmountBusinessServiceMeta.IsForFilter = Convert.ToString(creditSetting["FFORFILTER"]);
            // Filter descriptions are empty LocaleValues in the current user's locale.
            updateAmountBusinessServiceMeta.IsForFilterDescription = new LocaleValue("", ctx.UserLocale.LCID);
            // The update flags are stored as the text "1"; any other value, including empty,
            // becomes false.
            updateAmountBusinessServiceMeta.IsForUpdate = Convert.ToString(creditSetting["FISFORUPDATE"]) == "1" ? true : false;
            updateAmountBusinessServiceMeta.IsOppFilter = Convert.ToString(creditSetting["FOPPFILTER"]);
            updateAmountBusinessServiceMeta.IsOppFilterDescription = new LocaleValue("", ctx.UserLocale.LCID);
            updateAmountBusinessServiceMeta.IsOppUpdate = Convert.ToString(creditSetting["FISOPPUPDATE"]) == "1" ? true : false;
            updateAmountBusinessServiceMeta.SaleDeptId = Convert.ToString(creditSetting["FDEPTID"]);
            updateAmountBusinessServiceMeta.SaleGroupId = Convert.ToString(creditSetting["FSALEGROUPID"]);
            updateAmountBusinessServiceMeta.SaleOrgId = Convert.ToString(creditSetting["FORGID"]);
            updateAmountBusinessServiceMeta.SalerId = Convert.ToString(creditSetting["FSALERID"]);
            updateAmountBusinessServiceMeta.SettleCurrId = Convert.ToString(creditSetting["FCURRENCYID"]);
            updateAmountBusinessServiceMeta.SrcType = Convert.ToString(creditSetting["FSRCTYPE"]);
            updateAmountBusinessServiceMeta.UpdateType = "0";
            updateAmountBusinessServiceMeta.Entry = Convert.ToString(creditSetting["FENTRYKEY"]);
            updateAmountBusinessServiceMeta.BizType = Convert.ToString(creditSetting["FBIZTYPE"]);
            // Class names for the update, recalculation and track-rule plugins are copied from the
            // setting as stored.
            updateAmountBusinessServiceMeta.UpdatePlugins = Convert.ToString(creditSetting["FSERVICECLASSNAME"]);
            updateAmountBusinessServiceMeta.RecalPlugins = Convert.ToString(creditSetting["FRECALCLASSNAME"]);
            updateAmountBusinessServiceMeta.TrackRulePlugins = Convert.ToString(creditSetting["FTRACKRULECLASSNAME"]);


            IMetaDataService metadataservice = ServiceHelper.GetService<IMetaDataService>();
            // The form's BusinessInfo is passed twice to InitializeContextEventArgs, alongside the
            // metadata built above and a fresh OperateOption.
            FormMetadata formMetaData = (FormMetadata)metadataservice.Load(ctx, formId, true);
            AppBusinessService.UpdateCreditAmount upCheck = new AppBusinessService.UpdateCreditAmount();
            InitializeContextEventArgs initContext = new InitializeContextEventArgs(ctx, formMetaData.BusinessInfo, formMetaData.BusinessInfo, updateAmountBusinessServiceMeta, OperateOption.Create());
            upCheck.InitializeContext(initContext);
        }

        private OperateResult ExecuteFormBusinessService(AppBusinessService.UpdateCreditAmount upCheck, ExtendedDataEntity[] dataEntities, FormBusinessService service)
        {
            Dictionary<string, object> variables = new Dictionary<string, object>();

            return new OperateResult();
        }

        #endregion

        #region  信用额度的批量批改
        /// <summary>
        /// 信用档案批改
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="doCreditArchives"></param>
        /// <returns></returns>
        public bool BatchEditCreditArchives(Context ctx, DynamicObject[] doCreditArchives)
        {
            ISaveService saveService = ServiceHelper.GetService<ISaveService>();
            IMetaDataService metadataService = ServiceHelper.GetService<IMetaDataService>();
            ILogService logService = ServiceHelper.GetService<ILogService>();
            //信用档案的主数据对象
            FormMetadata formMetaData = (FormMetadata)metadataService.Load(ctx, "CRE_CustArchives", true);
            BusinessInfo busInfo = formMetaData.BusinessInfo;
            // Saves the whole array in one call, with no operate option and an empty operation
            // argument.
            IOperationResult opResult = saveService.Save(ctx, busInfo, doCreditArchives, null, "");
            // On failure, messages from operate results and from validation errors are gathered
            // into one text.
            if (!opResult.IsSuccess)
            {
                StringBuilder sb = new StringBuilder();
                foreach (OperateResult operateResult in opResult.OperateResult)
                {
                    sb.AppendLine(operateResult.Message);
                }
                foreach (ValidationErrorInfo validationErrorInfo in opResult.ValidationErrors)
                {
                    // Each validation error is also written to the log under CRE_CreArchBatchEdit,
                    // marked as a web-client batch-edit operation.
                    LogObject logObj = new LogObject();
                    logObj.Description = validationErrorInfo.Message;
                    logObj.Environment = OperatingEnvironment.WebClient;
                    logObj.OperateName = ResManager.LoadKDString("批改", "005116030004831", SubSystemType.SCM);
                    logObj.ObjectTypeId = "CRE_CreArchBatchEdit";
                    logService.WriteLog(ctx, logObj);
                    sb.AppendLine(validationErrorInfo.Message);
                }
                // Failure is reported by throwing KDException with the combined messages, not by
                // returning false.
                throw new KDException("", ResManager.LoadKDString("信用档案批改操作失败原因:", "004114000013886", SubSystemType.SCM) + sb.ToString());
            }
            // Reached only after a successful save, so callers see true or an exception.
            return opResult.IsSuccess;

        }
        #endregion
        #region 进度条的实现

        public JSONObject GetReCalProgressValue(Context ctx)
        {
            try
            {
                // Progress is read from the cache for the current database, region "CreditRecal",
                // key "ProgressValue".
                object objJson = CacheUtil.GetCache(ctx.DBId, "CreditRecal", "ProgressValue");
                // Returns the cached value only when it is present and is a JSONObject; anything
                // else gives null.
                if (!ObjectUtils.IsNullOrEmpty(objJson) && objJson is JSONObject)
                {
                    return objJson as JSONObject;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // Any exception while reading the cache also gives null, so callers cannot tell a
                // read error from an absent progress value.
                return null;
            }

        }

        #endregion
    }
}
