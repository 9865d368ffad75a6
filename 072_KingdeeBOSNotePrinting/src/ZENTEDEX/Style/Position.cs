using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// Border position of a cell: the four sides, the two diagonals and the inner lines of a range.
    /// The index selects the border attribute slots in ShareStyleAttributes.
    /// </summary>
    public class Position
    {
        public const int IDX_LEFT = 0;
        public const int IDX_TOP = 1;
        public const int IDX_RIGHT = 2;
        public const int IDX_BOTTOM = 3;
        public const int IDX_DIAGONALLEFT = 4;
        public const int IDX_DIAGONALRIGHT = 5;
        public const int IDX_INNER_H = 6;
        public const int IDX_INNER_V = 7;

        public static Position LEFT = new Position(IDX_LEFT, "left");
        public static Position TOP = new Position(IDX_TOP, "top");
        public static Position RIGHT = new Position(IDX_RIGHT, "right");
        public static Position BOTTOM = new Position(IDX_BOTTOM, "bottom");
        public static Position DIAGONALLEFT = new Position(IDX_DIAGONALLEFT, "diagonalLeft");
        public static Position DIAGONALRIGHT = new Position(IDX_DIAGONALRIGHT, "diagonalRight");
        public static Position INNER_H = new Position(IDX_INNER_H, "innerH");
        public static Position INNER_V = new Position(IDX_INNER_V, "innerV");

        private static Hashtable _map;
        private int _index;
        private String _name;

        static Position()
        {
            _map = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (Position p in new Position[] { LEFT, TOP, RIGHT, BOTTOM, DIAGONALLEFT, DIAGONALRIGHT, INNER_H, INNER_V })
                _map[p._name] = p;
        }

        private Position(int index, String name)
        {
            this._index = index;
            this._name = name;
        }

        /// <summary>
        /// Reads a name written by getName (case ignored). An unknown name throws.
        /// </summary>
        public static Position Parse(String name)
        {
            Position p = (Position)_map[name.Trim()];
            if (p == null) throw new ArgumentException("Unknown border position: " + name);
            return p;
        }

        public int getIndex()
        {
            return this._index;
        }

        public String getName()
        {
            return this._name;
        }

        public String toString()
        {
            return this._name;
        }

        public override String ToString()
        {
            return this._name;
        }
    }
}
