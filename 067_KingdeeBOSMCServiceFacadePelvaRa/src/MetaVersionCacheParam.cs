using System;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 写入管理中心应用缓存的表单类型版本参数（UpdateFormTypeVersion2MCAppCache 原样发给服务）
    /// </summary>
    [Serializable]
    public class MetaVersionCacheParam
    {
    }
}
