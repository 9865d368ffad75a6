using System;

namespace Kingdee.BOS.Core.Warn.PlugIn.Args
{
    /// <summary>
    /// 预警插件事件参数基类: the alert solution and the context of the run.
    /// </summary>
    public class WarnEventArgs : EventArgs
    {
        public WarnEventArgs(WarnSoultionData warnSoultionData)
        {
            this.WarnSoultionData = warnSoultionData;
        }

        public WarnEventArgs(WarnSoultionData warnSoultionData, Context ctx)
            : this(warnSoultionData)
        {
            this.Context = ctx;
        }

        public WarnSoultionData WarnSoultionData { get; private set; }

        public Context Context { get; private set; }
    }

    /// <summary>
    /// 预警消息处理前
    /// </summary>
    public class BeforeProcessWarnMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 预警消息处理; a plug-in that handles the message sets IsProcessByPlugin, and the plug-ins
    /// after it are skipped.
    /// </summary>
    public class ProcessWarnMessageEventArgs : EventArgs
    {
        public bool IsProcessByPlugin { get; set; }
    }

    /// <summary>
    /// 合并消息显示; a plug-in that shows the message sets IsShowByPlugIn.
    /// </summary>
    public class ShowMergeMessageEventArgs : EventArgs
    {
        public bool IsShowByPlugIn { get; set; }
    }

    /// <summary>
    /// 轻应用消息处理前
    /// </summary>
    public class BeforeProcessLightAppMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 轻应用消息处理
    /// </summary>
    public class ProcessLightAppMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 轻应用消息处理后
    /// </summary>
    public class AfterProcessLightAppMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 执行预警解析
    /// </summary>
    public class ExcuteWarnParseEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 预警消息解析前
    /// </summary>
    public class BeforeParseWarnMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 预警消息解析后
    /// </summary>
    public class AfterParseWarnMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 预警消息发送前
    /// </summary>
    public class BeforeSendWarnMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 预警消息发送后
    /// </summary>
    public class AfterSendWarnMessageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 构建消息项前
    /// </summary>
    public class BeforeBuildMessageItemEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 构建消息项后
    /// </summary>
    public class AfterBuildMessageItemEventArgs : EventArgs
    {
    }
}
