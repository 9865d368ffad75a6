/*
 * Extends the DevExpress text brick with layout settings: stretch, distributed and text-cut-off
 * flags, per-side border dash and color strings, and line-height and character-pitch multipliers
 * that never fall below 1. AdjusTextAlignment turns the vertical alignment into the matching
 * justified alignment when stretching is on.
 */
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.DevExtend
{
    /// <summary>
    /// 内容标尺实体
    /// </summary>
    internal class KDTextBrick : TextBrick
    {
        private bool isUseStretch;
        private bool isDistributed;

        /// <summary>
        /// Both multipliers start at 1, the lowest value their setters accept.
        /// </summary>
        private float _lineHeightMultiple = 1f;
        private float _charPitchMultiple = 1f;
        private bool isTextCutOff;
        /// <summary>
        /// 文本是否拉伸填充
        /// </summary>
        public bool IsUseStretch
        {
            get { return isUseStretch; }
            set { isUseStretch = value; }
        }

        /// <summary>
        /// 各边边框线的虚线大小数组
        /// item格式：3.x,3.x,3.x,3.x[1.75是实线粗细，x是未知数字]
        /// </summary>
        public string StrokeDashArray { get; set; }

        /// <summary>
        ///各边边框线的颜色数组
        ///item格式：#9A9A9A
        /// </summary>
        public string StrokeColorArray { get; set; }

        /// <summary>
        /// 标准化：分散对齐
        /// </summary>
        internal bool IsDistributed
        {
            get { return isDistributed; }
            set { isDistributed = value; }
        }

        /// <summary>
		/// 标准化：行高
		/// </summary>
		internal float LineHeightMultiple
        {
            get { return _lineHeightMultiple; }
            set
            {
                // Values below 1 are raised to 1, so 0.5 becomes 1, while 1.5 is kept as given.
                if (value < 1)
                {
                    _lineHeightMultiple = 1;
                }
                else
                {
                    _lineHeightMultiple = value;
                }
            }
        }

        /// <summary>
        /// 标准化：字符间距
        /// </summary>
        internal float CharPitchMultiple
        {
            get { return _charPitchMultiple; }
            set
            {
                // This uses the same floor as the line height: anything under 1 is stored as 1.
                if (value < 1)
                {
                    _charPitchMultiple = 1;
                }
                else
                {
                    _charPitchMultiple = value;
                }
            }
        }

		/// <summary>
		/// 标准化：文本是否被截掉了
		/// </summary>
		internal bool IsTextCutOff
		{
			get { return isTextCutOff; }
			set { isTextCutOff = value; }
		}

		public KDTextBrick()
        {
            isUseStretch = false;
            IsDistributed = false;
        }

        /// <summary>
        /// 如果是拉升时，按垂直对齐方式改为两端对齐
        /// </summary>
        internal void AdjusTextAlignment()
        {
            if (IsUseStretch)
            {
                // The clone is changed and then assigned back, so the style object the brick held
                // before is left as it was.
                if (Style.Clone() is BrickStyle style)
                {
                    // Top, center and bottom map to TopJustify, MiddleJustify and BottomJustify,
                    // which replaces the horizontal part of the alignment. Any other vertical
                    // alignment leaves the cloned alignment unchanged, but the clone is still
                    // assigned.
                    if (VertAlignment == VertAlignment.Top)
                        style.TextAlignment = TextAlignment.TopJustify;
                    else if (VertAlignment == VertAlignment.Center)
                        style.TextAlignment = TextAlignment.MiddleJustify;
                    else if (VertAlignment == VertAlignment.Bottom)
                        style.TextAlignment = TextAlignment.BottomJustify;

                    this.Style = style;
                }
            }
        }
    }
}
