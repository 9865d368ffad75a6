/*
 * Declares the callback signatures for bar item events: clicks, items being added or removed,
 * links joining or leaving bars and sub items, and property changes, each taking the sender and a
 * matching args object.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// These delegates return void, so a handler can hand information back only through fields of
    /// its args object.
    /// </summary>
    public delegate void BarItemClickEventHandle(object sender, BarItemClickEventArgs e);

    public delegate void AddBarItemEventHandle(object sender, AddBarItemEventArgs e);

    public delegate void RemoveBarItemEventHandle(object sender, RemoveBarItemEventArgs e);

    public delegate void BarAddLinkEventHandle(object sender, BarAddLinkEventArgs e);

    public delegate void BarRemoveLinkEventHandle(object sender, BarRemoveLinkEventArgs e);

    public delegate void SubItemAddLinkEventHandle(object sender, SubItemAddLinkEventArgs e);

    public delegate void SubItemRemoveLinkEventHandle(object sender, SubItemRemoveLinkEventArgs e);

    public delegate void BarItemPropertyChangeHandler(object sender, BarItemPropertyChangeEventArgs e);
}
