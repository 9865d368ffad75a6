using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Resource
{
    /// <summary>
    /// 元数据中的资源项（DCXML中名为ResItem的节点对应的数据实体）
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ResItem
    {
    }
}
