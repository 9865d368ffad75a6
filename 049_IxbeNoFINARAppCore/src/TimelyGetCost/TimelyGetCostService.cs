/*
 * Runs a scheduled "get cost" scheme for receivables and invoices. Each scheme row pairs one form
 * with one saved list filter scheme. For each row, GetCostBill loads that filter, limits it to the
 * scheme's settlement organization and collects the matching bill IDs. If the organization
 * parameter is set, bills that already have vouchers are set aside. The remaining IDs go to
 * ARService.GetCostPlus, one call per form, and every outcome becomes a "1&" (success) or "0&"
 * (blocked or failed) message. The messages are joined with "|" into one row of T_AR_TMGETCOSTMSG,
 * which GetResultMsg reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Model.ListFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.AR.Contracts;
using IxbeNo.FIN.AR.Common.Core;
namespace IxbeNo.FIN.AR.App.Core.TimelyGetCost
{
    /// <summary>
    /// Entry point plus the read helpers for the timely get-cost schemes; it keeps no state between
    /// calls.
    /// </summary>
    public class TimelyGetCostService : ITimelyGetCostService
    {
        /// <summary>
        /// Expects the joined header/entry rows of a single scheme, as returned by
        /// GetTimelyGetCostData; header fields (FID, FEXECUTORID, fnumber) are read from the first
        /// row only. When isAuto is true the next run time is written before any bill is processed,
        /// so the schedule still advances if a later step throws.
        /// </summary>
        public IOperationResult RunByTimelyGetCost(Context ctx, List<DynamicObject> autoTimeData, bool isAuto)
        {
            IOperationResult result = new OperationResult();
            try
            {
                if (autoTimeData == null || autoTimeData.Count == 0)
                {
                    Logger.Info("FIN.TIME_ARGETCOST", ResManager.LoadKDString("方案允许执行，但是未获取到方案数据!", "003184000021594", SubSystemType.FIN));
                    // Returns null rather than a result object, so a caller reading IsSuccess has
                    // to handle this case separately.
                    return null;
                }

                //更新下次执行时间
                if (isAuto) UpdateNextTime(ctx, autoTimeData[0]);

                //获取匹配的单据
                Dictionary<string, List<long>> billVcheds;
                // dctData holds the bills to cost, keyed by form id. billVcheds receives the bills
                // skipped because they already have vouchers.
                Dictionary<string, List<long>> dctData = GetCostBill(ctx, autoTimeData,out billVcheds);
                // Voucher-blocked bills become "0&" messages first, so they lead the joined log
                // text ahead of the GetCost outcomes.
                List<string> billMsg = BillVchMsg(ctx, billVcheds);

                string processEvent = ResManager.LoadKDString("获取成本", "003184000022240", SubSystemType.FIN);
                string exceuteMsg = ResManager.LoadKDString("自动定时获取成本方案[{0}]执行完成!", "003184000022241", SubSystemType.FIN);

                //执行获取成本
                if (dctData.Count > 0)
                {
                    // GetCost outcomes are appended after the voucher messages. For example, one
                    // blocked receivable plus one costed bill gives "0&<billno><text>|1&<name>
                    // <message>".
                    List<string> messages = GetCost(ctx, dctData, autoTimeData[0]);
                    if (messages != null && messages.Count > 0) billMsg.AddRange(messages);

                    //保存结果日志
                    InsertTimeMatchMSG(ctx, Convert.ToInt64(autoTimeData[0]["FID"]), Convert.ToInt64(autoTimeData[0]["FEXECUTORID"]), string.Join<string>("|", billMsg.ToArray()));
                    //保存系统日志
                    ARCommonFunction.WriteLog(ctx, processEvent, "AR_receivable", Enum.GetName(typeof(LogSubSystem), LogSubSystem.AR), string.Format(exceuteMsg, autoTimeData[0]["fnumber"]));
                }
                else
                {
                    // Used only when nothing is left to cost. If voucher-blocked bills exist,
                    // their messages go to the result log instead of this text, while the system
                    // log always gets this text appended.
                    string msg = ResManager.LoadKDString("没有获取到过滤条件对应的获取成本数据", "003184000021595", SubSystemType.FIN);
                    //保存结果日志
                    InsertTimeMatchMSG(ctx, Convert.ToInt64(autoTimeData[0]["FID"]), Convert.ToInt64(autoTimeData[0]["FEXECUTORID"]), billMsg.Count > 0 ? string.Join<string>("|", billMsg.ToArray()) : msg);
                    //保存系统日志
                    ARCommonFunction.WriteLog(ctx, processEvent, "AR_receivable", Enum.GetName(typeof(LogSubSystem), LogSubSystem.AR), string.Format(exceuteMsg, autoTimeData[0]["fnumber"]) + msg);
                }

                // Bill-level failures are reported only through the "0&" messages; the result
                // object is left as constructed on this path.
                return result;
            }
            catch (Exception ex)
            {
                //记录执行结果信息
                InsertTimeMatchMSG(ctx, Convert.ToInt64(autoTimeData[0]["FID"]), Convert.ToInt64(autoTimeData[0]["FEXECUTORID"]), ex.Message);
                // The exception text replaces any messages collected so far as the logged result,
                // and the exception is not rethrown.
                result.IsSuccess = false;

                return result;
            }
        }


        /// <summary>
        /// 记录单据是否生成凭证信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billVcheds"></param>
        /// <returns></returns>
        private List<string> BillVchMsg(Context ctx, Dictionary<string,List<long>> billVcheds)
        {
            // Produces one "0&<billno><warning>" entry per blocked bill, in the same prefix format
            // GetCost uses.
            List<string> msg_Veched = new List<string>();

            if(billVcheds != null && billVcheds.Count > 0)
            {

                Dictionary<long, string> dctBillno;
                string veched_Msg;
                foreach(KeyValuePair<string,List<long>> kv in billVcheds )
                {
                    //获取单据编号
                    dctBillno = GetBillNo(ctx, kv.Key, kv.Value);

                    // Any form id other than AR_receivable gets the invoice wording.
                    if(kv.Key == "AR_receivable")
                    {
                        veched_Msg = ResManager.LoadKDString("应收单已生成凭证，不允许获取成本，请删除凭证后再获取成本！","003018000021775",SubSystemType.FIN);
                    }
                    else
                    {
                        veched_Msg = ResManager.LoadKDString("发票已生成凭证，不允许获取成本，请删除凭证后再获取成本！", "003213000021776", SubSystemType.FIN);
                    }

                    foreach(long id in kv.Value)
                    {
                        // IDs with no bill-number row in the lookup are dropped without a message.
                        if (dctBillno.ContainsKey(id))
                            msg_Veched.Add(string.Format("{0}&{1}{2}", "0", dctBillno[id], veched_Msg));
                    }
                }


            }
            return msg_Veched;

        }

        /// <summary>
        /// 获取集合单据的编号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lstIds"></param>
        /// <returns></returns>
        private Dictionary<long, string> GetBillNo(Context ctx, string formId, List<long> lstIds)
        {
            // Maps bill FID to bill number for the given IDs.
            Dictionary<long, string> dctBill = new Dictionary<long, string>();

            StringBuilder sbSql = new StringBuilder();
            // AR_receivable reads T_AR_RECEIVABLE; every other form id reads T_IV_SALESIC.
            if (formId == "AR_receivable")
            {
                sbSql.AppendFormat("select t1.fid,t1.fbillno from {0} t1 ", "T_AR_RECEIVABLE");
                // The IDs are passed as one integer table parameter @FID and joined to the bill
                // table, so the SQL text stays the same size whatever the number of IDs.
                sbSql.AppendFormat("inner join {0} tid on t1.fid=tid.fid ",StringUtils.GetSqlWithCardinality(lstIds.Count,"@FID", 1, true));
            }
            else
            {
                sbSql.AppendFormat("select t1.fid,t1.fbillno from {0} t1 ", "T_IV_SALESIC");
                sbSql.AppendFormat("inner join {0} tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(lstIds.Count, "@FID", 1, true));
            }
            List<SqlParam> sqlpars = new List<SqlParam>();
            sqlpars.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstIds.ToArray()));
            DynamicObjectCollection dy = DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlpars.ToArray());

            if(dy != null && dy.Count > 0)
            {
                foreach (DynamicObject d in dy)
                {
                    // Assigning by indexer means a repeated fid keeps the last bill number instead
                    // of throwing.
                    dctBill[Convert.ToInt64(d["fid"])] = Convert.ToString(d["fbillno"]);
                }
            }

            return dctBill;
        }

        /// <summary>
        /// 执行获取成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dctData"></param>
        /// <param name="timeData"></param>
        private List<string> GetCost(Context ctx,Dictionary<string,List<long>> dctData,DynamicObject timeData)
        {

           // Collects one message per OperateResult across all forms, prefixed "1&" for success
           // and "0&" for failure.
           List<string> lstMessage = new List<string>();

            // One ARService instance serves every form in the dictionary.
            ARService arService = new ARService();
            IOperationResult arRes;
            foreach (KeyValuePair<string,List<long>> kv in dctData)
            {
                arRes = new OperationResult();
                // Mode 1 is passed for AR_receivable and mode 2 for every other form id.
                if(kv.Key == "AR_receivable")
                {
                     arRes = arService.GetCostPlus(ctx, kv.Value, 1);
                   
                }
                else
                {
                    arRes = arService.GetCostPlus(ctx, kv.Value, 2);
                }

                // Each message is "<prefix>&<Name> <Message>", using the same prefix convention as
                // BillVchMsg.
                foreach(OperateResult or in arRes.OperateResult)
                {
                    if (or.SuccessStatus)
                    {
                        lstMessage.Add(string.Format("{0}&{1}","1",or.Name + " " + or.Message));
                    }
                    else
                    {
                        lstMessage.Add(string.Format("{0}&{1}", "0", or.Name + " " + or.Message));
                    }
                }
            }

            return lstMessage;
        }


        /// <summary>
        /// 根据过滤方案获取单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="autoTimeData"></param>
        private Dictionary<string, List<long>> GetCostBill(Context ctx, List<DynamicObject> autoTimeData,out Dictionary<string,List<long>> billVcheds)
        {
            //返回值；
            Dictionary<string, List<long>> dctData = new Dictionary<string, List<long>>();
            //标记单据已生成凭证
            billVcheds = new Dictionary<string, List<long>>();


            // Each row is one entry of the scheme, so several rows can target the same form with
            // different filter schemes. Their results are merged per form id.
            foreach (DynamicObject d in autoTimeData)
            {
                //获取过滤条件
                FilterParameter filterPara = GetDefaultField(ctx, Convert.ToString(d["FFORMID"]), Convert.ToString(d["FFILTERSCHEMEID"]));

                //过滤
                Dictionary<string, List<long>> dctSrc = GetCostBillData(ctx, filterPara, d);

                //检查单据是否做了凭证
                Dictionary<string, List<long>> billVched = new Dictionary<string, List<long>>();

                // The row's fuseOrgId serves both as the settlement organization filter and as the
                // organization whose voucher parameter is checked.
                Dictionary<string, List<long>> dctSrcData = GetCostBillDataCheck(ctx, dctSrc, Convert.ToInt64(d["fuseOrgId"]), out billVched);

                if(dctSrcData != null && dctSrcData.Count > 0)
                {
                    foreach(KeyValuePair<string,List<long>> kv in dctSrcData)
                    {
                
                        string formId = kv.Key;
                        List<long> lstId = kv.Value;

                        if (dctData.ContainsKey(formId))
                        {
                            // IDs from different entries of the same form are appended without
                            // de-duplication, so a bill matched by two entries appears twice in
                            // the list.
                            dctData[formId].AddRange(lstId);
                        }
                        else
                        {
                           // Stores the list returned for this entry by reference; later entries
                           // of the same form extend that same list.
                           dctData[formId] = lstId;
                        }
                    }
                }

                //记录生成凭证的单据
                if (billVched != null && billVched.Count > 0)
                {
                    foreach (KeyValuePair<string, List<long>> kv in billVched)
                    {
                        if (billVcheds.ContainsKey(kv.Key))
                        {
                            billVcheds[kv.Key].AddRange(kv.Value);
                        }
                        else
                        {
                            billVcheds[kv.Key] = kv.Value;
                        }
                    }
                }

            }

            return dctData;
        }



        /// <summary>
        /// 获取满足过滤条件的单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterPara"></param>
        /// <param name="timeMatch"></param>
        /// <returns></returns>
        private Dictionary<string,List<long>> GetCostBillData(Context ctx,FilterParameter filterPara,DynamicObject timeMatch)
        {
            //结果值
            Dictionary<string, List<long>> dctData = new Dictionary<string, List<long>>();

            // The form to query comes from the scheme row, not from the filter parameter.
            string formId= Convert.ToString(timeMatch["FFORMID"]);

            //创建SQL构造时使用的参数对象
            QueryBuilderParemeter para = new QueryBuilderParemeter();

            // The connector is needed only when the saved scheme has its own filter text. For
            // example, an empty filter yields " FSETTLEORGID=100 ", while "A=1" yields "A=1 and
            // FSETTLEORGID=100 ".
            string sWhere =   " and ";
            if (filterPara.FilterString.Trim().Length == 0) sWhere = ""; 
   
            //默认过滤结算组织
            para.FormId = formId;
            para.SelectItems = SelectorItemInfo.CreateItems("FID");
            // The scheme's use organization is always enforced as the settlement organization,
            // whatever the saved scheme contains.
            para.FilterClauseWihtKey = filterPara.FilterString + sWhere + string.Format(" FSETTLEORGID={0} ", timeMatch["fuseOrgId"]);
            //权限过滤
            if (filterPara.IsolationOrgList != null && filterPara.IsolationOrgList.Count > 0)
            {
                // The isolation list adds a second condition combined with AND, so a bill is kept
                // only when its settlement organization equals the scheme organization and also
                // appears in that list.
                para.FilterClauseWihtKey += string.Format(" and FSETTLEORGID in ({0}) ",string.Join<long>(",",filterPara.IsolationOrgList.ToArray()));
            }

            //这里是关键；指定过滤的时候自动带出来对应的组织的inoutbusiness权限属性
            para.DefaultJoinOption = QueryBuilderParemeter.JoinOption.AutoMatchInOutBusinessScope;
            // The platform query service builds and runs the SQL from the form metadata and the
            // filter clause.
            IQueryService queryService = Kingdee.BOS.App.ServiceHelper.GetService<IQueryService>();
            //开始过滤
            DynamicObjectCollection data = queryService.GetDynamicObjectCollection(ctx, para);

            //开始记录满足条件的数据 《formid,list<>》
            if (data != null && data.Count > 0)
            {
                // Distinct collapses repeated FID rows so each bill is listed once per entry. A
                // form with no matches gets no key at all.
                dctData[formId] = data.Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            }

            return dctData;
        }

        /// <summary>
        /// 检查符合过滤条件的源单是否生成凭证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dctSrcData"></param>
        /// <param name="setttleOrgId"></param>
        /// <param name="billVched"></param>
        /// <returns></returns>
        private Dictionary<string, List<long>> GetCostBillDataCheck(Context ctx, Dictionary<string,List<long>> dctSrcData, long setttleOrgId,out Dictionary<string,List<long>> billVched)
        {
            // dctRes keeps only the bills without vouchers; billVched receives the others.
            Dictionary<string, List<long>> dctRes = new Dictionary<string, List<long>>();
            //标记生成凭证的单据
            billVched = new Dictionary<string, List<long>>();

  

            //检查系统参数--是否允许获取有凭证的源单成本  默认不允许
            if (GetOrgDonotGetCostVched(ctx, setttleOrgId) == true)
            {
                //检查单据是否已经生成凭证--找出已生成凭证的进行过滤
                bool hasVched = false;
                // Runs only when the organization parameter from GetOrgDonotGetCostVched is true;
                // otherwise the input dictionary is returned as is.
                Dictionary<long, bool> dctVchSrc;
                foreach(KeyValuePair<string,List<long>> kv in dctSrcData)
                {
                    // One voucher lookup is made per form for all of its IDs.
                    dctVchSrc = GetBillVch(ctx, kv.Key, kv.Value);

                    foreach(long id in kv.Value){

                        hasVched = false;
                        // An ID missing from the lookup result is treated as having no voucher.
                        if (dctVchSrc.ContainsKey(id)) hasVched = dctVchSrc[id];

                        if (hasVched)
                        {
                            if (billVched.ContainsKey(kv.Key))
                            {
                                billVched[kv.Key].Add(id);
                            }
                            else
                            {
                                billVched[kv.Key] = new List<long>() { id };
                            }
                        }
                        else if (dctRes.ContainsKey(kv.Key))
                        {

                            // De-duplication applies only to the bills that will be costed; the
                            // blocked list can hold the same ID twice.
                            if (!dctRes[kv.Key].Contains(id))
                                dctRes[kv.Key].Add(id);

                        }
                        else
                        {
                            dctRes[kv.Key] = new List<long>() { id };
                        }

                    }
                }
                
            }
            else
            {
                // With the parameter off, the very same dictionary instance is returned and no
                // bill is marked as blocked.
                return dctSrcData;
            }

            return dctRes;
        }

        /// <summary>
        /// 检查单据是否生成凭证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lstIds"></param>
        /// <returns></returns>
        private Dictionary<long,bool> GetBillVch(Context ctx,string formId,List<long> lstIds)
        {
            // Delegates the voucher check to the FIN common service, which returns a per-ID flag.
            IxbeNo.FIN.Contracts.ICommonService cs = IxbeNo.FIN.Contracts.ServiceFactory.GetService<IxbeNo.FIN.Contracts.ICommonService>(ctx);
            return cs.JudgeIsGenerateVoucher(ctx, formId, lstIds);
        }


        /// <summary>
        /// 检查系统参数--是否允许获取有凭证的源单成本
        /// 默认不允许
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="settleOrgId"></param>
        /// <returns></returns>
        private bool GetOrgDonotGetCostVched(Context ctx, long settleOrgId)
        {
            // A missing parameter value leaves the result false, which disables the voucher
            // filtering.
            bool res = false;
            // Reads FGetCostDonotVched from AR_SystemParameter for the given settlement
            // organization.
            object val = SystemParameterServiceHelper.GetParamter(ctx, settleOrgId, 0, "AR_SystemParameter", "FGetCostDonotVched", 0);
            if (val != null)
            {
                res = Convert.ToBoolean(val);
            }

            return res;
        }
        /// <summary>
        /// 过滤方案默认过滤条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <param name="fschemeid"></param>
        /// <returns></returns>
        private FilterParameter GetDefaultField(Context ctx, string formid, string fschemeid)
        {
            // Rebuilds the list-filter state for one saved scheme, the same way a list form would,
            // so that GetFilterParameter yields that scheme's filter string and isolation
            // organizations.
            ListFilterModel fModel = new ListFilterModel();
            // If the form metadata cannot be loaded as FormMetadata, the next line throws and the
            // caller's catch logs the message.
            FormMetadata formMetadata = MetaDataServiceHelper.Load(ctx, formid, true) as FormMetadata;
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            fModel.SetContext(ctx, businessInfo, businessInfo.GetForm().GetForgaldeRoProvider(false));
            fModel.FormId = formid;
            fModel.GetSchemeList();
            // Loading the scheme id selects the saved settings, which the following steps then
            // read.
            fModel.Load(fschemeid);
            Kingdee.BOS.Contracts.ServiceFactory.GetService<ICommonFilterService>(ctx);
            FormMetadata filterMetadata = MetaDataServiceHelper.Load(ctx, formid, true) as FormMetadata;
            // The same filter metadata is attached to both the normal and the batch filter objects
            // before the field list is initialized.
            FilterMetaData filterMetaData = CommonFilterServiceHelper.GetFilterMetaData(ctx, "");
            fModel.FilterObject.FilterMetaData = filterMetaData;
            fModel.BatchFilterObject.FilterMetaData = filterMetaData;
            fModel.InitFieldList(filterMetadata, null);
            FilterParameter filterParameter = fModel.GetFilterParameter();
            // The scheme's settings are copied into both filter objects, and GetFilterParameter is
            // then called again so the returned parameter reflects those settings.
            fModel.FilterObject.Setting = filterParameter.SchemeEntity.FilterSetting;
            fModel.BatchFilterObject.Setting = filterParameter.SchemeEntity.BatchFilterSetting;
            return fModel.GetFilterParameter();
        }

        /// <summary>
        /// 保存结果日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="timeId"></param>
        /// <param name="excutorId"></param>
        /// <param name="resultMsg"></param>
        private void InsertTimeMatchMSG(Context ctx, long timeId, long excutorId, string resultMsg)
        {
            // Adds one row per run, holding the scheme id, the executor, the server time and the
            // joined message text.
            string sql = @" INSERT INTO T_AR_TMGETCOSTMSG (FTIMELYID,FEXECUTORID,FEXCUTETIME,FEXCUTEMSG) VALUES 
                (@FTIMELYID,@FEXECUTORID,@FEXCUTETIME,@FEXCUTEMSG) ";

            DBUtils.Execute(ctx, sql, new List<SqlParam>() {
                new SqlParam("@FTIMELYID", KDDbType.Int64,  timeId), 
                new SqlParam("@FEXECUTORID", KDDbType.Int64, excutorId), 
                new SqlParam("@FEXCUTETIME", KDDbType.DateTime,TimeServiceHelper.GetSystemDateTime(ctx)), 
                new SqlParam("@FEXCUTEMSG", KDDbType.String, resultMsg) 
           });
        }


        /// <summary>
        /// 更新下次执行的时间--因为计划任务没有更新表单状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="timeData"></param>
        private void UpdateNextTime(Context ctx, DynamicObject timeData)
        {
            // The next time is computed from the time configured on the scheme, not from the
            // moment of execution.
            DateTime currentTime = Convert.ToDateTime(timeData["FEXCUTETIME"]);//取方案上的时间
            string unit = Convert.ToString(timeData["FEXECUTEINTERVALUNIT"]);
            long timeId = Convert.ToInt64(timeData["FID"]);
            int day = Convert.ToInt32(timeData["FEXCUTEDAY"]);
            // The interval unit and day value decide how far CalculateNextRunTime moves the time
            // forward.
            currentTime = ARCommonFunction.CalculateNextRunTime(ctx, unit, day, currentTime);
    
            // Only the header table is updated; the entry rows are not touched.
            string sqlUpdate = " UPDATE T_AR_TMGETCOST SET FEXECUTENEXTTIME = @nextTime WHERE FID= @fid";

            DBUtils.Execute(ctx, sqlUpdate, new List<SqlParam>() {
                new SqlParam("@nextTime", KDDbType.DateTime, currentTime), 
                 new SqlParam("@fid", KDDbType.Int64, timeId)             
           });

        }

        /// <summary>
        /// 查询获取成本数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid">方案ID</param>
        /// <returns></returns>
        public DynamicObjectCollection GetTimelyGetCostData(Context ctx, string fid)
        {
            // Returns one row per scheme entry, with the header columns repeated on each row,
            // which is the shape RunByTimelyGetCost expects.
            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();

            sbSql.Append("select a.fid,a.fnumber,a.fuseOrgId,a.fid,a.fexcuteday,a.fexcutetime,a.fexecutenexttime,a.fexecutorid,a.fexecuteintervalunit,");
            sbSql.Append("b.fentryid,b.FFORMID,b.ffilterschemeid ");
            sbSql.Append("from T_AR_TMGETCOST a inner join T_AR_TMGETCOSTENTRY b on a.fid = b.fid ");
            // Only schemes with document status 'C' and forbid status 'A' are returned.
            sbSql.Append("where a.fdocumentstatus = 'C' AND a.fforbidstatus='A'   ");
            // An empty fid returns all such schemes; a non-empty fid must parse as Int64 or the
            // conversion throws.
            if (fid.Length > 0)
            {
                sbSql.Append(" and a.fid = @fid");
                sqlParams.Add(new SqlParam("@fid", KDDbType.Int64, Convert.ToInt64(fid)));
            }
            DynamicObjectCollection data = DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());

            return data;
        }

        /// <summary>
        /// Reads the logged run results for the given scheme ids, newest first, together with the
        /// scheme number and name.
        /// </summary>
        public DynamicObjectCollection GetResultMsg(Context ctx, List<long> timelyIds)
        {

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" select tmm.ftimelyId,tmm.fexcutetime,tmm.fexcutemsg,tm.fnumber,tml.fname  ", new object[0]);
            sbSql.AppendFormat(" from T_AR_TMGETCOSTMSG tmm  ", new object[0]);
            sbSql.AppendFormat(" inner join T_AR_TMGETCOST tm on tm.fid = tmm.ftimelyid  ", new object[0]);
            sbSql.AppendFormat(" inner join T_AR_TMGETCOST_L tml on tm.fid = tml.fid ", new object[0]);
            // The ids are written directly into the IN list as numbers rather than passed as
            // parameters.
            sbSql.AppendFormat(" where FTIMELYID  in ({0}) order by tmm.fexcutetime desc  ", string.Join<long>(",", timelyIds.Select(tmid=> tmid).ToArray()));
            return DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString());
        }
    }
}
