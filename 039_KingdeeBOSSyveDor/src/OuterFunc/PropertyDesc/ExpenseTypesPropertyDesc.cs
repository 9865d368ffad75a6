/*
 * Defines a drop-down of three expense types keyed by the strings "0" for direct materials, "1"
 * for shared materials and "2" for expense items. DefaultValue is not overridden, so the inherited
 * default applies. InitEnumItems fills a private dictionary with localized captions and then
 * copies each entry into an EnumItem.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class ExpenseTypesPropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // Dictionary.Add rejects a repeated key, so these lines must run only once per
            // instance.
            _itemDict.Add("0", ResManager.LoadKDString("直接材料", "002410000001413", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("1", ResManager.LoadKDString("共耗材料", "002410000001414", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("2", ResManager.LoadKDString("费用项目", "002410000001415", SubSystemType.REPORT, new object[0]));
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
