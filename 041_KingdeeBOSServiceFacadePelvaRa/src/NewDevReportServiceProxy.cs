/*
 * Client for a report designer service. The constructor sets the message format to
 * Kingdee2ZipString and a twenty-minute timeout, and creates a DevReportServiceProxy.
 * GetSelectRefFieldsMap is forwarded to that inner proxy. Every other method calls ExecuteService
 * on this proxy, passing the operation name and its arguments in order. TranslateKSQLEncoded
 * encodes the query text before sending and decodes the reply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public class NewDevReportServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Inner proxy used only by GetSelectRefFieldsMap; none of this proxy's format or timeout
        /// settings are copied to it.
        /// </summary>
        private DevReportServiceProxy _devReportServiceProxy;

        public NewDevReportServiceProxy()
        {
            this.Format = Kingdee.BOS.ServiceFacade.MessageFormats.Kingdee2ZipString;
            // TimeSpan(0, 20, 0) is 0 hours, 20 minutes and 0 seconds.
            this.TimeOut = new TimeSpan(0, 20, 0);
            _devReportServiceProxy = new DevReportServiceProxy();
        }
        
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.NewDevReportService"; }
        }
        
        public DataSet GetReportDetail(string reportID)
        {
            return ExecuteService<DataSet>("GetReportDetail", new object[]
            {
                reportID
            });
        }
        /// <summary>
        /// Subsystem ids and report type are sent in that order and the DataSet reply is returned
        /// as-is.
        /// </summary>
        public DataSet GetReports(string[] SubSystemIDs, BOSEnums.Enu_DevReportType ReporType)
        {
            return ExecuteService<DataSet>("GetReports", new object[]
            {
                SubSystemIDs,
                ReporType
            });
        }
        
        public Boolean SaveReport(DataSet ds)
        {
            return ExecuteService<Boolean>("SaveReport", new object[]
            {
                ds
            });
        }

        public Boolean DeleteReport(string reportId)
        {
            return ExecuteService<Boolean>("DeleteReport", new object[]
            {
                reportId
            });
        }

        /// <summary>
        /// billId is typed as object and is sent unchanged.
        /// </summary>
        public DataSet GetBusinessObjectData(string formId, object billId)
        {
            return ExecuteService<DataSet>("GetBusinessObjectData", new object[]
            {
                formId,
                billId
            });
        }

        /// <summary>
        /// Returns a tuple of a DataSet and a string-to-string dictionary, taken straight from the
        /// reply.
        /// </summary>
        public Tuple<DataSet, Dictionary<string, string>>  GetSchemaData(string formId)
        {
            return ExecuteService<Tuple<DataSet, Dictionary<string, string>>>("GetSchemaData", new object[]
            {
                formId
            });
        }

        public DataSet GetBillData(string formId, string reportId, object[] pkArray)
        {
            return ExecuteService<DataSet>("GetBillData", new object[]
            {
                formId, reportId, pkArray
            });
        }

        public string GetReportIdByBillFormId(string BillFormId)
        {
            return ExecuteService<string>("GetReportIdByBillFormId", new object[]
            {
                BillFormId
            });
        }

        /// <summary>
        /// Sends KSQL text with the target database type numbers and returns the translated text,
        /// with both as plain strings.
        /// </summary>
        public string TranslateKSQL(string kSQL, int[] targetDbTypes)
        {          
            return ExecuteService<string>("TranslateKSQL", new object[]
            {
                kSQL, targetDbTypes
            });
        }

        public string TranslateKSQLEncoded(string kSQL, int[] targetDbTypes)
        {
            // The query is encoded and turned into a string before sending. The reply is decoded
            // with Decode2 and then turned back into a string, so the service must answer in
            // encoded form.
            var encodeK = Kingdee.BOS.Util.ObjectUtils.GetString(Kingdee.BOS.Util.EncryptDecryptUtil.Encode(kSQL));
            var encodedResult = ExecuteService<string>("TranslateKSQLEncoded", new object[]
            {
                encodeK, targetDbTypes
            });
            return Kingdee.BOS.Util.ObjectUtils.GetString(Kingdee.BOS.Util.EncryptDecryptUtil.Decode2(encodedResult));
        }

        public String[] GetServerInstalledFonts()
        {
            return this.ExecuteService<String[]>("GetServerInstalledFonts", new object[] { });
        }

        public Dictionary<string, List<SelectField>> GetSelectRefFieldsMap(string formId)
        {
            return _devReportServiceProxy.GetSelectRefFieldsMap(formId);
        }

        /// <summary>
        /// Sends form id, column list, order-by clause and filter clause in that order.
        /// </summary>
        public DataSet GetListReportData(string FormId, List<ColumnField> ColumnInfo,
                                               string strOrderByClauseWihtKey, string strFilterClauseWihtKey)
        {
            return this.ExecuteService<DataSet>("GetListReportData", new object[]
                    {
                        FormId,
                        ColumnInfo,
                        strOrderByClauseWihtKey,
                        strFilterClauseWihtKey
                    });
        }

        /// 获取报表数据，并执行数据范围
        public DataSet GetReportsWithDataRule(string[] SubSystemIDs, BOSEnums.Enu_DevReportType ReporType)
        {
            return ExecuteService<DataSet>("GetReportsWithDataRule", new object[]
            {
                SubSystemIDs,
                ReporType
            });
        }
    }
}
