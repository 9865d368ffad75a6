/*
 * A private enumeration type: an Id, a localized name and an ordered list of PrivateEnumItem
 * entries that the ORM persists as a collection property. Items are added and removed through the
 * methods here. The list is created by the constructor and can be replaced only from inside the
 * class. Clone builds a new list of new item objects, copied field by field.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata
{
    [Serializable]
    [DataEntityType()]
    public class PrivateEnumInfo
    {
        [SimpleProperty()]
        public string EnumTypeId { get; set; }

        [SimpleProperty()]
        public LocaleValue EnumTypeName { get; set; }

        private List<PrivateEnumItem> _enumItems;

        [CollectionProperty]
        public List<PrivateEnumItem> EnumItems
        {
            get
            {
                return _enumItems;
            }
            private set
            {
                _enumItems = value;
            }
        }

        public PrivateEnumInfo()
        {
           // Created here so AddEnumItem and Remove work on a fresh instance without a null check.
           _enumItems = new List<PrivateEnumItem>();
        }

        public void AddEnumItem(PrivateEnumItem item)
        {
            // There is no duplicate or null check, so the same item, or two items with one Id, can
            // be added.
            _enumItems.Add(item);
        }

        public void Remove(string Id)
        {
            // Items are matched by Id. An item's Id getter generates a Guid when empty, so a null
            // or empty argument never matches. If two items share the Id, SingleOrDefault throws
            // InvalidOperationException and neither is removed.
            if(EnumItems.Where(f => f.Id == Id).SingleOrDefault() != null)
            {
                EnumItems.Remove(EnumItems.Where(f => f.Id == Id).SingleOrDefault());
            }
        }

        public override string ToString()
        {
            // Relies on LocaleValue converting implicitly to string; the result is whatever that
            // conversion gives for EnumTypeName.
            return EnumTypeName;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            PrivateEnumInfo enumInfo = new PrivateEnumInfo();
            enumInfo.EnumTypeId = this.EnumTypeId;
            enumInfo.EnumTypeName = this.EnumTypeName;
            enumInfo.EnumItems = new List<PrivateEnumItem>();
            foreach (PrivateEnumItem item in this.EnumItems)
            {
                PrivateEnumItem newItem = new PrivateEnumItem();
                // Caption and EnumTypeName are assigned by reference, so the clone and the source
                // share those LocaleValue objects. Reading item.Caption and item.Id here also
                // fills in an absent Caption or Id on the source, and the clone receives that same
                // Id.
                newItem.Caption = item.Caption;
                newItem.Value = item.Value;
                newItem.Invalid = item.Invalid;
                newItem.Seq = item.Seq;
                newItem.Id = item.Id;
                enumInfo.EnumItems.Add(newItem);
            }
            return enumInfo;
        }
    }
}
