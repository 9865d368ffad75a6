using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// Base reader for alert-message variables. Subclasses usually override only TryGetDisplay,
    /// TryGet or GetFormatDisplayValue; the public Get/TryGet entry points route through them.
    /// </summary>
    public abstract class AbstractVariableReader : IVariableReader
    {

        /// <summary>
        /// Null until SetLCID is called. BillStatusVariableReader checks HasValue to tell an
        /// explicit locale from the default, so LCID is not interchangeable with this field.
        /// </summary>
        protected int? _lcid;

        /// <summary>
        /// Get locale id (default: 2052(ChnGB))
        /// </summary>
        public virtual int LCID
        {
            // Falls back to 2052 while no locale has been set.
            get { return _lcid ?? 2052; }
        }

        /// <summary>
        /// Set locale id.
        /// </summary>
        /// <param name="lcid"></param>
        public virtual void SetLCID(int lcid = 2052)
        {
            _lcid = lcid;
        }

        /// <summary>
        /// Get display value.
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <param name="val">Display value</param>
        /// <returns>判断 是否找到 变量 值</returns>
        public virtual bool TryGetDisplayValue(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            return TryGetDisplay(warnRowData, wsField, out val);
        }

        /// <summary>
        /// Get display value.
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <returns>Display value, if failed return false?</returns>
        public virtual object GetDisplayValue(WarnRowData warnRowData, WarnVariableField wsField)
        {
            // On failure this returns the boolean false rather than null. A caller cannot tell a
            // missing field from a stored value of false.
            object val = null;
            if (TryGetDisplayValue(warnRowData, wsField, out val))
            {
                return val;
            }
            // A found-but-null value returns null; only a missing field returns false.
            return false;
        }

        /// <summary>
        ///  Get value.
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <param name="val">Value</param>
        /// <returns></returns>
        public virtual bool TryGetValue(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            return TryGet(warnRowData, wsField, out val);
        }

        /// <summary>
        /// Get value.
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <returns>Value, if failed return false?</returns>
        public virtual object GetValue(WarnRowData warnRowData, WarnVariableField wsField)
        {
            object val = null;
            if (TryGetValue(warnRowData, wsField, out val))
            {
                return val;
            }
            return false;
        }

        /// <summary>
        /// In the WarnWarnRowData data row, get display value.
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected virtual bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            // Display lookup goes by the form field key. TryGet uses SelectFieldName instead, so
            // the two paths can read different columns.
            if (warnRowData.IsExistsField(wsField.FormField.Key))
            {
                val = warnRowData[wsField.FormField.Key];

                // Null is returned unformatted and still counts as found.
                if (val != null)
                {
                    val = GetFormatDisplayValue(wsField, val);
                }
                return true;
            }
            val = null;
            return false;
        }

        /// <summary>
        /// In the WarnWarnRowData data row, get data value.
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected virtual bool TryGet(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            // Raw value lookup: an existing column is found even when it holds null.
            var fieldName = wsField.SelectFieldName;

            if (warnRowData.IsExistsField(fieldName))
            {
                val = warnRowData[fieldName];
                return true;
            }
            val = null;
            return false;
        }

        /// <summary>
        /// Formatting displaying value
        /// </summary>
        /// <param name="wsField"></param>
        /// <param name="value">value</param>
        /// <returns>Format displaying value</returns>
        public virtual object GetFormatDisplayValue(WarnVariableField wsField, object value)
        {
            // Identity by default; subclasses override this to format numbers.
            return value;
        }
    }
}
