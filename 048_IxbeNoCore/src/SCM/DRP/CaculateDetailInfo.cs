/*
 * Serializable carrier for one calculation request: a start time kept as a string, plus supply
 * channel, reorder organization and distribution center ids and an optional execution id.
 */
using System;

namespace IxbeNo.Core.SCM.DRP
{
    #region 前台单据传递服务端单据的具体信息(执行计算、查看结果消息)
    [Serializable]
    public class CaculateDetailInfo
    {

        public string StartTime { set; get; }

        // 供应渠道
        public long Suppchannelid { set; get; }

        // 补货组织
        public long Reorderid { set; get; }

        // 配送中心                        
        public long Ddid { set; get; }

        // 这个字段是可以空
        // 如果是非立即执行计算 该字段需要赋值 否则无法通过结果序号查询到执行结果的明细
        public string Executeid { set; get; }
    }
    #endregion
}
