/*
 * Proxy for the IT-management health-assessment service: it runs assessments or starts them as an
 * async task, reads current and historical scores at system, host and data-center level, pulls CPU
 * and memory usage series, clears history and returns data-center size data. Each method forwards
 * its arguments by position to base.ExecuteService under a method-name string and returns the
 * typed reply unchanged. The async pair is StartAsyncAssessmentTask, whose reply is a
 * ResultInfo<string>, and GetAsyncAssessmentTaskResult, which takes a task ID string and returns a
 * ResultInfo<bool>.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa.HealthCenter
{
    public class ITManagementAssessmentServiceProxy : RouterServiceProxy
    {

        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.HealthCenter.ITManagementAssessmentService";
        protected override string ServiceName
        {
            get { return _ServiceName; }
        }
        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

        public ResultInfo ExecuteAssessment()
        {
            return base.ExecuteService<ResultInfo>("ExecuteAssessment");
        }

        /// <summary>
        /// The same remote operation name is also sent by the overload that takes hostId, once with
        /// no argument and once with one, so the remote side tells them apart by the arguments it
        /// receives.
        /// </summary>
        public ResultInfo<ITManagerHealthAssessmentResult> GetCurrentAssessmentResult()
        {
            return base.ExecuteService<ResultInfo<ITManagerHealthAssessmentResult>>("GetCurrentAssessmentResult");
        }

        public ResultInfo<List<HealthIndicatorItemScoreResult>> GetCurrentAssessmentGroupResult()
        {
            return base.ExecuteService<ResultInfo<List<HealthIndicatorItemScoreResult>>>("GetCurrentAssessmentGroupResult");
        }

        public ResultInfo<List<HealthIndicatorItemScoreResult>> GetCurrentAssessmentGroupDetialResult()
        {
            return base.ExecuteService<ResultInfo<List<HealthIndicatorItemScoreResult>>>("GetCurrentAssessmentGroupDetialResult");
        }

        public List<ITManagerHealthAssessmentResult> GetAssessmentResultList(DateTime startTime, DateTime entTime)
        {
            // startTime and entTime are sent in that order, so swapping them swaps the range the
            // remote side sees.
            return base.ExecuteService<List<ITManagerHealthAssessmentResult>>("GetAssessmentResultList", startTime, entTime);
        }

        public ResultInfo<ITManagerHealthAssessmentResult> GetCurrentAssessmentResult(string hostId)
        {
            return base.ExecuteService<ResultInfo<ITManagerHealthAssessmentResult>>("GetCurrentAssessmentResult", hostId);
        }

        public List<HealthIndicatorItemScoreResult> GetHostAssessmentDetialResult(string hostId)
        {
            return base.ExecuteService<List<HealthIndicatorItemScoreResult>>("GetHostAssessmentDetialResult", hostId);
        }

        public List<HealthIndicatorItemScoreResult> GetIndicatorItemResultListByHostId(string hostId)
        {
            return base.ExecuteService<List<HealthIndicatorItemScoreResult>>("GetIndicatorItemResultListByHostId", hostId);
        }

        public List<HealthIndicatorItemScoreResult> GetIndicatorItemResultListByDataCenterId(string dataCenterId)
        {
            return base.ExecuteService<List<HealthIndicatorItemScoreResult>>("GetIndicatorItemResultListByDataCenterId", dataCenterId);
        }

        public Dictionary<string, List<HealthIndicatorItemScoreResult>> GetIndicatorItemResultListByDataCenterIds(List<string> dataCenterIds)
        {
            // Batch counterpart of GetIndicatorItemResultListByDataCenterId: the whole ID list
            // goes in a single call and the reply is a dictionary of lists, instead of one call
            // per ID.
            return base.ExecuteService<Dictionary<string, List<HealthIndicatorItemScoreResult>>>("GetIndicatorItemResultListByDataCenterIds", dataCenterIds);
        }

        public Dictionary<string, HealthAssessmentDataCenterNodeResult> GetDataCenterAssessmentResultListByDataCenterIds(List<string> dataCenterIds)
        {
            return base.ExecuteService<Dictionary<string, HealthAssessmentDataCenterNodeResult>>("GetDataCenterAssessmentResultListByDataCenterIds", dataCenterIds);
        }

        public Dictionary<string, string> GetCurrentHostIndicatorItemValues(string hostId, string[] codes)
        {
            // codes picks which indicator values to read; the reply is a string-to-string
            // dictionary, so every value comes back as text for the caller to convert.
            return base.ExecuteService<Dictionary<string, string>>("GetCurrentHostIndicatorItemValues", hostId, codes);
        }

        public List<AvageUsagePoint> GetCpuUsageTimeSpan(string hostId, DateTime sTime, DateTime eTime, int interval)
        {
            // interval is required here, while GetMemoryUsageTimeSpan defaults it to 0; the value
            // is sent as it is and its meaning is left to the remote side.
            return base.ExecuteService<List<AvageUsagePoint>>("GetCpuUsageTimeSpan", hostId, sTime, eTime, interval);
        }

        public List<AvageUsagePoint> GetMemoryUsageTimeSpan(string hostId, DateTime sTime, DateTime eTime, int interval = 0)
        {
            return base.ExecuteService<List<AvageUsagePoint>>("GetMemoryUsageTimeSpan", hostId, sTime, eTime, interval);
        }

        public ResultInfo<string> StartAsyncAssessmentTask()
        {
            // Takes no arguments; its ResultInfo<string> reply is the string counterpart to the
            // strTaskId that GetAsyncAssessmentTaskResult sends.
            return base.ExecuteService<ResultInfo<string>>("StartAsyncAssessmentTask");
        }

        public ResultInfo<bool> GetAsyncAssessmentTaskResult(Context ctx, string strTaskId)
        {
            return base.ExecuteService<ResultInfo<bool>>("GetAsyncAssessmentTaskResult", strTaskId);
        }

        public ResultInfo ClearHistoryData()
        {
            // Sends no arguments, so which history is cleared is decided entirely by the remote
            // side.
            return base.ExecuteService<ResultInfo>("ClearHistoryData");
        }

        /// <summary>
        /// 获取中心及其下应用的尺寸信息
        /// </summary>
        /// <param name="dataCenterIds">中心ID</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="timeSpanType">时间类型1日，2月</param>
        public string GeTimeSpanDataCenterInfoCollection(List<string> dataCenterIds, DateTime startTime, DateTime endTime, int timeSpanType = 1)
        {
            // Unlike GetDataCenterTableSizeCollection, the reply is left as a raw string for the
            // caller to parse.
            return base.ExecuteService<string>("GeTimeSpanDataCenterInfoCollection", dataCenterIds, startTime, endTime, timeSpanType);
        }
        /// <summary>
        /// 获取中心表结构信息
        /// </summary>
        /// <param name="dataCenterIds">中心ID</param>
        public List<DataCenteTableSizeInfoCollection> GetDataCenterTableSizeCollection(List<string> dataCenterIds)
        {
            return base.ExecuteService<List<DataCenteTableSizeInfoCollection>>("GetDataCenterTableSizeCollection", dataCenterIds);
        }

    }
}
