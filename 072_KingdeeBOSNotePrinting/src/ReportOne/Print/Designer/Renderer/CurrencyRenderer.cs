/*
 * Draws a currency amount object on the design page. draw gets the text from
 * RendererUtil.getDrawingText. getFormatedText may convert it through a LanguageCondition chosen
 * by getLanguageCondition, then adds a currency prefix and an ending word. draw then paints the
 * background, the borders and the text. setReportObject must run before draw, because draw reads
 * the CurrencyObject it stores. The two formatting helpers are static and depend only on the
 * CurrencyProperty and the value passed to them.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Resource;

using System;
using System.Text;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    /// <summary>
    /// 金额文本绘制类
    /// </summary>
    public class CurrencyRenderer : AbstractObjectRenderer
    {
        /// <summary>
        /// 金额文本对象
        /// </summary>
        private CurrencyObject _objFinance;

        /// <summary>
        /// Casts the report object to CurrencyObject; an object of another type throws
        /// InvalidCastException here rather than later in draw.
        /// </summary>
        public override void setReportObject(ReportOne.Common.Element.IReportObject obj)
        {
            _objFinance = (CurrencyObject)obj;
        }

        /// <summary>
        /// Builds the text in three steps: the body, then a prefix inserted at index 0, then a
        /// suffix appended, so the prefix always comes before the converted amount. Example: code
        /// USD, mode 0, start symbol on and value "12.50" give "$12.50". With mode 1, English
        /// locale and both symbols on, the result is "SAY USD " plus the translated amount plus "
        /// ONLY". Codes other than CNY, RMB, HKD and USD, and locales other than the three checked,
        /// get no prefix.
        /// </summary>
        private static String getFormatedText(String code, String value, CurrencyProperty cp)
        {
            StringBuilder str = new StringBuilder(); ;
            // A value that already contains '$' is kept as it is and never goes to the translator,
            // even in upper-case mode.
            if (!(value.IndexOf('$') < 0)) {
                str.Append(value);
            } else {
                // Mode 0 keeps the figures unchanged; any other mode converts them with the
                // language condition for this currency and locale.
                if (cp.getUpperLower() == 0) {
                    str.Append(value);
                } else {
                    LanguageCondition condition = getLanguageCondition(cp);
                    str.Append(condition.translate2(value));
                }
            }

            if (cp.IsStartSymbol) {

                // The prefix follows the same mode flag: mode 0 uses a short symbol, and any
                // non-zero mode uses a currency name chosen by the locale of the property's
                // language.
                if (cp.getUpperLower() == 0) {
                    //小写
                    if (code == LanguageConstants.CODE_CNY||code == LanguageConstants.CODE_RMB) {
                        str.Insert(0, "¥");
                    }
                    else if (code == LanguageConstants.CODE_HKD) {
                        str.Insert(0, "HK$");
                    }
                    else if (code == LanguageConstants.CODE_USD)
                    {
                        str.Insert(0, "$");
                    }
                }
                else
                {//大写
                    int lcId = cp.getLanguage().getLocale();

                    if (code == LanguageConstants.CODE_CNY || code == LanguageConstants.CODE_RMB)
                    {
                        if (lcId == LanguageConstants.lcId_C_CH)
                        {//简体
                            str.Insert(0, ResManager.LoadKDString("人民币", "002425030019666", SubSystemType.BOS, new object[0]));
                        }

                        else if (lcId == LanguageConstants.lcId_C_HK)
                        {//繁体
                            str.Insert(0, ResManager.LoadKDString("人民幣", "002425030019669", SubSystemType.BOS, new object[0]));
                        }

                        else if (lcId == LanguageConstants.lcId_ENG)
                        {//英文
                            str.Insert(0, "SAY RMB ");
                        }

                    }
                    else if (code == LanguageConstants.CODE_HKD)
                    {
                        if (lcId == LanguageConstants.lcId_C_CH)
                        {//简体
                            str.Insert(0, ResManager.LoadKDString("港币", "002425030019672", SubSystemType.BOS, new object[0]));
                        }

                        else if (lcId == LanguageConstants.lcId_C_HK)
                        {//繁体
                            str.Insert(0, ResManager.LoadKDString("港幣", "002425030019675", SubSystemType.BOS, new object[0]));
                        }

                        else if (lcId == LanguageConstants.lcId_ENG)
                        {//英文
                            str.Insert(0, "SAY HKD ");
                        }
                    }
                    else if (code == LanguageConstants.CODE_USD)
                    {
                        if (lcId == LanguageConstants.lcId_C_CH)
                        {//简体
                            str.Insert(0, ResManager.LoadKDString("美元", "002024030006226", SubSystemType.BOS, new object[0]));
                        }

                        else if (lcId == LanguageConstants.lcId_C_HK)
                        {//繁体
                            str.Insert(0, ResManager.LoadKDString("美元", "002024030006226", SubSystemType.BOS, new object[0]));
                        }   

                        else if (lcId == LanguageConstants.lcId_ENG)
                        {//英文
                            str.Insert(0, "SAY USD ");
                        }
                    }
                }
            }
            // The ending word is added only when the mode is exactly 1, while the prefix treats
            // every non-zero mode as upper case. English gets " ONLY" and other locales get the
            // localized closing character.
            if (cp.IsEndSymbol && cp.getUpperLower() == 1)
            {//大写时才显示最后一个
                int lcId = cp.getLanguage().getLocale();
                if (lcId == LanguageConstants.lcId_ENG) {
                    str.Append(" ONLY");
                } else {
                     str.Append(ResManager.LoadKDString("整", "002024030012196", SubSystemType.BOS, new object[0]));
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Paints the object inside its own bounds. A text equal to RendererUtil.ErrorResult skips
        /// formatting and is drawn with a red font instead.
        /// </summary>
        public override void draw(System.Drawing.Graphics graphics, PageContainer c)
        {
            Rectangle r = new Rectangle(_objFinance.getX(), _objFinance.getY(), _objFinance.getWidth(), _objFinance.getHeight());

            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes attrib;

            if (_objFinance.GetStyleAttribute() == null)
            {
                attrib = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA();
            }
            else
            {
                attrib = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getSA(_objFinance.GetStyleAttribute());
            }

            String value = RendererUtil.getDrawingText(_objFinance);

            if (value == RendererUtil.ErrorResult)
            {
                attrib.setFontColor(Color.Red);
            }
            else
            {
                CurrencyProperty cp = _objFinance.getCurrencyProperty();
                //通过币别取得币别信息
                value = getFormatedText(cp.getCodeConstant(), value, cp);
            }

            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getStyle(attrib);

            drawBackground(graphics, r, style);

            // The dashed outline is painted first, so any border defined by the style is drawn
            // over it.
            RendererUtil.drawDashBorder(graphics, r);
            drawBorder(graphics, r, style);

            R1PrintStringRender sr = R1PrintStringRender.GetKeepClipInstance();
            // The text area is inset one pixel at left and top, and is two pixels narrower and
            // three pixels shorter, which keeps the text off the border lines.
            r = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 3);

            sr.DrawText(graphics, r, value, style, _objFinance);
        }

        /// <summary>
        /// 通用的币别金额处理方法
        /// </summary>
        /// <param name="cp"></param>
        /// <returns></returns>
        private static LanguageCondition getLanguageCondition(CurrencyProperty cp)
        {
            // The English locale gives "ENG-" plus the untrimmed currency code, or "ENG-Dollar"
            // when the code is blank. Other locales use only two modes: "Dollar" for USD (trimmed,
            // compared case-insensitively) and "Rmb" for every other code or a blank one. For
            // example, HKD in a Chinese locale is translated in Rmb mode.
            if (cp.getLanguage().getLocale() == LanguageConstants.lcId_ENG)
            {
                if (!string.IsNullOrWhiteSpace(cp.getCodeConstant()))
                {
                    return new LanguageCondition("ENG-" + cp.getCodeConstant());
                }
                else
                {
                    return new LanguageCondition("ENG-Dollar");
                }
            }
            else
            {
                string curCode = cp.getCodeConstant();
                string mode = "Rmb";
                if (!string.IsNullOrWhiteSpace(curCode))
                {
                    if (curCode.Trim().ToUpperInvariant() == "USD")
                    {
                        mode = "Dollar";
                    }
                    else
                    {
                        mode = "Rmb";
                    }
                }
                return new LanguageCondition(mode);
            }
        }
    }

}
