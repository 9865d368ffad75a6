/*
 * Builds a production dashboard snapshot on each scheduled run and posts it to a configurable log
 * API as one form-encoded request. Run works out today's bounds, the Monday-to-Sunday week and the
 * calendar month, and passes them to private SQL helpers that each return a
 * DynamicObjectCollection. It then reduces those rows in memory with LINQ grouping and sums. The
 * six resulting JSON sections (survey counts, weekly material cost, planned versus stocked
 * quantity, order progress, inspection results and department work hours) are nested under
 * DataJson. The static helpers GetPostDataStr and MD5Encoding build the request body and the
 * hashed secret.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.KDNetwork;
using Kingdee.BOS.ProductModel;

namespace IxbeNo.MFG.App.MFGKanBanService
{
    /// <summary>
    /// Registered as a schedule service, so the platform calls Run with a context and a schedule.
    /// The instance keeps no data between runs apart from the time service field.
    /// </summary>
    [Description("生产看板取数")]
    public class MFGKanBanService : IScheduleService
    {
        /// <summary>
        /// Resolved when the instance is constructed. Every date range in Run comes from this
        /// service's system time, not from DateTime.Now.
        /// </summary>
        Kingdee.BOS.Contracts.ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>();
        /// <summary>
        /// Builds every section in a fixed sequence and sends a single request at the end. Each
        /// call re-runs all six queries.
        /// </summary>
        public void Run(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Schedule schedule)
        {
            // All steps sit in one try block. A failed query, conversion or request ends the run
            // before anything is posted, and the catch only logs it, so the scheduler sees no
            // exception.
            try
            {
                ISystemParameterService systemParameterService = ServiceFactory.GetSystemParameterService(ctx);
                // Reads the FApiAddress field of the MFG_ProducutonParameter system parameter.
                // Convert.ToString turns a null value into an empty string, which the blank check
                // below then replaces with the built-in default address.
                string apiAddress = Convert.ToString(systemParameterService.GetParamter(ctx, 0L, 0L, "MFG_ProducutonParameter", "FApiAddress", 0L));
                if (string.IsNullOrWhiteSpace(apiAddress))
                {
                    apiAddress = "http://dashboard.example/logapi/api/logs";
                }
                //系统登陆时间
                DateTime loginDate = timeService.GetSystemDateTime(ctx);
                //当天开始时间
                DateTime startDate = loginDate.Date;
                //当天结束时间
                DateTime finishDate = Convert.ToDateTime(startDate).AddDays(1).AddSeconds(-1);
                //系统当前时间
                DateTime nowDate = timeService.GetSystemDateTime(ctx);
                //一周开始时间
                DateTime startWeek = startDate.AddDays(-((Convert.ToInt32(startDate.DayOfWeek.ToString("d")) + 6) % 7));
                //一周结束时间
                DateTime endWeek = startWeek.AddDays(6);
                //月开始时间
                DateTime startMonth = startDate.AddDays(1 - startDate.Day);
                //月结束时间
                DateTime endMonth = startMonth.AddMonths(1).AddDays(-1);
                //生产车间一周物料消耗金额
                DynamicObjectCollection WeekOnTimeInfo = GetFeelInfo(ctx, startWeek, endWeek);
                // Groups the week's material-feed rows by workshop id. startWeek is the Monday of
                // the current week: DayOfWeek as a number (Sunday 0) gives (n+6)%7 days to step
                // back, so Wednesday (3) steps back 2 and Sunday (0) steps back 6. endWeek is that
                // Monday plus six days, and both are at midnight.
                List<IGrouping<long, DynamicObject>> WeekOnTimeInfoByDept = WeekOnTimeInfo.GroupBy(x => (Convert.ToInt64(x.GetDynamicValue("FWORKSHOPID", 0L)))).ToList();
                // Collects one object per workshop. A workshop with no feed rows this week does
                // not appear at all.
                JSONArray arrWeekOnTimeInfo = new JSONArray();
                // Each workshop object holds three arrays: seven day labels, seven amounts in the
                // same Monday-first order, and a one-element name array.
                foreach (var item in WeekOnTimeInfoByDept)
                {
                    //生产车间名称
                    string deptName = Convert.ToString(item.First().GetDynamicValue<string>("FWORKSHOPNAME", null));
                    //获取哪一周
                    decimal monday = item.Where(x => x.GetDynamicValue<DateTime>("FFEEDDATE", default(DateTime)) == startWeek).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FSUPERMONEY", 0m)));
                    // Each daily sum matches FFEEDDATE exactly against a midnight date, so only
                    // rows whose feed date has no time part are counted. A day with no matching
                    // rows gives 0, because Sum over an empty sequence is zero.
                    decimal tuesday = item.Where(x => x.GetDynamicValue<DateTime>("FFEEDDATE", default(DateTime)) == startWeek.AddDays(1)).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FSUPERMONEY", 0m)));
                    decimal wednesday = item.Where(x => x.GetDynamicValue<DateTime>("FFEEDDATE", default(DateTime)) == startWeek.AddDays(2)).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FSUPERMONEY", 0m)));
                    decimal thursday = item.Where(x => x.GetDynamicValue<DateTime>("FFEEDDATE", default(DateTime)) == startWeek.AddDays(3)).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FSUPERMONEY", 0m)));
                    decimal friday = item.Where(x => x.GetDynamicValue<DateTime>("FFEEDDATE", default(DateTime)) == startWeek.AddDays(4)).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FSUPERMONEY", 0m)));
                    decimal saturday = item.Where(x => x.GetDynamicValue<DateTime>("FFEEDDATE", default(DateTime)) == startWeek.AddDays(5)).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FSUPERMONEY", 0m)));
                    decimal sunday = item.Where(x => x.GetDynamicValue<DateTime>("FFEEDDATE", default(DateTime)) == endWeek).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FSUPERMONEY", 0m)));
                    // Labels are zero-padded month and day, so each stays four characters and
                    // lines up by index with the amounts array.
                    string day1 = startWeek.ToString("MMdd");
                    string day2 = startWeek.AddDays(1).ToString("MMdd");
                    string day3 = startWeek.AddDays(2).ToString("MMdd");
                    string day4 = startWeek.AddDays(3).ToString("MMdd");
                    string day5 = startWeek.AddDays(4).ToString("MMdd");
                    string day6 = startWeek.AddDays(5).ToString("MMdd");
                    string day7 = endWeek.ToString("MMdd");
                    JSONArray arrdate = new JSONArray();
                    arrdate.Add(day1);
                    arrdate.Add(day2);
                    arrdate.Add(day3);
                    arrdate.Add(day4);
                    arrdate.Add(day5);
                    arrdate.Add(day6);
                    arrdate.Add(day7);
                    JSONArray arrmonery = new JSONArray();
                    arrmonery.Add(monday);
                    arrmonery.Add(tuesday);
                    arrmonery.Add(wednesday);
                    arrmonery.Add(thursday);
                    arrmonery.Add(friday);
                    arrmonery.Add(saturday);
                    arrmonery.Add(sunday);
                    JSONArray arrname = new JSONArray();
                    arrname.Add(deptName);
                    // These key spellings go into the posted JSON as they stand; renaming any of
                    // them changes the payload.
                    JSONObject WeekOnTimeInfoResult = new JSONObject();
                    WeekOnTimeInfoResult.Put("superMonery", arrmonery);
                    WeekOnTimeInfoResult.Put("weekDate", arrdate);
                    WeekOnTimeInfoResult.Put("workNameObj", arrname);
                    arrWeekOnTimeInfo.Add(WeekOnTimeInfoResult);
                }
                //当天完工单据/产品数量和当天未完工单据/产品数量
                long fCount = 0;
                decimal fAuxPrice = 0;
                long fNotFinshCount = 0;
                decimal fNotFinishAuxPrice = 0;
                long fNullCount = 0;
                decimal fNullAuxPrice = 0;
                // The week's in-stock rows are used twice: today's slice gives the completed
                // quantity, and the whole week gives each workshop's actual quantity further down.
                DynamicObjectCollection moInstockBill = GetMoInstockOrderInfo(ctx, startWeek, endWeek);
                // Returns every non-cancelled MO entry with no date filter. The survey counts and
                // the weekly workshop plan are all filtered from this one collection in memory.
                DynamicObjectCollection moBill = GetMoOrderInfoByQty(ctx);
                // FMODATE is compared for exact equality with today's midnight, so only bills
                // whose date carries no time part count as today's.
                List<DynamicObject> moBillByNow = moBill.Where(x => x.GetDynamicValue<DateTime>("FMODATE", default(DateTime)) == startDate).ToList();
                // Keeps rows with status 5 whose finish date falls between 00:00:00 and 23:59:59
                // today. finishDate is startDate plus one day minus one second.
                List<DynamicObject> moBillFinish = moBill.Where(x => Convert.ToString(x["FSTATUS"]) == "5" && x.GetDynamicValue<DateTime>("FFINISHDATE", default(DateTime)) >= startDate && x.GetDynamicValue<DateTime>("FFINISHDATE", default(DateTime)) <= finishDate).ToList();
                // Counts distinct bill ids, because one bill can have several entry rows. For
                // example, bill 10 with two entries and bill 11 with one give a count of 2, while
                // the FQTY sum on the next line adds all three entries.
                fCount = moBillByNow.GroupBy(x => (Convert.ToInt64(x.GetDynamicValue("FID", 0L)))).Count();
                fAuxPrice = moBillByNow.Sum(x => Convert.ToDecimal(x.GetDynamicValue("FQTY", 0m)));
                fNotFinshCount = moBillFinish.GroupBy(x => Convert.ToInt64(x["FID"])).Count();
                // Today's completed quantity is summed from in-stock entries dated today, not from
                // the MO rows.
                fNotFinishAuxPrice = moInstockBill.Where(x => x.GetDynamicValue<DateTime>("FINSTOCKDATE", default(DateTime)) >= startDate && x.GetDynamicValue<DateTime>("FINSTOCKDATE", default(DateTime)) <= finishDate).Sum(x => Convert.ToDecimal(x.GetDynamicValue("FREALQTY", 0m)));
                // Counts entry rows, not distinct bills, whose status is anything other than 5, 6
                // or 7. The next statement sums the remaining quantity of the same rows as FQTY
                // minus FINSTOCKQTY, so an entry of 100 with 40 stocked adds 60.
                fNullCount = moBill.Where(x => Convert.ToString(x["FSTATUS"]) != "5" && Convert.ToString(x["FSTATUS"]) != "6" && Convert.ToString(x["FSTATUS"]) != "7").Count();
                //未完成单据/产品数量
                fNullAuxPrice = moBill.Where(x => Convert.ToString(x["FSTATUS"]) != "5" && Convert.ToString(x["FSTATUS"]) != "6" && Convert.ToString(x["FSTATUS"]) != "7").Sum(x => Convert.ToDecimal(x.GetDynamicValue("FQTY", 0m)) - Convert.ToDecimal(x.GetDynamicValue("FINSTOCKQTY", 0m)));
                // Survey holds SignData, with the outstanding entry, and Today, with the new and
                // completed entries. Each entry pairs a bill count under added with a quantity
                // under count.
                JSONObject surveyInfo = new JSONObject();
                JSONArray arrToday = new JSONArray();
                JSONObject arrFieldObjToday = new JSONObject();
                JSONArray arrFieldFisrt = new JSONArray();
                //未完成单据/产品数量
                JSONObject arrFieldObjFirst = new JSONObject();
                // Titles come from ResManager by resource id, so the text follows the user's
                // language; the Chinese literal is passed as the default text.
                arrFieldObjFirst.Put("title", ResManager.LoadKDString("未完成单据/产品数量", "015064000036456", SubSystemType.MFG));
                arrFieldObjFirst.Put("added", fNullCount);
                arrFieldObjFirst.Put("count", fNullAuxPrice);
                arrFieldFisrt.Add(arrFieldObjFirst);
                // SignData is filled before Today is assembled; the order of these two puts has no
                // effect on the values.
                surveyInfo.Put("SignData", arrFieldFisrt);
                arrFieldObjToday.Put("title", ResManager.LoadKDString("今日新增单据/产品数量", "015064000036454", SubSystemType.MFG));
                arrFieldObjToday.Put("added", fCount);
                arrFieldObjToday.Put("count", fAuxPrice);
                arrToday.Add(arrFieldObjToday);
                //当天已完成单据/产品数量
                JSONObject arrFieldObjNow = new JSONObject();
                arrFieldObjNow.Put("title", ResManager.LoadKDString("今日完工单据/产品数量", "015064000036455", SubSystemType.MFG));
                arrFieldObjNow.Put("added", fNotFinshCount);
                arrFieldObjNow.Put("count", fNotFinishAuxPrice);
                arrToday.Add(arrFieldObjNow);
                // Today holds two entries in fixed order: newly added first, completed second.
                surveyInfo.Put("Today", arrToday);
                //生产车间产量统计
                List<IGrouping<long, DynamicObject>> loadPlaceData = moBill.Where(x => x.GetDynamicValue<DateTime>("FPLANSTARTDATE", default(DateTime)) >= startWeek && x.GetDynamicValue<DateTime>("FPLANSTARTDATE", default(DateTime)) <= endWeek).GroupBy(x => (Convert.ToInt64(x.GetDynamicValue("FWORKSHOPID", 0L)))).ToList();
                // Actual side: the week's in-stock rows keyed by workshop id. Grouping first makes
                // the keys unique, so ToDictionary cannot meet a duplicate key.
                Dictionary<long, IGrouping<long, DynamicObject>> mstock = (from x in moInstockBill
                                                                           group x by Convert.ToInt64(x.GetDynamicValue("FWORKSHOPID", 0L)) into g
                                                                           select g).ToDictionary(x => x.Key);
                JSONObject executionStatusInfo = new JSONObject();
                JSONArray arrData = new JSONArray();
                JSONArray arrAskedData = new JSONArray();
                JSONArray arrActualData = new JSONArray();
                JSONArray arrWorkshopData = new JSONArray();
                // Only workshops with planned entries are listed. Stocked quantities for workshops
                // with no planned entry this week are never read from mstock.
                foreach (var item in loadPlaceData)
                {
                    string workshopName = Convert.ToString(item.First().GetDynamicValue<string>("FWORKSHOPNAME", null));
                    long workshopId = Convert.ToInt64(item.First().GetDynamicValue("FWORKSHOPID", 0L));
                    decimal askedQty = item.Sum(x => Convert.ToDecimal(x.GetDynamicValue("FQTY", 0m)));
                    IGrouping<long, DynamicObject> mobillTemp = null;
                    decimal actualQty = 0;
                    // A workshop with a plan but no stock-in keeps actualQty at 0 and is still
                    // listed as long as its planned quantity is non-zero.
                    if (mstock.TryGetValue(workshopId, out mobillTemp))
                    {
                        actualQty = mobillTemp.ToList().Sum(x => Convert.ToDecimal(x.GetDynamicValue("FREALQTY", 0m)));
                    }
                    //需求量和完成量都为0时不显示此数据
                    if (askedQty == 0 && actualQty == 0)
                    {
                        continue;
                    }
                    // The three arrays are appended together, so index i in each refers to the
                    // same workshop. A skipped workshop is absent from all three.
                    arrAskedData.Add(askedQty);
                    arrActualData.Add(actualQty);
                    arrWorkshopData.Add(workshopName);
                }
                arrData.Add(arrAskedData);
                arrData.Add(arrActualData);
                arrData.Add(arrWorkshopData);
                // data is an array of three arrays in fixed order: planned quantities, actual
                // quantities, workshop names.
                executionStatusInfo.Put("data", arrData);
                //本周订单完成情况
                DynamicObjectCollection moOrderInfo = GetMoOrderInfo(ctx, startWeek, endWeek);
                // Order progress rows come from GetMoOrderInfo, for MOs dated within the week.
                JSONArray arrOrderInfo = new JSONArray();
                int loopcount = 0;
                foreach (DynamicObject item in moOrderInfo)
                {
                    // The limit is checked before a row is added, and loopcount only rises for
                    // rows actually added, so at most 101 rows are sent.
                    if (loopcount > 100)
                    {
                        break;
                    }
                    JSONArray array = new JSONArray();
                    // The planned finish date feeds both the displayed date and the flag
                    // comparison below.
                    DateTime fMoDeliveryDate = item.GetDynamicValue<DateTime>("FPLANFINISHDATE", default(DateTime));
                    // Dates are written as year.month.day without zero padding.
                    string fMoDeliveryDateTemp = $"{fMoDeliveryDate.Year}.{fMoDeliveryDate.Month}.{fMoDeliveryDate.Day}";
                    string fIssuspendTemp = Convert.ToString(item.GetDynamicValue<string>("FISSUSPEND", null));
                    array.Add(Convert.ToString(item.GetDynamicValue<string>("FCUSTNAME", null)));
                    array.Add(Convert.ToString(item.GetDynamicValue<string>("FMOBILLNO", null)));
                    array.Add(Convert.ToString(item.GetDynamicValue<string>("FMTRLNAME", null)));
                    DateTime fDeliveryTemp = item.GetDynamicValue<DateTime>("FDELIVERYDATE", default(DateTime));
                    string fDeliveryDate = $"{fDeliveryTemp.Year}.{fDeliveryTemp.Month}.{fDeliveryTemp.Day}";
                    array.Add(fDeliveryDate);
                    array.Add(Convert.ToDecimal(item.GetDynamicValue("FMOQTY", 0m)));
                    array.Add(Convert.ToDecimal(item.GetDynamicValue("FPICKMTLQTY", 0m)));
                    array.Add(fMoDeliveryDateTemp);
                    // FINSTOCKQTY here is a percentage computed in SQL, rounded to a whole number;
                    // for example, 30 stocked out of 120 gives 25.
                    array.Add(Math.Round(Convert.ToDecimal(item.GetDynamicValue("FINSTOCKQTY", 0m)), 0));
                    int dateValueFlag = 0;
                    // DateTime.Compare returns only -1, 0 or 1. A positive result is replaced by
                    // the whole days to the planned finish, rounded up, so 1.2 days ahead becomes
                    // 2 and 0.5 days becomes 1.
                    int CpValue = DateTime.Compare(fMoDeliveryDate, startDate);
                    if (CpValue > 0)
                    {
                        CpValue = (int)Math.Ceiling((fMoDeliveryDate - startDate).TotalDays);
                    }
                    // The flags are tested in order: 1 for two or more days ahead, then 2 for a
                    // suspended entry, then 3 for up to one day ahead, then 4 for a finish before
                    // today's midnight. A suspended entry two days ahead therefore still gets 1.
                    if (CpValue >= 2)
                    {
                        dateValueFlag = 1;
                        array.Add(dateValueFlag);
                        arrOrderInfo.Add(array);
                        loopcount++;
                    }
                    else if (fIssuspendTemp.Equals("1"))
                    {
                        dateValueFlag = 2;
                        array.Add(dateValueFlag);
                        arrOrderInfo.Add(array);
                        loopcount++;
                    }
                    else if (CpValue > 0 && CpValue < 2)
                    {
                        // Reached only for an entry that is not suspended and has CpValue 1.
                        dateValueFlag = 3;
                        array.Add(dateValueFlag);
                        arrOrderInfo.Add(array);
                        loopcount++;
                    }
                    else if (CpValue < 0)
                    {
                        // CpValue is -1 here. An entry whose planned finish is exactly today's
                        // midnight leaves CpValue at 0, matches no branch unless suspended, and is
                        // dropped without counting toward the limit.
                        dateValueFlag = 4;
                        array.Add(dateValueFlag);
                        arrOrderInfo.Add(array);
                        loopcount++;
                    }
                }
                JSONObject arrOrder = new JSONObject();
                JSONArray arrDatas = new JSONArray();
                JSONArray arrFieldsOrder = new JSONArray();
                // The eight headers match, in order, the eight cells that come before the trailing
                // flag in each row.
                arrFieldsOrder.Add(ResManager.LoadKDString("客户", "015064000036457", SubSystemType.MFG));
                arrFieldsOrder.Add(ResManager.LoadKDString("订单编号", "015064000036458", SubSystemType.MFG));
                arrFieldsOrder.Add(ResManager.LoadKDString("产品名称", "015064000036459", SubSystemType.MFG));
                arrFieldsOrder.Add(ResManager.LoadKDString("要货日期", "015064000036460", SubSystemType.MFG));
                arrFieldsOrder.Add(ResManager.LoadKDString("生产数量", "015064000036462", SubSystemType.MFG));
                arrFieldsOrder.Add(ResManager.LoadKDString("齐套数量", "015064000036463", SubSystemType.MFG));
                arrFieldsOrder.Add(ResManager.LoadKDString("计划完成时间", "015064000036464", SubSystemType.MFG));
                arrFieldsOrder.Add(ResManager.LoadKDString("进度", "015064000036465", SubSystemType.MFG));
                arrOrder.Put("data", arrOrderInfo);
                // The key is spelled feilds in the payload, as it stands.
                arrOrder.Put("feilds", arrFieldsOrder);
                arrDatas.Add(arrOrder);
                // Inspection rows for the week, one per policy detail line, are grouped by
                // workshop.
                DynamicObjectCollection moRptInfo = GetMoRptInfo(ctx, startWeek, endWeek);
                List<IGrouping<long, DynamicObject>> moRptInfoGroup = moRptInfo.GroupBy(x => (Convert.ToInt64(x.GetDynamicValue("FWORKSHOPID", 0L)))).ToList();
                JSONArray arrCompletionQuality = new JSONArray();
                foreach (var item in moRptInfoGroup)
                {
                    string workshopName = Convert.ToString(item.First().GetDynamicValue<string>("FWORKSHOPNAME", null));
                    // Quantities are summed by FUSEPOLICY code A, G, D and C and sent as four
                    // name/value pairs in that order. Rows with any other code add to none of the
                    // four totals.
                    decimal monthTemp = item.Where(x => Convert.ToString(x.GetDynamicValue<string>("FUSEPOLICY", null)) == "A").Sum(p => Convert.ToDecimal(p.GetDynamicValue("FQTY", 0m)));
                    decimal monthTemp1 = item.Where(x => Convert.ToString(x.GetDynamicValue<string>("FUSEPOLICY", null)) == "G").Sum(p => Convert.ToDecimal(p.GetDynamicValue("FQTY", 0m)));
                    decimal monthTemp2 = item.Where(x => Convert.ToString(x.GetDynamicValue<string>("FUSEPOLICY", null)) == "D").Sum(p => Convert.ToDecimal(p.GetDynamicValue("FQTY", 0m)));
                    decimal monthTemp3 = item.Where(x => Convert.ToString(x.GetDynamicValue<string>("FUSEPOLICY", null)) == "C").Sum(p => Convert.ToDecimal(p.GetDynamicValue("FQTY", 0m)));
                    JSONObject arrCompetionQudata = new JSONObject();
                    // Each workshop becomes one object with WorkName and a data array of four
                    // pairs, including pairs whose value is zero.
                    arrCompetionQudata.Put("WorkName", workshopName);
                    JSONArray arrDataTemp = new JSONArray();
                    JSONObject arrFieldsObj = new JSONObject();
                    arrFieldsObj.Put("value", monthTemp);
                    arrFieldsObj.Put("name", ResManager.LoadKDString("合格", "015064000036466", SubSystemType.MFG));
                    arrDataTemp.Add(arrFieldsObj);
                    JSONObject arrFieldsObj1 = new JSONObject();
                    arrFieldsObj1.Put("value", monthTemp1);
                    arrFieldsObj1.Put("name", ResManager.LoadKDString("不良", "015064000036467", SubSystemType.MFG));
                    arrDataTemp.Add(arrFieldsObj1);
                    JSONObject arrFieldsObj2 = new JSONObject();
                    arrFieldsObj2.Put("value", monthTemp2);
                    arrFieldsObj2.Put("name", ResManager.LoadKDString("报废", "015064000036469", SubSystemType.MFG));
                    arrDataTemp.Add(arrFieldsObj2);
                    JSONObject arrFieldsObj3 = new JSONObject();
                    arrFieldsObj3.Put("value", monthTemp3);
                    arrFieldsObj3.Put("name", ResManager.LoadKDString("返修", "015064000036470", SubSystemType.MFG));
                    arrDataTemp.Add(arrFieldsObj3);
                    arrCompetionQudata.Put("data", arrDataTemp);
                    arrCompletionQuality.Add(arrCompetionQudata);
                }
                //计算工时
                DynamicObjectCollection shutDownInfo = GetShutDownInfo(ctx, startMonth, endMonth);
                // Month work time: each report entry contributes HR plus machine time, summed per
                // department and sorted highest first. For example, entries of 3+1 and 2+0 hours
                // in one department give 6.
                var workTimeResult = shutDownInfo.GroupBy(x => (Convert.ToInt64(x.GetDynamicValue("FDEPTID", 0L)))).Select(
                    g => new { deptname = g.First().GetDynamicValue<string>("FDEPTNAME", null), worktime = g.Sum(item => Convert.ToDecimal(item.GetDynamicValue("FWORKTIME", 0m))) }).OrderByDescending(x => x.worktime).ToList();
                // dataInt starts at 1 and the loop breaks when it reaches 6, so at most the first
                // five departments in ranking order are sent.
                int dataInt = 1;
                JSONArray arrAllData = new JSONArray();
                foreach (var item in workTimeResult)
                {
                    if (dataInt == 6)
                    {
                        break;
                    }
                    dataInt = dataInt + 1;
                    JSONArray arritemData = new JSONArray();
                    arritemData.Add(item.deptname);
                    arritemData.Add(item.worktime);
                    arrAllData.Add(arritemData);
                }
                // Header names for the Duty table. Each data row holds the department name
                // followed by its hours, and rows are already in descending order.
                JSONArray vFields = new JSONArray();
                vFields.Add(ResManager.LoadKDString("排名", "015064000036471", SubSystemType.MFG));
                vFields.Add(ResManager.LoadKDString("部门", "015064000036472", SubSystemType.MFG));
                vFields.Add(ResManager.LoadKDString("工时", "015064000036473", SubSystemType.MFG));
                JSONObject Temp = new JSONObject();
                // Duty is an array holding one object with data and feilds, the same shape as
                // OrderStatus.
                Temp.Put("data", arrAllData);
                Temp.Put("feilds", vFields);
                JSONArray arrWorkTimeResult = new JSONArray();
                arrWorkTimeResult.Add(Temp);
                // These six keys are the top-level sections of DataJson, each assembled above.
                JSONObject logObject = new JSONObject();
                logObject.Put("CompletionQuality", arrCompletionQuality);
                logObject.Put("Duty", arrWorkTimeResult);
                logObject.Put("ExecutionStatus", executionStatusInfo);
                logObject.Put("MaterialConsumption", arrWeekOnTimeInfo);
                logObject.Put("OrderStatus", arrDatas);
                logObject.Put("Survey", surveyInfo);
                JSONObject jsonObject = new JSONObject();
                jsonObject.Put("DataJson", logObject);
                ProductModelContainer currentContainer = ProductModelContainerFactory.TryGetCurrent(ctx);
                // A blank instance id is replaced by FINSHARE in the FProdInstCode parameter.
                string sProductInstanceId = currentContainer.KDProduct.GetProductInstanceID(ctx.UserName);
                const string hbAppSecret = "<APP_SECRET>";
                const string hbAppId = "<APP_KEY>";
                // The form fields are AppId, the hashed AppSecret, FDomain, FProdInstCode and
                // FContent, in that insertion order.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("AppId", "<APP_ID>");
                // The secret is not sent as written: the field holds the MD5 hex of the app key,
                // an opening brace, the secret and a closing brace.
                parameters.Add("AppSecret", MD5Encoding(hbAppId + "{" + hbAppSecret + "}"));
                parameters.Add("FDomain", "MFG");
                parameters.Add("FProdInstCode", string.IsNullOrWhiteSpace(sProductInstanceId) ? "FINSHARE" : sProductInstanceId);
                // The full JSON is logged before sending, so the log holds the payload even if the
                // request fails.
                Kingdee.BOS.Log.Logger.Info("MFGKanban", string.Format(ResManager.LoadKDString("json字串：{0}", "015064000036474", SubSystemType.MFG), jsonObject.ToString()));
                parameters.Add("FContent", jsonObject.ToString());
                // RedirectRequest is given the URL and body through logInfo, and the
                // form-urlencoded content type as its last argument. The callback only writes the
                // response text to the log.
                Redirector redirector = new Redirector(ResponseType.None);
                AnalyseLogInfo logInfo = new AnalyseLogInfo();
                logInfo.Url = apiAddress;
                logInfo.Content = GetPostDataStr(parameters);
                redirector.RedirectRequest(logInfo, delegate (string content, AnalyseLogInfo info)
                {
                    string serInfo = content;
                    Kingdee.BOS.Log.Logger.Info("MFGKanban", string.Format("result：{0}", serInfo));
                }, "application/x-www-form-urlencoded");
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are recorded, under the separate MFGKanBanEx
                // log category.
                Kingdee.BOS.Log.Logger.Info("MFGKanBanEx", ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds key=value pairs joined with &amp; in the dictionary's enumeration order, with
        /// keys and values written as they are. Null input returns an empty string, and an empty
        /// dictionary also gives an empty string through string.Join.
        /// </summary>
        public static string GetPostDataStr(Dictionary<string, string> postData)
        {
            if (postData == null)
            {
                return string.Empty;
            }
            List<string> listKeyValues = new List<string>();
            foreach (var item in postData)
            {
                listKeyValues.Add(string.Format("{0}={1}", item.Key, item.Value));
            }
            return string.Join("&", listKeyValues);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and writes each of the 16 bytes as two lowercase hex
        /// digits, giving a 32-character string. For example, a byte of 10 becomes 0a.
        /// </summary>
        public static string MD5Encoding(string sRawPass)
        {
            MD5 md5 = MD5.Create();
            byte[] originalBytes = Encoding.UTF8.GetBytes(sRawPass);
            byte[] encodedBytes = md5.ComputeHash(originalBytes);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in encodedBytes)
            {
                sb.Append(b.ToString("x2"));
            }
            md5.Dispose();
            return sb.ToString();
        }
        /// <summary>
        /// Production report entries dated within the month whose report type has FREPATTRIBUTE 2.
        /// Work time is HR plus machine hours, and department names are in the user's locale. The
        /// inner joins drop entries without a department name row for that locale.
        /// </summary>
        private DynamicObjectCollection GetShutDownInfo(Context ctx, DateTime startMonth, DateTime endMonth)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT  (T2.FHRWORKTIME+T2.FMACWORKTIME) AS FWORKTIME ,T5.FNAME AS FDEPTNAME,T2.FDEPTID ");
            sb.AppendLine(" FROM T_PRD_MORPT T1 ");
            sb.AppendLine(" INNER JOIN T_PRD_MORPTENTRY T2 ON T1.FID=T2.FID ");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT T3 ON T2.FDEPTID=T3.FDEPTID ");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT_L T5 ON T5.FDEPTID=T3.FDEPTID AND T5.FLOCALEID=@FLOCALEID ");
            sb.AppendLine(" INNER JOIN T_PRD_REPORTTYPE T6 ON T6.FID=T2.FREPORTTYPE AND T6.FREPATTRIBUTE=2 ");
            sb.AppendLine(" WHERE T1.FCANCELSTATUS ='A' AND  T1.FDATE>=@FSTARTMONTH AND T1.FDATE<=@FENDMONTH  ");
            List<Kingdee.BOS.SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.UserLocale.LCID));
            pars.Add(new SqlParam("@FSTARTMONTH", KDDbType.DateTime, startMonth));
            pars.Add(new SqlParam("@FENDMONTH", KDDbType.DateTime, endMonth));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), pars.ToArray());
        }
        /// <summary>
        /// Inspection bill policy details of one bill type dated within the week, with workshop
        /// names in the user's locale. FQTY comes from the policy detail, so one inspection entry
        /// can add to several policy totals.
        /// </summary>
        private DynamicObjectCollection GetMoRptInfo(Context ctx, DateTime startWeek, DateTime endWeek)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT T3.FUSEPOLICY,T2.FWORKSHOPID,T5.FNAME AS FWORKSHOPNAME, T3.FQTY FROM T_QM_INSPECTBILL T1  ");
            sb.AppendLine(" INNER JOIN T_QM_INSPECTBILLENTRY T2 ON T1.FID=T2.FID ");
            sb.AppendLine(" INNER JOIN T_QM_IBPOLICYDETAIL T3 ON T2.FENTRYID=T3.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT T4 ON T2.FWORKSHOPID=T4.FDEPTID ");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT_L T5 ON T5.FDEPTID=T4.FDEPTID AND T5.FLOCALEID=@FLOCALEID ");
            sb.AppendLine(" WHERE T1.FCANCELSTATUS='A' AND  T1.FBILLTYPEID='005056c00008baa211e3097d9bc0332e' AND T1.FDATE>=@FSTARTWEEK AND T1.FDATE<=@FENDWEEK  ");
            List<Kingdee.BOS.SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.UserLocale.LCID));
            pars.Add(new SqlParam("@FSTARTWEEK", KDDbType.DateTime, startWeek));
            pars.Add(new SqlParam("@FENDWEEK", KDDbType.DateTime, endWeek));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), pars.ToArray());
        }
        //订单完工情况
        private DynamicObjectCollection GetMoOrderInfo(Context ctx, DateTime startWeek, DateTime endWeek)
        {
            // The inner joins to the sales order, its entry and its delivery table mean only MO
            // entries linked to a sales order entry are returned. Status 6 is excluded.
            // FINSTOCKQTY is the sum of the three stock-in columns divided by the entry's FQTY,
            // times 100.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT T2.FISSUSPEND, T4.FSTATUS,T6.FNAME AS FCUSTNAME,T1.FBILLNO AS FMOBILLNO,T3.FNAME AS FMTRLNAME, ");
            sb.AppendLine(" T2.FQTY AS FMOQTY,T2.FPLANFINISHDATE,T4.FSTATUS, T12.FPICKMTLQTY,");
            sb.AppendLine(" T9.FDELIVERYDATE, ");
            sb.AppendLine("   ((T4.FSTOCKINQUAAUXQTY+T4.FSTOCKINFAILAUXQTY+T4.FSTOCKINSCRAPQTY)/T2.FQTY)*100 AS FINSTOCKQTY ");
            sb.AppendLine("  FROM T_PRD_MO T1 ");
            sb.AppendLine(" INNER JOIN T_PRD_MOENTRY T2 ON T1.FID=T2.FID ");
            sb.AppendLine(" INNER JOIN T_PRD_MOENTRY_A T4 ON T4.FENTRYID=T2.FENTRYID ");
            //新增领料齐套的表
            sb.AppendLine(" INNER JOIN T_PRD_MOENTRY_Q T12 ON T12.FENTRYID=T2.FENTRYID  ");
            sb.AppendLine(" INNER JOIN T_SAL_ORDER T5 ON T5.FID=T2.FSALEORDERID ");
            sb.AppendLine(" INNER JOIN T_SAL_ORDERENTRY T7 ON T7.FENTRYID=T2.FSALEORDERENTRYID ");
            sb.AppendLine(" INNER JOIN T_SAL_ORDERENTRY_D T9 ON T9.FENTRYID=T7.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_BD_CUSTOMER_L T6 ON T6.FCUSTID=T5.FCUSTID AND  T6.FLOCALEID=@FCUSLOCALEID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL_L T3 ON T3.FMATERIALID=T2.FMATERIALID  AND T3.FLOCALEID=@FMTRLLOCLEID ");
            sb.AppendLine(" WHERE T1.FCANCELSTATUS ='A' AND T4.FSTATUS !='6'  ");
            sb.AppendLine(" AND T1.FDATE>=@FSTARTWEEK AND T1.FDATE<=@FENDWEEK ");
            List<Kingdee.BOS.SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FCUSLOCALEID", KDDbType.Int64, ctx.UserLocale.LCID));
            pars.Add(new SqlParam("@FMTRLLOCLEID", KDDbType.Int64, ctx.UserLocale.LCID));
            pars.Add(new SqlParam("@FSTARTWEEK", KDDbType.DateTime, startWeek));
            pars.Add(new SqlParam("@FENDWEEK", KDDbType.DateTime, endWeek));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), pars.ToArray());
        }
        /// <summary>
        /// Non-cancelled production in-stock entries dated within the given range. Only the date,
        /// real quantity and workshop id are returned, with no name lookup.
        /// </summary>
        private DynamicObjectCollection GetMoInstockOrderInfo(Context ctx, DateTime startWeek, DateTime endWeek)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT T1.FDATE AS FINSTOCKDATE,T2.FREALQTY,FWORKSHOPID  ");
            sb.AppendLine(" FROM T_PRD_INSTOCK T1");
            sb.AppendLine(" INNER JOIN T_PRD_INSTOCKENTRY T2 ON T1.FID=T2.FID ");
            sb.AppendLine(" WHERE T1.FCANCELSTATUS='A' ");
            sb.AppendLine(" AND T1.FDATE>=@FSTARTWEEK AND T1.FDATE<=@FENDWEEK ");
            List<Kingdee.BOS.SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.UserLocale.LCID));
            pars.Add(new SqlParam("@FSTARTWEEK", KDDbType.DateTime, startWeek));
            pars.Add(new SqlParam("@FENDWEEK", KDDbType.DateTime, endWeek));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), pars.ToArray());
        }
        //当天完工单量
        private DynamicObjectCollection GetMoOrderInfoByQty(Context ctx)
        {
            // All non-cancelled MO entries, with no date range. The inner join to
            // T_BD_MATERIALSTOCK keeps only entries whose material has a row there. FINSTOCKQTY is
            // the sum of the three stock-in quantity columns.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT T1.FID ,T1.FBILLNO,T2.FWORKSHOPID,T5.FNAME AS FWORKSHOPNAME,T2.FPLANSTARTDATE,  ");
            sb.AppendLine(" T2.FQTY,T1.FDATE AS FMODATE,T3.FFINISHDATE,T3.FSTATUS,");
            sb.AppendLine(" T3.FSTOCKINQUAAUXQTY+T3.FSTOCKINFAILAUXQTY+T3.FSTOCKINSCRAPQTY AS FINSTOCKQTY,  ");
            sb.AppendLine(" T3.FSTOCKINFAILSELAUXQTY+ T3.FSTOCKINSCRAPSELQTY +T3.FSTOCKINFAILSELAUXQTY AS FAUXINSTOCKQTY ");
            sb.AppendLine(" FROM T_PRD_MO T1 ");
            sb.AppendLine(" INNER JOIN T_PRD_MOENTRY T2 ON T1.FID=T2.FID");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT T4 ON T2.FWORKSHOPID=T4.FDEPTID ");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT_L T5 ON T5.FDEPTID=T4.FDEPTID AND T5.FLOCALEID=@FLOCALEID");
            sb.AppendLine(" INNER JOIN T_PRD_MOENTRY_A T3 ON T2.FENTRYID=T3.FENTRYID");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK T11 ON T2.FMATERIALID=T11.FMATERIALID ");
            sb.AppendLine(" WHERE T1.FCANCELSTATUS='A' ");
            List<Kingdee.BOS.SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.UserLocale.LCID));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), pars.ToArray());
        }
        //物料消耗金额
        private DynamicObjectCollection GetFeelInfo(Context ctx, DateTime startWeek, DateTime endWeek)
        {
            // Feed entries dated within the week, where FSUPERMONEY is actual base quantity times
            // the material's reference cost; an entry of 5 units at cost 2.4 gives 12.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT T5.FNAME AS FWORKSHOPNAME,T2.FWORKSHOPID,(T3.FBASEACTUALQTY*T6.FREFCOST) AS FSUPERMONEY,T1.FDATE AS FFEEDDATE  ");
            sb.AppendLine(" FROM T_PRD_FEEDMTRL T1 ");
            sb.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA T2 ON T1.FID=T2.FID  ");
            sb.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA_Q T3 ON T3.FENTRYID=T2.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT T4 ON T2.FWORKSHOPID=T4.FDEPTID  ");
            sb.AppendLine(" INNER JOIN T_BD_DEPARTMENT_L T5 ON T5.FDEPTID=T4.FDEPTID AND T5.FLOCALEID=@FLOCALEID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK T6 ON T2.FMATERIALID=T6.FMATERIALID  ");
            sb.AppendLine(" WHERE T1.FCANCELSTATUS='A' AND T1.FDATE>=@FSTARTWEEK AND T1.FDATE<=@FENDWEEK");
            List<Kingdee.BOS.SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.UserLocale.LCID));
            pars.Add(new SqlParam("@FSTARTWEEK", KDDbType.DateTime, startWeek));
            pars.Add(new SqlParam("@FENDWEEK", KDDbType.DateTime, endWeek));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), pars.ToArray());
        }
    }
}
