// Stand-in for Microsoft.Office.Core.MsoTriState, the Office tri-state flag that the PowerPoint
// interop calls take.
namespace Microsoft.Office.Core
{
	public enum MsoTriState
	{
		msoTriStateToggle = -3,
		msoTriStateMixed = -2,
		msoTrue = -1,
		msoFalse = 0,
		msoCTrue = 1
	}
}
