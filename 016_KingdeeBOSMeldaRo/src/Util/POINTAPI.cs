/*
 * Screen point that Tools.GetCursorPos fills by reference, x then y.
 */
namespace Kingdee.BOS.MeldaRo.Util
{
    public struct POINTAPI
    {
        public int x;
        public int y;
    }
}
