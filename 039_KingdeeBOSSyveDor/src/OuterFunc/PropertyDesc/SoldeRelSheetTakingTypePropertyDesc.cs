/*
 * Defines a drop-down with the three fixed choices Sheet1, Sheet2 and Sheet3, defaulting to
 * Sheet1. Captions are the same text as the keys and are not loaded through ResManager.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class SoldeRelSheetTakingTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // Dictionary.Add rejects duplicates, so a second InitEnumItems call on the same
            // instance would throw here.
            _itemDict.Add("Sheet1", "Sheet1");
            _itemDict.Add("Sheet2", "Sheet2");
            _itemDict.Add("Sheet3", "Sheet3");
            foreach (KeyValuePair<string, string> keyValuePair_0 in _itemDict)
            {
                EnumItem enumItem_0 = new EnumItem();
                enumItem_0.Value = keyValuePair_0.Key;
                enumItem_0.Caption = new LocaleValue(keyValuePair_0.Value);
                Items.Add(enumItem_0);
            }
        }

        public override object DefaultValue
        {
            get
            {
                return "Sheet1";
            }
        }

        private readonly Dictionary<string, string> _itemDict = new Dictionary<string, string>();
    }
}
