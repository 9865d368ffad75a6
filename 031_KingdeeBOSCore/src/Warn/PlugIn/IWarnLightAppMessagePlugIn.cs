/*
 * Light-app warn message plug-in contract with an IsBatch flag and three hooks. Each hook takes
 * its own event-args type.
 */
using Kingdee.BOS.Core.Warn.PlugIn.Args;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    /// <summary>
    /// 轻应用提醒信息业务插件
    /// </summary>
    public interface IWarnLightAppMessagePlugIn
    {
        /// <summary>
        /// 是否批量构建消息
        /// </summary>
        bool IsBatch { get; }
       /// <summary>
       /// Hook named for the step before light-app message processing.
       /// </summary>
       void BeforeProcessLigthAppMessage(BeforeProcessLightAppMessageEventArgs e);
      /// <summary>
      /// Hook named for the processing of a light-app warn message itself.
      /// </summary>
      void  OnProcessLigthAppWarnMessage(ProcessLightAppMessageEventArgs e);

        /// <summary>
        /// 消息创建之后
        /// </summary>
        /// <param name="e"></param>
        void AfterProcessLigthAppWarnMessage(AfterProcessLightAppMessageEventArgs e);
    }
}
