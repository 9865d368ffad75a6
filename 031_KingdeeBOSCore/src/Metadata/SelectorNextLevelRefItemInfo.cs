/*
 * Reference-property selector item whose key constructor turns DspNumber4Third on, so the number
 * is shown by default.
 */
using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 引用实体属性字段
    /// 
    /// 例如：税组合.上级税目.Number 引用实体属性字段
    /// </summary>
    [Serializable]
    public class SelectorNextLevelRefItemInfo : SelectorRefItemInfo
    {
        public SelectorNextLevelRefItemInfo(string key) : base(key)
        {
            DspNumber4Third = true;//默认为要显示编号
        }
    }
}
