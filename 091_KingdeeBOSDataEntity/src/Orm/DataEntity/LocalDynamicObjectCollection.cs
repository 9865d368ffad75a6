using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>
    /// The language rows of an entity (its "MultiLanguageText" collection): one row per LCID, held in the
    /// row's LocaleId property; the texts of each language are the other properties of the row.
    /// </summary>
    [Serializable]
    public class LocalDynamicObjectCollection : DynamicObjectCollection
    {
        public const string LocaleIdPropertyName = "LocaleId";

        public LocalDynamicObjectCollection(DynamicObjectType dt, object parent)
            : base(dt, parent)
        {
        }

        /// <summary>The LocaleId property of the rows.</summary>
        public DynamicProperty LocaleIdProperty
        {
            get { return this.DynamicCollectionItemPropertyType.Properties[LocaleIdPropertyName]; }
        }

        private static int CurrentLocaleId
        {
            get { return CultureInfo.CurrentCulture.LCID; }
        }

        /// <summary>The row of a language; null when there is none.</summary>
        public DynamicObject GetItemByLocaleId(int localeId)
        {
            DynamicProperty idProperty = this.LocaleIdProperty;
            return this.FirstOrDefault(row => row != null && Convert.ToInt32(idProperty.GetValueFast(row)) == localeId);
        }

        /// <summary>The row of a language, added when there is none.</summary>
        public DynamicObject GetOrCreateItemByLocaleId(int localeId)
        {
            DynamicObject row = this.GetItemByLocaleId(localeId);
            if (row == null)
            {
                row = this.DynamicCollectionItemPropertyType.CreateInstance();
                this.LocaleIdProperty.SetValue(row, localeId);
                this.Add(row);
            }
            return row;
        }

        /// <summary>The text of a property in a language (null when that language has no row).</summary>
        public object GetValue(DynamicProperty property, int localeId)
        {
            DynamicObject row = this.GetItemByLocaleId(localeId);
            return row == null ? null : property.GetValueFast(row);
        }

        public void SetValue(DynamicProperty property, int localeId, object value)
        {
            property.SetValue(this.GetOrCreateItemByLocaleId(localeId), value);
        }

        /// <summary>Sets the texts of several languages; other languages keep theirs.</summary>
        public void SetValue(DynamicProperty property, IEnumerable<KeyValuePair<int, string>> values)
        {
            if (values == null)
            {
                return;
            }
            foreach (KeyValuePair<int, string> kv in values.ToList())
            {
                this.SetValue(property, kv.Key, kv.Value);
            }
        }

        /// <summary>The text of the current language, else that of 2052 (the default language).</summary>
        public object GetCurrentLocaleValue(DynamicProperty property)
        {
            DynamicObject row = this.GetItemByLocaleId(CurrentLocaleId) ?? this.GetItemByLocaleId(2052);
            return row == null ? null : property.GetValueFast(row);
        }

        public void SetCurrentLocaleValue(DynamicProperty property, object value)
        {
            this.SetValue(property, CurrentLocaleId, value);
        }

        /// <summary>Empties the property in every language row (the rows stay).</summary>
        public void ClearValue(DynamicProperty property)
        {
            foreach (DynamicObject row in this)
            {
                if (row != null)
                {
                    property.SetValue(row, null);
                }
            }
        }
    }
}
