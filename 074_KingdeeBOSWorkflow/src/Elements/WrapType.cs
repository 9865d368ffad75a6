/*
 * Kind of value a wrapper holds: primitive, enumeration, collection or complex object.
 */
namespace Kingdee.BOS.Workflow.Elements
{
    public enum WrapType
    {
        Primitive,
        Enumeration,
        Collection,
        Complex
    }
}
