/*
 * Hands a resource-loading hook the resource data and the locale id to load into. Both are fixed
 * by the constructor and read-only to the hook.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ElementPropertyMetadata;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class OnLoadMetadataResourceArgs
    {
        /// <summary>
        /// 资源访问类
        /// </summary>
        public ResourceData Resource { get; private set; }

        /// <summary>
        /// 区域值 
        /// </summary>
        public int LocaleId { get; private set; }

        public OnLoadMetadataResourceArgs(ResourceData resource, int localeId)
        {
            this.Resource = resource;
            this.LocaleId = localeId;
        }
    }
}
