/*
 * Extension-package entry with no members of its own, set apart from other entries only by its
 * type.
 */
using System.Xml.Serialization;
namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 包链接，可以链接DC包等类型
    /// </summary>
    public class LinkExtPkgItem:AbstractExtPkgItem
    {
        public LinkExtPkgItem()
        {
        }
    }
}
