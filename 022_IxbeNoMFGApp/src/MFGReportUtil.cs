/*
 * Turns MRP calculation exception and adjustment records into localized, numbered display text for
 * production reports, resolves storage-location names from flexible-value tables, and fills
 * placeholders in report SQL. The AdjustEnum lookup is built once on first read and maps exception
 * and adjustment type codes to localized labels; every description method reads from it. The MRP
 * overload filters group-adjustment rows by a comma-separated list of demand entry keys and routes
 * each one through the private GetAdjustShow, while the report overloads pass every row to the
 * public GetAdjustShow. GetStockLocNames runs two queries: one for the location rows, then one for
 * the localized names of the values those rows reference.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 生产管理-报表工具类
    /// </summary>
    public static class MFGReportUtil
    {
        /// <summary>
        /// 获取调整选项枚举名称
        /// </summary>
        private static Dictionary<string, string> _adjustEnum;

        /// <summary>
        /// Lazily built map from two-digit type codes to labels loaded through ResManager in the
        /// current language; callers index it directly, so any code passed in must be one of these
        /// twelve keys or the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, string> AdjustEnum
        {
            get
            {
                // ListUtils.IsEmpty covers both the first read, when the field is null, and an
                // empty map, so the labels are built once and reused by later reads.
                if (ListUtils.IsEmpty(_adjustEnum))
                {
                    _adjustEnum = new Dictionary<string, string>();
                    _adjustEnum.Add("10", ResManager.LoadKDString("部分提前", "015096000003304", SubSystemType.MFG));
                    _adjustEnum.Add("11", ResManager.LoadKDString("整单提前", "015096000003305", SubSystemType.MFG));
                    _adjustEnum.Add("15", ResManager.LoadKDString("整单延后", "015096000003306", SubSystemType.MFG));
                    _adjustEnum.Add("16", ResManager.LoadKDString("部分延后", "015096000003307", SubSystemType.MFG));
                    _adjustEnum.Add("20", ResManager.LoadKDString("整单取消", "015096000003308", SubSystemType.MFG));
                    _adjustEnum.Add("21", ResManager.LoadKDString("部分取消", "015096000003309", SubSystemType.MFG));
                    _adjustEnum.Add("06", ResManager.LoadKDString("过去的开始日期", "015096000003310", SubSystemType.MFG));
                    _adjustEnum.Add("07", ResManager.LoadKDString("过去的结束日期", "015096000003311", SubSystemType.MFG));
                    _adjustEnum.Add("08", ResManager.LoadKDString("建议推迟交货日期", "015096000003312", SubSystemType.MFG));
                    _adjustEnum.Add("50", ResManager.LoadKDString("不存在BOM", "015064000014481", SubSystemType.MFG));
                    _adjustEnum.Add("25", ResManager.LoadKDString("超出最高库存量", "015064000014482", SubSystemType.MFG));
                    _adjustEnum.Add("96", ResManager.LoadKDString("低于安全库存", "015064000014483", SubSystemType.MFG));
                }

                return _adjustEnum;
            }
        }

        /// <summary>
        /// 获取仓位名称集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockLocIds"></param>
        /// <returns></returns>
        public static Dictionary<long, String> GetStockLocNames(Context ctx, List<long> stockLocIds)
        {
            //获取仓位对应的仓库属性ID
            StringBuilder sb = new StringBuilder();
            Dictionary<long, string> stockLoc = new Dictionary<long, string>();

            // Loads every column of the flexible-value detail rows whose FID is in the requested
            // list; the ids are longs, so joining them with commas gives a plain numeric IN list.
            sb.AppendLine(string.Format(" SELECT * FROM T_BAS_FLEXVALUESDETAIL WHERE FID IN({0}) ", string.Join(",", stockLocIds)));
            DynamicObjectCollection stockLocs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString());
            // No matching rows gives an empty map rather than null, so callers can index or
            // enumerate the result without a null check.
            if (stockLocs == null || stockLocs.Count() == 0)
            {
                return stockLoc;
            }

            //获取需组合值
            List<long> comRates = new List<long> { };
            // First pass collects the distinct values of each column whose upper-cased name
            // contains "FF"; null or blank values are skipped and the rest are converted to long,
            // so the second query fetches each referenced entry once.
            foreach (var item in stockLocs)
            {
                foreach (var prop in item.DynamicObjectType.Properties)
                {
                    if (prop.Name.ToUpperInvariant().IndexOf("FF") >= 0 && item[prop.Name] != null && !string.IsNullOrWhiteSpace(item[prop.Name].ToString()) && !comRates.Contains(Convert.ToInt64(item[prop.Name])))
                    {
                        comRates.Add(Convert.ToInt64(item[prop.Name]));
                    }
                }
            }

            if (comRates.Count() == 0)
            {
                return stockLoc;
            }

            sb.Clear();
            // Names are looked up only in the user's locale (LCID), so an entry with no name row
            // in that language contributes nothing to the joined text.
            sb.AppendLine(" SELECT FENTRYID,FNAME FROM T_BAS_FLEXVALUESENTRY_L ");
            sb.AppendLine(string.Format(" WHERE FENTRYID IN({0}) ", string.Join(",", comRates)));
            //需要的语言
            sb.AppendLine(string.Format(" AND FLOCALEID={0} ", ctx.UserLocale.LCID.ToString()));
            DynamicObjectCollection stockLocNames = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString());
            if (stockLocNames == null || stockLocNames.Count() == 0)
            {
                return stockLoc;
            }
            // Grouping by FENTRYID before building the dictionary keeps ToDictionary from throwing
            // if one entry id comes back in more than one row; each group holds all name rows for
            // that id.
            var objDict = stockLocNames.GroupBy(g => g.GetDynamicValue<long>("FENTRYID", 0)).ToDictionary(d => d.Key);

            //组合名称
            foreach (var item in stockLocs)
            {
                // Second pass walks the same "FF" columns in the same property order as the first,
                // so names appear in column order; duplicates are not removed here, so a value
                // referenced by two columns shows its name twice.
                List<string> nameList = new List<string>();
                foreach (var prop in item.DynamicObjectType.Properties)
                {
                    if (prop.Name.ToUpperInvariant().IndexOf("FF") >= 0 && item[prop.Name] != null && !string.IsNullOrWhiteSpace(item[prop.Name].ToString()))
                    {
                        IGrouping<long,DynamicObject> ffs;
                        if (objDict.TryGetValue(Convert.ToInt64(item[prop.Name]),out ffs))
                        {
                            var objs = ffs.ToList();
                            if (!ListUtils.IsEmpty(objs))
                            {
                                nameList.AddRange(objs.Select(s => s.GetDynamicValue<string>("FNAME", null)).ToList());
                            }
                        }
                        
                    }
                }
                // Keyed by the row's FID with names joined by commas; for example, FID 5 with FF
                // columns holding 101 and 102, named A and B, yields 5 → "A,B", and a row whose
                // values have no names maps to an empty string.
                stockLoc.Add(item.GetDynamicObjectItemValue<long>("FID", 0), string.Join(",", nameList));
            }

            return stockLoc;
        }

        /// <summary>
        /// 获取物料异常描述(生产MRP计算结果报表-物料需求-异常点击)
        /// </summary>
        /// <param name="dicExceptionRows">异常数据集</param>
        /// <param name="supplyRowKey">本需求行分录内码</param>
        /// <param name="exceptionCode">异常代码结果</param>
        /// <param name="rlEntryId">优化后需求来源</param>
        /// <returns></returns>
        public static string GetExceptionShowForMRP(Dictionary<string, IGrouping<string, DynamicObject>> dicExceptionRows, string supplyRowKey, out string exceptionCode, string rlEntryId = "")
        {
            // The out code starts empty, so a missing key returns both an empty description and an
            // empty code.
            exceptionCode = string.Empty;
            IGrouping<string, DynamicObject> exceptionRows;
            if (!dicExceptionRows.TryGetValue(supplyRowKey, out exceptionRows))
            {
                return string.Empty;
            }

            List<string> exceptionCodes = new List<string>();
            List<string> exceptionShow = new List<string>();
            List<string> adjustRows = new List<string>();
            // rlEntryId is a comma-separated list of demand entry keys with empty segments
            // dropped; when it is blank the list stays empty, so no group-adjustment row passes
            // the filter below.
            if (!string.IsNullOrWhiteSpace(rlEntryId))
            {
                adjustRows = rlEntryId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            //遍历异常集
            foreach (var r in exceptionRows)
            {
                ExceptionData exceptionRow = (ExceptionData)r;
                // The group-adjustment type is compared as its decimal enum value in string form;
                // rows of that type expand into their adjustment list instead of producing one
                // label.
                if (exceptionRow.ExceptionType.Equals(Enums.PLN_MrpException.MrpExceptionGroup.KdSupplyAdjust.ToString("d")))
                {
                    //群调整优化，取其中配置的优化行
                    foreach (var m in exceptionRow.MrpAdjustDataList)
                    {
                        // Only adjustment rows whose RLEntryPkId is in the requested list are
                        // shown; the private overload receives rlEntryId, so date-shift rows
                        // produce text only in this filtered path.
                        if (adjustRows.Contains(m.RLEntryPkId))
                        {
                            string aShow = GetAdjustShow(m, rlEntryId);
                            // A blank description skips the row entirely, code included, so
                            // numbering stays consecutive; each number is the current count plus
                            // one, giving "1.X;", "2.Y;" and so on.
                            if (!string.IsNullOrWhiteSpace(aShow))
                            {
                                exceptionCodes.Add(m.AdjType);
                                // 序号.描述; 序号.描述;
                                exceptionShow.Add(string.Format("{0}.{1};", exceptionShow.Count + 1, aShow));
                            }
                        }
                    }
                }
                else
                {
                    // Any other exception type contributes its own code and the AdjustEnum label
                    // for it.
                    exceptionCodes.Add(exceptionRow.ExceptionType);
                    // 序号.描述; 序号.描述;
                    exceptionShow.Add(string.Format("{0}.{1};", exceptionShow.Count + 1, AdjustEnum[exceptionRow.ExceptionType]));
                }
            }

            // Codes are joined with commas and entries with spaces; two exceptions with codes "20"
            // and "96" give code "20,96" and text "1.<label 20>; 2.<label 96>;".
            exceptionCode = string.Join(",", exceptionCodes);
            return string.Join(" ", exceptionShow);
        }

        /// <summary>
        /// 获取物料异常描述(生产MRP计算结果报表-物料需求和供应汇总)
        /// </summary>
        /// <param name="exceptionRows">异常数据集</param>
        /// <param name="supplyRowKey">需求单据体物料<币别>单位明细主键内码</param>
        /// <param name="exceptionCode">异常代码结果</param>
        /// <returns></returns>
        public static string GetExceptionShowForReport(IGrouping<string, DynamicObject> exceptionRows, string supplyRowKey, out string exceptionCode)
        {
            exceptionCode = string.Empty;
            // Works on one group the caller has already formed; if its Key differs from
            // supplyRowKey, nothing is produced and the code stays empty.
            if (!exceptionRows.Key.Equals(supplyRowKey))
            {
                return string.Empty;
            }

            List<string> exceptionCodes = new List<string>();
            List<string> exceptionShow = new List<string>();

            //遍历异常集
            foreach (var r in exceptionRows)
            {
                ExceptionData exceptionRow = (ExceptionData)r;
                if (exceptionRow.ExceptionType.Equals(Enums.PLN_MrpException.MrpExceptionGroup.KdSupplyAdjust.ToString("d")))
                {
                    //群调整优化，取其中配置的优化行
                    foreach (var m in exceptionRow.MrpAdjustDataList)
                    {
                        // Every adjustment row of a group-adjustment exception is described here,
                        // with no entry-key filter, by the public GetAdjustShow.
                        string aShow = GetAdjustShow(m);

                        // Unlike the MRP overload there is no blank-description check, so each
                        // adjustment row adds a code and a numbered entry.
                        exceptionCodes.Add(m.AdjType);
                        // 序号.描述; 序号.描述;
                        exceptionShow.Add(string.Format("{0}.{1};", exceptionShow.Count + 1, aShow));
                    }
                }
                else
                {
                    exceptionCodes.Add(exceptionRow.ExceptionType);
                    // 序号.描述; 序号.描述;
                    exceptionShow.Add(string.Format("{0}.{1};", exceptionShow.Count + 1, AdjustEnum[exceptionRow.ExceptionType]));
                }
            }

            // Output format matches GetExceptionShowForMRP: comma-joined codes and space-joined
            // "n.text;" entries.
            exceptionCode = string.Join(",", exceptionCodes);
            return string.Join(" ", exceptionShow);
        }

        /// <summary>
        /// 获取物料异常描述(生产MRP计算结果报表-需求异常物料和供应类异常汇总)
        /// </summary>
        /// <param name="exceptionRow">异常数据</param>
        /// <param name="exceptionCode">异常代码结果</param>
        /// <param name="isAdjustRow">是否优化行</param>
        /// <returns></returns>
        public static string GetExceptionShowForReport(DynamicObject exceptionRow, out string exceptionCode, bool isAdjustRow = false)
        {
            string exceptionShow = string.Empty;
            // isAdjustRow chooses how the row is read: false treats it as an exception record
            // whose type is looked up in AdjustEnum, true treats it as an adjustment record
            // described by GetAdjustShow; no numbering or separators are added here.
            if (!isAdjustRow)
            {
                ExceptionData exceptionData = (ExceptionData)exceptionRow;
                exceptionCode = exceptionData.ExceptionType;
                exceptionShow = AdjustEnum[exceptionData.ExceptionType];
            }
            else
            {
                // The code comes from AdjType rather than ExceptionType, so the flag must match
                // the kind of row passed in.
                MrpAdjustData adjustData = (MrpAdjustData)exceptionRow;
                exceptionCode = adjustData.AdjType;
                exceptionShow = GetAdjustShow(adjustData);
            }

            return exceptionShow;
        }

        /// <summary>
        /// 获取优化调整描述(优化行)
        /// </summary>
        /// <param name="adjustRow"></param>
        /// <param name="rlEntryId"></param>
        /// <returns></returns>
        private static string GetAdjustShow(MrpAdjustData adjustRow, string rlEntryId)
        {
            string result = string.Empty;
            // AdjType is compared with the enum's integer value formatted by "d2", which zero-pads
            // to two digits (a value of 6 would give "06"), the same form as the AdjustEnum keys.
            if (adjustRow.AdjType.Equals(((int)Enums.PLN_MrpException.CancelAll).ToString("d2")))
            {
                result = AdjustEnum[adjustRow.AdjType];
            }
            else if (adjustRow.AdjType.Equals(((int)Enums.PLN_MrpException.CancelPart).ToString("d2")))
            {
                // Partial cancellation puts the adjusted quantity before the label, so the text
                // names the quantity and the type but no dates.
                result = string.Format(ResManager.LoadKDString("数量{0}{1}", "015096000003316", SubSystemType.MFG), adjustRow.BaseAdjQty.ToString("G0"), AdjustEnum[adjustRow.AdjType]);
            }
            else
            {
                // Date-shift text is built only when rlEntryId is non-blank; otherwise result
                // stays empty and GetExceptionShowForMRP skips the row.
                if (!string.IsNullOrWhiteSpace(rlEntryId))
                {
                    // Datetime is read with .Value, so a date-shift row must carry an original
                    // date or this throws InvalidOperationException; a missing AdjDatetime only
                    // leaves the target date blank.
                    string oldTime = adjustRow.Datetime.Value.ToString("yyyy/MM/dd");
                    string newTime = adjustRow.AdjDatetime.HasValue ? adjustRow.AdjDatetime.Value.ToString("yyyy/MM/dd") : string.Empty;
                    // The template takes quantity, original date, label, day count and new date;
                    // quantity 100, AdjType "11" and AdjDays 3 give "数量100从<original
                    // date>整单提前3天至<new date>".
                    result = string.Format(ResManager.LoadKDString("数量{0}从{1}{2}{3}天至{4}", "015096000003317", SubSystemType.MFG), adjustRow.BaseAdjQty.ToString("G0"),
                   oldTime, AdjustEnum[adjustRow.AdjType], adjustRow.AdjDays, newTime);

                    // A missing AdjStartDate or AdjDatetime appends, after "。", the localized note
                    // that the date adjustment is outside the working calendar range.
                    if (!adjustRow.AdjStartDate.HasValue || !adjustRow.AdjDatetime.HasValue)
                    {
                        string otherInfo = string.Format(ResManager.LoadKDString("日期调整超出工作日历范围！", "015064000024680", SubSystemType.MFG), AdjustEnum[adjustRow.AdjType]);
                        result = string.Format("{0}。{1}", result, otherInfo);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取优化调整描述(优化行)
        /// </summary>
        /// <param name="adjustRow"></param>
        /// <returns></returns>
        public static string GetAdjustShow(MrpAdjustData adjustRow)
        {
            string result = string.Empty;
            // Same rules as the private overload, except that date-shift rows are described with
            // no rlEntryId condition; this is the version the report overloads use.
            if (adjustRow.AdjType.Equals(((int)Enums.PLN_MrpException.CancelAll).ToString("d2")))
            {
                result = AdjustEnum[adjustRow.AdjType];
            }
            else if (adjustRow.AdjType.Equals(((int)Enums.PLN_MrpException.CancelPart).ToString("d2")))
            {
                result = string.Format(ResManager.LoadKDString("数量{0}{1}", "015096000003316", SubSystemType.MFG), adjustRow.BaseAdjQty.ToString("G0"), AdjustEnum[adjustRow.AdjType]);
            }
            else
            {
                // As in the private overload, Datetime must have a value, and a missing
                // AdjDatetime leaves the text ending after "至" with no new date.
                string oldTime = adjustRow.Datetime.Value.ToString("yyyy/MM/dd");
                string newTime = adjustRow.AdjDatetime.HasValue ? adjustRow.AdjDatetime.Value.ToString("yyyy/MM/dd") : string.Empty;
                result = string.Format(ResManager.LoadKDString("数量{0}从{1}{2}{3}天至{4}", "015096000003317", SubSystemType.MFG), adjustRow.BaseAdjQty.ToString("G0"),
               oldTime, AdjustEnum[adjustRow.AdjType], adjustRow.AdjDays, newTime);

                // The calendar-range note is appended on the same condition as in the private
                // overload.
                if (!adjustRow.AdjStartDate.HasValue || !adjustRow.AdjDatetime.HasValue)
                {
                    string otherInfo = string.Format(ResManager.LoadKDString("日期调整超出工作日历范围！", "015064000024680", SubSystemType.MFG), AdjustEnum[adjustRow.AdjType]);
                    result = string.Format("{0}。{1}", result, otherInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// 取SQL语句中的@@标记替换成相应的内容
        /// </summary>
        /// <param name="oraSql"></param>
        /// <returns></returns>
        public static string FormatFormSql(string oraSql, string sysTable, string tempTable, string baseSeq = "", string baseFilter = "")
        {
            // Each placeholder is replaced in the running result, while each presence check reads
            // the original text; a blank value becomes a single space, so the neighbouring SQL
            // tokens stay separated.
            string returnSql = oraSql;
            string tempSql = string.Empty;

            // The placeholders contain no regex metacharacters, so Regex.Replace swaps every
            // occurrence literally; each value is padded with a space on both sides.
            if (oraSql.Contains("@BASESEQ@"))
            {
                tempSql = ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseSeq) ? " " : " " + baseSeq + " ";
                returnSql = Regex.Replace(returnSql, "@BASESEQ@", tempSql);
            }

            if (oraSql.Contains("@SYSTABLE@"))
            {
                tempSql = ObjectUtils.IsNullOrEmptyOrWhiteSpace(sysTable) ? " " : " " + sysTable + " ";
                returnSql = Regex.Replace(returnSql, "@SYSTABLE@", tempSql);
            }

            if (oraSql.Contains("@TEMPTABLE@"))
            {
                tempSql = ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempTable) ? " " : " " + tempTable + " ";
                returnSql = Regex.Replace(returnSql, "@TEMPTABLE@", tempSql);
            }

            if (oraSql.Contains("@BASEFILTER@"))
            {
                // A blank filter becomes " 1=1 " rather than a space, so a WHERE or AND written
                // around @BASEFILTER@ still parses and matches every row.
                tempSql = ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseFilter) ? " 1=1 " : " " + baseFilter + " ";
                returnSql = Regex.Replace(returnSql, "@BASEFILTER@", tempSql);
            }

            // Placeholders that are absent are left alone, so SQL containing none of them comes
            // back unchanged.
            return returnSql;
        }
    }
}
