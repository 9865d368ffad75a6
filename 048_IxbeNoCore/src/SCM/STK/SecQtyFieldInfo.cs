namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 辅助数量列信息
    /// </summary>
    public class SecQtyFieldInfo
    {
        /// <summary>
        /// 物料字段Key
        /// </summary>
        public string MaterialFieldKey{ get; set; }
        /// <summary>
        /// 辅助单位字段Key
        /// </summary>
        public string SecUnitFieldKey { get; set; }
        /// <summary>
        /// 辅助数量字段Key
        /// </summary>
        public string SecQtyFieldKey { get; set; }
    }
}
