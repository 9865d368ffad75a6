using System;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    /// <summary>
    /// 插件事件参数，用于传入插件事件处理方法的参数信息
    /// </summary>           
    public class AbstractMetaArgs : EventArgs
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="isMetaDataReadOnly">插件处理方法中是否可以更改元数据</param>
        public AbstractMetaArgs(bool isMetaDataReadOnly)
        {
            // The read-only flag is fixed when the object is built. Handlers should leave MetaData
            // unchanged when it is true.
            this.IsMetaDataReadOnly = isMetaDataReadOnly;
        }

        /// <summary>
        /// 元数据
        /// </summary>
        public FormMetadata MetaData { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 插件处理方法中是否可以更改元数据，只读模式下不可更改
        /// </summary>
        public bool IsMetaDataReadOnly { get; private set; }

    }
}
