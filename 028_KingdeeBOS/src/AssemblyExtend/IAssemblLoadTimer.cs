/*
 * Declares a disposable timer that can be started and stopped and that calls the load handler set
 * on it once each period.
 */
using System;

namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
    /// 程序集加载定时器
    /// </summary>
    public interface IAssemblLoadTimer : IDisposable
    {
        void Start();

        void Stop();

        /// <summary>
        /// 设置每个周期调用的加载处理
        /// </summary>
        void SetLoadHanlder(IAssemblLoadHandler assemblLoadHandler);
    }
}
