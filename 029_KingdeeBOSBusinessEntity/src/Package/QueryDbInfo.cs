using System;

namespace Kingdee.BOS.BusinessEntity.Package
{
    /// <summary>
    /// 查询库信息
    /// </summary>
    [Serializable]
    public class QueryDbInfo
    {
    }
}
