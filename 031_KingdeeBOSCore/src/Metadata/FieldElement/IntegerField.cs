/*
 * Describes an integer field and checks values against its allowed range. GetMaxDataScope and
 * GetMinDataScope parse the DataScope text on first use into cached long bounds. When the text is
 * empty, the max or min keyword, or not a number, they fall back to fixed limits chosen by
 * FieldType. Changing DataScope clears both caches, so the next check parses again. CheckScope
 * tests values against those bounds, values are never rounded, and ValueEqual adds a numeric
 * comparison on top of the base equality.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm;
using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Log;
using Kingdee.BOS.DependencyInjection;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 整数类型字段的元数据对象
	/// </summary>
	[global::System.Serializable]
	public class IntegerField : DecimalField
	{
		/// <summary>
		/// Cached bounds; null means not yet computed since DataScope last changed.
		/// </summary>
		private long? _maxDataScope;
		private long? _minDataScope;

		/// <summary>
		/// 构造方法
		/// </summary>
		public IntegerField() : this("")
		{
		}
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="key"></param>
		public IntegerField(string key) : base(key)
		{
			// The three values match the DefaultValue attributes on the overriding properties, so
			// a new field starts at its declared defaults.
			this.ElementType = 3;
			this.FieldType = 56;
			this.IsUseRegion = false;
		}

        [DefaultValue(false)]
        [SimpleProperty]
        public override bool IsUseRegion
        {
            get { return base.IsUseRegion; }
            set { base.IsUseRegion = value; }
        }

        [DefaultValue(3)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        [DefaultValue(56)]
        [SimpleProperty]
        public override int FieldType
        {
            get { return base.FieldType; }
            set { base.FieldType = value; }
        }

        /// <summary>
        ///  扩大取值范围
        /// </summary>
        [SimpleProperty]
        public override string DataScope
        {
            get
            {
                return base.DataScope;
            }
            set
            {
                // The caches are cleared only when the text actually changes, so reassigning the
                // same DataScope keeps the parsed bounds.
                if (this.DataScope != value)
                {
                    // 重置默认扩大取值范围
                    this._maxDataScope = null;
                    this._minDataScope = null;
                }
                base.DataScope = value;
            }
        }

        public override Type GetPropertyType()
		{
			return typeof(long);
		}

		/// <summary>
		/// Returns true when the value lies outside the bounds, not when it is valid. Both bounds
		/// are computed on first use, and if both are 0 no range is enforced. Null counts as 0, and
		/// a non-null value must be a boxed long for the unboxing cast. Example: with bounds 1 and
		/// 100, both 0 and 101 return true, while 50 returns false.
		/// </summary>
		public override bool CheckScope(object value)
		{
			long maxValue = 0L;
			long minValue = 0L;
			if (this._maxDataScope == null)
			{
				this.GetMaxDataScope();
			}
			if (this._minDataScope == null)
			{
				this.GetMinDataScope();
			}
			if (this._maxDataScope != null)
			{
				maxValue = this._maxDataScope.Value;
			}
			if (this._minDataScope != null)
			{
				minValue = this._minDataScope.Value;
			}
			if (maxValue == 0L && minValue == 0L)
			{
				return false;
			}
			long longValue = 0L;
            if (value != null)
                longValue = (long)value;
			if (longValue < minValue || longValue > maxValue)
			{
				return true;
			}
			return false;

		}
		/// <summary>
		/// 获取最大数据范围
		/// </summary>
		/// <returns></returns>
		public override string GetMaxDataScope()
		{
			if (this._maxDataScope != null)
			{
				return this._maxDataScope.ToString();
			}
			// The text passed through StringUtils.GetString with 2 and a comma is cut at its first
			// ']'. Example: if that piece is "100]", 100 is cached.
			string scopeText = ObjectUtils.Object2String(this.DataScope);
			if (scopeText.Length > 0)
			{
				scopeText = StringUtils.GetString(scopeText, 2, ",");
				int index = scopeText.IndexOf("]");
				if (index >= 0)
				{
					scopeText = scopeText.Substring(0, index);
				}
			}
			// MARK：最大数据范围为文本值
			if (string.IsNullOrWhiteSpace(scopeText) || StringUtils.EqualsIgnoreCase(scopeText, Field.DATASCOPE_MAX))
            {
                this._maxDataScope = this.GetMaxValue();
            }
			else
			{
				// A trailing ')' or ']' is removed before parsing, so open and closed ends parse
				// the same.
				if (scopeText.EndsWith(")") || scopeText.EndsWith("]"))
				{
					scopeText = scopeText.Substring(0, scopeText.Length - 1);
				}
				long parsedValue;
				// Text that does not parse falls back to the FieldType limit instead of throwing.
				if (long.TryParse(scopeText, out parsedValue))
				{
					this._maxDataScope = new long?(parsedValue);
				}
				else
                {
                    this._maxDataScope = this.GetMaxValue();
                }
			}
			scopeText = this._maxDataScope.ToString();
			return scopeText;
        }

        /// <summary>
        /// 获取最大取值范围
        /// </summary>
        /// <returns></returns>
        private long GetMaxValue()
        {
            // Also writes the cache. FieldType 56, which the constructor sets, takes the last
            // branch and gives 2147483647.
            if (this.FieldType == 52)
            {
                this._maxDataScope = new long?(32767L);
            }
            else if (this.FieldType == 127)
            {
                this._maxDataScope = new long?(9223372036854775807L);
            }
            else
            {
                this._maxDataScope = new long?(2147483647L);
            }
            return this._maxDataScope.Value;
        }

        /// <summary>
        /// 获取最小数据范围
        /// </summary>
        /// <returns></returns>
        public override string GetMinDataScope()
		{
            if (this._minDataScope != null)
			{
				return this._minDataScope.ToString();
			}
			// The lower-bound text comes from the base class, and only a leading '(' or '[' is
			// stripped here. Example: "[5" becomes 5, while "" or the DATASCOPE_MIN keyword gives
			// the FieldType limit, -2147483648 for FieldType 56.
			string scopeText = base.GetMinDataScope();
			// MARK：最小数据范围为文本值
			if (string.IsNullOrWhiteSpace(scopeText) || StringUtils.EqualsIgnoreCase(scopeText, Field.DATASCOPE_MIN))
            {
                this._minDataScope = this.GetMinValue();
            }
            else
			{
				if (scopeText.StartsWith("(") || scopeText.StartsWith("["))
				{
					scopeText = scopeText.Substring(1, scopeText.Length - 1);
				}
				long parsedValue;
				if (long.TryParse(scopeText, out parsedValue))
				{
					this._minDataScope = new long?(parsedValue);
				}
				else
                {
                    this._minDataScope = this.GetMinValue();
                }
            }
			scopeText = this._minDataScope.ToString();
			return scopeText;
        }

        /// <summary>
        /// 获取最小取值范围
        /// </summary>
        /// <returns></returns>
        private long GetMinValue()
        {
            if (this.FieldType == 52)
            {
                this._minDataScope = new long?(-32768L);
            }
            else if (this.FieldType == 127)
            {
                this._minDataScope = new long?(-9223372036854775808L);
            }
            else
            {
                this._minDataScope = new long?(-2147483648L);
            }
            return this._minDataScope.Value;
        }

        public override string GetFieldLengthDescription()
		{
			// Fixed text, whatever the FieldType.
			return "4";
		}

		protected override object RoundValue(object value)
		{
			// Integers are passed through unchanged instead of going through the decimal rounding.
			return value;
		}

		public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
		{
			// When the base comparison fails and both values exist, the new value is parsed from
			// its text and compared through oldValue.Equals, which matches only when oldValue is a
			// boxed long. Example: new "5" against old 5L gives true; new "5.0" fails to parse and
			// gives false.
			bool result = base.ValueEqual(newValue, activeRow, out oldValue);
			if (result)
			{
				return true;
			}
			if (newValue != null && oldValue != null)
			{
				long newLongValue;
				if (!long.TryParse(newValue.ToString(), out newLongValue))
				{
					return false;
				}
				return oldValue.Equals(newLongValue);
			}
			return false;
		}
	}
}
