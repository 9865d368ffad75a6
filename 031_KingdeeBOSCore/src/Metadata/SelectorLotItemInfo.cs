/*
 * Lot-number selector item; both constructors pass straight to SelectorBDItemInfo and add no
 * behaviour.
 */
namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 批号字段对象
    /// 
    /// 支持的格式：任意
    /// </summary>
    public class SelectorLotItemInfo : SelectorBDItemInfo
    {
        public SelectorLotItemInfo(string key) : base(key)
        {
        }

        public SelectorLotItemInfo() : base()
        {
        }
    }
}
