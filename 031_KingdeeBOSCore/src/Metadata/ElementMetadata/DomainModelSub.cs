using System;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 平台新域模型-新增子模型
    /// </summary>
    [Serializable]
    public class DomainModelSub
    {
        /// <summary>
        /// 领域子模型Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///  内部名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 子设计名称
        /// </summary>
        public string SubDesignerClass { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        public string ImgKey { get; set; }

        /// <summary>
        /// Name starts as an empty LocaleValue rather than null, so callers can set per-language
        /// text right away without a null check.
        /// </summary>
        public DomainModelSub() {
            Name = new LocaleValue();
        }

        /// <summary>
        /// 关联子模型ModelClass名
        /// </summary>
        public string ModelClass { get; set; }
        /// <summary>
        /// 关联子模型ViewClass名
        /// </summary>
        public string ViewClass { get; set; }

        /// <summary>
        /// controller比如org.BillController
        /// </summary>
        public string Controller { get; set; }

        /// <summary>
        /// modelEventProxy代理
        /// </summary>
        public string ModelEventProxy { get; set; }

        /// <summary>
        /// viewEventProxy代理
        /// </summary>
        public string ViewEventProxy { get; set; }
    }
}
