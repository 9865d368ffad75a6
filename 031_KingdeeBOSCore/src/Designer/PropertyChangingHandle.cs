/*
 * Delegate for property-changing notifications, given a sender and event arguments.
 */
namespace Kingdee.BOS.Core.Designer
{
    public delegate void PropertyChangingHandle(object send, PropertyChangingEventArgs e);
}
