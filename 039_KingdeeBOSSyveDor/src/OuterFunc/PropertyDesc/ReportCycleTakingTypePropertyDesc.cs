/*
 * Offers five report period types whose Values are the digit strings 2, 4, 5, 6 and 7, with 4 as
 * the default. Each code is echoed in parentheses in its caption, and the selection is identified
 * by these strings, not by position in the list.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 报表期间取值类型
    /// </summary>
    public class ReportCycleTakingTypePropertyDesc : ComboxPropertyDesc
    {
        /// <summary>
        /// 构造环境
        /// </summary>
        Dictionary<string, string> _itemDict = new Dictionary<string, string>();
        /// <summary>
        /// 初始化枚举项
        /// </summary>
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // There is no item with code 1 or 3, so a stored Value from this list is one of
            // exactly these five strings.
            _itemDict.Add("2", ResManager.LoadKDString("日报（2）", "002410000003875", SubSystemType.GL));
            _itemDict.Add("4", ResManager.LoadKDString("月报（4）", "002410000003876", SubSystemType.GL));
            _itemDict.Add("5", ResManager.LoadKDString("季报（5）", "002410000003877", SubSystemType.GL));
            _itemDict.Add("6", ResManager.LoadKDString("半年报（6）", "002410000003878", SubSystemType.GL));
            _itemDict.Add("7", ResManager.LoadKDString("年报（7）", "002410000003879", SubSystemType.GL));

            foreach (var item in _itemDict)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Value = item.Key;
                enumItem.Caption = new LocaleValue(item.Value);
                this.Items.Add(enumItem);
            }
        }

        public override object DefaultValue
        {
            get
            {
                // Matches the key 4 added above.
                return "4";
            }
        }
    }
}
