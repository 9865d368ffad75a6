namespace Kingdee.BOS.DataEntity.KDPrint
{
    /// <summary>
    /// A name and key pair describing a list grouping expression.
    /// </summary>
    public class ListGroupModel
    {
        /// <summary>
        /// 表达式名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 表达式Key
        /// </summary>
        public string Code { get; set; }
    }
}
