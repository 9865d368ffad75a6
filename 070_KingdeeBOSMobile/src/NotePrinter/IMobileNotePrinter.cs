/*
 * Enumerations for the note printer: horizontal alignment, drawable element kinds and rotation.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    /// <summary>
    /// 解析后的水平对齐方式，方便注释和调试
    /// </summary>
    public enum HorizontalAlignmentType
    {
        left = 0,
        center,
        right
    }

    /// <summary>
    /// 支持的元素类型
    /// </summary>
    public enum NotePrintElementType
    {
        text = 0,
        /// <summary>
        /// Kinds other than text are single-bit values, so they can be tested as flags; text is 0.
        /// </summary>
        box = 0x0001,
        circle = 0x0002,
        diagonal = 0x0004,
        oval = 0x0008,
        barcode = 0x0020,
        image = 0x0040
    }


	/// <summary>
	/// 旋转的方向
	/// </summary>
	public enum OrientationType
	{
		/// <summary>
		/// Each value equals its rotation in degrees.
		/// </summary>
		Rotate0 = 0,
		Rotate90 = 90,
		Rotate180 = 180,
		Rotate270 = 270
	}
}
