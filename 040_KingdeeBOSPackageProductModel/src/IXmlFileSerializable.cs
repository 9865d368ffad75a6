/*
 * Empty class; it declares no members, fields or behavior.
 */
namespace Kingdee.BOS.Package.ProductModel
{
    public class IXmlFileSerializable
    {
    }
}
