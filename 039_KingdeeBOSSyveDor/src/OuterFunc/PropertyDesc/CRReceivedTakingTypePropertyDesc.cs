/*
 * Defines a two-choice drop-down property for received status: "N" means not received and "Y"
 * means received, and "N" is the default. InitEnumItems fills a private dictionary with localized
 * captions and then builds one EnumItem per entry in the inherited Items list.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CRReceivedTakingTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // A repeat InitEnumItems call on one instance would add "N" again and make
            // Dictionary.Add throw.
            _itemDict.Add("N", ResManager.LoadKDString("N   未接收", "002410000007481", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("Y", ResManager.LoadKDString("Y   已接收", "002410000007480", SubSystemType.REPORT, new object[0]));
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
                return "N";
            }
        }

        private readonly Dictionary<string, string> _itemDict = new Dictionary<string, string>();
    }
}
