/*
 * String print format whose properties read and write fixed dictionary keys for alignment and text
 * styles. Each bool flag reads false when its key is absent and otherwise goes through
 * Convert.ToBoolean.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Printer.Common;
using System;

namespace Kingdee.BOS.Mobile.Printer.Entities
{
    public class PrintStringFormat : PrintFormatBase
    {
        public virtual string TextAlignment
        {
            get
            {
                // An absent key gives an empty string. A stored non-string value gives null
                // through the as cast.
                if (TryGetValue("TextAlignment", out object onj))
                {
                    return onj as string;
                }
                return "";
            }
            set
            {
                // The dictionary keys match the property names, so GetJSONObject emits them under
                // exactly these names.
                this["TextAlignment"] = value;
            }
        }
        /// <summary>
        /// 反白
        /// </summary>
        public virtual bool AntiWhite
        {
            get
            {
                // Reads false when unset. A stored "true" string reads true, and a value that
                // Convert.ToBoolean cannot handle throws.
                return TryGetValue("AntiWhite", out object onj) && Convert.ToBoolean(onj);
            }
            set
            {
                this["AntiWhite"] = value;
            }
        }

        /// <summary>
        /// 倍宽
        /// </summary>
        public virtual bool DoubleWidth
        {
            get
            {
                // Same read rule as the other flags. Only the "DoubleWidth" key is consulted.
                return TryGetValue("DoubleWidth", out object onj) && Convert.ToBoolean(onj);
            }
            set
            {
                this["DoubleWidth"] = value;
            }
        }

        /// <summary>
        /// Double height. It uses the same absent-means-false rule and its own "DoubleHeight" key.
        /// </summary>
        public virtual bool DoubleHeight
        {
            get
            {
                return TryGetValue("DoubleHeight", out object onj) && Convert.ToBoolean(onj);
            }
            set
            {
                this["DoubleHeight"] = value;
            }
        }

        /// <summary>
        /// 下划线
        /// </summary>
        public virtual bool Underline
        {
            get
            {
                // The underline flag, stored under "Underline". A missing key gives false.
                return TryGetValue("Underline", out object onj) && Convert.ToBoolean(onj);
            }
            set
            {
                this["Underline"] = value;
            }
        }

        /// <summary>
        /// 小号字体
        /// </summary>
        public virtual bool MinFont
        {
            get
            {
                // The small-font flag, stored under "MinFont". A missing key gives false.
                return TryGetValue("MinFont", out object onj) && Convert.ToBoolean(onj);
            }
            set
            {
                this["MinFont"] = value;
            }
        }

        /// <summary>
        /// 分隔线
        /// </summary>
        public virtual bool SplitLine
        {
            get
            {
                // The split-line flag, stored under "SplitLine". It is independent of the
                // per-column split-line array in PrintColumnsElement.
                return TryGetValue("SplitLine", out object onj) && Convert.ToBoolean(onj);
            }
            set
            {
                this["SplitLine"] = value;
            }
        }
    }
}
