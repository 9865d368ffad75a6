// Kingdee.BOS.Model (part 106): the filter model of a bill list: its filter fields are the bill's
// fields (InitFieldList with no filter metadata takes every field of the bill). Written from its
// callers (005 ExpressionEdit, 049 TimelyGetCostService, 050 MatchFilterItemEdit, 031 AbstractBasedataController,
// which creates it by name as an IListFilterModelService): besides the common filter model it holds the entities
// the list query selects (EntityObject, kept in the scheme's SelectEntitySetting) and the list query the filter made.
using System.Collections.Generic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Model.CommonFilter;

namespace Kingdee.BOS.Model.ListFilter
{
    public class ListFilterModel : FilterModel, IListFilterModelService
    {
        private readonly EntityObject _entityObject = new EntityObject();

        /// <summary>The entities (head, entries, sub-entries) the list query can select, and which are selected.</summary>
        public EntityObject EntityObject
        {
            get { return this._entityObject; }
        }

        /// <summary>The loaded scheme as a list-filter scheme (null when none is loaded or the service gave a plain scheme).</summary>
        public new ListFilterSchemeEntity SchemeEntity
        {
            get { return base.SchemeEntity as ListFilterSchemeEntity; }
        }

        public bool IsDspDetailInfo { get; set; }

        public string GetDataSql { get; set; }

        public string HeadSummarySql { get; set; }

        public Dictionary<string, string> EntrySummarySql { get; set; }

        public List<SqlParam> SqlParams { get; set; }

        public int TotalRowCount { get; set; }

        public int TotalBillCount { get; set; }

        /// <summary>The selected entities become those of this setting (",KEY1,KEY2,"), also in the loaded list scheme.</summary>
        public virtual void ChangeEntitySelection(string selection)
        {
            this._entityObject.Setting = selection;
            if (this.SchemeEntity != null)
            {
                this.SchemeEntity.SelectEntitySetting = this._entityObject.Setting;
            }
        }

        /// <summary>A list scheme also selects its entities.</summary>
        public override void Load(SchemeEntity schemeentity)
        {
            base.Load(schemeentity);
            ListFilterSchemeEntity listScheme = schemeentity as ListFilterSchemeEntity;
            if (listScheme != null && !string.IsNullOrWhiteSpace(listScheme.SelectEntitySetting))
            {
                this._entityObject.Setting = listScheme.SelectEntitySetting;
            }
        }
    }
}
