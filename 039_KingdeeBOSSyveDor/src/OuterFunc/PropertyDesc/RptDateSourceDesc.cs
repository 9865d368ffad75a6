/*
 * Offers three date sources, D, S and E, as combo items with the code as Value and the loaded text
 * as Caption, and D as the default.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 日期取值
    /// </summary>
   public class RptDateSourceDesc : ComboxPropertyDesc
    {

        /// <summary>
        /// 构造环境
        /// </summary>
        Dictionary<string, string> _itemDict = new Dictionary<string, string>();

        /// <summary>
        /// 默认值
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                // Matches the D key added in InitEnumItems, so new elements start on that item.
                return "D";
            }
        }

        /// <summary>
        /// 初始化枚举项
        /// </summary>
        protected override void InitEnumItems()
        {
            // Items are appended after base initialization, and each key must be unique because
            // Dictionary.Add throws on a repeat.
            base.InitEnumItems();
            _itemDict.Add("D", ResManager.LoadKDString("D 报表日期", "002410000004336", SubSystemType.GL));//Rptdate
            _itemDict.Add("S", ResManager.LoadKDString("S 开始日期", "002410000004337", SubSystemType.GL));//startdate
            _itemDict.Add("E", ResManager.LoadKDString("E 结束日期", "002410000004338", SubSystemType.GL));//Enddate

            foreach (var item in _itemDict)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Value = item.Key;
                enumItem.Caption = new LocaleValue(item.Value);
                this.Items.Add(enumItem);
            }
        }
    }
}
