/*
 * Keeps the filter entities offered in a list filter, keyed case-insensitively, and tracks which
 * are selected. Entities are registered with AddEntity. Selection is changed with SelectEntity or
 * by assigning Setting, and read back through GetSelectEntities, GetAllEntities or Setting.
 * Setting is a comma-wrapped, upper-case list of the selected keys, so assigning a string read
 * earlier restores that selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Enums;
using Enum_EntityType = Kingdee.BOS.Core.Enums.BOSEnums.Enum_EntityType;

namespace Kingdee.BOS.Core.ListFilter
{
    public class EntityObject
    {
        public bool AddEntity(FilterEntity filterentity)
        {
            // A null entity or a blank key is rejected with false. A repeated key replaces the
            // earlier entity, and because keys compare case-insensitively, "fentity" replaces
            // "FEntity".
            if (filterentity == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(filterentity.Key))
            {
                return false;
            }
            this._filterEntities[filterentity.Key] = filterentity;
            return true;
        }

        public JSONArray GetAllEntities()
        {
            JSONArray jsa = new JSONArray();
            foreach (var filtere in _filterEntities)
            {
                FilterEntity fe = filtere.Value;
                jsa.Add(fe.ToJSONObject());
            }
            return jsa;
        }

        public List<FilterEntity> GetSelectEntities()
        {
            List<FilterEntity> lfe = new List<FilterEntity>();
            foreach (var filtere in _filterEntities)
            {
                FilterEntity fe = filtere.Value;
                if (fe.Selected)
                {
                    lfe.Add(fe);
                }
            }
            return lfe;
        }

        public FilterEntity GetVchInfoEntity()
        {
            foreach (var filtere in _filterEntities)
            {
                FilterEntity fe = filtere.Value;
                // Returns the first entity flagged IsVchInfoEntity in enumeration order, or null
                // when none is.
                if (fe.IsVchInfoEntity)
                {
                    return fe;
                }
            }
            return null;
        }

        public void SelectEntity(string entitykey)
        {
            FilterEntity fe = null;
            // Unknown keys are ignored without error.
            if (this._filterEntities.TryGetValue(entitykey, out fe))
            {
                // Selecting an Entity-type entry first deselects every selected Entity and
                // SubEntity, so this path leaves only the new one of those types. MainEntity and
                // other types stay selected, and non-Entity entries are added to the current
                // selection.
                if (fe.EntityType == Enum_EntityType.Entity)
                {
                    //如果选中的是主实体，则把其他主实体和子实体取消
                    List<FilterEntity> lfe = this.GetSelectEntities();
                    foreach (var filtere in lfe)
                    {
                        if (filtere.EntityType == Enum_EntityType.Entity || filtere.EntityType == Enum_EntityType.SubEntity)
                        {
                            filtere.Selected = false;
                        }
                    }
                }
                fe.Selected = true;
            }
        }

        public FilterEntity GetEntity(string key)
        {
            FilterEntity fe = null;
            this._filterEntities.TryGetValue(key,out fe);
            return fe;
        }

        public string Setting
        {
            get
            {
                return this.GetSetting();
            }
            set
            {
                this.SetSetting(value);
            }
        }

        private string GetSetting()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var filtere in _filterEntities)
            {
                FilterEntity fe = filtere.Value;
                if (fe.Selected)
                {
                    // Each selected key gets a leading comma and is upper-cased. With FEntity and
                    // FSubEntity selected, the result could be ",FENTITY,FSUBENTITY,".
                    sb.Append(string.Format(",{0}", fe.Key.ToUpperInvariant()));
                }
            }
            string setting = sb.ToString();
            // The trailing comma is added only when something is selected, so no selection yields
            // an empty string. Each key ends up wrapped in commas for the lookup in SetSetting.
            if (!string.IsNullOrEmpty(setting))
            {
                setting += ",";
            }
            return setting;
        }

        private void SetSetting(string setting)
        {
            // A null setting leaves the current selection untouched, while an empty string
            // deselects everything except MainEntity entries.
            if (setting == null)
            {
                return;
            }
            foreach (var filtere in _filterEntities)
            {
                FilterEntity fe = filtere.Value;
                // Wrapping in commas matches whole keys only, so ",FENTITY," does not match inside
                // ",FENTITYX,".
                string key = string.Format(",{0},", fe.Key.ToUpperInvariant());
                // MainEntity entries are always selected, whatever the setting says.
                if (fe.EntityType == Enum_EntityType.MainEntity || setting.IndexOf(key, StringComparison.OrdinalIgnoreCase)>=0)
                {
                    fe.Selected = true;
                }
                else
                {
                    fe.Selected = false;
                }
            }
        }

        /// <summary>
        /// Case-insensitive keys make AddEntity, GetEntity and SelectEntity ignore casing,
        /// consistent with the upper-cased keys in Setting.
        /// </summary>
        private Dictionary<string, FilterEntity> _filterEntities = new Dictionary<string, FilterEntity>(StringComparer.OrdinalIgnoreCase);
    }
}
