// Stand-in for FarPoint Spread's cell-type designer namespace. The program only imports it (in a
// form's designer file) and uses none of its types, so it holds only this internal marker.
namespace FarPoint.Win.Spread.CellType.Design
{
	internal static class DesignNamespace
	{
	}
}
