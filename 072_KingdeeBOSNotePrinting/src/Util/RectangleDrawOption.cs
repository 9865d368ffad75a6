
/*
 * Rectangle draw modes numbered from None at 0 through PrecentFill at 4.
 */
namespace Kingdee.BOS.NotePrinting.Util
{
	internal enum RectangleDrawOption { None = 0, Normal, SelfMerge, AutoFill, PrecentFill }
}
