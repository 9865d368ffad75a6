/*
 * Defines a drop-down of eight codes for unrecorded-list figures: QC and C for opening balance
 * quantity and amount, QJF and JF for current-period receipt quantity and amount, QDF and DF for
 * current-period issue quantity and amount, QY for closing unrecorded quantity and Y for closing
 * balance amount. A leading Q marks the quantity code paired with each amount code. DefaultValue
 * is not overridden, so the inherited default applies.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class UnrecordedListTakingTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            _itemDict.Add("QC", ResManager.LoadKDString("QC 期初结存数量", "002410030031895", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("C", ResManager.LoadKDString("C 期初结存金额", "002410030031896", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("QJF", ResManager.LoadKDString("QJF 本期收入数量", "002410030031897", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("JF", ResManager.LoadKDString("JF 本期收入金额", "002410030031898", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("QDF", ResManager.LoadKDString("QDF 本期发出数量", "002410030031899", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("DF", ResManager.LoadKDString("DF 本期发出金额", "002410030031900", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("QY", ResManager.LoadKDString("QY 期末未入账数量", "002410000001426", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("Y", ResManager.LoadKDString("Y 期末结存金额", "002410030031901", SubSystemType.REPORT, new object[0]));
            // Each of the eight dictionary entries becomes one EnumItem, with the code as its
            // stored value and the localized text as its caption.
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
