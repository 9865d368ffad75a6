/*
 * Defines a two-choice drop-down for which profit center supplies data: "True" takes data from the
 * upstream profit center and "False" takes data from the current one, with "False" as the default.
 * InitEnumItems builds the EnumItems from a private dictionary of localized captions.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class GARTEDORUpperRofitcenterTakingTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // The keys are the strings "True" and "False", not booleans, so stored values must be
            // compared as text.
            _itemDict.Add("True", ResManager.LoadKDString("是   取上游利润中心数据", "002415030026382", SubSystemType.REPORT, new object[0]));
            _itemDict.Add("False", ResManager.LoadKDString("否   取当前利润中心数据", "002415030026383", SubSystemType.REPORT, new object[0]));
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
                return "False";
            }
        }

        private readonly Dictionary<string, string> _itemDict = new Dictionary<string, string>();
    }
}
