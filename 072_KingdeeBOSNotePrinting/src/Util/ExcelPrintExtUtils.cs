/*
 * Reads workflow data for a bill. It pairs a SystemR1PrintDataSource that carries a workflow
 * source id with a SimpleDataProvider built from the context and form metadata, then queries a
 * WorkFlowDataSource by bill id. The approve-line, discussion and node helpers differ only in the
 * source id. One approve-line overload also sets a filter option built by
 * ExcelPrintHelper.GetApproveLineOption. Errors are logged under SUB_SYSTEM and turned into a null
 * result, so callers must check for null.
 */
using System;
using Kingdee.BOS.Core.ExcelPrint;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider.Query;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.NotePrinting.Util
{
    public static class ExcelPrintExtUtils
    {
        /// <summary>
        /// Subsystem label attached to every error logged by this class.
        /// </summary>
        private const string SUB_SYSTEM = "NotePrinting.Util.ExcelPrintExtUtils";

        #region excelprint

        /// <summary>
        /// Shared query path, where the source id decides which workflow data comes back. Any
        /// exception is logged together with the id and yields null. That includes the
        /// NullReferenceException SimpleDataProvider throws when metadata is null.
        /// </summary>
        public static DynamicObjectCollection GetWorkFlowData(Context ctx, FormMetadata metadata, string billId, string sourceId)
        {
            try
            {
                SystemR1PrintDataSource sysDataSource = new SystemR1PrintDataSource();
                SimpleDataProvider dataProvider = new SimpleDataProvider(ctx, metadata);
                sysDataSource.DataSourceId = sourceId;

                WorkFlowDataSource dataSource = new WorkFlowDataSource(sysDataSource, dataProvider);

                DynamicObjectCollection dyCol = dataSource.GetQueryData(billId);

                return dyCol;
            }
            catch (System.Exception ex)
            {
                LoggerWithContext.Error(ctx, SUB_SYSTEM, "GetWorkFlowData " + sourceId, ex);
                return null;
            }
        }

        /// <summary>
        /// 获取审批单的审批历史信息
        /// </summary>
        /// <param name="metadata">单据元数据</param>
        /// <param name="billId">单据Id</param>
        /// <returns>审批历史数据</returns>
        public static DynamicObjectCollection GetApproveLineData(Context ctx, FormMetadata metadata, string billId)
        {
            // Approve-line history with no filter option set.
            return GetWorkFlowData(ctx, metadata, billId, "workflow.approveLine");
        }

        /// <summary>
        /// 获取审批单的审批历史信息
        /// </summary>
        /// <param name="metadata">单据元数据</param>
        /// <param name="billId">单据Id</param>
        /// <param name="filter">过滤条件（例如：审批状态，审批人数等）</param>
        /// <returns>审批历史数据</returns>
        public static DynamicObjectCollection GetApproveLineData(Context ctx, FormMetadata metadata, string billId, string filter)
        {
            // Same flow as GetWorkFlowData, but fixed to the approve-line source. The filter is
            // turned into the data source Option before the query runs.
            try
            {
                SystemR1PrintDataSource sysDataSource = new SystemR1PrintDataSource();
                SimpleDataProvider dataProvider = new SimpleDataProvider(ctx, metadata);
                sysDataSource.DataSourceId = "workflow.approveLine";

                WorkFlowDataSource dataSource = new WorkFlowDataSource(sysDataSource, dataProvider)
                                                    {
                                                        Option = ExcelPrintHelper.GetApproveLineOption(filter)
                                                    };
                DynamicObjectCollection dyCol = dataSource.GetQueryData(billId);

                return dyCol;
            }
            catch (Exception ex)
            {
                // The log text names the approve-line source, so failures here read like
                // GetWorkFlowData failures in the log.
                LoggerWithContext.Error(ctx, SUB_SYSTEM, "GetWorkFlowData workflow.approveLine", ex);
                return null;
            }
        }

        /// <summary>
        /// 获取审批单的讨论信息
        /// </summary>
        /// <param name="metadata">单据元数据</param>
        /// <param name="billId">单据Id</param>
        /// <returns>讨论数据</returns>
        public static DynamicObjectCollection GetDiscussData(Context ctx, FormMetadata metadata, string billId)
        {
            // Discussion records come from the workflow.wfDiscuss source through the shared path.
            return GetWorkFlowData(ctx, metadata, billId, "workflow.wfDiscuss");
        }

        /// <summary>
        /// 获取审批单的流程节点信息
        /// </summary>
        /// <param name="metadata">单据元数据</param>
        /// <param name="billId">单据Id</param>
        /// <param name="instId">节点标识</param>
        /// <returns>节点数据</returns>
        public static DynamicObjectCollection GetNodeData(Context ctx, FormMetadata metadata, string billId, string instId)
        {
            // The source id is instId with a prefix added. For example, instId "node1" gives
            // "workflow.node1".
            return GetWorkFlowData(ctx, metadata, billId, "workflow." + instId);
        }

        #endregion
    }
}
