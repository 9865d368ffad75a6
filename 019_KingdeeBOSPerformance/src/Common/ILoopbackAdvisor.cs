using System;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// 说明：可开始、结束的性能采集对象（事务、线程时间采集）
    /// </summary>
    public interface ILoopbackAdvisor
    {
        /// <summary>
        /// 开始采集
        /// </summary>
        void Start();

        /// <summary>
        /// 结束采集
        /// </summary>
        void End();
    }
}
