/*
 * Runs a set of numbered credit-anomaly checks for a scope of organizations, an optional
 * department and one credit object or all of them, and returns one CreCheckResult per check
 * number. DetectCreAnomal first calls PackegeParam to load the credit settings and matching credit
 * archive rows into the shared CreCheckParam. It then walks the enabled check numbers, posts
 * progress to a cache, sends each number to its check method and can bulk-insert one row per
 * flagged bill. Most checks truncate and refill the work tables T_CRE_CREDITBILLALLDATA and
 * T_CRE_SRCRELATION, then use SQL to compare them with T_CRE_TRACK, write-off logs or a fresh
 * recalculation. PackageErrorInfo merges each check's flagged bills into its result. Checks also
 * write values such as isCheckAllObjectId, AllObjectId and DateTo back onto the param, and later
 * checks read them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理服务
    /// </summary>
    public class CreditCheck
    {
        /// <summary>
        /// 信用异常检查
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public Dictionary<int, CreCheckResult> DetectCreAnomal(CreCheckParam param)
        {
            //信用异常检查，检查进度返回
            SetCreCheckProcessData(param.ctx, 1, ResManager.LoadKDString("正在进行信用异常检查！", "004114030010429", SubSystemType.SCM));

            // Keyed by check number. Every enabled number that is processed ends up with an entry
            // here, which is null when the number is not one of the cases below.
            var normalCheckResult = new Dictionary<int, CreCheckResult>();
            #region 准备单据关联关系参数信息
            // Must run before any check, because every check reads param.lstSrcSettings or
            // param.ArchivesDatas, and those are filled only here.
            PackegeParam(param);
            #endregion

            #region 核心异常数据检查
            // Each key is a check number, and its value says whether that check is enabled for
            // this run.
            foreach (var item in param.DictCheckItem.Keys)
            {
                // A disabled check gets no entry in the result dictionary at all, so callers
                // cannot tell it apart from a number that was never requested.
                if (!param.DictCheckItem[item])
                    continue;

                // The second argument of each progress call is a rising rate (1, 2, 11, 23 … 90).
                // It is stored in the cache so a polling client can show how far the run has got.
                switch (item)
                {
                    case 1:
                        //上下游关联关系丢失
                        SetCreCheckProcessData(param.ctx, 2, ResManager.LoadKDString("正在检查信用单据是否存在上下游关联关系丢失！", "004114030010422", SubSystemType.SCM));
                        // The keys come from a dictionary and are therefore distinct, so this
                        // guard only keeps Add from throwing if an entry already exists.
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckCreBillRelation(param));
                        break;

                    case 2:
                        //未按信用规则更新信用额度
                        SetCreCheckProcessData(param.ctx, 11, ResManager.LoadKDString("正在检查信用单据没有按信用检查规则更新信用额度！", "004114030010423", SubSystemType.SCM));
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckCrebillByCheckRule(param));
                        break;

                    case 3:
                        //上下游客户不一致
                        SetCreCheckProcessData(param.ctx, 23, ResManager.LoadKDString("正在检查设定客户信用档案，上下游单据客户不一致，信用额度未能正确更新！", "004114030010424", SubSystemType.SCM));
                        // Checks 3 and 4 share one method. It uses seq and param.DeptId to decide
                        // which of the two actually runs, so only one of them returns findings in
                        // a given run.
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckDeferrenceCustByUpAndDownSrc(param, item));
                        break;

                    case 4:
                        //上下游客户销售部门不一致
                        SetCreCheckProcessData(param.ctx, 36, ResManager.LoadKDString("正在检查设定客户+部门信用档案，上下游单据客户和销售部门不一致，信用额度未能正确更新！",
                            "004114030010425", SubSystemType.SCM));
                        // Same method as case 3. Here seq 4 runs only when a department is set,
                        // and the comparison then also includes the sales department.
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckDeferrenceCustByUpAndDownSrc(param, item));
                        break;

                    case 5:
                        //应收核销订单占用客户不一致
                        SetCreCheckProcessData(param.ctx, 50, ResManager.LoadKDString("正在检查设定客户信用档案，应收和收款核销双方的客户是否一致！", "004114030010426", SubSystemType.SCM));
                        // Checks 5 and 6 share CheckUnCustByRecMatch. Seq 5 runs only without a
                        // department and seq 6 only with one.
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckUnCustByRecMatch(param, item));
                        break;

                    case 6:
                        //应收核销订单占用客户部门不一致
                        SetCreCheckProcessData(param.ctx, 61, ResManager.LoadKDString("正在检查设定客户+部门信用档案，应收和收款核销双方的客户+销售部门是否一致！", "004114030010427",
                            SubSystemType.SCM));
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckUnCustByRecMatch(param, item));
                        break;

                    case 7:
                        //重算日期前应收是否存在未核销
                        SetCreCheckProcessData(param.ctx, 71, ResManager.LoadKDString("正在检查信用重算日期前是否存在未核销的单据！", "004114030010428", SubSystemType.SCM));
                        // This check can lower param.DateTo to the credit start date, and that
                        // shortened value stays on the param for any later check in this loop.
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckUnMacthRecBeforeRecalDate(param));
                        break;
                    case 8:
                        //检查单据信用占用额是否和实际应占用信用一致
                        SetCreCheckProcessData(param.ctx, 81, ResManager.LoadKDString("检查单据信用占用额是否和实际应占用信用一致", "0044139030008996", SubSystemType.SCM));
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckBillCreditUse(param));
                        break;
                    case 9:
                        //检查应收勾选【暂估应收冲回模式】时，信用管理是否勾选【暂估应收与财务应收按核销关系处理信用占用】
                        SetCreCheckProcessData(param.ctx, 90, ResManager.LoadKDString("检查应收勾选【暂估应收冲回模式】时，信用管理是否勾选【暂估应收与财务应收按核销关系处理信用占用】", "0044139030010053", SubSystemType.SCM));
                        if (!normalCheckResult.ContainsKey(item))
                            normalCheckResult.Add(item, CheckRecBillAndCreditParam(param));
                        break;

                    // Unknown numbers do nothing here, and the null added just below becomes their
                    // result.
                    default:
                        break;
                }

                // Guarantees a key for every enabled number, even when no case produced a result.
                if (!normalCheckResult.ContainsKey(item))
                    normalCheckResult.Add(item, null);

                // The rows are stored so that later automatic checks can still read this run's
                // findings after the program restarts.
                if (param.IsWriteDatabase)
                {
                    //将检查结果写入到信用异常检查，用于后续自动检查，防止程序重启后丢失之前检查结果
                    DataTable errlogEntities = PackageCREErrResultDataTable();
                    //将检查信用异常数据，写入到数据库
                    foreach (var seq in normalCheckResult.Keys.Where(k => k == item))
                    {
                        CreCheckResult checkResult = normalCheckResult[seq];
                        // Null results, from unknown check numbers, contribute no rows.
                        if (checkResult == null)
                            continue;
                        // Only ResultDetailData is written. Checks that report through
                        // DictErrorBillNo or IsPass alone, such as 2 and 9, produce no rows here.
                        List<CRECheckResultDetail> resultDetails = checkResult.ResultDetailData;

                        foreach (var reDetail in resultDetails)
                        {
                            DataRow dr = errlogEntities.NewRow();
                            // FID carries the run id, so every row from this run shares it and can
                            // be selected together later.
                            dr["FID"] = param.GId;
                            // Each row gets its own key: a new GUID with the hyphens removed,
                            // which leaves 32 hexadecimal characters.
                            dr["FENTRYID"] = Guid.NewGuid().ToString().Replace("-", "");
                            dr["FBILLFORMID"] = reDetail.BillFormId;
                            dr["FBILLID"] = reDetail.BillId;
                            dr["FBILLNO"] = reDetail.BillNo;
                            dr["FBILLDATE"] = reDetail.BillDate;
                            // No user is recorded, so the user column is fixed at 0.
                            dr["FUSERID"] = 0;
                            // The check number is stored as the error type, so a reader can tell
                            // which check flagged the bill.
                            dr["FERRTYPE"] = seq;
                            errlogEntities.Rows.Add(dr);
                        }
                    }
                    //批量插入信用异常检查结果
                    if (errlogEntities.Rows.Count > 0)
                        DBUtils.BulkInserts(param.ctx, errlogEntities);
                }
            }
            #endregion

            return normalCheckResult;
        }

        /// <summary>
        /// 封装信用异常检查结果表结构
        /// </summary>
        /// <returns></returns>
        public DataTable PackageCREErrResultDataTable()
        {
            // Defines the in-memory shape of the auto-check detail rows. The column names and
            // types must match the fields DetectCreAnomal sets on each row before BulkInserts
            // runs.
            DataTable dt = new DataTable("T_CRE_AUTOCHECKDATADETAIL");
            DataColumn dc = new DataColumn();
            dc.ColumnName = "FID";
            dc.DataType = typeof(string);
            dt.Columns.Add(dc);
            dc = new DataColumn();
            dc.ColumnName = "FENTRYID";
            dc.DataType = typeof(string);
            dt.Columns.Add(dc);
            dc = new DataColumn();
            dc.ColumnName = "FBILLFORMID";
            dc.DataType = typeof(string);
            dt.Columns.Add(dc);
            dc = new DataColumn();
            dc.ColumnName = "FBILLID";
            // Bill ids are typed long, matching the Convert.ToInt64 that PackageErrorInfo applies
            // when it builds CRECheckResultDetail.BillId.
            dc.DataType = typeof(long);
            dt.Columns.Add(dc);
            dc = new DataColumn();
            dc.ColumnName = "FBILLNO";
            dc.DataType = typeof(string);
            dt.Columns.Add(dc);
            dc = new DataColumn();
            dc.ColumnName = "FBILLDATE";
            dc.DataType = typeof(DateTime);
            dt.Columns.Add(dc);
            dc = new DataColumn();
            dc.ColumnName = "FUSERID";
            dc.DataType = typeof(long);
            dt.Columns.Add(dc);
            dc = new DataColumn();
            dc.ColumnName = "FERRTYPE";
            // Typed as string even though DetectCreAnomal assigns the numeric check number.
            dc.DataType = typeof(string);
            dt.Columns.Add(dc);
            return dt;
        }

        /// <summary>
        /// 准备数据
        /// </summary>
        /// <param name="param"></param>
        private void PackegeParam(CreCheckParam param)
        {
            // Loads every bill form configured in credit settings. Each check later loops over or
            // searches this list.
            CreditService creService = new CreditService();
            //信用设置里面的所有来源单据类型
            param.lstSrcSettings = creService.ReadCreditSetting(param.ctx);

            //构建信用档案查询过滤条件
            string strFilter = "";
            // The organization list is passed through ToIdList, so every entry must parse as a
            // long before it reaches the SQL text.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.OrgIds))
            {
                // Each fragment starts with " AND", so the finished string can be appended
                // straight after the fixed WHERE clause. For example, OrgIds "100,200" with
                // ObjectId 5 gives " AND t1.FORGID in (100,200)  AND t2.FMASTERID=5 ".
                strFilter = string.Format("{0} AND t1.FORGID in ({1})", strFilter, ToIdList(param.OrgIds));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.DeptId))
            {
                // The department id is written straight into the filter text.
                strFilter = string.Format("{0} AND t1.FDEPTID={1}", strFilter, param.DeptId);
            }
            //信用对象不为指定，计算全部对象的信用
            if (param.ObjectId != 0)
            {
                //--信用对象，客户，物料即销售组织
                strFilter = string.Format(" {0} AND t2.FMASTERID={1} ", strFilter, param.ObjectId);
            }

            //取得信用档案数据
            string sqlArchives = $@"
SELECT t1.FBILLFORMID,t1.FCTRLSCOPE,t1.FARCHIVEENTRYID,t1.FORGID,t1.FDEPTID,t1.FOBJECTTYPE,t1.FOBJECTID,t1.FCREDITSTATUS,t1.FBILLTYPEID,t1.FCHECKPOINT 
FROM v_CRE_CreditObjectInfo t1 
join V_CRE_ITEMCLASSDOC t2 on t1.FOBJECTID = t2.FITEMID
WHERE t1.FOBJECTTYPE=@FOBJECTTYPE
 and t1.FUPDATECREDITAMOUNT = '1' {strFilter} ";
            // The object type goes in as a bound parameter, while the other filters above are
            // inlined as text.
            SqlParam objectTypeParam = new SqlParam("@FOBJECTTYPE", KDDbType.String, param.ObjectType);
            // Each returned row carries FBILLFORMID and FOBJECTID. The checks group these rows by
            // bill form to build param.AllObjectId whenever ObjectId is 0.
            param.ArchivesDatas = DBUtils.ExecuteDynamicObject(param.ctx, sqlArchives, null, null, CommandType.Text, objectTypeParam);
        }


        #region 检查核心方法

        /// <summary>
        ///核心异常数据检查 1:上下游关联关系丢失
        /// </summary>
        /// <returns></returns>
        private CreCheckResult CheckCreBillRelation(CreCheckParam param)
        {
            // One result is shared across all credit bill forms, so findings for every form
            // accumulate in the same dictionaries.
            CreCheckResult result = new CreCheckResult();
            //上下游数据回写检查
            try
            {
                // Each configured credit bill form is checked on its own, and CheckTrack refills
                // the work tables for that form.
                foreach (var setting in param.lstSrcSettings)
                {
                    //ObjectId为0检查所有信用对象
                    if (param.ObjectId == 0)
                    {
                        // Once set, the all-objects flag stays true on the param, and later checks
                        // and GetUserSetFilter read it.
                        param.isCheckAllObjectId = true;
                        // The object list is rebuilt for each form from the archive rows of that
                        // form only. For example, archive rows for one form with objects 11 and 12
                        // give "11,12".
                        var lstObjectId = param.ArchivesDatas.Where(p => Convert.ToString(p["FBILLFORMID"]) == setting.BillFormId)
                                                     .Select(p => Convert.ToInt64(p["FOBJECTID"]))
                                                     .ToList();
                        // Falls back to "0" when no archive uses this form, so the IN lists built
                        // from AllObjectId are never empty.
                        param.AllObjectId = lstObjectId.Count > 0 ? String.Join<Int64>(",", lstObjectId) : "0";
                    }
                    //检查当前单据
                    CheckTrack(param, setting.BillFormId, result);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop over forms. The error is logged, and findings
                // gathered before the failure are still returned.
                Logger.Error("CRE", ex.Message, ex);

            }
            return result;
        }

        /// <summary>
        /// track检查
        /// </summary>
        /// <param name="param"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private CreCheckResult CheckTrack(CreCheckParam param, string formId, CreCheckResult result)
        {
            // All statements collected here run together through ExecuteSqlArray, which clears the
            // list afterwards.
            var sqlCollections = new List<string>();
            string sql = string.Empty;
            //信用设置所有来源单据
            List<CreditSetting> srccreditsettings = param.lstSrcSettings;
            //当前单据
            CreditSetting setting = srccreditsettings.Where(p => p.BillFormId == formId).FirstOrDefault();
            //取得当前单据对应表头表体
            var service = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            // Business metadata of the form being checked. It supplies the header table name and
            // the link table of its entry entity.
            var info = (service.Load(param.ctx, setting.BillFormId) as FormMetadata).BusinessInfo;

            //构建信用单据数据
            BuildCreditBillDataSql(setting, param, info);

            // Empty when the form has no link entity for the configured entry entity. In that case
            // only the no-source checks further down can run.
            string lkTable = GetLKTableName(info, param.ctx, setting.EntryEntityKey);
            string entityTable = info.RootTable.Entity.TableName;
            // The relation table is cleared first so rows left over from a previously checked form
            // cannot be mistaken for this form's links.
            sql = $@"TRUNCATE TABLE T_CRE_SRCRELATION";
            sqlCollections.Add(sql);
            // The object filter uses the aliases TC, TE and TDEPT from the insert below. For
            // department, group customer, saler and sale group, an empty id list still requires
            // the field to be set (> 0).
            string custfilter = "";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.ObjectType))
            {
                // The object type is upper-cased here, so this match ignores case, unlike the
                // case-sensitive switches in GetUserSetFilter and CheckUnMacthRecBeforeRecalDate.
                switch (param.ObjectType.ToUpperInvariant())
                {
                    case "BD_CUSTOMER":
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.AllObjectId))
                            custfilter = $@" AND TC.FMASTERID IN ({param.AllObjectId}) ";
                        break;
                    case "ORG_ORGANIZATIONS":
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.AllObjectId))
                            custfilter = $@" AND TE.FORGID IN ({param.AllObjectId}) ";
                        break;
                    case "BD_DEPARTMENT":
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.AllObjectId))
                            custfilter = $@" AND TDEPT.FMASTERID IN ({param.AllObjectId}) ";
                        else
                            custfilter = $@" AND TDEPT.FMASTERID > 0 ";
                        break;
                    case "BD_GROUPCUSTOMER":
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.AllObjectId))
                            custfilter = $@" AND TC.FGROUPCUSTID IN ({param.AllObjectId}) ";
                        else
                            custfilter = $@" AND TC.FGROUPCUSTID > 0 ";
                        break;
                    case "BD_SALER":
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.AllObjectId))
                            custfilter = $@" AND TE.FSALERID IN ({param.AllObjectId}) ";
                        else
                            custfilter = $@" AND TE.FSALERID > 0 ";
                        break;
                    case "BD_SALEGROUP":
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.AllObjectId))
                            custfilter = $@" AND TE.FSALEGROUPID IN ({param.AllObjectId}) ";
                        else
                            custfilter = $@" AND TE.FSALEGROUPID > 0 ";
                        break;
                }
            }
            // Without a link table there are no upstream links to record, so no relation rows are
            // inserted for this form.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(lkTable))
            {
                // Writes one relation row per link row of each staged entry. The source form is
                // resolved from the source table name through T_BF_TABLEDEFINE, and the unit price
                // is credit amount divided by base quantity to 10 decimals, so 300 over 4 gives
                // 75. Rows with zero quantity are left out so the division never sees zero.
                sql = string.Format(
@"INSERT INTO T_CRE_SRCRELATION(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FSESSIONID)
SELECT newid(),te.FBillId,te.FEntryId,td.FFormId as FSrcFormId,tlk.FSBILLID,tlk.FSID as FSrcEntryId,te.FBaseUnitQty AS FBaseUnitQty,CONVERT(decimal(23,10),te.FBILLCREDITAMOUNT / te.FBaseUnitQty) as fprice,'{0}'
FROM {1} te 
join {2} tlk on te.FENTRYID = tlk.FENTRYID       
join T_BF_TABLEDEFINE td on tlk.FSTableName = td.FTableNumber   
left join t_bd_customer tc on te.fcustid = tc.fcustid
left join t_bd_department tdept on te.fdeptid = tdept.fdeptid
WHERE te.FBaseUnitQty <> 0 {3}"
                , param.GId
                , "T_CRE_CREDITBILLALLDATA"
                , lkTable, custfilter
                );
                sqlCollections.Add(sql);
            }

            //执行SQL
            ExecuteSqlArray(param.ctx, ref sqlCollections);

            #region 处理因无下游单据关系或单据关系为维护而漏检情形
            // Runs before the link-table early return, so forms without a link table still get
            // their untracked entries reported. It also flags or deletes return- and
            // consignment-related relation rows before the upstream comparison below.
            CheckTrackWithNoSrcOrOther(param, setting, result, entityTable, lkTable);
            #endregion

            // With no link table, no relation rows exist, so the upstream comparison is skipped.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lkTable))
            {
                return result;
            }


            //下游数据回写
            sql = string.Format(
@"SELECT distinct t1.FSRCFORMID as FSrcFormId
FROM T_CRE_SRCRELATION t1   
join  T_CRE_CREDITBILLSET ts on t1.FSRCFORMID = ts.FBillFormId 
WHERE t1.FFLAG<>'N' "
, formId);
            DynamicObjectCollection dyncol = DBUtils.ExecuteDynamicObject(param.ctx, sql);
            foreach (DynamicObject srcform in dyncol)
            {
                string srcformId = Convert.ToString(srcform["FSrcFormId"]);
                // A form linked to itself is not treated as an upstream credit bill.
                if (srcformId == setting.BillFormId)
                {
                    continue;
                }

                //寄售结算单，只有退货才认为是其下游单据
                if (StringUtils.EqualsIgnoreCase(srcformId, "SAL_ConsignmentSettle")
                    && StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_OUTSTOCK"))
                {
                    continue;
                }
                if (StringUtils.EqualsIgnoreCase(srcformId, "SAL_ConsignmentSettle")
                    && StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_RETURNSTOCK"))
                {
                    continue;
                }

                // Only sources that appear in credit settings can be checked, because their
                // entry-id column in T_CRE_TRACK comes from the setting.
                CreditSetting srcsetting = srccreditsettings.Where(p => p.BillFormId == srcformId).FirstOrDefault();

                if (!ObjectUtils.IsNullOrEmpty(srcsetting))
                {
                    // Reports this form's bills whose link to that source entry has no matching
                    // T_CRE_TRACK pair.
                    GetErrorInfoWithSrc(result, srcsetting, param, setting);
                }
            }

            // Second pass for sources that are not credit bills. Each one is traced one more level
            // upstream, so that a credit bill reached through an intermediate form is still
            // checked.
            sql = "SELECT DISTINCT FSRCFORMID FROM T_CRE_SRCRELATION WHERE FSRCFORMID NOT IN (SELECT FBILLFORMID FROM T_CRE_CREDITBILLSET )";
            dyncol = DBUtils.ExecuteDynamicObject(param.ctx, sql);
            if (!ObjectUtils.IsNullOrEmpty(dyncol) && dyncol.Count > 0)
            {
                foreach(DynamicObject seInfo in dyncol )
                {
                    string srcFormId = Convert.ToString(seInfo["FSRCFORMID"]);
                    // Level 0 holds the direct links. The insert below writes level 1 from them,
                    // and only these two levels are traced.
                    int level = 1;
                    var service_MetaData = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
                    FormMetadata meta = service_MetaData.Load(param.ctx, srcFormId) as FormMetadata;
                    //取得入口实体key
                    string entityKey_1 = GetEntryEntityKey(meta, srcFormId, srccreditsettings);
                    //取得源单lk表
                    string lktable_sr = GetSourceLkTableName(meta, entityKey_1);
                    string fkKey_s = meta.BusinessInfo.GetForm().PkFieldName;
                    // Forms with no link entity have no further upstream, so they are not traced.
                    if (meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count != 0)
                    {
                        Entity entity = meta.BusinessInfo.GetEntity(meta.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey);
                        string pkey = entity.EntryPkFieldName;
                        // When the link hangs off a header or subheader entity, link rows are
                        // keyed by the form's primary key instead of an entry key, so the join
                        // column changes.
                        if (entity is HeadEntity || entity is SubHeadEntity)
                        {
                            pkey = fkKey_s;
                        }

                        // Collects the current form's bills that link to this non-credit
                        // intermediate form.
                        sql = $@"SELECT distinct t1.FBILLID as FBILLID
FROM T_CRE_SRCRELATION t1  WHERE t1.FFLAG<>'N'  AND t1.FSRCFORMID = '{srcFormId}'  ";
                        DynamicObjectCollection dyncol_1 = DBUtils.ExecuteDynamicObject(param.ctx, sql);
                        if (!ObjectUtils.IsNullOrEmpty(dyncol_1) && dyncol_1.Count > 0)
                        {
                            var billIdFilter = new List<string>();
                            foreach (DynamicObject billInfo in dyncol_1)
                            {
                                billIdFilter.Add(Convert.ToString(billInfo["FBILLID"]));
                            }

                            //对id进行分组
                            int count = billIdFilter.Count();
                            // The bill ids go in as one table-valued parameter that fn_StrSplit
                            // splits, with the id count given as a cardinality hint, instead of
                            // being inlined in the SQL.
                            string billidfilter = $@"(select /*+ cardinality(ss {count.ToString()})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)";
                            // Copies each level-0 row to level 1 with the same bill, entry,
                            // quantity and price, but replaces the source with the intermediate
                            // form's own source from its link table. If there is no further link,
                            // the form becomes ' ' and the ids '0'. New rows are flagged 'A'.
                            sql = $@"INSERT INTO T_CRE_SRCRELATION(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FFLAG)
                SELECT newid(),t1.FBillID,t1.FEntryId, ISNULL(td.FFormId,' ') as FSrcFormId,ISNULL(t21.FSbillid,'0'),ISNULL(t21.FSid,'0'),t1.FBASEUNITQTY,t1.FPrice,{level} ,'A'
 FROM T_CRE_SRCRELATION t1 
 inner join {billidfilter} tmp on t1.FBillID=tmp.FID
 left join {lktable_sr} t21 on t1.FSRCENTRYID=t21.{pkey}
 left join T_BF_TABLEDEFINE td on t21.FSTableName = td.FTableNumber
 WHERE t1.FLevel={level -1} AND t1.FSRCFORMID='{srcFormId}' AND t1.FFLAG <> 'N'";

                            SqlParam param1 = new SqlParam("@FID", KDDbType.udt_inttable, billIdFilter.ToArray());
                            DBUtils.Execute(param.ctx, sql, param1);

                            //入口实体,过滤层次上的数据
                            int count1 = billIdFilter.Count();
                            // Rebuilds the same id filter and parameter for the lookup of level-1
                            // source forms.
                            string billidfilter1 = $@"(select /*+ cardinality(ss {count1.ToString()})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)";
                            sql = $@"SELECT distinct t1.FSRCFORMID as FSrcFormId
FROM T_CRE_SRCRELATION t1  
inner join {billidfilter1} tmp on t1.FBILLID=tmp.FID
WHERE FLevel = {level}";
                            // Distinct upstream forms reached through the intermediate form,
                            // limited to the bills collected above.
                            dyncol_1 = DBUtils.ExecuteDynamicObject(param.ctx, sql, null, null, CommandType.Text, param1);
                            if (!ObjectUtils.IsNullOrEmpty(dyncol_1) && dyncol_1.Count > 0)
                            {
                                foreach (DynamicObject billInfo in dyncol_1)
                                {
                                    string firstsrcFormId = Convert.ToString(billInfo["FSRCFORMID"]);
                                    //去掉当前检查单据类型
                                    if (firstsrcFormId == setting.BillFormId)
                                    {
                                        continue;
                                    }
                                    CreditSetting srcsetting = srccreditsettings.Where(p => p.BillFormId == firstsrcFormId).FirstOrDefault();
                                    if (!ObjectUtils.IsNullOrEmpty(srcsetting))
                                    {
                                        // GetErrorInfoWithSrc matches rows whose FSRCFORMID is the
                                        // credit form, which now includes the level-1 rows whose
                                        // source entry is the credit bill two steps up.
                                        GetErrorInfoWithSrc(result, srcsetting, param, setting);
                                    }
                                }
                            }
                        }  
                    }
                }
            }
            //清除本次处理数据
            sql = $@"TRUNCATE TABLE T_CRE_SRCRELATION";
            // Leaves the relation table empty for the next form or check.
            DBUtils.Execute(param.ctx, sql);
            return result;
        }

        /// <summary>
        /// 获取源单rtable
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private string GetSourceLkTableName(FormMetadata meta, string entityKey)
        {
            // Returns the first link entity of the form whose parent entity key matches, ignoring
            // case, and which has write-back field keys. It returns an empty string when none
            // qualifies. GetLKTableName below does the same lookup without the write-back
            // requirement.
            var lktable = "";
            if (ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) ||
                                              meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return lktable;
            }
            foreach (LinkEntity linkentry in meta.BusinessInfo.GetForm().LinkSet.LinkEntitys)
            {
                if (StringUtils.EqualsIgnoreCase(linkentry.ParentEntityKey, entityKey)
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(linkentry.WriteBackFieldKeys))
                {
                    lktable = linkentry.TableName;
                    break;
                }
                else
                {
                    continue;
                }
            }
            return lktable;
        }

        /// <summary>
        /// 取得单据入口实体
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="srcformId"></param>
        /// <param name="creditsettings"></param>
        /// <returns></returns>
        private string GetEntryEntityKey(FormMetadata meta, string srcformId, List<CreditSetting> creditsettings)
        {
            // Stays empty when the form is not in credit settings and has no link entities.
            // GetSourceLkTableName then finds no match.
            var entryEntityKey = "";
            //信用设置里维护了入口实例，以此为准
            CreditSetting setting = creditsettings.Find(p => p.BillFormId == srcformId);
            if (!ObjectUtils.IsNullOrEmpty(setting))
            {
                // A configured entry entity overrides the metadata, even if that value is blank.
                entryEntityKey = setting.EntryEntityKey;
            }
            else
            {
                if (!ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) &&
                               meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count > 0)
                {
                    entryEntityKey = meta.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey;
                }
            }
            return entryEntityKey;
        }

        /// <summary>
        /// 整理信用异常数据
        /// </summary>
        /// <param name="result"></param>
        /// <param name="srcsetting"></param>
        /// <param name="param"></param>
        /// <param name="setting"></param>
        private void GetErrorInfoWithSrc(CreCheckResult result, CreditSetting srcsetting, CreCheckParam param, CreditSetting setting)
        {
            // Loads the checked form's metadata again to get its header table, which supplies the
            // bill number, date and organization columns.
            var service = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            BusinessInfo info = (service.Load(param.ctx, setting.BillFormId) as FormMetadata).BusinessInfo;
            string entityTable = info.RootTable.Entity.TableName;
            // Flags relation rows from this source form where T_CRE_TRACK has no row pairing the
            // source entry (in the source's entry-id column) with this entry (in this form's
            // column). It skips source bills listed in T_CRE_CLEANCREUSEBILLINFO and rows flagged
            // 'N'. Column names come from the checked form's setting so PackageErrorInfo can read
            // them by the same keys.
            string errBillsSql = $@"SELECT B.FBILLID AS FBILLID,A.{setting.BillNoFieldKey},A.{setting.DateFieldKey},A.{setting.SaleOrgIdFieldKey} FROM {entityTable} A 
INNER JOIN T_CRE_SRCRELATION  B  ON A.FID=B.FBILLID 
WHERE B.FSRCFORMID='{srcsetting.BillFormId}'
          AND  not exists (SELECT 1 FROM T_CRE_TRACK  WHERE {srcsetting.EntryIdField}=B.FSRCENTRYID AND {setting.EntryIdField}=B.FENTRYID)
          AND  not exists (SELECT 1 FROM T_CRE_CLEANCREUSEBILLINFO WHERE FBILLID=B.FSRCBILLID AND FBILLFORMID='{srcsetting.BillFormId}')  
          AND  B.FFLAG <> 'N'
                   ";
            var errBills = DBUtils.ExecuteDynamicObject(param.ctx, errBillsSql);
            // Findings are filed under the checked form, not the source form.
            PackageErrorInfo(result, setting.BillFormId, errBills, setting);
        }

        /// <summary>
        ///处理因无下游单据关系或单据关系维护而漏检情形
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setting"></param>
        /// <param name="result"></param>
        private void CheckTrackWithNoSrcOrOther(CreCheckParam param, CreditSetting setting, CreCheckResult result, string rootTable, string lkTable)
        {
            // Prepares the relation table per form type, and reports staged entries that have no
            // track record at all when there is no upstream link to compare against.
            string sql = string.Empty;
            // The dialect MERGE statements need a trailing semicolon on SQL Server. Other databases
            // get none.
            string scheck = param.ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "";
            //当前检查单据信用追踪相关联信用单据无关系维护来源的情形
            if (StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_RETURNNOTICE")
                || StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_RETURNSTOCK"))
            {
                //检查记录依赖的基础数据是否已经更新，直接先清除上一单位数据记录
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCRELATION LT USING (SELECT FID
FROM T_CRE_SRCRELATION 
WHERE FSRCFORMID = 'SAL_OUTSTOCK' AND FSESSIONID='{param.GId}' ) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' {scheck}";
                // Each MERGE runs on its own straight away, so the flags are in place before
                // CheckTrack reads the relation table.
                DBUtils.Execute(param.ctx, sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCRELATION LT USING (SELECT T1.FID
FROM T_CRE_SRCRELATION T1
JOIN T_SAL_ORDER T2 ON T1.FSRCBILLID = T2.FID
JOIN T_SAL_ORDERENTRY T2E ON T1.FSRCENTRYID = T2E.FENTRYID
WHERE T1.FSRCFORMID = 'SAL_SaleOrder' AND T1.FSESSIONID='{param.GId}' AND T2.FBUSINESSTYPE<>'RETURNSO' AND T2E.FBASEUNITQTY > 0 ) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' {scheck}";
                DBUtils.Execute(param.ctx, sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCRELATION LT USING (SELECT FID
FROM T_CRE_SRCRELATION 
WHERE FSRCFORMID = '{"SAL_DELIVERYNOTICE"}' AND FSESSIONID='{param.GId}') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' {scheck}";
                DBUtils.Execute(param.ctx, sql);
            }
            // Used when the form has no link table, and always for the two return forms. Every
            // staged entry of this session with no row in T_CRE_TRACK under the form's entry-id
            // column is reported.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lkTable)
                || StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_RETURNNOTICE")
                || StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_RETURNSTOCK"))
            {
                // Without an entry-id column T_CRE_TRACK cannot be queried for this form, so
                // nothing is reported.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.EntryIdField))
                    return;

                sql = $@"SELECT A.FID AS FBILLID,B.FBILLFORMID,A.{setting.BillNoFieldKey},A.{setting.DateFieldKey},A.{setting.SaleOrgIdFieldKey} FROM {rootTable} A 
INNER JOIN T_CRE_CREDITBILLALLDATA  B  ON A.FID=B.FBILLID 
WHERE B.FSESSIONID='{param.GId}' AND NOT EXISTS (SELECT 1 FROM T_CRE_TRACK  WHERE {setting.EntryIdField}=B.FENTRYID)
                   ";
                var errBills = DBUtils.ExecuteDynamicObject(param.ctx, sql);
                PackageErrorInfo(result, setting.BillFormId, errBills, setting);
            }
            //寄售结算单对应退货的情形处理
            else if (StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_ConsignmentSettle"))
            {
                sql = $@"SELECT A.FID AS FBILLID,B.FBILLFORMID,A.{setting.BillNoFieldKey},A.{setting.DateFieldKey},A.{setting.SaleOrgIdFieldKey} FROM {rootTable} A INNER JOIN T_CRE_CREDITBILLALLDATA  B  ON A.FID=B.FBILLID
JOIN T_SAL_CONSIGSETTENTRYROW trow ON B.FEntryId=trow.FEntryId and trow.FSETTLETYPE='RETURN'
WHERE B.FSESSIONID='{param.GId}' AND NOT EXISTS (SELECT 1 FROM T_CRE_TRACK  WHERE {setting.EntryIdField}=B.FENTRYID)
                   ";
                var errBills = DBUtils.ExecuteDynamicObject(param.ctx, sql);
                PackageErrorInfo(result, setting.BillFormId, errBills, setting);

                // Removes this session's relation rows for the RETURN entries just checked, so the
                // upstream comparison in CheckTrack does not check them again.
                sql = $@"DELETE  FROM {"T_CRE_SRCRELATION"}  WHERE FSESSIONID='{param.GId}' AND EXISTS(SELECT 1 FROM T_SAL_CONSIGSETTENTRYROW trow  where {"T_CRE_SRCRELATION"}.FEntryId=trow.FEntryId and trow.FSETTLETYPE='RETURN')";
                DBUtils.Execute(param.ctx, sql);
            }
            else if (StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_DELIVERYNOTICE")
                    || StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_OUTSTOCK"))
            {
                // 清除订单配货队列的情形
                sql = $@"MERGE INTO T_CRE_SRCRELATION LT USING (SELECT FID
FROM T_CRE_SRCRELATION 
WHERE FSRCFORMID = '{"SAL_SaleOrder"}' AND FSESSIONID='{param.GId}' 
    AND (FSRCENTRYID IN (SELECT FSID FROM T_SAL_RETURNSTOCKENTRY_LK WHERE FSTABLENAME = 'T_SAL_ORDERENTRY')  
            OR FSRCENTRYID IN (SELECT FSID FROM T_SAL_RETURNNOTICEENTRY_LK WHERE FSTABLENAME = 'T_SAL_ORDERENTRY')  )
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' {scheck}";
                DBUtils.Execute(param.ctx, sql);
            }
        }


        /// <summary>
        ///核心异常数据检查 3:CheckDeferrenceCustByUpAndDownSrc 
        /// </summary>
        /// <returns></returns>
        private CreCheckResult CheckDeferrenceCustByUpAndDownSrc(CreCheckParam param, int seq)
        {
            // Each credit bill form is checked on its own. Errors from any form are logged and end
            // the loop, leaving the findings gathered so far.
            CreCheckResult result = new CreCheckResult();
            // Check 3 is the customer-only variant and check 4 the customer-plus-department
            // variant, so the one that does not fit the presence of a department returns an empty,
            // passing result.
            if (param.DeptId != 0 && seq == 3)
                return result;
            if (param.DeptId == 0 && seq == 4)
                return result;

            //检查客户信用档案
            if (StringUtils.EqualsIgnoreCase(param.ObjectType, "BD_Customer"))
            {
                try
                {
                    foreach (var setting in param.lstSrcSettings)
                    {
                        //单据上存在客户，情形下才检查
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.CustIdFieldKey))
                            continue;

                        //ObjectId为0检查所有客户
                        if (param.ObjectId == 0)
                        {
                            param.isCheckAllObjectId = true;
                            // Same per-form object list as in CheckCreBillRelation.
                            // GetUserSetFilter reads it while the staged rows are built.
                            var lstObjectId = param.ArchivesDatas.Where(p => Convert.ToString(p["FBILLFORMID"]) == setting.BillFormId)
                                                         .Select(p => Convert.ToInt64(p["FOBJECTID"]))
                                                         .ToList();
                            param.AllObjectId = lstObjectId.Count > 0 ? String.Join<Int64>(",", lstObjectId) : "0";
                        }

                        //准备上下游单据数据校验需要的中间临时结果集
                        List<string> sqlArray = new List<string>();
                        string sql = "";
                        //为了优化数据切换，创建表先进行一次清空操作
                        sqlArray.Add(string.Format(@"TRUNCATE TABLE {0}", "T_CRE_CREDITBILLALLDATA"));
                        ExecuteSqlArray(param.ctx, ref sqlArray);
                        var service = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
                        BusinessInfo info = (service.Load(param.ctx, setting.BillFormId) as FormMetadata).BusinessInfo;
                        //构建信用单据数据
                        BuildCreditBillDataSql(setting, param, info);
                        string lkTable = GetLKTableName(info, param.ctx, setting.EntryEntityKey);
                        string entityTable = info.RootTable.Entity.TableName;
                        // Needs both a header table and a link table. Forms without upstream links
                        // have nothing to compare.
                        if (!ObjectUtils.IsNullOrEmpty(entityTable) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(lkTable))
                        {
                            sql = $@"TRUNCATE TABLE T_CRE_SRCRELATION";
                            sqlArray.Add(sql);
                            // Unlike CheckTrack, this insert sets no session id and applies no
                            // object filter. Only the staged rows limit the scope.
                            sql = string.Format(@"INSERT INTO T_CRE_SRCRELATION(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE)
SELECT newid(),te.FBillId,te.FEntryId,td.FFormId as FSrcFormId,tlk.FSBILLID,tlk.FSID as FSrcEntryId,te.FBaseUnitQty AS FBaseUnitQty,CONVERT(decimal(23,10),te.FBILLCREDITAMOUNT / te.FBaseUnitQty) as fprice
FROM {0} te 
join {1} tlk on te.FENTRYID = tlk.FENTRYID       
join T_BF_TABLEDEFINE td on tlk.FSTableName = td.FTableNumber   
WHERE te.FBaseUnitQty <> 0 "
                                    , "T_CRE_CREDITBILLALLDATA"
                                    , lkTable);
                            sqlArray.Add(sql);

                            //执行SQL
                            ExecuteSqlArray(param.ctx, ref sqlArray);

                            //下游数据回写
                            sql = @"SELECT distinct t1.FSRCFORMID as FSrcFormId
FROM T_CRE_SRCRELATION t1   
join  T_CRE_CREDITBILLSET ts on t1.FSRCFORMID = ts.FBillFormId 
WHERE t1.FFLAG<>'N' ";
                            DynamicObjectCollection dyncol = DBUtils.ExecuteDynamicObject(param.ctx, sql);


                            foreach (DynamicObject srcform in dyncol)
                            {
                                string srcformId = Convert.ToString(srcform["FSrcFormId"]);

                                //去掉当前检查单据类型
                                if (srcformId == setting.BillFormId)
                                {
                                    continue;
                                }

                                //寄售结算单，只有退货才认为是其下游单据
                                if (StringUtils.EqualsIgnoreCase(srcformId, "SAL_ConsignmentSettle")
                                    && StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_OUTSTOCK"))
                                {
                                    continue;
                                }
                                if (StringUtils.EqualsIgnoreCase(srcformId, "SAL_ConsignmentSettle")
                                    && StringUtils.EqualsIgnoreCase(setting.BillFormId, "SAL_RETURNSTOCK"))
                                {
                                    continue;
                                }

                                CreditSetting srcsetting = param.lstSrcSettings.Where(p => p.BillFormId == srcformId).FirstOrDefault();
                                if (!ObjectUtils.IsNullOrEmpty(srcsetting))
                                {
                                    var informetadataservice = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
                                    // The name ends up holding the source form's header table,
                                    // which the query joins as SRT to read the source customer,
                                    // department and bill type.
                                    BusinessInfo srcinfo = (informetadataservice.Load(param.ctx, srcformId) as FormMetadata).BusinessInfo;
                                    string lkTableName = srcinfo.RootTable.Entity.TableName;

                                    // Compares each bill's staged customer with its source bill's
                                    // customer by master id, so 101 versus 202 is a mismatch only
                                    // if their FMASTERID values differ. When a department is set,
                                    // a different source department is also reported. The
                                    // bill-type join limits sources to bills of this source form.
                                    sql = $@"SELECT DISTINCT ST.FBILLID,RT.{setting.BillNoFieldKey},RT.{setting.DateFieldKey},RT.{setting.SaleOrgIdFieldKey} FROM {entityTable} RT INNER JOIN  T_CRE_SRCRELATION ST ON RT.FID=ST.FBILLID
INNER JOIN  {lkTableName}   SRT ON SRT.FID=ST.FSRCBILLID
INNER JOIN T_BAS_BILLTYPE  TMO ON TMO.FBILLTYPEID=SRT.{srcsetting.BillTypeIdFieldKey} AND TMO.FBILLFORMID='{srcsetting.BillFormId}' 
INNER JOIN {"T_CRE_CREDITBILLALLDATA"}  CBD ON CBD.FBILLID=RT.FID
INNER JOIN T_BD_CUSTOMER TCA ON CBD.FCUSTID=TCA.FCUSTID
INNER JOIN T_BD_CUSTOMER TCB ON SRT.{srcsetting.CustIdFieldKey}=TCB.FCUSTID
WHERE TMO.FBILLFORMID=ST.FSRCFORMID AND (TCA.FMASTERID <> TCB.FMASTERID {(param.DeptId > 0 ? $" OR SRT.{srcsetting.DeptIdFieldKey} <> CBD.FDEPTID" : "")})";
                                    var errBills = DBUtils.ExecuteDynamicObject(param.ctx, sql);
                                    PackageErrorInfo(result, setting.BillFormId, errBills, setting);
                                }
                            }
                            //清除本次处理数据
                            sql = $@"TRUNCATE TABLE T_CRE_SRCRELATION";
                            // Leaves the relation table empty before the next form is processed.
                            DBUtils.Execute(param.ctx, sql);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("CRE", ex.Message, ex);

                }
            }
            return result;
        }



        /// <summary>
        ///核心异常数据检查 5:CheckUnCustByRecMatch 
        /// </summary>
        /// <returns></returns>
        private CreCheckResult CheckUnCustByRecMatch(CreCheckParam param, int seq)
        {
            // Looks for receivable-side write-offs whose two sides belong to different customers,
            // or different departments when a department is set. Findings are filed under a single
            // receivable or receipt form.
            CreCheckResult result = new CreCheckResult();
            // Same pairing as checks 3 and 4: check 5 runs only without a department and check 6
            // only with one.
            if (param.DeptId != 0 && seq == 5)
                return result;
            if (param.DeptId == 0 && seq == 6)
                return result;

            //检查客户信用档案
            if (StringUtils.EqualsIgnoreCase(param.ObjectType, "BD_Customer"))
            {
                // Takes whichever of the two receivable forms comes first in credit settings.
                // Without either form the check passes empty.
                var recSetting = param.lstSrcSettings.FirstOrDefault(item=>StringUtils.EqualsIgnoreCase(item.BillFormId,"AR_receivable") || StringUtils.EqualsIgnoreCase(item.BillFormId,"AR_RECEIVEBILL"));
                if (ObjectUtils.IsNullOrEmpty(recSetting))
                {
                    return result;
                }

                //ObjectId为0检查所有客户
                if (param.ObjectId == 0)
                {
                    param.isCheckAllObjectId = true;
                    // Object ids come from archives of both receivable forms, not only the form
                    // chosen above.
                    List<long> lstObjectId = param.ArchivesDatas.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["FBILLFORMID"]), "AR_receivable") || StringUtils.EqualsIgnoreCase(Convert.ToString(p["FBILLFORMID"]), "AR_RECEIVEBILL"))
                                                 .Select(p => Convert.ToInt64(p["FOBJECTID"]))
                                                 .ToList();
                    param.AllObjectId = lstObjectId.Count > 0 ? String.Join<Int64>(",", lstObjectId) : "0";
                }

                //准备上下游单据数据校验需要的中间临时结果集
                var informetadataservice = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
                BusinessInfo info = (informetadataservice.Load(param.ctx, recSetting.BillFormId) as FormMetadata).BusinessInfo;
                string billNoColumn = recSetting.BillNoFieldKey;
                string dateColumn = recSetting.DateFieldKey;
                string orgIdColumn = recSetting.SaleOrgIdFieldKey;
                string rootTable = info.RootTable.Entity.TableName;  //主表表名
                StringBuilder sql = new StringBuilder();

                // Selects bills of the chosen form that appear as source in the write-off log
                // (alias MacthArA), restricted to the contact unit type, the organizations and
                // nonzero written-off amounts. Contact units are matched through customer master
                // ids.
                sql.AppendFormat(@"SELECT Bill.FID AS FBILLID, Bill.{0},Bill.{1},Bill.{2} FROM {3} Bill ", billNoColumn, dateColumn, orgIdColumn, rootTable);
                sql.AppendLine(@"INNER JOIN T_AR_RECMACTHLOGENTRY MacthArA on Bill.FID=MacthArA.FSRCBILLID ");
                sql.AppendFormat(@"where MacthArA.FSOURCEFROMID='{0}' and MacthArA.FCONTACTUNITTYPE='{1}' ", recSetting.BillFormId, param.ObjectType);
                sql.AppendFormat(@" AND MacthArA.FBUSINESSORGID IN ({0}) AND MacthArA.FCURWRITTENOFFAMOUNT<>0 ", ToIdList(param.OrgIds));
                sql.AppendFormat(@" AND MacthArA.FCONTACTUNIT IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FMASTERID IN ({0}) ) ", param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId));
                sql.AppendLine(param.DeptId == 0 ? "" : $@" AND MacthArA.FBUSINESSDEPTID={param.DeptId}");
                // A bill is flagged only when the same write-off (same FID) has another nonzero
                // entry from a different target form whose contact unit, or department when set,
                // differs from this side.
                sql.AppendLine(@"and exists (select 1 from T_AR_RECMACTHLOGENTRY MacthArB where MacthArA.FID=MacthArB.FID and MacthArA.FTARGETFROMID!=MacthArB.FTARGETFROMID AND MacthArB.FCURWRITTENOFFAMOUNT<>0 ");
                sql.AppendFormat(@"and (MacthArA.FCONTACTUNIT!=MacthArB.FCONTACTUNIT {0} ))", param.DeptId == 0 ? "" : " OR MacthArA.FBUSINESSDEPTID!=MacthArB.FBUSINESSDEPTID");
                DynamicObjectCollection errBills = DBUtils.ExecuteDynamicObject(param.ctx, sql.ToString());
                PackageErrorInfo(result, recSetting.BillFormId, errBills, recSetting);
            }
            return result;
        }
        #endregion

        #region 其他检查方法

        /// <summary>
        /// 已审核单据是否存在信用检查规则在使用，即此规则在信用档案里用到
        /// </summary>
        /// <returns></returns>
        private CreCheckResult CheckCrebillByCheckRule(CreCheckParam param)
        {
            // Reads credit settings afresh and compares them with the bill forms named by check
            // rules on the in-scope archives.
            CreCheckResult result = new CreCheckResult();
            CreditService creService = new CreditService();
            //单据性质维度控制的具体来几类单据
            var creditsettings = creService.ReadCreditSetting(param.ctx);

            //ObjectId为0检查所有信用对象
            if (param.ObjectId == 0)
            {
                // Uses the object ids of all archive rows, whatever their form, because check
                // rules are attached to archives rather than to one bill form.
                param.isCheckAllObjectId = true;
                //区分检查所有对象的情形
                var lstObjectId = param.ArchivesDatas.Select(p => Convert.ToInt64(p["FOBJECTID"]))
                                                        .ToList();
                param.AllObjectId = lstObjectId.Count > 0 ? String.Join<Int64>(",", lstObjectId) : "0";
            }
            //单据性质控制类型数据
            string sqlBillFilter = $@"select  DISTINCT D.FBILLFORMID from T_CRE_CUSTARCHIVES  A
INNER JOIN T_CRE_CUSTARCHIVESENTRY B ON A.FID=B.FID
LEFT JOIN T_CRE_CHECKRULE C ON B.FCHECKRULEID=C.FID
LEFT JOIN T_CRE_CHECKRULEENTRY D ON D.FID=C.FID
WHERE A.FORGID IN ({ToIdList(param.OrgIds)}) AND A.FDEPTID={param.DeptId} AND A.FOBJECTTYPE=@FOBJECTTYPE AND B.FOBJECTID IN ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ";
            SqlParam objectTypeParam = new SqlParam("@FOBJECTTYPE", KDDbType.String, param.ObjectType);
            var infos = DBUtils.ExecuteDynamicObject(param.ctx, sqlBillFilter, null, null, CommandType.Text, objectTypeParam);
            List<string> erroBillFormIds = new List<string>();
            for (int index = 0; index < infos.Count; index++)
            {
                //过滤空值
                var formIds = creditsettings.Select(p => p.BillFormId).ToList().ToArray().ToList();
                string formId = Convert.ToString(infos[index]["FBILLFORMID"]);
                // A form named by a rule but missing from credit settings is recorded as an error.
                if (!formIds.Contains(formId) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
                {
                    erroBillFormIds.Add(formId);
                }
            }

            // The result fails with one placeholder " " bill number per missing form. It has no
            // ResultDetailData, so DetectCreAnomal writes no rows for this check.
            if (erroBillFormIds.Count > 0)
            {
                result.IsPass = false;
                foreach (var billformId in erroBillFormIds.Distinct())
                {
                    var lstBillNo = new List<string>();
                    lstBillNo.Add(" ");
                    result.DictErrorBillNo.Add(billformId, lstBillNo);
                }
            }
            return result;
        }

        /// <summary>
        /// 单据信用占用金额和实际应占用不一致检查
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CreCheckResult CheckBillCreditUse(CreCheckParam param)
        {
            // Re-runs a full credit recalculation into recalculation tables, then reports bills
            // whose recalculated outstanding credit differs from the amount stored in each form's
            // credit detail table.
            CreCheckResult result = new CreCheckResult();
            CreditService creService = new CreditService();
            try
            {
                // When credit control is off or the parameters are missing, the check passes with
                // no findings. The finally block below still runs.
                CreditSystemParam systemSettings = CreditUtils.LoadCreditSystemParamData(param.ctx);
                //如果未启用信用控制，则直接通过
                if (ObjectUtils.IsNullOrEmpty(systemSettings) || !systemSettings.StartCreditCtrl)
                    return result;

                #region  执行一次重算过程来校验

                //构建查询重算参数
                ReCalParam reCalFilter = new ReCalParam();
                // Recalculates from the credit start date with no upper bound, and track relations
                // are rebuilt.
                reCalFilter.ReCalDate = creService.GetCreditStartDate(param.ctx);
                reCalFilter.EndDate = DateTime.MaxValue;         //直接拿到正无穷大的时间
                reCalFilter.IsRefreshTrack = true;
                reCalFilter.ObjectType = param.ObjectType;
                List<long> lstObject = new List<long>();
                // With ObjectId 0 the list stays empty. That list is what the recalculation
                // receives.
                if (param.ObjectId != 0)
                {
                    lstObject.Add(param.ObjectId);
                }
                reCalFilter.CreditObjectIds = lstObject;

                //信用设置：准备重刷过程参数
                List<CreditSetting> settings = creService.ReadCreditSetting(param.ctx);
                CreditReCalArgs reCalArgs = new CreditReCalArgs();
                reCalArgs.ResetDate = reCalFilter.ReCalDate;
                reCalArgs.TrackFieldNames = creService.GetAllTrackFieldName(settings);
                reCalArgs.CreditBillFormIds = creService.GetAllCreditFormIds(settings);
                reCalArgs.CreTrackObjectType = creService.PrepareCreTrackType(settings);
                reCalArgs.Context = param.ctx;
                reCalArgs.ComplexParam = new Dictionary<string, object>();
                reCalArgs.ComplexParam.Add("ReCalFilter", reCalFilter);
                reCalArgs.ComplexParam.Add("CreditSettings", settings);
                reCalArgs.ComplexParam.Add("CreditSysParam", systemSettings);
                // This id tags every recalculated row. The comparison query filters
                // T_CRE_BILLENTRY_CRE on it as FSESSIONID, and DeleteThisRecalTableData uses the
                // same args.
                string strRECALID = CreditUtils.GetNextGID(param.ctx);
                reCalArgs.ComplexParam.Add("RECALID", strRECALID);
                //取得当前账套的默认会计体系，用于批量冻结会计政策的内容
                long accSystemId = DBUtils.ExecuteScalar<long>(reCalArgs.Context, "SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1'", 0);
                reCalArgs.DefAcctSystemId = accSystemId;

                //取得客户的基础资料策略类型
                int custBaseDataType = creService.GetBaseDataStrategyType(param.ctx, "BD_Customer");
                reCalArgs.ComplexParam.Add("CUSTBASEDATATYPE", custBaseDataType); //0为普通基础资料模式，1为分组基础资料模式

                string sRebuildTrackTempTableName = "";
                // IsRefreshTrack is set to true above, so the track temp table is always prepared
                // here.
                if (reCalFilter.IsRefreshTrack)
                {
                    DynamicObjectCollection creSettings = creService.GetCreditSetting(param.ctx);
                    //得到重刷追踪关系数据过程临时表名，包含检查的单据formid,根据不同的单据类型调用重算类批量执行重算时，需要的过滤条件
                    sRebuildTrackTempTableName = creService.GetRebuildTrackTempTableName(param.ctx, creSettings);
                    reCalArgs.ComplexParam.Add("RECALTRACKTABLE", sRebuildTrackTempTableName);
                }

                // Temp table creation, class registration, execution and temp table removal all
                // run inside this session scope.
                using (SessionScope recalScope = new SessionScope())
                {
                    //创建临时表
                    creService.CreateReCalTempTable(param.ctx, reCalArgs);
                    //注册要执行的重算类
                    List<ReCalClass> reCalClassList = creService.RegisterCreditReCalBill(reCalArgs);

                    foreach (ReCalClass reCalClass in reCalClassList)
                    {
                        // All recalculation classes share one ComplexParam. Each class's filter is
                        // written just before its Initial call, and the next iteration overwrites
                        // it.
                        reCalArgs.ComplexParam["Filter"] = reCalClass.FFilter;

                        reCalClass.ReCalClassObj.Initial(reCalClass.FormId, reCalArgs);
                    }
                    //执行重算数据
                    ReCalClass[] reCalClassArray = reCalClassList.ToArray();
                    // Runs every registered recalculation together after all classes are
                    // initialized.
                    creService.ExecInnerReCalSql(reCalArgs, reCalClassArray);

                    //清除临时表
                    creService.DeleteReCalTempTable(param.ctx, reCalArgs);
                }

                #endregion

                //获取每个单据的单据信用产生的情形
                foreach (CreditSetting setting in param.lstSrcSettings) {
                    var informetadataservice = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
                    BusinessInfo info = (informetadataservice.Load(param.ctx, setting.BillFormId) as FormMetadata).BusinessInfo;
                    string billNoColumn = setting.BillNoFieldKey;
                    string dateColumn = setting.DateFieldKey;
                    string orgIdColumn = setting.SaleOrgIdFieldKey;
                    string rootTable = info.RootTable.Entity.TableName;  //主表表名
                    string entryKey = info.RootTable.Entity.EntryPkFieldName;  //主表主键字段名
                    string creditDetailTableName = setting.CreDetailTableName;
                    // Compares outstanding credit (bill minus executed minus closed) from the
                    // recalculation with the stored detail row. A missing detail row counts as
                    // zero, so recalculated 1000 − 400 − 0 = 600 against stored 1000 − 300 = 700
                    // reports the bill.
                    var errBillsSql = $@"SELECT T1.{entryKey} FBILLID,T1.{billNoColumn},T1.{dateColumn},T1.{orgIdColumn} 
FROM {rootTable}  T1
WHERE T1.{entryKey} IN ( SELECT T1.FBILLID FROM T_CRE_BILLENTRY_CRE T1
LEFT JOIN {creditDetailTableName} T2 ON T1.FENTRYID = T2.FENTRYID AND T1.FARCHIVEENTRYID = T2.FARCHIVEENTRYID 
WHERE T1.FSESSIONID = '{strRECALID}' AND T1.FBILLFORMID = '{setting.BillFormId}' 
    AND (T1.FBILLCREDITAMOUNT - T1.FEXECCREDITAMOUNT - T1.FCLOSECREDITAMOUNT  <> ISNULL(T2.FBILLCREDITAMOUNT,0) -  ISNULL(T2.FEXECCREDITAMOUNT,0) - ISNULL(T1.FCLOSECREDITAMOUNT,0) )
)
";
                    DynamicObjectCollection errBills = DBUtils.ExecuteDynamicObject(param.ctx, errBillsSql);
                    PackageErrorInfo(result, setting.BillFormId, errBills, setting);
                }

                //清理本次重算的检查重算记录
                creService.DeleteThisRecalTableData(reCalArgs);

                if (reCalFilter.IsRefreshTrack)
                {
                    creService.DeleteTrackTempTableName(param.ctx, sRebuildTrackTempTableName, false);
                }

            }
            catch (Exception ex)
            {
                // A failure is logged and the findings gathered so far are returned.
                Logger.Error("CRE", ex.Message, ex);
            }
            finally
            {
                //异常的情形也清理信用重算锁
                creService.DeleteCreditReCalArchiveLock(param.ctx, "");
            }
            return result;
        }

        /// <summary>
        ///核心异常数据检查 7:CheckUnMacthRecBeforeRecalDate 
        /// </summary>
        /// <returns></returns>
        private CreCheckResult CheckUnMacthRecBeforeRecalDate(CreCheckParam param)
        {
            // Reports receivable-side bills dated inside the check window but before the credit
            // start date that still have written-off status 'A'.
            CreCheckResult result = new CreCheckResult();
            CreditService creService = new CreditService();
            DateTime dateResult = creService.GetCreditStartDate(param.ctx);

            //为了减少校验数据范围，信用启用日期不晚于检查开始日期的，不再检查
            if (dateResult <= param.DateFrom)
                return result;

            //确定小于信用启用日期的收款单范围
            if (dateResult < param.DateTo)
                param.DateTo = dateResult;

            // Only the four receivable-side forms named below are checked. Every other setting is
            // skipped.
            foreach (CreditSetting setting in param.lstSrcSettings)
            {
                //目前只支持应收单，收款单，其它应收单，退款单类型
                if (!(
                    StringUtils.EqualsIgnoreCase(setting.BillFormId, "AR_receivable")
                    || StringUtils.EqualsIgnoreCase(setting.BillFormId, "AR_RECEIVEBILL")
                    || StringUtils.EqualsIgnoreCase(setting.BillFormId, "AR_REFUNDBILL")
                    || StringUtils.EqualsIgnoreCase(setting.BillFormId, "AR_OtherRecAble")
                    ))
                {
                    continue;
                }

                //ObjectId为0检查所有信用对象
                if (param.ObjectId == 0)
                {
                    param.isCheckAllObjectId = true;
                    // Object ids come from archives of the current form only.
                    List<long> lstObjectId = param.ArchivesDatas.Where(p => Convert.ToString(p["FBILLFORMID"]) == setting.BillFormId)
                                                 .Select(p => Convert.ToInt64(p["FOBJECTID"]))
                                                 .ToList();
                    param.AllObjectId = lstObjectId.Count > 0 ? String.Join<Int64>(",", lstObjectId) : "0";
                }

                var informetadataservice = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
                BusinessInfo info = (informetadataservice.Load(param.ctx, setting.BillFormId) as FormMetadata).BusinessInfo;
                string billNoColumn = setting.BillNoFieldKey;
                string dateColumn = setting.DateFieldKey;
                string orgIdColumn = setting.SaleOrgIdFieldKey;
                string rootTable = info.RootTable.Entity.TableName;  //主表表名
                // Holds the root entity's key field name, which the query returns as FBILLID.
                string entryTable = info.RootTable.Entity.EntryPkFieldName; //主表主键字段名
                string deptIdColumn = setting.DeptIdFieldKey;        //部门字段
                StringBuilder sql = new StringBuilder();

                sql.AppendFormat(@"select {0} FBILLID,{1},{2},{3} FROM {4} ",entryTable, billNoColumn, dateColumn, orgIdColumn, rootTable);
                // Both date bounds are inclusive here, whereas BuildCreditBillDataSql excludes
                // DateTo.
                sql.AppendFormat(@"where ({0} >= {1} AND {0} <={2}) AND FWRITTENOFFSTATUS='A' AND {3} IN ({4})",
                    dateColumn,
                    DateTimeFormatUtils.ToKSQlFormat(param.DateFrom),
                    DateTimeFormatUtils.ToKSQlFormat(param.DateTo),
                    orgIdColumn,
                    ToIdList(param.OrgIds));

                // The department filter needs both a department field on the form and a department
                // in the request.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(deptIdColumn) && param.DeptId != 0)
                {
                    sql.AppendFormat(@"  AND {0} = {1} ", deptIdColumn, param.DeptId);
                }

                string strCustFilter = string.Empty;

                // Matches the object type case-sensitively. The result is appended below as one
                // more AND condition.
                switch (param.ObjectType)
                {
                    case "BD_Customer":
                        // Forms without a customer field are matched through their contact unit,
                        // restricted to customer-type contacts.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.CustIdFieldKey))
                        {
                            strCustFilter = $"FCONTACTUNITTYPE = 'BD_Customer' and  FCONTACTUNIT in (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FMASTERID in ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ";
                        }
                        else
                        {
                            strCustFilter = $" {setting.CustIdFieldKey} IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FMASTERID in ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ";
                        }
                        break;
                    case "BD_GroupCustomer":
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.CustIdFieldKey))
                        {
                            // Group customer means any customer whose group customer is one of the
                            // customers with the requested master ids.
                            strCustFilter = $" FCONTACTUNITTYPE = 'BD_Customer' and  FCONTACTUNIT IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FGROUPCUSTID IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FMASTERID in ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ) ";
                        }
                        else
                        {
                            strCustFilter = $" {setting.CustIdFieldKey} IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FGROUPCUSTID IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FMASTERID in ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ) ";
                        }
                        break;
                    case "BD_Department":
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.DeptIdFieldKey))
                        {
                            // A form without the needed field can never match, so " 1=2" yields an
                            // empty result for it.
                            strCustFilter = "1=2";
                        }
                        else
                        {
                            strCustFilter = $" {setting.DeptIdFieldKey} IN (SELECT FDEPTID FROM T_BD_DEPARTMENT WHERE FMASTERID in ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ";
                        }
                        break;
                    case "BD_Saler":
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.SalerIdFieldKey))
                        {
                            strCustFilter = " 1=2";
                        }
                        else
                        {
                            strCustFilter = $" {setting.SalerIdFieldKey} in ({ (param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))})  ";
                        }
                        break;
                    case "BD_SaleGroup":
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.SaleGroupIdFieldKey))
                        {
                            strCustFilter = " 1=2";
                        }
                        else
                        {
                            strCustFilter = $" {setting.SaleGroupIdFieldKey} in ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))})  ";
                        }
                        break;
                    case "ORG_Organizations":
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.SaleOrgIdFieldKey))
                        {
                            strCustFilter = $"AND 1=2";
                        }
                        else
                        {
                            strCustFilter = $" {setting.SaleOrgIdFieldKey} in ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ";
                        }
                        break;
                    default:
                        break;
                }

                // The object filter is always appended after the fixed conditions.
                sql.AppendFormat(@"AND {0}", strCustFilter);
                DynamicObjectCollection errBills = DBUtils.ExecuteDynamicObject(param.ctx, sql.ToString());
                PackageErrorInfo(result, setting.BillFormId, errBills, setting);
            }
            return result;
        }

        /// <summary>
        /// 核查应收单参数开启暂估应收冲回模式时，
        /// 信用管理参数是否开启暂估应收与财务应收按核销关系处理信用占用
        /// </summary>
        private CreCheckResult CheckRecBillAndCreditParam(CreCheckParam param)
        {
            // Fails when any organization has the receivable option FHookARReturn on while its
            // credit option FReleaseARReltionByHX is off or missing. Only IsPass is set, so no
            // bills are listed.
            ICommonService service = Kingdee.BOS.App.ServiceHelper.GetService<ICommonService>();
            // Each comma-separated entry must parse as a long, or Convert.ToInt64 throws before
            // any parameter is read.
            string[] orgNumbers = param.OrgIds.Split(',');
            long[] orgIds = orgNumbers.Select(n => Convert.ToInt64(n)).ToArray();
            CreCheckResult result = new CreCheckResult
            {
                IsPass = true
            };
            if (orgIds.Length > 0)
            {
                var releaseOrgs_ARCompEstimate = service.GetSystemProfileBatch(param.ctx, orgIds, "AR_SystemParameter", "FHookARReturn");
                var releaseOrgs_EnableHX = service.GetSystemProfileBatch(param.ctx, orgIds, "CRE_SystemParameter", "FReleaseARReltionByHX");
                // Stops at the first organization that breaks the rule. Organizations with the
                // receivable option off are never failed.
                foreach (var key in releaseOrgs_ARCompEstimate.Keys)
                {
                    bool estimateValue = Convert.ToBoolean(releaseOrgs_ARCompEstimate[key]);
                    if (estimateValue)
                    {
                        if (!releaseOrgs_EnableHX.ContainsKey(key) || !Convert.ToBoolean(releaseOrgs_EnableHX[key]))
                        {
                            result.IsPass = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region 异常处理
        /// <summary>
        /// Reads organization, id, number and date from each row through the setting's field keys,
        /// so every query feeding this method must alias its columns with those same keys and name
        /// the id column FBILLID.
        /// </summary>
        private void PackageErrorInfo(CreCheckResult result, string billFormId, DynamicObjectCollection errBills, CreditSetting setting)
        {
            if (errBills.Count() > 0)
            {
                var errBillsNo = new List<string>();
                //单据编号对应单据日期
                var dictByNumberData = new Dictionary<string, DateTime>();
                // Each row both merges its bill number into the result's number and date maps and
                // adds its own detail. Two rows of one bill give one listed number but two
                // details.
                foreach (var errBill in errBills)
                {
                    var orgId = Convert.ToString(errBill[setting.SaleOrgIdFieldKey]);
                    var billId = Convert.ToString(errBill["FBILLID"]);
                    var billNo = Convert.ToString(errBill[setting.BillNoFieldKey]);
                    var billDate = Convert.ToDateTime(errBill[setting.DateFieldKey]);

                    if (!errBillsNo.Contains(billNo))
                        errBillsNo.Add(billNo);
                    // Keeps the first date seen for each bill number.
                    if (!dictByNumberData.ContainsKey(billNo))
                    {
                        dictByNumberData.Add(billNo, billDate);
                    }
                    //记录下来建立映射
                    if (errBillsNo.Count > 0)
                    {
                        result.IsPass = false;
                        // Merges into an existing list for the form, adding only numbers not
                        // already present.
                        if (result.DictErrorBillNo.ContainsKey(billFormId))
                        {
                            var orgBil = result.DictErrorBillNo[billFormId];
                            foreach (var str in errBillsNo)
                            {
                                if (!orgBil.Contains(str))
                                    orgBil.Add(str);
                            }
                            result.DictErrorBillNo[billFormId] = orgBil;
                        }
                        else
                        {
                            // The list stored here is the same errBillsNo instance this call keeps
                            // adding to, so later rows extend it directly.
                            result.DictErrorBillNo.Add(billFormId, errBillsNo);
                        }
                        //记录错误单据日期
                        foreach (var key in dictByNumberData.Keys)
                        {
                            // Dates are keyed by bill number alone across all forms, and the first
                            // date recorded for a number is kept.
                            if (!result.DictErrorBillDate.ContainsKey(key))
                            {
                                result.DictErrorBillDate.Add(key, dictByNumberData[key]);
                            }
                        }
                    }
                    CRECheckResultDetail crm = new CRECheckResultDetail();
                    crm.BillFormId = billFormId;
                    crm.OrgId = Convert.ToInt64(orgId);
                    crm.BillId = Convert.ToInt64(billId);
                    crm.BillNo = billNo;
                    crm.BillDate = billDate;
                    result.ResultDetailData.Add(crm);
                }
            }
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// 构建信用单据查询过滤条件，以及使用到信用相关字段
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="param"></param>
        /// <param name="info"></param>
        private void BuildCreditBillDataSql(CreditSetting setting, CreCheckParam param, BusinessInfo info)
        {
            // Rebuilds T_CRE_CREDITBILLALLDATA with one row per entry of this form's bills in
            // scope. The truncate and insert run as one batch at the end.
            List<string> sqlArray = new List<string>();
            string sql;
            //清空数据检查是否有单据关联丢失
            sql = string.Format(@"TRUNCATE TABLE {0}", "T_CRE_CREDITBILLALLDATA");
            sqlArray.Add(sql);
            #region 构建SQL语句
            // The order of these keys is the order the query builder receives them.
            // CreditSqlBuilder presumably maps them to the insert columns in the same order.
            List<string> SelectedFieldKeys = new List<string>();
            //单据类型
            SelectedFieldKeys.Add(setting.BillTypeIdFieldKey);
            //客户
            SelectedFieldKeys.Add(setting.CustIdFieldKey);
            //销售部门
            SelectedFieldKeys.Add(setting.DeptIdFieldKey);
            //业务员
            SelectedFieldKeys.Add(setting.SalerIdFieldKey);
            //销售组织
            SelectedFieldKeys.Add(setting.SaleOrgIdFieldKey);
            //销售组
            SelectedFieldKeys.Add(setting.SaleGroupIdFieldKey);
            //基本单位
            SelectedFieldKeys.Add(setting.BaseUnitIdFieldKey);
            //数量
            SelectedFieldKeys.Add(setting.BaseUnitQtyFieldKey);
            //单据来源类型
            SelectedFieldKeys.Add(setting.SrcTypeFieldKey);
            //单据日期
            SelectedFieldKeys.Add(setting.DateFieldKey);
            //本位币
            SelectedFieldKeys.Add(setting.CurrencyIdFieldKey);
            //金额
            SelectedFieldKeys.Add(setting.AmountFieldKey);

            SelectedFieldKeys.Add(setting.MaterialIdFieldKey);
            //select字段语句生成
            StringBuilder selectField = new StringBuilder();
            //准备动态查询提取字段
            QueryInfo queryInfo = info.GetQueryInfo();
            // Resolves which entity tables must be joined to reach the selected fields.
            List<EntityTable> SelectEntityTables = CreditUtils.SelectFromTable(queryInfo, info, SelectedFieldKeys);

            //提取关键数据取得SQL语句
            string documentStatus = info.GetForm().DocumentStatusFieldKey; //单据状态字段
            // Falls back to FDocumentStatus when the form declares no status field.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(documentStatus))
            {
                documentStatus = "FDocumentStatus";
            }
            //固定部分
            string baseSql = @"INSERT INTO T_CRE_CREDITBILLALLDATA (FSESSIONID,FBILLFORMID,FBILLTYPEID,FBILLID,FENTRYID,FORGID,FCUSTID,FDEPTID,FSALERID,FSALEGROUPID,
               FCURRENCYID,FBASEUNITQTY,FSRCTYPE,FBILLCREDITAMOUNT,FDOCUMENTSTATUS,FORIENT,FMATERIALID)";

            //固定日期条件
            string filter = String.Format(@" {0} >= {1} AND {0}<{2}  AND {3} NOT IN ( 'A', 'Z' )",
                                        setting.DateFieldKey,
                                        DateTimeFormatUtils.ToKSQlFormat(param.DateFrom),
                                        DateTimeFormatUtils.ToKSQlFormat(param.DateTo),
                                        documentStatus);
            //自定义附加条件,
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.GetForm().FormIdFieldName))
            {
                // Forms that share a table with other forms add a filter on their own form id.
                filter = string.Format("{0} AND {1}='{2}'", filter, info.GetForm().FormIdFieldName, info.GetForm().Id);

            }
            //业务组织过滤
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.SaleOrgIdFieldKey) &&
             !ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.OrgIds))
            {
                // The organization filter applies only when the form has an organization field and
                // organizations were requested.
                filter = string.Format("{0} AND {1} IN ({2})", filter, setting.SaleOrgIdFieldKey, ToIdList(param.OrgIds));
            }
            //部门过滤
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.DeptIdFieldKey) &&
                param.DeptId != 0)
            {
                filter = string.Format("{0} AND {1}={2}", filter, setting.DeptIdFieldKey, param.DeptId);
            }

            //存在作废操作时，只取未作废的单据
            var cancelOperation = info.GetForm().GetOperation("Cancel");
            if (cancelOperation != null)
            {
                var statusConvertParam = cancelOperation.Parmeter as Kingdee.BOS.Core.Metadata.StatusElement.StatusConvertItem;
                var statusField = (BillStatusField)info.GetField(statusConvertParam.ConvertStatusKey);
                if (!ObjectUtils.IsNullOrEmpty(statusField))
                {
                    filter = string.Format("{0} AND {1}='A' ", filter, statusField.Key);
                }
            }
            //应收单排除结算类型为2的单据
            string tableName = info.GetBillTypeField().TableName;
            // Receivables whose FSetAccountType is '2' are excluded from the staged rows.
            if (StringUtils.EqualsIgnoreCase(tableName, "T_AR_RECEIVABLE"))
            {
                filter = string.Format("{0} AND FSetAccountType  <> '2'", filter);
            }
            //用户自定义的过滤条件
            string userFilter = GetUserSetFilter(param, setting);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(userFilter))
            {
                filter = string.Format("{0} AND {1}", filter, userFilter);
            }
            SqlBuilderParameter sqlBuilderpar = new SqlBuilderParameter();
            sqlBuilderpar.SelectedFieldKeys = SelectedFieldKeys;
            sqlBuilderpar.SelectEntityTables = SelectEntityTables;
            //创建后额外过滤条件
            sqlBuilderpar.FilterClauseWihtKey = filter;
            //构建动态查询语句
            var querySqlBuilder = new CreditSqlBuilder(param.ctx, queryInfo, sqlBuilderpar, setting, param.GId);
            selectField = new StringBuilder();
            selectField.AppendLine(baseSql);
            selectField.AppendLine(querySqlBuilder.BuildCreditQuery("+"));
            sqlArray.Add(selectField.ToString());
            #endregion

            // Runs the truncate and the insert in one batch and clears the list.
            ExecuteSqlArray(param.ctx, ref sqlArray);
        }

        /// <summary>
        /// 获取单据用户设置的过滤条件
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public string GetUserSetFilter(CreCheckParam param, CreditSetting setting)
        {
            // Builds the object-scope condition for one form, using the all-objects id list or the
            // single ObjectId. Callers must set isCheckAllObjectId and AllObjectId first. Unknown
            // object types return an empty string, and the caller then adds nothing.
            string filter = "";
            // Case-sensitive, so an object type that differs only in case falls to default and
            // gets no filter.
            switch (param.ObjectType)
            {
                case "BD_Customer":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.CustIdFieldKey))
                    {
                        filter = " 1=2";
                    }
                    else
                    {
                        // The form's customer field is matched against every customer whose master
                        // id is in the list, across organizations.
                        filter = $" {setting.CustIdFieldKey} IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FMASTERID IN ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ";
                    }
                    break;
                case "BD_GroupCustomer":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.CustIdFieldKey))
                    {
                        filter = " 1=2";
                    }
                    else
                    {
                        // Goes through two levels: the customers whose master id is listed, then
                        // every customer whose group customer is one of them.
                        filter = $" {setting.CustIdFieldKey} IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FGROUPCUSTID IN (SELECT FCUSTID FROM T_BD_CUSTOMER WHERE FMASTERID IN ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ) ";
                    }
                    break;
                case "BD_Department":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.DeptIdFieldKey))
                    {
                        filter = " 1=2";
                    }
                    else
                    {
                        filter = $" {setting.DeptIdFieldKey} IN (SELECT FDEPTID FROM T_BD_DEPARTMENT WHERE FMASTERID IN ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ) ";
                    }
                    break;
                case "BD_Saler":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.SalerIdFieldKey))
                    {
                        filter = " 1=2";
                    }
                    else
                    {
                        // Saler and sale group ids are compared directly, without any master-id
                        // lookup.
                        filter = $" {setting.SalerIdFieldKey} IN ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))})  ";
                    }
                    break;
                case "BD_SaleGroup":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.SaleGroupIdFieldKey))
                    {
                        filter = " 1=2";
                    }
                    else
                    {
                        filter = $" {setting.SaleGroupIdFieldKey} IN ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))})  ";
                    }
                    break;
                case "ORG_Organizations":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.SaleOrgIdFieldKey))
                    {
                        filter = " 1=2";
                    }
                    else
                    {
                        filter = $" {setting.SaleOrgIdFieldKey} IN ({(param.isCheckAllObjectId ? param.AllObjectId : Convert.ToString(param.ObjectId))}) ";
                    }
                    break;
                default:
                    break;
            }

            return filter;
        }


        #endregion

        #region 基础辅助方法

        /// <summary>
        /// 将逗号分隔的组织内码转换为整数列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Blank input comes back unchanged. Otherwise each entry is parsed as a long and
            // joined again, so " 10, 20" becomes "10,20", and any non-numeric entry throws
            // FormatException.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ids))
                return ids;
            return string.Join<long>(",", ids.Split(',').Select(s => Convert.ToInt64(s)));
        }

        /// <summary>
        /// Writes the progress rate and message to one cache slot per database. Checks running at
        /// the same time against the same database overwrite each other's progress.
        /// </summary>
        public void SetCreCheckProcessData(Context ctx, int rate, string msg)
        {
            JSONObject jsonObj = new JSONObject();
            jsonObj["ProgressRate"] = rate;
            jsonObj["Message"] = msg;
            CacheUtil.SetCache(ctx.DBId, "CreAnomalCheck", "ProgressValue", jsonObj);
        }

        /// <summary>
        /// 执行SQLArray
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sqlArray"></param>
        private void ExecuteSqlArray(Context ctx, ref List<string> sqlArray)
        {
            // An empty list skips the call. Otherwise the statements run as one batch in list
            // order.
            if (sqlArray.Count > 0)
            {
                //批量执行sql
                DBUtils.ExecuteBatchWithTime(ctx, sqlArray, 100, 3000);
                // Cleared through the ref parameter, so callers can keep adding to the same list
                // without running a statement twice.
                sqlArray.Clear();
            }
        }

        /// <summary>
        /// 取得单据关联关系表lk表名
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctx"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        protected string GetLKTableName(BusinessInfo info, Context ctx, string entityKey)
        {
            // Returns the table of the first link entity whose parent entity key matches the given
            // key, ignoring case, or an empty string when there are no link entities or no match.
            var lktable = "";
            if (ObjectUtils.IsNullOrEmpty(info.GetForm().LinkSet) || info.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return lktable;
            }
            foreach (LinkEntity linkentry in info.GetForm().LinkSet.LinkEntitys)
            {
                if (StringUtils.EqualsIgnoreCase(linkentry.ParentEntityKey, entityKey))
                {
                    lktable = linkentry.TableName;
                    break;
                }
                else
                {
                    continue;
                }
            }
            return lktable;
        }

        #endregion
    }

}
