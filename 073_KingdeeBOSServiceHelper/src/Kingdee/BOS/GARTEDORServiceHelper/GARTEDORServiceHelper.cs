/*
 * Exposes financial-report operations as static methods. Each one opens a service proxy from
 * ServiceFactory for the caller's Context, forwards its arguments and closes the proxy in a
 * finally block, so the proxy is released whether the call returns or throws. The methods fall
 * into groups by proxy: aggregation reads, scheduled report generation, calculation and function
 * evaluation, common lookups and permissions, report reads, report writes and one API call. A few
 * methods drop or narrow an argument before forwarding. The class has no fields, so no state
 * survives between calls and each call opens its own proxy. SendOpenSoldeRelAction is the
 * exception: it calls no service and instead assembles login and session values into a client
 * action on a form view.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.OuterFunc;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.GARTEDORServiceHelper
{
    ///<summary>
    /// 财务报表-帮助类                
    ///</summary>
    [HotUpdate]
    public class GARTEDORServiceHelper
    {
        #region 聚合表

        #region GetSummaryReportData
/// <summary>
/// 分次分段读取聚合数据，存入动态对象集合
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="dynType">动态实体类型</param>
/// <param name="columnAndItemMap">聚合列对应的税目ID</param>
/// <param name="param">报表参数</param>
/// <returns>聚合数据存储对象集合</returns>
public static DynamicObjectCollection GetSummaryReportData(Context ctx, DynamicObjectType dynType, Dictionary<string, Tuple<long, long>> columnAndItemMap, AmbSummaryReportParam param)
{
    // This uses the generic ServiceFactory.GetService lookup, not a named factory method. If
    // getting the proxy throws, the try is never entered and CloseService is not reached, because
    // there is nothing to close.
    IKDSAmbService service = ServiceFactory.GetService<IKDSAmbService>(ctx);
    try
    {
        // dynType sets the shape of the objects in the returned collection, and columnAndItemMap
        // pairs each aggregate column key with two long IDs. Both are passed to the service
        // untouched along with param.
        return service.GetSummaryReportData(ctx, dynType, columnAndItemMap, param);
    }
    finally
    {
        // This runs after the service call returns or throws, so the proxy is released on both
        // paths. An exception from the call still reaches the caller once this line has run.
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetSummaryReportData

        #region GetSummaryReportData
/// <summary>
/// 分次分段读取聚合数据
/// </summary>
/// <param name="ctx">当前上下文</param>
/// <param name="param">报表参数</param>
/// <returns>聚合后的数据</returns>
public static DataTable GetSummaryReportData(Context ctx, AmbSummaryReportParam param)
{
    // This overload uses the same aggregate service as the one above but sends no target type and
    // no column map, so the result comes back as a plain DataTable instead of dynamic objects.
    IKDSAmbService service = ServiceFactory.GetService<IKDSAmbService>(ctx);
    try
    {
        return service.GetSummaryReportData(ctx, param);
    }
    finally
    {
        // The proxy is closed before the DataTable reaches the caller. The table is returned as
        // the service built it.
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetSummaryReportData

        #endregion 聚合表

        #region 定时生成报表

        #region CreateReport
/// <summary>
/// 自动生成报表
/// </summary>
/// <param name="ctx"></param>
/// <param name="gartedorContext"></param>
/// <param name="schemeParam"></param>
/// <param name="isManul">是否手工</param>
public static IOperationResult CreateReport(Context ctx, GARTEDORContext gartedorContext, AutoCreateReportParameter schemeParam, bool isManul)
{
    // The scheduled-generation helpers get their proxy from a dedicated factory method for the
    // auto-create service rather than from the generic GetService.
    IKDSAutoCreateReportService service = ServiceFactory.GetGARTEDORAutoCreateReportService(ctx);
    try
    {
        // isManul is forwarded exactly as given. This single-scheme overload and the list overload
        // below differ only in whether one AutoCreateReportParameter is sent or a whole list.
        return service.CreateReport(ctx, gartedorContext, schemeParam, isManul);
    }
    finally
    {
        // Because the close is in finally, a generation run that throws does not leave the
        // auto-create proxy open.
        ServiceFactory.CloseService(service);
    }
}

        #endregion CreateReport

        #region CreateReport
/// <summary>
/// 批量生成报表
/// </summary>
/// <param name="ctx"></param>
/// <param name="gartedorContext"></param>
/// <param name="lstSchemeParam"></param>
/// <param name="isManul">是否手工</param>
public static IOperationResult CreateReport(Context ctx, GARTEDORContext gartedorContext, IList<AutoCreateReportParameter> lstSchemeParam, bool isManul)
{
    // In the batch form the whole list goes to the service in a single call, so one proxy serves
    // every scheme in it rather than one proxy per scheme.
    IKDSAutoCreateReportService service = ServiceFactory.GetGARTEDORAutoCreateReportService(ctx);
    try
    {
        // An empty or null list is handed over as it is, because the helper does no checking of
        // its own before forwarding.
        return service.CreateReport(ctx, gartedorContext, lstSchemeParam, isManul);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion CreateReport

        #region CreateReportWithProgress
/// <summary>
/// 带进度条批量生成报表
/// </summary>
/// <param name="ctx"></param>
/// <param name="gartedorContext"></param>
/// <param name="lstSchemeParam"></param>
public static string CreateReportWithProgress(Context ctx, GARTEDORContext gartedorContext, IList<AutoCreateReportParameter> lstSchemeParam)
{
    // Unlike CreateReport, this method takes no isManul argument and returns a string rather than
    // an IOperationResult. The string is returned unchanged.
    IKDSAutoCreateReportService service = ServiceFactory.GetGARTEDORAutoCreateReportService(ctx);
    try
    {
        return service.CreateReportWithProgress(ctx, gartedorContext, lstSchemeParam);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion CreateReportWithProgress

        #endregion 定时生成报表

        #region GetComputeTask
/// <param name="ctx"></param>
/// <param name="taskId"></param>
public static ComputeTask GetComputeTask(Context ctx, string taskId)
{
    // Compute tasks come from IComputeService through the generic lookup. taskId is a string, the
    // same form in which AddRecalculateSheetComputeTask returns its value and
    // GetRecalculateSheetByComputeIds takes its list.
    IComputeService service = ServiceFactory.GetService<IComputeService>(ctx);
    try
    {
        return service.GetComputeTask(ctx, taskId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

#endregion GetComputeTask

        #region GetProfitCenterIdByRptId
/// <summary>
/// 根据表ID，获取删除计划的利润中心Id集合(报表分次操作文件锁)
/// </summary>
/// <param name="ctx"></param>
/// <param name="RptId">表ID</param>
       public static List<int>GetProfitCenterIdByRptId(Context ctx, string RptId)
       {
            // This lookup uses the auto-create proxy rather than the common proxy. RptId is passed
            // as a string, and the profit-center IDs come back as ints.
            IKDSAutoCreateReportService service = ServiceFactory.GetGARTEDORAutoCreateReportService(ctx);
            try
            {
                return service.GetProfitCenterIdByRptId(ctx, RptId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
      }
        #endregion GetProfitCenterIdByRptId

        #region UpdateAutoCreateRptScheme
/// <summary>
/// 更新自动生成表方案
/// </summary>
/// <param name="ctx"></param>
public static void UpdateAutoCreateRptScheme(Context ctx)
{
    // Only the context is sent and nothing is returned, so any failure reaches the caller only as
    // an exception raised after the proxy is closed.
    IKDSAutoCreateReportService service = ServiceFactory.GetGARTEDORAutoCreateReportService(ctx);
    try
    {
        service.UpdateAutoCreateRptScheme(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion UpdateAutoCreateRptScheme

        #region HasAcctBookPermission
/// <summary>查询当前用户在指定账簿上是否有权限</summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="acctBookId">账簿Id</param>
/// <returns>存在权限返回true， 否则返回false</returns>
public static bool HasAcctBookPermission(Context ctx, long acctBookId)
{
    // This permission check goes through the calculate proxy. The other permission helpers further
    // down use the common proxy.
    IKDSCaculateService service = ServiceFactory.GetGARTEDORCaculateService(ctx);

    try
    {
        return service.HasAcctBookPermission(ctx, acctBookId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion HasAcctBookPermission

        #region RecalculateSpreadReport
/// <summary>
/// 重算电子表格报表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportProperty">报表属性</param>
/// <param name="rptJsonData">报表Json数据</param>
/// <returns>重算后答复结果</returns>
public static Dictionary<string, Dictionary<string, object>> RecalculateSpreadReport(Context ctx, GARTEDORContext gartedorContext, ReportProperty reportProperty, JSONObject rptJsonData)
{
    // Both RecalculateSpreadReport overloads use the calculate service. They differ only in
    // whether a ReportProperty or an EDalvaVia describes the report.
    IKDSCaculateService service = ServiceFactory.GetGARTEDORCaculateService(ctx);
    try
    {
        // reportProperty and rptJsonData are sent together, and the two-level dictionary that the
        // service builds, keyed by string at both levels, is returned as it is.
        return service.RecalculateSpreadReport(ctx, gartedorContext, reportProperty, rptJsonData);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

/// <summary>
/// 重算电子表格报表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="edalvaVia">报表数据</param>
/// <param name="rptJsonData">报表Json数据</param>
/// <returns>重算后答复结果</returns>
public static Dictionary<string, Dictionary<string, object>> RecalculateSpreadReport(Context ctx, GARTEDORContext gartedorContext, EDalvaVia edalvaVia, JSONObject rptJsonData)
{
    IKDSCaculateService service = ServiceFactory.GetGARTEDORCaculateService(ctx);
    try
    {
        return service.RecalculateSpreadReport(ctx, gartedorContext, edalvaVia, rptJsonData);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion RecalculateSpreadReport

        #region RecalculateSpreadSheet
/// <summary>
/// 重算电子表格
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportProperty">报表数据</param>
/// <param name="rptJsonData">报表Json数据</param>
/// <returns>重算后答复结果</returns>
public static Dictionary<string, Dictionary<string, object>> RecalculateSpreadSheet(Context ctx, GARTEDORContext gartedorContext, ReportProperty reportProperty, JSONObject rptJsonData)
{
    // RecalculateSpreadSheet takes the same four argument types as the ReportProperty form of
    // RecalculateSpreadReport but calls a different service method, so one cannot stand in for the
    // other.
    IKDSCaculateService service = ServiceFactory.GetGARTEDORCaculateService(ctx);
    try
    {
        return service.RecalculateSpreadSheet(ctx, gartedorContext, reportProperty, rptJsonData);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion RecalculateSpreadSheet

        #region RecalculateFormula
/// <summary>
/// 重算公式
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportProperty">报表数据</param>
/// <param name="lstFormula">公式列表</param>
/// <returns>公式重算返回结果</returns>
public static Dictionary<string, Dictionary<string, object>> RecalculateFormula(Context ctx, GARTEDORContext gartedorContext, ReportProperty reportProperty, List<string> lstFormula)
{
    // lstFormula is sent as one batch of formula strings. The results come back in the same
    // two-level dictionary shape that the spreadsheet recalculations return.
    IKDSCaculateService service = ServiceFactory.GetGARTEDORCaculateService(ctx);
    try
    {
        return service.RecalculateFormula(ctx, gartedorContext, reportProperty, lstFormula);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion RecalculateFormula

        #region GetYearPeriodByDate
/// <summary>
/// 根据日期，报表周期获取年、期间
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="acctPolicyId">账簿</param>
/// <param name="rptCycle">报表周期</param>
/// <param name="date">日期</param>
/// <returns>年,期间</returns>
public static Tuple<int, int> GetYearPeriodByDate(Context ctx, long acctPolicyId, int rptCycle, DateTime date)
{
    // This converts a date to a pair of ints. acctPolicyId and rptCycle travel with the date, and
    // the tuple from the common proxy is returned without change.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetYearPeriodByDate(ctx, acctPolicyId, rptCycle, date);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetYearPeriodByDate

        #region GetDateByYearAndPeriod
/// <summary>
/// 根据年、期间，报表周期获取开始和结束日期
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="acctPolicyId">账簿</param>
/// <param name="rptCycle">报表周期</param>
/// <param name="year">年</param>
/// <param name="period">期间</param>
/// <returns>开始日期,结束日期</returns>
public static Tuple<DateTime, DateTime> GetDateByYearAndPeriod(Context ctx, long acctPolicyId, int rptCycle, int year, int period)
{
    // This converts the other way: year and period in, a pair of DateTime values out. It takes the
    // same acctPolicyId and rptCycle as GetYearPeriodByDate, so the two can work together for one
    // book and cycle.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetDateByYearAndPeriod(ctx, acctPolicyId, rptCycle, year, period);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetDateByYearAndPeriod

        #region GetGLPeriodByPolicyAndDate
/// <summary>
/// 根据会计政策和日期获得会计期间的年份和期间
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="policyId">会计政策ID</param>
/// <param name="date">所属日期</param>
/// <returns>返回年份和期间</returns>
public static Tuple<int, int> GetGLPeriodByPolicyAndDate(Context ctx, long policyId, DateTime date)
{
    // Unlike GetYearPeriodByDate, no report cycle is sent here. Only the accounting policy and the
    // date reach the service.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetGLPeriodByPolicyAndDate(ctx, policyId, date);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetGLPeriodByPolicyAndDate

        #region GetAccountMaxPeriodEndDate
/// <summary>
/// 根据会计政策和年份获得年份内最大期间的结束日期
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="policyId">会计政策ID</param>
/// <param name="year">年份</param>
/// <returns>返回年份内的结束最大期间的结束日期</returns>
public static DateTime GetAccountMaxPeriodEndDate(Context ctx, long policyId, int year)
{
    // A single DateTime comes back for the given policy and year. A failing lookup raises an
    // exception after the proxy is closed rather than returning a default date.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetAccountMaxPeriodEndDate(ctx, policyId, year);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetAccountMaxPeriodEndDate

        #region IsStartPermButNotSetUserPermitedRule
/// <summary>
/// 是否启用报表权限，并且没有任何报表授权用户的规则。
/// </summary>
/// <param name="ctx">上下文</param>
public static bool IsStartPermButNotSetUserPermitedRule(Context ctx)
{
    // This reads permission settings for the current context only, with no report or user ID
    // passed.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.IsStartPermButNotSetUserPermitedRule(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion IsStartPermButNotSetUserPermitedRule

        #region HaveReportPermission
/// <summary>
/// 是否拥有相应报表的权限。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptId">报表Id</param>
/// <returns>true：存在权限；false：不存在权限。</returns>
public static bool HaveReportPermission(Context ctx, string rptId)
{
    // rptId is a string here, while most of the report helpers further down take report IDs as
    // Guid.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.HaveReportPermission(ctx, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion HaveReportPermission

        #region GetReportPermissionFilter

/// <summary>
/// 获取报表权限过滤条件。
/// </summary>
/// <param name="ctx">上下文</param>
/// <returns>过滤条件，注意若权限没有启用，则返回“”</returns>
public static string GetReportPermissionFilter(Context ctx)
{
    // The service's filter text is returned unchanged. Nothing is appended, trimmed or checked
    // here before the caller gets it.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetReportPermissionFilter(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetReportPermissionFilter

        #region GetRptSamplePemissionFilter

/// <summary>
/// 获取模板权限过滤条件。
/// </summary>
/// <param name="ctx">上下文</param>
/// <returns>过滤条件，注意若权限没有启用或是管理员或会计核算体系管理员，则返回“”</returns>
public static string GetRptSamplePemissionFilter(Context ctx)
{
    // This has the same shape as GetReportPermissionFilter, a context-only call returning text,
    // but it targets report samples.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetRptSamplePemissionFilter(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetRptSamplePemissionFilter

        #region HaveRptSamplePermission

/// <summary>
/// 是否拥有相应模板的权限
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="sampleId">模板</param>
/// <returns>true：存在权限；false：不存在权限。</returns>
public static bool HaveRptSamplePermission(Context ctx, Guid sampleId)
{
    // sampleId is a Guid, whereas GetRptSampleId below returns sample IDs as strings. A caller
    // joining the two must convert between them.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.HaveRptSamplePermission(ctx, sampleId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion HaveRptSamplePermission

        #region IsRptPermissionSetting

/// <summary>
/// 是否开启报表权限以及是否应用权限，并且没有任何报表授权用户的规则
/// </summary>
/// <param name="ctx"></param>
public static bool IsRptPermissionSetting(Context ctx)
{
    // This is a second permission-setting check beside IsStartPermButNotSetUserPermitedRule. Each
    // makes its own service call, so calling both opens two proxies one after the other.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.IsRptPermissionSetting(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion IsRptPermissionSetting

        #region GetKPIByOrgId

/// <summary>
/// 根据当前组织获取指标。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="OrgId">当前组织Id，如果OrgId为0，则取所有指标</param>
/// <returns>指标列表</returns>
public static List<string> GetKPIByOrgId(Context ctx, string OrgId)
{
    // OrgId is passed as a string, although the related KPI helpers below take int IDs. No parsing
    // happens here, so whatever text is given reaches the service.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetKPIByOrgId(ctx, OrgId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetKPIByOrgId

        #region GetSchemeByKPIName


/// <summary>
/// 根据指标和当前组织获取绑定的公式参数方案。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="kpiID">指标ID</param>
/// <param name="OrgId">当前组织ID</param>
/// <param name="SchemeId">当前方案ID</param>
/// <returns>方案列表</returns>
public static List<Tuple<int, string>> GetSchemeByKPIName(Context ctx, int kpiID, int OrgId, int SchemeId)
{
    // All three IDs are ints, and each returned tuple pairs an int with a string.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetSchemeByKPIName(ctx, kpiID, OrgId, SchemeId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetSchemeByKPIName

        #region GetPermissionSchemeBySchemeId


/// <summary>
/// 根据数据权限方案Id查询数据权限方案Id
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="SchemeId">数据权限方案ID</param>
/// <returns>方案列表</returns>
public static List<Tuple<int, string, string>> GetPermissionSchemeBySchemeId(Context ctx, int SchemeId)
{
    // Only the scheme ID is sent. Each returned tuple carries one int and two strings.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetPermissionSchemeBySchemeId(ctx, SchemeId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetPermissionSchemeBySchemeId

        #region DeleteKPIAuthByKPIName

/// <summary>
/// 根据数据权限方案和指标删除数据权限指标授权分录。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="kpiID">指标ID</param>
/// <param name="FID">主表ID</param>
/// <param name="OrgId">组织ID</param>
/// <param name="SchemeId">方案ID</param>
public static void DeleteKPIAuthByKPIName(Context ctx, int kpiID, int FID, int OrgId, int SchemeId)
{
    // This deletion returns nothing, so the caller learns of a failure only through an exception
    // that surfaces after the proxy is closed.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
         service.DeleteKPIAuthByKPIName(ctx, kpiID, FID, OrgId, SchemeId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion DeleteKPIAuthByKPIName

        #region DeleteKPIAuthByKPIScheme

/// <summary>
/// 根据方案id级联数据权限指标授权分录
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="SchemeId">方案ID</param>
public static void DeleteKPIAuthByKPIScheme(Context ctx,int SchemeId)
{
    // This is the scheme-wide form. Only SchemeId is sent, whereas DeleteKPIAuthByKPIName also
    // narrows by KPI, FID and organisation.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        service.DeleteKPIAuthByKPIScheme(ctx, SchemeId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion DeleteKPIAuthByKPIScheme

        #region CheckKPISchemeIDIsUsed

/// <summary>
/// 校验方案ID是否被引用。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="schemeID">方案ID</param>
/// <returns>存在返回true，不存在返回false</returns>
public static bool CheckKPISchemeIDIsUsed(Context ctx,string schemeID)
{
    // schemeID is a string here, while the delete helpers above take the scheme ID as an int.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.CheckKPISchemeIDIsUsed(ctx, schemeID);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion CheckKPISchemeIDIsUsed

        #region GetParamIdsByFormulaName

/// <summary>
/// 根据参数名称获取所有指标ID。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="formulaName">参数名称</param>
/// <returns>指标列表</returns>
public static List<int> GetParamIdsByFormulaName(Context ctx,string formulaName)
{
    // This looks up by formula name and returns the int IDs that the service reports.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetParamIdsByFormulaName(ctx, formulaName);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetParamIdsByFormulaName

        #region GetKPIParamScheme

/// <summary>
/// 获取指标引用参数数据。
/// </summary>
/// <param name="ctx">上下文</param>
/// <returns><方案名称，方案ID></returns>
public static List<Tuple<string, int, int>> GetKPIParamScheme(Context ctx)
{
    // No filter argument is passed, so the whole set of (string, int, int) tuples is requested in
    // one call.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetKPIParamScheme(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetKPIParamScheme

        #region ImportKPIDefFromItemDataFormula

/// <summary>
/// 从报表数据提供方公式导入指标参数方案定义。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="LstFormular">数据提供方公式列表</param>
public static IOperationResult ImportKPIDefFromItemDataFormula(Context ctx, List<Tuple<string, int, int, string>> LstFormular)
{
    // Each tuple in LstFormular carries a string, two ints and a string. The batch is imported in
    // one call and the outcome comes back as an IOperationResult.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.ImportKPIDefFromItemDataFormula(ctx, LstFormular);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion ImportKPIDefFromItemDataFormula

        #region GetKPIParamSchemeByKPIID

/// <summary>
/// 根据指标ID获取指标引用参数数据。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="kpiID">指标ID</param>
/// <returns>List<Tuple<方案ID，方案名称>，,
/// </returns>
public static List<Tuple<int, string>> GetKPIParamSchemeByKPIID(Context ctx, int kpiID)
{
    // This is the per-KPI form of GetKPIParamScheme. It returns (int, string) pairs instead of the
    // wider three-part tuples.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetKPIParamSchemeByKPIID(ctx, kpiID);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetKPIParamSchemeByKPIID

        #region DeleteKPIUsedInParamScheme

/// <summary>
/// 根据指标ID删除方案引用指标的数据。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="kpiID">指标ID</param>
/// <param name="SchemeIds">方案ID集合，逗号分割</param>
/// <returns>不返回任何值</returns>
public static void DeleteKPIUsedInParamScheme(Context ctx, int kpiID, string SchemeIds)
{
    // SchemeIds travels as one string, so a caller holding several IDs must join them into the
    // form the service expects before calling.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        service.DeleteKPIUsedInParamScheme(ctx, kpiID, SchemeIds);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion DeleteKPIUsedInParamScheme


        #region GetCustomFuncId

/// <summary>
/// 根据自定义函数名称获取自定义函数ID
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="customFuncName">自定义函数名称</param>
/// <returns>返回自定义函数ID，未找到返回0</returns>
public static int GetCustomFuncId(Context ctx, string customFuncName)
{
    // This maps a custom function's name to its ID. The int result can feed
    // GetCustomFuncItemDataTypeIDList, which takes the ID as a long.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetCustomFuncId(ctx, customFuncName);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion

        #region GetCustomFuncItemDataTypeIDList

/// <summary>
/// 根据自定义函数ID获取表达式元素类型ID集合
/// </summary>
/// <param name="ctx"></param>
/// <param name="customFuncID"></param>
/// <returns>表达式元素类型ID集合</returns>
public static List<int> GetCustomFuncItemDataTypeIDList(Context ctx, long customFuncID)
{
    // customFuncID is a long, so an int from GetCustomFuncId widens into it without loss.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetCustomFuncItemDataTypeIDList(ctx, customFuncID);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetCustomFuncItemDataTypeIDList

        #region GetRptSampleId
/// <summary>
/// 根据表样名称或编码获取表样ID
/// </summary>
public static string GetRptSampleId(Context ctx, string rptSampleInfo)
{
    // The single string argument is sent as typed. The sample ID comes back as a string, unlike
    // the Guid that HaveRptSamplePermission takes.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetRptSampleId(ctx, rptSampleInfo);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetRptSampleId

        #region GetMainRptItemData
/// <summary>
/// 获取模版项目数据
/// </summary>
/// <param name="ctx"></param>
/// <param name="year">年</param>
/// <param name="period">会计期间</param>
public static List<MainRptItemData> GetMainRptItemData(Context ctx, int year, int period)
{
    // Year and period are plain ints. No range check happens before they reach the service.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetMainRptItemData(ctx, year, period);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetMainRptItemData

        #region GetMaterialMasterIdByNumber
/// <summary>
/// 根据物料编号获取MasterId
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="number">物料编码</param>
/// <returns>返回物料内码，注意若有多个则返回为空</returns>
public static long GetMaterialMasterIdByNumber(Context ctx, string number)
{
    // number is sent exactly as typed, and the result is a long ID from the common proxy.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetMaterialMasterIdByNumber(ctx, number);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetMaterialMasterIdByNumber

        #region OpenRptInMultiClient
/// <summary>
/// 获取系统参数，用于确认是否允许将报表在同个浏览端的多个浏览器窗口中打开
/// </summary>
public static bool OpenRptInMultiClient(Context ctx)
{
    // This reads a system setting with no argument beyond the context, so two calls can differ
    // only if the setting changes between them.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.OpenRptInMultiClient(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion OpenRptInMultiClient

        #region OpenRptClientUseLocalAction
/// <summary>
/// 打开报表客户端时使用本地服务的方式进行
/// </summary>
public static bool OpenRptClientUseLocalAction(Context ctx)
{
    // Like OpenRptInMultiClient, this is a context-only flag read, and the bool comes straight
    // from the common proxy.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.OpenRptClientUseLocalAction(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion OpenRptClientUseLocalAction

        #region GetDetailType
/// <summary>
/// 根据数据提供方方案获取表格明细明细分录类型
/// </summary>
public static string GetDetailType(Context ctx, string valueSource, bool isFlexItemId = false)
{
    // isFlexItemId defaults to false, so callers that omit it send false to the service
    // explicitly.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetDetailType(ctx, valueSource, isFlexItemId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetDetailType

        #region DetailStrategytypeStatus
/// <summary>
/// 根据数据提供方案获取心明明的数据类型的：确认列表是否可编辑；钻取URL是否可编辑；URL FormName是否可编辑
/// </summary>
public static bool DetailStrategytypeStatus(Context ctx,string valueSource)
{
    // valueSource is sent as given, and a single bool comes back.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.DetailStrategytypeStatus(ctx, valueSource);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion DetailStrategytypeStatus

        #region GetOrgIdsdByAccountOrgId
/// <summary>
/// 根据账簿获取当前核算体系所有组织
/// </summary>
/// <param name="ctx"></param>
/// <param name="acctSystemId">当前账簿所在核算体系Id</param>
/// <param name="OrgId">当前账簿对应组织Id</param>
public static List<long> GetOrgIdsdByAccountOrgId(Context ctx, long acctSystemId, long OrgId)
{
    // Both IDs are longs, and the organisation IDs come back as a list of longs.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetOrgIdsdByAccountOrgId(ctx, acctSystemId, OrgId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetOrgIdsdByAccountOrgId

        #region WriteOperateLog
/// <summary>
/// 记录操作日志。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">KDS上下文</param>
/// <param name="reportId">表ID</param>
/// <param name="operNumber">操作标识</param>
public static void WriteOperateLog(Context ctx, GARTEDORContext gartedorContext, Guid reportId, GARTEDOREnums.KDOperNumber operNumber)
{
    // This writes a log entry and returns nothing. operNumber is a GARTEDOREnums.KDOperNumber
    // value, the same enum type that CheckIsViewOnlyUser takes.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        service.WriteOperateLog(ctx, gartedorContext,reportId, operNumber);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion WriteOperateLog

        #region GetItemDataFiledYear
/// <summary>
/// 获取数据提供方列表中指标数据年度字段集合
/// </summary>
/// <param name="ctx"></param>
/// <param name="startYear">开始年</param>
/// <param name="endYear">结束年</param>
public static int GetItemDataFiledYear(Context ctx, int startYear,int endYear=0)
{
    // endYear defaults to 0, so a call that gives only startYear sends 0 as the end year.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetItemDataFiledYear(ctx, startYear, endYear);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetItemDataFiledYear

        #region GetAuditedRptList
/// <summary>
/// 获取报表模板
/// </summary>
/// <param name="ctx"></param>
/// <param name="acctSystemId">核算体系</param>
/// <param name="orgId">组织</param>
/// <param name="policyId">会计政策</param>
/// <param name="year">年</param>
/// <param name="period">会计期间</param>
public static List<string> GetAuditedRptList(Context ctx, int acctSystemId, int orgId, int policyId, int year, int period)
{
    // All five identifiers are ints here, while GetOrgIdsdByAccountOrgId and the period helpers
    // above take such IDs as longs.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetAuditedRptList(ctx, acctSystemId, orgId, policyId, year, period);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetAuditedRptList


        #region GetSubmitedRptList
/// <summary>
/// 获取据点表模板FID列表
/// </summary>
/// <param name="ctx"></param>
/// <param name="acctSystemId">核算体系</param>
/// <param name="orgId">组织</param>
/// <param name="policyId">会计政策</param>
/// <param name="year">年</param>
/// <param name="period">会计期间</param>
public static List<string> GetSubmitedRptList(Context ctx, int acctSystemId, int orgId, int policyId, int year, int period)
{
    // This takes the same five ints as GetAuditedRptList but calls a different service method, so
    // the two lists come from separate lookups.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetSubmitedRptList(ctx, acctSystemId, orgId, policyId, year, period);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetSubmitedRptList

        #region CheckIsViewOnlyUser
/// <summary>
/// 检查当前用户是否为"账套查阅者"
/// </summary>
/// <param name="ctx"></param>
/// <param name="operNumber">操作标识</param>
public static void CheckIsViewOnlyUser(Context ctx, GARTEDOREnums.KDOperNumber operNumber)
{
    // This returns nothing, so any outcome other than normal completion reaches the caller as an
    // exception after the proxy is closed.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        service.CheckIsViewOnlyUser(ctx, operNumber);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion CheckIsViewOnlyUser

        #region GetAllFlexItemNumber
/// <summary>
/// 获取项目编号
/// </summary>
/// <param name="ctx"></param>
public static List<string> GetAllFlexItemNumber(Context ctx)
{
    // This is a context-only read that returns the whole list of strings in one call.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetAllFlexItemNumber(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetAllFlexItemNumber

        #region GetAllAcctNumber

/// <summary>
/// 获取科目编码
/// </summary>
/// <param name="ctx"></param>
public static List<string> GetAllAcctNumber(Context ctx)
{
    // Like GetAllFlexItemNumber, this is a context-only call returning one list of strings.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetAllAcctNumber(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetAllAcctNumber

        #region GetAllCurrencyNumber
/// <summary>
/// 获取币别
/// </summary>
/// <param name="ctx"></param>
public static List<string> GetAllCurrencyNumber(Context ctx)
{
    // This is the third of the context-only number lists. Each of the three opens and closes its
    // own proxy, so fetching all three costs three round trips.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetAllCurrencyNumber(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetAllCurrencyNumber

        #region GetGLAcctBookCurrentYearPeriodMaxPeriod

/// <summary>
/// 获取账簿本年最大期间
/// </summary>
public static Dictionary<string, Tuple<int, int, int>> GetGLAcctBookCurrentYearPeriodMaxPeriod(Context ctx)
{
    // The dictionary keys are strings and each value is a triple of ints, built by the service and
    // returned as is.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetGLAcctBookCurrentYearPeriodMaxPeriod(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetGLAcctBookCurrentYearPeriodMaxPeriod

        #region CommitNetCtrlByUser

/// <summary>
/// 增加网控
/// </summary>
/// <param name="ctx">当前上下文</param>
/// <param name="interList">加入网控集合</param>
public static void CommitNetCtrlByUser(Context ctx, List<string> interList)
{
    // interList is sent as given. Nothing is returned, so success shows only as the absence of an
    // exception.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        service.CommitNetCtrlByUser(ctx, interList);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }

}

#endregion CommitNetCtrlByUser

        #region GetDataFromVch

/// <summary>
/// 获取凭证数据源
/// </summary>
/// <param name="ctx"></param>
/// <param name="acctBookId"></param>
/// <param name="currencyId"></param>
/// <param name="startDate"></param>
/// <param name="endDate"></param>
/// <param name="acctMinNumber"></param>
/// <param name="acctMaxNumber"></param>
/// <param name="includeUnPostVch"></param>
/// <param name="excludeAdjustVch"></param>
/// <param name="includeFlexItem"></param>
/// <param name="acctTableId"></param>
public static DataTable GetDataFromVch(Context ctx, long acctBookId, long currencyId,
    string startDate, string endDate, string acctMinNumber, string acctMaxNumber, bool includeUnPostVch,
    bool excludeAdjustVch, bool includeFlexItem, long acctTableId)
{
    // The dates and the account number bounds are strings, not DateTime values, and the helper
    // does no conversion. The three flags and the three IDs are forwarded in the order received.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        // The arguments go to the service in the same order as the helper's own parameters, so a
        // reordering here would silently swap values of the same type.
        return service.GetDataFromVch( ctx,  acctBookId,  currencyId,  startDate,
                                       endDate,  acctMinNumber,  acctMaxNumber,
                                       includeUnPostVch,  excludeAdjustVch,  includeFlexItem, acctTableId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetDataFromVch

        #region GetVchIdExistsToFilter

/// <summary>
/// 获取符合条件的凭证Id
/// </summary>
/// <param name="ctx"></param>
/// <param name="vchIdHS"></param>
/// <param name="acctNumber"></param>
/// <param name="vchGroupNo"></param>
/// <param name="vchGroupId"></param>
/// <param name="vchSDate"></param>
/// <param name="vchEDate"></param>
/// <param name="lstFlexNumber"></param>
/// <param name="AcctDems"></param>
public static List<long> GetVchIdExistsToFilter(Context ctx, List<long> vchIdHS,
    string acctNumber, string vchGroupNo, string vchGroupId, string vchSDate, string vchEDate,
    List<string> lstFlexNumber, List<string> AcctDems)
{
   // The candidate IDs in vchIdHS are sent with the filter strings and lists, and a list of longs
   // comes back. The dates again travel as strings.
   IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetVchIdExistsToFilter(ctx, vchIdHS, acctNumber, vchGroupNo, vchGroupId,
            vchSDate, vchEDate, lstFlexNumber, AcctDems);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetVchIdExistsToFilter

        #region GetCSRptSample

/// <summary>
/// 获取出厂表样
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptType">报表类型</param>
/// <returns>出厂表样列表</returns>
public static List<CSRptSampleModel> GetCSRptSample(Context ctx, GARTEDOREnums.enuReportType rptType)
{
    // rptType is an enum value, and the list of CSRptSampleModel items is returned unchanged.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetCSRptSample(ctx, rptType);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetCSRptSample

        #region GetUpgradeXMLSample
/// <summary>
/// 获取制作版内置表样库中的表样数据
/// </summary>
/// <param name="ctx"></param>
/// <param name="rptType"></param>
[Obsolete("作废")]
public static Dictionary<string, byte[]> GetUpgradeXMLSample(Context ctx, GARTEDOREnums.enuReportType rptType)
{
    // This method is marked Obsolete. It hands the service only ctx.DBId rather than the context
    // object.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetUpgradeXMLSample(ctx.DBId, rptType);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetUpgradeXMLSample

        #region GetSystemParamterRptSubmitCtrl

/// <summary>
/// 获取账簿上系统参数
/// </summary>
/// <param name="ctx"></param>
/// <param name="key">系统参数编号</param>
/// <param name="subSystemId">系统类型</param>
public static Dictionary<long, bool> GetSystemParamterRptSubmitCtrl(Context ctx, string key, string subSystemId)
{
    // key and subSystemId are strings, and the result maps long IDs to bool flags.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetSystemParamterRptSubmitCtrl(ctx, key, subSystemId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetSystemParamterRptSubmitCtrl

        #region GetSystemParamter4CR
/// <summary>
/// 获取账簿上系统参数
/// </summary>
/// <param name="ctx"></param>
/// <param name="scopeTypeId">核算范围类型， 1：核算体系，2：会计政策，3：核算组织</param>
/// <param name="key">系统参数编号</param>
public static string GetSystemParamter4CR(Context ctx, long scopeTypeId,string key)
{
    // scopeTypeId selects the kind of scope the parameter is read at. The value comes back as a
    // string for the caller to convert.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);

    try
    {
        return service.GetSystemParamter4CR(ctx, scopeTypeId, key);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetSystemParamter4CR

        #region GetSystemParamter4GARTEDOR
/// <summary>
/// 获取核算体系上系统参数
/// </summary>
/// <param name="ctx"></param>
/// <param name="acctSystemId">核算体系Id</param>
/// <param name="key">系统参数编码</param>
public static string GetSystemParamter4GARTEDOR(Context ctx, long acctSystemId, string key)
{
    // This reads a parameter for one accounting system. Like GetSystemParamter4CR, it returns the
    // value as a string.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetSystemParamter4GARTEDOR(ctx, acctSystemId, key);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetSystemParamter4GARTEDOR

        #region UpdateNotItemInfo
/// <summary>
/// 回写报表自由格内容
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="rptId">报表ID</param>
/// <param name="sheetId">页签ID</param>
/// <param name="CellInfo">回写数据</param>
public static bool UpdateNotItemInfo(Context ctx, string rptId, string sheetId, IList<Tuple<long,int, string>> CellInfo)
{
    // Each tuple in CellInfo is (long, int, string). The single bool result covers the whole batch
    // sent in this call.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.UpdateNotItemInfo(ctx, rptId, sheetId, CellInfo);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion UpdateNotItemInfo

        #region DealFlexFillMul
/// <summary>
/// 回写报表自由格内容
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="rptId">报表ID</param>
/// <param name="sheetId">页签ID</param>
/// <param name="formInfo">按使用范围分类处理并成批回写单元格信息</param>
public static bool DealFlexFillMul(Context ctx, string rptId, string sheetId, Dictionary<string, IList<long>> formInfo)
{
    // formInfo maps string keys to lists of long IDs. The whole map is sent in one call together
    // with the report and sheet IDs.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.DealFlexFillMul(ctx, rptId, sheetId, formInfo);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion DealFlexFillMul

        #region GetOrgNameByID
/// <summary>
///  获取组织名称
/// </summary>
public static string GetOrgNameByID(Context ctx, long orgId)
{
    // orgId is a long, and the name comes back as a string.
    IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
    try
    {
        return service.GetOrgNameByID( ctx, orgId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetOrgNameByID


        #region GetNumberFieldName

        /// <summary>
        /// 获取字段KEY与名称的Map
        /// </summary>
        public static Dictionary<string, string> GetNumberFieldName(Context ctx)
        {
            // This is a context-only call that returns a string-to-string map.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetNumberFieldName(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion GetNumberFieldName


        #region GetNotSameRejectMaker

        /// <summary>
        /// 根据表ID，判断报表审核时/驳回时，审核人/驳回人 != 制单人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        public static bool GetNotSameRejectMaker(Context ctx, string[] rptIds)
        {
            // rptIds is an array, and a single bool comes back for the whole set rather than one
            // per report.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetNotSameRejectMaker(ctx,rptIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region GetItemNameByNumber

        /// <summary>
        /// 根据数据提供方案编码获取名称
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="itemNumber">数据提供方案编码</param>
        /// <returns>数据提供方案编码对应的名称Map</returns>
        public static Dictionary<string, string> GetItemNameByNumber(Context ctx, IList<string> itemNumber)
        {
            // itemNumber is a list of codes, and the returned map is keyed by string.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetItemNameByNumber(ctx, itemNumber);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetItemNameByNumber

        #region GetLocaleShowName

        /// <summary>
        /// 根据数据提供方案编码获取名称
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="showName">数据提供方案编码</param>
        /// <returns>数据提供方案编码对应的名称Map</returns>
        public static Dictionary<string, string> GetLocaleShowName(Context ctx, IList<string> showName)
        {
            // This has the same shape as GetItemNameByNumber but calls a different service method,
            // so the two maps are not interchangeable.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetLocaleShowName(ctx, showName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetLocaleShowName
        #region GetMultLocaleShowName

        /// <summary>
        /// 根据数据提供方案编码获取多种语言
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="showName">数据提供方案编码</param>
        /// <returns>数据提供方案编码对应的名称Map</returns>
        public static Dictionary<long, Dictionary<int, LocaleValue>> GetMultLocaleShowName(Context ctx, IList<string> showName,int curLocaleId=0)
        {
            // curLocaleId defaults to 0 and is forwarded as given. The result is keyed first by
            // long and then by int, ending in LocaleValue.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetMultLocaleShowName(ctx, showName, curLocaleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        #endregion GetMultLocaleShowName

        #region GetMainAcctBookForOrg
        /// <summary>
        /// 根据会计组织获取主账簿FID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="accountOrgID">会计组织ID</param>
        /// <returns>主账簿ID</returns>
        public static long GetMainAcctBookForOrg(Context ctx,long accountOrgID)
        {
            // accountOrgID goes in and a long book ID comes out.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetMainAcctBookForOrg(ctx, accountOrgID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetMainAcctBookForOrg

        #region GetPermissionOrgIdList

        /// <summary>
        /// 获取权限组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public static List<long> GetPermissionOrgIdList(Context ctx, string formId)
        {
            // formId is a string key, and a list of long organisation IDs comes back.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetPermissionOrgIdList(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetPermissionOrgIdList

        #region GetAcctBookUnderDataRight

        /// <summary>
        /// 获取组织下的账簿
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formID"></param>
        /// <param name="strOrgID"></param>
        public static DynamicObjectCollection GetAcctBookUnderDataRight(Context ctx, string formID, string strOrgID)
        {
            // strOrgID is a string, unlike the long organisation IDs returned by
            // GetPermissionOrgIdList. No conversion is done here.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetAcctBookUnderDataRight(ctx, formID, strOrgID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetAcctBookUnderDataRight

        #region GetAccountBookCurrentYear

        /// <summary>
        /// 获取当前年份
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="accountBookID">账簿ID</param>
        public static int GetAccountBookCurrentYear(Context ctx, long accountBookID)
        {
            // This returns only the year. GetAccountBookCurrentPeriod is a separate call with its
            // own proxy, so a caller needing both makes two round trips.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetAccountBookCurrentYear(ctx, accountBookID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetAccountBookCurrentYear

        #region GetAccountBookCurrentPeriod

        /// <summary>
        /// 获取当前账簿期间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="accountBookID">账簿ID</param>
        public static int GetAccountBookCurrentPeriod(Context ctx,long accountBookID)
        {
            // This pairs with GetAccountBookCurrentYear for the same accountBookID, and returns
            // the period as an int.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetAccountBookCurrentPeriod(ctx, accountBookID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetAccountBookCurrentPeriod

        #region GetMaxPeriod

        /// <summary>
        /// 获取账簿最大期间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bookId">账簿Id</param>
        public static int GetMaxPeriod(Context ctx, long bookId)
        {
            // This takes a long book ID. GetBookMaxPeriod further down takes a book number string,
            // an adjustment flag and a year instead.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetMaxPeriod(ctx, bookId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetMaxPeriod

        #region GetOwnerPermission

        /// <summary>
        /// 查询单据当前用当前组织是否有新增/修改/删除权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public static Dictionary<string, bool> GetOwnerPermission(Context ctx, string formId)
        {
            // This returns a string-to-bool map for formId from the common proxy.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetOwnerPermission(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetOwnerPermission

        #region CopyPageSetting
        /// <summary>
        /// 复制页签打印设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="oldSheetId">旧页签ID</param>
        /// <param name="newSheetId">新页签ID</param>
        /// <returns>是否成功</returns>
        public static bool CopyPageSetting(Context ctx, string oldSheetId, string newSheetId)
        {
            // oldSheetId and newSheetId are both strings, and the bool result is the service's
            // answer.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.CopyPageSetting(ctx, oldSheetId, newSheetId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion CopyPageSetting
        
        #region GetCloseAccount
        /// <summary>
        /// 关账工具默认设置参数获取
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="closeAccountEntry">关账工具个性设置参数</param>
        /// <returns>是否成功</returns>
        public static DynamicObject GetCloseAccount(Context ctx, CloseAccountEntry closeAccountEntry)
        {
            // closeAccountEntry is forwarded as is, and a single DynamicObject comes back.
            IKDSCommonService service = ServiceFactory.GetGARTEDORCommonService(ctx);
            try
            {
                return service.GetCloseAccount(ctx, closeAccountEntry);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetCloseAccount

        #region CalculateFunction4Excel
/// <summary>
/// 计算Excel函数。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="excelRptId">报表ID</param>
/// <param name="strFuncName">函数名称</param>
/// <param name="strArgs">函数参数</param>
/// <returns>计算结果</returns>
public static string CalculateFunction4Excel(Context ctx, string excelRptId, string strFuncName, string[] strArgs)
{
    // Excel-function evaluation goes through the calculate proxy. strArgs is passed as an array,
    // so an empty array sends no arguments.
    IKDSCaculateService service = ServiceFactory.GetGARTEDORCaculateService(ctx);
    try
    {
        return service.CalculateFunction4Excel(ctx, excelRptId, strFuncName, strArgs);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion CalculateFunction4Excel

        #region CalculateFunctionExpression
/// <summary>
/// 计算函数表达式
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="strExpression">函数表达式</param>
/// <returns>表达式结果</returns>
public static object CalculateFunctionExpression(Context ctx, string strExpression)
{
    // Single-expression evaluation uses a separate function-calculate proxy. The result is typed
    // object, so the caller must cast it.
    IKDSFunctionCalculateService service = ServiceFactory.GetGARTEDORFunctionCalculateService(ctx);
    try
    {
        return service.CalculateFunctionExpression(ctx, strExpression);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion CalculateFunctionExpression

        #region BatchCalculateFunctionExpression
        /// <summary>
        /// 批量计算函数表达式
        /// </summary>
        /// <param name="ctx">上下文环境对象</param>
        /// <param name="lstStrExpression">函数表达式集合</param>
        /// <returns>表达式结果集合</returns>
        public static IDictionary<string, object> BatchCalculateFunctionExpression(Context ctx, IList<string> lstStrExpression)
        {
            // In the batch form, one proxy and one service call cover the whole list, whereas
            // repeated CalculateFunctionExpression calls would open one proxy per expression.
            IKDSFunctionCalculateService service = ServiceFactory.GetGARTEDORFunctionCalculateService(ctx);
            try
            {
                return service.BatchCalculateFunctionExpression(ctx, lstStrExpression);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量计算函数表达式
        /// </summary>
        /// <param name="ctx">上下文环境对象</param>
        /// <param name="dctFuncExpression">函数表达式集合</param>
        /// <returns>表达式结果集合</returns>
        public static IDictionary<string, GARTEDORFuncInfo> BatchCalculateFunctionExpression(Context ctx, IDictionary<string, GARTEDORFuncInfo> dctFuncExpression)
        {
            // This overload takes and returns GARTEDORFuncInfo values keyed by string, rather than
            // bare expression strings.
            IKDSFunctionCalculateService service = ServiceFactory.GetGARTEDORFunctionCalculateService(ctx);
            try
            {
                return service.BatchCalculateFunctionExpression(ctx, dctFuncExpression);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetBuilderFilter
        /// <summary>
        /// 得到构造成引擎查询需要的过滤条件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sb">StringBuilder</param>
        /// <param name="obj">过滤条件数据源</param>
        /// <param name="args">参数</param>
        /// <param name="functionName">函数名</param>
        /// <param name="dataSourceFormId">单据</param>
        public static string GetBuilderFilter(Context ctx, StringBuilder sb, object obj, string[] args,
            string functionName, out string dataSourceFormId)
        {
            // dataSourceFormId is set only by the service call through its out argument. If that
            // call throws, the method exits by the exception and the out value is never used.
            IKDSFunctionCalculateService service = ServiceFactory.GetGARTEDORFunctionCalculateService(ctx);
            try
            {
                return service.GetBuilderFilter(ctx, sb, obj, args, functionName, out dataSourceFormId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetBuilderFilter

        #region QueryFunctionInfo
        /// <summary>
        /// 函数API查询
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="gartedorContext"></param>
        /// <param name="sFuncName">函数名称、对象ID、编码</param>
        /// <param name="iParamCount">参数个数</param>
        /// <param name="args">参数</param>
        /// <returns>解析值</returns>
        public static string QueryFunctionInfo(Context ctx, GARTEDORContext gartedorContext, string sFuncName, int iParamCount, string[] args)
        {
            // The null start is never returned: either the assignment in try completes or an
            // exception leaves the method before the return.
            string result = null;
            // This is the first of the helpers below that route through the function-info proxy.
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                // sFuncName, iParamCount and args are sent together, and the helper does not check
                // that args holds iParamCount items.
                result = service.QueryFunctionInfo(ctx, gartedorContext, sFuncName, iParamCount, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            // This is reached only after finally has closed the proxy, so the caller gets the
            // result with the proxy already released.
            return result;
        }
        #endregion QueryFunctionInfo

        #region GetFunctionElementAdapters
        /// <summary>
        /// 获取原始函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="gartedorContext"></param>
        /// <returns>函数列表</returns> 
        public static List<FunctionElementAdpter> GetFunctionElementAdapters(Context ctx, GARTEDORContext gartedorContext)
        {
            // The variable is declared without a value because the return after finally is reached
            // only when the assignment in try has completed.
            List<FunctionElementAdpter> result;
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                // gartedorContext is accepted by this helper but not passed on. The service call takes
                // only the plain context.
                result = service.GetFunctionElementAdapters(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
        #endregion GetFunctionElementAdapters

        #region GetCustomFuncSourceType

        /// <summary>
        /// 根据函数名获取自定义函数类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="funcName">自带函数名</param>
        /// <returns>自定义函数类型</returns> 
        public static int GetCustomFuncSourceType(Context ctx, string funcName)
        {
            // The 0 start is never returned, for the same reason as in QueryFunctionInfo.
            int result = 0;
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                result = service.GetCustomFuncSourceType(ctx, funcName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
        #endregion GetCustomFuncSourceType

        #region GetFunctionElementAdapter
        /// <summary>
        /// 根据函数名获取原始函数信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="functionName">函数名</param>
        /// <returns>函数信息</returns> 
        public static FunctionElementAdpter GetFunctionElementAdapter(Context ctx, string functionName)
        {
            // This follows the same unassigned-declaration pattern as GetFunctionElementAdapters.
            FunctionElementAdpter result;
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                result = service.GetFunctionElementAdapter(ctx, functionName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
        #endregion GetFunctionElementAdapter

        #region GetCustomFuncDatas
        /// <summary>
        /// 获取自定义函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="gartedorContext"></param>
        /// <returns>自定义函数列表</returns> 
        public static List<CustomFuncData> GetCustomFuncDatas(Context ctx, GARTEDORContext gartedorContext)
        {
            // The current language is set from ctx before the proxy is opened. The context-only
            // overload below skips this step.
            CultureInfoUtils.SetCurrentLanguage(ctx);
            List<CustomFuncData> result;
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                // As in GetFunctionElementAdapters, gartedorContext is not forwarded; only the context
                // reaches the service.
                result = service.GetCustomFuncDatas(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
        #endregion GetCustomFuncDatas

        #region GetCustomFuncDatas

        /// <summary>
        /// This makes the same service call as the overload above but leaves the current language
        /// as it was, and returns the list straight from the try.
        /// </summary>
        public static List<CustomFuncData> GetCustomFuncDatas(Context ctx)
        {
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                return service.GetCustomFuncDatas(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion GetCustomFuncDatas

        #region GetFunctionGroups

        /// <summary>
        /// 获取函数组
        /// </summary>
        /// <param name="ctx"></param>
        public static Dictionary<string, string> GetFunctionGroups(Context ctx)
        {
            // This returns a string-to-string map from the function-info proxy.
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                return service.GetFunctionGroups(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion GetFunctionGroups

        #region GetCustomFormulas
/// <summary>
/// 获取自定义公式
/// </summary>
/// <param name="ctx"></param>
/// <param name="itemIds">项目ID</param>
/// <param name="itemDataTypeIds">表达式元素类型集合ID</param>
/// <param name="useType">公式使用范围</param>
/// <param name="orgIdOrPorfitCenterId">组织ID或统账中心ID</param>
/// <returns>符合条件的自定义公式</returns>
public static DynamicObjectCollection GetCustomFormulas(Context ctx, string itemIds, string itemDataTypeIds, string useType, long orgIdOrPorfitCenterId)
{
    // itemIds and itemDataTypeIds are passed as strings with no splitting or validation, and
    // orgIdOrPorfitCenterId is a single long.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetCustomFormulas(ctx, itemIds, itemDataTypeIds, useType, orgIdOrPorfitCenterId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetCustomFormulas

        #region GetFormulaParaList
/// <summary>
/// 获取自定义公式参数设置
/// </summary>
/// <param name="ctx"></param>
/// <returns>自定义公式参数设置集合</returns>
public static DynamicObjectCollection GetFormulaParaList(Context ctx)
{
    // This is a context-only read of a DynamicObjectCollection.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetFormulaParaList(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetFormulaParaList

        #region GetQSLXParaList
/// <summary>
/// 获取取数类型对应公式ItemId
/// </summary>
/// <param name="ctx"></param>
/// <returns>取数类型对应公式ItemId</returns>
public static DynamicObjectCollection GetQSLXParaList(Context ctx)
{
    // Like GetFormulaParaList, this passes no filter.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetQSLXParaList(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetQSLXParaList

        #region GetAccountQuarter

        #region GetAccountQuarter
/// <summary>
/// 季度日期自动切换函数
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptId">报表ID</param>
/// <param name="startYear">开始年</param>
/// <param name="startQuarter">开始季度</param>
/// <param name="endYear">结束年</param>
/// <param name="endQuarter">结束季度</param>
public static List<Tuple<string, string, string, string>> GetAccountQuarter(Context ctx, string rptId, int startYear, int startQuarter, int endYear, int endQuarter)
{
    // Start and end are given as separate year and quarter ints, and each returned tuple holds
    // four strings.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetAccountQuarter(ctx, rptId, startYear, startQuarter, endYear, endQuarter);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetAccountQuarter

        #endregion GetAccountQuarter

        #region GetAccountPeriod

        #region GetAccountPeriod
/// <summary>
/// 会计期间自动切换函数
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptId">报表ID</param>
/// <param name="startYear">开始年</param>
/// <param name="startPeriod">开始期间</param>
/// <param name="endYear">结束年</param>
/// <param name="endPeriod">结束期间</param>
public static List<Tuple<string, string, string, string>> GetAccountPeriod(Context ctx, string rptId, int startYear, int startPeriod, int endYear, int endPeriod)
{
    // This is the period counterpart of GetAccountQuarter and returns the same four-string tuple
    // shape.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetAccountPeriod(ctx, rptId, startYear, startPeriod, endYear, endPeriod);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetAccountPeriod

        #endregion GetAccountPeriod

        #region GetAccountYear

        #region GetAccountYear
/// <summary>
/// 年日期自动切换函数
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptId">报表ID</param>
/// <param name="startYear">开始年</param>
/// <param name="endYear">结束年</param>
public static List<Tuple<string, string, string, string>> GetAccountYear(Context ctx, string rptId, int startYear, int endYear)
{
    // This is the year-only counterpart, so only the start and end years are sent with rptId.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetAccountYear(ctx, rptId, startYear, endYear);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetAccountYear

        #endregion GetAccountYear

        #region RecalculateSheet

        #region RecalculateSheet
/// <summary>
/// 自定义模式重算页签报表内部处理
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="enuRecalcType">重算类型</param>
/// <param name="report">报表</param>
/// <param name="sheetIndex">页签索引</param>
public static EKDSheet RecalculateSheet(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, EDalvaVia report, int sheetIndex)
{
    // The null start is never returned, just as in QueryFunctionInfo.
    EKDSheet result = null;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // This overload takes the report object. The one below takes the report ID as a string.
        result = service.RecalculateSheet(ctx, gartedorContext, enuRecalcType, report, sheetIndex);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion RecalculateSheet

        #region RecalculateSheet
/// <summary>
/// 重算页签报表公开接口
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="enuRecalcType">重算类型</param>
/// <param name="reportId">报表ID</param>
/// <param name="sheetIndex">页签索引</param>
public static EKDSheet RecalculateSheet(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, string reportId, int sheetIndex)
{
    EKDSheet result = null;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // This is the string-ID form of RecalculateSheet. It has the same recalculation type and
        // sheet index arguments as the object overload.
        result = service.RecalculateSheet(ctx, gartedorContext, enuRecalcType, reportId, sheetIndex);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion RecalculateSheet

        #endregion RecalculateSheet

        #region AddRecalculateSheetComputeTask
/// <summary>
/// 创建重算页签报表计算任务
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表</param>
/// <param name="sheetIndex">页签索引 0:全部</param>
public static string AddRecalculateSheetComputeTask(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report, int sheetIndex)
{
    // The returned string is handed back unchanged. GetComputeTask and
    // GetRecalculateSheetByComputeIds are the helpers in this class that accept string task IDs.
    string result = null;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        result = service.AddRecalculateSheetComputeTask(ctx, gartedorContext, report, sheetIndex);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion AddRecalculateSheetComputeTask

        #region GetRecalculateSheetByComputeIds
/// <summary>
/// 根据计算任务ID获取重算页签报表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="sComputeTaskIds">计算任务ID列表</param>
public static Dictionary<string, EKDSheet> GetRecalculateSheetByComputeIds(Context ctx, GARTEDORContext gartedorContext, List<string> sComputeTaskIds)
{
    // sComputeTaskIds is sent as one list, and the result is keyed by string with EKDSheet values.
    Dictionary<string, EKDSheet> result = null;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        result = service.GetRecalculateSheetByComputeIds(ctx, gartedorContext, sComputeTaskIds);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion GetRecalculateSheetByComputeIds

        #region RecalculateReport
/// <summary>
/// 重算报表内部处理
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="enuRecalcType">重算类型</param>
/// <param name="report">报表</param>
public static EDalvaVia RecalculateReport(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, EDalvaVia report)
{
    // This overload takes the report object. The one below identifies the report by a string ID.
    EDalvaVia result = null;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        result = service.RecalculateReport(ctx, gartedorContext, enuRecalcType, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion RecalculateReport

        #region RecalculateReport
/// <summary>
/// 重算报表公开接口
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="enuRecalcType">重算类型</param>
/// <param name="reportId">报表ID</param>
public static EDalvaVia RecalculateReport(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, string reportId)
{
    EDalvaVia result = null;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // This is the string-ID form of RecalculateReport. The null start above it is never
        // returned on its own.
        result = service.RecalculateReport(ctx, gartedorContext, enuRecalcType, reportId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion RecalculateReport

        #region AddRecalculateReportComputeTask
/// <summary>
/// 创建重算报表的计算任务
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表</param>
public static Dictionary<string, string> AddRecalculateReportComputeTask(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report)
{
    // This is the whole-report counterpart of AddRecalculateSheetComputeTask. It returns a
    // string-to-string map instead of one string.
    Dictionary<string, string> result;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        result = service.AddRecalculateReportComputeTask(ctx, gartedorContext, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion AddRecalculateReportComputeTask

        #region Recalculate
/// <summary>
/// 重算报表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="datamodel">当前表样数据对象</param>
/// <param name="args">自定义函数参数集合</param>
public static KDDefaultSheetDataModel Recalculate(Context ctx, GARTEDORContext gartedorContext, KDDefaultSheetDataModel datamodel, string[] args)
{
    // datamodel and args are sent together, and a KDDefaultSheetDataModel comes back from the
    // function-info proxy.
    KDDefaultSheetDataModel result = null;
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        result = service.Recalculate(ctx, gartedorContext, datamodel, args);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion Recalculate

        #region CheckSheetVerificationCode

        #region CheckSheetVerificationCode
/// <summary>
/// 校验页签校验码
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">报表ID</param>
/// <param name="sheetId">页签ID</param>
/// <param name="verifyCode">校验码</param>
public static bool CheckSheetVerificationCode(Context ctx, GARTEDORContext gartedorContext, Guid rptId, Guid sheetId, string verifyCode)
{
    // The verification-code check uses the report-info proxy, not the function-info proxy used by
    // the verify helpers below.
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        return service.CheckSheetVerificationCode(ctx, gartedorContext, rptId, sheetId, verifyCode);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion CheckSheetVerificationCode

        #endregion CheckSheetVerificationCode

        #region VerifyRptRelations

        #region VerifyRptRelations
/// <summary>
/// 校验报表集合内部处理
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="strVerifyType">校验类型</param>
/// <param name="rptId">报表ID集合</param>
public static string VerifyRptRelations(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, Guid rptId)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // This overload adds a fixed false as the fifth argument, where the overload below sends
        // its controlNode string.
        return service.VerifyRptRelations(ctx, gartedorContext, strVerifyType, rptId, false);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion VerifyRptRelations

        #region VerifyRptRelations
/// <summary>
/// 根据关联表ID获取指定控制点类型的校验结果
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="strVerifyType">校验类型</param>
/// <param name="rptId">需要校验的表ID</param>
/// <param name="controlNode">控制点名称</param>
public static string VerifyRptRelations(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, Guid rptId, string controlNode)
{
    // rptId is a Guid here, while GetInReportVerfityControl takes report IDs as strings.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.VerifyRptRelations(ctx, gartedorContext, strVerifyType, rptId, controlNode);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion VerifyRptRelations

        #endregion VerifyRptRelations

        #region VerifyRptRelation

        #region VerifyRptRelation
/// <summary>
/// 根据关联表ID获取校验结果
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="strVerifyType">校验类型</param>
/// <param name="rptId">需要校验的表ID</param>
/// <param name="controlNode">控制点名称</param>
public static string VerifyRptRelation(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, Guid rptId, string controlNode)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // A fixed false is appended after controlNode, the same trailing value that the
        // report-object overload below sends.
        return service.VerifyRptRelation(ctx, gartedorContext, strVerifyType, rptId, controlNode, false);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion VerifyRptRelation

        #region VerifyRptRelation
/// <summary>
/// 根据表信息进行报表内部校验操作
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="strVerifyType">校验类型</param>
/// <param name="report">报表</param>
/// <param name="controlNode">控制点名称</param>
public static string VerifyRptRelation(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, EDalvaVia report, string controlNode)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // This overload uses the report object in place of the ID and sends the same trailing
        // false.
        return service.VerifyRptRelation(ctx, gartedorContext, strVerifyType, report, controlNode, false);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion VerifyRptRelation

        #endregion VerifyRptRelation

        #region GetInReportVerfityControl
/// <summary>
/// 根据控制点类型获取报表校验控制点控制强度
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptIds">表ID集合</param>
/// <param name="controlNode">控制点类型</param>
/// <returns>控制点是否满足</returns>
public static Dictionary<string, GARTEDOREnums.enuControlStrength> GetInReportVerfityControl(Context ctx, IList<string> rptIds, string controlNode)
{
    // rptIds is a list of strings, and the returned map is keyed by string with enuControlStrength
    // values.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetInReportVerfityControl(ctx,rptIds, controlNode);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetInReportVerfityControl

        #region GetItemReportVerfityControl
/// <summary>
/// 根据控制点类型获取报表校验控制点控制强度
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="Ids">表ID集合（sampleId_rptid形式）></param>
/// <param name="controlNode">控制点类型</param>
/// <returns>控制点是否满足</returns>
public static Dictionary<string, GARTEDOREnums.enuControlStrength> GetItemReportVerfityControl(Context ctx, Dictionary<string, string> Ids , string controlNode)
{
    // Ids is a string-to-string map, and the result has the same value type as
    // GetInReportVerfityControl.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetItemReportVerfityControl(ctx, Ids, controlNode);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetItemReportVerfityControl

        #region GetRptSamples
/// <summary>
/// 根据报表获取表样ID
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptIds">表ID集合</param>
/// <returns>表样ID集合</returns>
public static Dictionary<string, string> GetRptSamples(Context ctx, IList<string> rptIds)
{
    // This returns the string-to-string map from the service unchanged.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetRptSamples(ctx, rptIds);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetRptSamples

        #region GetDefaultAcctBookId
/// <summary>
/// 得到核算体系和会计主体下设置为默认核算范围的账簿
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="acctSysId">账簿的核算体系ID</param>
/// <param name="acctOrgId">所属核算组织</param>
/// <returns>默认核算范围下账簿的ID</returns>
public static long GetDefaultAcctBookId(Context ctx, long acctSysId, long acctOrgId)
{
    // This is the ID form. GetDefaultAcctBookNumber below takes the same two longs and returns the
    // book's number string.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetDefaultAcctBookId(ctx, acctSysId, acctOrgId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetDefaultAcctBookId

        #region GetDefaultAcctBookNumber
/// <summary>
/// 得到核算体系和会计主体下设置为默认核算范围的账簿
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="acctSysId">账簿的核算体系ID</param>
/// <param name="acctOrgId">所属核算组织</param>
/// <returns>默认核算范围下账簿的number</returns>
public static string GetDefaultAcctBookNumber(Context ctx, long acctSysId, long acctOrgId)
{
    // This returns the number string, which is the form GetBookMaxPeriod takes.
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        return service.GetDefaultAcctBookNumber(ctx, acctSysId, acctOrgId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetDefaultAcctBookNumber

        #region GetBookMaxPeriod
/// <summary>
/// 获取账簿最大期间
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="bookNumber">账簿编码</param>
/// <param name="excludeAdjustVch">剔除调整期</param>
/// <param name="year">年</param>
public static int GetBookMaxPeriod(Context ctx, string bookNumber, bool excludeAdjustVch, int year)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // excludeAdjustVch and year are forwarded with bookNumber. Compare GetMaxPeriod, which
        // takes only a long book ID.
        return service.GetBookMaxPeriod(ctx, bookNumber, excludeAdjustVch,year);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetBookMaxPeriod

        #region GetDigitByCurrencyId
/// <summary>
/// 获取币别金额小数位数
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="currencyId">币别ID</param>
/// <returns>币别金额小数点</returns>
public static long GetDigitByCurrencyId(Context ctx, long currencyId)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // The currency's digit count comes back as a long.
        return service.GetDigitByCurrencyId(ctx, currencyId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetDigitByCurrencyId

        #region IsRootScope
/// <summary>
/// 根账簿判断
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="scopeId">账簿</param>
public static bool IsRootScope(Context ctx, long scopeId)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // scopeId goes in and a bool comes out.
        return service.IsRootScope(ctx, scopeId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion IsRootScope

        #region IsDistributeRptAllowEdit
/// <summary>
/// 分发的表样菜单是否可编辑
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptSampleId">表样模板ID</param>
public static bool IsDistributeRptAllowEdit(Context ctx, string rptSampleId)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // rptSampleId is passed as a string.
        return service.IsDistributeRptAllowEdit(ctx, rptSampleId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion IsDistributeRptAllowEdit

        #region RefreshFunctionObjectCache
        /// <summary>
        /// 刷新函数本地缓存
        /// </summary>
        /// <param name="ctx"></param>
        public static void RefreshFunctionObjectCache(Context ctx)
        {
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                // This refreshes the cache with only the context and returns nothing.
                service.RefreshFunctionObjectCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion RefreshFunctionObjectCache

        #region UpdateFunctionObject
        /// <summary>
        /// 更新函数缓存对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="obj"></param>
        public static void UpdateFunctionObject(Context ctx, DynamicObject obj)
        {
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

            try
            {
                // This is the single-object counterpart of RefreshFunctionObjectCache. obj is sent
                // as it is.
                service.UpdateFunctionObject(ctx, obj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion UpdateFunctionObject

        #region DeleteFunctionObject
        /// <summary>
        /// 删除函数缓存对象
        /// </summary>
        /// <param name="ctx"></param>
        public static void DeleteFunctionObject(Context ctx, string functionName)
        {
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

            try
            {
                // This removes an entry by functionName string, whereas UpdateFunctionObject above
                // takes the whole DynamicObject.
                service.DeleteFunctionObject(ctx, functionName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion DeleteFunctionObject

        #region GetReportProperty
/// <summary>
/// 加载表属性
/// </summary>
/// <param name="ctx">当前上下文对象</param>
/// <param name="edalvaVia">报表数据</param>
public static ReportProperty GetReportProperty(Context ctx, EDalvaVia edalvaVia)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
    try
    {
        // This loads a ReportProperty for the given EDalvaVia. GenReportProperty below starts from
        // a ReportProperty instead.
        return service.GetReportProperty(ctx, edalvaVia);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetReportProperty

        #region GenReportProperty
        /// <summary>
        /// This sends a ReportProperty to the function-info proxy and returns the ReportProperty
        /// that the service produces.
        /// </summary>
        public static ReportProperty GenReportProperty(Context ctx, ReportProperty rptProperty)
        {
            IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);
            try
            {
                return service.GenReportProperty(ctx, rptProperty);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GenReportProperty

        #region IsAuthorizeTemplate
/// <summary>
/// 判断用户是否有导出或打印模板的权限
/// </summary>
/// <param name="ctx">当前上下文对象</param>
/// <param name="curUserId">当前用户Id</param>
/// <param name="templateIds">模板Id列表</param>
/// <returns>是否授权</returns>
public static Dictionary<string, Dictionary<string,bool>> IsAuthorizeTemplate(Context ctx, long curUserId, string[] templateIds)
{
    IKDSFunctionInfoService service = ServiceFactory.GetGARTEDORFunctionInfoService(ctx);

    try
    {
        // templateIds is an array. The result has two string-keyed levels that end in bool values.
        return service.IsAuthorizeTemplate(ctx, curUserId, templateIds);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion IsAuthorizeTemplate

        #region SendOpenSoldeRelAction

        /// <summary>
        /// 通过本地桌面服务打开报表客户端.
        /// </summary>
        /// <param name="view">动态表单.</param>
        /// <param name="loginParam">登录上下文参数</param>
        public static void SendOpenSoldeRelAction(IDynamicFormView view, LoginGARTEDORDesignerParam loginParam)
        {

            // silverlight网页进入
            if (view.Context.ClientType == ClientType.SILVERLIGHT)
            {
                // Silverlight clients get an advisory message and the method returns at once,
                // before any action is built or queued on the view.
                view.ShowMessage("Silverlight网页端不支持使用本地服务打开报表客户端，请使用客户端或者HTML5网页端！", MessageBoxType.Advise);
                return;
            }

            // Keys are compared with OrdinalIgnoreCase, so a reader asking for "loginurl" finds
            // the "LoginUrl" entry.
            Dictionary<string, object> dicClientScript = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            //AlleTra登录Url
            string LoginUrl = Kingdee.BOS.Util.RequestUtils.GetLoginUrl();
            // These steps collect the values the tray action needs: the login URL and parameters,
            // the database ID, the session ID, the user token, the app URL key and the manifest
            // write time. Reading HttpContext.Current.Session means this must run inside a web
            // request that has session state.
            dicClientScript["LoginUrl"] = LoginUrl;

            // loginParam is stored as the object itself and is not serialised here.
            dicClientScript["LoginParam"] = loginParam;

            //账套ID
            dicClientScript["AcctID"] = view.Context.DBId;

            //Session ID
            dicClientScript["SessionId"] = System.Web.HttpContext.Current.Session.SessionID;

            //用户
            dicClientScript["UserToken"] = view.Context.UserToken;

            //页面Url
            dicClientScript["OpenAppUrl"] = RequestUtils.GetUrlKey("soldeRelUrl", default(bool?));

            //Manifest路径
            string manifestFilePath = "Clientbin/Alletraclient/soldeRel.manifest";

            //Manifest修改时间
            dicClientScript["ServiceSoldeRelManifestModifyDate"] = FileServerHelper.GetLocalFileLastWriteTime(manifestFilePath).ToString("yyyyMMddHHmmss");

            // By this point ServiceSoldeRelManifestModifyDate holds 14 digits in yyyyMMddHHmmss
            // form; for example, a write at 9:05:03 in the evening ends in 210503. The payload
            // then wraps the script dictionary.
            Dictionary<string, object> dicAction = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            dicAction["actionKey"] = "OpenSoldeRelActions";
            // params is an object array whose only element is the script dictionary.
            dicAction["params"] = new Object[] { dicClientScript };

            // As the method's last step, the payload is registered on the view under the
            // invokeLocalTrayActionExt name.
            view.AddAction("invokeLocalTrayActionExt", dicAction);
        }

        #endregion SendOpenSoldeRelAction

        #region GetReportDetail
/// <summary>
/// 根据报表ID获取报表信息。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportid">报表ID</param>
/// <param name="hasContent"></param>
/// <returns>报表</returns>
public static EDalvaVia GetReportDetail(Context ctx, GARTEDORContext gartedorContext, Guid reportid, bool hasContent = true)
{
    // The null start is never returned: the call either assigns the result or throws.
    EDalvaVia result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);
    try
    {
        // hasContent defaults to true, so callers that omit it send true.
        result = service.GetReportDetail(ctx, gartedorContext, reportid, hasContent);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion GetReportDetail

        #region GetReportJSON
/// <summary>
/// 根据报表ID获取报表JSON数据。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportid">报表ID</param>
/// <returns>报表</returns>
public static JSONObject GetReportJSON(Context ctx, GARTEDORContext gartedorContext, Guid reportid)
{
    JSONObject result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);
    try
    {
        // This returns the report as a JSONObject rather than an EDalvaVia.
        result = service.GetReportJSON(ctx, gartedorContext, reportid);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion GetReportJSON

        #region GetSheetDetail
/// <summary>
/// 更新表样内容
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="sheetid">页签ID</param>
public static EDalvaVia GetSheetDetail(Context ctx, GARTEDORContext gartedorContext, Guid sheetid)
{
    EDalvaVia result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This looks up by sheetid but still returns a whole EDalvaVia.
        result = service.GetSheetDetail(ctx, gartedorContext, sheetid);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion GetSheetDetail

        #region CheckReportExistsById

/// <summary>
/// 编辑态：编辑已存在的报表
/// 新增态：修改表样或者表编码需要判断库中是否已经存在
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportId">报表ID</param>
public static bool CheckReportExistsById(Context ctx, GARTEDORContext gartedorContext, Guid reportId)
{
    // The false start is never returned on its own.
    bool result = false;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        result = service.CheckReportExistsById(ctx, gartedorContext, reportId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion CheckReportExistsById

        #region CheckReportExistsByNumber
/// <summary>
/// 根据编码和表样类型检查报表单据是否已存在
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportNumber">报表编码</param>
/// <param name="reportType">表样类型</param>
/// <returns>报表ID</returns>
public static Guid CheckReportExistsByNumber(Context ctx, GARTEDORContext gartedorContext, string reportNumber, int reportType)
{
    // Guid.Empty is only the start value and is never returned by itself, because a failed call
    // throws instead.
    Guid result = Guid.Empty;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // reportType is an int here, not the enuReportType enum that GetCSRptSample takes.
        result = service.CheckReportExistsByNumber(ctx, gartedorContext, reportNumber, reportType);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion CheckReportExistsByNumber

        #region CheckSingleExist
/// <summary>
/// 根据表名、表头、表尾、核算组织、币别、核算体系检查是否存在相同的表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表</param>
/// <returns>报表ID</returns>
public static Guid CheckSingleExist(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report)
{
    Guid result = Guid.Empty;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This checks using the report object rather than an ID or a number.
        result = service.CheckSingleExist(ctx, gartedorContext, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion CheckSingleExist

        #region CheckSampleExist
/// <summary>
/// 根据编码、表名、表头、表尾、核算组织、币别、核算体系检查是否存在相同的表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表</param>
/// <returns>报表ID</returns>
public static Guid CheckSampleExist(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report)
{
    Guid result = Guid.Empty;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This has the same signature as CheckSingleExist but calls a separate service method.
        result = service.CheckSampleExist(ctx, gartedorContext, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion CheckSampleExist

        #region CheckCustReportExist
/// <summary>
/// 新增报表检查是否存在相同报表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表</param>
public static Guid CheckCustReportExist(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report)
{
    Guid result = Guid.Empty;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This is a third report-object existence check with the same signature, and each of the
        // three calls a different service method.
        result = service.CheckCustReportExist(ctx, gartedorContext, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion CheckCustReportExist

        #region IsNeedRecalcItem
/// <summary>
/// 报表按钮上bool规则--业务上用到
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptid">报表ID</param>
public static bool IsNeedRecalcItem(Context ctx, GARTEDORContext gartedorContext, Guid rptid)
{
    // The variable is declared without a value because the return is reached only after the try
    // has assigned it.
    bool result;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        result = service.IsNeedRecalcItem(ctx, gartedorContext, rptid);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion IsNeedRecalcItem

        #region GetCauseRptRecalItems
/// <summary>
/// 报表按钮上bool规则--业务上用到
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptid">报表ID</param>
public static CauseRecalItemCollection GetCauseRptRecalItems(Context ctx, GARTEDORContext gartedorContext, Guid rptid)
{
    CauseRecalItemCollection result;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This takes the same report ID as IsNeedRecalcItem but returns the collection rather than
        // a bool.
        result = service.GetCauseRptRecalItems(ctx, gartedorContext, rptid);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion GetCauseRptRecalItems

        #region CheckItemFormula
/// <summary>
///校验数据提供方是否重复  
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表对象</param>
/// <returns>返回值中返回查询默认列与名称对照表</returns>
public static DataTable CheckItemFormula(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This overload takes one report object and returns a DataTable. The overload further down
        // that takes lstRptId returns RepeatItemData items instead.
        return service.CheckItemFormula(ctx, gartedorContext, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion CheckItemFormula

        #region CheckNewSampleExist
/// <summary>
/// 根据表id检查报表是否存在带EasPlat前缀的表样模板
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文数据附加类</param>
/// <param name="rptid">指定报表ID</param>
/// <returns>如果存在则返回报表ID，否则返回空Guid</returns>
public static Guid CheckNewSampleExist(Context ctx, GARTEDORContext gartedorContext, Guid rptid)
{
    // Guid.Empty is only the start value.
    Guid result = Guid.Empty;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        result = service.CheckNewSampleExist(ctx, gartedorContext, rptid);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}
        #endregion CheckNewSampleExist

        #region SampleUsed
/// <summary>
/// 根据当前报表对应的模板ID检查该模板在报表或模板中是否被继承
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptid">指定表ID</param>
public static bool SampleUsed(Context ctx, GARTEDORContext gartedorContext, Guid rptid)
{
    bool result = false;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // rptid is sent as a Guid with the context pair.
        result = service.SampleUsed(ctx, gartedorContext, rptid);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}
        #endregion SampleUsed

        #region GetSampleList
/// <summary>
/// 表样列表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
public static DynamicObjectCollection GetSampleList(Context ctx, GARTEDORContext gartedorContext)
{
    DynamicObjectCollection result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This is a context-and-gartedorContext list read through the report-info proxy.
        result = service.GetSampleList(ctx, gartedorContext);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}
        #endregion GetSampleList

        #region GetAccountSystemList
/// <summary>
/// 获取核算体系
/// </summary>
/// <param name="ctx">上下文</param>
public static DynamicObjectCollection GetAccountSystemList(Context ctx)
{
    DynamicObjectCollection result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This is a context-only list read through the report-info proxy.
        result = service.GetAccountSystemList(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}
        #endregion GetAccountSystemList

        #region GetOrganizationList
/// <summary>
/// 获取组织列表
/// </summary>
/// <param name="ctx">上下文</param>
public static DynamicObjectCollection GetOrganizationList(Context ctx)
{
    DynamicObjectCollection result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // Like GetAccountSystemList, this is a context-only read.
        result = service.GetOrganizationList(ctx);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}
        #endregion GetOrganizationList

        #region GetSummaryRptOrg
/// <summary>
/// 获取聚合数据报表的组织范围
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="rptId">报表Id</param>
/// <returns>动态实体集合</returns>
public static DynamicObjectCollection GetSummaryRptOrg(Context ctx, string rptId)
{
    DynamicObjectCollection result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);
    try
    {
        // rptId is passed as a string here.
        result = service.GetSummaryRptOrg(ctx, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}
        #endregion GetSummaryRptOrg

        #region GetOrgIDByAcctSystemId
/// <summary>
/// 根据会计体系ID获取对应的组织
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="acctSystemId">会计体系</param>
public static DynamicObjectCollection GetOrgIDByAcctSystemId(Context ctx, long acctSystemId)
{
    DynamicObjectCollection result = null;
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // acctSystemId is a long.
        result = service.GetOrgIDByAcctSystemId(ctx, acctSystemId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion GetOrgIDByAcctSystemId

        #region GetDynamicReportSummaryDimensionData
/// <summary>
/// 根据动态范围区域方案获取动态维度下的数据
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表数据</param>
/// <returns>获取动态维度下的数据</returns>
public static Dictionary<string, List<KDDynamicDimensionDataGroup>> GetDynamicReportSummaryDimensionData(Context ctx, GARTEDORContext gartedorContext, CREDalvaVia report)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This is the whole-report overload taking CREDalvaVia. The overload below narrows the
        // request to one sheetIndex.
        return service.GetDynamicReportSummaryDimensionData(ctx, gartedorContext, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

/// <summary>
/// 根据动态范围区域方案获取某个页签动态维度下的数据
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">报表数据</param>
/// <param name="sheetIndex">页签索引</param>
/// <returns>获取动态维度下的数据</returns>
public static Dictionary<string, List<KDDynamicDimensionDataGroup>> GetDynamicReportSummaryDimensionData(Context ctx, GARTEDORContext gartedorContext, CREDalvaVia report, int sheetIndex)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // sheetIndex is forwarded as given with the same report object.
        return service.GetDynamicReportSummaryDimensionData(ctx, gartedorContext, report, sheetIndex);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetDynamicReportSummaryDimensionData

        #region GetRptDimensionAndFlexItemNumberMap
/// <summary>
/// 根据报表动态维度和辅助核算获取动态区域信息
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="dimensionIds">报表动态维度id列表</param>
/// <returns>动态范围区域Map</returns>
public static Dictionary<string, string> GetRptDimensionAndFlexItemNumberMap(Context ctx, int[] dimensionIds)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // dimensionIds is an int array, and the returned map is keyed by string.
        return service.GetRptDimensionAndFlexItemNumberMap(ctx, dimensionIds);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetRptDimensionAndFlexItemNumberMap

        #region CheckItemFormula
/// <summary>
///校验数据提供方是否重复  
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="lstRptId">报表Id列表</param>
/// <returns>返回值中返回查询默认列与名称对照表</returns>
public static IList<RepeatItemData> CheckItemFormula(Context ctx, IList<string> lstRptId)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This is the list form of CheckItemFormula: only the IDs are sent, with no
        // gartedorContext.
        return service.CheckItemFormula(ctx, lstRptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion CheckItemFormula

        #region IsReportHasBeforeAdjustEntry

        /// <summary>
        /// 判断表是否有提调前数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rptid">表ID</param>
        public static bool IsReportHasBeforeAdjustEntry(Context ctx, System.Guid rptid)
        {
            bool result;
            ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

            try
            {
                // This follows the same assign-in-try pattern as IsNeedRecalcItem.
                result = service.IsReportHasBeforeAdjustEntry(ctx, rptid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
        #endregion IsReportHasBeforeAdjustEntry

        #region GetReportItemRelation
/// <summary>
/// 根据公式导出单据类型是“QuoteProject”的数据
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">报表Id</param>
/// <param name="controlNode">控制点名称</param>
public static DataTable GetReportItemRelation(Context ctx, GARTEDORContext gartedorContext, string rptId, string controlNode)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // rptId is a string, and controlNode is sent with it. A DataTable comes back.
        return service.GetReportItemRelation(ctx, gartedorContext, rptId, controlNode);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion GetReportItemRelation

        #region Save
/// <summary>
/// 保存
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="report">表</param>
public static Guid Save(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report)
{
    // Writes go through the update proxy. Guid.Empty is only the start value and is never returned
    // on its own.
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);
    Guid result = Guid.Empty;

    try
    {
        // The Guid returned is the one that the service gives for this save.
        result = service.Save(ctx, gartedorContext, report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
    return result;
}

        #endregion Save

        #region Share
/// <summary>
/// 报表分发，根据统账报表配置核算组织分发。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="sourceRptIds">表Id</param>
/// <param name="acctSysId">核算体系</param>
/// <param name="lstOrgs">组织列表</param>
public static IOperationResult Share(Context ctx, GARTEDORContext gartedorContext, string[] sourceRptIds, long acctSysId,IList<DynamicObject> lstOrgs)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This is the first of three Share overloads: it shares by accounting system and an
        // organisation list.
        return service.Share(ctx, gartedorContext, sourceRptIds,acctSysId, lstOrgs);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion Share

        #region Share
/// <summary>
/// 报表分发，根据报表配置利润中心分发
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="sourceRptIds">表Id</param>
/// <param name="acctSysId">核算体系</param>
/// <param name="orgId">分发组织Id</param>
/// <param name="lstProfitCenters">利润中心列表</param>
public static IOperationResult Share(Context ctx, GARTEDORContext gartedorContext, string[] sourceRptIds, long acctSysId, long orgId, IList<DynamicObject> lstProfitCenters)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This is the second Share overload: it adds a single orgId and sends profit centres
        // instead of organisations.
        return service.Share(ctx, gartedorContext, sourceRptIds, acctSysId, orgId, lstProfitCenters);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion Share

        #region Share
/// <summary>
/// 报表分发，根据统账报表配置核算组织分发。
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="sourceRptIds">表Id</param>
/// <param name="lstProfitCenters">利润中心列表</param>
public static IOperationResult Share(Context ctx, GARTEDORContext gartedorContext, string[] sourceRptIds, IList<DynamicObject> lstProfitCenters)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This is the third Share overload: it sends only the report IDs and the profit centres,
        // with no accounting system or organisation.
        return service.Share(ctx, gartedorContext, sourceRptIds, lstProfitCenters);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion Share

        #region Delete
/// <summary>
/// 删除
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportid">报表ID</param>
public static void Delete(Context ctx, GARTEDORContext gartedorContext, Guid reportid)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // A single delete returns nothing, whereas BatchDelete below returns an IOperationResult
        // for several IDs.
        service.Delete(ctx, gartedorContext, reportid);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion Delete

        #region ClearFormula
/// <summary>
/// 清除表样的公式及数据提供方信息
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportId">表样Id</param>
public static void ClearFormula(Context ctx, GARTEDORContext gartedorContext, Guid reportId)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This clears by reportId only.
        service.ClearFormula(ctx, gartedorContext, reportId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion ClearFormula

        #region UpdateCreateStyle
/// <summary>
/// 设置所选模板按钮“生成明细报表表样”可见性
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportId">报表ID</param>
/// <param name="style"></param>
public static void UpdateCreateStyle(Context ctx, GARTEDORContext gartedorContext, Guid reportId , int style)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // style is an int and is forwarded as given.
        service.UpdateCreateStyle(ctx, gartedorContext, reportId, style);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion UpdateCreateStyle

        #region CheckUpSharedSample
/// <summary>
/// 判断上级是否已分发
/// </summary>
/// <param name="ctx"></param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportId">报表ID</param>
public static string CheckUpSharedSample(Context ctx, GARTEDORContext gartedorContext, Guid reportId)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This returns a string from the update proxy.
        return service.CheckUpSharedSample(ctx, gartedorContext, reportId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion CheckUpSharedSample

        #region BatchDelete
/// <summary>
/// 批量删除
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportids">表ID集合</param>
public static IOperationResult BatchDelete(Context ctx, GARTEDORContext gartedorContext, string[] reportids,bool isSample)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // reportids are strings, unlike the Guid that Delete takes. isSample is forwarded
        // unchanged.
        return service.BatchDelete(ctx, gartedorContext, reportids, isSample);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion BatchDelete

        #region DeleteSheetsInRelation
/// <summary>
/// 删除与当前表相关页签的页签间关联
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="sheetIds">页签Id集合</param>
public static void DeleteSheetsInRelation(Context ctx, GARTEDORContext gartedorContext, Guid[] sheetIds)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // sheetIds is a Guid array and is sent in one call.
        service.DeleteSheetsInRelation(ctx, gartedorContext, sheetIds);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion DeleteSheetsInRelation

        #region DeletePageSetting
/// <summary>
/// 删除与当前表相关页签打印设置参数
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="sheetId">页签Id</param>
public static void DeletePageSetting(Context ctx, GARTEDORContext gartedorContext, string sheetId)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // sheetId is a string here, while DeleteSheetsInRelation takes Guids.
        service.DeletePageSetting(ctx, gartedorContext, sheetId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion DeletePageSetting

        #region DeleteAdjustEntryInRpt
/// <summary>
/// 删除待调整的疑点信息
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">表ID</param>
public static void DeleteAdjustEntryInRpt(Context ctx, GARTEDORContext gartedorContext, Guid rptId)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // rptId is a Guid, and nothing is returned.
        service.DeleteAdjustEntryInRpt(ctx, gartedorContext, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion DeleteAdjustEntryInRpt

        #region UpdateStyle
/// <summary>
/// 更新表样内容
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">表ID</param>
/// <param name="styleData">表样二进制数据</param>
/// <param name="sheetContent">sheet页表样流集合</param>
public static bool UpdateStyle(Context ctx, GARTEDORContext gartedorContext, string rptId, byte[] styleData, Dictionary<string, byte[]> sheetContent)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // styleData and the values of sheetContent are byte arrays. The whole map is sent in one
        // call.
        return service.UpdateStyle(ctx, gartedorContext, rptId, styleData, sheetContent);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion UpdateStyle

        #region UpdateVerifyStatus
/// <summary>
/// 更改校验状态
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportid">报表ID</param>
/// <param name="strNewStatus">审核状态</param>
public static void UpdateVerifyStatus(Context ctx, GARTEDORContext gartedorContext, Guid reportid, bool strNewStatus)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // The new status is a bool and is forwarded as given.
        service.UpdateVerifyStatus(ctx, gartedorContext, reportid, strNewStatus);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion UpdateVerifyStatus

        #region UpdateOpenMode

        #region UpdateOpenMode
/// <summary>
/// 修改正在编辑此表的状态，根据会计体系判断
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportid">报表ID</param>
/// <param name="openerId">打开者ID.</param>
/// <param name="openMode">打开模式 OpenMode.View,OpenMode.Edit.</param>
/// <returns>已打开保存数Dictionary</returns>
public static long UpdateOpenMode(Context ctx, GARTEDORContext gartedorContext, Guid reportid, long openerId, int openMode)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // openerId and openMode are sent for the report, and a long comes back.
        return service.UpdateOpenMode(ctx, gartedorContext, reportid, openerId, openMode);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

/// <summary>
/// 获取报表当前已打开者个数
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportid">报表ID</param>
/// <param name="openerId">打开者ID.</param>
/// <param name="openMode">打开模式 OpenMode.View,OpenMode.Edit.</param>
/// <returns>已打开保存数Dictionary</returns>
public static long CheckOpenMode(Context ctx, GARTEDORContext gartedorContext, Guid reportid, long openerId, int openMode)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This takes the same arguments as UpdateOpenMode but calls CheckOpenMode.
        return service.CheckOpenMode(ctx, gartedorContext, reportid, openerId, openMode);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

/// <summary>
/// 退出编辑时移除此报表
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="reportid">报表ID</param>
/// <param name="openerId">打开者ID.</param>
public static void DeleteOpenMode(Context ctx, GARTEDORContext gartedorContext, Guid reportid, long openerId)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This takes the same report and opener IDs as UpdateOpenMode but no mode, so a caller
        // matches it to the reportid and openerId used there.
        service.DeleteOpenMode(ctx, gartedorContext, reportid, openerId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}

        #endregion UpdateOpenMode

        #endregion UpdateOpenMode

        #region UpdateShowInformation
/// <summary>
/// 回写报表页签显示信息
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文环境附加类</param>
/// <param name="reportid">报表ID</param>
/// <param name="info">显示信息</param>
public static int UpdateShowInformation(Context ctx, GARTEDORContext gartedorContext, Guid reportid, string info)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);
    try
    {
        // info is a string, and an int comes back.
        return service.UpdateShowInformation(ctx, gartedorContext, reportid, info);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion UpdateShowInformation

        #region GetReprotShowInformation
/// <summary>
/// 获取报表页签显示信息
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文环境附加类</param>
/// <param name="rptId">报表ID</param>
/// <returns>页签显示信息</returns>
public static string GetReprotShowInformation(Context ctx, GARTEDORContext gartedorContext, Guid rptId)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This reads through the info proxy, while UpdateShowInformation above uses the update
        // proxy.
        return service.GetReprotShowInformation(ctx, gartedorContext, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetReprotShowInformation

        #region GetReportAttachment
/// <summary>
/// 获取当前表的网络附件数据
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文环境附加类</param>
/// <param name="rptId">表ID</param>
/// <returns>储存表附件数据的动态对象集合</returns>
public static DynamicObjectCollection GetReportAttachment(Context ctx, GARTEDORContext gartedorContext, Guid rptId)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This is an info-proxy read of attachment rows for rptId.
        return service.GetReportAttachment(ctx, gartedorContext, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetReportAttachment

        #region SaveReportAttachment
/// <summary>
/// 保存网络附件信息
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文环境附加类</param>
/// <param name="entity">网络附件信息实体</param>
/// <returns>是否保存成功</returns>
public static bool SaveReportAttachment(Context ctx, GARTEDORContext gartedorContext, EKDAttachment entity)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // This saves a single attachment through the update proxy.
        return service.SaveReportAttachment(ctx, gartedorContext, entity);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion SaveReportAttachment

        #region SaveReportAttachments
/// <summary>
/// 批量保存网络附件信息
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文环境附加类</param>
/// <param name="entitys">网络附件信息实体列表</param>
/// <returns>是否保存成功</returns>
public static bool SaveReportAttachments(Context ctx, GARTEDORContext gartedorContext, List<EKDAttachment> entitys)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // In the list form, the whole list goes in one call and one bool comes back for all of it.
        return service.SaveReportAttachments(ctx, gartedorContext, entitys);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion SaveReportAttachments

        #region DeleteReportAttachment
/// <summary>
/// 删除未保存的表附加信息
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文环境附加类</param>
/// <param name="fileId">表附件ID</param>
public static void DeleteReportAttachment(Context ctx, GARTEDORContext gartedorContext, Guid fileId)
{
    ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

    try
    {
        // fileId is a Guid, and nothing is returned.
        service.DeleteReportAttachment(ctx, gartedorContext, fileId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion DeleteReportAttachment

        #region GetReportAttachmentBody
/// <summary>
/// 获取报表的附件字节流数据
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="gartedorContext">上下文环境附加类</param>
/// <param name="fileId">文件ID</param>
/// <returns>附件字节流，注意一定会返回非null</returns>
public static byte[] GetReportAttachmentBody(Context ctx, GARTEDORContext gartedorContext, Guid fileId)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This returns the raw bytes for fileId.
        return service.GetReportAttachmentBody(ctx, gartedorContext, fileId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetReportAttachmentBody

        #region GetSampleLockPwd
/// <summary>
/// 获取已加锁模板的密钥
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">报表ID</param>
/// <returns>指定报表的密钥</returns>
public static string GetSampleLockPwd(Context ctx, GARTEDORContext gartedorContext, string rptId)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This reads the lock key through the info proxy.
        return service.GetSampleLockPwd(ctx, gartedorContext, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetSampleLockPwd

        #region SetSampleLockPwd
/// <summary>
/// 设置模板的加密密码
/// </summary>
/// <param name="ctx"></param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">报表ID</param>
/// <param name="pwd">密钥</param>
/// <param name="salt">密码随机数</param>
public static bool SetSampleLockPwd(Context ctx, GARTEDORContext gartedorContext, string rptId, string pwd, string salt)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // The setter also uses the info proxy, not the update proxy that Save and the attachment
        // saves use. pwd and salt are sent as separate strings.
        return service.SetSampleLockPwd(ctx, gartedorContext, rptId, pwd, salt);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion SetSampleLockPwd

        #region GetAuditorByRptId
/// <summary>
/// 根据RptId获取审核人
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">Id</param>
public static string GetAuditorByRptId(Context ctx, GARTEDORContext gartedorContext, string rptId)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // rptId is a string, and the auditor is returned as a string.
        return service.GetAuditorByRptId(ctx, gartedorContext, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetAuditorByRptId

        #region GetOwnerPermission
/// <summary>
/// 查询单据当前用当前组织是否有新增/修改/删除权限
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="formId">业务对象</param>
public static Dictionary<string, bool> GetOwnerPermission(Context ctx, GARTEDORContext gartedorContext, string formId)
{
    // This overload takes gartedorContext and uses the report-info service. The GetOwnerPermission
    // overload without it uses the common service.
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        return service.GetOwnerPermission(ctx, gartedorContext, formId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetOwnerPermission

        #region GetRptInfo
/// <summary>
/// 获取报表信息
/// </summary>
/// <param name="ctx">上下文</param>
/// <param name="gartedorContext">上下代账上下文</param>
/// <param name="rptId">报表Id</param>
/// <returns>返回报表信息Year、Period、LockStatus、VerifyStatus、OpenStatu</returns>
public static Dictionary<string, long> GetRptInfo(Context ctx, GARTEDORContext gartedorContext, string rptId)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // This returns a string-keyed map of long values for rptId.
        return service.GetRptInfo(ctx, gartedorContext, rptId);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetRptInfo

        #region GetDynamicReportSchemes
/// <summary>
/// 根据动态范围区域数据获取动态信息
/// </summary>
/// <param name="ctx">上下文环境对象</param>
/// <param name="report">报表信息</param>
/// <returns>动态范围区域列表</returns>
public static Dictionary<int, KDDynamicRangeSchemeGroup> GetDynamicReportSchemes(Context ctx,  EDalvaVia report)
{
    ISoldeRelInfoService service = ServiceFactory.GetSoldeRelInfoService(ctx);

    try
    {
        // Only report reaches the service; ctx is used just to open and close the proxy.
        return service.GetDynamicReportSchemes(report);
    }
    finally
    {
        ServiceFactory.CloseService(service);
    }
}
        #endregion GetDynamicReportSchemes

        #region UpdateVerificationFromSample
        
        /// <summary>
        /// 根据表样更新报表隔离区校验
        /// </summary>
        /// <param name="ctx">上下文环境对象</param>
        /// <param name="gartedorContext">上下文环境附加类</param>
        /// <param name="report">报表转换数据</param>
        /// <returns>返回是否更新成功</returns>
        public static bool UpdateVerificationFromSample(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report)
        {
            ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

            try
            {
                // This writes through the update proxy and returns its bool.
                return service.UpdateVerificationFromSample(ctx, gartedorContext, report);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion UpdateVerificationFromSample

        #region SaveReportBeforeAdjust
        /// <summary>
        /// 保存调整前数据
        /// </summary>
        /// <param name="ctx">上下文环境对象</param>
        /// <param name="gartedorContext">上下文环境附加类</param>
        /// <param name="rptId">表ID</param>
        public static void SaveReportBeforeAdjust(Context ctx, GARTEDORContext gartedorContext, Guid rptId)
        {
            ISoldeRelUpdateService service = ServiceFactory.GetSoldeRelUpdateService(ctx);

            try
            {
                // rptId is a Guid, and no result is returned.
                service.SaveReportBeforeAdjust(ctx, gartedorContext, rptId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion SaveReportBeforeAdjust

        #region GetReportData
        /// <summary>
        /// 跳转到K3可或jK3企云版导入表样
        /// </summary>
        public static string GetReportData(Context ctx, string parameter)
        {
            // This is the only helper in the class that uses the API proxy. parameter is a single
            // string sent as is.
            ISoldeRelAPIService service = ServiceFactory.GetSoldeRelAPIService(ctx);

            try
            {
                return service.GetReportData(ctx, parameter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion GetReportData
    }
}
