// Kingdee.BOS.Model (part 106): the rest of 031's ICommonFilterModelService (and ICommonFilterModel: the filter model is a
// dynamic-form model, 106's DynamicFormModel, so its form's values and events are the model's) on the common filter model, written from
// its callers (050 BaseFunction.GetSchemeFilter / BadDebtStencilEdit / SpecialStencilEdit / CommonFilterModel, 053
// WorkbenchViewEditH5, 107 MoveReportView). The schemes come from the scheme service (ServiceFactory.GetSchemeDataService)
// and are handed out as FilterScheme views; members that no caller uses and that need the filter form's client side
// (posted values, export-centre schemes, field permissions) are not supported.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Model.CommonFilter
{
    public partial class FilterModel
    {
        private static readonly DynamicObjectType FilterSchemeType = CreateFilterSchemeType();

        private QuickFilterObject _quickFilterObject;

        public QuickFilterObject QuickFilterObject
        {
            get
            {
                if (this._quickFilterObject == null)
                {
                    this._quickFilterObject = new QuickFilterObject(this.FilterObject);
                }
                return this._quickFilterObject;
            }
        }

        public StatusFilterObject StatusFilterObject { get; set; }

        public bool IsExportCenter { get; set; }

        public int ListType { get; set; }

        public ListRegularFilterParameter RegularFilterParameter { get; set; }

        /// <summary>The isolation organisation of the filter (0: none).</summary>
        public long IsolationOrgId { get; set; }

        /// <summary>The isolation organisations, comma-separated.</summary>
        public string MutilIsolationOrgIds { get; set; }

        public bool ForbidCheckOrgsPermission { get; set; }

        /// <summary>The filter object's field of this name (null when there is none).</summary>
        public IFilterField GetFilterField(string key)
        {
            return this.FilterObject.GetFilterField(key);
        }

        public string GetFormatFormId()
        {
            return this.FormId;
        }

        /// <summary>The filtered bill's business info (the filter form's own stays).</summary>
        public override void SetBillBusinessInfo(BusinessInfo businessInfo)
        {
            this.BillBusinessInfo = businessInfo;
        }

        /// <summary>The schemes read last (read now when none were read yet).</summary>
        public virtual List<FilterScheme> GetAllSchemeList()
        {
            return this._schemeList == null ? this.GetSchemeList() : this._schemeList.Select(ToFilterScheme).ToList();
        }

        /// <summary>The form's default scheme (the user's own before a shared one) is loaded; with none, the conditions stay as they are.</summary>
        public virtual void LoadDefaultScheme()
        {
            SchemeEntity scheme = this.Schemes().Where(s => s.IsDefault || s.DefaultFlag != DefualtSchemeEnum.NOT_DEFAULT)
                .OrderByDescending(s => this.Context != null && s.UserID == this.Context.UserId).FirstOrDefault();
            if (scheme != null)
            {
                this.Load(scheme);
            }
        }

        /// <summary>As LoadDefaultScheme (no scheme is saved for the user here).</summary>
        public virtual void LoadDefaultScheme(bool bAutoSaveDefaultScheme)
        {
            this.LoadDefaultScheme();
        }

        public virtual void LoadInitDefaultScheme()
        {
            this.LoadDefaultScheme();
        }

        public virtual void LoadDefaultSchemeV2(bool listDefaultSchemeEnabled)
        {
            if (listDefaultSchemeEnabled)
            {
                this.LoadDefaultScheme();
            }
        }

        public virtual void LoadDefaultSchemeV2(bool listDefaultSchemeEnabled, List<FilterScheme> schemeList)
        {
            this.LoadDefaultSchemeV2(listDefaultSchemeEnabled);
        }

        /// <summary>Loads the scheme marked to be entered directly (next entry), when there is one.</summary>
        public virtual void LoadDirectEnterScheme(out bool existDirectEnterScheme)
        {
            SchemeEntity scheme = this.Schemes().FirstOrDefault(s => s.IsNextEntryScheme || s.DefaultFlag == DefualtSchemeEnum.DEFAULT_AND_ENTER);
            existDirectEnterScheme = scheme != null;
            if (scheme != null)
            {
                this.Load(scheme);
            }
        }

        /// <summary>The scheme marked to be entered directly (next entry), or null.</summary>
        public virtual FilterScheme GetNextDirectEnterScheme()
        {
            SchemeEntity scheme = this.Schemes().FirstOrDefault(s => s.IsNextEntryScheme || s.DefaultFlag == DefualtSchemeEnum.DEFAULT_AND_ENTER);
            return scheme == null ? null : ToFilterScheme(scheme);
        }

        /// <summary>The preset default scheme (named "Default Scheme Preset"/"... Ent"), or null.</summary>
        public virtual FilterScheme GetPresetDefaultScheme()
        {
            SchemeEntity scheme = this.Schemes().FirstOrDefault(s => string.Equals(s.Name, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET, StringComparison.OrdinalIgnoreCase)
                || string.Equals(s.Name, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET_ENT, StringComparison.OrdinalIgnoreCase));
            return scheme == null ? null : ToFilterScheme(scheme);
        }

        /// <summary>The scheme named by the open parameter when it stands, else the default scheme.</summary>
        public virtual void LoadSchemeByOpenParam(string filterschemeid)
        {
            if (string.IsNullOrWhiteSpace(filterschemeid) || this.Load(filterschemeid) == null)
            {
                this.LoadDefaultScheme();
            }
        }

        public virtual bool IsExistsScheme(string name)
        {
            return this.Schemes().Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public virtual void DeleteScheme(string schemeid)
        {
            ICommonFilterService service = ServiceFactory.GetSchemeDataService(this.Context);
            try
            {
                service.DeleteScheme(this.Context, schemeid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            if (this._schemeList != null)
            {
                this._schemeList.RemoveAll(s => string.Equals(s.SchemeID, schemeid, StringComparison.OrdinalIgnoreCase));
            }
            if (this.SchemeEntity != null && string.Equals(this.SchemeEntity.SchemeID, schemeid, StringComparison.OrdinalIgnoreCase))
            {
                this.SchemeEntity = null;
            }
        }

        public virtual void UpdateScheme(SchemeEntity scheme)
        {
            ICommonFilterService service = ServiceFactory.GetSchemeDataService(this.Context);
            try
            {
                service.UpdateScheme(this.Context, scheme);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public virtual void UpdateSchemeAutoFilterIn(string formID, string schemeId, bool bAutoFilterIn)
        {
            ICommonFilterService service = ServiceFactory.GetSchemeDataService(this.Context);
            try
            {
                service.UpdateSchemeAutoFilterIn(this.Context, formID, schemeId, bAutoFilterIn);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>The conditions of this scheme become the model's (as Load).</summary>
        public virtual void SubmitFilterParameter(SchemeEntity scheme)
        {
            this.Load(scheme);
        }

        public virtual void ClearScheme() { throw new NotSupportedException(); }

        public virtual FilterScheme GetNewFilterScheme() { throw new NotSupportedException(); }

        public virtual FilterScheme InsertScheme(FilterScheme filterscheme) { throw new NotSupportedException(); }

        public virtual FilterParameter GetFilterParameter(IRegularFilterParameter regularFilterParameter) { throw new NotSupportedException(); }

        public virtual string GetQuickFilterString() { throw new NotSupportedException(); }

        public virtual void UpdateNextEntryScheme(string formid, string SchemeId) { throw new NotSupportedException(); }

        public virtual void ReBuildExtendName(FilterScheme scheme) { throw new NotSupportedException(); }

        public virtual DynamicObject SaveSchemeToExportCenter() { throw new NotSupportedException(); }

        public virtual DynamicObject SaveSchemeToExportCenter(DynamicFormOpenParameter openParameter, FilterParameter treeViewFilterParameter) { throw new NotSupportedException(); }

        public virtual DynamicObject SaveSchemeToExportCenter(string getDataSql, string headSummarySql, Dictionary<string, string> entrySummarySql, List<SqlParam> sqlParams, int totalRowCount, int totalBillCount) { throw new NotSupportedException(); }

        public virtual DynamicObject SaveSchemeToExportCenter(string getDataSql, string headSummarySql, Dictionary<string, string> entrySummarySql, List<SqlParam> sqlParams, int totalRowCount, int totalBillCount, DynamicFormOpenParameter openParameter, FilterParameter treeViewFilterParameter) { throw new NotSupportedException(); }

        public virtual BPFilterScheme LoadExportFilterScheme(string schemeId) { throw new NotSupportedException(); }

        private List<SchemeEntity> Schemes()
        {
            if (this._schemeList == null)
            {
                this.GetSchemeList();
            }
            return this._schemeList;
        }

        /// <summary>A scheme as the FilterScheme view (its data object carries the scheme's id, form, name, owner and flags).</summary>
        protected static FilterScheme ToFilterScheme(SchemeEntity scheme)
        {
            DynamicObject obj = new DynamicObject(FilterSchemeType);
            obj["Id"] = scheme.SchemeID;
            obj["FFormId"] = scheme.FormID;
            obj["FSchemeName"] = scheme.Name;
            obj["FIsShare"] = scheme.IsShare;
            obj["FUserID"] = scheme.UserID;
            obj["Seq"] = scheme.Seq;
            obj["FNextEntryScheme"] = scheme.IsNextEntryScheme;
            obj["FIsDefault"] = scheme.IsDefault || scheme.DefaultFlag != DefualtSchemeEnum.NOT_DEFAULT;
            obj["FIsHide"] = false;
            return new FilterScheme(obj);
        }

        private static DynamicObjectType CreateFilterSchemeType()
        {
            DynamicObjectType type = new DynamicObjectType("FilterScheme");
            type.RegisterSimpleProperty("Id", typeof(string));
            type.RegisterSimpleProperty("FFormId", typeof(string));
            type.RegisterSimpleProperty("FSchemeName", typeof(string));
            type.RegisterSimpleProperty("FSchemeDescription", typeof(LocaleValue));
            type.RegisterSimpleProperty("FIsShare", typeof(bool), false);
            type.RegisterSimpleProperty("FUserID", typeof(long), 0L);
            type.RegisterSimpleProperty("Seq", typeof(int), 0);
            type.RegisterSimpleProperty("FNextEntryScheme", typeof(bool), false);
            type.RegisterSimpleProperty("FIsDefault", typeof(bool), false);
            type.RegisterSimpleProperty("FIsHide", typeof(bool), false);
            type.RegisterSimpleProperty("Scheme", typeof(string));
            type.RegisterSimpleProperty("FShareUser", typeof(string));
            return type;
        }
    }
}
