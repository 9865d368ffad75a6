/*
 * Converts enum-type pre-insert data between DynamicObject rows and plain objects.
 * EnumType.SetValue reads Category and the Items rows and wraps each row in an EnumDetail that
 * carries the type's Id. It keeps every detail that has a locale value, then accepts each
 * remaining detail only if no kept item has the same Value ignoring case; rejected details go to
 * BadItems. BuildDynamicObject writes Category and the kept items back. EnumTypes and EnumTypes_L
 * hold lists of types and test membership by Id, and the localized one also by PkId and LocaleId.
 * EnumType_L reads one locale's name and PkId and keeps only details that have a name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    // Enum types
    [Serializable]
    public class EnumType : AbstractPreInsertData
    {
        public EnumType()
        {
            // Both lists are created here, so SetValue can add to them without null checks.
            this.items = new List<EnumDetail>();
            this.BadItems = new List<EnumDetail>();
        }

        [CollectionProperty]
        public List<EnumDetail> items { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);
            this.Category = Convert.ToInt32(dynamicObject["Category"]);

            DynamicObjectCollection col = (DynamicObjectCollection)dynamicObject["Items"];
            List<EnumDetail> itemList = new List<EnumDetail>();

            foreach (DynamicObject item in col)
            {
                EnumDetail enumItem = new EnumDetail();
                // Each detail gets the owning type's Id before its own SetValue runs.
                enumItem.Id = this.Id;
                enumItem.SetValue(item);
                itemList.Add(enumItem);
            }

            // Details with a locale value go in first and skip the duplicate check, so the checks
            // below compare against them.
            this.items.AddRange(itemList.Where(p => p.HasLocaleValue).ToList<EnumDetail>());

            // The order matters here: each accepted detail joins items at once, so a later
            // duplicate is caught. For example, with locale-less values "a" then "A", "a" is kept
            // and "A" goes to BadItems.
            foreach (EnumDetail detc in itemList.Where(p => !p.HasLocaleValue))
            {
                if (this.AddDetailItem(detc))
                {
                    this.items.Add(detc);
                }
                else
                {
                    this.BadItems.Add(detc);
                }
            }
        }

        public List<EnumDetail> BadItems { get; set; }

        /// <summary>
        /// Returns true without any search for a detail that has a locale value, and otherwise
        /// returns false on the first case-insensitive Value match in items.
        /// </summary>
        private bool AddDetailItem(EnumDetail detail)
        {
            if (!detail.HasLocaleValue)
            {
                foreach (EnumDetail one in this.items)
                {
                    if (StringUtils.EqualsIgnoreCase(one.Value, detail.Value))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject dynamicObject = base.BuildDynamicObject(dynamicObjectType);
            dynamicObject["Category"] = this.Category;
            DynamicObjectCollection col = (DynamicObjectCollection)dynamicObject["Items"];

            foreach (EnumDetail item in this.items)
            {
                // Each item row is built with the item type of the target Items collection, then
                // appended in list order.
                DynamicObject dy = item.BuildDynamicObject(col.DynamicCollectionItemPropertyType);
                col.Add(dy);
            }

            return dynamicObject;
        }

        [SimpleProperty]
        public int Category { get; set; }
    }

    // collection of item types
    [Serializable]
    public class EnumTypes : AbstractPreInsertData
    {
        public EnumTypes()
        {
            this.items = new List<IPreInsertData>();
        }

        [CollectionProperty]
        public List<IPreInsertData> items { get; set; }

        public bool ContainType(EnumType item)
        {
            if (this.items == null)
            {
                return false;
            }

            // Every entry is cast to EnumType, so a list holding any other IPreInsertData type
            // throws InvalidCastException here.
            foreach (EnumType typ in this.items)
            {
                if (StringUtils.EqualsIgnoreCase(typ.Id, item.Id))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class EnumTypes_L : AbstractPreInsertData_L
    {
        public EnumTypes_L()
        {
            this.items = new List<IPreInsertData>();
        }

        [CollectionProperty]
        public List<IPreInsertData> items { get; set; }

        public bool ContainType(EnumType_L item)
        {
            foreach (EnumType_L typ in this.items)
            {
                // A match needs the same Id and the same PkId (both ignoring case) and an equal
                // LocaleId.
                if (((StringUtils.EqualsIgnoreCase(typ.Id, item.Id) && StringUtils.EqualsIgnoreCase(typ.PkId, item.PkId)) && typ.LocaleId == item.LocaleId))
                {
                    return true;
                }
            }

            return false;
        }
    }

    [Serializable]
    public class EnumType_L : AbstractPreInsertData_L
    {
        public EnumType_L()
        {
            this.items = new List<EnumDetail_L>();
        }

        [CollectionProperty]
        public List<EnumDetail_L> items { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);
            // Takes the Name text for this object's LocaleId and uses an empty string when that
            // locale has no entry.
            this.Name = ((LocaleValue)dynamicObject["Name"])[this.LocaleId]?.ToString() ?? string.Empty;
            LocalDynamicObjectCollection col = dynamicObject["MultiLanguageText"] as LocalDynamicObjectCollection;

            // PkId is copied only when the locale entry exists and has a non-null PkId, and
            // otherwise keeps its earlier value.
            DynamicObject lenumObj = col.GetOrCreateItemByLocaleId(this.LocaleId);
            if (lenumObj != null && lenumObj["PkId"] != null)
            {
                this.PkId = lenumObj["PkId"].ToString();
            }

            DynamicObjectCollection itemCol = (DynamicObjectCollection)dynamicObject["Items"];

            foreach (DynamicObject item in itemCol)
            {
                EnumDetail_L enumItem = new EnumDetail_L();
                // LocaleId is set before SetValue so the detail reads its name in the same locale.
                enumItem.LocaleId = this.LocaleId;
                enumItem.SetValue(item);
                // Details with an empty name for this locale are left out.
                if (!StringUtils.IsEmpty(enumItem.Name))
                {
                    this.items.Add(enumItem);
                }
            }
        }
    }

    public class ExecuteResult
    {
        public bool IsError { get; set; }
        public string Message { get; set; }
        public string Path { get; set; }
    }
}
