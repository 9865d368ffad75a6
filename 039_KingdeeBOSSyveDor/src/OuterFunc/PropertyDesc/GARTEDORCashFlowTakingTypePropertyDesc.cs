/*
 * Offers a two-item combo of cash flow amount types, codes Z and Y. Each code is stored as an
 * EnumItem with the code as Value and the loaded text as Caption, and Y is the default.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class GARTEDORCashFlowTakingTypePropertyDesc : ComboxPropertyDesc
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
            _itemDict.Add("Z", ResManager.LoadKDString("Z   折合本位币金额", "002415030022512", SubSystemType.GL));
            _itemDict.Add("Y", ResManager.LoadKDString("Y   原币金额", "002415030022513", SubSystemType.GL));
          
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
                // Matches the Y key added above, so a new element starts on that item.
                return "Y";
            }
        }
    }
}
