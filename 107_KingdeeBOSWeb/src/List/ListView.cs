// Kingdee.BOS.Web (own logic, written from its callers: 005 MessageList.cs `this.View as ListView` reading
// CurrentPageRowsInfo, and 031's IListView, which the mobile list view builds on): the server-side view of a list page —
// a dynamic form view whose model is the list model, with the rows the page shows, the rows selected and the row a link
// was opened from.
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Web.DynamicForm;

namespace Kingdee.BOS.Web.List
{
    public class ListView : DynamicWebFormView, IListView
    {
        public new IListModel Model { get { return (IListModel)base.Model; } }

        public new ListOpenParameter OpenParameter { get { return (ListOpenParameter)base.OpenParameter; } }

        public virtual void SetRowFontColor(int row, string color) { }

        public virtual ListSelectedRowCollection SelectedRowsInfo { get; set; }

        public virtual ListSelectedRow CurrentSelectedRowInfo { get; set; }

        /// <summary>The rows of the page the list shows now.</summary>
        public virtual ListSelectedRowCollection CurrentPageRowsInfo { get; set; }

        public virtual ListSelectedRowCollection CanDealWithRows { get; set; }

        public virtual ListSelectedRow CurrentLinkRow { get; set; }

        public virtual string FormatCellValue(ListHeader header, IDataRow dr, object value) { throw new NotSupportedException(); }

        public virtual void RefreshSelectRows(ListSelectedRowCollection rows) { }

        public virtual void RemoveSelectRows(ListSelectedRowCollection rows) { }

        public virtual void InsertRows(ListSelectedRow row, object[] primaryKeys, bool before) { }
    }
}
