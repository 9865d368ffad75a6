/*
 * Groups a package id, display string and URI string with WebHost, site, virtual directory and
 * host objects into one mutable record without logic.
 */
namespace Kingdee.BOS.DeployService
{
    using Kingdee.BOS.Install.Core;

    internal class ApplySiteItem
    {
        internal string PkgId { get; set; }

        internal string PkgDisplay { get; set; }
    
        internal WebHost WebHost { get; set; }
 
        internal VirtualDirectoryInfo VirtaulDir { get; set; }

        internal WebSiteInfo Site { get; set; }

        internal HostInfo Host { get; set; }

        internal string PkgUri { get; set; }
    }
}
