/*
 * Describes one warning variable by a dot-separated path such as "{SUM.ENTITY.FIELD}". On first
 * read, and cached after that, it derives whether the path begins with COUNT, SUM or GROUP, the
 * source ids before the last segment, and the last segment as the field name. The string
 * constructors store the path in upper case and mark the variable as normal. The Field-based
 * constructor builds the path from the form field's entity key and key and fills the id, key and
 * select name from it. SelectFieldName falls back from an explicit value to the form field's key
 * and then to the derived field name.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 预警变量字段。
    /// </summary>
    public class WarnVariableField
    {
        /// <summary>
        /// Lazily filled caches for FieldName, FromIds and an explicitly set SelectFieldName; Field
        /// has a private setter, so cached values stay valid.
        /// </summary>
        private string _fieldName;
        private string[] _fromIds;
        private string _selectfieldname;
        #region ..Construct.

        /// <summary>
        /// 初始化预警变量字段。
        /// </summary>
        /// <param name="id">变量Id。</param>
        /// <param name="field">变量属性全路径。</param>
        public WarnVariableField(string id, string field)
            : this(field)
        {

            // Chaining to the single-path constructor first sets the normal variable type and the
            // upper-cased path before the id is stored.
            this.Id = id;
        }

        /// <summary>
        /// 初始化预警变量字段。
        /// </summary>
        /// <param name="id">变量</param>
        /// <param name="field">变理属性全路径。</param>
        public WarnVariableField(string id, string field, string key)
       : this(field)
        {

            this.Id = id;
            this.Key = key;
        }

        /// <summary>
        /// 初始化预警变量字段。
        /// </summary>
        /// <param name="field">变理属性全路径。</param>
        public WarnVariableField(string field)
        {
            //平常的数据类型。
            this.WarnVariableType = WarnVariableType.Nomal;

            // The path is upper-cased so the COUNT, SUM and GROUP checks and comparisons against
            // FieldKeys see one case; a null path leaves Field null, and the derived properties
            // then return false or empty results.
            if (field != null)
                this.Field = field.ToUpperInvariant();

        }

        /// <summary>
        /// 初始化预警变量字段。
        /// </summary>
        /// <param name="formField">变理属性，字段。</param>
        public WarnVariableField(Field formField)
        {
            if (formField == null) { throw new ArgumentNullException(""); }
            this.Id = formField.Id;
            FormField = formField;
            // This path is not upper-cased, and WarnVariableType is not set here, so it keeps the
            // enum's default value.
            this.Field = string.Format("{0}.{1}", formField.EntityKey, formField.Key);
            SelectFieldName = formField.PropertyName;
            Key = formField.Key;
        }

        #endregion

        #region Properies.

        /// <summary>
        /// Null means not yet computed; each flag is evaluated once from Field and then reused.
        /// </summary>
        private bool? _isCount = null;

        private bool? _isSum = null;
        private bool? _isGroup = null;

        /// <summary>
        /// 获取变量Id或记录Id。
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// 获取是否是Count属性。
        /// </summary>
        public bool IsCount
        {
            get
            {
                if (_isCount == null)
                    this._isCount = IsContainsCountKey(this.Field);
                return (bool)this._isCount;
            }
        }

        /// <summary>
        /// 是否是Sum属性。
        /// </summary>
        public bool IsSum
        {
            get
            {
                if (this._isSum == null)
                    this._isSum = IsContainsSumKey(this.Field);
                return (bool)this._isSum;
            }
        }

        /// <summary>
        /// 是否是Group属性。
        /// </summary>
        public bool IsGroup
        {
            get
            {
                if (this._isGroup == null)
                    this._isGroup = IsContainsGroupKey(this.Field);
                return (bool)this._isGroup;
            }
        }

        /// <summary>
        /// 获取是否是基础字段。
        /// </summary>
        public bool IsBaseFiled { get; set; }

        /// <summary>
        /// 获取字段KEY。
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 获取字段名。
        /// </summary>
        public string FieldName
        {
            get
            {
                if (_fieldName == null)
                    this._fieldName = GetFieldName(this.Field);
                return _fieldName;
            }

        }

        /// <summary>
        /// 获取变量属性全路径。
        /// </summary>
        public string Field { get; private set; }

        /// <summary>
        /// 获取变量属性来自的Ids。
        /// </summary>
        public string[] FromIds
        {
            get
            {
                if (_fromIds == null)
                    this._fromIds = GetFromIds(this.Field);
                return _fromIds;
            }

        }

        /// <summary>
        /// 获取预警变量字段的数据类型。
        /// </summary>
        public WarnVariableType WarnVariableType { get; set; }

        /// <summary>
        /// 获取或设置预警变量值。
        /// </summary>
        public WarnMessageVeriable MessageVeriable { get; set; }

        #endregion

        /// <summary>
        /// 判断是否包含COUNT的字段。
        /// </summary>
        /// <param name="field">字段。</param>
        /// <returns>是否包含COUNT的字段。</returns>
        public bool IsContainsCountKey(string field)
        {
            return IsContainsKey(field, "COUNT");
        }

        /// <summary>
        /// 判断是否包含Sum的字段。
        /// </summary>
        /// <param name="field">字段。</param>
        /// <returns>是否包含Sum的字段。</returns>
        public bool IsContainsSumKey(string field)
        {
            return IsContainsKey(field, "SUM");
        }

        /// <summary>
        /// 判断是否包含Group的字段。
        /// </summary>
        /// <param name="field">字段。</param>
        /// <returns>是否包含Group的字段。</returns>
        public bool IsContainsGroupKey(string field)
        {
            return IsContainsKey(field, "GROUP");
        }

        private bool IsContainsKey(string field, string key)
        {
            if (string.IsNullOrEmpty(field))
                return false;
            // Trims braces and brackets from the ends, upper-cases the result and tests the
            // prefix. For example, "{COUNT.FBILLNO}" becomes "COUNT.FBILLNO" and matches COUNT.
            // This is a plain prefix test on the whole string, not a comparison of the first
            // segment.
            return field.Trim(FormatChars).ToUpperInvariant().StartsWith(key);
        }

        /// <summary>
        /// Upper-case aggregate markers that GetFromIds and GetTrimKey drop from a path.
        /// </summary>
        static readonly string[] FieldKeys = new string[] { "COUNT", "SUM", "GROUP" };
        internal static readonly char SplitChar = '.';
        /// <summary>
        /// Characters trimmed only from the ends of a path before it is split on SplitChar.
        /// </summary>
        internal static readonly char[] FormatChars = new char[] { '{', '}', '[', ']' };
        /// <summary>
        /// 获取变量属性全路径。
        /// </summary>
        /// <param name="field">变量属性全路径。</param>
        /// <returns>变量属性来自的Ids。</returns>
        public string[] GetFromIds(string field)
        {
            if (string.IsNullOrEmpty(field))
                return new string[0];
            // The last segment is the field itself and is left out of the loop. Segments matching
            // FieldKeys after upper-casing are dropped, but the kept ones retain their original
            // case. For example, "{SUM.T_ORDER.FAMOUNT}" gives just "T_ORDER".
            var ids = field.Trim(FormatChars).Split(SplitChar);
            List<string> ids2 = new List<string>();
            for (var i = 0; i < ids.Length - 1; i++)
            {
                var j = ids[i].ToUpperInvariant();
                if (!FieldKeys.Contains(j))
                {
                    ids2.Add(ids[i]);
                }
            }
            return ids2.ToArray();
        }

        /// <summary>
        /// Unlike GetFromIds, this does not trim format characters, keeps the last segment and
        /// compares case-sensitively. For example, "SUM.A.B" gives "A.B", while "sum.A.B" is
        /// returned unchanged. A null string throws on Split.
        /// </summary>
        public string GetTrimKey(string str)
        {
            List<string> ids2 = new List<string>();
            var ids = str.Split(SplitChar);
            foreach (var i in ids)
            {
                if (!FieldKeys.Contains(i))
                {
                    ids2.Add(i);
                }
            }
            return string.Join(".", ids2);
        }



        /// <summary>
        /// 获取变量属性名。
        /// </summary>
        /// <param name="field">变量属性全路径。</param>
        /// <returns>变量属性名。</returns>
        public string GetFieldName(string field)
        {
            if (string.IsNullOrEmpty(field))
                return string.Empty;
            // Returns the last dot-separated segment after trimming, so "{ORDER.FAMOUNT}" gives
            // "FAMOUNT" and a path without dots is returned whole.
            var ids = field.Trim(FormatChars).Split(SplitChar);
            return ids[ids.LongLength - 1];
        }

        public Kingdee.BOS.Core.Metadata.FieldElement.Field FormField { get; set; }

        public string SelectFieldName
        {
            get
            {
                // Resolution order is an explicitly set value, then the form field's key, then the
                // field name derived from the path; assigning null restores the fallback.
                if (_selectfieldname != null)
                    return _selectfieldname;
                if (FormField != null)
                    return FormField.Key;
                return FieldName;
            }
            set
            {
                _selectfieldname = value;
            }

        }
    }
}
