/*
 * Defines a drop-down of six cost-calculation codes: QJF and JF for current-period completed
 * quantity and amount, QPC and PC for opening work-in-process quantity and amount, and QPY and PY
 * for closing work-in-process quantity and amount. A leading Q marks the quantity form of each
 * amount code. No DefaultValue override is made, so the default is the one inherited from
 * ComboxPropertyDesc. InitEnumItems builds the items from a private key-to-caption dictionary.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CostCalculateTakingTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            _itemDict.Add("QJF", ResManager.LoadKDString("QJF本期完工数量", "002415000001637", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("JF", ResManager.LoadKDString("JF本期完工金额", "002415000001638", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("QPC", ResManager.LoadKDString("QPC期初在产品数量", "002415000001639", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("PC", ResManager.LoadKDString("PC期初在产品金额", "002415000001640", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("QPY", ResManager.LoadKDString("QPY期末在产品数量", "002415000001641", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("PY", ResManager.LoadKDString("PY期末在产品金额", "002415000001642", SubSystemType.REPORT, new object[0]));
            // Each dictionary entry becomes one EnumItem, with the code as its stored value and
            // the localized text as its caption.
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
