/*
 * Project component whose resource list is the normal project outputs, the main XAP file, both or
 * neither, depending on two flags; by default only the XAP is wanted.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// Silverlight项目
    /// </summary>
    [Serializable]
    public class SilverlightProjectComponent : DotNetProjectComponent
    {
        public SilverlightProjectComponent()
        {
            // Both constructors default to XAP-only output, so the base project outputs are
            // skipped until OnlyOutputXap is cleared.
            OnlyOutputXap = true;
        }

        public SilverlightProjectComponent(string projectfile)
            : base(projectfile)
        {
            OnlyOutputXap = true;
        }

        /// <summary>
        /// 是否只输出XAP
        /// </summary>
        public bool OnlyOutputXap { get; set; }
        /// <summary>
        /// 是否主应用程序
        /// </summary>
        public bool IsMainApp { get; set; }

        public string XapFile { get; set; }

        /// <summary>
        /// With OnlyOutputXap true, a non-main app yields nothing; the XAP item is OutputPath
        /// joined with XapFile, so 'bin' and 'App.xap' give 'bin\App.xap'.
        /// </summary>
        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            if (!OnlyOutputXap)
            {
                foreach (var info in base.GetAllResourceItemsInternal())
                {
                    yield return info;
                }
            }
            if (IsMainApp)
            {
                ResourceItem item = new ResourceItem(ResourceType.XAP, Path.Combine(OutputPath, XapFile));
                yield return item;
            }
        }
    }
}
