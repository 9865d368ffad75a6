/*
 * Defines a two-choice drop-down for received status in elimination reports: "Y" keeps only
 * received reports and "N" includes unreceived ones. The default is "Y", the narrower choice.
 * InitEnumItems fills a private dictionary with localized captions and turns each entry into an
 * EnumItem.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class ElimReportReceivedStatusPropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // A second InitEnumItems call on the same instance would make Dictionary.Add throw on
            // the key "Y".
            _itemDict.Add("Y", ResManager.LoadKDString("Y   仅已接收", "002410030033886", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("N", ResManager.LoadKDString("N   含未接收", "002410030033887", SubSystemType.REPORT, new object[0]));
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
                return "Y";
            }
        }

        private readonly Dictionary<string, string> _itemDict = new Dictionary<string, string>();
    }
}
