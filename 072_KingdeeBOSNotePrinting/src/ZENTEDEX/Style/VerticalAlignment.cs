using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// Vertical alignment of cell text; written and read as "top", "middle" or "bottom".
    /// </summary>
    public class VerticalAlignment
    {
        public static VerticalAlignment TOP = new VerticalAlignment(0, "top");
        public static VerticalAlignment MIDDLE = new VerticalAlignment(1, "middle");
        public static VerticalAlignment BOTTOM = new VerticalAlignment(2, "bottom");

        private int _value;
        private String _name;

        private VerticalAlignment(int value, String name)
        {
            this._value = value;
            this._name = name;
        }

        /// <summary>
        /// Case ignored; "center" counts as middle; null or an unknown name gives TOP.
        /// </summary>
        public static VerticalAlignment getAlignment(String str)
        {
            if (String.Compare(str, "middle", true) == 0 || String.Compare(str, "center", true) == 0) return MIDDLE;
            if (String.Compare(str, "bottom", true) == 0) return BOTTOM;
            return TOP;
        }

        public static VerticalAlignment getAlignment(int i)
        {
            switch (i)
            {
                case 1: return MIDDLE;
                case 2: return BOTTOM;
                default: return TOP;
            }
        }

        public int getValue()
        {
            return this._value;
        }

        public override String ToString()
        {
            return this._name;
        }
    }
}
