/*
 * Plain data holders for a start request: a main package manifest, one DC entry with an id and its
 * DM package manifests, and site entries pairing a SiteInfo with its AM package manifests.
 * StartEntityItem is an empty common base.
 */
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.DeployService
{
    public class StartEntity
    {
        public Manifest MainPkg { get; set; }

        public DCEntityItem DC { get; set; }

        public List<SiteEntityItem> Sites { get; set; }

    }

    public class StartEntityItem
    {
    }

    public class DCEntityItem : StartEntityItem
    {
        public string DcId { get; set; }

        public List<Manifest> DMPkgs { get; set; }

    }

    public class SiteEntityItem : StartEntityItem
    {
        public SiteInfo Site { get; set; }

        public List<Manifest> AMPkgs { get; set; }
    }
}
