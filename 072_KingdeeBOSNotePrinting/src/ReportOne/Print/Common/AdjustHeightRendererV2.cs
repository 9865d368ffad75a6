/*
 * Holds the settings that steer automatic height, and two line-breaking routines,
 * AdjustHeightRenderV1 and its variant AdjustHeightRenderV2. Each Draw reads line and character
 * spacing from the style into instance fields and splits the text at regex word boundaries. Runs
 * made only of ASCII letters, digits, commas, periods and carets are placed as whole words; every
 * other run goes one character at a time through AppendChar, with the pen position tracked in x
 * and y. The Result gives the height used and where the text was cut once the next line would pass
 * the height limit. InitParam must come before Draw for the height check to apply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Text;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.Framework.Config;
using System.Reflection;
using System.IO;
using Kingdee.BOS.NotePrinting.Util;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    internal class AdjustHeightParam
    {
        public bool IsExportRuntime;
        public bool HeightCheck;
        public bool PrintWithImage;
        public bool UsedCustomExportPDF {get; set;}
        /// <summary>
        /// With no execute helper every flag stays false. With no engine, runtime model or config
        /// instance, only IsExportRuntime is filled in.
        /// </summary>
        public static AdjustHeightParam CreateAdjustHeightParam(IWidgetExecuteHelper executeHelper)
        {
            AdjustHeightParam param = new AdjustHeightParam();
            if (param == null || executeHelper == null) return param;

            param.IsExportRuntime = executeHelper.GetIsExportRunTime();
            R1PrintEngine  engine = executeHelper.GetCurPrintEngine();
            if (engine == null || engine.CurrentRuntimeModel == null || engine.CurrentRuntimeModel.ConfigInstance == null) return param;
            param.HeightCheck = RuntimeConfigArgUtil.WrapWordHeightCheck(engine.CurrentRuntimeModel.ConfigInstance);
            param.PrintWithImage = executeHelper.GetIsPrintWithImage();

            param.UsedCustomExportPDF = engine.CurrentRuntimeModel.UsedCustomExportPDF;
            return param;
        }
    }


    internal class AdjustHeightRenderV1
    {
        /// <summary>
        /// Stays null unless InitParam was called; Draw then skips the HeightCheck early exit.
        /// </summary>
        protected AdjustHeightParam Param;


        public void InitParam(AdjustHeightParam param)
        {
            Param = param;   
        }

        /// <summary>
        /// On overflow it returns maxH + flexibleHeight, with idx, the count of characters already
        /// placed, as the cut position.
        /// </summary>
        public Result Draw(Graphics graphics, string text, Style style, int minH, int maxH, int width, int offsetY, int flexibleHeight = 0)
        {
            Font font = CreateFont(style, style.getKDFont().Size);
            try
            {
                if (StringUtil.IsEmpty(text))
                {
                    text = "";
                }
                // Line and character spacing multipliers below 1 are raised to 1 and kept in the
                // fields that AppendChar and MeasureStringInAutoHeight read.
                lineHeightMultiple = style.getLinespacing();
                if (lineHeightMultiple < 1)
                {
                    lineHeightMultiple = 1.0f;
                }
                charPitchMultiple = style.getWordspacing();
                if (charPitchMultiple < 1)
                {
                    charPitchMultiple = 1.0f;
                }

                float charHeight =font.GetHeight();
                float charRealHeight = charHeight * lineHeightMultiple;
                float lastCharWidth = 0;
                float y = charRealHeight + offsetY;
                int wordCnt = text.Length;
                // With HeightCheck on, text whose first line already passes maxH is cut at
                // position 0 without being thrown away. Empty text is not marked cut off, since 0
                // equals its length.
                if (Param != null && Param.HeightCheck && y > maxH)// 0323修改优化，如字体特来，出现最后一行分离的情况
                {
                    return Result.Create(maxH + flexibleHeight, 0, wordCnt, false);
                }
                // 通过分词得到换行符，将实际过滤掉
                Match m1 = rg_b.Match(text);
                List<int> posArray = new List<int>();
                while (m1.Success)
                {
                    posArray.Add(m1.Index);
                    m1 = m1.NextMatch();
                }
                if (posArray.Count == 0 || posArray[0] != 0)
                {
                    posArray.Insert(0, 0);
                }
                int idx = 0;
                float x = 0;
                for (int i = 0; i < posArray.Count; i++)
                {
                    string subText = GetSubWord(text, posArray, i);
                    if (subText.Length <= 0) continue;


                    // rg_cnEx matches any character other than ASCII letters, digits, comma,
                    // period and caret. A run containing a space, newline, CJK character or other
                    // punctuation is therefore placed one character at a time.
                    Match m2 = rg_cnEx.Match(subText);
                    if (m2.Success)//是中文
                    {
                        foreach (char curChar in subText)
                        {
                            if (!AppendChar(font, curChar, width, maxH + flexibleHeight, ref x, ref y, ref lastCharWidth))
                                return Result.Create(maxH + flexibleHeight, idx, wordCnt, false);
                            idx++;
                        }
                    }
                    else
                    {
                        SizeF size1 = MeasureStringInAutoHeight(subText, font, PointF.Empty, GraphicsUnit.Pixel);
                        float expectWidth = size1.Width + x;
                        if (subText == "\n")
                        {
                            expectWidth = width;
                        }

                        // A word wider than the whole line moves to a new line and is broken
                        // character by character. The room check asks for two more line heights
                        // beyond y.
                        if (size1.Width > width)
                        {
                            // 从下一行开始
                             if (y + charRealHeight + charRealHeight > maxH + flexibleHeight)
                            {
                                return Result.Create(maxH + flexibleHeight, idx, wordCnt, false);
                            }
                            y += charRealHeight;
                            x = 0;
                            foreach (char curChar in subText)
                            {
                                if (!AppendChar(font, curChar, width, maxH + flexibleHeight, ref x, ref y, ref lastCharWidth))
                                    return Result.Create(maxH + flexibleHeight, idx, wordCnt, false);
                                idx++;
                            }
                        }
                        else
                        {
                            // A word that fits a line but not what is left of it moves whole to
                            // the next line, and x becomes its width. Its width is kept as
                            // lastCharWidth for punctuation that wraps after it.
                            if (expectWidth > width)
                            {
                                // 需要换行
                                if (y + charRealHeight + charRealHeight > maxH + flexibleHeight)
                                {
                                    return Result.Create(maxH + flexibleHeight, idx, wordCnt, false);
                                }
                                y += charRealHeight;
                                expectWidth = size1.Width;
                            }
                            lastCharWidth = size1.Width;
                            idx += subText.Length;
                            x = expectWidth;
                        }
                    }
                }
                // The height is y rounded up and at least minH: y 47.2 with minH 40 gives 48.
                int usedHeight = (int)Math.Ceiling(y);
                return Result.Create(usedHeight < minH ? minH : usedHeight, wordCnt, wordCnt, false);
            }
            finally
            {
                font.Dispose();
            }
        }


        /// <summary>
        /// Converts the style's point size to pixels with DevExpress GraphicsUnitConverter, so
        /// font.Size and all measurements are in pixels.
        /// </summary>
        protected Font CreateFont(Style style, float fontSize)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (style.isBold())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (style.isItalic())
            {
                fontStyle |= FontStyle.Italic;
            }
            float size = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(fontSize, GraphicsUnit.Point, GraphicsUnit.Pixel);
            return new Font(style.getFontName(), size, fontStyle, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Returns the run from boundary i to boundary i + 1, the tail after the last boundary, or
        /// an empty string for an index out of range.
        /// </summary>
        protected string GetSubWord(string text, List<int>  posArray, int i)
        {
            if (i == posArray.Count - 1)
            {
                return text.Substring(posArray[i]);
            }
            else if (i >= 0 && i < posArray.Count - 1)
            {
                int len = posArray[i + 1] - posArray[i];
                return text.Substring(posArray[i], len);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Advances curX by one character and wraps when it passes lineWidth. It returns false,
        /// without moving, when a wrap would need more than two line heights beyond curY: curY 20,
        /// line height 16 and maxHeight 50 give 52 &gt; 50.
        /// </summary>
        protected bool AppendChar(Font font, char curChar, int lineWidth, int maxHeight, ref float curX, ref float curY, ref float lastCharWidth)
        {
            float charHeight = font.GetHeight();
            float charRealHeight = charHeight * lineHeightMultiple;
        
            SizeF size = MeasureStringInAutoHeight(Convert.ToString(curChar), font, PointF.Empty, GraphicsUnit.Pixel);
            float curWidth = size.Width;
            // A newline on a line not yet full sets curX to exactly lineWidth, which does not pass
            // it, so the next visible character wraps. A newline at or past the line end adds a
            // whole line width, wraps at once and leaves curX at its old value.
            if (curChar == '\n')
            {
                curWidth = 0;
                if (curX < lineWidth)
                {
                    curX = lineWidth;
                }
                else
                {
                    curX = curX + lineWidth;
                }

            }
            else
            {
                curX = curX + curWidth;
            }
            if (curX > lineWidth)
            {
                //换行时是否超出最大高度
                if (curY + charRealHeight + charRealHeight > maxHeight)
                {
                    return false;
                }
                else if (curChar == '\n')
                {
                    curX = curX - lineWidth;
                }
                else if (char.IsPunctuation(curChar))   // 标点不应该直接移动到下一行的开始处，应该加到前面一个字符的后面
                {
                    curX = lastCharWidth + curWidth;
                }
                else
                {
                    curX = curWidth;
                }

                curY = curY + charRealHeight;
            }
            lastCharWidth = curWidth;
            return true;
        }

        /// <summary>
        /// Measures on a scratch Graphics from an embedded image and adds 0.1 pixel. Bold SimSun
        /// gets 0.15 × size / 9 more, so 0.3 at size 18. Bold or italic widths are scaled by 100/96
        /// and then by the character spacing multiplier; the height is not changed.
        /// </summary>
        protected SizeF MeasureStringInAutoHeight(string text, Font font, PointF location, GraphicsUnit pageUnit)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream("Kingdee.BOS.NotePrinting.Image.MultiplePageForm.png");
            using (Image img = Image.FromStream(stream))
            using (Graphics g = Graphics.FromImage(img))
            {
                g.PageUnit = pageUnit;
                StringFormat stringFormat = StringFormatUtils.GetTypographicCopy();
                SizeF size = SizeF.Empty;
                // A single space counts as half the width of halfSpaceChar.
                if (text == " ")
                {
                    size = g.MeasureString(halfSpaceChar, font, location, stringFormat);
                    size = new SizeF(size.Width / 2, size.Height);
                }
                else
                {
                    size = g.MeasureString(text, font, location, stringFormat);
                }
                float width = size.Width + 0.1f;
                string fName = font.FontFamily.GetName(1033); 
                if (font.Bold && fName.Equals("simsun", StringComparison.OrdinalIgnoreCase))
                {
                    float offsetb = 0.15f * (font.Size / 9);
                    width += offsetb;
                }
                if (font.Bold || font.Italic)
                {
                    width = width * 100 / 96; // 0207 消除粗斜体字体渲染误差问题
                }
                if (charPitchMultiple != 1)
                {
                    width *= charPitchMultiple;
                }

                return new SizeF(width, size.Height);
            }
        }
        /// <summary>
        /// Each Draw sets these from the style, so an instance keeps the spacing of its last Draw.
        /// </summary>
        protected float lineHeightMultiple = 1.0f;
        protected float charPitchMultiple = 1.0f;
        
        static Regex rg_b = new Regex("\\b");
        static Regex rg_cnEx = new Regex(@"[^a-z,^A-Z,^.,^0-9]");
        static string halfSpaceChar = "好";
    }
    /// <summary>
    ///  在V1基础上调整：当前行为空时长单词不再换行，超出高度时返回实际已用高度
    /// </summary>
    internal class AdjustHeightRenderV2 : AdjustHeightRenderV1
    {
        /// <summary>
        /// Same patterns as in AdjustHeightRenderV1; this Draw reads these copies.
        /// </summary>
        static Regex rg_b = new Regex("\\b");
        static Regex rg_cnEx = new Regex(@"[^a-z,^A-Z,^.,^0-9]");

        /// <summary>
        /// Hides the base Draw rather than overriding it, so a call through an AdjustHeightRenderV1
        /// reference runs the V1 logic.
        /// </summary>
        public Result Draw(Graphics graphics, string text, Style style, int minH, int maxH, int width, int offsetY, int flexibleHeight = 0)
        {
            Font font = CreateFont(style, style.getKDFont().Size);
            try
            {
                if (StringUtil.IsEmpty(text))
                {
                    text = "";
                }
                lineHeightMultiple = style.getLinespacing();
                if (lineHeightMultiple < 1)
                {
                    lineHeightMultiple = 1.0f;
                }
                charPitchMultiple = style.getWordspacing();
                if (charPitchMultiple < 1)
                {
                    charPitchMultiple = 1.0f;
                }

                float charHeight = font.GetHeight();
                float charRealHeight = charHeight * lineHeightMultiple;
                float lastCharWidth = 0;
                float y = charRealHeight  + offsetY;
                int wordCnt = text.Length;
                if (Param != null && Param.HeightCheck && y > maxH)// 0323修改优化，如字体特来，出现最后一行分离的情况
                {
                    return Result.Create(maxH + flexibleHeight, 0, wordCnt, false);
                }
                // 通过分词得到换行符，将实际过滤掉
                Match m1 = rg_b.Match(text);
                List<int> posArray = new List<int>();
                while (m1.Success)
                {
                    posArray.Add(m1.Index);
                    m1 = m1.NextMatch();
                }
                if (posArray.Count == 0 || posArray[0] != 0)
                {
                    posArray.Insert(0, 0);
                }
                int idx = 0;
                float x = 0;
                // Turns the current y into the height reported on overflow: y 47.3 with
                // flexibleHeight 5 gives 53.
                Func<float, int> fun = (curHeight) =>
                {
                    return (int)Math.Ceiling(curHeight + flexibleHeight);
                };
                for (int i = 0; i < posArray.Count; i++)
                {
                    string subText = GetSubWord(text, posArray, i);

                    if (subText.Length <= 0) continue;

                    Match m2 = rg_cnEx.Match(subText);

                    if (m2.Success)//是中文
                    {
                        foreach (char curChar in subText)
                        {
                            if (!AppendChar(font, curChar, width, maxH + flexibleHeight, ref x, ref y, ref lastCharWidth))
                                return Result.Create(fun(y), idx, wordCnt, false);
                            idx++;
                        }
                    }
                    else
                    {
                        SizeF size1 = MeasureStringInAutoHeight(subText, font, PointF.Empty, GraphicsUnit.Pixel);
                        float expectWidth = size1.Width + x;
                        if (subText == "\n")
                        {
                            expectWidth = width;
                        }

                        if (size1.Width > width)
                        {
                            // 从下一行开始
                            if (y + charRealHeight + charRealHeight > maxH + flexibleHeight)
                            {
                                return Result.Create(fun(y), idx, wordCnt, false);
                            }
                            // When x is 0, as at the start of the text, the long word begins on
                            // the current line.
                            if (x != 0) // 当前行没有数据的情况，不需要换行
                            {
                                y += charRealHeight;
                                x = 0;
                            }
                            
                            foreach (char curChar in subText)
                            {
                                if (!AppendChar(font, curChar, width, maxH + flexibleHeight, ref x, ref y, ref lastCharWidth))
                                    return Result.Create(fun(y), idx, wordCnt, false);
                                idx++;
                            }
                        }
                        else
                        {
                            if (expectWidth > width)
                            {
                                // 需要换行
                                if (y + charRealHeight + charRealHeight > maxH + flexibleHeight)
                                {
                                    return Result.Create(fun(y), idx, wordCnt, false);
                                }
                                y += charRealHeight;
                                expectWidth = size1.Width;
                            }
                            lastCharWidth = size1.Width;
                            idx += subText.Length;
                            x = expectWidth;
                        }
                    }
                }
                int usedHeight = (int)Math.Ceiling(y);
                return Result.Create(usedHeight < minH ? minH : usedHeight, wordCnt, wordCnt, false);
            }
            finally
            {
                font.Dispose();
            }
        }
    }
}
