/*
 * Turns six header and footer RTF regions into printer format strings. The constructor fills a
 * keyword table from the PrintContext. Parse then loads each region into a RichTextBox and takes
 * one color and font for it. It rewrites the region's text by replacing &-prefixed keywords with
 * their codes or context values and doubling slashes, then prefixes a /l, /c or /r position code
 * and a font code string. Results land in the Header and Footer properties, their per-region parts
 * and plain texts, and a six-slot Colors array; these are null until Parse has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class HeaderAndFooterParser
    {
        /// <summary>
        /// 关键字
        /// </summary>
        private Dictionary<string, string> _keywords;

        /// <summary>
        /// 从富文本中获取颜色，字体，文本值（示例：左页眉）
        /// </summary>
        /// <param name="rtf"></param>
        /// <returns></returns>
        private RtfColorFontAndText GetRtfColorFontAndText(string rtf)
        {
            // A new RichTextBox is used only to parse the RTF. The whole region gets the color and
            // font reported for the box's current selection, so mixed formatting inside one region
            // collapses to a single run.
            System.Windows.Forms.RichTextBox rtb = new System.Windows.Forms.RichTextBox();
            rtb.Rtf = rtf;

            string keywordReg = this.BuildKeywordReg();
            RtfColorFontAndText rtfColorFontAndText = new RtfColorFontAndText();
            rtfColorFontAndText.Color = rtb.SelectionColor;
            rtfColorFontAndText.Font = rtb.SelectionFont;
            if (!string.IsNullOrWhiteSpace(rtb.Text))
            {
                // Walks the plain text one token at a time. An '&' plus a keyword becomes the
                // keyword's value, an '&' plus anything else drops both characters, and any other
                // character is copied with '/' doubled. Example: "a/b&p" gives "a//b/p"; a
                // trailing lone "&" steps past the end and ends the loop.
                int index = 0;
                do
                {
                    string tempText;
                    int length;
                    if (rtb.Text.Substring(index, 1) == "&")
                    {
                        // The ^ anchors match at the start of this substring, so only a keyword
                        // beginning exactly at the '&' counts; the matched text minus its '&' is
                        // the dictionary key.
                        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(rtb.Text.Substring(index), keywordReg);
                        if (match.Success)
                        {
                            length = match.Length;
                            tempText = this._keywords[match.Value.Substring(1)];
                        }
                        else//不是关键字
                        {
                            length = 2;
                            tempText = "";
                        }
                    }
                    else
                    {
                        length = 1;
                        // Doubling the slash keeps a literal slash apart from the /-prefixed codes
                        // that keywords and ParseDetail put into the same string.
                        tempText = rtb.Text.Substring(index, 1).Replace("/", "//");
                    }
                    rtfColorFontAndText.Text.Append(tempText);
                    index += length;
                } while (index < rtb.TextLength);
            }

            return rtfColorFontAndText;
        }

        /// <summary>
        /// 获取RTF对象列表
        /// </summary>
        /// <param name="rtf">富文本</param>
        /// <returns>按颜色和字体分段的RTF对象列表</returns>
        private List<RtfColorFontAndText> GetRTFList(string rtf)
        {
            System.Windows.Forms.RichTextBox rtb = new System.Windows.Forms.RichTextBox();
            rtb.Rtf = rtf;
            string keywordReg = this.BuildKeywordReg();
            List<RtfColorFontAndText> result = new List<RtfColorFontAndText>();
            if (!string.IsNullOrWhiteSpace(rtb.Text))
            {
                int index = 0;
                do
                {
                    string tempText;
                    int length;

                    if (rtb.Text.Substring(index, 1) == "&")
                    {
                        //校验是否是合法的关键字
                        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(rtb.Text.Substring(index), keywordReg);
                        if (match.Success)
                        {
                            length = match.Length;
                            tempText = this._keywords[match.Value.Substring(1)];
                        }
                        else//不是关键字
                        {
                            length = 2;
                            tempText = "";
                        }
                    }
                    else
                    {
                        length = 1;
                        tempText = rtb.Text.Substring(index, 1).Replace("/", "//");
                    }
                    // Selecting the token's first character makes SelectionColor and SelectionFont
                    // report that character's formatting; for a keyword token the rest of its
                    // characters are not checked.
                    rtb.Select(index, 1);
                    
                    RtfColorFontAndText tempObj = null;
                    if (result.Count > 0)
                    {
                        tempObj = result.Last();
                    }
                    System.Drawing.Color color = rtb.SelectionColor;
                    System.Drawing.Font font = rtb.SelectionFont;
                    // Only the last run is compared, so a format that returns after a different
                    // one starts a new entry rather than merging back.
                    if (tempObj != null && color.Equals(tempObj.Color) && font.Equals(tempObj.Font))
                    {
                        tempObj.Text.Append(tempText);
                    }
                    else
                    {
                        tempObj = new RtfColorFontAndText();
                        tempObj.Color = rtb.SelectionColor;
                        tempObj.Font = rtb.SelectionFont;
                        tempObj.Text.Append(tempText);
                        result.Add(tempObj);

                    }
                    index += length;
                } while (index < rtb.TextLength);
            }

            return result;
        }

        /// <summary>
        /// 从富文本读取文本值（示例：左页眉）
        /// </summary>
        private string GetHeaderAndFooterText(string rtf)
        {

            // Returns the region's plain text as typed, with keywords unresolved and slashes not
            // doubled, unlike the formatted strings.
            System.Windows.Forms.RichTextBox rtb = new System.Windows.Forms.RichTextBox();
            rtb.Rtf = rtf;
            return rtb.Text;
        }

        /// <summary>
        ///  富文本对象
        /// </summary>
        private class RtfColorFontAndText
        {
            /// <summary>
            /// One formatted run: the color and font apply to all of Text. Text starts empty so
            /// callers can append to it at once.
            /// </summary>
            public System.Drawing.Color Color;
            public System.Drawing.Font Font;
            public StringBuilder Text;

            public RtfColorFontAndText()
            {
                this.Text = new StringBuilder();
            }
        }

        /// <summary>
        /// Keyword names come from localized resources, so what a user types after &amp; depends on
        /// the UI language. They are also dictionary keys and must differ from each other and from
        /// "p" and "pc", since Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static readonly string KEYWORD_PAGE_INDEX = Kingdee.BOS.Resource.ResManager.LoadKDString("[页码]", "002417030020370", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
        public static readonly string KEYWORD_PAGE_COUNT = Kingdee.BOS.Resource.ResManager.LoadKDString("[总页数]", "002417030020371", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
        public static readonly string KEYWORD_DATE = Kingdee.BOS.Resource.ResManager.LoadKDString("[日期]", "002417030020372", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
        public static readonly string KEYWORD_TIME = Kingdee.BOS.Resource.ResManager.LoadKDString("[时间]", "002417030020373", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
        public static readonly string KEYWORD_REPORT_NAME = Kingdee.BOS.Resource.ResManager.LoadKDString("[文件]", "002417030020374", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
        public static readonly string KEYWORD_SHEET_NAME = Kingdee.BOS.Resource.ResManager.LoadKDString("[页签名]", "002417030020375", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
        public static readonly string KEYWORD_USER_NAME = Kingdee.BOS.Resource.ResManager.LoadKDString("[制作人]", "002417030020376", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
        public static readonly string KEYWORD_AUDIT_NAME = Kingdee.BOS.Resource.ResManager.LoadKDString("[审核人]", "002417000003998", Kingdee.BOS.Resource.SubSystemType.WEBFORM);

        public HeaderAndFooterParser(PrintContext ctx)
        {
            // Context must be set first, because RegisteKeywords reads its report caption, sheet
            // name, user name and auditor into the table.
            this.Context = ctx;
            this.RegisteKeywords();
        }

        /// <summary>
        /// 构建关键字正则表达式
        /// </summary>
        /// <returns></returns>
        private string BuildKeywordReg()
        {
            // Builds one alternation with an anchored ^& branch per key and brackets escaped; keys
            // "p" and "pc" give "^&p|^&pc". It is rebuilt from the current table on every call.
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in _keywords)
            {
                if (sb.Length > 0)
                {
                    sb.Append("|");
                }
                sb.AppendFormat("^&{0}", pair.Key.Replace("[", "\\[").Replace("]", "\\]"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 注册关键字
        /// </summary>
        private void RegisteKeywords()
        {
            // Whatever this branch leaves, the table is replaced by a new dictionary below and
            // filled with ten entries.
            if (_keywords != null)
            {
                _keywords.Clear();
            }
            else
            {
                _keywords = new Dictionary<string, string>();
            }

            //注册关键字
            _keywords = new Dictionary<string, string>();
            // The short keys "p" and "pc" carry the same codes as the localized page-number and
            // page-count names.
            _keywords.Add("p", "/p");
            _keywords.Add("pc", "/pc");
            _keywords.Add(KEYWORD_PAGE_INDEX, "/p");
            _keywords.Add(KEYWORD_PAGE_COUNT, "/pc");
            _keywords.Add(KEYWORD_DATE, "/ds");
            _keywords.Add(KEYWORD_TIME, "/ts");
            // These four take the context's values at construction time; a later change to the
            // PrintContext does not reach this parser's table.
            _keywords.Add(KEYWORD_REPORT_NAME, this.Context.ReportCaption);
            _keywords.Add(KEYWORD_SHEET_NAME, this.Context.SheetName);
            _keywords.Add(KEYWORD_USER_NAME, this.Context.UserName);
            _keywords.Add(KEYWORD_AUDIT_NAME, this.Context.Auditor);
        }

        /// <summary>
        /// 打印上下文
        /// </summary>
        public PrintContext Context { get; private set; }

        /// <summary>
        /// 页眉
        /// </summary>
        public string Header { get; private set; }

        public string HeaderLeft { get; private set; }
        public string HeaderLeftText { get; private set; }
        public string HeaderCenter { get; private set; }
        public string HeaderCenterText { get; private set; }
        public string HeaderRight { get; private set; }
        public string HeaderRightText { get; private set; }
        /// <summary>
        /// 页脚
        /// </summary>
        public string Footer { get; private set; }
        public string FooterLeft { get; private set; }
        public string FooterLeftText { get; private set; }
        public string FooterCenter { get; private set; }
        public string FooterCenterText { get; private set; }
        public string FooterRight { get; private set; }
        public string FooterRightText { get; private set; }

        /// <summary>
        /// Set by Parse to six entries in the fixed order header left, center, right, then footer
        /// left, center, right, at indexes 0 to 5.
        /// </summary>
        public System.Drawing.Color[] Colors {get;private set;}
        /// <summary>
        /// 页眉页脚解析处理
        /// </summary>
        /// <param name="headerLeftRtf">页眉左区域</param>
        /// <param name="headerCenterRtf">页眉中区域</param>
        /// <param name="headerRightRtf">页眉右区域</param>
        /// <param name="footerLeftRtf">页脚左区域</param>
        /// <param name="footerCenterRtf">页脚中区域</param>
        /// <param name="footerRightRtf">页脚右区域</param>
        public void Parse(string headerLeftRtf, string headerCenterRtf, string headerRightRtf, string footerLeftRtf, string footerCenterRtf, string footerRightRtf)
        {
            RtfColorFontAndText hl, hc, hr, fl, fc, fr;
            //获取颜色，字体，文本
            hl = GetRtfColorFontAndText(headerLeftRtf);
            hc = GetRtfColorFontAndText(headerCenterRtf);
            hr = GetRtfColorFontAndText(headerRightRtf);
            fl = GetRtfColorFontAndText(footerLeftRtf);
            fc = GetRtfColorFontAndText(footerCenterRtf);
            fr = GetRtfColorFontAndText(footerRightRtf);
           

            // A new array is created on each call. The index below tracks the slot for the region
            // being handled and selects which color ParseDetail writes.
            this.Colors = new System.Drawing.Color[6];
            int index = 0;
            //次序不能变：Header、Footer三个位置分别为：Left，Center，Right
            this.HeaderLeftText = GetHeaderAndFooterText(headerLeftRtf);
            // Each part is a position code followed by ParseDetail's font codes and text; region
            // text "Page&p" in 9 pt Arial gives /l/fn"Arial"/fz"9"/fb0/fi0/fk0/fu0Page/p.
            this.HeaderLeft = string.Format("/l{0}", this.ParseDetail(index, hl));
            ++index;

            this.HeaderCenterText = GetHeaderAndFooterText(headerCenterRtf);
            this.HeaderCenter = string.Format("/c{0}", this.ParseDetail(index, hc));
            ++index;
            
            this.HeaderRightText = GetHeaderAndFooterText(headerRightRtf);
            this.HeaderRight = string.Format("/r{0}", this.ParseDetail(index, hr));

            // Header is the three parts joined with nothing between them, left then center then
            // right. The index is advanced after this so the footer starts at slot 3.
            this.Header = string.Format("{0}{1}{2}", this.HeaderLeft, this.HeaderCenter, this.HeaderRight);
            ++index;

            #region footer            
            this.FooterLeftText = GetHeaderAndFooterText(footerLeftRtf);
            this.FooterLeft = string.Format("/l{0}", this.ParseDetail(index, fl));
            ++index;

            this.FooterCenterText = GetHeaderAndFooterText(footerCenterRtf);
            this.FooterCenter = string.Format("/c{0}", this.ParseDetail(index, fc));
            ++index;
           
            this.FooterRightText = GetHeaderAndFooterText(footerRightRtf);
            this.FooterRight = string.Format("/r{0}", this.ParseDetail(index, fr));
            
            this.Footer = string.Format("{0}{1}{2}", this.FooterLeft, this.FooterCenter, this.FooterRight);
            #endregion
        }

        /// <summary>
        /// 获取页眉页脚的详细信息（颜色，字体，页眉页脚格式化后的字符串）
        /// </summary>
        /// <param name="colorIndex">颜色数组下标</param>
        /// <param name="rtfObj">rtfObj(颜色，字体，文本)的对象</param>
        private string ParseDetail(int colorIndex, RtfColorFontAndText rtfObj)
        {
            // Writes the region's color into Colors as a side effect, so Colors must already be
            // allocated. It then returns the font codes followed by the resolved text.
            StringBuilder sb = new StringBuilder();
        #region 颜色
            this.Colors[colorIndex] = rtfObj.Color;
        #endregion

            #region 字体
            sb.Append(this.BuildFontString(rtfObj.Font));
            #endregion

            #region 文字
            sb.Append(rtfObj.Text);
            #endregion

            return sb.ToString();
        }
        

        /// <summary>
        /// 打印页面字体格式
        /// /fn"MicrosoftYaHei"/fz"9"/fb0/fi0/fk0/fu0
        /// </summary>
        /// <param name="font">字体</param>
        /// <returns>例如：/fn"MicrosoftYaHei"/fz"9"/fb0/fi0/fk0/fu0
        /// 字体、字体大小、加粗、斜体、删除线、下划线</returns>
        private string BuildFontString(System.Drawing.Font font)
        {
            StringBuilder sb = new StringBuilder();
            // Expects a non-null font. For example, 10.5 pt bold underlined Arial gives
            // /fn"Arial"/fz"10.5"/fb1/fi0/fk0/fu1, with each style flag written as 1 or 0.
            sb.AppendFormat("/fn\"{0}\"", font.Name);
            sb.AppendFormat("/fz\"{0}\"", font.Size.ToString());
            sb.AppendFormat("/fb{0}", font.Bold ? 1 : 0);
            sb.AppendFormat("/fi{0}", font.Italic ? 1 : 0);
            sb.AppendFormat("/fk{0}", font.Strikeout ? 1 : 0);
            sb.AppendFormat("/fu{0}", font.Underline ? 1 : 0);
            return sb.ToString();
        }
    }
}
