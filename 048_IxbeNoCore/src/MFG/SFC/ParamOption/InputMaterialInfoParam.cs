namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// 投入物料参数
    /// </summary>
    public class InputMaterialInfoParam
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MterialId { get; set; }
        /// <summary>
        /// 序列号ID
        /// </summary>
        public long SerialId { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// 追溯号
        /// </summary>
        public string TraceNo { get; set; }
        /// <summary>
        /// 物料类型
        /// </summary>
        public string MaterialType { get; set; }
        /// <summary>
        /// 返投处理方式
        /// </summary>
        public string ReworkHandleType { get; set; }
        
    }
}
