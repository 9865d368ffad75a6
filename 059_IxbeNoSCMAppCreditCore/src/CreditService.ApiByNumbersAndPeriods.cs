/*
 * Builds the API credit snapshot for credit archives and supports credit-period and change-bill
 * processing. GetAPICreditInfoByNumbers turns the caller's numbers into a SQL filter and copies
 * the matching audited archive entries into a session temp table. It replaces saler objects with
 * their persons and derives a dimension table from the result. SetUpdateCreditArgs then gathers
 * the flags, settings and receivable metadata that the occupy, overdue-days and overdue-amount
 * updates need. The final query joins display names and today's temporary credit grants.
 * WriteBackCreditBill saves generated archive objects and then activates the change bills, all
 * inside one new transaction.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用接口服务
    /// </summary>
    public partial class CreditService : ICreditService
    {
        #region 大数据量的信用余额及信用控制相关的查询
        /// <summary>
        /// 根据查询条件查询符合条件的信用档案分录数据。
        /// 返回的格式和API取信用信息的返回格式是一致的。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetAPICreditInfoByNumbers(Context ctx, APIQCreditInfoByNumbersArgs args)
        {
            //批量更新信用需要的时间比较长，不能把临时表的提交释放置于分布式事务当中
            using (new SessionScope())
            {
                //第一步 获取关键的查询参考数据：信用主档案的数据，信用分钟的数据,然后准备一个信用档案临时表用来保存这些信息，以便减少查询条件的取用
                string archeiveTmpTable = CreditUtils.CreateArcheiveTmpTable(ctx);
                // The AR temp table is not filled here; it is handed to the update methods through
                // uargs and dropped with the other two tables at the end.
                string creditARTmpTable = CreditUtils.CreateCreditARTmpTable(ctx);
                string dimensionTmpTable = CreditUtils.CreateDimensionTmpTable(ctx);
                ITimeService timeService = ServiceHelper.GetService<ITimeService>();
                DateTime now = timeService.GetSystemDateTime(ctx);
                // Time is cut from the server date so the detail-row validity check below compares
                // whole days against midnight of today.
                DateTime curatDay = now.Date;
                // Base filter: the archive header must have status 'C' and the entry row audit
                // status 'A'. Every later condition is ANDed onto this string.
                string strWhere = " a.FDOCUMENTSTATUS='C' AND b.FROWAUDITSTATUS='A' ";
                // orgId stays 0 when no organization number is given, and then no organization
                // condition is added.
                long orgId = 0;

                #region 条件整理
                //有指定组织
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.OrgNumber))
                {
                    orgId = this.GetOrgIdByNumber(ctx, args.OrgNumber);
                    strWhere = StringUtils.JoinFilterString(strWhere, string.Format(" a.FORGID = {0} ", orgId), "AND");
                }
                #region 0.指定指的刷新信息
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.ObjectType))
                {
                    // Single quotes are doubled before the value is placed inside a SQL literal,
                    // so O'Neil becomes O''Neil.
                    strWhere = StringUtils.JoinFilterString(strWhere, string.Format(" a.FOBJECTTYPE = '{0}' ", args.ObjectType.Replace("'", "''")), "AND");
                    // The object number list is only applied when an object type is also given,
                    // because it filters c.FNUMBER within that type.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.ObjectNumberList))
                    {
                        // Null entries pass through the escape step unchanged; the other numbers
                        // are escaped and joined with commas for the IN list.
                        string strObjectList = ListUtils.JoinEx(args.ObjectNumberList.Select(x => x == null ? x : x.Replace("'", "''")), ",", true);
                        strWhere = StringUtils.JoinFilterString(strWhere, string.Format(" c.FNUMBER IN ( {0} ) ", strObjectList), "AND");
                    }
                }
                #endregion

                #region 1.指定维度

                // Each dimension (department, customer, saler, sale group) follows the same rule.
                // An empty number keeps only archives without that dimension (id 0). "All" in any
                // letter case adds no filter. Any other number is resolved to an id and must
                // match. For example, DeptNumber null gives FDEPTID = 0, "ALL" allows any
                // department, and "D01" gives FDEPTID equal to that department's id.
                long objDeptId;
                if ( !ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.DeptNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.DeptNumber, "All"))
                    {
                        objDeptId = this.GetDeptMasterIdByNumber(ctx, args.DeptNumber);
                        strWhere = StringUtils.JoinFilterString(strWhere, string.Format(" a.FDEPTID = {0} ", objDeptId), "AND");
                    }
                }
                else
                {
                    strWhere = StringUtils.JoinFilterString(strWhere, " a.FDEPTID = 0 ", "AND");
                }

                long objCustId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.CustomerNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.CustomerNumber, "All"))
                    {
                        objCustId = this.GetCustomerMasterIdByNumber(ctx, args.CustomerNumber);
                        strWhere = StringUtils.JoinFilterString(strWhere, string.Format(" a.FCUSTOMERID = {0} ", objCustId), "AND");
                    }
                }
                else
                {
                    strWhere = StringUtils.JoinFilterString(strWhere, " a.FCUSTOMERID = 0 ", "AND");
                }

                long objSalerId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.SalerNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.SalerNumber, "All"))
                    {
                        objSalerId = this.GetSalerIdByNumber(ctx, args.SalerNumber);
                        strWhere = StringUtils.JoinFilterString(strWhere, string.Format(" a.FSALERID = {0} ", objSalerId), "AND");
                    }
                }
                else
                {
                    strWhere = StringUtils.JoinFilterString(strWhere, " a.FSALERID = 0 ", "AND");
                }

                long objSaleGroupId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.SaleGroupNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.SaleGroupNumber, "All"))
                    {
                        objSaleGroupId = this.GetSaleGroupIdByNumber(ctx, args.SaleGroupNumber);
                        strWhere = StringUtils.JoinFilterString(strWhere, string.Format(" a.FSALEGROUPID = {0} ", objSaleGroupId), "AND");
                    }
                }
                else
                {
                    strWhere = StringUtils.JoinFilterString(strWhere, " a.FSALEGROUPID = 0 ", "AND");
                }
                #endregion
                #endregion

                // For archives with FISCHECKDATE '0', amount, rate, period and effective date come
                // from the entry itself. Otherwise they come from the detail row whose
                // sub-validity window contains today. If no such row exists, the numbers become 0
                // and the effective date is null. The inner join to v_CRE_ITEMCLASSDOC drops
                // entries whose object is not in that view and supplies the c.FNUMBER used by the
                // number filter.
                string strSql = string.Format(@"INSERT INTO {0}(FCTRLSCOPE,FORGID,FDEPTID,FCUSTOMERID,FSALERID,FSALEPERSONID,FSALEGROUPID,
FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITSTATUS,
FCHECKRULEID,FCREDITAMOUNT,FCREDITRATE,FCHECKPERIOD,FEFFECTIVEDATE,FCREDITGRADE,FLIMITAMOUNT,FOVERDAYS,FOVERAMOUNT)
SELECT a.FCTRLSCOPE,a.FORGID,a.FDEPTID,a.FCUSTOMERID,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
a.FOBJECTTYPE,b.FOBJECTID,b.FENTRYID,b.FCURRENCYID,b.FCREDITSTATUS,b.FCHECKRULEID,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE ISNULL(d.FSUBCREDITAMOUNT,0) END FCREDITAMOUNT,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITRATE ELSE ISNULL(d.FSUBCREDITRATE,0) END FCREDITRATE,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FCHECKPERIOD ELSE ISNULL(d.FSUBCHECKPERIOD,0) END FCHECKPERIOD,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FEFFECTIVEDATE ELSE d.FSUBEFFECTIVEDATE END FEFFECTIVEDATE,b.FCREDITGRADE,b.FLIMITAMOUNT,b.FOVERDAYS,b.FOVERAMOUNT
FROM T_CRE_CUSTARCHIVES a 
  join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
  left join T_CRE_CUSTARCHIVESDETAIL d on b.FENTRYID = d.FENTRYID and d.FSUBEFFECTIVEDATE<={1} and d.FSUBINVALIDDATE>={1} 
  join v_CRE_ITEMCLASSDOC c on b.FObjectId = c.FItemId
WHERE {2}", archeiveTmpTable, DateTimeFormatUtils.ToKSQlFormat(curatDay), strWhere);
                DBUtils.Execute(ctx, strSql);

                //销售员对象替换为对应的人员
                strSql = string.Format(@"MERGE INTO {0} LT USING (
	SELECT T1.FARCHIVEENTRYID,TSTAFF.FPERSONID
	FROM {0} T1
	JOIN T_BD_OPERATORENTRY TXSY ON T1.FOBJECTID = TXSY.FENTRYID
    JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
	WHERE T1.FOBJECTTYPE = 'BD_Saler'
) TT ON (LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FOBJECTID = TT.FPERSONID", archeiveTmpTable);
                DBUtils.Execute(ctx, strSql);

                this.InsertDistinctDimension(ctx, dimensionTmpTable, archeiveTmpTable, true);

                // uargs carries the three temp table names, so every update step works on the same
                // session tables.
                UpdateCreditArgs uargs = new UpdateCreditArgs();
                uargs.creditARTmpTable = creditARTmpTable;
                uargs.creditArcheiveTmpTable = archeiveTmpTable;
                uargs.dimensionTmpTable = dimensionTmpTable;
                //获取科目表系统
                ICommonService cogaldeRo = ServiceHelper.GetService<ICommonService>();
                long accsysId = cogaldeRo.GetDefaultAccountSystemID(ctx);
                uargs.defaultAccountSystemId = accsysId;
                // SetUpdateCreditArgs counts rows in the dimension table, so it must run after
                // InsertDistinctDimension has filled it.
                this.SetUpdateCreditArgs(ctx, dimensionTmpTable, uargs);

                // The final query reads FOCCUPYCREDIT, FOCCUPYOVERDAYS and FOCCUPYOVERCREDIT from
                // the archive temp table. The INSERT above does not fill these columns, so these
                // three updates must run before that query.
                this.UpdateCreditOccupyAmount(ctx, uargs);
                this.UpdateCreditOverDays(ctx, uargs);
                this.UpdateCreditOverAmount(ctx, uargs);

                #region 
                var sb = new StringBuilder();
                sb.AppendLine("SELECT t.FCTRLSCOPE,t.FORGID,t.FORGNUMBER,t.FORGNAME,t.FDEPTID,t.FDEPTNUMBER,t.FDEPTNAME,t.FOBJECTTYPE,t.FOBJECTID,t.FCURRENCYID,t.FCURRENCYNAME,t.FCREDITSTATUS,t.FOBJECTNUMBER,t.FOBJECTNAME,");
                // The outer balance adds the summed temporary credit. Continuing the example, 6500
                // plus a 2000 temporary grant gives 8500. The grant itself is also returned as
                // FTEMPCREDITAMOUNT.
                sb.AppendLine("t.FUSECREDITAMOUNT,t.FCREDITAMOUNT,ISNULL(tt.FCREDITAMOUNT,0) as FTEMPCREDITAMOUNT,t.FCHECKRULEID,t.FCHECKRULENAME,t.FCREDITBALANCE + ISNULL(tt.FCREDITAMOUNT,0) AS FCREDITBALANCE,t.FCREDITRATE,");
                sb.AppendLine("t.FCHECKPERIOD,t.FEFFECTIVEDATE,t.FOCCUPYOVERDAYS,t.FOCCUPYOVERCREDIT,t.FCREDITGRADE,t.FLIMITAMOUNT,t.FOVERDAYS,t.FOVERAMOUNT,ISNULL(tt.FOVERDAYS,0) AS FTEMPOVERDAYS,ISNULL(tt.FOVERAMOUNT,0) AS FTEMPOVERAMOUNT,");
                sb.AppendLine("ISNULL(tt.FLIMITAMOUNT,0) AS FTEMPLIMITAMOUNT,t.FCUSTOMERID,t.FCUSTNUMBER,t.FSALERID,t.FSALERNUMBER,t.FSALEGROUPID,t.FSALEGROUPNUMBER  ");
                sb.AppendLine("FROM (");
                // Every join in this inner query is a LEFT join, so a missing organization,
                // department, name or number never drops an archive row. Missing numbers and names
                // come back as a single space.
                sb.AppendLine("SELECT t1.FARCHIVEENTRYID,t1.FCTRLSCOPE,t1.FORGID,torg.FNUMBER AS FORGNUMBER,torgl.FNAME AS FORGNAME,t1.FDEPTID,ISNULL(td.FNUMBER,' ') AS FDEPTNUMBER,ISNULL(tdl.FNAME,' ') AS FDEPTNAME,t1.FOBJECTTYPE,t1.FOBJECTID,t1.FCURRENCYID,tc.FNAME AS FCURRENCYNAME,t1.FCREDITSTATUS,");
                sb.AppendLine("ISNULL(titeml.FNAME,' ') as FOBJECTNAME, titem.FNUMBER AS FOBJECTNUMBER,");
                // Balance is the credit amount minus the occupied amount, with null treated as 0.
                // For example, 10000 credit and 3500 occupied gives 6500.
                sb.AppendLine("ISNULL(t1.FOCCUPYCREDIT,0) AS FUSECREDITAMOUNT,t1.FCREDITAMOUNT,t1.FCHECKRULEID,trule.FNAME AS FCHECKRULENAME,t1.FCREDITAMOUNT - ISNULL(t1.FOCCUPYCREDIT,0) as FCREDITBALANCE,t1.FCREDITRATE,t1.FCHECKPERIOD,t1.FEFFECTIVEDATE,t1.FOCCUPYOVERDAYS,t1.FOCCUPYOVERCREDIT,t1.FCREDITGRADE,t1.FLIMITAMOUNT,t1.FOVERDAYS,t1.FOVERAMOUNT,");
                sb.AppendLine("ISNULL(tcust.FNUMBER,' ') as FCUSTNUMBER,ISNULL(tsaler.FNUMBER,' ') as FSALERNUMBER,ISNULL(tsalegrp.FNUMBER,' ') as FSALEGROUPNUMBER,t1.FCUSTOMERID,t1.FSALERID,t1.FSALEGROUPID");
                sb.AppendLine("FROM " + archeiveTmpTable + " t1 ");
                sb.AppendLine("  LEFT  join v_CRE_ITEMCLASSDOC titem on t1.FOBJECTID=titem.FITEMID ");
                sb.AppendLine("  LEFT  join T_ORG_ORGANIZATIONS torg on t1.FORGID=torg.FORGID ");
                // Names are taken in the current user's locale only. A missing translation yields
                // null or a space, not a row from another language.
                sb.AppendLine("  LEFT  join T_ORG_ORGANIZATIONS_L torgl on t1.FORGID=torgl.FORGID and torgl.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join T_BD_DEPARTMENT td on t1.FDEPTID=td.FDEPTID ");
                sb.AppendLine("  LEFT  join T_BD_DEPARTMENT_L tdl on t1.FDEPTID=tdl.FDEPTID and tdl.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join T_BD_CURRENCY_L tc on t1.FCURRENCYID=tc.FCURRENCYID and tc.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join T_CRE_CHECKRULE_L trule on t1.FCHECKRULEID=trule.FID and trule.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join V_CRE_ITEMCLASSDOC_L titeml on t1.FOBJECTID=titeml.FITEMID and titeml.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join T_BD_CUSTOMER tcust on t1.FCUSTOMERID=tcust.FCUSTID ");
                sb.AppendLine("  LEFT  join T_BD_OPERATORENTRY tsaler on t1.FSALERID=tsaler.FENTRYID ");
                sb.AppendLine("  LEFT  join T_BD_OPERATORGROUPENTRY tsalegrp on t1.FSALEGROUPID=tsalegrp.FENTRYID ");
                sb.AppendLine(") t ");

                //处理临时授信的数据
                sb.AppendLine(string.Format(@"left join (SELECT B.FSRCENTRYID,SUM(B.FCREDITAMOUNT) FCREDITAMOUNT,SUM(B.FOVERDAYS) FOVERDAYS,SUM(B.FOVERAMOUNT) FOVERAMOUNT,SUM(B.FLIMITAMOUNT) FLIMITAMOUNT 
FROM T_CRE_TMPCUSTARCHIVESENTRY B
JOIN T_CRE_TMPCUSTARCHIVES A ON B.FID = A.FID
WHERE B.FEFFECTIVEDATE <= {0} AND B.FROWINVALIDDATE >= {0} and B.FROWAUDITSTATUS = 'A' AND A.FFORBIDSTATUS = 'A'
GROUP BY B.FSRCENTRYID ) tt on t.FARCHIVEENTRYID = tt.FSRCENTRYID", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(curatDay))));
                // Sorting is by the localized names, so the order depends on the user's locale.
                sb.AppendLine("ORDER BY t.FORGNAME,t.FOBJECTTYPE,t.FOBJECTNAME");
                DynamicObjectCollection ret = DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
                #endregion

                // The three session temp tables are dropped only after the result has been read
                // into memory, because the result query reads the archive table.
                DBUtils.DropSessionTemplateTable(ctx, archeiveTmpTable);
                DBUtils.DropSessionTemplateTable(ctx, creditARTmpTable);
                DBUtils.DropSessionTemplateTable(ctx, dimensionTmpTable);
                return ret;
            }
        }
        /// <summary>
        /// 基本数据往临时表保存完成后，设置更新信用时需要的信息参数:这些信息参考之前版本的某些API
        /// 调整为业务数据库版，但临时表型的调用方式不变
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempDimensionTable"></param>
        /// <param name="uargs"></param>
        public void SetUpdateCreditArgs(Context ctx, string tempDimensionTable, UpdateCreditArgs uargs)
        {
            // The system credit parameters are loaded on every call and stored in uargs for the
            // update steps.
            CreditSystemParam creditParam = CreditUtils.LoadCreditSystemParamData(ctx);
            uargs.CRESysParam = creditParam;
            // Every flag is reset to false first, so an args object that is reused never carries
            // flags from an earlier call. Each flag is then set only when the dimension table
            // contains matching rows.
            uargs.HaveMaterialData = false;
            uargs.HaveMainDeptData = false;
            uargs.HaveMainSaleGroupData = false;
            uargs.HaveMainSalerData = false;
            uargs.HaveObjectSaleGroupData = false;
            uargs.HaveObjectSalerData = false;
            uargs.HaveObjectCustomerData = false;
            uargs.HaveObjectGroupCustomerData = false;
            uargs.HaveObjectDeptData = false;
            uargs.HaveObjectOrgData = false;

            //判断临时数据的维度情况
            //判断有无主部门的数据
            string sqlStatament = string.Format("SELECT COUNT(1) FROM {0} WHERE FDEPTID > 0", tempDimensionTable);
            // ExecuteScalar falls back to 0 when there is no value, so an empty table leaves
            // HaveMainDeptData false.
            int intCount = DBUtils.ExecuteScalar<int>(ctx, sqlStatament, 0);
            if (intCount > 0)
            {
                uargs.HaveMainDeptData = true;
            }

            // Each distinct object type in the dimension table sets its flag. Material and
            // material group share HaveMaterialData. Types not listed here set no flag.
            // HaveMainSalerData and HaveMainSaleGroupData are decided separately below from the
            // dimension columns.
            sqlStatament = string.Format("SELECT FOBJECTTYPE,COUNT(1) AS FCOUNT FROM {0} GROUP BY FOBJECTTYPE ", tempDimensionTable);
            DynamicObjectCollection dataList = DBUtils.ExecuteDynamicObject(ctx, sqlStatament);
            foreach (DynamicObject dyn in dataList)
            {
                string objectType = Convert.ToString(dyn["FOBJECTTYPE"]);
                if (StringUtils.EqualsIgnoreCase(objectType, "BD_MATERIAL") || StringUtils.EqualsIgnoreCase(objectType, "BD_MATERIALGROUP"))
                {
                    uargs.HaveMaterialData = true;
                }
                else if (StringUtils.EqualsIgnoreCase(objectType, "BD_Customer"))
                {
                    uargs.HaveObjectCustomerData = true;
                }
                else if (StringUtils.EqualsIgnoreCase(objectType, "BD_GroupCustomer"))
                {
                    uargs.HaveObjectGroupCustomerData = true;
                }
                else if (StringUtils.EqualsIgnoreCase(objectType, "BD_Department"))
                {
                    uargs.HaveObjectDeptData = true;
                }
                else if (StringUtils.EqualsIgnoreCase(objectType, "ORG_Organizations"))
                {
                    uargs.HaveObjectOrgData = true;
                }
                else if (StringUtils.EqualsIgnoreCase(objectType, "BD_Saler"))
                {
                    uargs.HaveObjectSalerData = true;
                }
                else if (StringUtils.EqualsIgnoreCase(objectType, "BD_SaleGroup"))
                {
                    uargs.HaveObjectSaleGroupData = true;
                }
            }

            //判断有无主业务员的数据
            sqlStatament = string.Format("SELECT COUNT(1) FROM {0} WHERE FSALERID > 0", tempDimensionTable);
            intCount = DBUtils.ExecuteScalar<int>(ctx, sqlStatament, 0);
            if (intCount > 0)
            {
                uargs.HaveMainSalerData = true;
            }

            //判断有无主销售组的数据
            sqlStatament = string.Format("SELECT COUNT(1) FROM {0} WHERE FSALEGROUPID > 0", tempDimensionTable);
            intCount = DBUtils.ExecuteScalar<int>(ctx, sqlStatament, 0);
            if (intCount > 0)
            {
                uargs.HaveMainSaleGroupData = true;
            }

            #region 加载信用方案内容
            // The credit schemes are read here once and reused by the update steps through uargs.
            uargs.ListCreditSetting = this.ReadCreditSetting(ctx);
            #endregion

            #region 加载业务对象的单据元数据
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
            // The update steps receive the business info of the receivable bill and the other
            // receivable bill through uargs.
            object meta = metaService.Load(ctx, "AR_receivable", true);
            uargs.ARBillInfo = (meta as FormMetadata).BusinessInfo;//应收单
            meta = metaService.Load(ctx, "AR_OtherRecAble", true);
            uargs.AROtherBillInfo = (meta as FormMetadata).BusinessInfo;//其他应收单
            #endregion

        }
        #endregion

        #region 信用周期结束后，做一些信用的处理
        public void UpdateReceivableTableStatistics(Context ctx)
        {
        }

        /// <summary>
        /// Takes the highest FID in T_CRE_PERIOD as the newest credit period and returns its
        /// balance rows through a parameterized query.
        /// </summary>
        public DynamicObjectCollection GetNewCreditPeriodData(Context ctx)
        {
            string sql = "SELECT Max(FID) FROM T_CRE_PERIOD ";
            // With no period rows, the scalar falls back to 0, and the method returns null instead
            // of an empty collection.
            long cid = DBUtils.ExecuteScalar<long>(ctx, sql, 0);
            if (cid > 0)
            {
                sql = "SELECT * FROM T_CRE_PERIODBAL WHERE FID=@Id";
                SqlParam p = new SqlParam("@Id", KDDbType.Int64, cid);
                return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, p);
            }
            return null;
        }

        /// <summary>
        /// Returns the latest period end date, or DateTime.MinValue when T_CRE_PERIOD has no rows.
        /// </summary>
        public DateTime GetMaxCreditBalDate(Context ctx)
        {
            string sql = "SELECT Max(FENDDATE) FROM T_CRE_PERIOD ";

            return DBUtils.ExecuteScalar<DateTime>(ctx, sql, DateTime.MinValue);
        }

        /// <summary>
        /// 业务作业变动
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="changeObj"></param>
        /// <param name="creObj"></param>
        /// <param name="option"></param>
        /// <param name="formId"></param>
        public void WriteBackCreditBill(Context ctx, DynamicObject[] changeObj, DynamicObject[] creObj, OperateOption option, string formId)
        {
            // RequiresNew runs these saves in their own transaction, separate from the caller's.
            // Nothing is committed unless Complete is reached, so an exception rolls back every
            // archive already saved in this call.
            using (KDTransactionScope transcationScope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                ISaveService saveService = ServiceHelper.GetService<ISaveService>();

                IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
                // The metadata for formId is used to save the created archive objects, not the
                // change bills.
                FormMetadata meta = (FormMetadata)metaService.Load(ctx, formId, true);
                BusinessInfo info = meta.BusinessInfo;
                IOperationResult opResult = null;
                DynamicObject[] dyArr;
                // Each archive object is saved alone, so a failure can be traced to the object
                // being saved (doCreObj), which the error message below relies on.
                foreach (DynamicObject doCreObj in creObj)
                {
                    dyArr = new DynamicObject[] { doCreObj };
                    opResult = saveService.Save(ctx, info, dyArr, option);
                    if (!opResult.IsSuccess)
                    {
                        IInteractionResult tempResult = opResult as IInteractionResult;
                        KDInteractionException exp;
                        // When the failed save carries an interaction context and sponsor, the new
                        // exception copies that context. This lets the caller show the same
                        // interaction the save service produced.
                        if (tempResult.InteractionContext != null && tempResult.Sponsor != null)
                        {
                            exp = new KDInteractionException(tempResult.InteractionContext.Option, tempResult.Sponsor);
                            exp.InteractionContext.Context = tempResult.InteractionContext.Context;
                            exp.InteractionContext.InteractionFormId = tempResult.InteractionContext.InteractionFormId;
                            exp.InteractionContext.FormShowParameter = tempResult.InteractionContext.FormShowParameter;
                            exp.InteractionContext.IsInteractive = tempResult.InteractionContext.IsInteractive;
                            exp.InteractionContext.SimpleMessage = tempResult.InteractionContext.SimpleMessage;
                        }
                        else
                        {
                            // Without interaction data, the message is built from the localized
                            // failure prefix plus each validation error on its own line.
                            exp = new KDInteractionException("");
                            exp.InteractionContext.SimpleMessage = ResManager.LoadKDString("变更失败。失败原因：", "004114030008002", SubSystemType.SCM) + "\r\n";
                            StringBuilder sb = new StringBuilder();
                            foreach (ValidationErrorInfo error in opResult.ValidationErrors)
                            {
                                sb.Append(error.Message);
                                sb.Append("\r\n");
                            }

                            ///把Change作业单中不可删除的行标记一下
                            foreach (DynamicObject change in changeObj)
                            {
                                // Only change bills of type CRE_CustArchives are checked. If the
                                // archive being saved has zero entry rows, a message is added for
                                // each CUSTARCHANGE row whose SourceBillId equals that archive's
                                // Id. For example, a row with Seq 3 and bill number X reports that
                                // archive X at sequence 3 cannot lose its only entry.
                                if (StringUtils.EqualsIgnoreCase(Convert.ToString(change["ChangeType"]), "CRE_CustArchives"))
                                {
                                    ///取出创建的对象
                                    DynamicObjectCollection doEnries = doCreObj["Entity"] as DynamicObjectCollection;
                                    if (doEnries.Count == 0)//删除信用档案为0行
                                    {
                                        DynamicObjectCollection doCloEntries = change["CUSTARCHANGE"] as DynamicObjectCollection;
                                        var doRow = doCloEntries.Where(p => p != null && Convert.ToInt64(p["SourceBillId"]) == Convert.ToInt64(doCreObj["Id"])).ToList();
                                        foreach (DynamicObject doRw in doRow)
                                        {
                                            sb.Append(string.Format(ResManager.LoadKDString("序号为【{0}】的信用档案【{1}】只有一行分录，不能删除！", "004114030008439", SubSystemType.SCM), Convert.ToInt32(doRw["Seq"]),
                                                Convert.ToString(doRw["SourceBillNo"])));
                                            sb.Append("\r\n");
                                        }
                                    }
                                }
                            }

                            exp.InteractionContext.SimpleMessage += sb.ToString();
                        }
                        // The first failed save throws, so the remaining archives are not saved
                        // and the change bills are not activated.
                        throw exp;
                    }
                }

                #region 批量保存所有的单据
                ITimeService timeservice = ServiceHelper.GetService<ITimeService>();
                // After every archive is saved, each change bill is marked active ("B") with the
                // server time and the current user. The time is fetched once per bill.
                for (int i = 0; i < changeObj.Length; i++)
                {
                    changeObj[i]["IsActive"] = "B";
                    changeObj[i]["ActiveDate"] = timeservice.GetSystemDateTime(ctx);
                    changeObj[i]["ActiverId_Id"] = ctx.UserId;
                }

                // This save does not check its result, so only an exception from it prevents the
                // commit below.
                saveService.Save(ctx, changeObj);
                #endregion

                #region 提交事务
                // Complete commits both the archive saves and the change-bill activation together.
                transcationScope.Complete();
                #endregion
            }
        }
        #endregion
    }
}
