using System;
namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 扩展服务提供者
    /// </summary>
    public interface IExtendServiceProvider : IServiceProvider
    {
        /// <summary>
        /// 获取指定类型的服务
        /// </summary>
        T GetService<T>();
    }
}
