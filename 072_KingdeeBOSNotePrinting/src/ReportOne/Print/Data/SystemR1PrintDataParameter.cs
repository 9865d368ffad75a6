namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    /// <summary>
    /// 系统打印的数据参数对象
    /// </summary>
    public class SystemR1PrintDataParameter : R1PrintDataParameter
    {
        /// <summary>
        /// 构造参数对象
        /// </summary>
        /// <param name="id">参数ID</param>
        public SystemR1PrintDataParameter(string id)
        {
            // Only the ID is set; association and value stay null until assigned.
            base.Id = id;
        }
    }
}
