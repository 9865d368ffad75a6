using Kingdee.BOS;
using System;

namespace Kingdee.BOS.Core.Objects.Metadata
{
    /// <summary>
    /// 解决方案修改历史model
    /// </summary>
    [Serializable]
    public class MetadataLogModel
    {
        /// <summary>
        /// 元数据标识
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 编辑类型-添加、新增、复制
        /// </summary>
        public string EditType { get; set; }

        /// <summary>
        /// 类型 0：元数据 1：缓存
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 普通xml
        /// </summary>
        public string KernelXml { get; set; }

        /// <summary>
        /// 全样multi xml
        /// </summary>
        public string FullKernelXml { get; set; }

        /// <summary>
        /// 本地化kernelxml
        /// </summary>
        public LocaleValue KernelXmlLang { get; set; }
    }
}
