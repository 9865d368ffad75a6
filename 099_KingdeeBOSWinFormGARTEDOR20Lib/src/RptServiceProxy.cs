// Part 099 (beside 041's proxies): client proxy of the report service (report save/load/recalculate,
// attachments, lock password, print and option settings). Each call goes to the application server through
// BaseServiceProxy.ExecuteService, as 041's proxies do. Written from 046's calls.
using System;
using System.Collections.Generic;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;

namespace Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt
{
    /// <summary>
    /// Acts as a client-side proxy. Every method forwards its arguments, in order, to
    /// ExecuteService together with the server method name as a string, and returns the typed
    /// result. No logic runs here beyond replacing a few null results with empty values.
    /// </summary>
    public class GARTEDORRptServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Names the server-side service type that receives the calls. Each method-name string
        /// below selects a method on that service, so the string must match it exactly as spelled.
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.GARTEDOR.ServiceFacade.ServicesStub.Rpt.GARTEDORRptService"; }
        }

        public Guid Save(GARTEDORContext gctx, EDalvaVia report) { return ExecuteService<Guid>("Save", gctx, report); }
        /// <summary>
        /// Calls that return nothing still go through ExecuteService&lt;object&gt; and discard the
        /// result.
        /// </summary>
        public void Delete(GARTEDORContext gctx, Guid rptId) { ExecuteService<object>("Delete", gctx, rptId); }
        public EDalvaVia GetReportDetail(GARTEDORContext gctx, Guid rptId) { return ExecuteService<EDalvaVia>("GetReportDetail", gctx, rptId); }
        public Guid CheckSingleExist(GARTEDORContext gctx, EDalvaVia report) { return ExecuteService<Guid>("CheckSingleExist", gctx, report); }
        public Guid CheckCustReportExist(GARTEDORContext gctx, EDalvaVia report) { return ExecuteService<Guid>("CheckCustReportExist", gctx, report); }
        /// <summary>
        /// Recalculation sends both the GARTEDOR context and the platform Context, along with the
        /// recalculation type, and returns the report as the server sends it back. RecalculateSheet
        /// does the same for the sheet at sheetIndex.
        /// </summary>
        public EDalvaVia RecalculateReport(GARTEDORContext gctx, Context ctx, GARTEDORRecalcType recalcType, EDalvaVia report) { return ExecuteService<EDalvaVia>("RecalculateReport", gctx, ctx, recalcType, report); }
        public EKDSheet RecalculateSheet(GARTEDORContext gctx, Context ctx, GARTEDORRecalcType recalcType, EDalvaVia report, int sheetIndex) { return ExecuteService<EKDSheet>("RecalculateSheet", gctx, ctx, recalcType, report, sheetIndex); }
        public bool CheckSheetVerificationCode(GARTEDORContext gctx, Guid rptId, Guid sheetId, string code) { return ExecuteService<bool>("CheckSheetVerificationCode", gctx, rptId, sheetId, code); }
        public void DeletePageSetting(GARTEDORContext gctx, string sheetId) { ExecuteService<object>("DeletePageSetting", gctx, sheetId); }
        public void DeleteSheetsInRelation(GARTEDORContext gctx, Guid[] sheetIds) { ExecuteService<object>("DeleteSheetsInRelation", gctx, sheetIds); }
        public string GetAuditorByRptId(GARTEDORContext gctx, string rptId) { return ExecuteService<string>("GetAuditorByRptId", gctx, rptId); }
        /// <summary>
        /// A null answer becomes an empty list, so callers can iterate without checking for null.
        /// </summary>
        public List<CustomFuncData> GetCustomFuncDatas(GARTEDORContext gctx) { return ExecuteService<List<CustomFuncData>>("GetCustomFuncDatas", gctx) ?? new List<CustomFuncData>(); }
        /// <summary>
        /// These lookups carry no GARTEDORContext and send only their own arguments.
        /// </summary>
        public DynamicObjectCollection GetCustomFormulas(string itemIds, string itemDataTypeIds, string useType, long orgOrCenterId) { return ExecuteService<DynamicObjectCollection>("GetCustomFormulas", itemIds, itemDataTypeIds, useType, orgOrCenterId); }
        public DynamicObjectCollection GetFormulaParaList() { return ExecuteService<DynamicObjectCollection>("GetFormulaParaList"); }
        public DynamicObjectCollection GetQSLXParaList() { return ExecuteService<DynamicObjectCollection>("GetQSLXParaList"); }
        public DynamicObjectCollection GetSummaryRptOrg(string rptId) { return ExecuteService<DynamicObjectCollection>("GetSummaryRptOrg", rptId); }
        /// <summary>
        /// The period and quarter lookups send the same four bounds, and each result row is a tuple
        /// of four strings.
        /// </summary>
        public List<Tuple<string, string, string, string>> GetAccountPeriod(string rptId, int startYear, int startPeriod, int endYear, int endPeriod) { return ExecuteService<List<Tuple<string, string, string, string>>>("GetAccountPeriod", rptId, startYear, startPeriod, endYear, endPeriod); }
        public List<Tuple<string, string, string, string>> GetAccountQuarter(string rptId, int startYear, int startPeriod, int endYear, int endPeriod) { return ExecuteService<List<Tuple<string, string, string, string>>>("GetAccountQuarter", rptId, startYear, startPeriod, endYear, endPeriod); }
        public List<Tuple<string, string, string, string>> GetAccountYear(string rptId, int startYear, int endYear) { return ExecuteService<List<Tuple<string, string, string, string>>>("GetAccountYear", rptId, startYear, endYear); }
        public Tuple<int, int> GetGLPeriodByPolicyAndDate(long acctPolicyId, string date) { return ExecuteService<Tuple<int, int>>("GetGLPeriodByPolicyAndDate", acctPolicyId, date); }
        /// <summary>
        /// This call sends only the platform Context, not the GARTEDORContext.
        /// </summary>
        public bool HasAcctBookPermission(Context ctx, long acctBookId) { return ExecuteService<bool>("HasAcctBookPermission", ctx, acctBookId); }
        public DynamicObjectCollection GetReportAttachment(GARTEDORContext gctx, Guid rptId) { return ExecuteService<DynamicObjectCollection>("GetReportAttachment", gctx, rptId); }
        /// <summary>
        /// The attachment body arrives as a byte array and is passed through as received.
        /// </summary>
        public byte[] GetReportAttachmentBody(GARTEDORContext gctx, Guid fileId) { return ExecuteService<byte[]>("GetReportAttachmentBody", gctx, fileId); }
        public void SaveReportAttachments(GARTEDORContext gctx, List<EKDAttachment> attachments) { ExecuteService<object>("SaveReportAttachments", gctx, attachments); }
        public void DeleteReportAttachment(GARTEDORContext gctx, Guid fileId) { ExecuteService<object>("DeleteReportAttachment", gctx, fileId); }
        /// <summary>
        /// A null answer becomes the empty string, as it also does in GetSampleLockPwd. Other
        /// string calls, such as GetAuditorByRptId or LoadReportOptions, can still return null.
        /// </summary>
        public string GetReprotShowInformation(GARTEDORContext gctx, Guid rptId) { return ExecuteService<string>("GetReprotShowInformation", gctx, rptId) ?? ""; }
        public void UpdateShowInformation(GARTEDORContext gctx, Guid rptId, string information) { ExecuteService<object>("UpdateShowInformation", gctx, rptId, information); }
        public string GetSampleLockPwd(GARTEDORContext gctx, string rptId) { return ExecuteService<string>("GetSampleLockPwd", gctx, rptId) ?? ""; }
        /// <summary>
        /// The password and key are forwarded as given, and the server's bool is returned
        /// unchanged.
        /// </summary>
        public bool SetSampleLockPwd(GARTEDORContext gctx, string rptId, string password, string key) { return ExecuteService<bool>("SetSampleLockPwd", gctx, rptId, password, key); }
        /// <summary>
        /// A null answer becomes an empty dictionary.
        /// </summary>
        public Dictionary<string, byte[]> GetUpgradeXMLSample(GARTEDOREnums.enuReportType rptType) { return ExecuteService<Dictionary<string, byte[]>>("GetUpgradeXMLSample", rptType) ?? new Dictionary<string, byte[]>(); }
        public string LoadPrintPageSetting(string sheetId, bool isDefault) { return ExecuteService<string>("LoadPrintPageSetting", sheetId, isDefault); }
        public string LoadReportOptions(string key) { return ExecuteService<string>("LoadReportOptions", key); }
        /// <summary>
        /// Sends XML text under a key, and LoadReportOptions asks for text by the same key.
        /// </summary>
        public bool SaveReportOptions(string key, string xml) { return ExecuteService<bool>("SaveReportOptions", key, xml); }
    }
}
