/*
 * Works out how much of a text fits in a cell of a given width between minH and maxH, measuring
 * with MeasurUtil and a font built from the style. If the whole text fits, it returns that height
 * at once. Otherwise it splits the text with regexWord and adds words one by one until the
 * measured height passes maxH, stepping into single characters for words that regexCN matches. The
 * Result carries the row height reached and the length of text that fitted.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Util;
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    /// <summary>
    /// MS方式AdjustHeight计算DRAW
    /// </summary>
    class MicrosoftAdjustHeightRender : AbstractAdjustHeightRender
    {
        public override Result Draw(Graphics graphics, string text, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style, int minH, int maxH, int width, int offsetY, int flexibleHeight = 0)
        {
            Font font = null;
            try
            {
                font = CreateFont(style, (Int32)style.getKDFont().Size);
                // Empty text still needs a row, so it returns minH with zero lengths.
                if (Ctrl.Common.Util.StringUtil.IsEmpty(text))
                {
                    return Result.Create(minH, 0, 0, false);
                }

                //每行高度,行间距
                var lineMetrics = new ComplexTextRenderer.LineMetrics(font, font.FontFamily);
                // Every measurement adds drawY on top of the text height; e.g. a line spacing of
                // 14.2 gives lineSpace 16, with offsetY 4 drawY is 20, and a text 30.5 high needs
                // 31 + 20 = 51.
                int lineSpace = (int)Math.Ceiling(lineMetrics.GetLineSpacing()) + 1;
                int drawY = lineSpace + offsetY;
                int textLength = text.Length;

                var sizeF = MeasurUtil.MeasureStringWidth(text, font, width);
                int maxHeightByText = (int)Math.Ceiling(sizeF.Height) + drawY;
                // Continuing the example, 51 below a maxH of 60 returns max(51, minH) with the
                // full length; otherwise the text has to be cut.
                if (maxHeightByText < maxH)
                {
                    return Result.Create(maxHeightByText < minH ? minH : maxHeightByText, textLength, textLength, false);
                }

                //经过单词解析器分解
                string[] words = regexWord.Split(text);

                StringBuilder cutSb = new StringBuilder(textLength);    // 被切割部分
                StringBuilder tempSb = new StringBuilder(textLength);   // 临时缓存部分，每次结合上次的被切割部分就是完整的被测字符串
                // Starts at minH and is raised to the last height that still fitted, which is the
                // height the returned Result carries.
                int curRowHeight = minH;    // 当前打印行的高度
                for (var i = 0; i < words.Length; i++)
                {
                    string word = words[i];
                    if (word == null || "".Equals(word) || word.Length == 0)
                    {
                        continue;
                    }

                    tempSb.Append(word);
                    Int32 cutHeight = 0; // 被切割部分的高度
                    if (this.IsOverstep(tempSb.ToString(), width, maxH, drawY, font, out cutHeight))
                    {
                        int subLength = tempSb.Length - word.Length - 1 < 0 ? 0 : tempSb.Length - word.Length - 1;
                        tempSb.Remove(subLength, word.Length);
                        // Words that regexCN matches are broken into characters so the cut can
                        // fall inside them; any other overflowing word ends the fit at its start.
                        Match matchCh = regexCN.Match(word);
                        if (matchCh.Success)
                        {
                            for (var j = 0; j < word.Length; j++)
                            {
                                var c = word[j];
                                tempSb.Append(c);
                                if (this.IsOverstep(tempSb.ToString(), width, maxH, drawY, font, out cutHeight))
                                {
                                    // The returned length is cutSb's, which counts only text that
                                    // fitted.
                                    return Result.Create(curRowHeight < minH ? minH : curRowHeight, cutSb.Length, textLength, false);
                                }
                                else
                                {
                                    curRowHeight = cutHeight;
                                }
                                cutSb.Append(c);
                            }
                        }
                        else
                        {
                            return Result.Create(curRowHeight < minH ? minH : curRowHeight, cutSb.Length, textLength, false);
                        }
                    }
                    else
                    {
                        curRowHeight = cutHeight;
                        cutSb.Append(word);
                    }
                }
                // null comes back when the whole-text check did not return but no single word
                // overflows.
                return null;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The font is disposed on every exit, including the early returns and rethrown
                // exceptions.
                if (font != null)
                    font.Dispose();
            }
        }

        private bool IsOverstep(string text, int width, int maxH, int y, Font font, out int cutIntHeight)
        {
            bool rlt = false;

            var sizeF = MeasurUtil.MeasureStringWidth(text, font, width);
            // The height is rounded up and offset by y before the strict > maxH test, so a height
            // exactly equal to maxH still counts as fitting.
            cutIntHeight = (Int32)Math.Ceiling(sizeF.Height);
            cutIntHeight = cutIntHeight + y;
            if (cutIntHeight > maxH)
            {
                rlt = true;
            }

            return rlt;
        }
    }
}
