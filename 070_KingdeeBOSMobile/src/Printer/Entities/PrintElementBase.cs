/*
 * Base print element. It holds a type, name, value, style and lazily created format, and
 * serialises them into one JSONObject for binding.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Printer.Common;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mobile.Printer.Entities
{
    public class PrintElementBase : IPrintElement
    {
        private IPrintFormat _format = null;

        public PrintElementBase()
        {
            // Type defaults to Body, and subclasses can override the virtual property.
            Type = PrintElementType.Body;
        }

        public virtual PrintElementType Type
        {
            get;
            set;
        }

        public virtual string Name
        {
            get;
            set;
        }

        public virtual string Value
        {
            get;
            set;
        }

        public virtual string Style
        {
            get;
            set;
        }

        public virtual IPrintFormat Format
        {
            get
            {
                // The format is created on first read as a plain PrintFormatBase. Assigning null
                // makes the next read create a new one.
                if (_format == null)
                { _format = new PrintFormatBase(); }
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        /// <summary>
        /// Builds the JSON with name, type and value always present, even when null.
        /// </summary>
        public virtual JSONObject GetBindValue(PrintBindValueArgs arg)
        {
            JSONObject obj = new JSONObject();
            obj.Put("name", this.Name);
            obj.Put("type", this.Type);
            obj.Put("value", this.Value);
            // The style key is written only when Style is non-null and non-empty.
            if (!ObjectUtils.IsNullOrEmpty(this.Style))
            {
                obj.Put("style", this.Style);
            }
            // The format is nested as its own JSONObject, built from whatever entries the format
            // holds.
            obj.Put("format", this.Format.GetJSONObject());
            return obj;
        }
    }
}
