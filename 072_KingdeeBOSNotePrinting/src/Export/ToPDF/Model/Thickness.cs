/*
 * Stores four edge lengths as doubles, built from one uniform value or four per-edge values and
 * adjustable through per-edge setters. DIPToPoint converts all four edges through the shared DPI
 * helper once per instance, guarded by a private flag. IsZero checks for an exact zero on every
 * edge.
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    /// <summary>
    /// 厚度
    /// </summary>
    internal class Thickness
    {
        /// <summary>
        /// 左厚度
        /// </summary>
        internal double Left { get; private set; }
        /// <summary>
        /// 顶部厚度
        /// </summary>
        internal double Top { get; private set; }
        /// <summary>
        /// 右厚度
        /// </summary>
        internal double Right { get; private set; }
        /// <summary>
        /// 底部厚度
        /// </summary>
        internal double Bottom { get; private set; }
        /// <summary>
        /// DPI转换标识
        /// 控制只转换一次
        /// </summary>
        private bool _dpiChange = false;
        /// <summary>
        /// 厚度
        /// </summary>
        /// <param name="uniformLength"></param>
        internal Thickness(float uniformLength)
        {
            // One value fills all edges: Thickness(2) gives Left, Top, Right and Bottom of 2.
            Bottom = Right = Top = Left = uniformLength;
        }
        /// <summary>
        /// 厚度
        /// </summary>
        /// <param name="left">左厚度</param>
        /// <param name="top">顶部厚度</param>
        /// <param name="right">右厚度</param>
        /// <param name="bottom">底部厚度</param>
        internal Thickness(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
        internal Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        internal void SetLeft(double left)
        {
            Left = left;
        }

        internal void SetTop(double top)
        {
            Top = top;
        }
        internal void SetRight(double right)
        {
            Right = right;
        }

        internal void SetBottom(double bottom)
        {
            Bottom = bottom;
        }

        public Thickness Clone()
        {
            // The copy gets the current numbers but a fresh, unset conversion flag, so calling
            // DIPToPoint on a clone of an already converted thickness converts it a second time.
            return new Thickness(Left, Top, Right, Bottom);
        }

        /// <summary>
        /// DIP转换成Point
        /// </summary>
        public void DIPToPoint()
        {
            // Later calls do nothing, and the flag is never cleared, so values written through the
            // setters after conversion are not converted.
            if (!_dpiChange)
            {
                _dpiChange = true;
                Left = Utils.GraphicsDpi.DIPToPoint(Left);
                Top = Utils.GraphicsDpi.DIPToPoint(Top);
                Right = Utils.GraphicsDpi.DIPToPoint(Right);
                Bottom = Utils.GraphicsDpi.DIPToPoint(Bottom);
            }
        }

        /// <summary>
        /// 是否全部为0
        /// </summary>
        /// <returns></returns>
        public bool IsZero()
        {
            // Uses exact comparison, so an edge of 0.0001 makes the result false.
            return Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
        }
    }
}
