/*
 * Forwards report export and import requests to the report export service that
 * ServiceFactory.GetService returns for the given context. Each method gets its own service
 * instance, passes its arguments through, and closes that instance in a finally block, so it is
 * released whether the call returns or throws.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Contracts;


namespace Kingdee.BOS.ServiceHelper
{
    public class RptExportServiceHelper
    {
        public static List<string> ExportToExcelFile(Context ctx, string[] rptIds)
        {
            var serv = ServiceFactory.GetService<IRptExportService>(ctx);
            try
            {
                // The suffix is fixed to "xls" here; ExportRpt lets the caller choose both the
                // export type and the suffix.
                return serv.ExportToExcelFile(ctx, rptIds,"xls");
            }
            finally
            {
                // This runs after the return value has been computed, so closing the service does
                // not discard the result.
                ServiceFactory.CloseService(serv);
            }
        }

        public static List<string> ExportToFmlFile(Context ctx, string[] rptIds)
        {
            var serv = ServiceFactory.GetService<IRptExportService>(ctx);
            try
            {
                return serv.ExportToFmlFile(ctx, rptIds);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        public static List<string> ExportRpt(Context ctx, string[] rptIds, GARTEDOREnums.RptExportType exportType,string suffix)
        {
            var serv = ServiceFactory.GetService<IRptExportService>(ctx);
            try
            {
                return serv.ExportRpt(ctx, rptIds, exportType, suffix);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        public static IOperationResult InputRpt(Context ctx, List<Tuple<string, string>> lstFileInfo, GARTEDOREnums.enuReportType[] filterRptTypes)
        {
            var serv = ServiceFactory.GetService<IRptExportService>(ctx);
            try
            {
                // The operation result comes straight from the service, and this helper does not
                // inspect it.
                return serv.InputRpt(ctx, lstFileInfo, filterRptTypes);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

    }
}
