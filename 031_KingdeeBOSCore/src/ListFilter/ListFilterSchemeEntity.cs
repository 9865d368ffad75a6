/*
 * Filter scheme entity for list filters that adds a SelectEntitySetting string, marked as a simple
 * property, and a DefaultSelectEntity that clearing falls back to.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.ListFilter;

namespace Kingdee.BOS.Core.ListFilter
{
    [System.Serializable()]
    [DataEntityType()]
    public class ListFilterSchemeEntity : SchemeEntity
    {
        public string DefaultSelectEntity { get; set; }

        [SimpleProperty()]
        public string SelectEntitySetting { get; set; }

        public override void ClearSetting()
        {
            base.ClearSetting();
            // Clearing resets the selection to the default rather than emptying it; if no default
            // was set, it becomes null.
            this.SelectEntitySetting = this.DefaultSelectEntity;
        }

        public override void CopySetting(SchemeEntity schemeentity)
        {
            // Copies the base settings, then the selection, into the given scheme. That scheme
            // must be a ListFilterSchemeEntity, or the cast throws InvalidCastException.
            base.CopySetting(schemeentity);
            ((ListFilterSchemeEntity)schemeentity).SelectEntitySetting = this.SelectEntitySetting;
        }

        public override SchemeEntity GetNewSchemeEntity()
        {
            // Returns this derived type, so new schemes keep the extra selection property.
            return new ListFilterSchemeEntity();
        }
    }
}
