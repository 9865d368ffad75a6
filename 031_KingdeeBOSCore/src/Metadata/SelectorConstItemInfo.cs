/*
 * Describes a constant select item and infers its value type from the key text: decimal when it is
 * numeric, DateTime when it is a KSQL date literal, otherwise string. A key without a property
 * name gets a generated one.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 常量字段
    /// </summary>
    [System.Serializable]
    public class SelectorConstItemInfo : SelectorItemInfo
    {
        public SelectorConstItemInfo(string key) : base(key)
        {
            PropertyType = typeof(string);
            //判断是否为数字
            if (IsNumeric(Key))
            {
                PropertyType = typeof(decimal);
            }
            else if (IsKsqlDate(Key))
            {
                PropertyType = typeof(DateTime);
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_propertyName))
            {
                // The name is F followed by the first 8 characters of a new GUID, e.g. F3f2a9c1b.
                PropertyName = string.Format("F{0}", Guid.NewGuid().ToString().Substring(0, 8));
            }
        }

        public SelectorConstItemInfo() : base()
        {
        }

        protected override bool IsSupport(string strSelItem)
        {
            return Regex_ConstPattern.IsMatch(strSelItem) || Regex_DataValueConstPattern.IsMatch(strSelItem);
        }

        private bool IsNumeric(string strSelItem)
        {
            return Regex_DigitPattern.IsMatch(strSelItem);
        }

        private bool IsKsqlDate(string strSelItem)
        {
            return Regex_DataValueConstPattern.IsMatch(strSelItem);
        }

        /// <summary>
        /// 得到选择项的关键名(包含关联与引用关系)
        /// </summary>
        public override string GetSelectFieldKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// 常量属性类型
        /// </summary>
        public Type PropertyType { get; set; }
    }
}
