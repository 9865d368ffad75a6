/*
 * Draws a cell's text one character per box across a fixed count of equal-width boxes. draw falls
 * back to a single NoteTextRender call when the count is zero or less. Otherwise it may first
 * rewrite a currency amount into whole cents, then picks the first box from the style's horizontal
 * alignment and marks leading overflow and trailing cut-off with "...". For each box it draws the
 * separator line through drawLine and the character centred in the box. The box count and border
 * flag live on the one shared instance, so shareInstance(int, bool) changes them for every later
 * caller.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print
{
    /// <summary>
    /// 逐格绘制文本
    /// </summary>
    public class DivideCharacterRenderer
    {
        /// <summary>
        /// Created on first use by shareInstance() and then reused by every caller.
        /// </summary>
        private static DivideCharacterRenderer instance;

        /// <summary>
        /// Number of boxes; zero (the default) or less makes isDivided return false, so the text is
        /// drawn whole.
        /// </summary>
        private int _charNums = 0;

        /// <summary>
        /// Defaults to true; changed only through setDrawCharBorder or shareInstance(int, bool).
        /// </summary>
        private bool _isDrawCharBorder = true;

        public static DivideCharacterRenderer shareInstance()
        {
            if (instance == null)
            {
                instance = new DivideCharacterRenderer();
            }

            return instance;
        }

        /// <summary>
        /// Configures and returns the same shared instance, so these settings stay in effect until
        /// the next call changes them.
        /// </summary>
        public static DivideCharacterRenderer shareInstance(int dividedCharNums, bool drawBorder)
        {
            DivideCharacterRenderer share = DivideCharacterRenderer.shareInstance();
            share.setDividedCharNums(dividedCharNums);
            share.setDrawCharBorder(drawBorder);

            return share;
        }

        /// <summary>
        /// 单元格是否要逐格绘制的标志
        /// </summary>
        /// <returns></returns>
        public bool isDivided()
        {
            return this._charNums > 0;
        }

        /// <summary>
        /// 总格数
        /// </summary>
        /// <param name="nums"></param>
        public void setDividedCharNums(int nums)
        {
            this._charNums = nums;
        }

        /// <summary>
        /// 总格数
        /// </summary>
        /// <returns></returns>
        public int getDividedCharNums()
        {
            return this._charNums;
        }

        /// <summary>
        /// 每格画框设置
        /// </summary>
        /// <param name="isDrawBorder"></param>
        public void setDrawCharBorder(bool isDrawBorder)
        {
            this._isDrawCharBorder = isDrawBorder;
        }

        /// <summary>
        /// 是否逐格画框
        /// </summary>
        /// <returns></returns>
        public bool isDrawCharBorder()
        {
            return this._isDrawCharBorder;
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="text"></param>
        /// <param name="style"></param>
        /// <param name="targetObj"></param>
        public void draw(Graphics g, Rectangle rect, String text, Style.Style style, object targetObj)
        {
            // Undivided cells go straight to the shared NoteTextRender with the caller's own
            // style.
            NoteTextRender draw = NoteTextRender.shareInstance();
            if (!this.isDivided())
            {
                draw.draw(g, rect, text, style);
            }
            else
            {
                // Currency rewriting runs only for non-empty text whose last character is an ASCII
                // digit, so text ending in a space or a non-digit is left as is. The decimal point
                // is dropped and exactly two decimal digits are kept: '125' becomes '12500',
                // '3.14159' becomes '314' (truncated, not rounded), and '10.5' becomes '1050'.
                if (targetObj is ICurrencySupport && text.Length > 0)
                {
                    //币别格并且最后一位为数字
                    if (!text.EndsWith(" ") && isNumber(text[text.Length - 1]))
                    {
                        if (((ICurrencySupport)targetObj).IsCurrencyColumnSupport())
                        {
                            int pos = text.IndexOf(".");
                            if (pos == -1)
                            {
                                text += "00";
                            }
                            else
                            {
                                string integer = text.Substring(0, pos);
                                string decimals = text.Substring(pos + 1);
                                int len = decimals.Length;
                                // One decimal digit is padded, as in '2.5' to '250'; zero digits
                                // cannot reach here because the last character is a digit.
                                if (len < 2)
                                {
                                    decimals += "0";
                                }
                                else if (len > 2)
                                {
                                    decimals = decimals.Substring(0, 2);
                                }

                                // cutOnlyZero drops a lone zero integer part, so '0.5' becomes
                                // '50' and '-0.5' becomes '-50', filling only the cents boxes.
                                text = cutOnlyZero(integer) + decimals;
                            }
                        }
                    }
                }

                int strLen = text.Length;
                String str;
                int charNums = this.getDividedCharNums();

                //得到文本对齐信息
                int pononIndex = 0;
                int offsetIndex = 0;
                int decimalIndex = -1;
                // pononIndex is the box that gets the first character; decimalIndex is the box
                // whose left edge gets the decimal separator, or -1 for none. For LEFT the decimal
                // line is set only when the text fits, two boxes before the text ends.
                if (style.getHorizontalAlign() == HorizontalAlignment.LEFT)
                {
                    pononIndex = 0;
                    if (charNums >= strLen)
                    {
                        decimalIndex = strLen - 2;
                    }
                }
                else if (style.getHorizontalAlign() == HorizontalAlignment.RIGHT)
                {
                    // Example: 10 boxes and '12500' fill boxes 5 to 9, with the decimal line at
                    // the left edge of box 8, so the last two boxes hold the cents.
                    pononIndex = charNums - strLen;
                    decimalIndex = charNums - 2;
                }
                else
                {
                    //居中或两端对齐
                    pononIndex = (charNums - strLen) / 2;
                    // Every other alignment, including NORMAL, JUSTIFY and DISTRIBUTED, centres
                    // the text. Integer division rounds toward zero, so 10 boxes and 5 characters
                    // start at box 2 and put the decimal line at 2 + 5 - 2 = 5.
                    if (charNums > strLen)
                    {
                        decimalIndex = pononIndex + strLen - 2;
                    }
                    else if (charNums == strLen)
                    {
                        decimalIndex = charNums - 2;
                    }
                }

                bool isDrawConnotation = false;
                // A negative start means the text is longer than the boxes, so offsetIndex leading
                // characters are skipped and drawing begins at box 0. Example: 4 boxes,
                // right-aligned '123456' gives -2, so '1' and '2' are skipped.
                if (pononIndex < 0)
                {
                    offsetIndex = -pononIndex;  //算出溢出数
                    pononIndex = 0; //切到最左侧
                    // For currency targets the leading ellipsis appears only if a skipped
                    // character is a digit, so cutting off just a sign or symbol shows none.
                    if (targetObj is ICurrencySupport)
                    {
                        isDrawConnotation = false;
                        //如果被切掉的部分有数值，则后面应该画”...“
                        for (int i = 0; i < offsetIndex; i++)
                        {
                            if (isNumber(text[i]))
                            {
                                isDrawConnotation = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        //非数值型元素被切掉，应该显示省略号
                        isDrawConnotation = true;
                    }
                }

                //重新计算表示
                Style.StyleAttributes sa = Styles.getSA(style);
                // Each single character is drawn centred in its own box, whatever the cell's own
                // alignment.
                sa.setHorizontalAlign(HorizontalAlignment.CENTER);
                Style.Style sty = Styles.getStyle(sa);

                int index2 = offsetIndex;
                // Float step per box. With rect.Width 99 and 10 boxes the step is 10, and box i
                // starts at X + 10i with width 11, so the int truncation leaves no gap between
                // neighbours.
                float width = (rect.Width + 1) / (float)charNums;
                // Precondition: on this path targetObj must implement IDivideCharacterSupport,
                // since the cast is unconditional.
                DivideModel divideModel = ((IDivideCharacterSupport)targetObj).getDivideModel();

                //开始逐格表达
                for (int i = 0; i < charNums; i++)
                {
                    Rectangle box = new Rectangle(rect.Location, rect.Size);
                    double x = rect.X + width * i;
                    box.X = (int)x;
                    box.Width = (int)width + 1;

                    // Separators sit at the left edge of every box except box 0 and reach one
                    // pixel past the cell's top and bottom.
                    if (divideModel.IsShowLine && i > 0)
                    {
                        PointF p1 = new PointF(float.Parse(x.ToString()), float.Parse((rect.Y - 1).ToString()));
                        PointF p2 = new PointF(float.Parse(x.ToString()), float.Parse((rect.Y + rect.Height + 1).ToString()));
                        drawLine(g, i, decimalIndex, divideModel, p1, p2);
                    }
                    // index2 walks the text from the first kept character; boxes before
                    // pononIndex, or after the text runs out, stay empty.
                    if (i >= pononIndex && index2 < strLen)
                    {
                        //已计算出内容文本的添加的起点和终点,可以画内容文本了：
                        str = text[index2++].ToString();
                        //如果超出数值元素长度的部分，指定为省略号，且不做切换点展示
                        if ((i == pononIndex && isDrawConnotation) || (i == charNums - 1 && index2 < strLen))
                        {
                            str = "...";
                        }

                        draw.draw(g, box, str.ToString(), sty);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the stroke for the separator at the left edge of box nowIndex: decimal on
        /// decimalIndex, thousands every third box before it, and the other stroke elsewhere.
        /// </summary>
        private void drawLine(Graphics g2, int nowIndex, int decimalIndex, DivideModel model, PointF p1, PointF p2)
        {
            Pen pen = null;
            try
            {
                Style.StyleAttributes sa = model.getSSA();
                Color thousandLineColor = Color.Black;
                string color = System.Drawing.ColorTranslator.ToHtml(Color.White);

                // With decimalIndex 8, boxes 5 and 2 get thousands lines. With decimalIndex -1
                // neither test can hold, so every separator uses the other stroke.
                int compare = (decimalIndex - nowIndex) % 3;

                if (decimalIndex > nowIndex && compare == 0)
                {
                    // Each Get*Stroke call builds a new Pen, which the finally block disposes; its
                    // colour is replaced by the colour stored for the same slot.
                    pen = model.GetThousandStroke();
                    color = System.Drawing.ColorTranslator.ToHtml(sa.getBorderColor(model.ShowThousandLine()));
                    pen.Color = System.Drawing.ColorTranslator.FromHtml(color);

                    g2.DrawLine(pen, p1, p2);
                }
                else if (decimalIndex == nowIndex)
                {
                    pen = model.GetDecimalStroke();
                    color = System.Drawing.ColorTranslator.ToHtml(sa.getBorderColor(model.ShowDecimalLine()));
                    pen.Color = System.Drawing.ColorTranslator.FromHtml(color);

                    g2.DrawLine(pen, p1, p2);
                }
                else
                {
                    pen = model.GetOtherStroke();
                    color = System.Drawing.ColorTranslator.ToHtml(sa.getBorderColor(model.ShowOtherLine()));
                    pen.Color = System.Drawing.ColorTranslator.FromHtml(color);

                    g2.DrawLine(pen, p1, p2);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (pen != null)
                    pen.Dispose();
            }
        }

        /// <summary>
        /// Counts only ASCII '0' to '9'; other Unicode digits are treated as non-digits.
        /// </summary>
        private bool isNumber(char c)
        {
            return c >= '0' && c <= '9';
        }
        /// <summary>
        /// Returns integer with its first digit removed only when that digit is '0' and is the last
        /// character: '0' becomes '', '-0' becomes '-', and '10' or '05' are returned unchanged.
        /// </summary>
        private string cutOnlyZero(string integer)
        {
            int i = 0;
            for (int size = integer.Length; i < size; i++)
            {
                char c = integer[i];
                if (isNumber(c))
                {
                    if (i == size - 1 && c == '0')
                    {
                        return integer.Substring(0, i);
                    }
                    break;//first digit found, so stop walk.
                }
            }
            return integer;//don't make sense to cut
        }
    }
}
