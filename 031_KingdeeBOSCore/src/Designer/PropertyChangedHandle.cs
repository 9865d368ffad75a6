/*
 * Delegate for property-changed notifications, given a sender and event arguments.
 */
namespace Kingdee.BOS.Core.Designer
{
    public delegate void PropertyChangedHandle(object send, PropertyChangedEventArgs e);
}
