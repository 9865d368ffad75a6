/*
 * Checks that a title-area expression can be evaluated. It evaluates the expression against the
 * given report titles and a fixed sample of print position data. The result comes back as a
 * ResultInfo: success with the value as a string, or failure with a message.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.Tools
{
    /// <summary>
    /// 标题区表达式校验
    /// </summary>
    public class TitleExpressionValidator
    {
        /// <summary>
        /// 打印标题区域内容
        /// </summary>
        public ReportTitles RptTitles;

        /// <summary>
        /// 标题区表达式
        /// </summary>
        public string Expression;

        public ResultInfo<string> Check()
        {
            if (RptTitles == null)
            {
                // Both inputs are checked before anything is evaluated; a missing input gives a
                // failed result with a fixed message.
                return new ResultInfo<string>("ReportTitles is null", null, false);
            }

            if (Expression.IsNullOrEmptyOrWhiteSpace())
            {
                return new ResultInfo<string>("TitleExpression is null or empty or whilespace", null, false);
            }

            {
                // Fixed sample values (record 0, book 1, pages 1 to 30) let expressions that refer
                // to page or book numbers resolve without a real print job.
                var moveData = new MoveRptPrintData
                {
                    RecordId = 0,
                    BookNumber = 1,
                    StartPageNumber = 1,
                    EndPageNumber = 30,
                };
                var context = new ReportTitlesExpContext(RptTitles, moveData);
                var expCalResult = NExpCalculate.DefaultInstance().Run(Expression, context);
                if (expCalResult != null && expCalResult.ResultCode == ResultCode.Success)
                {
                    // The value is turned into a string with Object2String, so callers always get
                    // text.
                    return new ResultInfo<string>(null, expCalResult.Result.Object2String(), true);
                }
                // A null calculation result falls back to "Unknown Error".
                return new ResultInfo<string>(expCalResult?.Message ?? "Unknown Error", null, false);
            }
        }

    }
}
