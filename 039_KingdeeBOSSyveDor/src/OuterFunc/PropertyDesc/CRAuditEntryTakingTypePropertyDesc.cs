/*
 * Defines a two-choice drop-down property: "N" for audited entries only and "Y" for including
 * unaudited entries, with "N" as the default. InitEnumItems fills a private key-to-caption
 * dictionary with localized captions, then turns each pair into an EnumItem in the inherited Items
 * list.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CRAuditEntryTakingTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // Dictionary.Add throws ArgumentException on a repeated key, so InitEnumItems must run
            // only once per instance.
            _itemDict.Add("N", ResManager.LoadKDString("N   已审核分录", "002415030023496", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("Y", ResManager.LoadKDString("Y   包含未审核分录", "002415030023497", SubSystemType.REPORT, new object[0]));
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
