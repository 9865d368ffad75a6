namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 基础资料文本字段（BaseDataTextField）的选择项：与基础资料选择项一样取引用属性（RefDynamicObjectType）
    /// </summary>
    public class SelectorBaseDataTextItemInfo : SelectorBDItemInfo
    {
        public SelectorBaseDataTextItemInfo(string key) : base(key)
        {
        }

        public SelectorBaseDataTextItemInfo() : base()
        {
        }
    }
}
