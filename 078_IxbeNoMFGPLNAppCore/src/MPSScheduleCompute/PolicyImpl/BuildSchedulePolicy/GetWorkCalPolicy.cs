/*
 * Loads a work calendar for every workshop in the capacity-center daily load and stores the
 * calendar data in Option.WorkCalDic, keyed by workshop id. Each workshop is first tied to the org
 * key of the SupplyCentersDailyLoad entry it first appears under. It then tries its own department
 * calendar and falls back to that org's calendar. Workshops with neither calendar are left out,
 * and the policy does nothing when there is no daily load or calendars are already loaded.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy
{
    public class GetWorkCalPolicy : AbstractBuildSchedulePolicy
    {
        
        public override void Run()
        {
            // 1、如果无供应组织设置，则不考虑工作日历
            if (ListUtils.IsEmpty(Option.SupplyCentersDailyLoad) || !ListUtils.IsEmpty(Option.WorkCalDic))
            {
                return;
            }

            Dictionary<long, long> workshopOrgDic = new Dictionary<long, long>();

            foreach (var item in Option.SupplyCentersDailyLoad)
            {
                var workshopList = item.Value.Select(x => x.GetDynamicValue<long>("FWORKSHOPID")).ToList();
                foreach (var subItem in workshopList)
                {
                    // A workshop listed under several orgs keeps the first org met, and that org
                    // decides its fallback calendar.
                    if (!workshopOrgDic.Keys.Contains(subItem))
                    {
                        workshopOrgDic.Add(subItem, item.Key);
                    }
                }
            }
            Dictionary<long, DynamicObjectCollection> workShopCalendarDic = new Dictionary<long, DynamicObjectCollection>();

            foreach (long subItem in workshopOrgDic.Keys)
            {
                var workShopCalInfo = AppServiceContext.ENGService.CalendarService.GetWorkCalendarData(Context, subItem, Enums.Enu_CalendarOwnerLayerType.KdDepart);
                var orgId = workshopOrgDic[subItem];
                // Example: workshop 501 under org 1 with no department calendar takes org 1's
                // calendar.
                if (workShopCalInfo.IsNullOrEmptyOrWhiteSpace())
                {
                    workShopCalInfo = AppServiceContext.ENGService.CalendarService.GetWorkCalendarData(Context, orgId, Enums.Enu_CalendarOwnerLayerType.KdOrgan);
                }
                if (!workShopCalInfo.IsNullOrEmptyOrWhiteSpace())
                {
                    var workCalInfo = (WorkCalCustomBillView)workShopCalInfo;
                    // Only the WorkCalData collection is kept, not the whole calendar object.
                    var workcalData = workShopCalInfo.GetDynamicObjectItemValue<DynamicObjectCollection>("WorkCalData");
                    if (!workShopCalendarDic.Keys.Contains(subItem))
                    {
                        workShopCalendarDic.Add(subItem, workcalData);
                    }
                }
            }

            // WorkCalDic is set only when at least one calendar was found; otherwise it stays
            // empty, so a later Run repeats the lookups.
            if (!ListUtils.IsEmpty(workShopCalendarDic))
            {
                this.Option.WorkCalDic = workShopCalendarDic;
                this.WriteProgressData($"按能力中心加载车间工作日历{workShopCalendarDic.Values.Count}个.");
            }
            else
            {
                this.WriteProgressData($"按能力中心加载车间工作日历{0}个.");
            }
        }
    }
}
