using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// Fill pattern of a cell interior. Old files store the pattern as its number (the order
    /// below), new ones by name.
    /// </summary>
    public class Pattern
    {
        public static Pattern None = new Pattern(0, "None");
        public static Pattern Solid = new Pattern(1, "Solid");
        public static Pattern Percent5 = new Pattern(2, "Percent5");

        private static Pattern[] _all = new Pattern[] { None, Solid, Percent5 };
        private int _value;
        private String _name;

        private Pattern(int value, String name)
        {
            this._value = value;
            this._name = name;
        }

        /// <summary>
        /// By name (case ignored), or by number when the text is one; unknown gives None.
        /// </summary>
        public static Pattern getPattern(String name)
        {
            if (String.IsNullOrEmpty(name)) return None;
            int n;
            if (Int32.TryParse(name, out n)) return getPattern(n);
            foreach (Pattern p in _all)
                if (String.Compare(p._name, name.Trim(), true) == 0) return p;
            return None;
        }

        public static Pattern getPattern(int value)
        {
            return (value >= 0 && value < _all.Length) ? _all[value] : None;
        }

        public int getValue()
        {
            return this._value;
        }

        public String getName()
        {
            return this._name;
        }

        public override String ToString()
        {
            return this._name;
        }
    }
}
