using System;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 品牌资源实体（随启动结果传给客户端）
    /// </summary>
    [Serializable]
    public class BrandResourceEntity
    {
    }
}
