/*
 * Holds the state for exporting one page to XAML: page number and count, resource cache and map,
 * compatibility mode, target assembly name, the template's StaticResource and a print cache
 * manager. Exporters read it only through get-only properties, and no member changes a field after
 * construction. There are two constructors. The one taking an XamlExportContextParam is the only
 * one that sets PrintCacheManager.
 */
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.Resources;
using DevExpress.XtraPrinting.Export.Pdf;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    internal class XamlExportContext
    {
        #region Private fields
        private XamlCompatibility compatibility;
        private int pageCount;
        private int pageNumber;
        private ResourceCache resourceCache;
        private ResourceMap resourceMap;
        private string targetAssemblyName;
        private Kingdee.BOS.NotePrinting.Resources.StaticResource staticResource;
        private Kingdee.BOS.NotePrinting.Framework.PrintImpl.PrintCacheManager _printCacheManager;

        #endregion

        #region Constructor
        /// <summary>
        /// Leaves _printCacheManager null, so PrintCacheManager returns null for contexts built
        /// this way.
        /// </summary>
        public XamlExportContext(int pageNumber, int pageCount, ResourceCache resourceCache, ResourceMap resourceMap, XamlCompatibility compatibility, string targetAssemblyName,StaticResource staticRes)
        {
            this.pageNumber = pageNumber;
            this.pageCount = pageCount;
            this.resourceCache = resourceCache;
            this.resourceMap = resourceMap;
            this.compatibility = compatibility;
            this.targetAssemblyName = targetAssemblyName;
            this.staticResource = staticRes;
        }

        /// <summary>
        /// Copies each value out of param into its own field, so assigning new values to param's
        /// properties afterwards does not change this context.
        /// </summary>
        public XamlExportContext(XamlExportContextParam param)
        {
            pageNumber = param.PageNumber;
            pageCount = param.PageCount;
            resourceCache = param.ResourceCache;
            resourceMap = param.ResourceMap;
            compatibility = param.Compatibility;
            targetAssemblyName = param.TargetAssemblyName;
            staticResource = param.StaticResource;
            _printCacheManager = param.PrintCacheManager;
        }
        #endregion
        #region Properties

        public XamlCompatibility Compatibility
        {
            get
            {
                return compatibility;
            }
        }
        public int PageCount
        {
            get
            {
                return pageCount;
            }
        }

        public int PageNumber
        {
            get
            {
                return pageNumber;
            }
        }
        public ResourceCache ResourceCache
        {
            get
            {
                return resourceCache;
            }
        }

        public ResourceMap ResourceMap
        {
            get
            {
                return resourceMap;
            }
        }
        public string TargetAssemblyName
        {
            get
            {
                return targetAssemblyName;
            }
        }

        /// <summary>
        /// Returns the same StaticResource object that was passed in, so images cached through it
        /// are visible to every holder of that instance.
        /// </summary>
        public Resources.StaticResource StaticResource {
            get
            {
                return staticResource;
            }
        }

        /// <summary>
        /// Null when the context was created with the positional constructor.
        /// </summary>
        public Framework.PrintImpl.PrintCacheManager PrintCacheManager {
            get
            {
                return _printCacheManager;
            }
        }
        #endregion
    }
}
