/*
 * Declares the callback signature for focused-row changes in the extended property grid.
 */
using DevExpress.XtraVerticalGrid;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public delegate void KDPropertyGridExtFocusedRowChangedEventHandler(object osender, KDPropertyGridExtFocusedRowChangedEventArgs e);
}
