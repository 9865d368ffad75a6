/*
 * Extends the warning variable field with a Name path and a display caption taken from the last
 * dot-separated segment of that path. Each constructor passes the field path, and optionally an id
 * and key, to the matching base constructor, then stores the name. FiledCaption derives its value
 * from Name on first read and caches it.
 */
using Kingdee.BOS.Core.Warn.Message;
using System;

namespace Kingdee.BOS.Core.Warn.LlightApp
{
    /// <summary>
    /// 预警变量字段属性。
    /// 
    /// </summary>
    public class WarnNameVariableField : WarnVariableField
    {

        #region ..Construct.

        /// <summary>
        /// 初始化预警变量字段。
        /// </summary>
        /// <param name="field">变理属性全路径。</param>
        /// <param name="name">变量名全路径</param>
        public WarnNameVariableField(string field, string name)
            : base(field)
        {
            this.Name = name;
        }

        public WarnNameVariableField(string id, string field, string name)
            : base(id, field)
        {
            this.Name = name;
        }

        public WarnNameVariableField(string id, string field, string key, string name)
            : base(id, field, key)
        {
            this.Name = name;
        }
        #endregion

        #region Properies.

        /// <summary>
        /// 属性全路径名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Caches the caption; Name can only be set in a constructor, so the cached value never
        /// goes stale.
        /// </summary>
        private string _filedCaption;
        /// <summary>
        /// 获取变量属性中文名。
        /// </summary>
        public string FiledCaption
        {
            get
            {
                // A null or empty Name yields an empty string, which is cached too, so later reads
                // skip the recomputation.
                if (_filedCaption == null)
                    this._filedCaption = GetFieldCaption(this.Name);
                return _filedCaption;
            }
        }

        /// <summary>
        /// Integer app type, set by callers and not used by this class.
        /// </summary>
        public int Apptype { get; set; }

        /// <summary>
        /// 获取变量属性名。
        /// </summary>
        /// <param name="name">变量属性全路径。</param>
        /// <returns>变量属性名。</returns>
        public string GetFieldCaption(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            // Braces and square brackets are trimmed only from the ends before splitting on '.'.
            // For example, "{[ORDER.CUSTOMER.NAME]}" becomes ORDER, CUSTOMER and NAME, and the
            // last segment, "NAME", is returned. A name without dots is returned whole.
            var ids = name.Trim(WarnVariableField.FormatChars).Split(WarnVariableField.SplitChar);
            return ids[ids.LongLength - 1];
        }
        #endregion
    }


}
