/*
 * Declares a marker attribute with no data, allowed on classes and methods.
 */
namespace Kingdee.BOS.Mobile.Web.ALVONIX
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method)]
    public sealed class AllowAnonymousAttribute : System.Attribute
    {
        public AllowAnonymousAttribute()
        {
        }
    }
}
