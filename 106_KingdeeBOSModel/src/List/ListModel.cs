// Kingdee.BOS.Model (part 106): the data model of a bill list. Only what callers use (062
// BillList, Filter): the list's primary-key columns and the filter parameter of its query.
// It does not yet implement 031's IListModel/IListModelService (their paging/summary/export
// members need the list query service; no caller has asked for them).
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Model.DynamicForm;

namespace Kingdee.BOS.Model.List
{
    public class ListModel : DynamicFormModel
    {
        private string _pkFieldName;

        /// <summary>
        /// The filter parameter of the list's query.
        /// </summary>
        public FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// The primary-key column of the list rows: the bill's primary key unless set.
        /// </summary>
        public string PkFieldName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._pkFieldName) && this.BillBusinessInfo != null)
                {
                    return this.BillBusinessInfo.GetForm().PkFieldName;
                }
                return this._pkFieldName;
            }
            set
            {
                this._pkFieldName = value;
            }
        }

        /// <summary>
        /// The entry primary-key column of the list rows ("EntityKey_EntryPkFieldName", as the list
        /// query names it) when the filter shows an entry entity; empty when the list shows none.
        /// </summary>
        public string PKEntryFieldName
        {
            get
            {
                if (this.FilterParameter == null || this.BillBusinessInfo == null)
                {
                    return string.Empty;
                }
                FilterEntity selected = this.FilterParameter.GetSelectedEntryEntity(this.BillBusinessInfo);
                Entity entity = selected == null ? null : this.BillBusinessInfo.GetEntity(selected.Key);
                if (entity == null || string.IsNullOrWhiteSpace(entity.EntryPkFieldName))
                {
                    return string.Empty;
                }
                return entity.Key + "_" + entity.EntryPkFieldName;
            }
        }

        /// <summary>
        /// Takes the new filter parameter; the list's next read queries with it.
        /// </summary>
        public void SetFilterParameter(FilterParameter filterParameter)
        {
            this.FilterParameter = filterParameter;
        }
    }
}
