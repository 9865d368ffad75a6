/*
 * Carries the context, the target entity metadata and the target data packages to handlers after
 * conversion has created documents.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 建单完成事件参数
    /// </summary>
    public class AfterConvertBusinessServiceEventArgs : EventArgs
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <param name="context">上下文</param>
        /// <param name="targetBusinessInfo">目标实体元数据</param>
        /// <param name="targetExtendedDataEntities">目标实体数据包</param>
        public AfterConvertBusinessServiceEventArgs(Context context,BusinessInfo targetBusinessInfo, ExtendedDataEntitySet targetExtendedDataEntities)
        {
            // All three values are stored as given, without null checks. Their setters are public,
            // so a handler can replace them after construction.
            Context = context;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.TargetExtendedDataEntities = targetExtendedDataEntities;
        }

        /// <summary>
        /// 目标实体元数据
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; set; }

        /// <summary>
        /// 目标实体数据包
        /// </summary>
        public ExtendedDataEntitySet TargetExtendedDataEntities { get; set; }
    }
}
