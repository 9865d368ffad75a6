/*
 * Builds the list of date-range columns for the supply and demand status report, then adds one
 * report column per range to a copy of the form metadata. Both GetTimeZoneField overloads start
 * with an opening range that ends the day before the first reported day. They then run the day,
 * week and month settings, in that order, through ProcessDayZone, ProcessWeekZone and
 * ProcessMonthZone, and a col counter is shared by reference across all of these calls. A
 * catch-all range covers working days left after the last configured range, and then every range
 * is sorted and numbered. GetNewBusinessInfo takes such a list and copies a template field and its
 * appearance for each range before handing them to AddCustomFileds.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 供需状态表服务实现
    /// </summary>
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        #region 供需状态表-动态区域
        /// <summary>
        /// Working days come from queryParam.WorkShopDays. The reference date is
        /// queryParam.CurrDate, or the system date when CurrDate is empty or not after the minimum
        /// system date. Returns an empty list, without even the opening range, when no working day
        /// falls on or after that reference date.
        /// </summary>
        public List<PLNTimeZoneField> GetTimeZoneField(Context ctx, DemandSupplyStateQueryParam queryParam, List<PLNTimeZoneSetting> timeZoneSettings)
        {
            List<PLNTimeZoneField> detailTimeZoneFields = new List<PLNTimeZoneField>();

            // 获取系统日期
            var today = (queryParam.CurrDate.IsNullOrEmpty() || queryParam.CurrDate <= KDTimeZone.MinSystemDateTime.Date) ? AppServiceContext.GetService<ITimeService>().GetSystemDateTime(ctx).Date : queryParam.CurrDate;  // 获取系统日期
            // Keeps working days on or after the reference date; this filtered list feeds every
            // zone builder and the catch-all check below.
            var timeSlotWithWorkShopDays = queryParam.WorkShopDays.Where(w => w.Date.CompareTo(today) >= 0).ToList();
            if (timeSlotWithWorkShopDays.IsEmpty())
            {
                return detailTimeZoneFields;
            }

            // The reference date moves forward to the earliest remaining working day. If the
            // reference is a Saturday and the next working day is Monday, the opening range ends
            // on Sunday and the clamps below use Monday.
            var minWorkDate = timeSlotWithWorkShopDays.Min();
            today = minWorkDate;

            #region 期初
            //期初日期是系统日期
            var initTimeZoneFields = new PLNTimeZoneField()
            {
                BeginDate = KDTimeZone.MinSystemDateTime.Date,
                EndDate = today.AddDays(-1).Date,
                Title = ResManager.LoadKDString("期初", "015094000013374", SubSystemType.PLN),
                Width = 80,
            };
            detailTimeZoneFields.Add(initTimeZoneFields);
            #endregion

            // 判断区间是否跨年
            bool isCrossYear = (queryParam.EndDate.Year - queryParam.BeginDate.Year) >= 1 ? true : false ;

            // col is passed by reference to every Process*Zone call, so its value carries from the
            // day loop through the week loop into the month loop.
            int col = 0;

            var dayTimeZoneFields = new List<PLNTimeZoneField>();// 日时区
            var weekTimeZoneFields = new List<PLNTimeZoneField>(); // 周时区
            var monthTimeZoneFields = new List<PLNTimeZoneField>(); // 月时区

            // 通过设置的天时区，取明细
            var daySetting = timeZoneSettings.Where(w => w.Unit == "D").OrderBy(o => o.Seq).ToList();
            // Settings are split by Unit code and ordered by Seq; a setting whose unit is not D, W
            // or M lands in none of the three lists and produces no range.
            var weekSetting = timeZoneSettings.Where(w => w.Unit == "W").OrderBy(o => o.Seq).ToList();
            var monthSetting = timeZoneSettings.Where(w => w.Unit == "M").OrderBy(o => o.Seq).ToList();

            #region 计算获取每一个区间段
            // Day ranges are built first because the week step reads dayTimeZoneFields and the
            // last day setting, and the month step reads the week results in turn; reordering the
            // loops would hand those steps empty lists.
            foreach (var daySet in daySetting)
            {
                ProcessDayZone(timeSlotWithWorkShopDays, daySet, isCrossYear, ref dayTimeZoneFields, ref col, isCount: true);
            }

            foreach (var weekSet in weekSetting)
            {
                // 上一周期时区设置
                ProcessWeekZone(timeSlotWithWorkShopDays, weekSet, isCrossYear, dayTimeZoneFields,
                    daySetting.LastOrDefault(), ref weekTimeZoneFields, ref col, isCount: true);

                // 调整第一个，为避免交叉情况，周期和月周期相互重叠
                var firstWeeks = weekTimeZoneFields.FirstOrDefault();
                // If the first week range starts before the reference date, its start moves up to
                // that date and BuildTitle rebuilds its header. For example, a Monday-to-Sunday
                // week with a Wednesday reference becomes Wednesday to Sunday. This check runs
                // after every week setting, but always on the first range in the accumulated list.
                if (!firstWeeks.IsNullOrEmpty())
                {
                    DateTime first = firstWeeks.BeginDate;
                    if (first.CompareTo(today) < 0)
                    {
                        firstWeeks.BeginDate = today;
                        BuildTitle(weekSet, firstWeeks, isCrossYear);
                    }
                }
            }

            foreach (var monthSet in monthSetting)
            {
                // 上一周期时区
                ProcessMonthZone(timeSlotWithWorkShopDays, monthSet, isCrossYear, weekTimeZoneFields,
                    weekSetting.LastOrDefault(), ref monthTimeZoneFields, ref col, isCount: true);

                // 调整第一个，为避免交叉情况，周期和月周期相互重叠
                var firstMonth = monthTimeZoneFields.FirstOrDefault();
                // Same clamp for the first month range: a month starting on the 1st with a
                // reference date of the 10th is moved and retitled to start on the 10th.
                if (!firstMonth.IsNullOrEmpty())
                {
                    DateTime begin = firstMonth.BeginDate;
                    if (begin.CompareTo(today) < 0)
                    {
                        firstMonth.BeginDate = today;
                        BuildTitle(monthSet, firstMonth, isCrossYear);
                    }
                }
            }
            #endregion

            // The opening range is always in the list, so the Max below never runs on an empty
            // sequence; the order of these AddRange calls does not matter because everything is
            // sorted by BeginDate afterwards.
            detailTimeZoneFields.AddRange(dayTimeZoneFields);
            detailTimeZoneFields.AddRange(weekTimeZoneFields);
            detailTimeZoneFields.AddRange(monthTimeZoneFields);

            // 在最大时区日期与最大的可用的时区日期不一致、则用工作日首尾日期拼接时区
            var maxEndDate = detailTimeZoneFields.Max(m => m.EndDate);
            var nextBeginDate = maxEndDate.AddDays(1);
            // The final working day is the last element of the filtered list, not its maximum, so
            // it equals the latest date only when WorkShopDays arrive in ascending order.
            var lastWorkDay = timeSlotWithWorkShopDays[timeSlotWithWorkShopDays.Count - 1];
            // This adds a catch-all bucket only when working days remain after the last configured
            // bucket. If maxEndDate is 03/31 and the last working day is 04/20, the extra bucket
            // covers 04/01 to 04/20. If the last working day is 04/01, the bucket covers 04/01 only;
            // if it is earlier, the difference is positive and no bucket is added.
            if ((nextBeginDate.Subtract(lastWorkDay)).Days <= 0)
            {
                // With no settings at all, maxEndDate is the opening range's end, the reference
                // date minus one day, so the catch-all starts on the reference date and spans all
                // remaining working days.
                PLNTimeZoneField otherTimeZoneField = new PLNTimeZoneField();
                otherTimeZoneField.BeginDate = nextBeginDate;
                otherTimeZoneField.EndDate = lastWorkDay;

                // Cross-year ranges show the year in the header and get a wider column, 180
                // against 120, so dates from different years can be told apart.
                if (isCrossYear)
                {
                    otherTimeZoneField.Title = string.Format(ResManager.LoadKDString("其他({0}~{1})", "015094000026995", SubSystemType.PLN), otherTimeZoneField.BeginDate.ToString("yyyy/MM/dd"), otherTimeZoneField.EndDate.ToString("yyyy/MM/dd"));
                    otherTimeZoneField.Width = 180;
                }
                else
                {
                    otherTimeZoneField.Title = string.Format(ResManager.LoadKDString("其他({0}~{1})", "015094000026995", SubSystemType.PLN), otherTimeZoneField.BeginDate.ToString("MM/dd"), otherTimeZoneField.EndDate.ToString("MM/dd"));
                    otherTimeZoneField.Width = 120;
                }

                detailTimeZoneFields.Add(otherTimeZoneField);
            }


            // 排序
            var sortDetailTimeZoneFields = detailTimeZoneFields.OrderBy(o => o.BeginDate).ToList();
            // Numbering starts at 1 in start-date order, so column positions follow the calendar,
            // not the order of the settings.
            int k = 1;
            foreach (var f in sortDetailTimeZoneFields)
            {
                // A new sequential GUID is assigned on each call, so the same range gets a
                // different Guid every time the list is rebuilt.
                f.Guid = SequentialGuid.NewGuid().ToString();
                // The custom numeric format keeps the letters literally and pads the number to
                // five digits. So k = 1 gives Id CUST00001, Key FCUST00001 and PropertyKey
                // PCUST00001, and values past 99999 simply print more digits.
                f.Id = k.ToString("CUST00000");
                f.Key = string.Format("F{0}", f.Id);
                f.PropertyKey = string.Format("P{0}", f.Id);
                f.Seq = k;

                // Both ends are cut to midnight, and EndDate moves one day forward to make the
                // range half-open. For example, 03/01 to 03/07 leaves with BeginDate 03/01 and
                // EndDate 03/08. This runs last, so the catch-all logic above still sees inclusive
                // ends.
                f.BeginDate = f.BeginDate.Date;
                f.EndDate = f.EndDate.Date.AddDays(1);
                k++;
            }

            return sortDetailTimeZoneFields;
        }

        /// <summary>
        /// 供需状态表-动态区域
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="timeZoneSettings"></param>
        /// <returns></returns>
        public List<PLNTimeZoneField> GetTimeZoneField(Context ctx, List<long> orgIds, DateTime beginDate, DateTime endDate, List<PLNTimeZoneSetting> timeZoneSettings)
        {
            // Working days come from GetWorkShopDays for the given organisations and date range;
            // an empty result returns an empty list with no opening range.
            List<PLNTimeZoneField> detailTimeZoneFields = new List<PLNTimeZoneField>();

            // 获取主业设置的在供需日期段内的可用日期
            IEnumerable<DynamicObject> workShopDays = this.GetWorkShopDays(ctx, orgIds, beginDate, endDate);
            if (ListUtils.IsEmpty(workShopDays))
            {
                return detailTimeZoneFields;
            }

            // 获取系统日期
            var today = AppServiceContext.GetService<ITimeService>().GetSystemDateTime(ctx).Date;  // 获取系统日期

            #region 期初
            //期初日期是最小日期
            var initTimeZoneFields = new PLNTimeZoneField()
            {
                BeginDate = KDTimeZone.MinSystemDateTime.Date,
                EndDate = beginDate.AddDays(-1).Date,
                Title = ResManager.LoadKDString("期初", "015094000013374", SubSystemType.PLN),
                Width = 80,
            };
            // Here the opening range ends the day before beginDate, not the day before the first
            // working day, and unlike the other overload no week or month range is clamped after
            // it is built.
            detailTimeZoneFields.Add(initTimeZoneFields);
            #endregion


            // 最大可用工作日计划
            List<DateTime> allAvialWorkDays = workShopDays.Select(s => s.GetDynamicValue<DateTime>("FDAY")).ToList();

            // 判断区间是否跨年
            bool isCrossYear = (endDate.Year - beginDate.Year) >= 1 ? true : false;

            // Same shared counter as in the other overload: col carries across the day, week and
            // month loops.
            int col = 0;

            var dayTimeZoneFields = new List<PLNTimeZoneField>();// 日时区
            var weekTimeZoneFields = new List<PLNTimeZoneField>(); // 周时区
            var monthTimeZoneFields = new List<PLNTimeZoneField>(); // 月时区

            // 通过设置的天时区，取明细
            var daySetting = timeZoneSettings.Where(w => w.Unit == "D").OrderBy(o => o.Seq).ToList();
            var weekSetting = timeZoneSettings.Where(w => w.Unit == "W").OrderBy(o => o.Seq).ToList();
            var monthSetting = timeZoneSettings.Where(w => w.Unit == "M").OrderBy(o => o.Seq).ToList();

            #region 计算获取每一个区间段
            foreach (var daySet in daySetting)
            {
                ProcessDayZone(allAvialWorkDays, daySet, isCrossYear, ref dayTimeZoneFields, ref col, isCount: true);
            }

            foreach (var weekSet in weekSetting)
            {
                // 上一周期时区设置
                ProcessWeekZone(allAvialWorkDays, weekSet, isCrossYear, dayTimeZoneFields,
                    daySetting.LastOrDefault(), ref weekTimeZoneFields, ref col, isCount: true);
            }

            foreach (var monthSet in monthSetting)
            {
                // 上一周期时区
                ProcessMonthZone(allAvialWorkDays, monthSet, isCrossYear, weekTimeZoneFields,
                    weekSetting.LastOrDefault(), ref monthTimeZoneFields, ref col, isCount: true);
            }
            #endregion

            detailTimeZoneFields.AddRange(dayTimeZoneFields);
            detailTimeZoneFields.AddRange(weekTimeZoneFields);
            detailTimeZoneFields.AddRange(monthTimeZoneFields);

            // 在最大时区日期与最大的可用的时区日期不一致、则用工作日首尾日期拼接时区
            var maxEndDate = detailTimeZoneFields.Max(m => m.EndDate);
            var nextBeginDate = maxEndDate.AddDays(1);
            // lastWorkDay is the last row returned by GetWorkShopDays, so the catch-all reaches
            // the latest working day only if those rows come back in date order.
            var lastWorkDay = allAvialWorkDays[allAvialWorkDays.Count - 1];
            if ((nextBeginDate.Subtract(lastWorkDay)).Days <= 0)
            {
                PLNTimeZoneField otherTimeZoneField = new PLNTimeZoneField();
                otherTimeZoneField.BeginDate = nextBeginDate;
                otherTimeZoneField.EndDate = lastWorkDay;

                if (isCrossYear)
                {
                    otherTimeZoneField.Title = string.Format(ResManager.LoadKDString("其他({0}~{1})", "015094000026995", SubSystemType.PLN), otherTimeZoneField.BeginDate.ToString("yyyy/MM/dd"), otherTimeZoneField.EndDate.ToString("yyyy/MM/dd"));
                    otherTimeZoneField.Width = 180;
                }
                else
                {
                    otherTimeZoneField.Title = string.Format(ResManager.LoadKDString("其他({0}~{1})", "015094000026995", SubSystemType.PLN), otherTimeZoneField.BeginDate.ToString("MM/dd"), otherTimeZoneField.EndDate.ToString("MM/dd"));
                    otherTimeZoneField.Width = 120;
                }

                detailTimeZoneFields.Add(otherTimeZoneField);
            }


            // 排序
            var sortDetailTimeZoneFields = detailTimeZoneFields.OrderBy(o => o.BeginDate).ToList();
            int k = 1;
            // Same renumbering and half-open conversion as the other overload; Ids restart at
            // CUST00001 on each call, so two separately built lists share the same keys.
            foreach (var f in sortDetailTimeZoneFields)
            {
                f.Guid = SequentialGuid.NewGuid().ToString();
                f.Id = k.ToString("CUST00000");
                f.Key = string.Format("F{0}", f.Id);
                f.PropertyKey = string.Format("P{0}", f.Id);
                f.Seq = k;

                f.BeginDate = f.BeginDate.Date;
                f.EndDate = f.EndDate.Date.AddDays(1);
                k++;
            }

            return sortDetailTimeZoneFields;
        }
        #endregion
        /// <summary>
        /// 影响供需状态-动态获取区间段列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaData"></param>
        /// <param name="entityKey"></param>
        /// <param name="newField">大于当前日期的新字段</param>
        /// <param name="templateFiled">添加的列模板</param>
        /// <returns></returns>
        public Tuple<BusinessInfo, LayoutInfo> GetNewBusinessInfo(Context ctx, FormMetadata metaData, string entityKey,
                List<PLNTimeZoneField> newField, string templateFiled)
        {
            #region common

            // New columns go into the object returned by ObjectUtils.CreateCopy, and the
            // BusinessInfo and LayoutInfo returned at the end both come from that object, not from
            // metaData.
            FormMetadata bizObj = ObjectUtils.CreateCopy(metaData) as FormMetadata;  //底稿

            //列模板
            BusinessInfo businessInfo = bizObj.BusinessInfo;
            LayoutInfo layoutInfo = bizObj.GetLayoutInfo();
            Entity entity = businessInfo.GetEntity(entityKey);
            // templateFiled is the key for both the field and its appearance; the field's runtime
            // type decides which branch below copies it.
            Field field = businessInfo.GetField(templateFiled);
            Appearance appearance = layoutInfo.GetAppearance(templateFiled);

            #endregion common
            // Each range gets its own copy of the template field and appearance, so five ranges
            // lead to five AddCustomFileds calls with five separate copies. If the template field
            // is null or is not a DecimalField, BaseDataField or TextField, no branch matches and
            // that range gets no column.
            foreach (var f in newField)
            {
                // DecimalField is tested first, so a template that passes more than one of these
                // type checks takes the decimal branch.
                if (field is DecimalField)// 数量
                {
                    DecimalField newNumField = (DecimalField)ObjectUtils.CreateCopy(field);
                    // The appearance cast must match the field type: in each branch, an appearance
                    // of a different type makes the cast throw InvalidCastException.
                    DecimalFieldAppearance newCapp = (DecimalFieldAppearance)ObjectUtils.CreateCopy(appearance);

                    AddCustomFileds(ctx, businessInfo, layoutInfo, entity, entityKey, newNumField, newCapp, f);
                }
                else if (field is BaseDataField)// 字典
                {
                    BaseDataField newBaseDataField = (BaseDataField)ObjectUtils.CreateCopy(field);
                    BaseDataFieldAppearance newCapp = (BaseDataFieldAppearance)ObjectUtils.CreateCopy(appearance);

                    AddCustomFileds(ctx, businessInfo, layoutInfo, entity, entityKey, newBaseDataField, newCapp, f);
                }
                else if (field is TextField)// 文本
                {
                    TextField newTextField = (TextField)ObjectUtils.CreateCopy(field);
                    TextFieldAppearance newCapp = (TextFieldAppearance)ObjectUtils.CreateCopy(appearance);

                    AddCustomFileds(ctx, businessInfo, layoutInfo, entity, entityKey, newTextField, newCapp, f);
                }
            }

            // The tuple pairs the BusinessInfo and LayoutInfo taken from the same copy, read after
            // every AddCustomFileds call has run.
            Tuple<BusinessInfo, LayoutInfo> businessInfos =
                new Tuple<BusinessInfo, LayoutInfo>(businessInfo, layoutInfo);
            return businessInfos;
        }
    }
}
