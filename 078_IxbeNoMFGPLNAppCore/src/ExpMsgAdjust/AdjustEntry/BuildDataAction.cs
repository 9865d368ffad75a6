/*
 * Turns the exception messages of one MRP compute run into rows that can be adjusted. GetExpDatas
 * joins exception, net-adjust and supply data for the run's ComputeId into bdOption.ExpInfos.
 * LoadDEntityBillProperty turns those into detail rows (bdOption.DEntrys) of the PLN_ExpMsgAdjust
 * form. Later steps filter, describe and sort those rows in place. BuildEntryDatas groups the
 * detail rows by DRowId into one header entry each, filling two caller-owned dictionaries that
 * share the same keys: entryDatas for the header and dEntryDatas for its details. The remaining
 * methods read and rewrite those dictionaries: executed quantities for production orders,
 * suggested quantity and date repairs, removal of unchanged rows, and unit conversion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG;
using Kingdee.BOS.KDThread;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustEntry
{
    /// <summary>
    /// 构建数据
    /// </summary>
    public class BuildDataAction : AstractGetDataAction
    {
        #region public methode
        /// <summary>
        /// 获取期间异常数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="emaOption"></param>
        /// <param name="bdOption"></param>
        public virtual void GetExpDatas(Context ctx, FilterParameter filterPara, ExpMsgAdjustOption emaOption, BuildDataOption bdOption)
        {
            #region 基础数据SQL过滤条件
            // The base condition limits T0 (the exception data) to the current compute run.
            // GetFilterStr then combines the user's filters with it through JoinFilterString.
            var sqlFilterStr = " T0.FCOMPUTEID=@ComputeId ";
            // Extra join clauses from GetFilterStr collect here. They are placed at {0}, right
            // after FROM T_MRP_EXCEPTIONDATA T0, so they can refer to T0.
            var joinTable = string.Empty;
            var joinParams = new List<SqlParam>();
            var filterParams = new List<SqlParam>() { new SqlParam("@ComputeId", KDDbType.AnsiString, emaOption.ComputeId) };
            // Join-clause parameters and WHERE parameters are kept in separate lists only while
            // they are built. They are merged into joinParams below before the query runs.
            GetFilterStr(ctx, emaOption, joinParams, filterParams, ref joinTable, ref sqlFilterStr);
            #endregion

            // 合并参数
            joinParams.Add(new SqlParam("@ComputeId1", KDDbType.AnsiString, emaOption.ComputeId));
            // Each placeholder in the statement has its own parameter name, and all of them carry
            // the same compute id. The final array holds the join parameters, then @ComputeId1 and
            // @ComputeId2, then the filter parameters, which include @ComputeId.
            joinParams.Add(new SqlParam("@ComputeId2", KDDbType.AnsiString, emaOption.ComputeId));
            joinParams.AddRange(filterParams);

            // Because both joins are INNER joins, an exception row is dropped unless the same run
            // also has a net-adjust row with the same FENTRYID and a supply row for the same form,
            // bill and entry. The dates prefer the net-adjust values and fall back to the supply
            // plan dates through ISNULL. Status, supplier, workshop, businesser, buyer and
            // applicant come out as blank or zero placeholder columns; nothing in this method
            // fills them.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(@" 
SELECT T0.FENTRYID AS DRowId, T0.FORGID AS DOrgId_Id, T0.FRELATIONFORMID AS DObjectTypeId_Id, T0.FRELATIONBILLNO AS DBillNo, T0.FRELATIONENTRYSEQ AS DBillSeq, 
T0.FRELATIONINTERID AS DBillId, T0.FRELATIONENTRYID AS DBillEId, ' ' AS DBillStatus, ' ' AS DPLOBStatus, ' ' AS DMWOBStatus, 
T0.FMATERIALID AS DMaterialId_Id, T0.FAUXPROPID AS DAuxPropId_Id, T0.FBOMID AS DBomId_Id, T0.FMTONO AS DMTONO,  
0 AS DSupplierId_Id, 0 AS DWorkShopId_Id, 0 AS DBusinesserId_Id, 0 AS DBuyerId_Id, 0 AS DApplicantId_Id, 
T0.FEXCEPTIONTYPE AS DExceptionType, T1.FADJTYPE AS DAdjType, N' ' AS DExpMsg, 
T0.FBASEUNITID AS DBaseUnitId_Id, TSD.FBaseQty AS DBaseBusinessQty, 
ISNULL(T1.FSTARTDATE, TSD.FPLANSTARTDATE) AS DPlanStartDate, T1.FADJSTARTDATE AS DAdjPlanStartDate, 
ISNULL(T1.FDATETIME, TSD.FPLANFINISHDATE) AS DPlanFinishDate, T1.FADJDATETIME AS DAdjPlanFinishDate, 
T1.FADJDAYS AS DAdjustDays, T1.FBASEADJQTY AS DBaseAdjustQty 
FROM T_MRP_EXCEPTIONDATA T0 
{0}
INNER JOIN T_MRP_NETADJUSTDATA T1 ON T1.FENTRYID=T0.FENTRYID AND T1.FCOMPUTEID=@ComputeId1 
INNER JOIN T_MRP_SUPPLYDATA TSD ON TSD.FRELATIONFORMID=T0.FRELATIONFORMID AND TSD.FRELATIONINTERID=T0.FRELATIONINTERID AND TSD.FRELATIONENTRYID=T0.FRELATIONENTRYID AND TSD.FCOMPUTEID=@ComputeId2 
WHERE 
{1}
", joinTable, sqlFilterStr).AppendLine();

            // 访问数据库取数
            var resultDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                sbSql.ToString(), null, null, CommandType.Text, joinParams.ToArray());

            #region 实体行转换为内存键值对
            // Materialises the result and replaces any earlier ExpInfos. LoadDEntityBillProperty
            // is the consumer that turns this list into detail rows.
            bdOption.ExpInfos = resultDatas.ToList();
            #endregion
        }

        /// <summary>
        /// 修复计划完工日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        /// <param name="dEntryDatas"></param>
        public virtual void RepairAdjPlanFinishDate(Context ctx, Dictionary<string, DynamicObject> entryDatas, Dictionary<string, List<DynamicObject>> dEntryDatas)
        {
            // Does nothing when there are no header entries. dEntryDatas is only used for lookups
            // by the same keys.
            if (ListUtils.IsEmpty(entryDatas))
            { return; }

            // Only details whose DAdjType is in this list take part in the repair. It is the same
            // set the SQL uses by default when no exception type is chosen.
            var needAdjExpTypes = new List<string>() { "10", "11", "16", "15", "21", "20" };

            List<DynamicObject> entrys;
            // Only the date part of today is used. Every later comparison against curDate
            // therefore works on whole days.
            var curDate = AppServiceContext.GetSysDate(ctx).Date;
            // Headers with no detail list in dEntryDatas, or with no qualifying detail rows, are
            // left as they are.
            foreach (var kv in entryDatas)
            {
                // 异常数据中找到该单据行存在的调整异常
                if (dEntryDatas.TryGetValue(kv.Key, out entrys))
                {
                    // Rows with any other adjustment type are ignored both for the minimum date
                    // and for the quantity total.
                    var eEDatas = entrys.Where(w => needAdjExpTypes.Contains(w.GetDynamicValue<string>("DAdjType"))).ToList();
                    if (ListUtils.IsEmpty(eEDatas)) { continue; }

                    // Only rows with a real adjusted finish date (later than the system minimum)
                    // can supply the minimum. A header whose qualifying rows all lack one is
                    // skipped.
                    var haveAdjDatas = eEDatas.Where(w => w.GetDynamicValue<DateTime>("DAdjPlanFinishDate") > KDTimeZone.MinSystemDateTime).ToList();
                    if (ListUtils.IsEmpty(haveAdjDatas)) { continue; }

                    // The earliest adjusted finish date, with the time cut off. Note the total
                    // below sums every qualifying row, including rows without a date.
                    var minAdjPlanFinishDate = haveAdjDatas.Min(s => s.GetDynamicValue<DateTime>("DAdjPlanFinishDate"))
                        .Date;
                    // 需调整异常总的基本调整量
                    var totalBaseAdjQty = eEDatas.Sum(s => s.GetDynamicValue<decimal>("DBaseAdjustQty"));

                    var planStartDate = kv.Value.GetDynamicValue<DateTime>("PlanStartDate");
                    var planFinishDate = kv.Value.GetDynamicValue<DateTime>("PlanFinishDate");
                    var baseQty = kv.Value.GetDynamicValue<decimal>("BaseBusinessQty");
                    var exceQty = kv.Value.GetDynamicValue<decimal>("BaseExcutedQty");
                    // Quantity still open on the bill, in base units. It is plan quantity minus
                    // the executed quantity, which for production orders was rewritten by
                    // LoadEntityMoProperty.
                    var unExceQty = baseQty - exceQty;

                    var adjustedFinishDate = planFinishDate;
                    // Example with planned finish on the 10th and earliest adjusted finish on the
                    // 8th. If the adjusted total is 30 and the open quantity is 50, the open part
                    // is not fully covered, so the date only moves earlier and becomes the 8th; an
                    // adjusted 12th would leave the 10th. If the total is 50 or more, the minimum
                    // is taken even when it is later.
                    if (totalBaseAdjQty < unExceQty)
                    {
                        // 如果异常没执行完，则取异常调整最小值（或者计划完工日期）
                        if (minAdjPlanFinishDate < adjustedFinishDate)
                        {
                            // Only reached when the adjusted minimum is earlier than the planned
                            // finish.
                            adjustedFinishDate = minAdjPlanFinishDate;
                        }
                    }
                    else if (totalBaseAdjQty >= unExceQty)
                    {
                        // 如果异常执行完了，则直接取最小值
                        adjustedFinishDate = minAdjPlanFinishDate;
                    }

                    // 如果修复后的时间小于当前日期，则还原为原计划开工、完工日期
                    if (adjustedFinishDate < curDate)
                    {
                        // Both dates go back to the plan, even if an earlier step had set an
                        // adjusted start date.
                        kv.Value.SetDynamicObjectItemValue("AdjPlanStartDate", planStartDate);
                        kv.Value.SetDynamicObjectItemValue("AdjPlanFinishDate", planFinishDate);
                    }
                    else
                    {
                        // The start date moves by the same offset as the finish date. Example:
                        // start on the 1st, finish on the 10th, adjusted finish on the 8th gives a
                        // shift of minus two days, so the new start is two days before the 1st.
                        var daySpan = adjustedFinishDate - planFinishDate;

                        // 按完工日期的偏移量平移计划开始日期
                        var newStartdate = planStartDate.AddDays(daySpan.TotalDays);
                        // If the shifted start would fall before today, it is not written.
                        // AdjPlanStartDate then keeps the value set earlier when the entry was
                        // built.
                        if (newStartdate >= curDate)
                        {
                            kv.Value.SetDynamicObjectItemValue("AdjPlanStartDate", newStartdate);
                        }

                        // 如果修复后的开始日期比完工日期还大，则修复开始时间为完工日期
                        var dEntryAdjStartDate = kv.Value.GetDynamicValue<DateTime>("AdjPlanStartDate");
                        // Keeps start no later than finish. This is checked against the stored
                        // start, which may be the unshifted value kept above.
                        if (dEntryAdjStartDate > adjustedFinishDate)
                        {
                            kv.Value.SetDynamicObjectItemValue("AdjPlanStartDate", adjustedFinishDate);
                        }

                        // The finish date is always written on this branch, even when it equals
                        // the planned finish.
                        kv.Value.SetDynamicObjectItemValue("AdjPlanFinishDate", adjustedFinishDate);
                    }
                }
            }
        }

        /// <summary>
        /// 加载期间异常基础日期属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="emaOption"></param>
        /// <param name="bdOption"></param>
        public virtual void LoadDEntityBillProperty(Context ctx, ExpMsgAdjustOption emaOption, BuildDataOption bdOption)
        {
            #region 计算自定义资料
            // Without exception rows there is nothing to convert, and DEntrys is left untouched.
            if (ListUtils.IsEmpty(bdOption.ExpInfos))
            { return; }
            
            // Metadata of the PLN_ExpMsgAdjust form describes both the detail entity and the
            // field-mapping operation. The cast gives null if the metadata is not a FormMetadata.
            var fieldMetaData = AppServiceContext.MetadataService.Load(ctx, "PLN_ExpMsgAdjust")
                                as FormMetadata;
            // Looks up the form operation named ExtDEntityFieldMaps, ignoring case. If the form
            // has no such operation, the method returns before DEntrys is created, so the filter
            // steps that follow see no rows.
            var efmOption = fieldMetaData.BusinessInfo.GetForm().FormOperations
                                         .Where(w => w.Operation.EqualsIgnoreCase("ExtDEntityFieldMaps"))
                                         .FirstOrDefault();
            if (efmOption.IsNullOrEmpty()) { return; }

            // FDEntity is the detail entity. A new collection of its type replaces whatever
            // DEntrys held before.
            var dEntity = fieldMetaData.BusinessInfo.GetEntity("FDEntity");
            bdOption.DEntrys = new DynamicObjectCollection(dEntity.DynamicObjectType);

            // The form metadata is handed to FromDataSource through the operation option's
            // variables. This fills DEntrys from the query rows in ExpInfos.
            var operOption = OperateOption.Create();
            operOption.SetVariableValue("FormMetadata", fieldMetaData);
            bdOption.DEntrys.FromDataSource(bdOption.ExpInfos, true, null, null, operOption);

            // 以同单据行业务关联的所有物料需求线为参数
            var effDataList = new List<DynamicObject>();
            // The list holds the same row objects as DEntrys, not copies, so properties set on
            // them during the call land on the detail rows.
            effDataList.AddRange(bdOption.DEntrys);
            // The option names the detail entity and the three detail fields that identify the
            // source bill (form id, bill id, entry id). It also names the operation whose field
            // maps are applied.
            var efmPara = new ExtFieldMapOption()
            {
                FormId = "PLN_ExpMsgAdjust",
                EntryKey = "FDEntity",
                EntryProp = "DEntity",
                OperationNumber = "ExtDEntityFieldMaps",
                BillFormIdKey = "FDObjectTypeId",
                BillInterIdKey = "FDBillId",
                BillEntryIdKey = "FDBillEId",
                Details = effDataList
            };
            // Loads the custom properties for the details through the supply-demand report
            // service. The service is resolved on each call.
            AppServiceContext.GetService<ISupplyDemandStateRptService>().LoadCustPropertyByEFM(ctx, efmPara);
            #endregion
        }

        /// <summary>
        /// 过滤 计划订单、ppbom 内部数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="emaOption"></param>
        /// <param name="bdOption"></param>
        public virtual void FilterDEntryByPpbom(Context ctx, ExpMsgAdjustOption emaOption, BuildDataOption bdOption)
        {
            // 内部PPBOM产生的计划订单、PPBOM也需要去掉。
            if (ListUtils.IsEmpty(bdOption.DEntrys))
            { return; }

            // Form ids whose rows are checked. A detail of one of these forms is removed when its
            // bill entry id is present.
            var ppbomFormIds = new HashSet<string>()
            {
                "PLN_PLANORDER", "PRD_PPBOM", "SUB_PPBOM"
            };
            // Walks backwards so RemoveAt does not shift rows that are still to be visited.
            for (int i = bdOption.DEntrys.Count - 1; i >= 0; i--)
            {
                var dEntry = bdOption.DEntrys[i];
                var bFormId = dEntry.GetDynamicValue<string>("DObjectTypeId_Id");
                if (ppbomFormIds.Contains(bFormId))
                {
                    // Rows of these forms are kept only when DBillEId is empty, whitespace or the
                    // text "0". For example, a PLN_PLANORDER row with entry id "0" stays, and one
                    // with "1234" is removed.
                    var bEntryId = dEntry.GetDynamicValue<string>("DBillEId");
                    if (!bEntryId.IsNullOrEmptyOrWhiteSpace() && !bEntryId.Equals("0"))
                    {
                        bdOption.DEntrys.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 过滤 BOM 相关
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="emaOption"></param>
        /// <param name="bdOption"></param>
        public virtual void FilterDEntryByBDId(Context ctx, ExpMsgAdjustOption emaOption, BuildDataOption bdOption)
        {
            if (ListUtils.IsEmpty(bdOption.DEntrys))
            { return; }

            // Walks backwards so removing the current row leaves the rows still to be visited in
            // place.
            for (int i = bdOption.DEntrys.Count - 1; i >= 0; i--)
            {
                var dEntry = bdOption.DEntrys[i];
                // The MO status filter applies only to PRD_MO rows. A row of that form is removed
                // when its DMWOBStatus is not in the chosen list; an empty list turns the check
                // off.
                if (!ListUtils.IsEmpty(emaOption.MoStatus))
                {
                    var bkObjectTypeId = dEntry.GetDynamicValue<string>("DObjectTypeId_Id");
                    var bkMWOBStatus = dEntry.GetDynamicValue<string>("DMWOBStatus");
                    if ("PRD_MO".EqualsIgnoreCase(bkObjectTypeId) && !emaOption.MoStatus.Contains(bkMWOBStatus))
                    {
                        bdOption.DEntrys.RemoveAt(i);
                        continue;
                    }
                }

                // The same status check for SUB_SUBREQORDER rows, using the WoStatus list.
                if (!ListUtils.IsEmpty(emaOption.WoStatus))
                {
                    var bkObjectTypeId = dEntry.GetDynamicValue<string>("DObjectTypeId_Id");
                    var bkMWOBStatus = dEntry.GetDynamicValue<string>("DMWOBStatus");
                    if ("SUB_SUBREQORDER".EqualsIgnoreCase(bkObjectTypeId) && !emaOption.WoStatus.Contains(bkMWOBStatus))
                    {
                        bdOption.DEntrys.RemoveAt(i);
                        continue;
                    }
                }

                // Each of the five id filters below works the same way. A value of zero or less
                // turns it off. Otherwise a row is removed when its reference object is missing or
                // when its MsterId differs from the chosen id. Every removal is followed by
                // continue, so a row is removed at most once and never read again after RemoveAt.
                if (emaOption.MSupplierId > 0)
                {
                    var bkSupplier = dEntry.GetDynamicValue<DynamicObject>("DSupplierId");
                    if (bkSupplier.IsNullOrEmpty()) { bdOption.DEntrys.RemoveAt(i); continue; }

                    var bkSupplierId = bkSupplier.GetDynamicValue<long>("MsterId");
                    if (emaOption.MSupplierId != bkSupplierId)
                    {
                        bdOption.DEntrys.RemoveAt(i);
                        continue;
                    }
                }

                // Planner filter, matched against the DBusinesserId reference.
                if (emaOption.MPlanerId > 0)
                {
                    var bkPlaner = dEntry.GetDynamicValue<DynamicObject>("DBusinesserId");
                    if (bkPlaner.IsNullOrEmpty()) { bdOption.DEntrys.RemoveAt(i); continue; }

                    var bkPlanerId = bkPlaner.GetDynamicValue<long>("MsterId");
                    if (emaOption.MPlanerId != bkPlanerId)
                    {
                        bdOption.DEntrys.RemoveAt(i);
                        continue;
                    }
                }

                // Workshop filter, matched against the DWorkShopId reference.
                if (emaOption.MWorkShopId > 0)
                {
                    var bkWorkShop = dEntry.GetDynamicValue<DynamicObject>("DWorkShopId");
                    if (bkWorkShop.IsNullOrEmpty()) { bdOption.DEntrys.RemoveAt(i); continue; }

                    var bkWs = bkWorkShop.GetDynamicValue<long>("MsterId");
                    if (emaOption.MWorkShopId != bkWs)
                    {
                        bdOption.DEntrys.RemoveAt(i);
                        continue;
                    }
                }

                // Applicant filter, matched against the DApplicantId reference.
                if (emaOption.MApplicantId > 0)
                {
                    var bkApplicant = dEntry.GetDynamicValue<DynamicObject>("DApplicantId");
                    if (bkApplicant.IsNullOrEmpty()) { bdOption.DEntrys.RemoveAt(i); continue; }

                    var bkApplicantId = bkApplicant.GetDynamicValue<long>("MsterId");
                    if (emaOption.MApplicantId != bkApplicantId)
                    {
                        bdOption.DEntrys.RemoveAt(i);
                        continue;
                    }
                }

                // Buyer filter, matched against the DBuyerId reference.
                if (emaOption.MBuyerId > 0)
                {
                    var bkBuyer = dEntry.GetDynamicValue<DynamicObject>("DBuyerId");
                    if (bkBuyer.IsNullOrEmpty()) { bdOption.DEntrys.RemoveAt(i); continue; }

                    var bkBuyerId = bkBuyer.GetDynamicValue<long>("MsterId");
                    if (emaOption.MBuyerId != bkBuyerId)
                    {
                        bdOption.DEntrys.RemoveAt(i);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// 填充修改说明
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="emaOption"></param>
        /// <param name="bdOption"></param>
        public virtual void FillExceptionMsg(Context ctx, ExpMsgAdjustOption emaOption, BuildDataOption bdOption)
        {
            // 填充修改说明
            if (ListUtils.IsEmpty(bdOption.DEntrys))
            { return; }

            // Every detail row gets a DExpMsg value, possibly empty, in a single pass.
            foreach (var dEntry in bdOption.DEntrys)
            {
                var exceptionType = dEntry.GetDynamicValue<string>("DExceptionType");
                var adjType = dEntry.GetDynamicValue<string>("DAdjType");
                var adjMsg = string.Empty;
                // Without an adjustment type, the message is looked up by exception type in
                // RptUtils.AdjustEnum. DExceptionType is left unchanged in that case.
                if (adjType.IsNullOrEmptyOrWhiteSpace())
                {
                    RptUtils.AdjustEnum.TryGetValue(exceptionType, out adjMsg);
                }
                else
                {
                    // These five values go to RptUtils.GetAdjustMsg as one tuple. Their order
                    // there is: type, planned finish, adjusted finish, planned start, base adjust
                    // quantity, adjust days.
                    var planFinishDate = dEntry.GetDynamicValue<DateTime>("DPlanFinishDate");
                    var adjPlanFinishDate = dEntry.GetDynamicValue<DateTime>("DAdjPlanFinishDate");
                    var planStartDate = dEntry.GetDynamicValue<DateTime>("DPlanStartDate");
                    var baseAdjustQty = dEntry.GetDynamicValue<decimal>("DBaseAdjustQty");
                    // The day count is read as an int and widened to decimal to fit the tuple's
                    // last slot.
                    var adjustDay = (decimal)dEntry.GetDynamicValue<int>("DAdjustDays");

                    var valueSet = new Tuple<string, DateTime, DateTime, DateTime, decimal, decimal>(
                        adjType, planFinishDate, adjPlanFinishDate, planStartDate, baseAdjustQty, adjustDay
                    );
                    adjMsg = RptUtils.GetAdjustMsg(valueSet);

                    // 重置异常类型
                    dEntry.SetDynamicObjectItemValue("DExceptionType", adjType);
                }
                // The message is written last, so a row that took the adjusted branch also has
                // DExceptionType replaced by its adjustment type.
                dEntry.SetDynamicObjectItemValue("DExpMsg", adjMsg);
            }
        }

        /// <summary>
        /// 根据排序获取排序后的物料需求线
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterPara"></param>
        /// <param name="emaOption"></param>
        /// <param name="bdOption"></param>
        public virtual void SortDEntryDatas(Context ctx, FilterParameter filterPara,
            ExpMsgAdjustOption emaOption, BuildDataOption bdOption)
        {
            // Nothing is sorted when there are no rows or no sort settings. DEntrys then keeps its
            // current order.
            if (ListUtils.IsEmpty(bdOption.DEntrys) || ListUtils.IsEmpty(filterPara.SortRows))
            { return; }

            // Sort keys are resolved against the form's business info. A sort row whose key is not
            // found there is skipped.
            var fieldMetaData = AppServiceContext.MetadataService.Load(ctx, "PLN_ExpMsgAdjust") as FormMetadata;
            var sortExpress = new List<string>();
            foreach (var sorter in filterPara.SortRows)
            {
                // Sort rows without a field or without a key contribute nothing.
                if (sorter.SortField.IsNullOrEmpty() || sorter.SortField.Key.IsNullOrEmptyOrWhiteSpace())
                { continue; }

                var sField = fieldMetaData.BusinessInfo.GetField(sorter.SortField.Key);
                // 有可能会出现以单据体字段进行排序
                if (sField.IsNullOrEmpty()) { continue; }

                // Any sort type other than ASC gives DESC.
                var sType = (sorter.SortType == Enu_SortType.ASC) ? "ASC" : "DESC";
                // Each part is "<property name> <direction>". Two sort rows therefore yield
                // something like "A ASC,B DESC" after the join below.
                var expStr = $"{sField.PropertyName} {sType}";
                sortExpress.Add(expStr);
            }
            // If no sort field resolved, the current order is kept.
            if (ListUtils.IsEmpty(sortExpress)) { return; }

            var sortStr = string.Join(",", sortExpress);
            var valueMaps = new Dictionary<string, string>();
            // This map links the DObjectTypeId property to Name and is passed to OrderBy3 together
            // with the sort expression.
            valueMaps.Add("DObjectTypeId", "Name");
            // ToList fixes the sorted result before Clear below empties DEntrys. A deferred query
            // over the cleared collection would yield nothing.
            var sortedDatas = bdOption.DEntrys.OrderBy3(sortStr, valueMaps).ToList();

            // Re-adding into the same collection keeps the DEntrys instance that other code
            // already holds.
            bdOption.DEntrys.Clear();
            foreach (var items in sortedDatas)
            {
                bdOption.DEntrys.Add(items);
            }
        }
        #endregion

        #region private methode
        /// <summary>
        /// 构建数据实体行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="emaOption"></param>
        /// <param name="bdOption"></param>
        /// <param name="entryDatas"></param>
        /// <param name="dEntryDatas"></param>
        public virtual void BuildEntryDatas(Context ctx, ExpMsgAdjustOption emaOption, BuildDataOption bdOption, Dictionary<string, DynamicObject> entryDatas, Dictionary<string, List<DynamicObject>> dEntryDatas)
        {
            // Without detail rows, neither dictionary is filled and no adjustment records are
            // loaded.
            if (ListUtils.IsEmpty(bdOption.DEntrys))
            { return; }

            var fieldMetaData = AppServiceContext.MetadataService.Load(ctx, "PLN_ExpMsgAdjust")
                                as FormMetadata;
            // FEntity is the header entity. Each group of details becomes one object of its type.
            var entryDEntity = fieldMetaData.BusinessInfo.GetEntity("FEntity");
            var docEntity = fieldMetaData.BusinessInfo.GetEntity("FDEntity");

            #region 数据处理
            // 按分录行分组
            var entryGroups = bdOption.DEntrys.GroupBy(g => g.GetDynamicValue<string>("DRowId")).ToList();

            var resultEntirys = new List<DynamicObject>();
            // Today's date is used by CopyCustValueToEntry to ignore adjusted dates that are
            // already in the past.
            var curDate = AppServiceContext.GetSysDate(ctx).Date;
            foreach (var items in entryGroups)
            {
                // Dictionary.Add throws if the key is already present. The caller's dictionaries
                // must not already hold these DRowId keys.
                dEntryDatas.Add(items.Key, new List<DynamicObject>(items));
                // 生成分录行
                var entry = new DynamicObject(entryDEntity.DynamicObjectType);
                // 以第一行单据体数据填充分录
                CopyValueToEntry(entry, items.First());

                // 组装修改说明
                var msgs = new List<string>();
                // Collects the non-blank messages of every detail in the group.
                foreach (var item in items)
                {
                    var msg = item.GetDynamicValue<string>("DExpMsg");
                    if (!msg.IsNullOrEmptyOrWhiteSpace())
                    {
                        msgs.Add(msg);
                    }
                }
                // Messages are joined only when there are at least two. For example, "a", "" and
                // "b" give "a;b". With a single non-blank message, ExpMsg keeps the value copied
                // from the first detail.
                if (msgs.Count > 1)
                {
                    entry.SetDynamicObjectItemValue("ExpMsg", string.Join(";", msgs));
                }

                // 自定义字段取最小值
                CopyCustValueToEntry(entry, items.ToList(), curDate);
                // 默认为待调整
                entry.SetDynamicObjectItemValue("AdjustStatus", "N");

                // The same header object goes into the list used for reference loading and into
                // entryDatas, so later changes through either one are shared.
                resultEntirys.Add(entry);
                entryDatas.Add(items.Key, entry);
            }

            // 加载调整记录
            GetExpAdjustDatas(ctx, emaOption, entryDatas);
            #endregion

            // Loads reference objects for the header entries. CopyValueToEntry copied only plain
            // values, so this step fills in the referenced data.
            AppServiceContext.DBService.LoadReferenceObject(ctx, resultEntirys.ToArray(),
                entryDEntity.DynamicObjectType, false);
        }

        /// <summary>
        /// 加载实体单据的基础属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        public virtual void LoadEntityBillProperty(Context ctx, Dictionary<string, DynamicObject> entryDatas)
        {
            #region 单据类自定义资料
            // Without header entries there is nothing to enrich.
            if (ListUtils.IsEmpty(entryDatas))
            { return; }
            
            var fieldMetaData = AppServiceContext.MetadataService.Load(ctx, "PLN_ExpMsgAdjust")
                                as FormMetadata;
            // Uses the ExtEntityFieldMaps operation, the header-level counterpart of the operation
            // used for the details. Without it, the method returns and no custom properties are
            // loaded.
            var efmOption = fieldMetaData.BusinessInfo.GetForm().FormOperations
                                         .Where(w => w.Operation.EqualsIgnoreCase("ExtEntityFieldMaps"))
                                         .FirstOrDefault();
            if (efmOption.IsNullOrEmpty()) { return; }
            // 以同单据的业务关联的所有物料需求线为参数
            var effDataList = entryDatas.Values.ToList();
            // Same call shape as for the details, but for the FEntity header. The bill keys are
            // FObjectTypeId, FBillId and FBillEId, and the row objects in entryDatas are passed
            // directly.
            var efmPara = new ExtFieldMapOption()
            {
                FormId = "PLN_ExpMsgAdjust",
                EntryKey = "FEntity",
                EntryProp = "Entity",
                OperationNumber = "ExtEntityFieldMaps",
                BillFormIdKey = "FObjectTypeId",
                BillInterIdKey = "FBillId",
                BillEntryIdKey = "FBillEId",
                Details = effDataList
            };
            AppServiceContext.GetService<ISupplyDemandStateRptService>().LoadCustPropertyByEFM(ctx, efmPara);
            #endregion
        }

        /// <summary>
        /// 加载生产订单实体属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        public virtual void LoadEntityMoProperty(Context ctx, Dictionary<string, DynamicObject> entryDatas)
        {
            #region 即时库存直接扣了生产订单可执行数量，需要统一为最大值
            // Only headers whose ObjectTypeId_Id is PRD_MO, ignoring case, are changed. Other
            // headers keep their BaseExcutedQty.
            if (ListUtils.IsEmpty(entryDatas))
            { return; }
            var moDatas = entryDatas.Values.Where(w =>
                "PRD_MO".EqualsIgnoreCase(w.GetDynamicValue<string>("ObjectTypeId_Id"))).ToList();

            if (ListUtils.IsEmpty(moDatas))
            { return; }

            // Duplicate entry ids are removed so each production order entry is queried once.
            var entryIds = moDatas.Select(s => s.GetDynamicValue<long>("BillEId"))
                                  .Distinct().ToArray();
            var qpParamer = new QueryBuilderParemeter();
            qpParamer.FormId = "PRD_MO";
            // Two candidate executed quantities are computed in the query. The first combines the
            // stock-in quantities; the second uses the report quantities.
            var fieldsArray = new string[]
            {
                "FTreeEntity_FEntryId AS FEntryId",
                "FStockInQuaQty+FStockInFailQty+FBaseStockInScrapQty-FBaseReStkQty+FBaseStockInReMadeQty AS FDirInstockQty",
                "FRepQuaSelQty-FBaseRepairQty-FBaseReStkQty AS FRptInstockQty"
            };
            qpParamer.SelectItems = SelectorItemInfo.CreateItems(fieldsArray);
            // The entry ids reach the query as a table-valued parameter joined as SPT1. Its FID
            // column is matched to the order's tree entry id, so only the listed entries come
            // back.
            var spTable1 = new ExtJoinTableDescription()
            {
                TableName = entryIds.Length.GetSqlWithCardinality("@EntryIds", onlyParName: true),
                TableNameAs = "SPT1",
                FieldName = "FID",
                ScourceKey = "FTreeEntity_FEntryId"
            };
            qpParamer.ExtJoinTables.Add(spTable1);

            var filterParams = new List<SqlParam>();
            filterParams.Add(new SqlParam("@EntryIds", KDDbType.Int64TalbeType, entryIds));
            var queryDatas = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, qpParamer, filterParams);
            // If the query returns no rows, every header keeps its existing executed quantity.
            if (ListUtils.IsEmpty(queryDatas))
            { return; }

            // If an entry id comes back more than once, only the first row is used.
            var queryExpMsgDic = queryDatas.GroupBy(g => g.GetDynamicValue<long>("FEntryId"))
                .ToDictionary(d => d.Key, v => v.First());
            foreach (var dEntry in moDatas)
            {
                var entryId = dEntry.GetDynamicValue<long>("BillEId");
                if (queryExpMsgDic.TryGetValue(entryId, out var queryDEntry))
                {
                    var dd1 = queryDEntry.GetDynamicValue<decimal>("FDirInstockQty");
                    var dd2 = queryDEntry.GetDynamicValue<decimal>("FRptInstockQty");
                    // The larger of the two values wins. For example, 40 from stock-in and 55 from
                    // reporting give 55 as the executed quantity.
                    var exceutedQty = dd1 > dd2 ? dd1 : dd2;
                    dEntry.SetDynamicObjectItemValue("BaseExcutedQty", exceutedQty);
                }
            }
            #endregion
        }

        /// <summary>
        /// 修复物料需求线的业务单位数量、/采购包装整数倍问题
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        public virtual void ReparirBusinessEntryDatas(Context ctx, Dictionary<string, DynamicObject> entryDatas)
        {
            // Passing null for the detail dictionary means no header is exempt from the pack
            // rules.
            ReparirBusinessEntryDatas(ctx, entryDatas, null);
        }

        /// <summary>
        /// 修复物料需求线的业务单位数量、/采购包装整数倍问题
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        /// <param name="dEntryDatas"></param>
        public virtual void ReparirBusinessEntryDatas(Context ctx, Dictionary<string, DynamicObject> entryDatas, Dictionary<string, List<DynamicObject>> dEntryDatas)
        {
            if (ListUtils.IsEmpty(entryDatas))
            { return; }

            // 修正物料整包规则
            foreach (var kv in entryDatas)
            {
                var dEntry = kv.Value;
                // The suggestion never goes below what has already been executed. For example, a
                // suggestion of 20 with 30 executed becomes 30 before the pack rules run.
                var baseSugQty = dEntry.GetDynamicValue<decimal>("BaseSuggestQty");
                var baseExcQty = dEntry.GetDynamicValue<decimal>("BaseExcutedQty");
                if (baseSugQty < baseExcQty) { baseSugQty = baseExcQty; }

                // 存在调整类型为“20”的异常的记录不进行计算整包规则
                var isBill = true;
                if (!ListUtils.IsEmpty(dEntryDatas))
                {
                    if (dEntryDatas.TryGetValue(kv.Key, out var details))
                    {
                        if (!ListUtils.IsEmpty(details))
                        {
                            if (details.Any(w => w.GetDynamicValue<string>("DAdjType").Equals("20")))
                            {
                                isBill = false;
                            }
                        }
                    }
                }

                // The pack rules need a loaded material with at least one MaterialPlan row; only
                // the first row is used.
                var materialDy = dEntry.GetDynamicValue<DynamicObject>("MaterialId");
                if (isBill && !materialDy.IsNullOrEmpty())
                {
                    var materialPlanDy = materialDy.GetDynamicValue<DynamicObjectCollection>("MaterialPlan").FirstOrDefault();
                    if (!materialPlanDy.IsNullOrEmpty())
                    {
                        // The minimum order quantity applies only if it is below the plan
                        // quantity. Example: plan 100, minimum 50, suggestion 30 gives 50; a
                        // suggestion of 60 is left as is.
                        var minValue = materialPlanDy.GetDynamicValue<decimal>("MinPOQty");
                        var baseQty = dEntry.GetDynamicValue<decimal>("BaseBusinessQty");
                        if (minValue < baseQty && baseSugQty < minValue)
                        {
                            baseSugQty = minValue;
                        }

                        var incValue = materialPlanDy.GetDynamicValue<decimal>("IncreaseQty");
                        // Rounds the suggestion up to the smallest multiple of the increment that
                        // does not exceed the plan quantity. Example: increment 12, plan 100: a
                        // suggestion of 50 becomes 60, and 95 becomes 96. For 99, the next
                        // multiple (108) is over 100, so 99 stays.
                        if (incValue > 0 && baseSugQty > 0 && incValue < baseQty)
                        {
                            for (int i = 1; i < 1000000; i++)
                            {
                                var incQty = incValue * i;
                                if (incQty > baseQty) { break; }

                                if (incQty >= baseSugQty)
                                {
                                    baseSugQty = incQty;
                                    break;
                                }
                            }
                        }
                    }
                }
                // The suggestion is written back even when no rule changed it, so the
                // executed-quantity floor is always stored.
                dEntry.SetDynamicObjectItemValue("BaseSuggestQty", baseSugQty);

                #region 修复掉“生产订单”、“委外订单”单据类型对应开工日期不定的情况
                // Applies only to PRD_MO and SUB_SUBREQORDER headers whose MWOBStatus is "3" or
                // "4". For those, an adjusted start date that lies strictly between the system
                // minimum and maximum and differs from the plan is reset to the planned start.
                var bfId = dEntry.GetDynamicValue<string>("ObjectTypeId_Id");
                var bkMWOBStatus = dEntry.GetDynamicValue<string>("MWOBStatus");
                if ("PRD_MO".EqualsIgnoreCase(bfId) || "SUB_SUBREQORDER".EqualsIgnoreCase(bfId))
                {
                    if (bkMWOBStatus.Equals("3") || bkMWOBStatus.Equals("4"))
                    {
                        var _aStartDate = dEntry.GetDynamicValue<DateTime>("AdjPlanStartDate");
                        if (_aStartDate > KDTimeZone.MinSystemDateTime.Date && _aStartDate < KDTimeZone.MaxSystemDateTime.Date)
                        {
                            var planStartDate = dEntry.GetDynamicValue<DateTime>("PlanStartDate");
                            if (_aStartDate != planStartDate)
                            {
                                dEntry.SetDynamicObjectItemValue("AdjPlanStartDate", planStartDate);
                                // 调整计划完工时间，防止计划完工小于计划开工
                                var _adjFinishDate = dEntry.GetDynamicValue<DateTime>("AdjPlanFinishDate");
                                // After the start is reset, the adjusted finish is raised to the
                                // planned start if it was earlier, so finish never comes before
                                // start.
                                if (_adjFinishDate < planStartDate)
                                {
                                    dEntry.SetDynamicObjectItemValue("AdjPlanFinishDate", planStartDate);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 移除未发生调整的行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        /// <param name="dEntryDatas"></param>
        public virtual void RemoveNoAdjEntryDatas(Context ctx, Dictionary<string, DynamicObject> entryDatas, Dictionary<string, List<DynamicObject>> dEntryDatas)
        {
            if (ListUtils.IsEmpty(entryDatas))
            { return; }

            // Keys are collected first and removed afterwards, because removing from a Dictionary
            // while enumerating it throws.
            var removeKeys = new List<string>();
            foreach (var kv in entryDatas)
            {
                var baseAdjQty = kv.Value.GetDynamicValue<decimal>("BaseBusinessQty");
                var suggestQty = kv.Value.GetDynamicValue<decimal>("BaseSuggestQty");
                var pDate = kv.Value.GetDynamicValue<DateTime>("PlanFinishDate");
                var adjPDate = kv.Value.GetDynamicValue<DateTime>("AdjPlanFinishDate");
                // A header counts as unadjusted when its suggested quantity equals the plan
                // quantity and both finish dates fall on the same day. Times of day are ignored.
                if (baseAdjQty == suggestQty && pDate.Date == adjPDate.Date)
                {
                    removeKeys.Add(kv.Key);
                }
            }
            if (ListUtils.IsEmpty(removeKeys)) { return; }

            foreach (var key in removeKeys)
            {
                // Removes the key from both dictionaries so they keep the same set of keys.
                entryDatas.Remove(key);
                dEntryDatas.Remove(key);
            }
        }

        /// <summary>
        /// 转换单位数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        /// <param name="dEntryDatas"></param>
        public virtual void ConvertBusinessUnitQtys(Context ctx,
            Dictionary<string, DynamicObject> entryDatas, Dictionary<string, List<DynamicObject>> dEntryDatas)
        {
            // 由于可能会是借用单位，转换业务数量
            var convertArgs = new List<GetUnitConvertRateArgs>();
            // Maps each header key to the PrimaryKey of its conversion request. Keys are numbered
            // from 1 and are used to match the returned rates.
            var argsMap = new Dictionary<string, long>();

            //  开始基本信息填充
            long argKey = 1;
            foreach (var kv in entryDatas)
            {
                long entryUnitId = kv.Value.GetDynamicValue<long>("UnitId_Id");
                long baseUnitId = kv.Value.GetDynamicValue<long>("BaseUnitId_Id");
                // A header without a unit takes its base unit. The value is written back, so it
                // then counts as a same-unit row.
                if (entryUnitId == 0) { kv.Value.SetDynamicObjectItemValue("UnitId_Id", baseUnitId); entryUnitId = baseUnitId; }

                // With equal units, the base quantities are copied unchanged into the
                // business-unit fields.
                if (entryUnitId == baseUnitId)
                {
                    // 填充 业务数量（业务数量填充默认基本也不准确，户下有可能会再次调整）
                    var mBaseQty = kv.Value.GetDynamicValue<decimal>("BaseBusinessQty");
                    kv.Value.SetDynamicObjectItemValue("BusinessQty", mBaseQty);
                    // 填充 已执行数量
                    var eBaseQty = kv.Value.GetDynamicValue<decimal>("BaseExcutedQty");
                    kv.Value.SetDynamicObjectItemValue("ExcutedQty", eBaseQty);
                    // 填充 建议调整数量
                    var sBaseQty = kv.Value.GetDynamicValue<decimal>("BaseSuggestQty");
                    kv.Value.SetDynamicObjectItemValue("SuggestQty", sBaseQty);
                }
                else
                {
                    // A header in another unit gets a conversion request from its base unit to its
                    // entry unit. Without a loaded material no request is made, and its
                    // business-unit quantities are not written here.
                    var materialDy = kv.Value.GetDynamicValue<DynamicObject>("MaterialId");
                    if (!materialDy.IsNullOrEmpty())
                    {
                        var convertArg = new GetUnitConvertRateArgs();
                        convertArg.MaterialId = materialDy.GetDynamicValue<long>("Id");
                        convertArg.MasterId = materialDy.GetDynamicValue<long>("MsterID");
                        convertArg.SourceUnitId = baseUnitId;
                        convertArg.DestUnitId = entryUnitId;
                        convertArg.PrimaryKey = argKey;

                        convertArgs.Add(convertArg);
                        argsMap.Add(kv.Key, argKey);
                        argKey++;
                    }
                }

                // 转换单据体数量
                if (dEntryDatas.TryGetValue(kv.Key, out var entries))
                {
                    foreach (var dEntry in entries)
                    {
                        long entryUnitId2 = dEntry.GetDynamicValue<long>("DUnitId_Id");
                        long baseUnitId2 = dEntry.GetDynamicValue<long>("DBaseUnitId_Id");
                        if (entryUnitId2 == 0) { dEntry.SetDynamicObjectItemValue("DUnitId_Id", baseUnitId2); entryUnitId2 = baseUnitId2; }

                        if (entryUnitId2 == baseUnitId2)
                        {
                            // 业务数量
                            var mBaseQty2 = dEntry.GetDynamicValue<decimal>("DBaseBusinessQty");
                            dEntry.SetDynamicObjectItemValue("DBusinessQty", mBaseQty2);

                            // 调整后数量
                            var eBaseQty2 = dEntry.GetDynamicValue<decimal>("DBaseAdjustQty");
                            dEntry.SetDynamicObjectItemValue("DAdjustQty", eBaseQty2);
                        }
                    }
                }
            }

            // 处理单位换算
            if (ListUtils.IsEmpty(convertArgs))
            { return; }

            var unitConvertServie = AppServiceContext.BDService;
            // The rates come back keyed by the PrimaryKey values assigned above, and argsMap links
            // them to header keys.
            var convertRates = unitConvertServie.GetUnitConvertRateList(ctx, convertArgs);

            //  开始基本信息填充
            long argKey2 = 0;
            foreach (var kv in entryDatas)
            {
                // Headers that had no request, or whose request returned no rate, are skipped in
                // this pass.
                if (argsMap.TryGetValue(kv.Key, out argKey2)
                        && convertRates.TryGetValue(argKey2, out var rate))
                {
                    // 业务数量
                    decimal mBaseQty = kv.Value.GetDynamicValue<decimal>("BaseBusinessQty");
                    // Business, executed and suggested quantities are each converted from base to
                    // entry units with the header's rate.
                    kv.Value.SetDynamicObjectItemValue("BusinessQty",
                        rate.ConvertQty(mBaseQty, string.Empty));

                    //2. 已执行数量
                    decimal eBaseQty = kv.Value.GetDynamicValue<decimal>("BaseExcutedQty");
                    kv.Value.SetDynamicObjectItemValue("ExcutedQty",
                        rate.ConvertQty(eBaseQty, string.Empty));

                    //3. 调整后数量
                    decimal sBaseQty = kv.Value.GetDynamicValue<decimal>("BaseSuggestQty");
                    kv.Value.SetDynamicObjectItemValue("SuggestQty",
                        rate.ConvertQty(sBaseQty, string.Empty));

                    #region 处理单据体
                    if (dEntryDatas.TryGetValue(kv.Key, out var entries))
                    {
                        // Every detail of a converted header is converted with the header's rate,
                        // whatever units the detail itself has.
                        foreach (var dEntry in entries)
                        {
                            // 业务数量
                            var mBaseQty2 = dEntry.GetDynamicValue<decimal>("DBaseBusinessQty");
                            dEntry.SetDynamicObjectItemValue("DBusinessQty", rate.ConvertQty(mBaseQty2, string.Empty));

                            // 调整后数量
                            var eBaseQty2 = dEntry.GetDynamicValue<decimal>("DBaseAdjustQty");
                            dEntry.SetDynamicObjectItemValue("DAdjustQty", rate.ConvertQty(eBaseQty2, string.Empty));
                        }
                    }
                    #endregion
                }
            }

            #region 加载引用数据
            // Reloads reference objects for all remaining headers after the unit ids may have
            // changed.
            var fmMetaData = AppServiceContext.MetadataService.Load(ctx, "PLN_ExpMsgAdjust") as FormMetadata;
            var entryDEntity = fmMetaData.BusinessInfo.GetEntity("FEntity");
            AppServiceContext.DBService.LoadReferenceObject(ctx, entryDatas.Values.ToArray(),
                entryDEntity.DynamicObjectType, false);
            #endregion
        }
        #endregion

        #region tool
        /// <summary>
        /// 将异常数据的单据体关联到异常数据实体行
        /// </summary>
        private void CopyValueToEntry(DynamicObject entry, DynamicObject dEntry)
        {
            // Receives the matching detail property for each header property inside the loop.
            DynamicProperty entryPro = null;
            foreach (DynamicProperty p in entry.DynamicObjectType.Properties)
            {
                // The primary key is not copied, so the header keeps its own key.
                if (!p.Equals(entry.DynamicObjectType.PrimaryKey))
                {
                    // Header property "X" is filled from detail property "DX"; for example,
                    // MaterialId_Id is read from DMaterialId_Id. Header properties with no such
                    // detail property are left unset.
                    var drPropertyName = $"D{p.Name}";
                    if (dEntry.DynamicObjectType.Properties.TryGetValue(drPropertyName, out entryPro))
                    {
                        var value = entryPro.GetValue(dEntry);
                        // Boolean header properties accept either a real bool or text holding a
                        // number. For example, "1" gives true, and "0", non-numeric text or a
                        // non-string value give false.
                        if (p.PropertyType.Name.Equals("Boolean"))
                        {
                            if (value is bool)
                            {
                                p.SetValue(entry, value);
                            }
                            else
                            {
                                //decimal来源于LocalString,做容错处理
                                long intValue = 0L;
                                long.TryParse(value as string, out intValue);
                                p.SetValue(entry, intValue > 0);
                            }
                        }
                        else if (!(value is DynamicObject))
                        {
                            p.SetValue(entry, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 复制调整后计划完工、调整后计划开工日期到分录
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="dEntrys"></param>
        private void CopyCustValueToEntry(DynamicObject entry, List<DynamicObject> dEntrys, DateTime curDate)
        {
            // 默认取第一行的值
            var minBaseQty = dEntrys.First().GetDynamicValue<decimal>("DBaseBusinessQty");
            // The suggested quantity starts from the first detail's base plan quantity. Each
            // detail of type "20" or "21" then subtracts its base adjust quantity.
            bool isCutOver = false;
            foreach (var items in dEntrys)
            {
                var adjType = items.GetDynamicValue<string>("DAdjType");
                // Details of any other type do not affect the suggested quantity.
                if (adjType == "20" || adjType == "21")
                {
                    var baseAdjQty = items.GetDynamicValue<decimal>("DBaseAdjustQty");
                    // 无论是需求数量增加（20）或者减少（21）都扣减相应的基本调整数量
                    minBaseQty -= baseAdjQty;

                    if (adjType == "20") { isCutOver = true; }
                }
            }

            // 如果有调整类型为“20”的异常，将建议调整数量置为 0
            if (isCutOver) { minBaseQty = 0; }
            // Example: base 100 with a "21" detail adjusting 30 and a "10" detail adjusting 5
            // gives 70. Any "20" detail forces 0 instead, whatever the subtraction gave.
            entry.SetDynamicObjectItemValue("BaseSuggestQty", minBaseQty);

            // 去除过去日期的异常
            var exceList1 = dEntrys.Where(w => !w.GetDynamicValue<DateTime>("DAdjPlanStartDate").IsNullOrEmpty()
                && w.GetDynamicValue<DateTime>("DAdjPlanStartDate").Date >= curDate)
                .ToList();
            {
                // 如果所有的异常都是过去异常，仍然取原来的调整后开工日期
                var minAdjustedStartDate = ListUtils.IsEmpty(exceList1)
                    ? entry.GetDynamicValue<DateTime>("AdjPlanStartDate")
                    : exceList1.Select(s => s.GetDynamicValue<DateTime>("DAdjPlanStartDate")).Min();
                // Takes the earliest adjusted start that is today or later. For example, with
                // today the 5th and details on the 3rd and the 9th, the result is the 9th. If none
                // qualifies, the value copied from the first detail is kept.
                entry.SetDynamicObjectItemValue("AdjPlanStartDate", minAdjustedStartDate);

                // 去除过去日期的异常
                var exceList2 = dEntrys.Where(w => !w.GetDynamicValue<DateTime>("DAdjPlanFinishDate").IsNullOrEmpty()
                    && w.GetDynamicValue<DateTime>("DAdjPlanFinishDate").Date >= curDate)
                    .ToList();

                // 如果所有的异常都是过去异常，仍然取原来的调整后完工日期
                var minAdjustedFinishDate = ListUtils.IsEmpty(exceList2)
                    ? entry.GetDynamicValue<DateTime>("AdjPlanFinishDate")
                    : exceList2.Select(s => s.GetDynamicValue<DateTime>("DAdjPlanFinishDate")).Min();
                // Same rule for the finish date: the earliest adjusted finish from today on, or
                // the copied value when all are in the past or empty.
                entry.SetDynamicObjectItemValue("AdjPlanFinishDate", minAdjustedFinishDate);
            }
        }

        // 过滤条件
        private void GetFilterStr(Context ctx, ExpMsgAdjustOption emaOption, List<SqlParam> joinSqlParas,
            List<SqlParam> filterSqlParas, ref string joinTable, ref string filterStr)
        {
            // Collects extra join clauses. They are appended to the caller's joinTable at the end
            // of this method.
            var joinTableBuilder = new StringBuilder();
            if (!ListUtils.IsEmpty(emaOption.OrgIds))
            {
                // A single organisation uses the @OrgId parameter in the WHERE clause.
                if (emaOption.OrgIds.Count == 1)
                {
                    filterStr = filterStr.JoinFilterString(" T0.FORGID=@OrgId ");
                    filterSqlParas.Add(new SqlParam("@OrgId", KDDbType.Int64, emaOption.OrgIds.First()));
                }
                else if (emaOption.OrgIds.Count <= 3)
                {
                    // Two or three organisations are written directly into an IN list from their
                    // values. No parameter is added for them.
                    var condition = $" T0.FORGID IN({string.Join(",", emaOption.OrgIds)}) ";
                    filterStr = filterStr.JoinFilterString(condition);
                }
                else
                {
                    // More than three distinct organisations go into a table-valued parameter
                    // joined as TT1. Rows with other organisations drop out through that join. For
                    // example, five ids become one @OrgId table of five rows.
                    var mOrgIds = emaOption.OrgIds.Distinct().ToArray();
                    var tableNameAs = mOrgIds.Length.GetSqlWithCardinality("@OrgId", onlyParName: true);
                    tableNameAs = $" INNER JOIN {tableNameAs} TT1 ON TT1.FID=T0.FORGID ";
                    joinTableBuilder.AppendLine(tableNameAs);

                    joinSqlParas.Add(new SqlParam("@OrgId", KDDbType.Int64TalbeType, mOrgIds));
                }
            }

            // A material number range joins T_BD_MATERIAL and places the bounds in its ON clause.
            // Both bounds are inclusive and either may be left out.
            if (!emaOption.BeginMtrlNumber.IsNullOrEmptyOrWhiteSpace() || !emaOption.EndMtrlNumber.IsNullOrEmptyOrWhiteSpace())
            {
                joinTableBuilder.Append(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T0.FMATERIALID ");
                if (!emaOption.BeginMtrlNumber.IsNullOrEmptyOrWhiteSpace())
                {
                    joinTableBuilder.Append(" AND TM.FNUMBER>=@BeginMtrlNumber ");
                    joinSqlParas.Add(new SqlParam("@BeginMtrlNumber", KDDbType.String, emaOption.BeginMtrlNumber));
                }

                if (!emaOption.EndMtrlNumber.IsNullOrEmptyOrWhiteSpace())
                {
                    joinTableBuilder.Append(" AND TM.FNUMBER<=@EndMtrlNumber ");
                    joinSqlParas.Add(new SqlParam("@EndMtrlNumber", KDDbType.String, emaOption.EndMtrlNumber));
                }
                joinTableBuilder.AppendLine();
            }

            // Planning strategies are matched through T_BD_MATERIALPLAN, with one parameter for
            // one value and numbered parameters for several.
            if (!ListUtils.IsEmpty(emaOption.PlanStrategy))
            {
                joinTableBuilder.Append(" INNER JOIN T_BD_MATERIALPLAN TMP ON TMP.FMATERIALID=T0.FMATERIALID ");

                if (emaOption.PlanStrategy.Count == 1)
                {
                    joinTableBuilder.Append(" AND TMP.FPLANNINGSTRATEGY=@PlanStrategy ");
                    joinSqlParas.Add(new SqlParam("@PlanStrategy", KDDbType.AnsiString, emaOption.PlanStrategy.First()));
                }
                else if (emaOption.PlanStrategy.Count > 1)
                {
                    joinTableBuilder.AppendFormat(" AND TMP.FPLANNINGSTRATEGY IN ({0}) ",
                        GetInParamNames("@PlanStrategy", emaOption.PlanStrategy, KDDbType.AnsiString, joinSqlParas));
                }
                joinTableBuilder.AppendLine();
            }

            // One MTO number uses @MtoNo. Several use numbered parameters such as @MtoNo0 and
            // @MtoNo1.
            if (!ListUtils.IsEmpty(emaOption.MtoNos))
            {
                string condition;
                if (emaOption.MtoNos.Count == 1)
                {
                    condition = " T0.FMTONO=@MtoNo ";
                    filterSqlParas.Add(new SqlParam("@MtoNo", KDDbType.String, emaOption.MtoNos.First()));
                }
                else
                {
                    condition = $" T0.FMTONO IN({GetInParamNames("@MtoNo", emaOption.MtoNos, KDDbType.String, filterSqlParas)})";
                }

                // With DisEmptyMtoNo, rows whose MTO number is a single space or NULL are included
                // as well, through an OR with the chosen numbers.
                if (emaOption.DisEmptyMtoNo)
                {
                    filterStr = filterStr.JoinFilterString($" ({condition} OR (T0.FMTONO=N' ' OR T0.FMTONO IS NULL)) ");
                }
                else
                {
                    filterStr = filterStr.JoinFilterString(condition);
                }
            }
            else if (emaOption.DisEmptyMtoNo)
            {
                // With no MTO numbers chosen, DisEmptyMtoNo keeps only rows with a blank or NULL
                // MTO number.
                filterStr = filterStr.JoinFilterString(" (T0.FMTONO=N' ' OR T0.FMTONO IS NULL) ");
            }

            // This filter compares the chosen values with the net-adjust type T1.FADJTYPE, not
            // with T0.FEXCEPTIONTYPE.
            if (!ListUtils.IsEmpty(emaOption.ExceptionType))
            {
                if (emaOption.ExceptionType.Count == 1)
                {
                    filterStr = filterStr.JoinFilterString(" T1.FADJTYPE=@ExceptionType ");
                    filterSqlParas.Add(new SqlParam("@ExceptionType", KDDbType.AnsiString, emaOption.ExceptionType.First()));
                }
                else
                {
                    var condition = $" T1.FADJTYPE IN({GetInParamNames("@ExceptionType", emaOption.ExceptionType, KDDbType.AnsiString, filterSqlParas)}) ";
                    filterStr = filterStr.JoinFilterString(condition);
                }
            }
            else
            {
                // Without a chosen type, the same six adjustment types used by
                // RepairAdjPlanFinishDate are allowed.
                filterStr = filterStr.JoinFilterString(" T1.FADJTYPE IN ('10','11','15','16','20','21') ");
            }

            // The query object filter matches the related bill's form id.
            if (!ListUtils.IsEmpty(emaOption.QueryObject))
            {
                if (emaOption.QueryObject.Count == 1)
                {
                    filterStr = filterStr.JoinFilterString(" T0.FRELATIONFORMID=@QueryObject ");
                    filterSqlParas.Add(new SqlParam("@QueryObject", KDDbType.AnsiString, emaOption.QueryObject.First()));
                }
                else
                {
                    var condition = $" T0.FRELATIONFORMID IN({GetInParamNames("@QueryObject", emaOption.QueryObject, KDDbType.AnsiString, filterSqlParas)}) ";
                    filterStr = filterStr.JoinFilterString(condition);
                }
            }

            // Joins are appended rather than assigned, so any text already in joinTable stays in
            // front of them.
            joinTable += joinTableBuilder.ToString();
        }

        /// <summary>
        /// 为 IN 条件生成参数名并添加参数
        /// </summary>
        private string GetInParamNames(string paramName, IEnumerable<string> values, KDDbType dbType, List<SqlParam> sqlParas)
        {
            // Example: "@MtoNo" with values "A" and "B" adds parameters @MtoNo0 and @MtoNo1 and
            // returns "@MtoNo0,@MtoNo1" for an IN list.
            var paramNames = new List<string>();
            var index = 0;
            foreach (var value in values)
            {
                var name = $"{paramName}{index++}";
                paramNames.Add(name);
                sqlParas.Add(new SqlParam(name, dbType, value));
            }
            return string.Join(",", paramNames);
        }

        /// <summary>
        /// 获取单据的调整记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryDatas"></param>
        private void GetExpAdjustDatas(Context ctx,
            ExpMsgAdjustOption emaOption, Dictionary<string, DynamicObject> entryDatas)
        {
            // Without header entries, no adjustment records are queried.
            if (ListUtils.IsEmpty(entryDatas))
            { return; }

            // 访问数据库取数
            var sbSql = string.Format(@"
SELECT T3.FOBJECTTYPEID, T3.FBILLID, T3.FBILLEID, T3.FADJUSTID AS AdjustId_Id, ISNULL(T3.FADJUSTSTATUS, 'N') AS AdjustStatus, T3.FCREATEDATE AS AdjustDate, T3.FBIZBILLNO AS BizBillNo, T3.FBIZSEQ AS BizSeq 
FROM T_PLN_EXPMSGADJUSTRECORD T3 WHERE T3.FCOMPUTEID=@ComputeId2 
");
            // Reads every adjustment record of the compute run, not only those for the given
            // entries. A NULL status comes back as 'N'.
            var joinParams = new List<SqlParam>();
            joinParams.Add(new SqlParam("@ComputeId2", KDDbType.AnsiString, emaOption.ComputeId));
            var adjustDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                sbSql, null, null, CommandType.Text, joinParams.ToArray());
            if (ListUtils.IsEmpty(adjustDatas))
            { return; }

            // Records are keyed by trimmed form id, bill id and entry id, such as
            // "PRD_MO|1001|2002". When a key repeats, the last row returned is kept; the query has
            // no ORDER BY, so that is the database's return order.
            var flatAdjustDatas = adjustDatas.GroupBy(g =>
                string.Format("{0}|{1}|{2}",
                    g.GetDynamicValue<string>("FOBJECTTYPEID").Trim(),
                    g.GetDynamicValue<string>("FBILLID").Trim(),
                    g.GetDynamicValue<string>("FBILLEID").Trim()
                )).ToDictionary(d => d.Key, v => v.Last());

            DynamicObject adjustDatum;
            string flatKey;
            string bilAdjustStatus;
            // 修正属性
            foreach (var items in entryDatas)
            {
                // The header key has the same shape, built from ObjectTypeId_Id, BillId and
                // BillEId, so it matches records for the same bill entry.
                flatKey = string.Format("{0}|{1}|{2}",
                    items.Value.GetDynamicValue<string>("ObjectTypeId_Id").Trim(),
                    items.Value.GetDynamicValue<string>("BillId").Trim(),
                    items.Value.GetDynamicValue<string>("BillEId").Trim());
                if (flatAdjustDatas.TryGetValue(flatKey, out adjustDatum))
                {
                    // A matched header takes the record's adjust id and creation date.
                    items.Value.SetDynamicObjectItemValue("AdjustId_Id",
                        adjustDatum.GetDynamicValue<long>("AdjustId_Id"));

                    items.Value.SetDynamicObjectItemValue("AdjustDate",
                        adjustDatum.GetDynamicValue<DateTime>("AdjustDate"));

                    bilAdjustStatus = adjustDatum.GetDynamicValue<string>("AdjustStatus");
                    // A blank status falls back to "N", the same default BuildEntryDatas sets.
                    if (bilAdjustStatus.IsNullOrEmptyOrWhiteSpace()) { bilAdjustStatus = "N"; }
                    items.Value.SetDynamicObjectItemValue("AdjustStatus",
                        bilAdjustStatus);

                    // When both a business bill number and a non-zero sequence exist, they are
                    // joined as number/sequence. For example, "MO0001" with sequence 2 gives
                    // "MO0001/2".
                    var bizBillNo = adjustDatum.GetDynamicValue<string>("BizBillNo");
                    if (!bizBillNo.IsNullOrEmptyOrWhiteSpace())
                    {
                        var bizBillSeq = adjustDatum.GetDynamicValue<long>("BizSeq");
                        if (bizBillSeq != 0)
                        {
                            bizBillNo = $"{bizBillNo}/{bizBillSeq}";
                        }
                    }
                    // CHBillNoSeq is written for every matched header, even when the bill number
                    // is blank.
                    items.Value.SetDynamicObjectItemValue("CHBillNoSeq", bizBillNo);
                }
            }
        }
        #endregion
    }
}
