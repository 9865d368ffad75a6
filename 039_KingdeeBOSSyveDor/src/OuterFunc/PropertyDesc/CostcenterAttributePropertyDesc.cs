/*
 * Defines a drop-down for cost center type with the string keys "4" for basic production and "5"
 * for auxiliary production. The default is inherited because DefaultValue is not overridden.
 * InitEnumItems loads localized captions into a private dictionary and then adds an EnumItem for
 * each entry.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CostcenterAttributePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // Keys are stored as strings, so comparisons must use "4" and "5", not integers.
            _itemDict.Add("4", ResManager.LoadKDString("基本生产", "002415000001643", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("5", ResManager.LoadKDString("辅助生产", "002415000001644", SubSystemType.REPORT, new object[0]));
            foreach (KeyValuePair<string, string> keyValuePair_0 in _itemDict)
            {
                EnumItem enumItem_0 = new EnumItem();
                enumItem_0.Value = keyValuePair_0.Key;
                enumItem_0.Caption = new LocaleValue(keyValuePair_0.Value);
                Items.Add(enumItem_0);
            }
        }

        private readonly Dictionary<string, string> _itemDict = new Dictionary<string, string>();
    }
}
