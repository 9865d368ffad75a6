/*
 * Offers a combo of four report cycles whose items use the same loaded text for both Value and
 * Caption.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 报表周期
    /// </summary>
    public class ReportCyclePropertyDesc : ComboxPropertyDesc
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
            // Key and caption come from the same resource call, so the stored Value is the loaded
            // text itself, not a fixed code, and it depends on what the resource loader returns
            // when this runs.
            _itemDict.Add(ResManager.LoadKDString("月报", "002410030020856", SubSystemType.GL), ResManager.LoadKDString("月报", "002410030020856", SubSystemType.GL));
            _itemDict.Add(ResManager.LoadKDString("季报", "002410030020857", SubSystemType.GL), ResManager.LoadKDString("季报", "002410030020857", SubSystemType.GL));
            _itemDict.Add(ResManager.LoadKDString("半年报", "002410030020858", SubSystemType.GL), ResManager.LoadKDString("半年报", "002410030020858", SubSystemType.GL));
            _itemDict.Add(ResManager.LoadKDString("年报", "002410030020859", SubSystemType.GL), ResManager.LoadKDString("年报", "002410030020859", SubSystemType.GL));
            // With no DefaultValue override in this class, the default is whatever
            // ComboxPropertyDesc provides.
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
