/*
 * Checks target rows against the database copies of their source bills and returns, per bill
 * number, a list of messages. CheckValue first sets aside source bills whose IsClosed (type "C")
 * or CancelStatus (other types) is not "A" and records a message for each. It then indexes the
 * remaining bills by header Id and entry Id, walks every target header and row, reports missing
 * bills or entries, and calls CompareValue and CompareStatus for each field. Both helpers return
 * an empty string on a match, so the message lists mix empty strings with field labels.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class LackBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 验证数据
        /// </summary>
        /// <param name="targetBillDatas">目标单据数据包</param>
        /// <param name="sourceBillDatas">数据库中的目标单据数据</param>
        /// <param name="billType">单据类型 A：计划订单；B：采购申请单；C：生产订单</param>
        /// <returns>错误数据包</returns>
        private Dictionary<string, List<string>> CheckValue(Dictionary<long, Dictionary<long, DynamicObject>> targetBillDatas,
            IEnumerable<DynamicObject> sourceBillDatas, string billType)
        {
            // Keyed by bill number; each value collects that bill's messages.
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
            // If either input is empty, an empty dictionary comes back, so no target row is
            // reported, even when targets exist and the source set is empty.
            if (ListUtils.IsEmpty(targetBillDatas) || ListUtils.IsEmpty(sourceBillDatas))
            {
                //目标源单为空，或需求产品为空 直接返回
                return result;
            }

            // Header Id to (entry Id to source entry). A null inner map means the header was found
            // but has no entries.
            Dictionary<long, Dictionary<long, DynamicObject>> sourceBillKeyValues = new Dictionary<long, Dictionary<long, DynamicObject>>();//创建数据库数据包
            // Header Id to database BillNo, used as the message key once a header has matched.
            Dictionary<long, string> dBsourceBillToNo = new Dictionary<long, string>();//创建转换包
            // For "C" each source object is itself the compared row, so a header's inner map holds
            // only that object under its own Id. Other types take their rows from the TreeEntity
            // collection.
            if (billType.Equals("C"))
            {
                //验证作废状态
                #region 生产订单作废验证
                var unUseSourceBillDatas = sourceBillDatas.Where(i => !StringUtils.EqualsIgnoreCase(i.GetDynamicValue<string>("IsClosed", null), "A"));
                // Any IsClosed value other than "A" (case-insensitive), including null, puts the
                // bill in the set-aside group.
                if (!ListUtils.IsEmpty(unUseSourceBillDatas))
                {
                    var unUseSourceBillNoList = unUseSourceBillDatas.Select(i => i.GetDynamicValue<string>("BillNo", null)).ToList();
                    // Each such bill number gets a new list holding a single message.
                    unUseSourceBillNoList.ForEach(i => result.Add(i, new List<string>() { ResManager.LoadKDString("@@@@的单据作废状态为已作废", "015078000021377", Kingdee.BOS.Resource.SubSystemType.MFG) }));
                }
                // Every later check only sees bills whose IsClosed is "A".
                sourceBillDatas = sourceBillDatas.Except(unUseSourceBillDatas);//使用差集操作计算更新源单数据
                // If every bill was set aside, only those messages are returned and no target row
                // is checked.
                if (ListUtils.IsEmpty(sourceBillDatas))
                {
                    //过滤作废状态数据后源单不存在
                    return result;
                }
                #endregion
                //验证成功数据
                #region 生产订单成功数据验证
                //转换数据
                sourceBillKeyValues = sourceBillDatas.GroupBy(i => i.GetDynamicValue<long>("Id"))
                    .ToDictionary(k => k.Key, v => v.ToDictionary(k => k.GetDynamicValue<long>("Id")));
                #endregion
            }
            else
            {
                //验证作废状态
                #region 计划订单、采购申请作废验证
                var unUseSourceBillDatas = sourceBillDatas.Where(i => !StringUtils.EqualsIgnoreCase(i.GetDynamicValue<string>("CancelStatus", null), "A"));
                // Same rule as for "C", but read from CancelStatus.
                if (!ListUtils.IsEmpty(unUseSourceBillDatas))
                {
                    var unUseSourceBillNoList = unUseSourceBillDatas.Select(i => i.GetDynamicValue<string>("BillNo", null)).ToList();
                    // Each set-aside bill number starts its list with this message.
                    unUseSourceBillNoList.ForEach(i => result.Add(i, new List<string>() { ResManager.LoadKDString("@@@@单据作废状态为已作废", "015078030041511", Kingdee.BOS.Resource.SubSystemType.MFG) }));
                }
                // Keeps only bills whose CancelStatus is "A".
                sourceBillDatas = sourceBillDatas.Except(unUseSourceBillDatas);//使用差集操作计算更新源单数据
                // With nothing left, only the set-aside messages are returned.
                if (ListUtils.IsEmpty(sourceBillDatas))
                {
                    //过滤作废状态数据后源单不存在
                    return result;
                }
                #endregion
                //验证成功数据
                #region 计划订单、采购申请单成功数据验证
                sourceBillKeyValues = sourceBillDatas.GroupBy(i => i.GetDynamicValue<long>("Id"))
                    .ToDictionary(k => k.Key, v =>
                    {
                        //成功数据
                        DynamicObjectCollection entrys = v.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
                        // Only the first object in a header group supplies entries. A header
                        // without entries maps to null, and the main loop reports it as not
                        // meeting the selection conditions.
                        if (ListUtils.IsEmpty(entrys))
                        {
                            return null;
                        }
                        // Entries are keyed by their Id, and the first one wins when Ids repeat.
                        return entrys.GroupBy(i => i.GetDynamicValue<long>("Id")).ToDictionary(sk => sk.Key, sv => sv.FirstOrDefault());
                    });
                #endregion
            }
            //转换数据
            dBsourceBillToNo = sourceBillDatas.GroupBy(i => i.GetDynamicValue<long>("Id"))
                    .ToDictionary(k => k.Key, v => v.FirstOrDefault().GetDynamicValue<string>("BillNo", null));
            //前置验证完成后，控制参数、数据状态状态验证
            //确定状态
            List<string> sureStatus = new List<string>();
            // CompareStatus accepts only these entry statuses for types A and B; any other status
            // yields a status label.
            sureStatus.Add("1");
            sureStatus.Add("2");
            sureStatus.Add("3");
            sureStatus.Add("4");
            sureStatus.Add("5");

            // Each key is a source header Id and its value maps source entry Ids to target rows.
            // For "C" a row matches only when its key equals the header Id.
            foreach (KeyValuePair<long, Dictionary<long, DynamicObject>> keyValues in targetBillDatas)
            {
                //外层for部分是通用验证
                Dictionary<long, DynamicObject> sourceBillDetail = new Dictionary<long, DynamicObject>();
                // The header is absent or was set aside. The database BillNo is unavailable, so
                // the message is keyed by MoBillNo from the target's first row. A set-aside bill
                // therefore ends up with two messages in one list.
                if (!sourceBillKeyValues.TryGetValue(keyValues.Key, out sourceBillDetail))
                {
                    //根据改的key值（主键）找不到资料，明细不存在
                    var sourceBillNo = keyValues.Value.Values.FirstOrDefault().GetDynamicValue<string>("MoBillNo", null);
                    List<string> errors = new List<string>();
                    string error = string.Format(ResManager.LoadKDString("@@@@的订单不存在或不符合选单条件", "015078030041512", Kingdee.BOS.Resource.SubSystemType.MFG), sourceBillNo);
                    // Appends to an existing list or starts a new one.
                    if (!result.TryGetValue(sourceBillNo, out errors))
                    {
                        //向返回的提示列表中加入值
                        result.Add(sourceBillNo, new List<string>() { error });
                    }
                    else
                    {
                        //向原返回的提示列表中加入值
                        result[sourceBillNo].Add(error);
                    }
                }
                else if (ListUtils.IsEmpty(sourceBillDetail))
                {
                    //通过头部找到资料，明细不存在
                    var sourceBillNo = keyValues.Value.Values.FirstOrDefault().GetDynamicValue<string>("MoBillNo", null);
                    // The header matched but has no entries, which is reported the same way as a
                    // missing header.
                    List<string> errors = new List<string>();
                    string error = string.Format(ResManager.LoadKDString("@@@@的订单不存在或不符合选单条件", "015078030041512", Kingdee.BOS.Resource.SubSystemType.MFG), sourceBillNo);
                    // Appends to an existing list or starts a new one.
                    if (!result.TryGetValue(sourceBillNo, out errors))
                    {
                        //向返回的提示列表中加入值
                        result.Add(sourceBillNo, new List<string>() { error });
                    }
                    else
                    {
                        //向原返回的提示列表中加入值
                        result[sourceBillNo].Add(error);
                    }
                }
                else
                {
                    // The header and its entries exist, so each target row is checked on its own.
                    foreach (KeyValuePair<long, DynamicObject> keyValue in keyValues.Value)
                    {
                        // This key is sure to exist because the header matched. It is the database
                        // BillNo, which may differ from the MoBillNo used in the branches above.
                        var sourceBillNo = dBsourceBillToNo[keyValues.Key];
                        List<string> errors = new List<string>();
                        // Guarantees a list exists so the result[sourceBillNo].Add calls below
                        // cannot miss, and a bill with no differences still appears in the result.
                        if (!result.TryGetValue(sourceBillNo, out errors))
                        {
                            //初始化
                            result.Add(sourceBillNo, new List<string>());
                        }
                        // The material number serves only to prefix labels. It stays empty when
                        // the row has no material.
                        var material = keyValue.Value.GetDynamicValue<DynamicObject>("MaterialId", null);
                        var materialNumber = string.Empty;
                        if (material != null)
                        {
                            materialNumber = material.GetDynamicValue<string>("Number", null);
                        }
                        //内层for部分是具体单据通用验证及个性验证
                        //后续判断内层是否存在其他内容，1：主体不同 2：提示不相同
                        DynamicObject sourceEntry = null;
                        // The target row's entry Id is not among the source entries.
                        if (!sourceBillDetail.TryGetValue(keyValue.Key, out sourceEntry))
                        {
                            //主体相同，取不到对应的分录
                            //分录问题
                            //赋值错误
                            string error = "";
                            // Without a material number, the message does not name the product.
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialNumber))
                            {
                                error = ResManager.LoadKDString("@@@@的分录不存在", "015078000021380", Kingdee.BOS.Resource.SubSystemType.MFG);
                            }
                            else
                            {
                                error = string.Format(ResManager.LoadKDString("@@@@中产品编码为“{0}”的分录不存在", "015078030041514", Kingdee.BOS.Resource.SubSystemType.MFG), materialNumber);
                            }
                            //面向提示组写入
                            if (!result.TryGetValue(sourceBillNo, out errors))
                            {
                                result.Add(sourceBillNo, new List<string>() { error });
                            }
                            else
                            {
                                result[sourceBillNo].Add(error);
                            }
                        }
                        else
                        {
                            //主体相同，也有可能主体相同但是内容不同
                            //一般比较迭代过程
                            //单据类型ABCD通用比较项
                            result[sourceBillNo].Add(CompareValue<long>(keyValue.Value.GetDynamicValue<long>("MaterialId_Id"), sourceEntry.GetDynamicValue<long>("MaterialId_Id"), materialNumber + "@产品编码"));
                            // The target's OrderBomId is checked against the source's BomId, since
                            // the two field names differ.
                            result[sourceBillNo].Add(CompareValue<long>(keyValue.Value.GetDynamicValue<long>("OrderBomId_Id"), sourceEntry.GetDynamicValue<long>("BomId_Id"), materialNumber + "@BOM版本"));
                            result[sourceBillNo].Add(CompareValue<long>(keyValue.Value.GetDynamicValue<long>("UnitID_Id"), sourceEntry.GetDynamicValue<long>("UnitID_Id"), materialNumber + "@单位"));
                            // Tracking numbers are compared as strings, ignoring case.
                            result[sourceBillNo].Add(CompareValue<string>(keyValue.Value.GetDynamicValue<string>("MTONOM", null), sourceEntry.GetDynamicValue<string>("MTONo", null), materialNumber + "@计划跟踪号"));
                            //单据类型ABCD不通用比较项
                            switch (billType)
                            {
                                // Quantity and both dates must match exactly, IsSuspend must equal
                                // "0", and the entry status must be in sureStatus.
                                case "A":
                                    result[sourceBillNo].Add(CompareValue<decimal>(keyValue.Value.GetDynamicValue<decimal>("Qty"), sourceEntry.GetDynamicValue<decimal>("Qty"), materialNumber + "@订单数量"));
                                    result[sourceBillNo].Add(CompareValue<DateTime>(keyValue.Value.GetDynamicValue<DateTime>("PlanStartDate"), sourceEntry.GetDynamicValue<DateTime>("PlanStartDate"), materialNumber + "@计划开工日期"));
                                    result[sourceBillNo].Add(CompareValue<DateTime>(keyValue.Value.GetDynamicValue<DateTime>("PlanFinishDate"), sourceEntry.GetDynamicValue<DateTime>("PlanFinishDate"), materialNumber + "@计划完工日期"));
                                    // The target side is the constant "0", so any other source
                                    // value is reported.
                                    result[sourceBillNo].Add(CompareValue<string>("0", sourceEntry.GetDynamicValue<string>("IsSuspend", null), materialNumber + "@挂起状态"));
                                    // With a null removal list, CompareStatus returns a label
                                    // instead of collecting the entry.
                                    result[sourceBillNo].Add(CompareStatus(sourceEntry.GetDynamicValue<string>("status", null), sureStatus, materialNumber, sourceEntry, null));
                                    break;

                                // Type B runs the same checks against the same fields as type A.
                                case "B":
                                    result[sourceBillNo].Add(CompareValue<decimal>(keyValue.Value.GetDynamicValue<decimal>("Qty"), sourceEntry.GetDynamicValue<decimal>("Qty"), materialNumber + "@订单数量"));
                                    result[sourceBillNo].Add(CompareValue<DateTime>(keyValue.Value.GetDynamicValue<DateTime>("PlanStartDate"), sourceEntry.GetDynamicValue<DateTime>("PlanStartDate"), materialNumber + "@计划开工日期"));
                                    result[sourceBillNo].Add(CompareValue<DateTime>(keyValue.Value.GetDynamicValue<DateTime>("PlanFinishDate"), sourceEntry.GetDynamicValue<DateTime>("PlanFinishDate"), materialNumber + "@计划完工日期"));
                                    result[sourceBillNo].Add(CompareValue<string>("0", sourceEntry.GetDynamicValue<string>("IsSuspend", null), materialNumber + "@挂起状态"));
                                    result[sourceBillNo].Add(CompareStatus(sourceEntry.GetDynamicValue<string>("status", null), sureStatus, materialNumber, sourceEntry, null));
                                    break;

                                // Type C reads ReMainQty, DemandDate and FirmFinishDate and has no
                                // suspend or status check. Example: a target Qty of 10 against a
                                // ReMainQty of 8 with material "M001" adds "M001@订单数量".
                                case "C":
                                    result[sourceBillNo].Add(CompareValue<decimal>(keyValue.Value.GetDynamicValue<decimal>("Qty"), sourceEntry.GetDynamicValue<decimal>("ReMainQty"), materialNumber + "@订单数量"));
                                    result[sourceBillNo].Add(CompareValue<DateTime>(keyValue.Value.GetDynamicValue<DateTime>("PlanStartDate"), sourceEntry.GetDynamicValue<DateTime>("DemandDate"), materialNumber + "@计划开工日期"));
                                    result[sourceBillNo].Add(CompareValue<DateTime>(keyValue.Value.GetDynamicValue<DateTime>("PlanFinishDate"), sourceEntry.GetDynamicValue<DateTime>("FirmFinishDate"), materialNumber + "@计划完工日期"));
                                    break;
                            }
                        }
                    }
                }
            }
            // Bills whose fields all matched map to lists that hold only empty strings, so callers
            // must ignore empty entries when deciding whether a bill failed.
            return result;
        }

        /// <summary>
        /// 迭代比较
        /// </summary>
        /// <param name="propName">不相等时返回的提示</param>
        private string CompareValue<T>(T one, T two, string propName)
        {
            // Chooses the comparison by T and converts both sides through OtherExtend.ConvertTo
            // with a type default. On a mismatch it returns propName, for example "M001@单位"; on a
            // match it returns an empty string.
            if (typeof(T) == typeof(long))
            {
                if (OtherExtend.ConvertTo(one, 0L) != OtherExtend.ConvertTo(two, 0L))
                {
                    return propName;
                }
                return string.Empty;
            }
            else if (typeof(T) == typeof(string))
            {
                // Strings are compared ignoring case, so "abc" and "ABC" count as equal.
                if (!StringUtils.EqualsIgnoreCase(OtherExtend.ConvertTo<string>(one, null), OtherExtend.ConvertTo<string>(two, null)))
                {
                    return propName;
                }
                return string.Empty;
            }
            else if (typeof(T) == typeof(decimal))
            {
                // Decimal equality ignores scale, so 10.0 and 10 count as equal.
                if (OtherExtend.ConvertTo(one, 0M) != OtherExtend.ConvertTo(two, 0M))
                {
                    return propName;
                }
                return string.Empty;
            }
            else if (typeof(T) == typeof(DateTime))
            {
                // DateTime equality compares the full value including the time, so the same day at
                // different hours is a mismatch.
                if (OtherExtend.ConvertTo(one, DateTime.MinValue) != OtherExtend.ConvertTo(two, DateTime.MinValue))
                {
                    return propName;
                }
                return string.Empty;
            }
            else
            {
                // Any other type is always treated as equal and produces no label.
                return string.Empty;
            }
        }

        /// <summary>
        /// 验证相等特殊,返回时，不返回信息，做成删除集合
        /// </summary>
        /// <param name="currentEntry">当前操作的数据</param>
        /// <param name="removeEntrys">删除集合，如不存在删除需求，则记录</param>
        private string CompareStatus(string entryStatus, List<string> sureStatus, string materialNumber, DynamicObject currentEntry, List<DynamicObject> removeEntrys)
        {
            // A null list selects message mode, which is the only mode CheckValue uses.
            if (removeEntrys == null)
            {
                if (!sureStatus.Contains(entryStatus))
                {
                    // Example: status "6" with material "M001" returns "M001" followed by the
                    // loaded status label.
                    return materialNumber + ResManager.LoadKDString("@业务状态", "015078000021390", SubSystemType.MFG);
                }
                return string.Empty;
            }
            else
            {
                // Collect mode adds the out-of-range entry to removeEntrys and always returns an
                // empty string.
                if (!sureStatus.Contains(entryStatus))
                {
                    removeEntrys.Add(currentEntry);
                }
                return string.Empty;
            }
        }
    }
}
