namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 动态报表数据行
    /// </summary>
    public interface IRptDataRow
    {
        /// <summary>
        /// 添加栏位值
        /// </summary>
        /// <param name="filedName">栏位名</param>
        /// <param name="value">值</param>
        void Add(string filedName, object value);
    }
}
