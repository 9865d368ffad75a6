using System;

namespace Kingdee.BOS.Core.DbSchema
{
    /// <summary>
    /// 数据表的一列
    /// </summary>
    [Serializable]
    public class DbTableColumn
    {
    }
}
