namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// 分组信息查询参数
    /// </summary>
    public class QueryGroupParameter
    {
    }
}
