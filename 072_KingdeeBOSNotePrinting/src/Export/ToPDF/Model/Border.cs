/*
 * Describes one rectangular region of the layout: its position and size in DIP, border brush,
 * style names and an optional image or text block. The drawing classes read Left, Top, Width and
 * Height, add the page offset and convert the result with GraphicsDpi.
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    /// <summary>
    /// 边框
    /// </summary>
    internal class Border
    {
        /// <summary>
        /// 样式
        /// </summary>
        public string StrStyle { get; set; }

        /// <summary>
        /// 宽度值（设计单位为DIP）
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 高度值（设计单位为DIP）
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// 距离顶部距离
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// 距离左边距离
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public string BorderBrush { get; set; }

        /// <summary>
        /// 边框名称
        /// </summary>
        public string Name { get; set; }

        public string TargetStyle { get; set; }

        public ImageBlock ImageBlock { get; set; }

        public TextBlock TextBlock { get; set; }

        internal bool IsDrawLine
        {
            get
            {
                // True only when BorderBrush equals "#00000000" exactly, using an ordinal,
                // case-sensitive comparison; a null brush gives false.
                return "#00000000".Equals(BorderBrush);
            }
        }

        private bool _isOriginalRect;

        /// <summary>
        /// 是否原始 Rect
        /// </summary>
        internal bool IsOriginalRect
        {
            get
            {
                return _isOriginalRect;
            }
            set
            {
                _isOriginalRect = value;
            }
        }

        public Border()
        {
            // New borders start with IsOriginalRect false until the caller sets it.
            IsOriginalRect = false;
        }
    }
}
