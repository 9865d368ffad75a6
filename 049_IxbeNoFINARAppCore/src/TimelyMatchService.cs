/*
 * Runs scheduled receivable or payable write-off for one scheme. RunByTimelyMatch may first
 * advance the scheme's next run time. It then builds a filter from each scheme row's saved filter
 * scheme and collects candidate bills through MatchService. If bills were found and the settlement
 * organisation is not flagged by MatchService.SpecialNetworkControl, it makes one TimelyMatch call
 * with all collected bill sets. Every run that gets past the empty-input check writes one row to
 * T_AR_TIMELYMATCHMSG, whether it matched, found no data, was stopped by that check or threw;
 * GetResultMsg reads those rows back. GetTimelyMatchs returns the joined header-and-entry rows
 * that the run consumes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Model.ListFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.App.Core.Match;
using IxbeNo.FIN.AR.Common.Core;
using IxbeNo.FIN.AR.Contracts;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Match.Object;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.AR.App.Core
{
    /// <summary>
    /// Keeps no state between calls; each method creates its own MatchService and goes through the
    /// supplied context.
    /// </summary>
    public class TimelyMatchService : ITimelyMatchService
    {
        /// <summary>
        /// Header values such as FUSEORGID, FMATCHTYPE, FID, FEXECUTORID and FMATCHSCHEME are read
        /// from the first row only, so every row is treated as belonging to that scheme. Only
        /// FSELECTBILLID and FFILTERSCHEMEID are read per row.
        /// </summary>
        public IOperationResult RunByTimelyMatch(Context ctx, List<DynamicObject> autoTimeMatch, bool isAuto)
        {
            IOperationResult result = new OperationResult();
            try
            {
                // A null or empty list returns null instead of a result object, and no message row
                // is written.
                if (autoTimeMatch == null || autoTimeMatch.Count == 0)
                {
                    Logger.Info("FIN.TIME_ARAP", "方案允许执行，但是未获取到方案数据!");
                    return null;
                }

                // The next run time is moved only for automatic runs, and before any bills are
                // fetched. The schedule therefore advances even when the run later finds no data
                // or is stopped by NetworkControl.
                if (isAuto)
                {
                    UpdateNextTime(ctx, Convert.ToDateTime(autoTimeMatch[0]["FEXCUTETIME"]), autoTimeMatch[0]["FEXECUTEINTERVALUNIT"].ToString(), Convert.ToInt64(autoTimeMatch[0]["FID"]), Convert.ToInt32(autoTimeMatch[0]["FEXCUTEDAY"]));
                }
                // Holds one dictionary per scheme row. A row whose filter yields no bills is not
                // added, so the count checked below covers only rows that produced data.
                List<Dictionary<long, MatchBillData>> matchBillDatas = new List<Dictionary<long, MatchBillData>>();
                FilterParameter filterPara;

                foreach (DynamicObject dy in autoTimeMatch)
                {
                    filterPara = GetDefaultField(ctx, dy["FSELECTBILLID"].ToString(), dy["FFILTERSCHEMEID"].ToString());
                    Dictionary<long, MatchBillData> billDataList = new Dictionary<long, MatchBillData>();
                    billDataList = GetMatchBillData(ctx, filterPara, dy);
                    if (billDataList.Count > 0)
                    {
                        matchBillDatas.Add(billDataList);
                    }
                }

                // The match type from the first row drives the form id choice, the matching call
                // and the type written with each message row.
                string matchType = autoTimeMatch[0]["FMATCHTYPE"].ToString();
                if (matchBillDatas.Count > 0)
                {
                    List<string> resultMsg = new List<string>();

                    // 执行核销操作
                    if (NetworkControl(ctx, autoTimeMatch))
                    {
                        // NetworkControl has already logged and written its own message row, so
                        // this path returns a failed result without writing a second one.
                        result.IsSuccess = false;
                        Logger.Info("FIN.TIME_ARAP", "网控控制");
                        return result;
                    }

                    MatchParameters matchPara = new MatchParameters();
                    matchPara.SettOrgId = Convert.ToInt32(autoTimeMatch[0]["FUSEORGID"]); // 核销时，传入结算组织Id
                    matchPara.MatchType = matchType; // 业务类型（应收核销或应付核销）
                    matchPara.SpecialMatch = false; // 是否特殊核销，true：全额匹配 false:部分匹配
                    matchPara.UserId = Convert.ToInt32(autoTimeMatch[0]["FExecutorId"]);
                    // A match type of "3" selects AR_Matck; any other value, for example "4",
                    // falls through to AP_PayMatck.
                    matchPara.MatchFromId = matchType.Equals("3") ? "AR_Matck" : "AP_PayMatck"; // 核销是AR_Matck,核销界面业务对象标识formId
                    matchPara.MatchMethodID = 27L; // 核销方式为即时核销
                    // The single scheme from the first row is passed as a one-element list.
                    matchPara.SelectedSchemeId = new List<object>() { autoTimeMatch[0]["FMATCHSCHEME"] }; // 传入核销方案

                    MatchService ms = new MatchService();
                    // The result object created at the top is replaced here, so the returned
                    // success flag and messages come from TimelyMatch.
                    result = ms.TimelyMatch(ctx, matchPara, matchBillDatas);

                    // Operation messages are collected before validation errors, so that order is
                    // kept in the stored text.
                    foreach (OperateResult item in result.OperateResult)
                    {
                        resultMsg.Add(item.Message);
                    }
                    foreach (ValidationErrorInfo item in result.ValidationErrors)
                    {
                        resultMsg.Add(item.Message);
                    }
                    // The collected messages are joined with "|", for example "A" and "B" are
                    // stored as "A|B". The match type string must parse as a number for
                    // Convert.ToInt64.
                    InsertTimeMatchMSG(ctx, Convert.ToInt64(matchPara.MatchType), Convert.ToInt64(autoTimeMatch[0]["FID"]), Convert.ToInt64(autoTimeMatch[0]["FEXECUTORID"]), TimeServiceHelper.GetSystemDateTime(ctx), string.Join("|", resultMsg.Select(msg => msg).ToArray()));
                }
                else
                {   // 当取到的单据数量为空时，也要记录日志
                    // The no-data message is stored under the same scheme and executor, so an
                    // empty run still appears in GetResultMsg.
                    InsertTimeMatchMSG(ctx, Convert.ToInt64(matchType), Convert.ToInt64(autoTimeMatch[0]["FID"]), Convert.ToInt64(autoTimeMatch[0]["FEXECUTORID"]), TimeServiceHelper.GetSystemDateTime(ctx), ResManager.LoadKDString("没有获取到过滤条件对应的核销数据", "003184000021467", SubSystemType.FIN));
                }
                return result;
            }
            catch (Exception ex)
            {
                // 记录错误信息
                InsertTimeMatchMSG(ctx, Convert.ToInt64(autoTimeMatch[0]["FMATCHTYPE"].ToString()), Convert.ToInt64(autoTimeMatch[0]["FID"]), Convert.ToInt64(autoTimeMatch[0]["FEXECUTORID"]), TimeServiceHelper.GetSystemDateTime(ctx), ex.Message);
                // The exception message is stored and not rethrown, so callers see the failure
                // only through IsSuccess.
                result.IsSuccess = false;
                return result;
            }
        }

        /// <summary>
        /// 尝试核销的组织是否被网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="autoTimeMatch"></param>
        /// <returns></returns>
        protected bool NetworkControl(Context ctx, List<DynamicObject> autoTimeMatch)
        {
            // Returns true at the first organisation flagged true, after writing a log line and a
            // message row. An empty dictionary, or all-false values, leaves the result false.
            bool result = false;
            MatchService ms = new MatchService();
            long orgId = Convert.ToInt64(autoTimeMatch[0]["FUSEORGID"]);
            string matchType = autoTimeMatch[0]["FMATCHTYPE"].ToString();
            // Only the first row's settlement organisation and match type are checked.
            Dictionary<long ,bool> resultNetwork = ms.SpecialNetworkControl(ctx, new List<long>() { orgId }, new string[] { matchType });
            foreach (var item in resultNetwork)
            {
                if (item.Value)
                {
                    string msg = ResManager.LoadKDString("结算组织【{0}】正在核销中！", "003176000001822", SubSystemType.FIN, orgId);
                    Logger.Info("FIN.TIME_ARAP", msg);
                    // 记录日志
                    InsertTimeMatchMSG(ctx, Convert.ToInt64(matchType), Convert.ToInt64(autoTimeMatch[0]["FID"]), Convert.ToInt64(autoTimeMatch[0]["FEXECUTORID"]), TimeServiceHelper.GetSystemDateTime(ctx), msg);
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取全局过滤条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <param name="fschemeid"></param>
        /// <returns></returns>
        private FilterParameter GetDefaultField(Context ctx, string formid, string fschemeid)
        {
            // 应收过滤与应付过滤一致
            FilterModel model = new ListFilterModel();
            // The filter model is always built on AR_QuickMatchFilter metadata. Only FormId and
            // the field list come from the form named by formid.
            FormMetadata metaDefault = MetaDataServiceHelper.Load(ctx, "AR_QuickMatchFilter", true) as FormMetadata;
            BusinessInfo busInfoDefault = metaDefault.BusinessInfo;
            model.SetContext(ctx, busInfoDefault, busInfoDefault.GetForm().GetForgaldeRoProvider(false));
            model.FormId = formid;

            model.GetSchemeList();
            // Loads the saved scheme fschemeid into the model after the scheme list has been
            // fetched.
            model.Load(fschemeid);

            ICommonFilterService srvice = ServiceFactory.GetService<ICommonFilterService>(ctx);

            FormMetadata FilterFormMeta = MetaDataServiceHelper.Load(ctx, formid, true) as FormMetadata;
            var filterMeta = CommonFilterServiceHelper.GetFilterMetaData(ctx, "");
            model.FilterObject.FilterMetaData = filterMeta;
            model.BatchFilterObject.FilterMetaData = filterMeta;

            // Fields come from the selected bill form's metadata, so filter conditions refer to
            // that form's fields.
            model.InitFieldList(FilterFormMeta);
            // 初始化参数
            FilterParameter filterParameter = model.GetFilterParameter();
            model.FilterObject.Setting = filterParameter.SchemeEntity.FilterSetting;
            model.BatchFilterObject.Setting = filterParameter.SchemeEntity.BatchFilterSetting;
            return model.GetFilterParameter();
        }

        /// <summary>
        /// 获取待核销的单据数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterPara"></param>
        /// <param name="timeMatch"></param>
        /// <returns></returns>
        public Dictionary<long, MatchBillData> GetMatchBillData(Context ctx, FilterParameter filterPara, DynamicObject timeMatch)
        {
            MatchParameters matchPara = new MatchParameters();
            // Marks the request as coming from the scheduled run. Organisation, match type and
            // bill form are taken from this one scheme row.
            matchPara.IsNewTimeMatch = true;
            matchPara.MatchType = timeMatch["FMATCHTYPE"].ToString();
            matchPara.SpecialMatch = false;
            matchPara.SettOrgId = Convert.ToInt32(timeMatch["FUSEORGID"]);
            matchPara.SelectBillFromId = timeMatch["fselectbillid"].ToString();
            // Isolation organisations are joined into a comma list, for example 100 and 101 become
            // "100,101".
            matchPara.filterOrgList = string.Join(",", filterPara.IsolationOrgList.Select(item => item).ToArray());

            MatchService ms = new MatchService();
            return ms.GetTimelyBillData(ctx, matchPara, filterPara);
        }
        /// <summary>
        /// 核销后，将核销结果存入数据库，
        /// </summary>
        /// <param name="matchType">核销类型</param>
        /// <param name="timeMatchId">定时核销方案Id</param>
        /// <param name="excutorId">执行人</param>
        /// <param name="excuTime">执行时间</param>
        /// <param name="resultMsg">执行结果</param>
        private void InsertTimeMatchMSG(Context ctx, long matchType,long timeMatchId, long excutorId, DateTime excuTime, string resultMsg)
        {
            // Writes exactly one message row per call, with all values passed as parameters.
            string sql = @" INSERT INTO T_AR_TIMELYMATCHMSG (FMATCHTYPE,FTIMELYMATCHID,FEXECUTORID,FEXCUTETIME,FEXCUTEMSG) VALUES 
                (@FMATCHTYPE,@FTIMELYMATCHID,@FEXECUTORID,@FEXCUTETIME,@FEXCUTEMSG) ";
            DBUtils.Execute(ctx, sql, new List<SqlParam>() {
                new SqlParam("@FMATCHTYPE", KDDbType.Int64, matchType),
                new SqlParam("@FTIMELYMATCHID", KDDbType.Int64, timeMatchId),
                new SqlParam("@FEXECUTORID",KDDbType.Int64, excutorId),
                new SqlParam("@FEXCUTETIME", KDDbType.DateTime, excuTime),
                new SqlParam("@FEXCUTEMSG", KDDbType.String, resultMsg)
                }
            );
        }
        /// <summary>
        /// 修改下一次执行时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="settingTime"></param>
        /// <param name="excuUnit"></param>
        /// <param name="timeMatchId"></param>
        /// <param name="excuDay"></param>
        private void UpdateNextTime(Context ctx, DateTime settingTime, string excuUnit, long timeMatchId, int excuDay)
        {
            // The next time is computed from the configured execute time, not from the current
            // time, using the interval unit and day. The result overwrites FEXECUTENEXTTIME for
            // that FID only.
            settingTime = ARCommonFunction.CalculateNextRunTime(ctx, excuUnit, excuDay, settingTime);
            string sql = @" UPDATE T_AR_TIMELYMATCH SET FEXECUTENEXTTIME = @nextTime WHERE FID= @fid";
            DBUtils.Execute(ctx, sql, new List<SqlParam>() {
                new SqlParam("@nextTime", KDDbType.DateTime, settingTime),
                new SqlParam("@fid", KDDbType.Int64, timeMatchId)
                }
            );
        }
        /// <summary>
        /// 查询所有定时核销方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetTimelyMatchs(Context ctx, string fid)
        {
            System.Text.StringBuilder strSqlBuilder = new System.Text.StringBuilder();
            List<SqlParam> paras = new List<SqlParam>();

            // The inner join returns one row per entry and repeats the header columns on each.
            // That is why RunByTimelyMatch can read header values from its first row, and a header
            // with no entries returns nothing.
            strSqlBuilder.Append("select a.fid,a.fnumber,a.fuseOrgId,a.fmatchscheme,a.fexcuteday,a.fexcutetime,a.fexecutenexttime,a.fexecutorid,a.fexecuteintervalunit,a.fmatchtype,  ");
            strSqlBuilder.Append("b.fentryid,b.fselectbillid,b.ffilterschemeid  ");
            strSqlBuilder.Append("from t_ar_timelymatch a inner join t_ar_timelymatchentry b on a.fid = b.fid ");
            // Only headers with document status 'C' and forbid status 'A' are returned.
            strSqlBuilder.Append("where a.fdocumentstatus = 'C' AND a.fforbidstatus='A'   ");
            // An empty fid returns every qualifying scheme. A non-empty fid must parse as Int64,
            // or Convert.ToInt64 throws.
            if (fid.Length > 0)
            {
                strSqlBuilder.Append(" and a.fid = @fid");
                paras.Add(new SqlParam("@fid", KDDbType.Int64, Convert.ToInt64(fid)));
            }
            return DBUtils.ExecuteDynamicObject(ctx, strSqlBuilder.ToString(), null, null, CommandType.Text, paras.ToArray());
        }

        /// <summary>
        /// 查询即时核销的处理结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="timelyMatchIds">即时核销Id</param>
        /// <param name="matchType">核销类型，即时核销（应收或应付）</param>
        /// <returns></returns>
        public DynamicObjectCollection GetResultMsg(Context ctx, List<long> timelyMatchIds, string matchType)
        {
            System.Text.StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.AppendFormat(@" select tmm.ftimelyMatchId,tmm.fexcutetime,tmm.fexcutemsg,tm.fnumber,tml.fname  ");
            strSqlBuilder.AppendFormat(@" from t_ar_timelymatchmsg tmm  ");
            strSqlBuilder.AppendFormat(@" inner join t_ar_timelymatch tm on tm.fid = tmm.ftimelymatchid  ");
            strSqlBuilder.AppendFormat(@" inner join t_ar_timelymatch_l tml on tm.fid = tml.fid ");
            // The ids are written straight into the IN clause, for example 5 and 7 give "in
            // (5,7)", while the match type is bound as a parameter. Rows come newest first, and
            // each message row repeats once per matching t_ar_timelymatch_l row.
            strSqlBuilder.AppendFormat(@" where FTIMELYMATCHID  in ({0}) and tm.FMATCHTYPE = @matchType order by tmm.fexcutetime desc  ", string.Join(",", timelyMatchIds.Select(tmid => tmid).ToArray()));
            return DBUtils.ExecuteDynamicObject(ctx, strSqlBuilder.ToString(), null, null, CommandType.Text, new SqlParam("@matchType", KDDbType.String, matchType));
        }
    }
}
