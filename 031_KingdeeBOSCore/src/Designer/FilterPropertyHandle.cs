/*
 * Delegate for handling filter-property events, given a sender and event arguments.
 */
namespace Kingdee.BOS.Core.Designer
{
    public delegate void FilterPropertyHandle(object send, FilterPropertyEventArgs e);
}
