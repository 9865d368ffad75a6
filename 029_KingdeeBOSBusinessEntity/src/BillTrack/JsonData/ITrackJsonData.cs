using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.BillTrack.JsonData
{
    /// <summary>
    /// Read-only access to the trace configuration, entity and relation JSON sent to the client.
    /// </summary>
    public interface ITrackJsonData
    {
        /// <summary>
        /// 溯源配置
        /// </summary>
        JSONObject TrackConfigData { get; }

        /// <summary>
        /// 溯源相关的业务实体下发数据
        /// </summary>
        JSONArray Entities { get; }

        /// <summary>
        /// 溯源关系数据
        /// </summary>
        JSONArray Relations { get; }
    }
}
