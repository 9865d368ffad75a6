namespace IxbeNo.Core.BD
{

    /// <summary>
    /// 物料Key参数
    /// </summary>
    public class MaterialKeyParameter
    {
        /// <summary>
        /// 书籍职能组织Id
        /// </summary>
        public long CreatorOrgId { get; set; }
        /// <summary>
        /// 物料主表Id
        /// </summary>
        public long MasterId { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string Number { get; set; }
    }
}
