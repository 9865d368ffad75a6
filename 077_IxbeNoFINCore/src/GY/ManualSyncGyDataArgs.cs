using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 手工请求管易接口参数
    /// </summary>
    public class ManualSyncGyDataArgs
    {
        /// <summary>
        /// 店铺编码
        /// </summary>
        public List<string> ShopNumberList;
        /// <summary>
        /// 日期开始时间
        /// </summary>
        public DateTime BeginDateTime;
        /// <summary>
        /// 日期结束时间
        /// </summary>
        public DateTime EndDateTime;
        /// <summary>
        /// 查询单号
        /// </summary>
        public string GyBillNos;
        /// <summary>
        /// 是否生成付款单
        /// </summary>
        public bool IsCreatPayBill;
        /// <summary>
        /// 是否生成收款单
        /// </summary>
        public bool IsCreatRecBill;
        /// <summary>
        /// 是否生成应收单
        /// </summary>
        public bool IsCreatAR_RecBill;
    }

    /// <summary>
    /// Collects per-bill outcomes of a manual sync. The list starts empty, never null.
    /// </summary>
    public class ManualSyncGyResult
    {
        /// <summary>
        /// 管易单据名称名称
        /// </summary>
        public List<ManualGYResultInfo> GYResultList;

        /// <summary>
        /// Creating the list here lets callers add results directly.
        /// </summary>
        public ManualSyncGyResult()
        {
            this.GYResultList = new List<ManualGYResultInfo>();
        }
    }

    /// <summary>
    /// One outcome per cloud bill code. ResultFlag holds "success" or "failure".
    /// </summary>
    public class ManualGYResultInfo
    {
        /// <summary>
        /// 关键字：发货单编码、退款单编码；按照云端的单据编码
        /// </summary>
        public string KeyWord;

        /// <summary>
        /// 结果标识 success、failure
        /// </summary>
        public string ResultFlag;

        /// <summary>
        /// 提示消息
        /// </summary>
        public string Message;

        /// <summary>
        /// 云端单据Id
        /// </summary>
        public string CloudFormId;

        /// <summary>
        /// 云端docId
        /// </summary>
        public string CloudId;
    }
}
