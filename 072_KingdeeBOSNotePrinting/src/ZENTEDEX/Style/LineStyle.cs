using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// Line weight kind of a border: none, single, double, triple, or a solid line of 4 to 10 units.
    /// The width is split into weightA (the half on the right/top side of the cell edge) and
    /// weightB (the half on the left/bottom side).
    /// </summary>
    public class LineStyle
    {
        public static LineStyle NULL_LINE = new LineStyle("Null", 0);
        public static LineStyle SINGLE_LINE = new LineStyle("Single", 1);
        public static LineStyle DOUBLE_LINE_A = new LineStyle("DoubleA", 2);
        public static LineStyle DOUBLE_LINE_B = new LineStyle("DoubleB", 2);
        public static LineStyle TRIGRAM_SOLID_LINE = new LineStyle("TrigramSolid", 3);
        public static LineStyle WIDTH4 = new LineStyle("Width4", 4);
        public static LineStyle WIDTH5 = new LineStyle("Width5", 5);
        public static LineStyle WIDTH6 = new LineStyle("Width6", 6);
        public static LineStyle WIDTH7 = new LineStyle("Width7", 7);
        public static LineStyle WIDTH8 = new LineStyle("Width8", 8);
        public static LineStyle WIDTH9 = new LineStyle("Width9", 9);
        public static LineStyle WIDTH10 = new LineStyle("Width10", 10);

        private static Hashtable _map;
        private String _name;
        private int _width;

        static LineStyle()
        {
            _map = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (LineStyle ls in new LineStyle[] { NULL_LINE, SINGLE_LINE, DOUBLE_LINE_A, DOUBLE_LINE_B, TRIGRAM_SOLID_LINE, WIDTH4, WIDTH5, WIDTH6, WIDTH7, WIDTH8, WIDTH9, WIDTH10 })
                _map[ls._name] = ls;
        }

        private LineStyle(String name, int width)
        {
            this._name = name;
            this._width = width;
        }

        /// <summary>
        /// By name as getName writes it (case ignored); an unknown or empty name gives NULL_LINE.
        /// </summary>
        public static LineStyle getLineStyle(String name)
        {
            if (String.IsNullOrEmpty(name)) return NULL_LINE;
            LineStyle ls = (LineStyle)_map[name.Trim()];
            return ls ?? NULL_LINE;
        }

        /// <summary>
        /// By the old width code: 0 none, 1 single, 2 double, 3 triple, 4..10 the solid widths;
        /// larger widths give WIDTH10, negative ones none.
        /// </summary>
        public static LineStyle getLineStyle(int width)
        {
            switch (width)
            {
                case 1: return SINGLE_LINE;
                case 2: return DOUBLE_LINE_A;
                case 3: return TRIGRAM_SOLID_LINE;
                case 4: return WIDTH4;
                case 5: return WIDTH5;
                case 6: return WIDTH6;
                case 7: return WIDTH7;
                case 8: return WIDTH8;
                case 9: return WIDTH9;
                default: return width >= 10 ? WIDTH10 : NULL_LINE;
            }
        }

        public static bool isNull(LineStyle ls)
        {
            return ls == null || ls == NULL_LINE;
        }

        public bool isNullBorder()
        {
            return this == NULL_LINE;
        }

        public String getName()
        {
            return this._name;
        }

        public int getWidth()
        {
            return this._width;
        }

        public int getWeightA()
        {
            return this._width - this._width / 2;
        }

        public int getWeightB()
        {
            return this._width / 2;
        }

        public override String ToString()
        {
            return this._name;
        }
    }
}
