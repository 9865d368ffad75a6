// Kingdee.BOS.Model (part 106): the common filter model behind a filter form. It holds the filter,
// sort and column objects of a form, reads the form's saved schemes through the scheme service
// (ServiceFactory.GetSchemeDataService) and turns the current conditions into a FilterParameter.
// Written from its callers (059 CreditService.ApiCreditInfo.cs, 050 CommonFilterModel) and 031's
// ICommonFilterModelService; only the members callers use. It is a dynamic-form model (106 DynamicFormModel: context,
// business info and form values come from there), so a list filter model can stand where an ICommonFilterModel is wanted.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Model.DynamicForm;

namespace Kingdee.BOS.Model.CommonFilter
{
    public partial class FilterModel : DynamicFormModel, ICommonFilterModelService, ICommonFilterModel
    {
        private readonly FilterObject _filterObject = new FilterObject();
        private BatchFilterObject _batchFilterObject;
        private readonly SortObject _sortObject = new SortObject();
        private readonly ColumnObject _columnObject = new ColumnObject();
        private readonly SummaryObject _summaryObject = new SummaryObject();
        private List<SchemeEntity> _schemeList;

        /// <summary>
        /// Id of the form (list or report) whose schemes this model reads.
        /// </summary>
        public string FormId { get; set; }

        public FilterObject FilterObject
        {
            get { return this._filterObject; }
        }

        /// <summary>
        /// The batch (per-row) filter conditions beside the common filter; it shares the filter
        /// object's fields.
        /// </summary>
        public BatchFilterObject BatchFilterObject
        {
            get
            {
                if (this._batchFilterObject == null)
                {
                    this._batchFilterObject = new BatchFilterObject(this._filterObject);
                }
                return this._batchFilterObject;
            }
        }

        public SortObject SortObject
        {
            get { return this._sortObject; }
        }

        public ColumnObject ColumnObject
        {
            get { return this._columnObject; }
        }

        public SummaryObject SummaryObject
        {
            get { return this._summaryObject; }
        }

        /// <summary>
        /// The scheme loaded last; null before Load.
        /// </summary>
        public SchemeEntity SchemeEntity { get; protected set; }

        public List<long> IsolationOrgList { get; set; }

        public FilterModel()
        {
            this.IsolationOrgList = new List<long>();
        }

        /// <summary>A filter model for this context (SetContext gives it the filter form later).</summary>
        public FilterModel(Context ctx)
            : this()
        {
            this.Context = ctx;
        }

        /// <summary>
        /// Builds the filter and sort field lists: the fields of the filter form's filter grid
        /// (and sort panel) when the filter metadata has them, else every field of the form.
        /// Organisation fields are left out of a single-organisation account.
        /// </summary>
        public virtual void InitFieldList(FormMetadata formmetadata, FormMetadata filterMetadata = null)
        {
            this.FilterObject.ClearAll();
            this.FilterObject.BusinessInfo = formmetadata == null ? null : formmetadata.BusinessInfo;
            LayoutInfo filterLayout = filterMetadata == null ? null : filterMetadata.GetLayoutInfo();
            FilterGridAppearance filterGrid = filterLayout == null ? null
                : filterLayout.GetAppearance(CommonFilterConst.ControlKey_FilterGrid) as FilterGridAppearance;
            if (filterGrid != null && filterGrid.FieldList != null && filterGrid.FieldList.Count > 0)
            {
                this.FilterObject.FilterGridAppearance = filterGrid;
                foreach (FilterGridField item in filterGrid.FieldList)
                {
                    this.AddFilterField(item.Field, item.FieldAppearance);
                }
            }
            else if (formmetadata != null)
            {
                LayoutInfo layout = formmetadata.GetLayoutInfo();
                foreach (Field field in formmetadata.BusinessInfo.GetFieldList())
                {
                    this.AddFilterField(field, layout == null ? null : layout.GetAppearance(field.Key) as FieldAppearance);
                }
            }
            this.FilterObject.FilterFieldList = this.FilterObject.AllFilterFieldList;
            if (this._batchFilterObject != null)
            {
                // The batch filter shares the filter object's field lists: take the new ones.
                FilterMetaData batchMeta = this._batchFilterObject.FilterMetaData;
                this._batchFilterObject = new BatchFilterObject(this._filterObject);
                if (batchMeta != null)
                {
                    this._batchFilterObject.FilterMetaData = batchMeta;
                }
            }

            SortAppearance sortAppearance = filterLayout == null ? null
                : filterLayout.GetAppearance(CommonFilterConst.ControlKey_Sort) as SortAppearance;
            if (sortAppearance != null && sortAppearance.FieldList.Count > 0)
            {
                foreach (Field field in sortAppearance.FieldList)
                {
                    if (field is OrgField && !this.Context.IsMultiOrg)
                    {
                        continue;
                    }
                    SortField sortField = new SortField();
                    sortField.Caption = field.Name;
                    sortField.Key = field.Key;
                    sortField.FieldName = field.Key;
                    sortField.EntityKey = field.EntityKey;
                    this.SortObject.AddField(sortField);
                }
                this.SortObject.SortFields = this.SortObject.AllSortFields;
            }
        }

        private void AddFilterField(Field field, FieldAppearance appearance)
        {
            if (field == null || (field is OrgField && !this.Context.IsMultiOrg))
            {
                return;
            }
            FilterField filterField;
            if (field is ILookUpField)
            {
                FilterLookUpField lookUp = new FilterLookUpField();
                lookUp.LookUpField = (ILookUpField)field;
                if (((ILookUpField)field).LookUpObject != null)
                {
                    lookUp.SrcFieldName = ((ILookUpField)field).SrcDisplayFieldName ?? ((ILookUpField)field).LookUpObject.NameFieldName;
                }
                // Lookup filters compare on the text of the looked-up data.
                lookUp.FieldType = SqlStorageType.Varchar;
                filterField = lookUp;
            }
            else
            {
                filterField = new FilterField();
                filterField.FieldType = (SqlStorageType)field.FieldType;
            }
            filterField.Caption = field.Name;
            filterField.FieldName = field.Key;
            filterField.Key = field.Key;
            filterField.CompareGroupID = field.ConditionType;
            filterField.EntityKey = field.EntityKey;
            filterField.ElementTypeID = field.FieldType;
            if (appearance != null)
            {
                filterField.Editor = appearance.CreateFilterEditorControl();
            }
            this.FilterObject.AddField(filterField);
        }

        /// <summary>
        /// Reads the form's saved schemes (the user's own and the shared ones) from the scheme
        /// service; Load(schemeId) takes a scheme from this list when it is there.
        /// </summary>
        public virtual List<FilterScheme> GetSchemeList()
        {
            ICommonFilterService service = ServiceFactory.GetSchemeDataService(this.Context);
            try
            {
                this._schemeList = service.GetSchemeList(this.Context, this.FormId) ?? new List<SchemeEntity>();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return this._schemeList.Select(ToFilterScheme).ToList();
        }

        /// <summary>
        /// Loads the scheme with that id and puts its settings into the filter, sort and column
        /// objects; returns the scheme, or null when there is none with that id.
        /// </summary>
        public virtual SchemeEntity Load(string schemeId)
        {
            SchemeEntity scheme = null;
            if (this._schemeList != null)
            {
                scheme = this._schemeList.FirstOrDefault(s => string.Equals(s.SchemeID, schemeId, StringComparison.OrdinalIgnoreCase));
            }
            if (scheme == null)
            {
                ICommonFilterService service = ServiceFactory.GetSchemeDataService(this.Context);
                try
                {
                    scheme = service.GetSchemeData(this.Context, schemeId);
                }
                finally
                {
                    ServiceFactory.CloseService(service);
                }
            }
            if (scheme != null)
            {
                this.Load(scheme);
            }
            return scheme;
        }

        public virtual void Load(SchemeEntity schemeentity)
        {
            this.SchemeEntity = schemeentity;
            this.FilterObject.Setting = schemeentity.FilterSetting;
            if (!string.IsNullOrWhiteSpace(schemeentity.SortSetting))
            {
                this.SortObject.Setting = schemeentity.SortSetting;
            }
            if (!string.IsNullOrWhiteSpace(schemeentity.ColumnSetting))
            {
                this.ColumnObject.Setting = schemeentity.ColumnSetting;
            }
            if (!string.IsNullOrWhiteSpace(schemeentity.BatchFilterSetting))
            {
                this.BatchFilterObject.Setting = schemeentity.BatchFilterSetting;
            }
            this.IsolationOrgList = schemeentity.IsolationOrgList;
        }

        /// <summary>
        /// The query parameter of the current conditions: filter string and rows, sort, the
        /// columns shown and the organisations chosen.
        /// </summary>
        public virtual FilterParameter GetFilterParameter()
        {
            FilterParameter parameter = new FilterParameter();
            parameter.SchemeEntity = this.SchemeEntity;
            parameter.FilterRows = this.FilterObject.FilterRows;
            parameter.FilterString = this.FilterObject.GetFilterSQLString(this.Context, DateTime.Now);
            parameter.SortRows = this.SortObject.SortRows;
            parameter.SortString = this.SortObject.GetSQLString();
            parameter.ColumnInfo = this.ColumnObject.ShowFields;
            parameter.SummaryRows = this.SummaryObject.SummaryRows;
            parameter.IsolationOrgList = this.IsolationOrgList;
            if (this._batchFilterObject != null && this._batchFilterObject.FilterRows.Count > 0)
            {
                parameter.BatchFilterRows = this._batchFilterObject.FilterRows;
                parameter.BatchFilterString = this._batchFilterObject.GetFilterSQLString(this.Context, DateTime.Now);
            }
            return parameter;
        }
    }
}
