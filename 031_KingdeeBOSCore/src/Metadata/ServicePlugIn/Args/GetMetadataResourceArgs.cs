/*
 * Passes the requested locale id to a resource hook, which may set ResourceData; ResourceData
 * starts out null.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ElementPropertyMetadata;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class GetMetadataResourceArgs
    {
        public GetMetadataResourceArgs(int localeId)
        {
            LocaleId = localeId;
        }
        /// <summary>
        /// 元数据需要的字符串集合
        /// </summary>
        public ResourceData ResourceData { get; set; }
        /// <summary>
        /// 区域值
        /// </summary>
        public int LocaleId { get; private set; }
    }
}
