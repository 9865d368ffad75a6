/*
 * Defines a two-choice drop-down property: "N" for audited reports only and "Y" for including
 * unaudited reports, defaulting to "N". InitEnumItems loads localized captions into a private
 * dictionary and then copies each key and caption into a new EnumItem in Items.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CRAuditReportTakingTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // Both keys go in through Dictionary.Add, so a second InitEnumItems call on the same
            // instance throws ArgumentException.
            _itemDict.Add("N", ResManager.LoadKDString("N   已审核报表", "002415030023496", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("Y", ResManager.LoadKDString("Y   包含未审核报表", "002415030023497", SubSystemType.REPORT, new object[0]));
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
