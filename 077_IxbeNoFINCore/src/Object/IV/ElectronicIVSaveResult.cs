using System;

namespace IxbeNo.FIN.Core.Object.IV
{
    /// <summary>
    /// Outcome of saving one received invoice; description holds the failure reason when result is
    /// false.
    /// </summary>
    public class ElectronicIVSaveResult
    {
        /// <summary>
        /// 保存发票结果
        /// </summary>
        public bool result { get; set; }

        /// <summary>
        /// 业务发票号
        /// </summary>
        public string IVNumber { get; set; }

        /// <summary>
        /// 保存后发票号
        /// </summary>
        public string SavedIVNumber { get; set; }

        /// <summary>
        /// 发票ID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 接收发票单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string description { get; set; }
    }
}
