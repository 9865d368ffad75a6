// Kingdee.BOS.Web (own logic): the server-side view of a mobile list page (the mobile bill form's list of the
// source bill's records), over the list view (Kingdee.BOS.Web.List.ListView).
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Objects.Export;
using Kingdee.BOS.Excel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Web.DynamicForm;

namespace Kingdee.BOS.Mobile.Web
{
    /// <summary>
    /// Adapts the list view to mobile list pages and adds slots for mobile-bill and source-bill
    /// metadata. It also implements the list interfaces the base list view does not cover. Export,
    /// filter-model, scheme-saving, fast-locate and web-service members throw
    /// NotSupportedException. The remaining event and export-setup hooks accept the call and do
    /// nothing. Every member is virtual, so a subclass can replace any of them.
    /// </summary>
    public class MobileListView : Kingdee.BOS.Web.List.ListView, IMobileListView, IMobileListViewService
    {
        /// <summary>
        /// The base parameter is cast on every read. A parameter of any other type makes this
        /// getter throw InvalidCastException, and a null one gives null.
        /// </summary>
        public new MobileListOpenParameter OpenParameter { get { return (MobileListOpenParameter)base.OpenParameter; } }

        /// <summary>
        /// Nothing here fills this property or SrcBillBusinessInfo, so both stay null until a
        /// caller sets them.
        /// </summary>
        public virtual BusinessInfo MobileBillBusinessInfo { get; set; }

        public virtual BusinessInfo SrcBillBusinessInfo { get; set; }

        /// <summary>
        /// Reads and writes through this class use this auto-property's own storage.
        /// </summary>
        public override LayoutInfo BillLayoutInfo { get; set; }
        public virtual JSONArray FastLocate(string key, object value) { throw new NotSupportedException(); }
        public virtual void InitFilterParameter(IRegularFilterParameter regularFilterParameter) { }
        public virtual void EntryHyperlinkButtonClick(string entryKey, int row, string fieldKey) { }
        /// <summary>
        /// All three overloads throw before looking at their arguments, whichever export options
        /// are passed.
        /// </summary>
        public virtual JSONObject GetExportData(int startRow, int limit, string permissionItemId = null) { throw new NotSupportedException(); }
        public virtual JSONObject GetExportData(int startRow, int limit, string permissionItemId = null ,bool isSelected = false) { throw new NotSupportedException(); }
        public virtual JSONObject GetExportData(int startRow, int limit, string permissionItemId , Dictionary<string, object> exportPara) { throw new NotSupportedException(); }
        public virtual List<IExcelRow2> GetRows(int startRow, int limit, string permissionItemId, bool isUseLocalCache, string extraFilterString) { throw new NotSupportedException(); }
        public virtual List<IExcelRow2> GetExportData(int startRow, int limit, ExportParameter para) { throw new NotSupportedException(); }
        public virtual List<IExcelRow2> GetSummaryRows(string permissionItemId) { throw new NotSupportedException(); }
        public virtual int GetExportAllRecordsCount() { throw new NotSupportedException(); }
        public virtual int GetExportTotalBillCount() { throw new NotSupportedException(); }
        /// <summary>
        /// These export hooks do nothing. A caller that goes on to request rows or counts still
        /// reaches the members that throw.
        /// </summary>
        public virtual void CreateExportModel(string permissionItemId, string extraFilterString) { }
        public virtual void RemoveExportModel() { }
        public virtual void ExportNotePrint(string pageId, string templateId, string billId, string formID, string filePath, string fileType, string exportType) { }
        public virtual IListFilterModelService GetFilterModel() { throw new NotSupportedException(); }
        public virtual ListOpenParameter GetOpenParameterForExportEnter() { throw new NotSupportedException(); }
        public virtual string SaveSchemeForPrintCenter() { throw new NotSupportedException(); }
        public virtual string SaveSchemeForExportCenter() { throw new NotSupportedException(); }
        public virtual JSONArray GetWebServiceData(int startRow, int limit) { throw new NotSupportedException(); }
        public virtual LayoutInfo MobileBillLayoutInfo { get; set; }
        /// <summary>
        /// Layer, paging, button and page-activation events from the mobile client are accepted and
        /// ignored.
        /// </summary>
        public virtual void CloseLayer() { }
        public virtual void GetMoreData(string key, int start, int limit) { }
        public virtual void AppButtonClick(string key, object data) { }
        public virtual void OnMobilePageActive(int activeMode, object data) { }
    }
}
