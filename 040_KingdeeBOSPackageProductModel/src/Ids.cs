/*
 * Fixed file names for an application manifest and a package definition.
 */
namespace Kingdee.BOS.Package.ProductModel
{
    public class Ids
    {
        public const string ManifestFileName = "app.manifest";
        public const string PkgDefFileName = "app.pkgdef";
    }
}
