/*
 * Supplies the choice list for an account extension taking type. InitEnumItems fills a private
 * code-to-caption dictionary with eight codes, JF through Y, and turns each pair into an EnumItem.
 * The item's Value is the short code and its Caption wraps the loaded text. The default selection
 * is JF, which is one of those eight keys.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 自定义基础资料取值方式
    /// </summary>
    public class AcctExtTakingTypePropertyDesc : ComboxPropertyDesc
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
            // Base initialization runs first, then the eight codes below are appended to Items.
            base.InitEnumItems();
            // Codes are dictionary keys, so each must be unique; Dictionary.Add throws on a
            // repeat, and the dictionary is not cleared between calls on the same instance.
            _itemDict.Add("JF", ResManager.LoadKDString("JF   借方发生额", "002410030021614", SubSystemType.GL));
            _itemDict.Add("DF", ResManager.LoadKDString("DF  贷方发生额", "002410000003286", SubSystemType.GL));
            _itemDict.Add("QC", ResManager.LoadKDString("QC  期初结存数量", "002410000003287", SubSystemType.GL)); 
            _itemDict.Add("QY", ResManager.LoadKDString("QY  本日结存数量", "002410000003288", SubSystemType.GL));
            _itemDict.Add("QJF", ResManager.LoadKDString("QJF  收入数量", "002410000003289", SubSystemType.GL));
            _itemDict.Add("QDF", ResManager.LoadKDString("QDF 发出数量", "002410000003290", SubSystemType.GL));
            _itemDict.Add("C", ResManager.LoadKDString("C   期初余额", "002410000003291", SubSystemType.GL));
            _itemDict.Add("Y", ResManager.LoadKDString("Y   本日余额", "002410000003292", SubSystemType.GL));
            // The stored Value is the fixed code, while only the Caption comes from the resource
            // loader.
            foreach (var item in _itemDict)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Value = item.Key;
                enumItem.Caption = new LocaleValue(item.Value);
                this.Items.Add(enumItem);
            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                return "JF";
            }
        }
    }
}
