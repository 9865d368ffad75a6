/*
 * Client proxy for the remote DevReportService, covering report lists and detail, saving and
 * deleting reports, schema and bill data, KSQL translation and the server's font list. Every
 * method packs its arguments in order into an object array and calls the server operation of the
 * same name through ExecuteService, returning the typed result unchanged. The only local
 * processing is in TranslateKSQLEncoded, which encodes the KSQL before sending and decodes the
 * returned text afterwards.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using System.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public class DevReportServiceProxy : BaseServiceProxy
    {
        public DevReportServiceProxy()
        {
            // The 20-minute limit covers every call on this instance, including long report and
            // data queries.
            this.TimeOut = TimeSpan.FromMinutes(20);//涉及动态表、临时表等内存不易控制，置为20分
        }

        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.DevReportService";
            }
        }

        /// <summary>
        /// 取报表的明细数据
        /// </summary>
        /// <param name="reportID"></param>
        /// <returns></returns>
        public DataSet GetReportDetail(string reportID)
        {
            return this.ExecuteService<DataSet>("GetReportDetail", new object[] { reportID });
        }

        /// <summary>
        /// 根据子系统的标识和业务的类型，取业务报表数据集
        /// </summary>
        /// <param name="SubSystemIDs">报表所属子系统的标识</param>
        /// <param name="ReporType">业务的类型</param>
        /// <returns></returns>
        public DataSet GetReports(string[] SubSystemIDs, BOSEnums.Enu_DevReportType ReporType)
        {
            // The subsystem array and the enum value are sent as they are; GetReportsWithDataRule
            // takes the same pair and differs only in the server operation it calls.
            return this.ExecuteService<DataSet>("GetReports", new object[] { SubSystemIDs, ReporType });
        }

        /// <summary>
        /// 保存报表
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public bool SaveReport(DataSet ds)
        {
            // The whole DataSet goes as one argument, and the bool returned is whatever the server
            // reports.
            return this.ExecuteService<bool>("SaveReport", new object[] { ds });
        }

        public bool DeleteReport(string reportId)
        {
            return this.ExecuteService<bool>("DeleteReport", new object[] { reportId });
        }

        public DataSet GetBusinessObjectData(BusinessInfo info, object billId)
        {
            // billId is typed as object, so any key type can be forwarded; it is sent unchanged
            // after the BusinessInfo.
            return this.ExecuteService<DataSet>("GetBusinessObjectData", new object[] { info, billId });
        }
        /// <summary>
        /// 获取对象的结构数据
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public Tuple<DataSet, Dictionary<string, string>> GetSchemaData(string formId)
        {
            // The result pairs a DataSet with a string-to-string dictionary, both built by the
            // server; this method does not interpret either.
            return this.ExecuteService<Tuple<DataSet, Dictionary<string, string>>>("GetSchemaData", new object[] { formId });
        }

        /// <summary>
        /// 获取单据数据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="reportId"></param>
        /// <param name="pkArray"></param>
        /// <returns></returns>
        public DataSet GetBillData(string formId, string reportId, object[] pkArray)
        {
            // pkArray becomes a single element of the argument array, so the server receives it as
            // one array argument after formId and reportId.
            return this.ExecuteService<DataSet>("GetBillData", new object[] {  formId, reportId, pkArray });
        }


        /// <summary>
        /// 获取单据对应的报表ID
        /// </summary>
        /// <param name="BillFormId"></param>
        /// <returns></returns>
        public string GetReportIdByBillFormId(string BillFormId)
        {
            return this.ExecuteService<string>("GetReportIdByBillFormId", new object[] { BillFormId });
        }

        /// <summary>
        /// 翻译KSQL
        /// </summary>
        /// <param name="kSQL"></param>
        /// <param name="targetDbTypes"></param>
        /// <returns></returns>
        public string TranslateKSQL(string kSQL, int[] targetDbTypes)
        {
            // The plain variant sends kSQL as readable text and returns the translated text
            // unchanged; because targetDbTypes is an int array, one call can ask for several
            // database types.
            return this.ExecuteService<string>("TranslateKSQL", new object[] { kSQL, targetDbTypes });
        }

        public string TranslateKSQLEncoded(string kSQL, int[] targetDbTypes)
        {
            // The KSQL is encoded with EncryptDecryptUtil.Encode and converted to a string before
            // it is sent to TranslateKSQLEncoded.
            string encodedKSQL = ObjectUtils.GetString(EncryptDecryptUtil.Encode(kSQL));
            string encodedSQL = this.ExecuteService<string>("TranslateKSQLEncoded", new object[] { encodedKSQL, targetDbTypes });
            // The reply is treated as encoded; without this Decode2 step callers would get the
            // encoded form instead of plain SQL text.
            return ObjectUtils.GetString(EncryptDecryptUtil.Decode2(encodedSQL));
        }

        /// <summary>
        /// 获取服务器支持的字体数组
        /// </summary>
        /// <returns></returns>
        public string[] GetServerInstalledFonts()
        {
            // An empty argument array is still sent, because the operation takes no parameters.
            return this.ExecuteService<string[]>("GetServerInstalledFonts", new object[] { });
        }
        /// <summary>
        /// 获取单据串联所涉及的字段
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public Dictionary<string, List<SelectField>> GetSelectRefFieldsMap(string formId)
        {
            // formId is the only argument, and the returned map of string keys to SelectField
            // lists is passed back as built by the server.
            return this.ExecuteService<Dictionary<string, List<SelectField>>>("GetSelectRefFieldsMap", new object[] { formId});
        }

        /// <summary>
        /// 获取动态列表报表数据
        /// </summary>
        /// <param name="FormId"></param>
        /// <param name="ColumnInfo"></param>
        /// <param name="strOrderByClauseWihtKey"></param>
        /// <param name="strFilterClauseWihtKey"></param>
        /// <returns></returns>
        public DataSet GetListReportData(string FormId, List<ColumnField> ColumnInfo, string strOrderByClauseWihtKey, string strFilterClauseWihtKey)
        {
            // The column list and both clause strings are forwarded exactly as given, in this
            // order, after FormId.
            return this.ExecuteService<DataSet>("GetListReportData", new object[] { FormId, ColumnInfo, strOrderByClauseWihtKey, strFilterClauseWihtKey });
        }

        /// <summary>
        /// 根据子系统的标识和业务的类型，取业务报表数据集（带权限）
        /// </summary>
        /// <param name="SubSystemIDs">报表所属子系统的标识</param>
        /// <param name="ReporType">业务的类型</param>
        /// <returns></returns>
        public DataSet GetReportsWithDataRule(string[] SubSystemIDs, BOSEnums.Enu_DevReportType ReporType)
        {
            return this.ExecuteService<DataSet>("GetReportsWithDataRule", new object[] { SubSystemIDs, ReporType });
        }
    }
}
