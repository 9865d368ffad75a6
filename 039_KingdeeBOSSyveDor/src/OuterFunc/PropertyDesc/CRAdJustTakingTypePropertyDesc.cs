/*
 * Offers a two-item combo of adjustment taking types, codes B and A. Each code is stored as an
 * EnumItem with the code as Value and the loaded text as Caption, and B is the default.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CRAdJustTakingTypePropertyDesc : ComboxPropertyDesc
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
            // Codes are dictionary keys, so each must be unique; Dictionary.Add throws on a
            // repeat.
            _itemDict.Add("B", ResManager.LoadKDString("B   调整前", "002415030022514", SubSystemType.GL));
            _itemDict.Add("A", ResManager.LoadKDString("A   调整后", "002415030022515", SubSystemType.GL));
          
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
                // Matches the B key added above, so a new element starts on that item.
                return "B";
            }
        }
    }
}
