/*
 * A project-shaped component that is never built. IsProject is false, so
 * AssemblyModel.GetAllProjects skips it, and its resources are just the stored OutputItems.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class ContentProjectComponent : DotNetProjectComponent
    {
        public ContentProjectComponent()
        {
            OutputItems = new List<ResourceItem>();
        }

        internal override bool IsProject
        {
            get
            {
                return false;
            }
        }

        public List<ResourceItem> OutputItems { get; set; }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            return OutputItems;
        }
    }

    [Obsolete("本类名拼写有误，请使用ContentProjectComponent")]
    [Serializable]
    public class ConentProjectComponent : ContentProjectComponent
    {

    }
}
