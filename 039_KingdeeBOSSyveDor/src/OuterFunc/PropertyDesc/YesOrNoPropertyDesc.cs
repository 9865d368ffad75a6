/*
 * Defines a yes/no drop-down keyed by the strings "1" for yes and "0" for no, with "1" as the
 * default. InitEnumItems loads localized captions into a private dictionary and then adds an
 * EnumItem for each entry.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class YesOrNoPropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // Values are the strings "1" and "0", not booleans or integers, so stored values must
            // be compared as text.
            _itemDict.Add("1", ResManager.LoadKDString("是", "002410000001424", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("0", ResManager.LoadKDString("否", "002410000001425", SubSystemType.REPORT, new object[0]));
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
                return "1";
            }
        }

        private readonly Dictionary<string, string> _itemDict = new Dictionary<string, string>();
    }
}
