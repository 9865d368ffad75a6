/*
 * Prepares and runs a credit recalculation. PrepareRecalArgs checks the credit system parameter
 * and the credit bill configuration, then builds a CreditReCalArgs whose ComplexParam dictionary
 * carries the filter, the settings and the recalc id to every later step. GetReCalCustArchiveData
 * copies the matching customer credit archive entries into a temp table and writes lock rows under
 * the recalc id. ExecReCalSql initialises each registered bill class, runs the bill recalculation,
 * then rewrites the balance, track and detail tables in one transaction before clearing this
 * session's buffers. DeleteCreditReCalArchiveLock releases the lock rows afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System.Text;
using System.Transactions;
using System.Collections.Concurrent;
namespace IxbeNo.SCM.App.Credit.Core
{ public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 初始化重算参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recalparam"></param>
        /// <returns></returns>
        private CreditReCalArgs PrepareRecalArgs(Context ctx, ReCalParam recalparam)
        {
            // The recalc id is created first because it is the progress key and later the
            // FSESSIONID on lock rows and buffer rows, so all data of this run can be found and
            // removed by it.
            string recalId = CreditUtils.GetNextGID(ctx);
            //进度条
            this.SetProcessData(ctx, recalId, 2, ResManager.LoadKDString("正在初始化信用重算参数。", "004114030007401", SubSystemType.SCM));
            // The recalculation stops with errcre05051 when no credit system parameter loads, and
            // with errcre05052 when credit control is switched off.
            CreditSystemParam creditSysParam = CreditUtils.LoadCreditSystemParamData(ctx);
            if (ObjectUtils.IsNullOrEmpty(creditSysParam))
            {
                string msg = "Get Credit System Parameter Error!";
                throw new KDBusinessException("errcre05051", msg);
            }
            if (!creditSysParam.StartCreditCtrl)
            {
                string msg = "Not Start Credit System Parameter!";
                throw new KDBusinessException("errcre05052", msg);
            }
            // Removes credit bill settings whose form no longer matches an object type of dev type
            // '0' or '1', so the check below only looks at existing forms.
            string sql = "DELETE T_CRE_CREDITBILLSET WHERE FBILLFORMID NOT IN (SELECT FID FROM T_META_OBJECTTYPE WHERE FDEVTYPE IN ('0','1'))";
            DBUtils.Execute(ctx, sql);
            // Lists forms enabled for credit that have no ordering row in T_CRE_CREDITBILLPROP,
            // with the name from the locale 2052 row; only the first such form is reported before
            // the exception stops the run.
            sql = @"SELECT T1.FID,T1.FBILLFORMID,T2.FNAME FROM T_CRE_CREDITBILLSET T1
JOIN T_META_OBJECTTYPE_L T2 ON T1.FBILLFORMID = T2.FID AND T2.FLOCALEID = 2052
 WHERE T1.FBILLFORMID NOT IN (SELECT FBILLFORMID FROM T_CRE_CREDITBILLPROP)";
            DynamicObjectCollection dcs = DBUtils.ExecuteDynamicObject(ctx, sql);
            if (!ObjectUtils.IsNullOrEmpty(dcs) && dcs.Count > 0)
            {
                string billFormId = System.Convert.ToString(dcs[0]["FBILLFORMID"]);
                string formName = System.Convert.ToString(dcs[0]["FNAME"]);
                string msg = string.Format(ResManager.LoadKDString("请联系二次开发人员处理：标识为【{0}】的【{1}】在BOSIDE中启用了信用，但未在表T_CRE_CREDITBILLPROP中，请在T_CRE_CREDITBILLPROP表增加该单据的记录，用来指明该单据在重算中的顺序！ 如果该单据不要启用信用，请删除T_CRE_CREDITBILLSET表中该单据的对应记录。", "004114030008064", SubSystemType.SCM), billFormId, formName);
                throw new KDBusinessException("errcre0505", msg);
            }
            DateTime resetDate = recalparam.ReCalDate;

            List<CreditSetting> creditSets = this.ReadCreditSetting(ctx);
            this.ValidateBillCreditSet(creditSets);

            // The profile value replaces BatchDealRelationCount only when it is an integer: "500"
            // sets 500, while a blank value or "abc" keeps the caller's value.
            string batc = GetCreBasSysProfile(ctx, "BatchDealRelationCount");
            if (!batc.IsNullOrEmptyOrWhiteSpace() && StringUtils.IsInt(batc))
            {
                recalparam.BatchDealRelationCount = Convert.ToInt32(batc);
            }
            CreditReCalArgs args = new CreditReCalArgs();
            args.ResetDate = resetDate;
            // The track field list, the form ids and the track type all come from the same
            // settings list, and the two helpers below use only settings whose BizType is "A".
            args.TrackFieldNames = this.GetAllTrackFieldName(creditSets);
            args.CreditBillFormIds = GetAllCreditFormIds(creditSets);
            args.CreTrackObjectType = PrepareCreTrackType(creditSets);
            args.Context = ctx;
            // ComplexParam is the shared bag, and later methods read its keys "ReCalFilter",
            // "CreditSettings", "CreditSysParam", "RECALID" and "CUSTBASEDATATYPE" by exact
            // string, so renaming a key here breaks those readers.
            args.ComplexParam = new Dictionary<string, object>();
            args.ComplexParam.Add("ReCalFilter", recalparam);
            args.ComplexParam.Add("CreditSettings", creditSets);
            args.ComplexParam.Add("CreditSysParam", creditSysParam);
            args.ComplexParam.Add("RECALID", recalId);
            // Reads the accounting system flagged FISDEFAULT = '1'.
            long acctSystemId = DBUtils.ExecuteScalar<long>(ctx, "SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1'",0, new SqlParam[0]);
            args.DefAcctSystemId = acctSystemId;
            // The strategy type of BD_Customer base data is kept under CUSTBASEDATATYPE for later
            // steps.
            int strategyType = GetBaseDataStrategyType(ctx, "BD_Customer");
            args.ComplexParam.Add("CUSTBASEDATATYPE", strategyType);
            return args;
        }

        public int GetBaseDataStrategyType(Context ctx, string number)
        {
            // The base data type id is bound as @formId rather than formatted into the SQL text.
            string sql = "SELECT FSTRATEGYTYPE FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID = @formId";
            SqlParam param = new SqlParam("@formId", KDDbType.String, number);
            return DBUtils.ExecuteScalar<int>(ctx, sql, 2, param);
        }

        public string GetAllTrackFieldName(List<CreditSetting> settings)
        {
            // Builds one comma-separated string: each "A" setting appends its entry id, price,
            // push flag and source form id fields in that order. Two such settings give eight
            // names, and none gives an empty string. The BizType match ignores case, so "a" also
            // counts.
            string trackRet = "";
            foreach (CreditSetting set in settings)
            {
                if (StringUtils.EqualsIgnoreCase(set.BizType, "A"))
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(trackRet))
                    {
                        trackRet = String.Format("{0},{1},{2},{3}", set.EntryIdField, set.PriceField, set.IsPushField, set.SrcFormIdField);
                    }
                    else
                    {
                        trackRet = String.Format("{0},{1},{2},{3},{4}", trackRet, set.EntryIdField, set.PriceField, set.IsPushField, set.SrcFormIdField);
                    }
                }
            }
            return trackRet;
        }

        public List<string> GetAllCreditFormIds(List<CreditSetting> settings)
        {
            // Form ids keep the settings order, and duplicates are not removed.
            List<string> formIds = new List<string>();
            foreach (CreditSetting set in settings)
            {
                if (StringUtils.EqualsIgnoreCase(set.BizType, "A"))
                {
                    formIds.Add(set.BillFormId);
                }
            }
            return formIds;
        }

        private ReCalResult GetReCalResult(Context ctx, CreditReCalArgs args)
        {
            Logger.Info("CRE", "Get ReCalResult!");
            ReCalResult result = new ReCalResult();
            ReCalResultDetail resultDetail = new ReCalResultDetail();
            // Sums the deal and success counts per form and operation type from the run's temp
            // result table, with FNOTE as a constant one-space column. One detail is returned per
            // group.
            string sql = String.Format("SELECT FBILLFORMID,FOPERTYPE,sum(FDEALCOUNT) as FDEALCOUNT,sum(FSUCCESSCOUNT) as FSUCCESSCOUNT,' ' as FNOTE FROM {0} GROUP BY FBILLFORMID,FOPERTYPE ", args.TempResultDetail);
            // IsSuccess is set to true before any row is read, and this method never changes it.
            result.IsSuccess = true;
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql))
            {
                while (dr.Read())
                {
                    // A fresh detail object per row keeps each list entry distinct; the one
                    // created before the loop is not added.
                    resultDetail = new ReCalResultDetail();
                    resultDetail.BillFormId = DBReaderUtils.GetString(dr, "FBILLFORMID");
                    resultDetail.OperType = DBReaderUtils.GetString(dr, "FOPERTYPE");
                    resultDetail.Note = DBReaderUtils.GetString(dr, "FNOTE");
                    resultDetail.DealCount = DBReaderUtils.GetValue<int>(dr, "FDEALCOUNT");
                    resultDetail.SuccessCount = DBReaderUtils.GetValue<int>(dr, "FSUCCESSCOUNT");
                    result.ResultDetails.Add(resultDetail);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a where fragment on alias t1. For example, org ids " 1, 2", type "BD_Customer"
        /// and ids [5,6] give "t1.FORGID in (1,2)", "t1.FOBJECTTYPE='BD_Customer'" and
        /// "t1.FOBJECTID in (5,6)", combined by JoinFilterString. It returns an empty string when
        /// the bag or the filter is missing.
        /// </summary>
        private string GetReCalFilter(CreditReCalArgs args)
        {
            string retFilter = "";
            Dictionary<string, object> dd = args.ComplexParam;
            if (dd == null)
            {
                return retFilter;
            }
            // Indexing the dictionary throws KeyNotFoundException if "ReCalFilter" was never
            // added.
            ReCalParam recalparam = dd["ReCalFilter"] as ReCalParam;
            if (recalparam == null)
            {
                return retFilter;
            }
            string strMulOrgIds = recalparam.StrMulOrgIds;
            string objectType = recalparam.ObjectType;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMulOrgIds))
            {
                retFilter = StringUtils.JoinFilterString(retFilter, string.Format("t1.FORGID in ({0})", NormalizeOrgIds(strMulOrgIds)));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
            {
                // Single quotes are doubled so the object type stays inside the SQL literal.
                retFilter = StringUtils.JoinFilterString(retFilter, string.Format("t1.FOBJECTTYPE='{0}'", objectType.Replace("'", "''")));
            }
            List<long> objIdList = recalparam.CreditObjectIds;
            if (objIdList.Count > 0)
            {
                // The ids are longs, so the joined text holds only digits, minus signs and commas.
                string creditObjectIds = string.Join(",", objIdList);
                retFilter = StringUtils.JoinFilterString(retFilter, string.Format("t1.FOBJECTID in ({0})", creditObjectIds));
            }
            return retFilter;
        }

        /// <summary>
        /// Splits on commas, trims each part and skips empty parts; every other part must parse as
        /// a long. " 101, ,202 " becomes "101,202", while "1;2" or "," throws errcre05053. Emitting
        /// the parsed values means only numbers reach the IN list.
        /// </summary>
        private static string NormalizeOrgIds(string strMulOrgIds)
        {
            List<string> ids = new List<string>();
            foreach (string part in strMulOrgIds.Split(','))
            {
                string item = part.Trim();
                if (item.Length == 0)
                {
                    continue;
                }
                long id;
                if (!long.TryParse(item, out id))
                {
                    throw new KDBusinessException("errcre05053", "Invalid organization id list!");
                }
                ids.Add(id.ToString());
            }
            if (ids.Count == 0)
            {
                throw new KDBusinessException("errcre05053", "Invalid organization id list!");
            }
            return string.Join(",", ids);
        }

        private void GetReCalCustArchiveData(Context ctx, CreditReCalArgs args)
        {
            // Only audited archives (status 'C') with entry rows whose row audit status is 'A' are
            // taken.
            string cuFilter = " T1.FDOCUMENTSTATUS = 'C' AND T2.FROWAUDITSTATUS='A' ";
            Dictionary<string, object> dd = args.ComplexParam;
            if (dd == null)
            {
                return;
            }
            ReCalParam recalparam = dd["ReCalFilter"] as ReCalParam;
            if (recalparam == null)
            {
                return;
            }
            string strMulOrgIds = recalparam.StrMulOrgIds;
            string objectType = recalparam.ObjectType;
            // ComplexParam must already hold TEMPARCHIVESDATA, or the indexer throws.
            string tmpArchivesTableName = System.Convert.ToString(dd["TEMPARCHIVESDATA"]);
            string recalId = System.Convert.ToString(dd["RECALID"]);
            if (!strMulOrgIds.IsNullOrEmptyOrWhiteSpace())
            {
                cuFilter = StringUtils.JoinFilterString(cuFilter, string.Format("t1.FORGID in ({0})", NormalizeOrgIds(strMulOrgIds)));
            }
            if (!objectType.IsNullOrEmptyOrWhiteSpace())
            {
                cuFilter = StringUtils.JoinFilterString(cuFilter, string.Format("t1.FOBJECTTYPE='{0}'", objectType.Replace("'", "''")));
            }
            List<long> objIdList = recalparam.CreditObjectIds;
            if (!ObjectUtils.IsNullOrEmpty(objIdList) && objIdList.Count > 0)
            {
                string creditObjectIds = string.Join(",", objIdList);
                // The object id filter here uses entry alias t2, unlike GetReCalFilter, which uses
                // t1.
                cuFilter = StringUtils.JoinFilterString(cuFilter, string.Format("t2.FOBJECTID in ({0})", creditObjectIds));
            }
            // NEWID() gives each temp row its own id, and FARCHIVEENTRYID keeps the archive entry
            // id that later becomes FBILLID on the lock rows.
            string sql = String.Format(@"INSERT INTO {0} (FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FSALERID,FSALEPERSONID,FSALEGROUPID,
    FCUSTOMERID,FDEPTID,FCURRENCYID,FCHECKRULEID,FCREDITSTATUS,FOBJECTTYPE,FOBJECTID)
SELECT NEWID(),T2.FENTRYID,T1.FCTRLSCOPE,T1.FORGID,T1.FSALERID,T1.FSALEPERSONID,T1.FSALEGROUPID,
    T1.FCUSTOMERID,T1.FDEPTID,T2.FCURRENCYID,T2.FCHECKRULEID,T2.FCREDITSTATUS,T1.FOBJECTTYPE,T2.FOBJECTID 
FROM T_CRE_CUSTARCHIVES T1
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FID = T2.FID
WHERE  {1} ", tmpArchivesTableName, cuFilter);
            int rows = DBUtils.Execute(ctx, sql);
            // A second insert runs only when org ids are given and the object type is BD_Saler or
            // BD_SaleGroup. It selects archives in those orgs by the saler or sale group column,
            // with no audit-status or object-type condition.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMulOrgIds))
            {
                if (StringUtils.EqualsIgnoreCase(objectType, "BD_Saler") || StringUtils.EqualsIgnoreCase(objectType, "BD_SaleGroup"))
                {
                    string flt = " 1=1 ";
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMulOrgIds))
                    {
                        flt = String.Format("{0} AND t1.FORGID in ({1})", flt, NormalizeOrgIds(strMulOrgIds));
                    }
                    // With explicit ids, FSALERID or FSALEGROUPID must be one of them. For
                    // example, BD_Saler with [7] gives " 1=1 AND t1.FORGID in (...) AND
                    // t1.FSALERID in (7) ". Without ids, only rows whose column is above 0 match.
                    if (!ObjectUtils.IsNullOrEmpty(objIdList) && objIdList.Count > 0)
                    {
                        string creditObjectIds = string.Join(",", objIdList);
                        if (StringUtils.EqualsIgnoreCase(objectType, "BD_Saler"))
                        {
                            flt = String.Format(" {0} AND t1.FSALERID in ({1}) ", flt, creditObjectIds);
                        }
                        else
                        {
                            flt = String.Format(" {0} AND t1.FSALEGROUPID in ({1}) ", flt, creditObjectIds);
                        }
                    }
                    else
                    {
                        if (StringUtils.EqualsIgnoreCase(objectType, "BD_Saler"))
                        {
                            flt = string.Format(" {0} AND t1.FSALERID > 0 ", flt);
                        }
                        else
                        {
                            flt = string.Format(" {0} AND t1.FSALEGROUPID > 0 ", flt);
                        }
                    }

                    sql = String.Format(@"INSERT INTO {0} (FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FSALERID,FSALEPERSONID,FSALEGROUPID,
    FCUSTOMERID,FDEPTID,FCURRENCYID,FCHECKRULEID,FCREDITSTATUS,FOBJECTTYPE,FOBJECTID)
SELECT NEWID(),T2.FENTRYID,T1.FCTRLSCOPE,T1.FORGID,T1.FSALERID,T1.FSALEPERSONID,T1.FSALEGROUPID,
    T1.FCUSTOMERID,T1.FDEPTID,T2.FCURRENCYID,T2.FCHECKRULEID,T2.FCREDITSTATUS,T1.FOBJECTTYPE,T2.FOBJECTID 
FROM T_CRE_CUSTARCHIVES T1
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FID = T2.FID
WHERE  {1} ", tmpArchivesTableName, flt);
                    rows = DBUtils.Execute(ctx, sql);
                }
            }
            // When both the org ids and the object type are blank, whatever the object ids, one
            // global lock row is written. Otherwise one lock row is written per temp archive row.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMulOrgIds) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
            {
                AddAllCreditReCalArchiveLock(ctx, recalId);
            }
            else
            {
                AddCreditReCalArchiveLock(ctx, recalId, tmpArchivesTableName);
            }

            // The flags are stored as the strings "1" or "0" and are counted after both inserts,
            // so archives added by the saler or sale group insert count too.
            sql = String.Format("SELECT COUNT(1) FROM {0} WHERE FSALERID > 0", tmpArchivesTableName);
            rows = DBUtils.ExecuteScalar<int>(ctx, sql, 0, null);
            if (rows > 0)
            {
                dd["HaveMainSalerArchive"] = "1";
            }
            else
            {
                dd["HaveMainSalerArchive"] = "0";
            }
            sql = String.Format("SELECT COUNT(1) FROM {0} WHERE FSALEGROUPID > 0", tmpArchivesTableName);
            rows = DBUtils.ExecuteScalar<int>(ctx, sql, 0, null);
            if (rows > 0)
            {
                dd["HaveMainSaleGroupArchive"] = "1";
            }
            else
            {
                dd["HaveMainSaleGroupArchive"] = "0";
            }
        }

        /// <summary>
        /// 添加需要信用重算的客户档案信息至并发锁表
        /// 如果已存在，则会抛出异常
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recalId"></param>
        /// <param name="tmpArchivesTableName"></param>
        /// <returns></returns>
        private int AddCreditReCalArchiveLock(Context ctx, string recalId, string tmpArchivesTableName)
        {

            // Writes one lock row per temp archive row: FFORMID is the object type, FBILLID is the
            // archive entry id, and FBILLNO and FOBJECTID are the object id, all tagged
            // CREDITRECAL with the recalc id as session. It returns the number of inserted rows.
            string machineName = Environment.MachineName;
            // The timestamp comes from the server time service, not the local clock.
            DateTime dt = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string sql = String.Format(@"INSERT INTO T_SCM_NETLOCKINFO (FID,FUSERID,FDATETIME,FFORMID,FBILLID,FBILLNO,FOBJECTID,FNETTYPE,FSESSIONID,FMACHINENAME)
SELECT NEWID(),@fuserId,@fdatetime,T.FOBJECTTYPE,T.FARCHIVEENTRYID,T.FOBJECTID,T.FOBJECTID,@fnettype,@fsessionId,@fmachinename
FROM {0} T  ", tmpArchivesTableName);
            SqlParam[] paras = new SqlParam[]
            {
               new SqlParam("@fuserId", KDDbType.Int64, ctx.UserId),
                new SqlParam("@fdatetime", KDDbType.DateTime, dt),
                new SqlParam("@fnettype", KDDbType.String, "CREDITRECAL"),
                new SqlParam("@fsessionId", KDDbType.String, recalId),
                new SqlParam("@fmachinename", KDDbType.String, machineName),
            };
            return DBUtils.Execute(ctx, sql, paras);
        }

        /// <summary>
        /// 全部客户档案信用重算时添加锁
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recalId"></param>
        /// <returns></returns>
        private int AddAllCreditReCalArchiveLock(Context ctx, string recalId)
        {

            // The single global row uses ' ' as form id and -1 as bill and object id, with the
            // localized text as bill number; it returns the inserted row count.
            string machineName = Environment.MachineName;
            DateTime dt = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string sql = @"INSERT INTO T_SCM_NETLOCKINFO (FID,FUSERID,FDATETIME,FFORMID,FBILLID,FBILLNO,FOBJECTID,FNETTYPE,FSESSIONID,FMACHINENAME)
VALUES( NEWID(),@fuserId,@fdatetime,' ',-1,@fbillno,-1,@fnettype,@fsessionId,@fmachinename) ";
            SqlParam[] paras = new SqlParam[]
            {
               new SqlParam("@fuserId", KDDbType.Int64, ctx.UserId),
                new SqlParam("@fdatetime", KDDbType.DateTime, dt),
                 new SqlParam("@fbillno", KDDbType.String, ResManager.LoadKDString("全部重算", "004114030009673", SubSystemType.SCM)),
                new SqlParam("@fnettype", KDDbType.String, "CREDITRECAL"),
                new SqlParam("@fsessionId", KDDbType.String, recalId),
                new SqlParam("@fmachinename", KDDbType.String, machineName),
            };
            return DBUtils.Execute(ctx, sql, paras);
        }

        /// <summary>
        /// 处理完成后删除信用重算锁表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recalId"></param>
        /// <returns></returns>
        public int DeleteCreditReCalArchiveLock(Context ctx, string recalId)
        {
            List<SqlParam> paras = new List<SqlParam>();
            // A blank recalId removes every CREDITRECAL lock of every session. Otherwise only rows
            // whose session equals recalId are deleted, with the id bound as a parameter.
            string sql = string.Format("DELETE T_SCM_NETLOCKINFO WHERE FNETTYPE = '{0}'  ", "CREDITRECAL");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(recalId))
            {
                sql = string.Format("DELETE T_SCM_NETLOCKINFO WHERE FNETTYPE = '{0}' AND FSESSIONID=@fsessionId ", "CREDITRECAL");
                paras.Add(new SqlParam("@fsessionId", KDDbType.String, recalId));
            }
            return DBUtils.Execute(ctx, sql, paras);
        }

        /// <summary>
        /// 初始化信用余额表数据
        /// </summary>
        /// <param name="args"></param>
        public void ExecReCalSql(CreditReCalArgs args)
        {
            string sql = "";
            Dictionary<string, object> dd = args.ComplexParam;
            if (dd == null)
            {
                return;
            }
            // The method returns without doing anything when the bag or the filter is missing.
            ReCalParam recalparam = dd["ReCalFilter"] as ReCalParam;
            if (recalparam == null)
            {
                return;
            }
            string recalId = System.Convert.ToString(dd["RECALID"]);
            string strMulOrgIds = recalparam.StrMulOrgIds;
            string objectType = recalparam.ObjectType;
            //是否刷新信用选单信息表
            bool isRefreshTrack = recalparam.IsRefreshTrack;

            this.SetProcessData(args.Context, recalId, 5, ResManager.LoadKDString("正在初始化信用单据。", "004114030007402", SubSystemType.SCM));

            //获取参与信用的所有单据并初始化需要的信息，Filter,信用重算处理类对象等
            List<ReCalClass> reCalClassObjs = this.RegisterCreditReCalBill(args);
            // dd["Filter"] is overwritten before each Initial call, so every bill class is
            // initialised with its own filter, and after the loop the key holds the last bill's
            // filter.
            foreach (ReCalClass objBill in reCalClassObjs)
            {
                dd["Filter"] = objBill.FFilter;
                objBill.ReCalClassObj.Initial(objBill.FormId, args);
            }
            ReCalClass[] objBills = reCalClassObjs.ToArray();
            int billCount = objBills.Count();
            #region 处理单据数据
            // The per-bill recalculation runs before the transaction opens, so only the balance
            // writes below share one rollback scope.
            this.ExecInnerReCalSql(args, objBills);



            #endregion 处理单据数据

            #region 处理余额表
            // If anything throws before ts.Complete, the scope is left incomplete and the balance,
            // track and detail changes are not committed together.
            using (KDTransactionScope ts = new KDTransactionScope(TransactionScopeOption.Required))
            {
                this.SetProcessData(args.Context, recalId, 80, ResManager.LoadKDString("正在写入信用余额表", "004114030007415", SubSystemType.SCM));
                // Bills are processed in the order RegisterCreditReCalBill returned them.
                for (int i = 0; i < billCount; i++)
                {
                    ReCalClass CreRecClassObj = objBills[i];
                    //先获取临时信用余额表的数据，然后，再清除客户旧的的数据
                    //然后，再统一插入新的生成的数据
                    ClearAndInsertCreTable(args.Context, CreRecClassObj.FormId, args);
                }
                // For a full recalc, T_CRE_TRACK is emptied first. A filtered recalc only adds
                // rows from the temp track table and deletes none.
                if (isRefreshTrack)
                {
                    //整体重算时，需要清空选单信息表中的数据
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMulOrgIds) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
                    {
                        sql = "DELETE T_CRE_TRACK";
                        DBUtils.Execute(args.Context, sql);
                    }
                    // RECALTRACKTABLE must already be in ComplexParam when track refresh is on.
                    string trackTableName = System.Convert.ToString(args.ComplexParam["RECALTRACKTABLE"]);
                    List<CreditSetting> allSets = args.ComplexParam["CreditSettings"] as List<CreditSetting>;
                    // An empty alias gives a bare column list, so the same list serves both the
                    // INSERT and the SELECT.
                    string creTrackField = GetCreTrackField(allSets, "");
                    sql = string.Format("INSERT INTO T_CRE_TRACK ({0}) SELECT {0} FROM {1} ", creTrackField, trackTableName);
                    DBUtils.Execute(args.Context, sql);
                }
                DeleteCreditDetail(args);
                InsertCreditDetail(args.Context, args);
                ts.Complete();
            }

            // The progress steps run 2, 5, 80, 83, and buffer cleanup happens after the
            // transaction has finished.
            this.SetProcessData(args.Context, recalId, 83, ResManager.LoadKDString("写入信用余额表完成", "004114030007416", SubSystemType.SCM));
            DeleteThisRecalTableData(args);
            #endregion 处理余额表
        }

        /// <summary>
        /// 删除过期的信用重算数据
        /// </summary>
        /// <param name="args"></param>
        public void DeleteOldRecalTableData(CreditReCalArgs args)
        {
            // TRUNCATE empties the six work tables for every session, not just one run, so this
            // differs from DeleteThisRecalTableData, which deletes by session id.
            string sql = "TRUNCATE TABLE T_CRE_BILLENTRY_CRE";
            DBUtils.Execute(args.Context, sql);

            sql = "TRUNCATE TABLE T_CRE_RECALCREDITDETAIL";
            DBUtils.Execute(args.Context, sql);

            sql = "TRUNCATE TABLE T_CRE_RECDBILLENTRY";
            DBUtils.Execute(args.Context, sql);

            sql = "TRUNCATE TABLE T_CRE_SRCBILLDATA";
            DBUtils.Execute(args.Context, sql);

            sql = "TRUNCATE TABLE T_CRE_SRCBILLEXECDATA";
            DBUtils.Execute(args.Context, sql);

            sql = "TRUNCATE TABLE T_CRE_SRCBILLDATASIMPLE";
            DBUtils.Execute(args.Context, sql);
        }

        /// <summary>
        /// 删除本次信用重算产生的临时数据
        /// </summary>
        /// <param name="args"></param>
        public void DeleteThisRecalTableData(CreditReCalArgs args)
        {
            // The temp track table is removed first, so it goes even when the profile below keeps
            // the other data.
            if (args.ComplexParam.ContainsKey("RECALTRACKTABLE"))
            {
                string recalTrackTables = System.Convert.ToString(args.ComplexParam["RECALTRACKTABLE"]);
                this.DeleteTrackTempTableName(args.Context, recalTrackTables, false);
            }
            string sql = "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'CRE' AND FKEY = 'NODELETERECALDATA'";
            // Only the exact value "1" keeps the buffers; a missing row or any other value
            // continues to the deletes.
            string sqlRet = DBUtils.ExecuteScalar<string>(args.Context, sql, "", null);
            if (sqlRet == "1")
            {
                return;
            }
            string recalId = System.Convert.ToString(args.ComplexParam["RECALID"]);
            //删除重算源单的缓冲数据
            sql = "DELETE T_CRE_SRCBILLDATA WHERE FSESSIONID = @fsessionId";
            DBUtils.Execute(args.Context, sql, new SqlParam[] { new SqlParam("@fsessionId", KDDbType.String, recalId) });

            sql = "DELETE T_CRE_SRCBILLEXECDATA WHERE FSESSIONID = @fsessionId";
            DBUtils.Execute(args.Context, sql, new SqlParam[] { new SqlParam("@fsessionId", KDDbType.String, recalId) });

            sql = "DELETE T_CRE_SRCBILLDATASIMPLE WHERE FSESSIONID = @fsessionId";
            DBUtils.Execute(args.Context, sql, new SqlParam[] { new SqlParam("@fsessionId", KDDbType.String, recalId) });
        }

        private string GetCreTrackField(List<CreditSetting> sets, string @alias)
        {
            // A non-blank alias gets a dot, so "t" prefixes every column as "t.".
            if (@alias.IsNullOrEmptyOrWhiteSpace())
            {
                @alias = "";
            }
            else
            {
                @alias = @alias + ".";
            }
            // The four fixed columns always come first.
            string creTrackField = String.Format("{0}FID,{0}FBASEUNITQTY,{0}FSRCID,{0}FFLAG", @alias);
            string bizType;
            foreach (CreditSetting set in sets)
            {
                bizType = Convert.ToString(set.BizType);
                //只处理业务类型为销售的
                if (StringUtils.EqualsIgnoreCase(bizType, "A"))
                {
                    // Each "A" setting appends entry id, price, source form id, that field name
                    // with "LAST" appended, then push flag. For example, one setting with
                    // FEntryId, FPrice, FSrcType and FIsPush gives
                    // "FID,FBASEUNITQTY,FSRCID,FFLAG,FEntryId,FPrice,FSrcType,FSrcTypeLAST,FIsPush".
                    // This order differs from GetAllTrackFieldName.
                    creTrackField = String.Format("{0},{1}{2},{1}{3},{1}{4},{1}{5},{1}{6}", creTrackField, @alias, set.EntryIdField, set.PriceField, set.SrcFormIdField, set.SrcFormIdField + "LAST", set.IsPushField);
                }
            }
            return creTrackField;
        }
    }
}
