/*
 * Helpers for the planning reports. They build a cached map from adjustment-type codes to
 * localized labels and turn an adjustment row into a display message. They also look up material
 * base units and unit precision in the database, and add extension methods for week numbers and
 * fixed-decimal text. GetAdjustShow reads the adjustment fields from a row into a tuple and passes
 * it to GetAdjustMsg, which takes its label from AdjustEnum.
 */
namespace IxbeNo.MFG.PLN.App.Core
{
    using Kingdee.BOS;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.QM.ParamOption;
    using MFG.App;
    using Kingdee.BOS.Core.SqlBuilder;
    using System;
    using System.Collections.Generic;
    using System.Data;

    using System.Linq;

    using Kingdee.BOS.Orm.DataEntity;
    using IxbeNo.Core.MFG.EntityHelper;

    public static class RptUtils
    {
        static RptUtils()
        {
        }
        
        /// <summary>
        /// Cache behind AdjustEnum; it stays unset until the property is first read.
        /// </summary>
        private static Dictionary<string, string> _adjustEnum;
        public static Dictionary<string, string> AdjustEnum
        {
            get
            {
                // The map is filled on first access and on any later access that finds it empty.
                // After that, the same dictionary instance is returned.
                if (ListUtils.IsEmpty(_adjustEnum))
                {
                    _adjustEnum = new Dictionary<string, string>();
                    // 日期调整
                    _adjustEnum.Add("10", ResManager.LoadKDString("部分提前", "015096000003304", SubSystemType.MFG));
                    _adjustEnum.Add("11", ResManager.LoadKDString("整单提前", "015096000003305", SubSystemType.MFG));
                    _adjustEnum.Add("15", ResManager.LoadKDString("整单延后", "015096000003306", SubSystemType.MFG));
                    _adjustEnum.Add("16", ResManager.LoadKDString("部分延后", "015096000003307", SubSystemType.MFG));

                    // 数量调整规则中的
                    _adjustEnum.Add("20", ResManager.LoadKDString("整单取消", "015096000003308", SubSystemType.MFG));
                    _adjustEnum.Add("21", ResManager.LoadKDString("部分取消", "015096000003309", SubSystemType.MFG));

                    // 一般调整类型
                    _adjustEnum.Add("06", ResManager.LoadKDString("过去的开始日期", "015096000003310", SubSystemType.MFG));
                    _adjustEnum.Add("07", ResManager.LoadKDString("过去的结束日期", "015096000003311", SubSystemType.MFG));
                   
                    _adjustEnum.Add("08", ResManager.LoadKDString("建议推迟交货日期", "015096000003312", SubSystemType.MFG));

                    // These codes have no special branch in GetAdjustMsg, so they are shown with
                    // the date template, like every code other than "20" and "21".
                    _adjustEnum.Add("50", ResManager.LoadKDString("不存在BOM", "015094000026990", SubSystemType.MFG));
                    _adjustEnum.Add("25", ResManager.LoadKDString("超出最高库存量", "015094000026991", SubSystemType.MFG));
                    _adjustEnum.Add("96", ResManager.LoadKDString("低于安全库存", "015094000026992", SubSystemType.MFG));
                }
                return _adjustEnum;
            }
        }
        
        /// <summary>
        /// Week number for the date under the current thread culture's calendar, week rule and
        /// first day of week, so the same date can give different numbers under different cultures.
        /// </summary>
        public static int WeekOfYear(this DateTime datetime)
        {
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            return cultureInfo.Calendar.GetWeekOfYear(datetime, cultureInfo.DateTimeFormat.CalendarWeekRule, cultureInfo.DateTimeFormat.FirstDayOfWeek);
        }
        
        /// <summary>
        /// Maps each material's FMasterId to the base unit found for it. The ids go in as one
        /// table-valued parameter that fn_StrSplit turns into rows for the join. An empty or null
        /// input returns an empty dictionary without querying.
        /// </summary>
        public static Dictionary<long, long> GetBaseUnitId(Context ctx, List<long> materialIds)
        {
            Dictionary<long, long> baseUnitIdDic = new Dictionary<long, long>();
            if (ListUtils.IsEmpty(materialIds)) return baseUnitIdDic;
            string sqlSentence = @"SELECT TM.FMasterId,M1.FBASEUNITID FROM T_BD_MATERIAL TM INNER JOIN T_BD_MATERIALBASE M1 ON M1.FMATERIALID=TM.FMATERIALID 
                                INNER JOIN TABLE(fn_StrSplit(@FMATERIALID, ',',1)) TT1 ON TM.FMATERIALID=TT1.FID ";
            List<SqlParam> paraList = new List<SqlParam>();
            paraList.Add(new SqlParam("@FMATERIALID", KDDbType.udt_inttable, materialIds.ToArray()));
            using (IDataReader idr = AppServiceContext.DBService.ExecuteReader(ctx, sqlSentence, paraList))
            {
                while (idr.Read())
                {
                    long trueMaterialId = Convert.ToInt64(idr[0]);
                    long baseUnitId = Convert.ToInt64(idr[1]);
                    // Several material rows can share one master id; the first base unit read is
                    // kept and later ones are ignored, which also avoids a duplicate-key
                    // exception.
                    if (!baseUnitIdDic.Keys.Contains(trueMaterialId))
                    {
                        baseUnitIdDic.Add(trueMaterialId, baseUnitId);
                    }
                }
            } 
            return baseUnitIdDic;
        }
        
        /// <summary>
        /// 获取每个单位精度及其取舍方式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UnitId"></param>
        /// <returns></returns>
        public static Dictionary<long, PrecisionAndRoundType> GetUnitPrecision(Context ctx, List<long> UnitId)
        {
            // Returns unit id mapped to precision and rounding type. An empty input returns an
            // empty dictionary, but when the query finds no rows the method returns null, so
            // callers must handle both.
            Dictionary<long, PrecisionAndRoundType> dicunitPrecision = new Dictionary<long, PrecisionAndRoundType>();
            if (ListUtils.IsEmpty(UnitId)) return dicunitPrecision;
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
            List<SqlParam> paraList = new List<SqlParam>();
            // Joins BD_UNIT's FUNITID to the FID column of the split id list, limiting the query
            // to the requested units.
            ExtJoinTableDescription extjoinTable = new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@FUNITID,',',1))",
                TableNameAs = "SPA",
                FieldName = "FID",
                ScourceKey = "FUNITID"
            };
            paremeter.ExtJoinTables.Add(extjoinTable);
            // Distinct drops repeated ids before they are passed as the table parameter.
            paraList.Add(new SqlParam("@FUNITID", KDDbType.udt_inttable, UnitId.Distinct().ToArray()));
            paremeter.FormId = "BD_UNIT";
            paremeter.SelectItems.Add(new SelectorItemInfo("FUNITID") { PropertyName = "FUNITID" });
            paremeter.SelectItems.Add(new SelectorItemInfo("FPRECISION") { PropertyName = "FPRECISION" });
            paremeter.SelectItems.Add(new SelectorItemInfo("FROUNDTYPE") { PropertyName = "FROUNDTYPE" });
            var result = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, paremeter, paraList);
            if (ListUtils.IsEmpty(result)) return null;
            foreach (var item in result)
            {
                long untId = Convert.ToInt64(item["FUNITID"]);
                if (!dicunitPrecision.Keys.Contains(untId))
                {
                    PrecisionAndRoundType info = new PrecisionAndRoundType()
                    {
                        Precision = Convert.ToInt32(item["FPRECISION"]),
                        RoundType = Convert.ToInt32(item["FROUNDTYPE"])
                    };
                    dicunitPrecision.Add(untId, info);
                }
            }
            return dicunitPrecision;
        }
        
        /// <summary>
        /// 如果adjustRow中没有设置ADJTYPE,会返回string.empty
        /// </summary>
        /// <param name="adjustRow"></param>
        /// <returns></returns>
        public static string GetAdjustShow(DynamicObject adjustRow)
        {
            // A null row, or a row whose FADJTYPE is blank, gives an empty string and formats
            // nothing.
            if (ObjectUtils.IsNullOrEmpty(adjustRow)) return string.Empty;

            string adjType = adjustRow.GetDynamicValue<string>("FADJTYPE");

            if (adjType.IsNullOrEmptyOrWhiteSpace()) return string.Empty;

            DateTime dateTime = adjustRow.GetDynamicValue<DateTime>("FDATETIME");
            DateTime adjDateTime = adjustRow.GetDynamicValue<DateTime>("FADJDATETIME");
            DateTime startDate = adjustRow.GetDynamicValue<DateTime>("FSTARTDATE");
            // Quantity and days default to 0 when absent; days are read as int and widened to
            // decimal to fit the tuple.
            decimal qty = adjustRow.GetDynamicValue<decimal>("FBASEADJQTY", 0);
            decimal adjDays = adjustRow.GetDynamicValue<int>("FADJDAYS", 0);
            

            var adjustInfo = new Tuple<string, DateTime, DateTime, DateTime, decimal, decimal>(adjType, dateTime, adjDateTime, startDate, qty, adjDays);

            return GetAdjustMsg(adjustInfo);
        }
        
        /// <summary>
        /// Tuple items in order: adjustment code, original date, adjusted date, start date,
        /// quantity, days. A blank code returns an empty string.
        /// </summary>
        public static string GetAdjustMsg(Tuple<string, DateTime, DateTime, DateTime, decimal, decimal> adjustInfo)
        {
            string adjType = string.Empty;

            string adjInfo = adjustInfo.Item1;

            if (adjInfo.IsNullOrEmptyOrWhiteSpace()) return adjType;

            DateTime dateTime = adjustInfo.Item2;
            DateTime adjDateTime = adjustInfo.Item3;
            DateTime startDate = adjustInfo.Item4;
            decimal qty = adjustInfo.Item5;
            decimal adjDays = adjustInfo.Item6;

            
            // A code missing from AdjustEnum leaves adjType null; string.Format writes null as
            // empty text, so the message is still built, just without a label.
            AdjustEnum.TryGetValue(adjInfo, out adjType);

            
            // 整单取消只显示调整类型
            if (!adjInfo.Equals("20"))
            {
                // Code "20" skips both branches and returns only its label. Code "21" gets the
                // quantity placed before the label. All other codes use the date template.
                if (adjInfo.Equals("21"))
                {
                    // 部分取消
                    adjType = string.Format(ResManager.LoadKDString("数量{0}{1}", "015096000003316", SubSystemType.MFG), qty.ToString("G0"), adjType);
                }
                else
                {
                    // 过去等类型
                    string dateTimeStr = dateTime.ToString("yyyy/MM/dd");
                    string resultDateStr = adjDateTime.ToString("yyyy/MM/dd");
                    // Placeholders are filled as quantity, original date, label, days, adjusted
                    // date. In the yyyy/MM/dd format, "/" is the culture's date separator, so a
                    // culture that uses "-" prints dashes.
                    adjType = string.Format(ResManager.LoadKDString("数量{0}从{1}{2}{3}天至{4}", "015096000003317", SubSystemType.MFG),qty.ToString("G0"), dateTimeStr, adjType, adjDays, resultDateStr);
                }
            }
                

            return adjType;
        }
        
        /// <summary>
        /// Builds a custom format of "0." followed by precision zeros; precision 2 gives "0.00", so
        /// 3.456 prints as "3.46". A precision of 0 or below adds no zeros and leaves the format
        /// "0.".
        /// </summary>
        public static string ToPrecisionString(this decimal qty, int precision)
        {
            String tempstr = "0.";
            for (int k = 1; k <= precision; k++)
            {
                tempstr += "0";
            }
            return qty.ToString(tempstr);
        }
    }
}
