/*
 * Checks the release or unrelease of bill entry rows against each owner organization's last cost
 * closing date, and returns a message for every failing row, keyed by the row object. Callers set
 * the ORM key properties first. Only rows whose owner type is BD_OwnerOrg are checked, and the
 * closing dates for their distinct owner ids are fetched once, up front. When IsExecuteForward is
 * set, the date checked is an execution time: a cached per-entry date for PRD_MO or
 * SUB_SUBREQORDER when the context runs forward, otherwise the ExeCuteTime option or the system
 * date. When it is not set, the row's own date field is checked instead. A row fails when that
 * date, taken at the start of its day, is not after the closing date.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App.BizEngine;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 完工类单据校验服务-成本关帐日期校验下达/反下达
    /// </summary>
    public class CloseDateReleaseValidator
    {
        /// <summary>
        /// Chooses which date is checked: true uses the execution time and false the row's
        /// CheckDateOrmKey value; it also selects the default operation name in the message. It is
        /// separate from bizStateContext.IsExecuteForward, which only controls the cached-date
        /// lookup.
        /// </summary>
        public bool IsExecuteForward { get; set; }

        //分录集合OrmKey
        public string EntityOrmKey { get; set; }
        //检查日期的OrmKey
        public string CheckDateOrmKey { get; set; }
        //货主类型
        public string OwnerTypeOrmKey { get; set; }
        //货主组织
        public string OwnerIdOrmKey { get; set; }
        //操作名称
        public string OperationName { get; set; }
        //日期标签名称
        public string DateName { get; set; }

        public Dictionary<DynamicObject, string> Validate(BizStateContext bizStateContext)
        {
            Dictionary<DynamicObject, string> result = new Dictionary<DynamicObject, string>();
            string formName = bizStateContext.BusinessInfo.GetForm().Name;
            string FormId = bizStateContext.BusinessInfo.GetForm().Id;
            Context ctx = bizStateContext.Context;
            // The suffix is appended to the stored property itself, so every later read of
            // OwnerIdOrmKey, including the per-row read below, uses the extended key.
            OwnerIdOrmKey += "_Id";

            // 获取组织集合
            List<long> orgs = bizStateContext.InputBizData.Where(w => StringUtils.EqualsIgnoreCase("BD_OwnerOrg", w.GetDynamicObjectItemValue<string>(OwnerTypeOrmKey)))
                .Select(w => w.GetDynamicObjectItemValue<long>(OwnerIdOrmKey)).Distinct().ToList();
            var orgLastClosedDate = AppServiceContext.FINService.GetHSLastClosedDate(ctx, orgs);
            // With no owner organizations or no closing dates returned, there is nothing to
            // compare against, so the result stays empty.
            if (ListUtils.IsEmpty(orgs) || ListUtils.IsEmpty(orgLastClosedDate)) return result;
            string ownerType = null;
            long ownerId = 0;
            // ExecuteTime is declared outside the loops, so a value set for one row carries over
            // to later rows whose id is missing from the cached list.
            DateTime? ExecuteTime = bizStateContext.Option.GetVariableValue<DateTime?>("ExeCuteTime", null);

            // Rows are grouped by their parent bill so that the bill number in the message can be
            // read from the group key.
            var rows = (from row in bizStateContext.InputBizData
                        group row by (DynamicObject)row.Parent);
            foreach (IGrouping<DynamicObject, DynamicObject> row in rows)
            {
                DynamicObject form = row.Key;
                foreach (DynamicObject entryDataObj in row)
                {
                    if (bizStateContext.IsExecuteForward)
                    {
                        if (StringUtils.EqualsIgnoreCase(FormId, "PRD_MO"))
                        {
                            //获取缓存执行日期，生产任务单
                            List<Tuple<long, DateTime>> LstMoEntryIdOfExecDate = null;
                            if (bizStateContext.Option.TryGetVariableValue<List<Tuple<long, DateTime>>>("LstMoEntryIdOfExecDate", out LstMoEntryIdOfExecDate) && !ListUtils.IsEmpty(LstMoEntryIdOfExecDate))
                            {
                                // Grouping by entry id before ToDictionary prevents a
                                // duplicate-key failure when an id appears more than once; the
                                // first tuple's date is used, moved to the end of its day.
                                var moEntryIdOfExecDate = LstMoEntryIdOfExecDate.GroupBy(o => o.Item1).ToDictionary(d => d.Key);
                                if (moEntryIdOfExecDate.Keys.Contains(entryDataObj.GetDynamicValue<long>("Id")))
                                {
                                    ExecuteTime = moEntryIdOfExecDate[entryDataObj.GetDynamicValue<long>("Id")].FirstOrDefault().Item2.EndDateTimeOfDay();
                                }
                            }
                            else if (ExecuteTime == null)//兼容单笔下达BOS服务
                            {
                                ExecuteTime = AppServiceContext.GetSysDate(bizStateContext.Context);
                            }
                        }
                        else if (StringUtils.EqualsIgnoreCase(FormId, "SUB_SUBREQORDER"))
                        {
                            //获取缓存执行日期，委外订单
                            List<Tuple<long, DateTime>> LstSubEntryIdOfExecDate = null;
                            if (bizStateContext.Option.TryGetVariableValue<List<Tuple<long, DateTime>>>("LstSubEntryIdOfExecDate", out LstSubEntryIdOfExecDate) && !ListUtils.IsEmpty(LstSubEntryIdOfExecDate))
                            {
                                // Uses the same lookup as the PRD_MO branch, but reads the
                                // SUB_SUBREQORDER cache key.
                                var subEntryIdOfExecDate = LstSubEntryIdOfExecDate.GroupBy(o => o.Item1).ToDictionary(d => d.Key);
                                if (subEntryIdOfExecDate.Keys.Contains(entryDataObj.GetDynamicValue<long>("Id")))
                                {
                                    ExecuteTime = subEntryIdOfExecDate[entryDataObj.GetDynamicValue<long>("Id")].FirstOrDefault().Item2.EndDateTimeOfDay();
                                }
                            }
                            else if (ExecuteTime == null)
                            {
                                ExecuteTime = AppServiceContext.GetSysDate(bizStateContext.Context);
                            }
                        }
                    }

                    // Falls back to the common service's system date when no execution time has
                    // been found.
                    DateTime sysTime = ExecuteTime ?? MFGServiceFactory.GetService<ICommonService>(ctx).GetSysDate(ctx);
                    DateTime checkDate = IsExecuteForward ? sysTime : KDTimeZone.MinSystemDateTime;
                    ownerType = entryDataObj.GetDynamicObjectItemValue<string>(OwnerTypeOrmKey);
                    if ("BD_OwnerOrg" != ownerType) continue;
                    ownerId = entryDataObj.GetDynamicObjectItemValue<long>(OwnerIdOrmKey);
                    // An owner with no closing date gets the minimum system date, so its rows pass
                    // unless their own date falls on that minimum day.
                    DateTime lastClosedDate = orgLastClosedDate.ContainsKey(ownerId) ? orgLastClosedDate[ownerId] : KDTimeZone.MinSystemDateTime;
                    if (!IsExecuteForward)
                    {
                        checkDate = entryDataObj.GetDynamicObjectItemValue<DateTime>(CheckDateOrmKey);
                    }
                    // The checked date is truncated to midnight, so a row dated at any hour of the
                    // closing day itself compares as that midnight and fails when the closing date
                    // is that day.
                    if (checkDate.BeginDateTimeOfDay() <= lastClosedDate)
                    {
                        // {0} is the form name, used twice; {3} is DateName or the default
                        // release-date label; {4} is OperationName or release/unrelease chosen by
                        // IsExecuteForward; {5} is the closing date.
                        result[entryDataObj] = string.Format(ResManager.LoadKDString("{0}{1}第{2}行分录{3}小于成本关账日期{5}，{0}{4}不成功！", "015064000003218", SubSystemType.MFG)
                            , formName, form.GetDynamicObjectItemValue<string>("BillNo")
                            , entryDataObj.GetDynamicObjectItemValue<string>("Seq")
                            , string.IsNullOrWhiteSpace(DateName) ? ResManager.LoadKDString("下达日期", "015064000003220", SubSystemType.MFG) : DateName
                            , string.IsNullOrWhiteSpace(OperationName) ? IsExecuteForward ? ResManager.LoadKDString("下达", "015064000001255", SubSystemType.MFG) : ResManager.LoadKDString("反下达", "015064000003221", SubSystemType.MFG) : OperationName
                            , lastClosedDate.ToShortDateString());
                    }
                }
            }
            // The dictionary is empty when every checked row falls after its owner's closing date.
            return result;
        }
    }

}
