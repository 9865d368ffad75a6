/*
 * Holds one color keyword and turns it into a System.Drawing.Color. The constructor passes its
 * argument to ApplyCondition, which accepts it only if isColorCondition matches, and throws
 * otherwise. GetColor maps the stored keyword to a color, toString wraps it in brackets, and
 * GetCopy builds a new instance through the same constructor.
 */
using System;
using System.Drawing;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
	/// <summary>
	/// ColorCondition实现颜色格式化条件，证明给定的字符串是否为颜色条件。 条件格式由方括号（开，关）界定，条件内容可以是下列8种颜色字符串之一：黑、蓝、青、绿、洋红、红、白和黄。
	/// 例如："[BLACK], [BLUE], [CYAN], [GREEN], [MAGENTA], [RED], [WHITE], [YELLOW]"
	/// </summary>
	public class ColorCondition
	{
		/// <summary>
		/// 颜色
		/// </summary>
		private string _color;

        #region Public method

		/// <summary>
		/// 证明给定的字符串是否为颜色条件 
		/// </summary>
		/// <param name="condition">颜色字符串</param>
        /// <returns>true：符合颜色条件;false：不符合颜色条件</returns>
        public static bool isColorCondition(string condition)
        {
			// string.Equals is an exact, case-sensitive match: "red" passes, "Red" or "[red]"
			// fails. A null condition returns false.
			if ("black".Equals(condition) || "blue".Equals(condition) || "cyan".Equals(condition) || "green".Equals(condition) || "magenta".Equals(condition)
				|| "red".Equals(condition) || "white".Equals(condition) || "yellow".Equals(condition) || Symbols.RED1.Equals(condition))
                return true;
            return false;
        }
		/// <summary>
		/// new instance with the given color condition.构造方法
		/// </summary>
		/// <param name="condition">颜色字符串，例如"[BLACK]"</param>
        public ColorCondition(string condition)
        {
            // A rejected condition throws, with the condition text appended to the localized
            // message.
            if (!ApplyCondition(condition))
				throw new Exception(ResManager.LoadKDString("不能创建颜色条件: ", "002024030006217", SubSystemType.BOS) + condition);
        }
		/// <summary>
		/// 应用颜色条件
		/// </summary>
		/// <param name="condition">颜色条件</param>
        /// <returns>true：符合颜色条件;false：不符合颜色条件</returns>
        private bool ApplyCondition(string condition)
        {
            if (isColorCondition(condition))
            {
                // _color is set only after the check passes, so every constructed instance holds
                // an accepted keyword.
                _color = condition;
                return true;
            }
            return false;
        }
		/// <summary>
		/// 返回颜色。
		/// </summary>
		/// <returns>颜色</returns>
		public Color GetColor()
        {
			// "red" and Symbols.RED1 both map to Color.Red.
			if ("black".Equals(_color))
				return Color.Black;
			else if ("blue".Equals(_color))
				return Color.Blue;
			else if ("cyan".Equals(_color))
				return Color.Cyan;
			else if ("green".Equals(_color))
				return Color.Green;
			else if ("magenta".Equals(_color))
				return Color.Magenta;
			else if ("red".Equals(_color))
				return Color.Red;
			else if (Symbols.RED1.Equals(_color))
				return Color.Red;
			else if ("white".Equals(_color))
				return Color.White;
			else if ("yellow".Equals(_color))
				return Color.Yellow;
			else
				return Color.Empty;
        }

		/// <summary>
		/// 返回颜色条件字符串：例如"[BLACK]"
		/// </summary>
		/// <returns>字符串</returns>
		public string toString()
        {
            // A stored "red" yields "[red]".
            return new String('[', 1) + _color + ']';
        }
		/// <summary>
		/// 得到复制的对象
		/// </summary>
		/// <returns>复制对象</returns>
		public ColorCondition GetCopy()
		{
			// The copy goes back through the constructor and its check, which the stored keyword
			// already passed.
			return new ColorCondition(this._color);
		}
		#endregion
	}
}
