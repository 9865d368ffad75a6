namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// Pairs a database's internal id with its display name; the two are distinct values.
    /// </summary>
    public class BBCDbConfig
    {
        /// <summary>
        /// 数据库内码
        /// </summary>
        public string DBId { get; set; }

        /// <summary>
        /// 数据库名,不是内码
        /// </summary>
        public string DBName { get; set; }
    }
}
