using System.Collections.Generic;

namespace Kingdee.BOS.Core.Authentication
{
    /// <summary>
    /// 认证器接口
    /// </summary>
    public interface IAuther
    {
        /// <summary>
        /// 插件（集合）
        /// </summary>
        List<IAuthPlugIn> PlugIns { get; set; }
    }
}
