/*
 * Print element for one row of columns. It reuses the string element, names itself "cols" and adds
 * per-column text, maximum count, alignment and split-line arrays to its bound JSON. It also
 * offers static half-width and full-width character conversions.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Printer.Common;

namespace Kingdee.BOS.Mobile.Printer.Entities
{
    public class PrintColumnsElement : PrintStringEelement
    {
        public string[] Collumns;
        public int[] ColsMaxCount;
        public string[] ColsTextAlignment;
        public bool[] ColsSplitLine;
        /// <summary>
        /// Backs the Format property declared here, which hides the inherited one instead of
        /// overriding it.
        /// </summary>
        private IPrintFormat _format = null;

        public PrintColumnsElement(string[] strArray) : base("")
        {
            this.Collumns = strArray;
        }

        public virtual new PrintColumnsFormat Format
        {
            get
            {
                // The format is created on first read as a PrintColumnsFormat. Setting it to null
                // makes the next read create a new one.
                if (_format == null)
                { _format = new PrintColumnsFormat(); }
                return _format as PrintColumnsFormat;
            }
            set
            {
                _format = value;
            }
        }

        public override string Name
        {
            get
            {
                return "cols";
            }
        }

        /// <summary>
        /// Starts from the base JSON (name, type, value, optional style and format) and adds the
        /// column arrays. Columns is added only when non-null, while the other three are always
        /// put, even when null.
        /// </summary>
        public override JSONObject GetBindValue(PrintBindValueArgs arg)
        {
            JSONObject obj = base.GetBindValue(arg);
            if (Collumns != null)
                obj.Put("Columns", Collumns);
            obj.Put("ColumnMaxCount", ColsMaxCount);
            obj.Put("ColumnAlign", ColsTextAlignment);
            obj.Put("ColumnSplitLine", ColsSplitLine);
            return obj;
        }

        /// <summary>
        /// 转全角
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ToSBC(string input)
        {
            //半角转全角：
            char[] c = input.ToCharArray();
            // A null input throws on ToCharArray. Example: a space (32) becomes 12288 (U+3000, the
            // ideographic space).
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 32)
                {
                    c[i] = (char)12288;
                    continue;
                }
                // Every other char below 127 is shifted by 65248 (0xFEE0); for example, 'A' (65)
                // becomes 65313 (U+FF21, the full-width A). Chars from 127 up are left alone.
                if (c[i] < 127)
                    c[i] = (char)(c[i] + 65248);
            }
            return new string(c);
        }

        /// <summary>
        /// 转半角
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ToDBC(string input)
        {
            //全角转半角
            char[] c = input.ToCharArray();
            // Reverses ToSBC: 12288 turns back into a plain space.
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                // Only 65281 to 65374 map back, to 33 to 126 ('!' to '~'); for example, 65313
                // becomes 65 ('A'). All other chars are kept.
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }
    }
}
