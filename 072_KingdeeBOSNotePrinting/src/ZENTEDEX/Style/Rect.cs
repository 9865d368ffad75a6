using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// Cell padding: left, top, right and bottom, written as "left,top,right,bottom".
    /// </summary>
    public class Rect
    {
        private int _left;
        private int _top;
        private int _right;
        private int _bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            this._left = left;
            this._top = top;
            this._right = right;
            this._bottom = bottom;
        }

        /// <summary>
        /// Reads "l,t,r,b" (spaces or commas); missing parts are 0.
        /// </summary>
        public static Rect valueOf(String str)
        {
            int[] v = new int[4];
            if (!String.IsNullOrEmpty(str))
            {
                String[] parts = str.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < parts.Length && i < 4; i++) v[i] = Int32.Parse(parts[i]);
            }
            return new Rect(v[0], v[1], v[2], v[3]);
        }

        public int getLeft() { return this._left; }

        public int getTop() { return this._top; }

        public int getRight() { return this._right; }

        public int getBottom() { return this._bottom; }

        /// <summary>
        /// The side that a single direction names (west/left, north/top, east/right, south/bottom);
        /// 0 for a corner direction.
        /// </summary>
        public int get(Dir dir)
        {
            switch (dir.getIndex())
            {
                case Dir.Left: return this._left;
                case Dir.Top: return this._top;
                case Dir.East: return this._right;
                case Dir.South: return this._bottom;
                default: return 0;
            }
        }

        public void set(Dir dir, int value)
        {
            switch (dir.getIndex())
            {
                case Dir.Left: this._left = value; break;
                case Dir.Top: this._top = value; break;
                case Dir.East: this._right = value; break;
                case Dir.South: this._bottom = value; break;
            }
        }

        public Rect getCopy()
        {
            return new Rect(this._left, this._top, this._right, this._bottom);
        }

        public override bool Equals(object obj)
        {
            Rect r = obj as Rect;
            return r != null && r._left == this._left && r._top == this._top && r._right == this._right && r._bottom == this._bottom;
        }

        public override int GetHashCode()
        {
            return ((this._left * 31 + this._top) * 31 + this._right) * 31 + this._bottom;
        }

        public override String ToString()
        {
            return this._left + "," + this._top + "," + this._right + "," + this._bottom;
        }
    }
}
