/*
 * Wraps a dialect item written between # marks and returns its text without the marks; an item
 * without a property name gets a generated F-prefixed one.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 方言字段。[#...#]
    /// 例如：[#valueA-valueB#]
    /// </summary>
    public class SelectorDialectItemInfo : SelectorItemInfo
    {
        public SelectorDialectItemInfo(string key) : base(key)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_propertyName))
            {
                this.PropertyName = string.Format("F{0}", Guid.NewGuid().ToString().Substring(0, 8));
            }
            // Trim removes # only at both ends, e.g. #a-b# becomes a-b; any inner # stays.
            this.Key = this.Key.Trim('#');
            this._propertyName = this.PropertyName.Trim('#');
        }

        public SelectorDialectItemInfo() : base()
        {
        }

        protected override bool IsSupport(string strSelItem)
        {
            return Regex_DialectString.IsMatch(strSelItem);
        }

        public string GetSelectString()
        {
            return Key.Trim('#');
        }
    }
}
