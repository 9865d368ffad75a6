/*
 * Checks FormatTranslateUtil.Translate on the amount "1234.5" in two styles. The Chinese RMB style
 * is passed by its enum name, and the English dollar style by its integer value written as text.
 * Both forms of Type must be accepted.
 */
using Kingdee.BOS.NumFormatTran;
using Kingdee.BOS.Util;
using Xunit;

namespace Enterprise.Tests
{
    public class P028_AmountTextTests
    {
        [Fact]
        public void FormatTranslateUtilWritesAmountsInChineseRmbAndEnglishDollarWords()
        {
            Assert.Equal("壹仟贰佰叁拾肆元伍角", FormatTranslateUtil.Translate(new FormatTranslate
            {
                Resource = "1234.5",
                Type = UpperStyle.ChineseRmbStyle.ToString()
            }));
            // 031's formatters hand the style over as its integer value written as text.
            Assert.Equal("ONE THOUSAND TWO HUNDRED AND THIRTY FOUR DOLLARS AND FIFTY CENTS ONLY", FormatTranslateUtil.Translate(new FormatTranslate
            {
                Resource = "1234.5",
                Type = ((int)UpperStyle.EnglishUppercaseDollarsStyle).ToString()
            }));
        }
    }
}
