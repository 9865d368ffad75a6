/*
 * Holds the text of one block, its style as a string, and line-height and character-pitch
 * multipliers. The multipliers are clamped so they never fall below 1.
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    internal class TextBlock
    {
        /// <summary>
        /// 内容
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 样式 字符串格式
        /// </summary>
        public string StrStyle { get; set; }
        /// <summary>
        /// 目标类型
        /// </summary>
        public string TargetStyle { get; set; }
        /// <summary>
        /// 行距
        /// 默认为1，最小为1
        /// </summary>
        internal float LineHeightMultiple
        {
            get
            {
                return _lineHeightMultiple;
            }
            set
            {
                // Values below 1 are raised to 1: 0.5, 0 or -2 all store 1, while 1.5 is kept as
                // given.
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
        /// Starts at 1, so a block whose multiplier is never set uses single spacing.
        /// </summary>
        private float _lineHeightMultiple = 1;

        /// <summary>
        /// 字间距
        /// 默认为1，最小为1
        /// </summary>
        internal float CharPitchMultiple
        {
            get
            {
                return _charPitchMultiple;
            }
            set
            {
                // Same clamp as the line height: any multiple below 1 becomes 1.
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
        private float _charPitchMultiple = 1;

        /// <summary>
        /// 是否被正文截断
        /// </summary>
        internal bool IsTextCutOff { get; set; }
    }
}
