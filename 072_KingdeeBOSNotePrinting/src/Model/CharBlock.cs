/*
 * Collects characters that share one font into a text run, or marks a non-text character such as a
 * line break or space by its CharType.
 */
namespace Kingdee.BOS.NotePrinting.Model
{
    internal class CharBlock
    {

        #region 属性

        /// <summary>
        /// 待显示的字符串
        /// </summary>
        public string Text { get; private set; } = default(string);

        public string FontFamily { get; private set; } = default(string);

        public CharType CharType { get; private set; }

        #endregion

        #region ctor

        public CharBlock(char character, string fontFamily)
        {
            Text = character.ToString();
            FontFamily = fontFamily;
            CharType = CharType.Text;
        }

        public CharBlock(string text, string fontFamily)
        {
            Text = text;
            FontFamily = fontFamily;
            CharType = CharType.Text;
        }

        #endregion

        /// <summary>
        /// 非文本字符块构造
        /// </summary>
        /// <param name="charType">只允许构造换行和空格</param>
        public CharBlock(CharType charType)
        {
            // Text and FontFamily stay null here; a later AddChar still works, because appending
            // to null gives just the new character.
            CharType = charType;
        }

        #region 其他方法
        /// <summary>
        /// 向文本字符块内增加字符
        /// </summary>
        public void AddChar(char character)
        {
            // Builds a new string on each call, so a run of n characters costs n allocations.
            Text = Text + character;
        }
        #endregion
    }
}
