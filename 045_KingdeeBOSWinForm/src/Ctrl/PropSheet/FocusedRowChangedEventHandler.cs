/*
 * Declares the callback signature for focused-row changes in the property sheet, whose first
 * parameter is named osender.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraBars;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.WinForm.Ctrl.PropSheet
{
    public delegate void FocusedRowChangedEventHandler(object osender, FocusedRowChangedEventArgs e);
}
