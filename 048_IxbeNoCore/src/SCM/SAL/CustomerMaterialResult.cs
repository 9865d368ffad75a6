using System;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 客户适用物料数据
    /// </summary>
    [Serializable]
    public class CustomerMaterialResult
    {
        /// <summary>
        /// FId
        /// </summary>
        public string Fid { get; set; }

        /// <summary>
        /// FNumber
        /// </summary>
        public string FNumber { get; set; }

        /// <summary>
        /// FCustId
        /// </summary>
        public long FCustId { get; set; }

        /// <summary>
        /// FName
        /// </summary>
        public string FName { get; set; }

        /// <summary>
        /// FMaterialId
        /// </summary>
        public long FMaterialId { get; set; }

        /// <summary>
        /// FAuxpropId
        /// </summary>
        public long FAuxpropId { get; set; }

        /// <summary>
        /// FDefCarry
        /// </summary>
        public bool FDefCarry { get; set; }
    }
}
