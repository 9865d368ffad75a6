/*
 * Multi-select form of ComboField whose stored value is a comma-separated list of item values.
 * GetEnumLocaleValue and GetMulEnumItemName split the value on commas and look up each part with
 * ComboField's single-value lookup. They keep only the parts that yield a non-blank caption and
 * join those with commas. ElementType always reads 29. FunControl is filtered and then passed
 * through MustIncludeFunControl on every set, as in the image field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 多选下拉字段
    /// </summary>
    [Serializable]
    public class MulComboField : ComboField
    {
        /// <summary>
        /// Chains to the keyed constructor, not to ComboField(), so Editlen is not set to 36 here.
        /// </summary>
        public MulComboField() : this("") { }
        /// <summary>
        /// Starts at 61518 without going through the setter, while DefaultFunControl returns 62543.
        /// </summary>
        int _funControl = 61518;
        public MulComboField(string key)
            : base(key)
        {
            ElementType = 29;
        }

        #region 属性

        /// <summary>
        /// 标准控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(29)]
        public override int ElementType
        {
            get
            {
                // Always 29, whatever was assigned through the setter.
                return 29;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 多选字段长度
        /// </summary>
        [SimpleProperty]
        public override int Editlen { get; set; }
        #endregion

        #region 显示值和保存值转换处理
        /// <summary>
        /// 获取多选框的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override LocaleValue GetEnumLocaleValue(object value)
        {
            //value类型是s1,s2,s3...
            string lValue = (value == null || value is DBNull) ? "," : value.ToString();
            // Null or DBNull becomes ",", which splits into two empty parts, rather than passing
            // null to the lookup.
            string[] arrLV = lValue.Split(new char[] { ',' });
            LocaleValue currentValue = new LocaleValue();
            foreach (string lValue1 in arrLV)
            {
                // Calls ComboField's lookup, which trims and ignores case. Parts may therefore
                // carry spaces, as in "a, b".
                LocaleValue localeName1 = base.GetEnumLocaleValue(lValue1);

                if (!string.IsNullOrWhiteSpace((string)localeName1))
                {
                    currentValue.Merger(localeName1, ",", true);
                }
            }
            return currentValue;
        }

        public string GetMulEnumItemName(object value)
        {
            //value类型是s1,s2,s3...
            string lValue = (value == null || value is DBNull) ? "," : value.ToString();
            string[] arrLV = lValue.Split(new char[] { ',' });
            StringBuilder relValue = new StringBuilder();
            foreach (string lValue1 in arrLV)
            {
                // With items "a" (Alpha) and "b" (Beta), the input "a, b" gives "Alpha,Beta".
                // Parts whose name is blank are left out.
                var relValueTemp = GetEnumItemName(lValue1);

                if (!string.IsNullOrWhiteSpace(relValueTemp))
                {
                    relValue.Append(relValueTemp).Append(",");
                }
            }
            if (relValue.Length > 0)
            {
                // Drops the trailing comma the loop leaves. This is skipped when nothing matched,
                // so an empty string is returned.
                relValue.Remove(relValue.Length - 1, 1);
            }
            return relValue.ToString();
        }
        #region 控件JS属性编辑器FunControl属性处理

        /// <summary>
        /// 功能控制
        /// </summary>
        [SimpleProperty]
        [DefaultValue(61518)]
        public override int FunControl
        {
            get
            {
                return this._funControl;
            }
            set
            {
                // Filtering runs before MustIncludeFunControl, and the result of that second call
                // is what gets stored.
                this._funControl = FilterFunControl(value);
                this._funControl = MustIncludeFunControl(this._funControl);
            }
        }

        /// <summary>
        /// 默认状态字
        /// </summary>
        protected override int DefaultFunControl
        {
            get
            {
                return 62543;
            }
        }
        #endregion
        #endregion
    }
}
