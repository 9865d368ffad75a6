/*
 * A component that is not a project and does not find its own files: callers supply them through
 * SetInternalConents or the obsolete SetInternalResources. When enumerated, it yields the legacy
 * resource items first, each stamped with this component's Condition, and then every resource item
 * of each content component.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class DynamicLinkComponent : KDComponent
    {
        public DynamicLinkComponent() : base() { }

        /// <summary>
        /// Always false, so this component is never handled as a project.
        /// </summary>
        internal override bool IsProject
        {
            get { return false; }
        }

        /// <summary>
        /// 设计期数据，不需要打入升级包
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 使用InternalConents，兼容旧版，请勿使用此列表
        /// </summary>
        [Obsolete("Replace with InternalConents")]
        [XmlIgnore]
        public IList<ResourceItem> InternalResources { get; set; }

        /// <summary>
        /// 组件内部需要打入组件包的文件列表
        /// </summary>
        [XmlIgnore]
        public IList<ConentComponent> InternalConents { get; set; }

        [Obsolete("Replace with SetInternalConents")]
        public void SetInternalResources(IList<ResourceItem> list)
        {
            this.InternalResources = list;
        }

        public void SetInternalConents(IList<ConentComponent> list)
        {
            this.InternalConents = list;
        }

        /// <summary>
        /// Runs lazily and treats a null list as empty. Each enumeration overwrites the Condition
        /// of every legacy item with this component's Condition. Items from content components are
        /// passed through without being changed here.
        /// </summary>
        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            foreach (ResourceItem r in this.InternalResources == null ? new List<ResourceItem>() : this.InternalResources)
            {
                r.Condition = this.Condition;
                yield return r;
            }

            foreach (ConentComponent r in this.InternalConents == null ? new List<ConentComponent>() : this.InternalConents)
            {
                foreach (ResourceItem cr in r.GetAllResourceItems())
                {
                    yield return cr;
                }
            }
        }
    }
}
