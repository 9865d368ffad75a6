/*
 * Extends the message query with a page size and an extra SQL where clause, keeping the page size
 * between 0 and 200.
 */
namespace IxbeNo.Core.Mobile.Message.Query
{
    /// <summary>
    /// 消息分页查询信息
    /// </summary>
    public class LightAppMessagePagingQueryInfo : LightAppMessageQueryInfo
    {
        /// <summary>
        /// 分页大小
        /// </summary>
        private int _rowCount;

        /// <summary>
        /// 构造消息分页查询实体
        /// </summary>
        public LightAppMessagePagingQueryInfo()
        {
            // The default is assigned through the property, so it passes the same clamp as any
            // other value.
            RowCount = 10;
            FilterSql = "";
        }

        /// <summary>
        /// 消息分页每页大小
        /// </summary>
        public int RowCount
        {
            get { return _rowCount; }
            set
            {
                // Out-of-range values are clamped, not rejected: 500 becomes 200, -5 becomes 0,
                // and 50 stays 50.
                if (value > 200)
                {
                    _rowCount = 200;
                }
                else if (value < 0)
                {
                    _rowCount = 0;
                }
                else
                {
                    _rowCount = value;
                }
            }
        }

        /// <summary>
        /// 固定过滤条件 where语句，扩展用（可不传）
        /// </summary>
        public string FilterSql { get; set; }
    }
}
