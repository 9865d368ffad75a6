using System.Collections.Generic;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 信息收集接口
    /// </summary>
    public interface IInfoCollector
    {
        /// <summary>
        /// 执行立即收集
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="behaviors"></param>
        void CollectDirectly(Context ctx, List<UserBehavior> behaviors);

        /// <summary>
        /// 执行后台收集
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="configs"></param>
        List<UserBehavior> CollectInBackground(Context ctx, List<CollectorConfig> configs);

        /// <summary>
        /// 采集者类型
        /// </summary>
        InfoCollectorEnum InfoCollector { get; }

        /// <summary>
        /// 是否由管理器采集
        /// </summary>
        bool IsCollectByManager
        {
            // Read-only: each collector fixes this itself. CollectDirectly takes behaviors while
            // CollectInBackground returns them, so the two paths run in opposite directions.
            get;
        }
        
        /// <summary>
        /// 根据采集类型进行数据调整，比如数据库采集器将把数据转换为Xml字符串
        /// </summary>
        object AdjustContent(object content);
    }
}
