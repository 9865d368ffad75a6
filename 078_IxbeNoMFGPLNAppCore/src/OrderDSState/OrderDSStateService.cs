/*
 * Derives demand/supply state fields for reserve-link rows and fetches related bill details for
 * them. GetOrderDSState runs an ODSSEngine over the given option and reports the outcome both as
 * its return value and on a task progress item. DeleteReservelinkByEId trims entries from
 * PLN_RESERVELINK records and passes fully emptied records to DeleteReservelinkById for deletion.
 * UpdateOtherQty and UpdateODSState fill the Other_Qty and DSState fields on rows already in
 * memory without persisting them. The four GetReserveLink*Infos methods group their input rows by
 * form id (the supply lookup also by entity key) and run one filtered query per form found in a
 * fixed field map. The class holds no state; each call depends only on its arguments and platform
 * services.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    /// <summary>
    /// 订单用料状态
    /// </summary>
    public class OrderDSStateService : IOrderDSStateService
    {
        /// <summary>
        /// 获取订单用料状态
        /// </summary>
        /// <returns></returns>
        public IOperationResult GetOrderDSState(Context ctx, OrderDSStateOption odssOption, string taskId)
        {

            IOperationResult optResult;

            // Looks up the progress record for taskId; a fresh TaskProgressItem is used when none
            // exists, so the progress and result writes below never act on null.
            TaskProgressItem taskProItem = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);

            if (taskProItem == null)
            {
                taskProItem = new TaskProgressItem();
            }
            try
            {
                optResult = new OperationResult();
                // The engine receives the context, the option and the progress item; its outcome
                // is read back from odssOption.Result after Run, so it reports through the option
                // rather than through a return value.
                ODSSEngine odm = new ODSSEngine(ctx, odssOption, taskProItem);
                odm.Run();
                optResult = odssOption.Result;
            }
            catch (Exception ex)
            {
                // Any exception becomes a single failed OperateResult whose message is the
                // exception message followed by the stack trace, so the caller gets a result
                // instead of the exception.
                optResult = new OperationResult();
                optResult.OperateResult.Add(new OperateResult());
                optResult.OperateResult[0].Name = "MFG_PLN_DDGXZT_GetOrderDSState";
                optResult.OperateResult[0].SuccessStatus = false;
                optResult.OperateResult[0].Message = ex.Message + ex.StackTrace;
                taskProItem.Result = optResult;
            }

            // Reached on both paths: progress is set to 99 and the final result is stored on the
            // task item as well as returned.
            taskProItem.ProgressValue = 99;
            taskProItem.Result = optResult;
            return optResult;
        }

        /// <summary>
        /// 根据标识删除关联关系数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rlIds"></param>
        /// <returns></returns>
        public IOperationResult DeleteReservelinkById(Context ctx, List<long> rlIds)
        {
            // Starts as a failure, so an empty id list returns IsSuccess false without calling the
            // delete service.
            IOperationResult result = new OperationResult
            {
                IsSuccess = false
            };

            if (ListUtils.IsEmpty(rlIds))
            {
                return result;
            }

            // Ids are boxed and de-duplicated because the delete service takes an object array of
            // primary keys; e.g. [5, 5, 7] becomes [5, 7].
            var primaryKeys = rlIds.Select(s => (object)s).Distinct().ToArray();
            var deleteService = AppServiceContext.GetService<IDeleteService>();

            // Whole PLN_RESERVELINK records are deleted, and the service's result replaces the
            // initial failure.
            result = deleteService.Delete(ctx, "PLN_RESERVELINK", primaryKeys);

            return result;
        }

        /// <summary>
        /// 根据分录删除关联关系数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rlIdMaps"></param>
        /// <returns></returns>
        public IOperationResult DeleteReservelinkByEId(Context ctx, Dictionary<long, List<long>> rlIdMaps)
        {
            // An empty map returns a fresh default result here, not the explicit failure that
            // DeleteReservelinkById returns.
            IOperationResult result = new OperationResult();
            if (ListUtils.IsEmpty(rlIdMaps))
            {
                return result;
            }

            var meatdataService=AppServiceContext.GetService<IMetaDataService>();
            // Metadata is loaded so the records come back with their full object type, including
            // the Entity collection edited below.
            var dataForm = meatdataService.Load(ctx, "PLN_RESERVELINK", true) as FormMetadata;

            var primaryKeys = rlIdMaps.Keys.Select(s => (object)s).Distinct().ToArray();
            var viewService = AppServiceContext.GetService<IViewService>();
            // Map keys are reserve-link header ids; ids with no stored record do not appear in
            // models and are left alone.
            var models = viewService.Load(ctx, primaryKeys, dataForm.BusinessInfo.GetDynamicObjectType());

            var rlDelIds=new List<long>();
            var modelSave= new List<DynamicObject>();

            // Each loaded record either loses the listed entries and is saved, or is queued for
            // full deletion when nothing remains. E.g. record 10 with entries {1, 2, 3} and map 10
            // → [2, 3] keeps entry 1 and is saved; map 10 → [1, 2, 3] empties it and 10 goes to
            // rlDelIds.
            foreach (var info in models)
            {
                var rlId = info.GetDynamicValue("Id", 0L);
                List<long> eIds;
                if (rlIdMaps.TryGetValue(rlId, out eIds))
                {
                    DynamicObjectCollection entry = info.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                    // Walks backwards so RemoveAt does not shift entries that have not been
                    // checked yet.
                    for (int i = entry.Count - 1; i >= 0; i--)
                    {
                        var entryId = entry[i].GetDynamicValue("Id", 0L);
                        // Entry ids listed in the map that the record does not contain are
                        // ignored.
                        if (eIds.Contains(entryId))
                        {
                            entry.RemoveAt(i);
                        }
                    }
                    if (ListUtils.IsEmpty(entry))
                    {
                        rlDelIds.Add(rlId);
                    }
                    else
                    {
                        modelSave.Add(info);
                    }
                }
            }

            // Partly emptied records are saved in one batch before the emptied ones are deleted.
            if (!ListUtils.IsEmpty(modelSave))
            {
                var saveService = AppServiceContext.GetService<ISaveService>();
                saveService.Save(ctx, modelSave.ToArray());
            }

            if (!ListUtils.IsEmpty(rlDelIds))
            {
                // Only the outcome of the delete call is merged into the returned result.
                result.MergeResult(DeleteReservelinkById(ctx, rlDelIds));
            }

            return result;
        }

        /// <summary>
        /// 更新ODSState数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="infos"></param>
        public void UpdateODSState(Context ctx, IEnumerable<DynamicObject> infos)
        {
            if (ListUtils.IsEmpty(infos))
            {
                return;
            }

            // Groups level-0 rows by form id, bill id and entry id joined with '|', so rows for
            // the same demand line can be summed; null parts become empty text, e.g.
            // 'PRD_PPBOM|100|', so the key is never null.
            var rootDicInfo = infos.Where(w => w.GetDynamicValue<long>("Level", 0) == 0).GroupBy(g => $"{g.GetDynamicValue<string>("ObjectTypeId_Id", null)}|{g.GetDynamicValue<string>("BillId", null)}|{g.GetDynamicValue<string>("BillEId", null)}").ToDictionary(d => d.Key, d => d);
            // Sequence numbers go only to level-0 rows, in the order infos is enumerated, starting
            // at 1.
            int seq = 1;
            foreach (var info in infos)
            {

                decimal needQty = info.GetDynamicValue("NeedQty", 0M);
                // Defaults to the row's own NeedQty; only level-0 rows that share their key with
                // another level-0 row replace it with the group total.
                decimal no_supply_qty = needQty;
                var level = info.GetDynamicValue("Level", 0L);
                var objectTypeId = info.GetDynamicValue<string>("ObjectTypeId_Id", null);
                if (level == 0)
                {
                    // 获得需求要与相应的所有供应能提供的数量
                    string key = $"{objectTypeId}|{info.GetDynamicValue<string>("BillId", null)}|{info.GetDynamicValue<string>("BillEId", null)}";
                    IGrouping<string, DynamicObject> rootInfo;
                    if (rootDicInfo.TryGetValue(key, out rootInfo) && rootInfo.Count() > 1)
                    {
                        // The sum includes the current row. E.g. two root rows for the same key
                        // with NeedQty 10 and 5 both get no_supply_qty 15, while each keeps its
                        // own needQty for the other tests.
                        no_supply_qty = rootInfo.Sum(s => s.GetDynamicValue("NeedQty", 0M));
                    }

                    // 更新序号
                    info.SetDynamicObjectItemValue("Seq", seq++);
                }


                decimal supply_qty = info.GetDynamicValue("SumSupply_Qty", 0M);
                decimal nopur = info.GetDynamicValue("BusinessQty", 0M);
                long rlId = info.GetDynamicValue("ReserveLinkId", 0L);
                // Every row ends with one of the codes 1 to 4: without a reserve link it gets 4;
                // otherwise the first test in either branch catches NeedQty < SumSupply_Qty, so
                // the later tests see NeedQty ≥ SumSupply_Qty and one of them always applies.
                string ds = "0";

                if (rlId <= 0)
                {
                    // 无相应的供需匹配记录，无
                    ds = "4";
                }
                else if (StringUtils.EqualsIgnoreCase(objectTypeId, "PRD_PPBOM")
                    || StringUtils.EqualsIgnoreCase(objectTypeId, "SUB_PPBOM") 
                    || StringUtils.EqualsIgnoreCase(objectTypeId, "PLN_PLANORDER"))
                {
                    // For PRD_PPBOM, SUB_PPBOM and PLN_PLANORDER (compared case-insensitively)
                    // BusinessQty may exceed no_supply_qty; only a smaller BusinessQty, a supply
                    // above the need, or a zero BusinessQty or NeedQty gives 3. E.g. need 10,
                    // supply 8, BusinessQty 12, single root: no test holds, need > supply, so 2.
                    if (nopur < no_supply_qty || needQty<supply_qty || nopur==0 || needQty==0)
                    {
                        // 叶子节点，且有缺量 或 非叶子节点，且采购量大于供给量
                        ds = "3";
                    }
                    else if (needQty>supply_qty)
                    {
                        ds = "2";
                    }
                    else if (needQty==supply_qty)
                    {
                        ds = "1";
                    }
                }
                else
                {
                    // Other form types need BusinessQty to equal no_supply_qty exactly; with the
                    // same numbers as above (BusinessQty 12 against 10) this branch gives 3
                    // instead of 2.
                    if (nopur != no_supply_qty ||  needQty<supply_qty || nopur==0 || needQty==0)
                    {
                        // 叶子节点，且有缺量 或 非叶子节点，且采购量大于供给量
                        ds = "3";
                    }
                    else if (needQty > supply_qty)
                    {
                        ds = "2";
                    }
                    else if (needQty == supply_qty)
                    {
                        ds = "1";
                    }
                }

                // The code is written as a string onto the row object only; nothing is saved here.
                info.SetDynamicObjectItemValue("DSState", ds);
            }
        }

        /// <summary>
        /// 更新Other_Qty
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="infos"></param>
        public void UpdateOtherQty(Context ctx,IEnumerable<DynamicObject> infos)
        {
            if (ListUtils.IsEmpty(infos))
            {
                return;
            }

            foreach (var info in infos)
            {
                // Other_Qty is what remains of SumSupply_Qty after subtracting every other
                // property whose name ends in '_Qty' (case-sensitive), excluding SumSupply_Qty and
                // Other_Qty. E.g. SumSupply_Qty 100 with A_Qty 30 and B_Qty 50 gives 20; when the
                // named quantities exceed the sum the result is negative.
                decimal other = 0M;
                decimal sumSupply = info.GetDynamicValue<decimal>("SumSupply_Qty", 0M);
                // Reads the row's own type properties, so the set of quantity columns follows
                // whatever columns each row carries.
                foreach (var item in info.DynamicObjectType.Properties)
                {
                    if (item.Name.EndsWith("_Qty")
                        && !StringUtils.EqualsIgnoreCase(item.Name, "SumSupply_Qty")
                        && !StringUtils.EqualsIgnoreCase(item.Name, "Other_Qty"))
                    {
                        other += info.GetDynamicValue<decimal>(item.Name, 0M);
                    }
                }

                decimal needOther = sumSupply - other;

                info.SetDynamicObjectItemValue("Other_Qty", needOther);
            }
        }

        /// <summary>
        /// 获取需求相关信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rlInfos"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetReserveLinkDemInfos(Context ctx, IEnumerable<DynamicObject> rlInfos)
        {
            // Returns an empty list, never null, for empty input.
            List<DynamicObject> list = new List<DynamicObject>();
            if (ListUtils.IsEmpty(rlInfos))
            {
                return list;
            }

            // One query per distinct FDEMANDFORMID; ToDictionary throws on a null key, so every
            // row must carry a demand form id.
            var demDicInfo = rlInfos.GroupBy(g => g.GetDynamicValue("FDEMANDFORMID", null as string)).ToDictionary(d => d.Key, d => d);

            // Each value is 'header key|entry key|entry sequence|bill number'; an empty segment
            // means the form has no such column, e.g. 'FID|||FBillNo' splits into four items with
            // the middle two empty. Forms not in this map are skipped.
            Dictionary<string, string> fieldMaps = new Dictionary<string, string>();
            fieldMaps.Add("SAL_SaleOrder", "FID|FSaleOrderEntry_FEntryID|FSaleOrderEntry_FSeq|FBillNo");
            fieldMaps.Add("PLN_FORECAST", "FID|FEntity_FEntryID|FEntity_FSeq|FBillNo");
            fieldMaps.Add("STK_Inventory", "FID|||");// 库存
            fieldMaps.Add("PLN_REQUIREMENTORDER", "FID|||FBillNo");
            fieldMaps.Add("PRD_MO", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBillNo");
            fieldMaps.Add("SUB_SUBREQORDER", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBillNo");
            fieldMaps.Add("PLN_PLANORDER", "FID|FEntity_FEntryID|FEntity_FSeq|FBillNo");
            fieldMaps.Add("SIM_PLANORDER", "FOldId|FOldEntryId|FEntity_FSeq|FBillNo");
            fieldMaps.Add("PRD_PPBOM", "FID|FEntity_FEntryID|FEntity_FSeq|FBillNo");
            fieldMaps.Add("SUB_PPBOM", "FID|FEntity_FEntryID|FEntity_FSeq|FBillNo");
            fieldMaps.Add("PLN_SIMUMRPBILL", "FID|FSimuMrpBillEntry_FEntryID|FSimuMrpBillEntry_FSeq|FBillNo");
            

            foreach (var demInfo in demDicInfo)
            {
                string fieldMap = string.Empty;
                if (fieldMaps.TryGetValue(demInfo.Key, out fieldMap))
                {
                    var builder = new QueryBuilderParemeter();
                    builder.FormId = demInfo.Key;
                    var ext = new ExtJoinTableDescription();
                    // The id list is joined in as an extra table aliased TT on its FID column,
                    // matched to the form column set in ScourceKey, which limits the query to the
                    // requested bills or lines.
                    ext.TableNameAs = "TT";
                    ext.FieldName = "FID";
                    var exParamList = new List<SqlParam>();
                    var maps = fieldMap.Split('|');

                    // Five select items: header id, entry id, bill number, sequence and the form
                    // id as a literal, all aliased to the FDEMAND* names.
                    var items = new string[5];
                    items[0] = $"{maps[0]} AS FDEMANDINTERID";
                    // Without an entry column the filter uses header ids, and FDEMANDENTRYID
                    // becomes a blank string literal.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[1]))
                    {
                        // 无分录
                        items[1] = $"N' ' AS FDEMANDENTRYID";

                        // STK_Inventory header ids are read as strings and passed in a varchar
                        // table parameter with the cardinality helper called with 2; other forms
                        // use long ids in an int table with the helper called with 1.
                        if (StringUtils.EqualsIgnoreCase(demInfo.Key, "STK_Inventory"))
                        {
                            // 库存是得到FID
                            var inIds = demInfo.Value.Select(s => s.GetDynamicValue<string>("FDEMANDINTERID", null)).Distinct().ToArray();
                            ext.TableName =$"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 2)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_varchartable, inIds));
                        }
                        else
                        {
                            var inIds = demInfo.Value.Select(s => s.GetDynamicValue<long>("FDEMANDINTERID", 0L)).Distinct().ToArray();
                            ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 1)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_inttable, inIds));
                        }
                    }
                    else
                    {
                        // With an entry column the filter switches to distinct FDEMANDENTRYID
                        // values, so only the referenced lines come back rather than every line of
                        // the bill.
                        items[1] = $"{maps[1]} AS FDEMANDENTRYID";

                        // 存在分录
                        var enIds = demInfo.Value.Select(s => s.GetDynamicValue<long>("FDEMANDENTRYID", 0L)).Distinct().ToArray();
                        ext.TableName = $"({StringUtils.GetSqlWithCardinality(enIds.Length, "@EntryIds", 1)})";
                        ext.ScourceKey = maps[1];
                        exParamList.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, enIds));
                    }

                    builder.ExtJoinTables.Add(ext);

                    // Missing bill-number or sequence columns are replaced by a blank string and
                    // 0, so every result row has the same columns.
                    items[2] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[3]) ? "N' '" : maps[3])} AS FDEMANDBILLNO";
                    items[3] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[2]) ? "0" : maps[2])} AS FDEMANDSEQ";
                    // The form id is embedded as a quoted literal; only keys present in fieldMaps
                    // reach this point.
                    items[4] = $"'{demInfo.Key}' AS FDEMANDFORMID";

                    builder.SelectItems = SelectorItemInfo.CreateItems(items);
                    // Results from all forms go into one list; FDEMANDFORMID tells them apart.
                    var infos = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, builder, exParamList);
                    if (!ListUtils.IsEmpty(infos))
                    {
                        list.AddRange(infos);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 获取关联关系来源单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rlInfos"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetReserveLinkSrcInfos(Context ctx, IEnumerable<DynamicObject> rlInfos)
        {
            List<DynamicObject> list = new List<DynamicObject>();
            if (ListUtils.IsEmpty(rlInfos))
            {
                return list;
            }

            // Same pattern as the demand lookup, keyed by FSRCFORMID; ToDictionary again needs a
            // non-null form id on every row.
            var srcDicInfo = rlInfos.GroupBy(g => g.GetDynamicValue("FSRCFORMID", null as string)).ToDictionary(d => d.Key, d => d);
            // Segments are header key, entry key, sequence, bill number and material;
            // PLN_PLANORDER has no entry column here, so its rows are filtered by FSRCINTERID as
            // long ids.
            Dictionary<string, string> fieldMaps = new Dictionary<string, string>();
            fieldMaps.Add("SAL_SaleOrder", "FID|FSaleOrderEntry_FEntryID|FSaleOrderEntry_FSeq|FBillNo|FMaterialId");
            fieldMaps.Add("PLN_FORECAST", "FID|FEntity_FEntryID|FEntity_FSeq|FBillNo|FMaterialId");
            fieldMaps.Add("STK_Inventory", "FID||||FMaterialId");// 库存
            fieldMaps.Add("PLN_REQUIREMENTORDER", "FID|||FBillNo|FMaterialId");
            fieldMaps.Add("PRD_MO", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBillNo|FMaterialId");
            fieldMaps.Add("SUB_SUBREQORDER", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBillNo|FMaterialId");
            fieldMaps.Add("PLN_PLANORDER", "FID|||FBillNo|FMaterialId");
            fieldMaps.Add("STK_TransferDirect", "FID|FBillEntry_FEntryID|FBillEntry_FSeq|FBillNo|FMaterialId");

            foreach (var srcInfo in srcDicInfo)
            {
                string fieldMap = string.Empty;
                if (fieldMaps.TryGetValue(srcInfo.Key, out fieldMap))
                {
                    var builder = new QueryBuilderParemeter();
                    builder.FormId = srcInfo.Key;
                    var ext = new ExtJoinTableDescription();
                    ext.TableNameAs = "TT";
                    ext.FieldName = "FID";
                    var exParamList = new List<SqlParam>();
                    var maps = fieldMap.Split('|');

                    // Six items: the five demand-style columns plus FSRCMATERIALID, which falls
                    // back to 0 when the material segment is empty.
                    var items = new string[6];
                    items[0] = $"{maps[0]} AS FSRCINTERID";
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[1]))
                    {
                        // 无分录
                        items[1] = $"N' ' AS FSRCENTRYID";

                        if (StringUtils.EqualsIgnoreCase(srcInfo.Key, "STK_Inventory"))
                        {
                            // 库存是得到FID
                            var inIds = srcInfo.Value.Select(s => s.GetDynamicValue<string>("FSRCINTERID", null)).Distinct().ToArray();
                            ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 2)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_varchartable, inIds));
                        }
                        else
                        {
                            var inIds = srcInfo.Value.Select(s => s.GetDynamicValue<long>("FSRCINTERID", 0L)).Distinct().ToArray();
                            ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 1)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_inttable, inIds));
                        }
                    }
                    else
                    {
                        // Entry ids for the filter come from FSRCENTRYID, the same alias the query
                        // returns.
                        items[1] = $"{maps[1]} AS FSRCENTRYID";

                        // 存在分录
                        var inIds = srcInfo.Value.Select(s => s.GetDynamicValue<long>("FSRCENTRYID", 0L)).Distinct().ToArray();
                        ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@EntryIds", 1)})";
                        ext.ScourceKey = maps[1];
                        exParamList.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, inIds));
                    }

                    builder.ExtJoinTables.Add(ext);
                    items[2] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[3]) ? "N' '" : maps[3])} AS FSRCBILLNO";
                    items[3] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[2]) ? "0" : maps[2])} AS FSRCSEQ";
                    items[4] = $"'{srcInfo.Key}' AS FSRCFORMID";
                    items[5] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[4]) ? "0" : maps[4])} AS FSRCMATERIALID";

                    builder.SelectItems = SelectorItemInfo.CreateItems(items);
                    var infos = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, builder, exParamList);
                    if (!ListUtils.IsEmpty(infos))
                    {
                        list.AddRange(infos);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 获取关联父层数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rlInfos"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetReserveLinkParentInfos(Context ctx, IEnumerable<DynamicObject> rlInfos)
        {
            List<DynamicObject> list = new List<DynamicObject>();
            if (ListUtils.IsEmpty(rlInfos))
            {
                return list;
            }

            // Grouped by FPARENTFORMID; only PRD_MO, SUB_SUBREQORDER and PLN_PLANORDER produce a
            // query, and rows of any other parent form are dropped.
            var parentDicInfo = rlInfos.GroupBy(g => g.GetDynamicValue("FPARENTFORMID", null as string)).ToDictionary(d => d.Key, d => d);
            Dictionary<string, string> fieldMaps = new Dictionary<string, string>();
            fieldMaps.Add("PRD_MO", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBillNo");
            fieldMaps.Add("SUB_SUBREQORDER", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBillNo");
            // PLN_PLANORDER has no entry column here, so its parents are found by FPARENTINTERID
            // read as long ids.
            fieldMaps.Add("PLN_PLANORDER", "FID|||FBillNo");

            foreach (var parentInfo in parentDicInfo)
            {
                string fieldMap = string.Empty;
                if (fieldMaps.TryGetValue(parentInfo.Key, out fieldMap))
                {
                    var builder = new QueryBuilderParemeter();
                    builder.FormId = parentInfo.Key;
                    var ext = new ExtJoinTableDescription();
                    ext.TableNameAs = "TT";
                    ext.FieldName = "FID";
                    var exParamList = new List<SqlParam>();
                    var maps = fieldMap.Split('|');

                    var items = new string[5];
                    items[0] = $"{maps[0]} AS FPARENTINTERID";
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[1]))
                    {
                        // 无分录
                        items[1] = $"N' ' AS FPARENTENTRYID";

                        if (StringUtils.EqualsIgnoreCase(parentInfo.Key, "STK_Inventory"))
                        {
                            // 库存是得到FID
                            var inIds = parentInfo.Value.Select(s => s.GetDynamicValue<string>("FPARENTINTERID", null)).Distinct().ToArray();
                            ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 2)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_varchartable, inIds));
                        }
                        else
                        {
                            var inIds = parentInfo.Value.Select(s => s.GetDynamicValue<long>("FPARENTINTERID", 0L)).Distinct().ToArray();
                            ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 1)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_inttable, inIds));
                        }
                    }
                    else
                    {
                        items[1] = $"{maps[1]} AS FPARENTENTRYID";

                        // 存在分录
                        var inIds = parentInfo.Value.Select(s => s.GetDynamicValue<long>("FPARENTENTRYID", 0L)).Distinct().ToArray();
                        ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@EntryIds", 1)})";
                        ext.ScourceKey = maps[1];
                        exParamList.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, inIds));
                    }

                    builder.ExtJoinTables.Add(ext);
                    // Bill number falls back to a blank string and sequence to 0, as in the other
                    // lookups.
                    items[2] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[3]) ? "N' '" : maps[3])} AS FPARENTBILLNO";
                    items[3] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[2]) ? "0" : maps[2])} AS FPARENTSEQ";
                    items[4] = $"'{parentInfo.Key}' AS FPARENTFORMID";

                    builder.SelectItems = SelectorItemInfo.CreateItems(items);
                    var infos = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, builder, exParamList);
                    if (!ListUtils.IsEmpty(infos))
                    {
                        list.AddRange(infos);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 获取关联供应信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rlInfos"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetReserveLinkSupInfos(Context ctx, IEnumerable<DynamicObject> rlInfos)
        {
            List<DynamicObject> list = new List<DynamicObject>();
            if (ListUtils.IsEmpty(rlInfos))
            {
                return list;
            }

            // The group key is the supply form id and the trimmed SupplyEntityKey joined by '|',
            // so one form can be queried separately per entity, e.g. 'PLN_PLANORDER|FEntity' and
            // 'PLN_PLANORDER|FEntityCoby'.
            var supplyDicInfo = rlInfos.GroupBy(g => $"{g.GetDynamicValue<string>("DObjectTypeId_Id", null)}|{g.GetDynamicObjectItemValue("SupplyEntityKey", "").Trim()}").ToDictionary(d => d.Key, d => d);
            // Segments are header key, entry key, sequence and a quantity expression; PRD_PPBOM
            // and SUB_PPBOM use picked quantity minus the three return quantities as one
            // expression.
            Dictionary<string, string> fieldMaps = new Dictionary<string, string>();
            fieldMaps.Add("STK_Inventory", "FID|||FBaseQty");
            fieldMaps.Add("PRD_MO", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBaseUnitQty");
            fieldMaps.Add("STK_MISCELLANEOUS", "FID|FEntity_FEntryID|FEntity_FSEQ|FBaseQty");
            fieldMaps.Add("PLN_PLANORDER" + "|FEntity", "FID|FEntity_FEntryID|FEntity_FSEQ|FBaseStdQty");
            fieldMaps.Add("PLN_PLANORDER" + "|FEntityCoby", "FID|FEntityCoby_FEntryID|FEntityCoby_FSEQ|FBaseFirmQtyCoby");
            fieldMaps.Add("PLN_PLANORDER", "FID|||FBaseFirmQty");
            fieldMaps.Add("SIM_PLANORDER", "FOLDID|||FBaseFirmQty");
            fieldMaps.Add("SIM_PLANORDER" + "|FEntity", "FOLDID|FOldEntryId|FEntity_FSEQ|FBaseStdQty");
            fieldMaps.Add("SIM_PLANORDER" + "|FEntityCoby", "FOLDID|FCOldEntryId|FEntityCoby_FSEQ|FBaseFirmQtyCoby");
            fieldMaps.Add("PUR_PurchaseOrder", "FID|FPOOrderEntry_FEntryID|FPOOrderEntry_FSeq|FStockBaseQty");
            fieldMaps.Add("PUR_Requisition", "FID|FEntity_FEntryID|FEntity_FSEQ|FREQSTOCKBASEQTY");
            fieldMaps.Add("PRD_PPBOM", "FID|FEntity_FEntryID|FEntity_FSEQ|FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty");
            fieldMaps.Add("REM_IndepenReqPlan", "FID|||FBaseNeedQty");
            fieldMaps.Add("REM_MixedFlowPlan", "FID|||FBasePlanQuantity");
            fieldMaps.Add("REM_ProdSubDayPlan", "FID|FEntity_FEntryID|FEntity_FSEQ|FBasePlanQty");
            fieldMaps.Add("PLN_REQUIREMENTORDER", "FID|||FBaseFirmQty");
            fieldMaps.Add("SUB_SUBREQORDER", "FID|FTreeEntity_FEntryId|FTreeEntity_FSeq|FBaseUnitQty");
            fieldMaps.Add("SUB_PPBOM", "FID|FEntity_FEntryID|FEntity_FSEQ|FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty");
            fieldMaps.Add("STK_TransferDirect", "FID|FBillEntry_FEntryID|FBillEntry_FSeq|FBaseQty");
            fieldMaps.Add("STK_TRANSFERIN", "FID|FSTKTRSINENTRY_FEntryID|FSTKTRSINENTRY_FSEQ|FBaseQty");

            foreach (var supply in supplyDicInfo)
            {
                string fieldMap = string.Empty;
                string formId = supply.Key.Split('|')[0];
                // Tries the full form|entity key first, then the bare form id. E.g.
                // 'PLN_PLANORDER|FEntity' uses its own entry-level map, while 'PLN_PLANORDER|'
                // with an empty entity key falls back to the header-only 'PLN_PLANORDER' map; the
                // query always runs on the bare form id.
                if (fieldMaps.TryGetValue(supply.Key, out fieldMap) || fieldMaps.TryGetValue(formId, out fieldMap))
                {
                    var builder = new QueryBuilderParemeter();
                    builder.FormId = formId;
                    var ext = new ExtJoinTableDescription();
                    ext.TableNameAs = "TT";
                    ext.FieldName = "FID";
                    var exParamList = new List<SqlParam>();
                    var maps = fieldMap.Split('|');

                    var items = new string[5];
                    items[0] = $"{maps[0]} AS SupplyId";
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[1]))
                    {
                        // 无分录
                        items[1] = $"N' ' AS SupplyEntryId";

                        // Inventory ids come from DBillId as strings; other header-only forms read
                        // DBillId as long.
                        if (StringUtils.EqualsIgnoreCase(formId, "STK_Inventory"))
                        {
                            // 库存是得到FID
                            var inIds = supply.Value.Select(s => s.GetDynamicValue<string>("DBillId", null)).Distinct().ToArray();
                            ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 2)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_varchartable, inIds));
                        }
                        else
                        {
                            var inIds = supply.Value.Select(s => s.GetDynamicValue<long>("DBillId", 0L)).Distinct().ToArray();
                            ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@pkIds", 1)})";
                            ext.ScourceKey = maps[0];
                            exParamList.Add(new SqlParam("@pkIds", KDDbType.udt_inttable, inIds));
                        }
                    }
                    else
                    {
                        // With an entry column the filter uses DBillEId values; SIM_PLANORDER
                        // entries are matched on FOldEntryId or FCOldEntryId instead of an entry
                        // FEntryID.
                        items[1] = $"{maps[1]} AS SupplyEntryId";

                        // 存在分录
                        var inIds = supply.Value.Select(s => s.GetDynamicValue<long>("DBillEId", 0L)).Distinct().ToArray();
                        ext.TableName = $"({StringUtils.GetSqlWithCardinality(inIds.Length, "@EntryIds", 1)})";
                        ext.ScourceKey = maps[1];
                        exParamList.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, inIds));
                    }

                    builder.ExtJoinTables.Add(ext);

                    // Sequence falls back to 0; every map entry here has a quantity segment, which
                    // is used unchanged and returned as DBusinessQty.
                    items[2] = $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(maps[2]) ? "0" : maps[2])} AS DBillSeq";
                    items[3] = $"{maps[3]} AS DBusinessQty";
                    // SupplyFormId holds only the bare form id, so rows from the FEntity and
                    // FEntityCoby queries of one form carry the same value.
                    items[4] = $"'{formId}' AS SupplyFormId";

                    builder.SelectItems = SelectorItemInfo.CreateItems(items);
                    var infos = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, builder, exParamList);
                    if (!ListUtils.IsEmpty(infos))
                    {
                        list.AddRange(infos);
                    }
                }
            }

            return list;
        }
    }
}
