/*
 * Model service for chart schemes. SetContext supplies the context, business metadata and resource
 * provider, and InitFieldList binds the form and filter metadata. Schemes are then loaded by
 * default, direct-enter, open parameter, id or entity, and are saved, deleted, cleared or
 * submitted.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.ChartConfig
{
    public interface IChartConfigModelService:IDynamicFormModelService
    {
        void ClearScheme();
        void DeleteScheme(string schemeid);
        string FormId { get; set; }
        List<ChartScheme> GetAllSchemeList();
        string GetFormatFormId();
        ChartScheme GetNewFilterScheme();
        ChartScheme GetNextDirectEnterScheme();
        ChartScheme GetSchemeByOpenParam(string filterschemeid);
        List<ChartScheme> GetSchemeList();
        void InitFieldList(FormMetadata formmetadata, FormMetadata filterMetadata);
        void SaveScheme();
        bool IsExistsScheme(string name);
        int ListType { get; set; }
        void Load(ChartSchemeEntity schemeentity);
        /// <summary>
        /// Unlike the overload above, which takes an entity and returns nothing, this overload
        /// takes a scheme id and returns the loaded entity.
        /// </summary>
        ChartSchemeEntity Load(string schemeId);
        void LoadDefaultScheme();
        /// <summary>
        /// The out flag reports whether a direct-enter scheme was found, so callers can fall back
        /// when it is false.
        /// </summary>
        void LoadDirectEnterScheme(out bool existDirectEnterScheme);
        void LoadInitDefaultScheme();
        void LoadSchemeByOpenParam(string filterschemeid);
        /// <summary>
        /// Passes a changed value for a field key, with the row index it belongs to.
        /// </summary>
        void PostBack(string key, object value, int row);
        ChartSchemeEntity SchemeEntity { get; }
        void SetContext(Context ctx, BusinessInfo businessInfo, IResourceServiceProvider provider);
        void SubmitFilterParameter(ChartSchemeEntity scheme);
        void UpdateNextEntryScheme(string formid, string SchemeId);
        void UpdateSchemeAutoFilterIn(string formID, string schemeId, bool bAutoFilterIn);
    }
}
