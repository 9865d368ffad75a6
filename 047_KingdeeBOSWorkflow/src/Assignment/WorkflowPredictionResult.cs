/*
 * Holds a workflow prediction outcome: its prediction state, the id of the process instance used
 * for the prediction, and the predicted activities as ChartActivityInfo entries.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Models.Chart;

namespace Kingdee.BOS.Workflow.Assignment
{
    [Serializable]
    public class WorkflowPredictionResult
    {
        /// <summary>
        /// 预测状态
        /// </summary>
        public WorkflowPrediction.WorkflowPredictionState WorkflowPredictionState { get; set; }

        /// <summary>
        /// 预测流程实例Id
        /// </summary>
        public string WorkflowPredictionProcInstId { get; set; }

        /// <summary>
        /// 预测结果
        /// </summary>
        public List<ChartActivityInfo> ActInstInfos { get; set; }
    }
}
