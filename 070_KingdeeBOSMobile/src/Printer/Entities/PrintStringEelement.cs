/*
 * Text print element. It takes its Value from the constructor, reports its name as "str" and
 * exposes a lazily created PrintStringFormat.
 */
using Kingdee.BOS.Mobile.Printer.Common;

namespace Kingdee.BOS.Mobile.Printer.Entities
{
    public class PrintStringEelement : PrintElementBase
    {
        /// <summary>
        /// A separate format field: the Format below hides the base one rather than overriding it.
        /// </summary>
        private IPrintFormat _format = null;

        public PrintStringEelement(string str)
        {
            Value = str;
        }

        public virtual PrintStringFormat Format
        {
            get
            {
                // Created on first read. Because the setter only accepts a PrintStringFormat or
                // null, the as cast returns the stored object.
                if (_format == null)
                { _format = new PrintStringFormat(); }
                return _format as PrintStringFormat;
            }
            set
            {
                _format = value;
            }
        }

        /// <summary>
        /// Always "str". The inherited setter still stores a value, but this getter ignores it.
        /// </summary>
        public override string Name
        {
            get
            {
                return "str";
            }
        }
    }
}
