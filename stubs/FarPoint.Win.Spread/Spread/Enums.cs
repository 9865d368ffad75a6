// Stand-in for FarPoint Spread's small enumerations: print headers, non-empty search kinds, cell
// alignments and text orientation.
namespace FarPoint.Win.Spread
{
	public enum PrintHeader
	{
		Inherit,
		Show,
		Hide
	}

	/// <summary>What makes a row or column count as non-empty when searching for the last one.</summary>
	public enum NonEmptyItemFlag
	{
		Data,
		Style,
		Tag
	}

	public enum CellHorizontalAlignment
	{
		General,
		Left,
		Center,
		Right
	}

	public enum CellVerticalAlignment
	{
		General,
		Top,
		Center,
		Bottom
	}
}

namespace FarPoint.Win
{
	public enum TextOrientation
	{
		TextHorizontal,
		TextVertical,
		TextTopDown,
		TextBottomUp
	}
}
