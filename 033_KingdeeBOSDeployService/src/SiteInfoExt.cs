/*
 * Extension that turns a list of package manifests into StartPkgInfo records. Each record carries
 * the package id, name, version, package type and a URI from Utility.GetPkgUri, with tgHost passed
 * through unchanged.
 */
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.DeployService.Contract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.DeployService
{
    public static class SiteInfoExt
    {
        public static List<StartPkgInfo> ToStartPkgList(this List<Manifest> list,string tgHost=null)
        {
            return list.Select(item => new StartPkgInfo() {
                PkgId=item.PackageId,
                PkgName=item.PackageName,
                Version=item.Version,
                PkgType=item.EnumPackageType.ToString(),
                Uri= Utility.GetPkgUri(item.PackageId, tgHost)
            }).ToList();
        }
    }
}
