/*
 * Adjusts the target bills a user can push the selected production order rows into, tells the
 * platform which source documents and lines to link each target to, and rewrites the bill-tracking
 * result for some batch-push targets. On Push and BatchPush, OnShowConvertOpForm first merges in
 * the targets that material-list bills offer. It then drops several form IDs, removes duplicates
 * and reorders the rest by a fixed priority list. Finally it registers replace relations from
 * material-list entries, inbound entries, reports or operation transfers to the selected order
 * ids. On BatchCreate it only removes the BOM expansion target. OnShowTrackResult reads the target
 * link ids back from e.ReplaceRelations, turns header ids into order entry ids when the
 * SelectByBillId user parameter is set, and passes them on for rewrapping.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SFC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;

using BillTrack = Kingdee.BOS.BusinessEntity.BillTrack;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillList : BaseControlList
    {
        /// <summary>
        /// 显示转换操作窗体事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            //调用基类方法
            base.OnShowConvertOpForm(e);

            // 获取当前正在转换单据集合
            List<ConvertBillElement> lstConvertBills = null;

            // 下推操作才做动态转换
            if (e.ConvertOperation == FormOperationEnum.Push || e.ConvertOperation == FormOperationEnum.BatchPush)
            {
                // 下推时获取待选下推单据集合
                lstConvertBills = e.Bills as List<ConvertBillElement>;
                // When e.Bills is null or not a List, a new empty list is used, so the filtering
                // and the relations below still run and e.Bills ends up holding only the merged
                // targets.
                if (lstConvertBills == null)
                {
                    lstConvertBills = new List<ConvertBillElement>();
                }

                // Targets offered for pushing from the material list (PRD_PPBOM) for the same
                // operation; they are shown as if pushable straight from the order, and each one
                // later gets a relation back to material list entries.
                List<ConvertBillElement> listFeedRelationbill = ConvertServiceHelper.GetConvertBills(base.Context, e.ConvertOperation, "PRD_PPBOM", true);

                // If the material-list change bill isn't offered, FirstOrDefault yields null and
                // List.Remove of null finds nothing, leaving the list unchanged.
                ConvertBillElement convertBillElement = listFeedRelationbill.Where(p => p.FormID.Equals("PRD_PPBOMChange")).ToList().FirstOrDefault();
                listFeedRelationbill.Remove(convertBillElement);
  
                // 下推操作需要动态加载相关下推单据
                ConvertBillElement monendtransferConvertBill = lstConvertBills.Where(element => element.FormID.Equals("PRD_MonEndTransfer")).ToList().FirstOrDefault();

                // As above, removing the null result is a no-op when month-end transfer is absent.
                lstConvertBills.Remove(monendtransferConvertBill);

                // Feed targets are appended after the order's own targets, so when both offer the
                // same FormID the order's own element comes first and is the one kept by the
                // de-duplication below.
                lstConvertBills.AddRange(listFeedRelationbill);
                
                //删除批号序列号关系转换单
                if (e.ConvertOperation == FormOperationEnum.Push)
                {
                    // Only single Push drops the lot/serial relation target; BatchPush keeps it.
                    ConvertBillElement lotsn = lstConvertBills.Where(element => element.FormID.Equals("QT_LotSNRelation")).ToList().FirstOrDefault();
                    lstConvertBills.Remove(lotsn);
                }
                if (e.ConvertOperation == FormOperationEnum.BatchPush)
                {
                    //成品入库至退料单单据转换             
                    List<ConvertBillElement> souConvertBills = ConvertServiceHelper.GetConvertBills(base.Context, e.ConvertOperation, "PRD_INSTOCK", true);
                    // Only the first return target offered by the inbound bill is borrowed; its
                    // link ids come from the PRD_INSTOCK to PRD_RetStock relation added further
                    // down.
                    ConvertBillElement retStockConvert = souConvertBills.Where(x => x.FormID == "PRD_RetStock").FirstOrDefault();
                    if (retStockConvert != null) lstConvertBills.Add(retStockConvert);
                }

                // Matches are copied to a separate list first because removing from a list while
                // enumerating it would throw; every move material target is removed for both
                // operations.
                var remArr = lstConvertBills.Where(w => w.FormID.Equals("PRD_MOVEMTRL")).ToList();
                remArr.ForEach(element => lstConvertBills.Remove(element));
                if (e.ConvertOperation == FormOperationEnum.Push)
                {
                    // Prepare material targets are removed only on single Push.
                    var movemtrlArr = lstConvertBills.Where(o => "PRD_PREPAREMTRL".Equals(o.FormID)).ToList();
                    movemtrlArr.ForEach(ele => lstConvertBills.Remove(ele));
                }

                // De-duplication and reordering run only when something is left; an empty list
                // stays as it is.
                if (lstConvertBills.Count > 0)
                {
                    // Priority order of the targets, matched against upper-cased FormIDs; targets
                    // not named here are appended after these.
                    string[] arrFormID = { "PRD_MOCHANGE", "PRD_FEEDMTRL", "PRD_MATCHANALYSEBILL", "STK_TRANSFERDIRECT", "PRD_ISSUEMTRNOTICE", "SFC_OPERATIONREPORT", "PRD_PICKMTRL", "PRD_MORPT", "PRD_RETURNMTRL", "PRD_INSTOCK", "QM_ReturnMtrAppQc" };
                    List<string> listOAFormIDs = new List<string>();

                    // Iterates over a copy so duplicates can be removed from lstConvertBills
                    // inside the loop; the first element seen for a FormID is kept and later ones
                    // are dropped, comparing case-sensitively.
                    foreach (var item in lstConvertBills.ToList())
                    {
                        string str = item.FormID;
                        if (!listOAFormIDs.Contains(str))
                        {
                            listOAFormIDs.Add(str);
                        }
                        else
                        {
                            lstConvertBills.Remove(item);
                        }
                    }

                    // Keys are upper-cased so that, for example, PRD_PickMtrl matches PRD_PICKMTRL
                    // in arrFormID.
                    Dictionary<string, ConvertBillElement> dicFormIDs = lstConvertBills.ToDictionary(x => x.FormID.ToUpper(), y => y);

                    ConvertBillElement tempFormID = null;

                    // The list is rebuilt from the dictionary: with targets PRD_INSTOCK, X_BILL,
                    // PRD_PICKMTRL the result is PRD_PICKMTRL, PRD_INSTOCK, then X_BILL.
                    lstConvertBills.Clear();

                    for (int i = 0; i < arrFormID.Length; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(arrFormID[i]) && dicFormIDs.TryGetValue(arrFormID[i], out tempFormID))
                        {
                            lstConvertBills.Add(tempFormID);

                            // Removing the matched key leaves only unlisted targets in the
                            // dictionary for the append below.
                            dicFormIDs.Remove(arrFormID[i]);
                        }
                    }

                    //如果字典中还含有其它FormID数据则补加到集合后面,排序功能可选
                    if (dicFormIDs.Count() > 0)
                    {
                        lstConvertBills.AddRange(dicFormIDs.Values);
                    }
                }

                if (listFeedRelationbill == null)
                {
                    return;
                }

                // 构造源单与目标单转换关系

                List<long> tragetLinkId = new List<long>();

                //是否按主表传ID生成单据
                bool bSelectByBillId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetUserParam<bool>(this.View, "SelectByBillId", false);

                //单据单据体标识
                string sElementKey = "FTreeEntity";

                //获取选中的行ID
                bool bEntryKey = GetSelectRowsKeyOrList(e.SelectedRows, sElementKey, bSelectByBillId, out tragetLinkId);

                // Material list entry ids belonging to the selected orders; they are the source
                // ids of every PRD_PPBOM relation registered below.
                List<long> sourceLinkId = PPBOGaldeRoHelper.GetPPBOMEntryIdesByMOEntryID(base.Context, tragetLinkId, bEntryKey);
                // Inbound entries created from the selected orders become the source of the
                // return-from-inbound target.
                if (e.ConvertOperation == FormOperationEnum.BatchPush)
                {
                    List<Int64> FEntryIds = new List<long>();
                    var queryParam = new QueryBuilderParemeter()
                    {
                        FormId = "PRD_INSTOCK",
                        SelectItems = SelectorItemInfo.CreateItems($"FEntity_FEntryId"),
                    };
                    //关联条件
                    queryParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",
                        ScourceKey = bEntryKey ? "FMOENTRYID" : "FMOID",
                        TableName = $"table(fn_StrSplit(@id,',',1))",
                        TableNameAs = "ts"
                    });
                    // The distinct selected ids go in as one integer-table parameter, split by
                    // fn_StrSplit and joined on FMOENTRYID when they are entry ids, or on FMOID
                    // when they are order header ids.
                    var parameters = new List<SqlParam>()
                    {
                      new SqlParam("@id",KDDbType.udt_inttable,tragetLinkId.Distinct().ToArray())
                    };

                    var instockIDs = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryParam, parameters);

                    if (!ListUtils.IsEmpty(instockIDs))
                    {
                        // ConvertTo is given 0 as the fallback value for each entry id.
                        FEntryIds.AddRange(
                            instockIDs.Select(x => OtherExtend.ConvertTo(x["FEntity_FEntryId"], 0L))
                            );
                    }

                    // Source ids are the inbound entry ids and target ids the selected order ids,
                    // both as strings; with no matching inbound entries the source list is empty.
                    e.AddReplaceRelation("PRD_INSTOCK", "PRD_RetStock", FEntryIds.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                }

                listFeedRelationbill.Where(o => !lstConvertBills.Any(b => b.FormID.Equals(o.FormID))).ToList().ForEach(o =>
                {
                    // Feed targets whose FormID is no longer offered are linked to material list
                    // lines here; the final loop links the kept feed targets, so each relation is
                    // added once.
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID, sourceLinkId.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                });

                // Only one source is linked to the inbound target, chosen in the order production
                // reports, operation reports, operation transfers; if the selected orders have
                // both reports and transfers, only the reports are linked.
                if (e.ConvertOperation == FormOperationEnum.BatchPush)//批量下推
                {
                    //工序汇报、汇报单 转移入库单
                    //优先级1、汇报单-》完工入库单 2、工序汇报-》完工入库单

                    List<long> reportIds = new List<long>();//入库关联工序移转 单

                    // Finds distinct operation transfer headers that appear as source (FSRCINTERID
                    // with FSRCBILLTYPE SFC_OperationTransfer) on inbound entries tied to the
                    // selected order ids.
                    var queryParam = new QueryBuilderParemeter()
                    {
                        FormId = "SFC_OperationTransfer",
                        SelectItems = SelectorItemInfo.CreateItems($"FID"),
                        IsDistincted = true,
                        FilterClauseWihtKey = "TISE.FSRCBILLTYPE = 'SFC_OperationTransfer'"
                    };
                    //关联条件
                    queryParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",
                        ScourceKey = bEntryKey ? "FMOENTRYID" : "FMOID",
                        TableName = $"table(fn_StrSplit(@FID,',',1))",
                        TableNameAs = "TT1"
                    });
                    // Joins inbound entries whose source header id equals the transfer FID; the
                    // filter clause refers to this TISE alias.
                    queryParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FSRCINTERID",
                        ScourceKey = "FID",
                        TableName = $"T_PRD_INSTOCKENTRY",
                        TableNameAs = "TISE"
                    });
                    var parameters = new List<SqlParam>()
                    {
                      new SqlParam("@FID",KDDbType.udt_inttable,tragetLinkId.Distinct().ToArray())
                    };

                    var instockIds = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryParam, parameters);


                    // Both lookups take the same ids and flag, so they read entry or header ids
                    // the same way as the query above.
                    var morptIds = MoRptServiceHelper.GetMoRptEntryIdsByMoEntryId(base.Context, tragetLinkId, bEntryKey);
                    var sfcoptrptIds = OperationReportServiceHelper.GetOptRptEntryIdsByMOEntryID(base.Context, tragetLinkId, bEntryKey);

                    if (morptIds.Count() > 0)//汇报单
                    {
                        e.AddReplaceRelation("PRD_MORPT", "PRD_INSTOCK", morptIds.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                    }
                    else if (sfcoptrptIds.Count() > 0)//工序汇报
                    {
                        e.AddReplaceRelation("SFC_OperationReport", "PRD_INSTOCK", sfcoptrptIds.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                    }
                    else if (!ListUtils.IsEmpty(instockIds))//工序移转单
                    {
                        // Transfer ids are de-duplicated again after conversion to long.
                        reportIds.AddRange(instockIds.Select(x => OtherExtend.ConvertTo(x["FID"], 0L)).Distinct());
                        e.AddReplaceRelation("SFC_OperationTransfer", "PRD_INSTOCK", reportIds.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                    }


                }

                // Links the feed targets that remain offered, using the same source and target ids
                // as the earlier loop.
                lstConvertBills.Where(o => listFeedRelationbill.Contains(o)).ToList().ForEach(o =>
                {
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID, sourceLinkId.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                });

                //更新转换单据集合
                e.Bills = lstConvertBills;
            }
            // Batch create only removes the first BOM expansion target, matched
            // case-insensitively; other operations keep e.Bills as the base class left it.
            if (e.ConvertOperation == FormOperationEnum.BatchCreate)
            {
                lstConvertBills = e.Bills as List<ConvertBillElement>;
                if (lstConvertBills != null)
                {
                    if (lstConvertBills.FirstOrDefault(o => o.FormID.EqualsIgnoreCase("ENG_BomExpandBill")) != null)
                    {
                        lstConvertBills.Remove(lstConvertBills.FirstOrDefault(o => o.FormID.EqualsIgnoreCase("ENG_BomExpandBill")));
                    }
                    e.Bills = lstConvertBills;

                }
            }
        }

        /// <summary>
        /// 单据追踪事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            //调用基类方法
            base.OnShowTrackResult(e);

            // Only BatchPush is handled; other operations keep the base result.
            switch (e.TrackOperation)
            {
                case FormOperationEnum.BatchPush:
                    {
                        //判断当前下推是否是生产领料
                        if (StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_FeedMtrl") || StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_ReturnMtrl") || StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_INSTOCK"))
                        {
                            //获取当前追踪单据节点
                            BillTrack.BillNode billNode = e.TrackResult as BillTrack.BillNode;

                            // Takes the first relation whose target form matches; for PRD_INSTOCK
                            // that is whichever report, operation report or transfer relation
                            // OnShowConvertOpForm added.
                            ReplaceRelation replaceRelation = e.ReplaceRelations.Where(o => StringUtils.EqualsIgnoreCase(o.TargetFormId, e.TargetFormKey)).FirstOrDefault();
                            // Without a relation or link ids the base track result is kept.
                            if (ObjectUtils.IsNullOrEmpty(replaceRelation) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(replaceRelation.TargetLinkId))
                            {
                                return;
                            }
                            // Link ids were written as decimal strings, so Convert.ToInt64 parses
                            // them back; a non-numeric id throws FormatException.
                            List<long> tragetLinkId = replaceRelation.TargetLinkId.Select(o => Convert.ToInt64(o)).ToList();

                            List<long> MoEntryId = new List<long>();

                            // The same user parameter as in the push decides the id kind: when
                            // set, the link ids are order header FIDs and are expanded to entry
                            // ids, so one order FID with three lines yields three entry ids.
                            bool bSelectByBillId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetUserParam<bool>(this.View, "SelectByBillId", false);
                            if (bSelectByBillId)
                            {
                                var queryParam = new QueryBuilderParemeter()
                                {
                                    FormId = "PRD_MO",
                                    SelectItems = SelectorItemInfo.CreateItems($"FTreeEntity_FEntryId"),
                                };
                                //关联条件
                                queryParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                                {
                                    FieldName = "FID",
                                    ScourceKey = "FID",
                                    TableName = $"table(fn_StrSplit(@id,',',1))",
                                    TableNameAs = "ts"
                                });
                                var parameters = new List<SqlParam>()
                                {
                                    new SqlParam("@id",KDDbType.udt_inttable,tragetLinkId.Distinct().ToArray())
                                };

                                var objs = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryParam, parameters);
                                // An empty query result leaves MoEntryId empty, and it is still
                                // passed on for rewrapping.
                                if (!ListUtils.IsEmpty(objs))
                                {
                                    MoEntryId.AddRange(objs.Select(x => OtherExtend.ConvertTo(x["FTreeEntity_FEntryId"], 0L)));
                                }
                            }
                            else
                            {
                                // Otherwise the link ids are already order entry ids and are used
                                // directly.
                                MoEntryId.AddRange(tragetLinkId);
                            }
                            //针对结果进行重新包装
                            e.TrackResult = GetReplacedTrackResult(billNode, MoEntryId, "PRD_MO", e.TargetFormKey);
                        }
                        break;
                    }
            }
        }


        /// <summary>
        /// Exposes the DateGenerateType form parameter as text; ToString is called on the stored
        /// value, so a null value throws NullReferenceException.
        /// </summary>
        public string DateGenerationType
        {
            get
            {
                return this.Model.ParameterData["DateGenerateType"].ToString();
            }
        }


        private PermissionAuthResult authSynsResult
        {
            get; set;
        }

        private PermissionAuthResult authReleaseResult
        {
            get; set;
        }
    }
}
