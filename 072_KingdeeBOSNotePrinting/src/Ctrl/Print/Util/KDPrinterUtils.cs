/*
 * Static helpers for the print control, covering several areas. They convert between
 * LOMETRIC_PER_INCH units, 96-dpi pixels, inches and device dots. They build page-number lists for
 * odd, even and reverse printing, and split and resolve &[...] variables through a default parser
 * and then a custom one. They also parse percentage and color strings and stretch a paper's
 * painter height by its print-job margins. Insets holds four margins.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;

using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util
{
    public class KDPrinterUtils
    {
        /// <summary>
        /// Per-inch divisor used by getScreenMapRate and returned by getPtsPerInch.
        /// </summary>
        public static int PTSPERINCH = 72;
        public const int SCREEN_RESOLUTION = 96;
        /// <summary>
        /// Unit code passed to PrintJobConfig's margin getters in adjustPaperBounds.
        /// </summary>
        public const int INCH = 25430;
        public const float LOMETRIC_PER_INCH = 254.3f;
        public const float MM_PER_INCH = 25.43f;
        public static float POINTMM10 = 2.6489584f;
        /// <summary>
        /// ZEROINSET is a single shared Insets instance whose fields are public and writable, so
        /// any change made through it is seen by every user.
        /// </summary>
        public static Insets ZEROINSET = new Insets(0, 0, 0, 0);
        public static System.Drawing.Rectangle ZERORECTANGLE = new System.Drawing.Rectangle(0, 0, 0, 0);

        public static float lomToPrintPoint(double dfLom)
        {
            // Converts from LOMETRIC_PER_INCH units per inch to 96 pixels per inch. 254.3 converts
            // to 96.0. A float, as the painters' bounds (setPainterBounds/Location/Size) take it.
            return (float)((dfLom / LOMETRIC_PER_INCH) * SCREEN_RESOLUTION);
        }

        /// <summary>
        /// Inverse of lomToPrintPoint, rounded to a whole unit: 96 gives 254.3, which rounds to
        /// 254, and Math.Round sends exact midpoints to the even neighbour.
        /// </summary>
        public static double printPointToLom(double prtPoint)
        {
            return Math.Round((prtPoint * LOMETRIC_PER_INCH) / SCREEN_RESOLUTION);
        }

        /// <summary>
        /// Ratio of unit to PTSPERINCH; e.g. 96 gives 96 / 72 ≈ 1.333.
        /// </summary>
        public static double getScreenMapRate(int unit)
        {
            return (double)unit / PTSPERINCH;
        }

        public static int getPtsPerInch()
        {
            return PTSPERINCH;
        }

        public static object doNullPaper()
        {
            return null;
        }


        public static float[] getDontPrintArea()
        {
            return null;
        }

        public static bool isOddNum(int val)
        {
            // val % 2 is -1 for negative odd values, so testing against 0 also classifies negative
            // numbers correctly.
            if (val % 2 == 0)
            {
                return false;
            }
            return true;
        }

        public static bool isEvenNum(int val)
        {
            if (val % 2 == 0)
            {
                return true;
            }
            return false;
        }


        public static string buildOddEvenNumberStr(int count, bool isOdd)
        {
            return buildOddEvenNumberStr(count, isOdd, null);
        }


        /// <summary>
        /// Lists 1..count, keeping only odd or only even numbers, comma-separated with the trailing
        /// comma cut off. Count 5 gives "1,3,5" for odd and "2,4" for even, and count 0 or less
        /// gives an empty string. With non-null ranges nothing is appended, so the result is empty.
        /// </summary>
        public static string buildOddEvenNumberStr(int count, bool isOdd, object ranges)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i <= count; i++)
            {
                if (ranges == null)
                {
                    if (isOdd)
                    {
                        if (i % 2 != 0)
                        {
                            sb.Append(i + ",");
                        }
                    }
                    else
                    {
                        if (i % 2 == 0)
                        {
                            sb.Append(i + ",");
                        }
                    }
                }
            }
            String result = sb.ToString();
            if (result.Length > 0) result = result.Substring(0, result.Length - 1);
            return result;
        }


        /// <summary>
        /// Returns the entry at the mirrored position of PageIndex. For [1, 2, 3, 4] and PageIndex
        /// 1, IndexOf gives 0, itemIndex becomes 3 and the result is 4. ArrayList.IndexOf compares
        /// boxed ints with Equals, so matching values are found. A PageIndex absent from the list
        /// gives itemIndex = Count, and the indexer then throws ArgumentOutOfRangeException.
        /// </summary>
        public static int buildReverseNumberStr(ArrayList printPage, int PageIndex)
        {
            int itemIndex = printPage.Count - 1 - printPage.IndexOf(PageIndex);
            return (int)printPage[itemIndex];
        }


        /// <summary>
        /// Null ranges give the pages 1..count; any non-null ranges object gives an empty list.
        /// </summary>
        public static ArrayList getPrintPage(int count, object ranges)
        {
            ArrayList printPage = new ArrayList();
            for (int i = 1; i <= count; i++)
            {
                if (ranges == null)
                {
                    printPage.Add(i);
                }
            }
            return printPage;
        }


        public static String printNowTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:SS ");
        }


        /// <summary>
        /// Converts through inches using 25.4 mm per inch: 25.4 mm at 96 dpi is 1 inch, and 96 +
        /// 0.5 truncates to 96.
        /// </summary>
        public static int mmToPoint(float mm, int dpi)
        {
            return inchToPoint(mm / 25.4f, dpi);
        }


        public static int inchToPoint(float inch, int dpi)
        {
            // Adding 0.5 before the cast rounds to nearest only for non-negative products, because
            // the cast truncates toward zero; e.g. 0.5 inch at 203 dpi gives 101.5 + 0.5 = 102.
            return (int)(inch * dpi + 0.5);
        }


        /// <summary>
        /// Divides width and height by scale with the same +0.5 rounding and keeps X and Y: 101×50
        /// at scale 2 gives 51×25. A rectangle equal to Rectangle.Empty is returned as Empty.
        /// </summary>
        public static Rectangle getRectangleForZoom(Rectangle rect, double scale)
        {
            if (rect != Rectangle.Empty)
            {
                int x = rect.Width;
                int y = rect.Height;
                x = (int)(x / scale + 0.5);
                y = (int)(y / scale + 0.5);

                rect.Width = x;
                rect.Height = y;

                return rect;
            }
            return Rectangle.Empty;
        }


        public static String parseVariant(PainterInfo info, String name)
        {
            IVariantParser defaultParser = info.getDefaultVariantParser();
            IVariantParser customParser = info.getVariantParser();

            return parseVariant(defaultParser, customParser, name, info);
        }


        public static String parseVariant(KDPrinter printer, String variant)
        {
            return parseVariant(
                printer.GetDefaultVariantParser(),
                printer.GetVariantParser(), variant, null);
        }


        public static String parseVariant(
            IVariantParser defaultParser, IVariantParser customParser,
            String variant, PainterInfo info)
        {
            // The default parser has priority. The custom parser is consulted only when the
            // default one is missing or returns null, and null comes back when neither yields a
            // value. The KDPrinter overload passes info as null.
            String value = null;
            if (defaultParser != null)
                value = defaultParser.parse(variant, info);
            if (value == null)
            {
                if (customParser != null)
                    value = customParser.parse(variant, info);
            }
            return value;
        }


        public static void adjustHeaderFooterBounds(Paper paper, Graphics g, PainterInfo info)
        {
        }


        public static ArrayList parseVariantText(String text)
        {

            // Splits text into literal pieces and &[ tokens: "a&[b]c&[d" becomes "a", "&[b", "c",
            // "&[d". A token keeps its "&[" prefix but drops the "]", and a piece without "]" is
            // all token. The first element and the piece after each "]" are added even when empty,
            // so "&[b]" gives "", "&[b", "".
            String[] tempArr = text.Split(new[] { "&[" }, StringSplitOptions.None);

            ArrayList result = new ArrayList();
            result.Add(tempArr[0]);

            for (int i = 1; i < tempArr.Length; i++)
            {
                int index = tempArr[i].IndexOf("]");
                String key = "";
                String other = "";
                if (index == -1)
                {
                    key = tempArr[i];
                    result.Add("&[" + key);
                }
                else
                {
                    key = tempArr[i].Substring(0, index);
                    other = tempArr[i].Substring(index + 1);

                    result.Add("&[" + key);
                    result.Add(other);
                }
            }

            return result;

        }

        public static bool isNumber(String str)
        {
            // Double.Parse uses the current culture. Null or non-numeric input throws inside the
            // try and yields false.
            try
            {
                Double.Parse(str);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool isPercentStr(String str)
        {
            // True only for a number followed by a single %: "12.5%" is true, while "%", "abc%",
            // null and a number without % are false.
            bool isPercent = false;

            if (str == null)
                return isPercent;

            if (str.EndsWith("%") && str.Length > 1)
            {
                return isNumber(str.Substring(0, str.Length - 1));
            }

            return isPercent;
        }

        public static float getPercentByStr(String str)
        {
            // Strips one trailing % if present and divides by 100, so "50%" and "50" both give
            // 0.5. Unlike isPercentStr, it throws on null input and on non-numeric text.
            String tempStr = str;
            if (str.EndsWith("%") && str.Length > 1)
            {
                tempStr = str.Substring(0, str.Length - 1);
            }

            return float.Parse(tempStr) / 100;
        }


        public static Paper adjustPaperBounds(Paper paper)
        {
            //原始高度和宽度
            float originHeight = paper.getContentHeight();
            //新的高度和宽度
            IPrintJob printJob = paper.getPainterInfo().getAttributeManager().getPrinter().GetPrintJobByPaperIndex(paper.getIndex());
            PrintJobConfig pjSetting = printJob.getConfig();
            float headMargin = pjSetting.getBodyTopMargin(INCH) + pjSetting.getBodyTopMargin(INCH);
            float footMargin = pjSetting.getBodyBottomMargin(INCH) + pjSetting.getBodyBottomMargin(INCH);
            originHeight = originHeight + (headMargin * 72) + (footMargin * 72);
            //设置新的高度和宽度
            float originalWidth = paper.getPainterSize().Height;
            paper.setPainterSize(paper.getPainterSize().Width, originHeight);

            Canvas footer = paper.getFooter();
            if (footer != null)
            {
            }
            return paper;
        }

        /// <param name="strColor">形如:#FF000例如:清除#FFFFFF-->16777215</param>
        public static System.Drawing.Color hexToColor(String strColor)
        {
            // If StyleParser.hexToColor throws, the text is tried as a decimal ARGB integer, so
            // "16777215" (0x00FFFFFF) gives white with alpha 0. If that also fails, Color.Empty is
            // returned instead of an exception.
            try
            {
                return StyleParser.hexToColor(strColor);
            }
            catch (Exception)
            {
                try
                {

                    return System.Drawing.Color.FromArgb(int.Parse(strColor));
                }
                catch (Exception)
                {
                    return System.Drawing.Color.Empty;
                }
            }
        }

        /// <param name="color">#FF000</param>
        public static String colorToHex(System.Drawing.Color color)
        {
            return StyleParser.colorToHex(color);
        }

        public static void printOutPaper(Paper paper, String prefix)
        {
            // Builds a "#CtrlPrint#" message from the prefix and the painter bounds of the paper,
            // header, body and footer, writing "null" for each missing part; a null paper is
            // skipped.
            if (paper != null)
            {
                StringBuilder msg = new StringBuilder();
                msg.Append("#CtrlPrint#");
                msg.Append(prefix);
                msg.Append("-----");
                msg.Append("bound:");
                msg.Append(paper.getPainterBounds());
                msg.Append("head:");
                if (paper.getHeader() != null)
                    msg.Append(paper.getHeader().getPainterBounds());
                else
                    msg.Append("null");
                msg.Append("body:");
                if (paper.getBody() != null)
                    msg.Append(paper.getBody().getPainterBounds());
                else
                    msg.Append("null");
                msg.Append("foot:");
                if (paper.getFooter() != null)
                    msg.Append(paper.getFooter().getPainterBounds());
                else
                    msg.Append("null");
            }
        }
    }

    /// <summary>
    /// Margins held in public, writable fields.
    /// </summary>
    public class Insets
    {
        public int top = 0;

        public int bottom = 0;

        public int right = 0;

        public int left = 0;

        public Insets()
            : this(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Takes the margins clockwise from the top (top, right, bottom, left), which is not the
        /// order the fields are declared in.
        /// </summary>
        public Insets(int top, int right, int bottom, int left)
        {
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            this.left = left;
        }
    }
}
