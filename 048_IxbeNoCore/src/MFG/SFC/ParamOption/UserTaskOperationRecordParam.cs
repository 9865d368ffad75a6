using System;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// Marked serializable so a record can be passed as a whole. SeqId and OperId are both
    /// documented as operation IDs, and PrdSNId/PrdSN carry the same serial number as ID and as
    /// text.
    /// </summary>
    [Serializable]
    public class UserTaskOperationRecordParam
    {
        /// <summary>
        /// 生产任务单内码
        /// </summary>
        public long OplanId { get; set; }

        /// <summary>
        /// 工序内码
        /// </summary>
        public long SeqId { get; set; }

        /// <summary>
        /// 工序内码
        /// </summary>
        public long OperId { get; set; }
        
        /// <summary>
        /// 生产任务单编号
        /// </summary>
        public string OplanBillNo { get; set; }

        /// <summary>
        /// 工序号
        /// </summary>
        public string SeqNumber { get; set; }

        /// <summary>
        ///工序中心里本工序序号
        /// </summary>
        public long OperNumber { get; set; }
        /// <summary>
        /// 是否为调度看板操作
        /// </summary>
        public bool IsDispatch { get; set; }
        /// <summary>
        /// 调度看板分录内码
        /// </summary>
        public long DispatchEntryId { get; set; }
        /// <summary>
        /// 是否为批量操作
        /// </summary>
        public bool IsBatch { get; set; }
        /// <summary>
        /// 是否为PDA操作
        /// </summary>
        public bool IsPDA { get; set; }
        /// <summary>
        /// 异常信息
        /// </summary>
        public long AlertTypeId { get; set; }
        /// <summary>
        /// 生产序列号
        /// </summary>
        public long PrdSNId { get; set; }
        /// <summary>
        /// 生产序列号
        /// </summary>
        public string PrdSN { get; set; }
        /// <summary>
        /// 产品跟踪号
        /// </summary>
        public string PrdTrackNumber { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        public string Operation { get; set; }
        /// <summary>
        /// 组号
        /// </summary>
        public string GroupNum { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperationTime { get; set; }
        /// <summary>
        /// 是否允许同一时间开始多个单据
        /// </summary>
        public bool IsAllowStartMultipleBills { get; set; }
 
 
    }
}
