/*
 * Defines compass directions as bit flags with one shared object per name, lookup by name, and a
 * test for each cardinal bit. Combined directions are sums of two bits, and Left, Top, Right and
 * Bottom alias West, North, East and South. A static constructor fills the name table that parse
 * uses. Only the private constructor creates instances, so the static fields are the whole set and
 * can be compared by reference.
 */
using System;
using System.Collections;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// 方向修饰器
    /// 
    /// @since   2.1.30
    /// </summary>
    public class Dir
    {
        /// <value> 表示东的常量</value>
        public const int East = 0x0001;

        /// <value> 表示南的常量</value>
        public const int South = 0x0002;

        /// <value> 表示西的常量</value>
        public const int West = 0x0004;

        /// <value> 表示北的常量</value>
        public const int North = 0x0008;

        /// <value> 表示东南的常量</value>
        public const int EastSouth = 3;

        /// <value> 表示东北的常量</value>
        public const int EastNorth = 9;

        /// <value> 表示西南的常量</value>
        public const int WestSouth = 6;

        /// <value> 表示西北的常量</value>
        public const int WestNorth = 12;

        /// <value> 表示左的常量，与西相同</value>
        public const int Left = West;

        /// <value> 表示上的常量，与北相同</value>
        public const int Top = North;

        /// <value> 表示右的常量，与东相同</value>
        public const int Right = East;

        /// <value> 表示下的常量，与南相同</value>
        public const int Bottom = South;

        /// <value> 表示东的方向</value>
        public static Dir EAST = new Dir(Dir.East, "east");

        /// <value> 表示南的方向</value>
        public static Dir SOUTH = new Dir(Dir.South, "south");

        /// <value> 表示西的方向</value>
        public static Dir WEST = new Dir(Dir.West, "west");

        /// <value> 表示北的方向</value>
        public static Dir NORTH = new Dir(Dir.North, "north");

        /// <value> 表示东南的的方向</value>
        public static Dir EASTSOUTH = new Dir(Dir.EastSouth, "eastsouth");

        /// <value> 表示东北的的方向</value>
        public static Dir EASTNORTH = new Dir(Dir.EastNorth, "eastnorth");

        /// <value> 表示西南的方向</value>
        public static Dir WESTSOUTH = new Dir(Dir.WestSouth, "westsouth");

        /// <value> 表示西北的方向</value>
        public static Dir WESTNORTH = new Dir(Dir.WestNorth, "westnorth");

        /// <value> 左的方向，与西方向相同</value>
        public static Dir LEFT = WEST;

        /// <value> 上的方向，与北方向相同</value>
        public static Dir TOP = NORTH;

        /// <value> 右的方向，与东方向相同</value>
        public static Dir RIGHT = EAST;

        /// <value> 下的方向，与南方向相同</value>
        public static Dir BOTTOM = SOUTH;

        /// <summary>
        /// Maps each of the eight lowercase names to its Dir; the aliases LEFT, TOP, RIGHT and
        /// BOTTOM have no entries of their own.
        /// </summary>
        private static Hashtable _map;   //key:String  value:Dir
        private int _index;
        private String _name;

        /// <summary>
        /// Lookup ignores case through ToLowerInvariant. Any name not in the table, such as 'left'
        /// or 'up', returns EAST, and a null argument throws NullReferenceException.
        /// </summary>
        public static Dir parse(String dir)
        {
            object obj = Dir._map[dir.ToLowerInvariant()];
            if (obj == null) return Dir.EAST;
            return (Dir)obj;
        }

        /// <summary>
        /// Static field initialisers run before this body, so EAST through WESTNORTH already exist
        /// when the table is filled; Hashtable.Add would throw on a repeated name.
        /// </summary>
        static Dir()
        {
            Dir._map = new Hashtable();
            Dir._map.Add(Dir.EAST.getName(), Dir.EAST);
            Dir._map.Add(Dir.SOUTH.getName(), Dir.SOUTH);
            Dir._map.Add(Dir.WEST.getName(), Dir.WEST);
            Dir._map.Add(Dir.NORTH.getName(), Dir.NORTH);
            Dir._map.Add(Dir.EASTSOUTH.getName(), Dir.EASTSOUTH);
            Dir._map.Add(Dir.EASTNORTH.getName(), Dir.EASTNORTH);
            Dir._map.Add(Dir.WESTSOUTH.getName(), Dir.WESTSOUTH);
            Dir._map.Add(Dir.WESTNORTH.getName(), Dir.WESTNORTH);
        }

        private Dir(int index, String name)
        {
            this._index = index;
            this._name = name;
        }

        public int getIndex()
        {
            return this._index;
        }

        public String getName()
        {
            return this._name;
        }

        /// @return String
        public String toString()
        {
            // Returns the lowercase name; this is a plain method, not an override of
            // Object.ToString, so string formatting of a Dir does not call it.
            return this._name;
        }

        /// <summary>
        /// 返回该方向是否为东
        /// @return 该方向包含东时返回true，否则返回false
        /// </summary>
        public Boolean isEast()
        {
            // Tests a single bit, so combined directions answer for each part: EASTSOUTH (3 = 1 |
            // 2) is true here and for isSouth.
            return (this._index & Dir.East) != 0;
        }

        /// <summary>
        /// 返回该方向是否为西
        /// @return 该方向包含西时返回true，否则返回false
        /// </summary>
        public Boolean isWest()
        {
            // WESTNORTH (12 = 4 | 8) is true here and for isNorth.
            return (this._index & Dir.West) != 0;
        }

        /// <summary>
        /// 返回该方向是否为北
        /// @return 该方向包含北时返回true，否则返回false
        /// </summary>
        public Boolean isNorth()
        {
            // EASTNORTH (9 = 1 | 8) and WESTNORTH both pass this test.
            return (this._index & Dir.North) != 0;
        }

        /// <summary>
        /// 返回该方向是否为南
        /// @return 该方向包含南时返回true，否则返回false
        /// </summary>
        public Boolean isSouth()
        {
            // EASTSOUTH and WESTSOUTH (6 = 2 | 4) both pass this test.
            return (this._index & Dir.South) != 0;
        }
    }
}
