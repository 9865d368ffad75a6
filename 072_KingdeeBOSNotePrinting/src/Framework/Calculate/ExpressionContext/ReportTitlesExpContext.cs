/*
 * Builds the expression context for report-level settings from the report titles and the print
 * data. GetField resolves a name in a fixed order: title keys first, then entries in Option, then
 * the literal "MoveRptPrintData", all ignoring case. Titles and print data are returned wrapped in
 * their reflection adapters. Option is public, so callers can add values after construction, but
 * expressions cannot write.
 */
#region Codegen
using System;
using System.Collections.Concurrent;

using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc;
using Kingdee.BOS.Util;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class ReportTitlesExpContext:NExpContext
    {
        private readonly ReportTitles RptTitles;
        private readonly ConcurrentDictionary<string, ReportTitle> RptTitleMap;
        public readonly ConcurrentDictionary<string, object> Option;
        private readonly MoveRptPrintData RptPrintData;

        /// <summary>
        /// 报表标题上下文：如各种配置等，和主键没有直接关系
        /// </summary>
        /// <param name="rptTitles"></param>
        /// <param name="rptPrintData"></param>
        public ReportTitlesExpContext(ReportTitles rptTitles,MoveRptPrintData rptPrintData)
        {
            RptTitles = rptTitles;
            RptTitleMap = new ConcurrentDictionary<string, ReportTitle>(StringComparer.OrdinalIgnoreCase);
            // Iterating a null title collection throws, so callers must pass a collection even
            // when it is empty.
            foreach (var reportTitle in rptTitles)
            {
                // Null titles are skipped. For duplicate keys that differ only in case, the update
                // delegate returns the stored value, so the first title wins.
                if(reportTitle == null)continue;
                // Key need upper,"fHUIZONGXIANSHI" not match "FHUIZONGXIANSHI"
                RptTitleMap.AddOrUpdate(
                    reportTitle.TitleKey,
                    reportTitle,
                    (k,v)=>v);
            }
            RptPrintData = rptPrintData;
            Option = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            BindGetField(this.GetField);
            BindSetField(this.SetField);
        }
        
        private bool GetField(string key,out object value)
        {
            ReportTitle reportTitle;
            // A title shadows an Option entry with the same name. Example: with title "FX" and
            // option "fx", the name "fx" returns the title adapter.
            if (RptTitleMap.TryGetValue(key, out reportTitle))
            {
                value = new ReportTitleAdapter(reportTitle);
                return true;
            }

            // Values in Option are returned as stored, without any adapter.
            if (Option != null && Option.TryGetValue(key, out value))
            {
                return true;
            }

            // Reached only when neither a title nor an option carries this name; a null print data
            // object is reported as not found.
            if (StringUtils.EqualsIgnoreCase(key, "MoveRptPrintData") && RptPrintData != null)
            {
                value = new MoveRptPrintDataAdapter(RptPrintData);
                return true;
            }
            
            value = null;
            return false;
        }
        
        private bool SetField(string key, object value)
        {
            return false;
        }
    }
}
