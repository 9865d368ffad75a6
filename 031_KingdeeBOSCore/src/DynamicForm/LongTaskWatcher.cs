using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 长任务配置对象
    /// </summary>
    [Serializable]
    public class LongTaskWatcher
    {
        /// <summary>
        /// 无参构造方法
        /// </summary>
        public LongTaskWatcher()
        {
            // Each instance gets a fresh GUID string, so two watchers never share an id. The
            // protected setter means only subclasses can replace it.
            this.WatcherId = Guid.NewGuid().ToString();
            // Local time (DateTime.Now), not UTC. Any comparison with this value must use local
            // time too.
            this.LastUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// 长任务ID
        /// </summary>
        public string WatcherId { get; protected set; }

        /// <summary>
        /// 长任务最后更新时间
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// 长任务窗口前关闭提示消息
        /// </summary>
        public string BeforeCloseMessage { get; set; }
        
        /// <summary>
        /// 是否忽略长任务超时
        /// 客户端是否忽略长任务超时确认
        /// </summary>
        public bool IsTimeOutIgnoreConfirm { get; set; }
        /// <summary>
        /// 是否禁止取消长任务
        ///  强制禁止取消长任务，客户端不允许取消
        /// </summary>
        public bool IsForbidCancel { get; set; }
        /// <summary>
        /// 超时时间
        /// </summary>
        public long TimeOut { get; set; }
    }
}
