using System;
using System.Diagnostics;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 用户体验计数：一次功能调用的标识与耗时（BeginCount到EndCount的毫秒数）
    /// </summary>
    [Serializable]
    public class CounterInfo
    {
        [NonSerialized]
        private Stopwatch _watch;

        /// <summary>
        /// 功能标识
        /// </summary>
        public string FunctionKey { get; set; }

        /// <summary>
        /// 上一个功能标识
        /// </summary>
        public string PreFunctionKey { get; set; }

        /// <summary>
        /// 页面标识
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 采集性能数据的方式
        /// </summary>
        public CollectPerfDataMode collectPerDataMode { get; set; }

        /// <summary>
        /// 是否只记录耗时
        /// </summary>
        public bool IsOnlyRecordTimeConst { get; set; }

        /// <summary>
        /// 耗时（毫秒）
        /// </summary>
        public long ProcessTime { get; set; }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void BeginCount()
        {
            this._watch = Stopwatch.StartNew();
        }

        /// <summary>
        /// 停止计时，耗时记入ProcessTime
        /// </summary>
        public void EndCount()
        {
            if (this._watch != null)
            {
                this._watch.Stop();
                this.ProcessTime = this._watch.ElapsedMilliseconds;
            }
        }
    }
}
