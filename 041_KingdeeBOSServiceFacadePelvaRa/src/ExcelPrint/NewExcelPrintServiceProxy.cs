/*
 * Exposes the list precise-printing operations as typed methods. Each method packs its arguments
 * into an ordered object array and hands them, with an operation name, to the inherited
 * ExecuteService; ServiceName names the target service. The constructor sets a five-minute timeout
 * and binary message format for these calls. Four methods (template, business data,
 * temporary-table print data and form metadata) go through GetOldProxy instead, which builds a
 * fresh ExcelPrintServiceProxy on this proxy's connection settings. Methods with no return value
 * still request a DBNull result and drop it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.ExcelPrint;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ExcelPrint.Core.Export.DataProvider;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.ExcelPrint
{
    //
    // 摘要:
    //     新列表精确打印
    public class NewExcelPrintServiceProxy : BaseServiceProxy
    {
        //
        // 摘要:
        //     服务名称
        protected override string ServiceName
        {
            get
            {
                // Overrides the base property naming the service that this class's own
                // ExecuteService calls target. Calls routed through GetOldProxy go to whatever
                // service ExcelPrintServiceProxy names instead.
                return "Kingdee.BOS.ServiceFacade.ServicesStub.ExcelPrint.ExcelPrintService";
            }
        }

        //
        // 摘要:
        //     新版列表精确打印-服务代理-构造函数
        public NewExcelPrintServiceProxy()
        {
            // TimeSpan(0, 5, 0) is hours, minutes, seconds, so each call from this instance may
            // run up to five minutes.
            base.TimeOut = new TimeSpan(0, 5, 0);
            // Binary formatting applies to every argument array sent from this instance, including
            // dictionaries of lists, DataTable pairs and byte arrays.
            base.Format = MessageFormats.Binary;
        }

        /// <summary>
        /// Builds a new proxy on every call and copies only the host, compression and statelessness
        /// settings. TimeOut and Format are not copied, so the delegated calls use whatever
        /// ExcelPrintServiceProxy sets for them.
        /// </summary>
        private ExcelPrintServiceProxy GetOldProxy()
        {
            return new ExcelPrintServiceProxy
            {
                HostURL = base.HostURL,
                Compressed = base.Compressed,
                CompressedApk = base.CompressedApk,
                Stateless = base.Stateless
            };
        }

        /// <summary>
        /// Arguments are positional: strFormId then lUserID, boxed into the array, must line up
        /// with the operation's parameter order. Swapping them would send the user id where the
        /// form id is expected.
        /// </summary>
        public string GetExcelPrintSetting(string strFormId, long lUserID)
        {
            return base.ExecuteService<string>("GetExcelPrintSetting", new object[2] { strFormId, lUserID });
        }

        public bool UpdatePrintCount(string strFormID, string strPageId, Dictionary<string, List<string>> dictPrint)
        {
            return base.ExecuteService<bool>("UpdatePrintCount", new object[3] { strFormID, strPageId, dictPrint });
        }

        public bool UpdateProgress(string strPageId)
        {
            return base.ExecuteService<bool>("UpdateProgress", new object[1] { strPageId });
        }

        public string GetExportDefaultName(string strFormID)
        {
            return base.ExecuteService<string>("GetExportDefaultName", new object[1] { strFormID });
        }

        /// <summary>
        /// The void wrapper still names DBNull as the result type and discards whatever comes back.
        /// </summary>
        public void WriteExcelBatchPrintLog(string formId, string operationName, Dictionary<string, List<string>> dictPrint)
        {
            base.ExecuteService<DBNull>("WriteExcelBatchPrintLog", new object[3] { formId, operationName, dictPrint });
        }

        public void WriteExcelPrintLog(string formId, string message, string actionNumber)
        {
            base.ExecuteService<DBNull>("WriteExcelPrintLog", new object[3] { formId, message, actionNumber });
        }

        public void WriteExcelPrintLogWithoutAction(string formId, string message, string operationName)
        {
            base.ExecuteService<DBNull>("WriteExcelPrintLogWithoutAction", new object[3] { formId, message, operationName });
        }

        public void BatchCommitNetCtrlByFID(List<string> fids)
        {
            base.ExecuteService<DBNull>("BatchCommitNetCtrlByFID", new object[1] { fids });
        }

        public Tuple<string, string> StartNetWorkControl(string formId, List<string> billIds, string operationName)
        {
            return base.ExecuteService<Tuple<string, string>>("StartNetWorkControl", new object[3] { formId, billIds, operationName });
        }

        public List<Dictionary<string, string>> GetAllImageFieldInBaseData(string baseDataId)
        {
            return base.ExecuteService<List<Dictionary<string, string>>>("GetAllImageFieldInBaseData", new object[1] { baseDataId });
        }

        public Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(string formId, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv)
        {
            return base.ExecuteService<Dictionary<string, List<FieldAuthResult>>>("GetAllowFieldList", new object[3] { formId, lstBizObjects, fieldInv });
        }

        public byte[] GetFileData(string formId, string fileId)
        {
            return base.ExecuteService<byte[]>("GetFileData", new object[2] { formId, fileId });
        }

        public Dictionary<string, int> GetFormEntityType(string formId)
        {
            return base.ExecuteService<Dictionary<string, int>>("GetFormEntityType", new object[1] { formId });
        }

        public string GetPkValueForMerge(string formId, string[] pks)
        {
            return base.ExecuteService<string>("GetPkValueForMerge", new object[2] { formId, pks });
        }

        public Dictionary<string, List<string>> GetEntryLevel(string formId)
        {
            return base.ExecuteService<Dictionary<string, List<string>>>("GetEntryLevel", new object[1] { formId });
        }

        /// <summary>
        /// billPks is a list of key lists, one inner list per bill. GetBatchValidatePrintControl
        /// below takes the same inputs but is a separate operation that returns a pair of lists.
        /// </summary>
        public List<string> BatchValidatePrintControl(string formId, List<List<string>> billPks)
        {
            return this.ExecuteService<List<string>>("BatchValidatePrintControl", new object[2] { formId, billPks });
        }

        /// <summary>
        /// A zero-length array is sent for operations that take no arguments.
        /// </summary>
        public string GetPrintLicenseWatermark()
        {
            return base.ExecuteService<string>("GetPrintLicenseWatermark", new object[0]);
        }

        public DateTime GetSystemDateTime()
        {
            return base.ExecuteService<DateTime>("GetSystemDateTime", new object[0]);
        }

        public Dictionary<string, string> GetSubEntryParentKey(string formId)
        {
            return base.ExecuteService<Dictionary<string, string>>("GetSubEntryParentKey", new object[1] { formId });
        }

        public Dictionary<string, string> GetExportDynamicFileNames(string formId, string[] billIds, string[] templateIds, string exportDynamicFileName)
        {
            return base.ExecuteService<Dictionary<string, string>>("GetExportDynamicFileNames", new object[4] { formId, billIds, templateIds, exportDynamicFileName });
        }

        public Tuple<List<string>, List<string>> GetBatchValidatePrintControl(string formId, List<List<string>> billPks)
        {
            return base.ExecuteService<Tuple<List<string>, List<string>>>("GetBatchValidatePrintControl", new object[2] { formId, billPks });
        }

        public void IncreasePrintActionCount(string formId, string[] billIds)
        {
            base.ExecuteService<DBNull>("IncreasePrintActionCount", new object[2] { formId, billIds });
        }

        public List<Tuple<DataTable, DataTable>> GetMoveReportData(string formId, Dictionary<string, string> dicParams, int handleIndex)
        {
            return base.ExecuteService<List<Tuple<DataTable, DataTable>>>("GetMoveReportData", new object[3] { formId, dicParams, handleIndex });
        }

        public JSONObject GetExcelNPWatermarkConfig(ExcelPrintAction ePAction)
        {
            return base.ExecuteService<JSONObject>("GetExcelNPWatermarkConfig", new object[1] { ePAction });
        }

        public bool GetExcelTemplateEditNewWay()
        {
            return base.ExecuteService<bool>("GetExcelTemplateEditNewWay", new object[0]);
        }

        /// <summary>
        /// Delegates to the old proxy instead of calling ExecuteService here. Its result is
        /// therefore produced under that proxy's service name and settings.
        /// </summary>
        public DynamicObjectCollection GetExcelTemplate(List<string> lstExcelID)
        {
            return this.GetOldProxy().GetExcelTemplate(lstExcelID);
        }

        public DynamicObject[] GetBusinessData(string formId, object[] pkArray, DynamicObjectType type)
        {
            return this.GetOldProxy().GetBusinessData(formId, pkArray, type);
        }

        public DynamicObjectCollection GetPrintDataByTemporaryTable(string formId, QueryBuilderParemeter queryParameter, string pkIds, string pkName, EnumPkFieldType pkFieldType)
        {
            return this.GetOldProxy().GetPrintDataByTemporaryTable(formId, queryParameter, pkIds, pkName, pkFieldType);
        }

        /// <summary>
        /// The defaults (layoutViewId null, bRuntime true) are forwarded unchanged, so a caller
        /// omitting them gets the same defaults on the old proxy.
        /// </summary>
        public FormMetadata GetFormMetadata(string formId, string layoutViewId = null, bool bRuntime = true)
        {
            return this.GetOldProxy().GetFormMetadata(formId, layoutViewId, bRuntime);
        }

        /// <summary>
        /// The public name and the operation string differ: callers use LoadCellValueInfos while
        /// the request carries "LoadCellValueInfosV9". A rename of the method must leave the string
        /// alone.
        /// </summary>
        public byte[] LoadCellValueInfos(LoadCellValueParameter loadCellValueParameter)
        {
            return base.ExecuteService<byte[]>("LoadCellValueInfosV9", new object[1] { loadCellValueParameter });
        }

        /// <summary>
        /// Uses the same V9-suffixed naming as the single-cell load, with formId and parameter as
        /// the two positional arguments.
        /// </summary>
        public LoadDataResult LoadCellValueInfosInBatch(string formId, LoadDataParameter parameter)
        {
            return ExecuteService<LoadDataResult>("LoadCellValueInfosInBatchV9", new object[] { formId, parameter });
        }

        /// <summary>
        /// Template content travels as the string btData under a V9-suffixed operation, and the int
        /// returned by the service is passed straight back.
        /// </summary>
        public int SaveExcelTemplate(string strExcelID, string btData)
        {
            return base.ExecuteService<int>("SaveExcelTemplateV9", new object[2] { strExcelID, btData });
        }
    }
}
