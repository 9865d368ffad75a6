/*
 * Exposes ReportTitleDisplay, which finds one report title entry by key in a serialized
 * ReportTitles value and returns it wrapped in a ReportTitleAdapter. It overrides neither
 * InitRuntimeArgs nor the parsing hooks, so it works only from its two arguments.
 */
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.Util;
using IronPython.Compiler.Ast;
using System;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 报表表头项显示函数
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    internal class ReportTitleDisplayFunc : AbstractFunc
    {
        /// <summary>
        /// 函数名
        /// </summary>
        public override string GetFunctionKey()
        {
            return "ReportTitleDisplay";
        }
        public override AbstractFunc CreateNewInstance()
        {
            return new ReportTitleDisplayFunc();
        }
        /// <summary>
        /// 返回表达式代表的函数的真正函数
        /// </summary>
        /// <returns></returns>
        public override object GetFuncDelegate()
        {
            return new Func<object, string, object>(GetReportTitle);
        }

        private object GetReportTitle(object reportTitlesObj,string titleKey)
        {
            if (reportTitlesObj == null)
                return null;
            ReportTitles orgReportTitles = null;
            // The first argument is converted to a string and deserialized as ReportTitles; a
            // value that does not deserialize to that type gives null.
            var orgReportTitlesObj = ObjectUtils.Deserialize(typeof(ReportTitles), ObjectUtils.Object2String(reportTitlesObj));
            orgReportTitles = orgReportTitlesObj as ReportTitles;
            if (orgReportTitles == null)
                return null;

            if (titleKey != null)
                titleKey = titleKey.Trim();
            // The trimmed key is compared without regard to case, and the first matching title is
            // taken; no match gives null.
            var rptTitle = (from p in orgReportTitles
                            where StringUtils.EqualsIgnoreCase(p.TitleKey, titleKey)
                            select p).FirstOrDefault();
            if (rptTitle == null)
                return null;
            return new ReportTitleAdapter(rptTitle);

        }
    }
}
