namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 序列号数量验证结果
    /// </summary>
    public class SerialCountValidResult
    {
        /// <summary>
        /// 单据体标识
        /// </summary>
        public string EntiryKey { set; get; }

        /// <summary>
        /// 单据体名称
        /// </summary>
        public string EntityName { set; get; }

        /// <summary>
        /// 单据体属性名称
        /// </summary>
        public string EntityPropName { set; get; }

        /// <summary>
        /// 单据体 序号
        /// </summary>
        public string Seq { set; get; }

        /// <summary>
        /// 单据体主键值
        /// </summary>
        public long EntryId { set; get; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialNUmber { set; get; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { set; get; }

        /// <summary>
        /// 单据行数量
        /// </summary>
        public string BillQty { set; get; }

        /// <summary>
        /// 序列号数量
        /// </summary>
        public string SNQty { set; get; }

        /// <summary>
        /// 错误类型
        /// </summary>
        public int ErrType { set; get; }
    }
}
