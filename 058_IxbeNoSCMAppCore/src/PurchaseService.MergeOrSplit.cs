/*
 * Merges or splits purchase requisitions inside one transaction. It pushes the selected rows
 * through a conversion rule to build new bills and numbers them. The merge path cancels the source
 * bills and moves their upstream links onto the new entries. The split path marks the chosen
 * entries cancelled, retargets links, may close the source bill, then rewires business-flow
 * instance rows and deletes split link rows. A table-driven batch update for requisition headers
 * sits beside these. The transaction commits only when the last recorded operation result
 * succeeds, so any earlier failure rolls back every save.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{

    /// <summary>
    /// 采购-服务
    /// </summary>
    public partial class PurchaseService : IPurchaseService
    {
        #region 采购申请单的合并拆分
        /// <summary>
        /// 采购申请单的合并拆分
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rule"></param>
        /// <param name="bsInfo"></param>
        /// <param name="selectRows"></param>
        /// <param name="OpType">M-合并,S-拆分</param>
        /// <param name="tableName"></param>
        /// <param name="primaryKey"></param>
        /// <param name="documentStatus">(A:创建，B:审核中，C:已审核，D:重新审核)</param>
        /// <returns></returns>
        public PurReqMergeOrSplitResult MergeOrSplitBill(Context ctx,
            ConvertRuleElement rule,
            BusinessInfo bsInfo,
            Kingdee.BOS.Core.List.ListSelectedRowCollection selectRows, string OpType, string tableName = "", string primaryKey = "", string documentStatus = "")
        {
            // Holds the result of the most recent operation; each step overwrites it, and the
            // commit and the returned status both read only its final value.
            IOperationResult r = null;

            // The new bills built by the push; they are returned in ResultEntity whether or not
            // the transaction commits.
            DynamicObject[] upSerDataObjs = null;

            //加载事务增加异常回滚
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                IConvertService cs = ServiceHelper.GetService<IConvertService>();
                ISaveService save = ServiceHelper.GetService<ISaveService>();
                IDeleteService delete = ServiceHelper.GetService<IDeleteService>();
                #region 保存推式前转换得到的单据
                // Every target bill gets the bill type of the first selected row, so mixed bill
                // types among the selected rows are not kept.
                PushArgs pushArgs = new PushArgs(rule, selectRows.ToArray())
                {
                    //指定目标单据类型
                    TargetBillTypeId = selectRows[0].BillTypeID
                };
                // The conversion result's target entities are the unsaved new bills; everything
                // below edits these objects before saving them.
                ConvertOperationResult cResult = cs.Push(ctx, pushArgs, null, true);
                upSerDataObjs = cResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();

                IBusinessDataService sv = ServiceHelper.GetService<IBusinessDataService>();
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("CodeTime", 0);
                parameters.Add("UpdateMaxNum", 1);
                // Bill numbers are assigned by position: billNoResult[i] goes to upSerDataObjs[i],
                // so the service must return one number per object in the same order.
                List<BillNoInfo> billNoResult = sv.GetBillNo(ctx, bsInfo, upSerDataObjs, parameters, "");
                for (int i = 0; i < upSerDataObjs.Length; i++)
                {
                    upSerDataObjs[i]["BillNo"] = billNoResult[i].BillNo;
                }

                OperateOption option = OperateOption.Create();
                // The same option, carrying the IsReqSorM flag, is passed to the save, submit and
                // audit calls on the new bills.
                option.SetVariableValue("IsReqSorM", true);
                #endregion
                if (OpType == "M")
                {
                    #region 采购申请单合并
                    #region 作废被合并的单据
                    // In merge mode the selected rows' bill primary keys name the source bills to
                    // be cancelled.
                    string[] priKey = selectRows.GetPrimaryKeyValues();
                    ISetStatusService setSV = ServiceHelper.GetService<Kingdee.BOS.Contracts.ISetStatusService>();
                    IViewService viewService = ServiceHelper.GetService<Kingdee.BOS.Contracts.IViewService>();
                    var dyType = bsInfo.GetDynamicObjectType();
                    DynamicObject[] mergedDos = viewService.Load(ctx, priKey, dyType);
                    // Maps each source entry Id to that entry's own link rows, meaning its
                    // upstream links. Entries without link rows are left out, and a repeated entry
                    // Id would make Add throw.
                    Dictionary<long, DynamicObjectCollection> linkObjs = new Dictionary<long, DynamicObjectCollection>();
                    foreach (DynamicObject mergedDo in mergedDos)
                    {
                        // The flag is set on the loaded source bills and stored by the save
                        // further down.
                        mergedDo["IsMergeCancel"] = true;
                        var entrys = mergedDo["ReqEntry"] as DynamicObjectCollection;
                        if (entrys != null && entrys.Count > 0)
                        {
                            foreach (DynamicObject entry in entrys)
                            {
                                var linkEntrys = entry["FEntity_Link"] as DynamicObjectCollection;
                                if (linkEntrys != null && linkEntrys.Count > 0)
                                {
                                    linkObjs.Add(Convert.ToInt64(entry["Id"]), linkEntrys);
                                }
                            }
                        }
                    }
                    // For each new entry, the link rows made by the push point at the source
                    // requisition entries. They are swapped for the upstream links those source
                    // entries carried, so the merged entry traces back past the bills being
                    // cancelled.
                    foreach (DynamicObject dobj in upSerDataObjs)
                    {
                        var entrys = dobj["ReqEntry"] as DynamicObjectCollection;
                        if (entrys != null && entrys.Count > 0)
                        {
                            foreach (DynamicObject entry in entrys)
                            {
                                var linkEntrys = entry["FEntity_Link"] as DynamicObjectCollection;
                                // Collects the distinct source entry ids before the link rows are
                                // cleared. Example: links with SId 11, 11 and 21 give ids {11,
                                // 21}, and SrcReqMergeEntryIds becomes "11,21".
                                long[] entryId = linkEntrys.Select(p => Convert.ToInt64(p["SId"])).Distinct().ToArray();
                                #region 补充拉式单据关联分录链接
                                // 关联合并的单据
                                entry["SrcReqMergeEntryIds"] = String.Join(",", linkEntrys.Select(p => Convert.ToString(p["SId"])).Distinct().ToArray());
                                // Clearing first means that if no listed source entry had upstream
                                // links, the new entry ends with no link rows at all.
                                linkEntrys.Clear();
                                foreach (long sid in entryId)
                                {
                                    // Ids that are not in the map were source entries without
                                    // upstream links, so they contribute nothing.
                                    if (linkObjs.ContainsKey(sid))
                                    {
                                        var newLinkEntrys = linkObjs[sid];
                                        foreach (DynamicObject linkEntry in newLinkEntrys)
                                        {
                                            // A fresh row is built from the collection's own item
                                            // type with each field copied across, instead of
                                            // adding the source entry's row object to this
                                            // collection.
                                            DynamicObject newEntry = new DynamicObject(linkEntrys.DynamicCollectionItemPropertyType);

                                            newEntry["FlowId"] = linkEntry["FlowId"];
                                            newEntry["FlowLineId"] = linkEntry["FlowLineId"];
                                            newEntry["RuleId"] = linkEntry["RuleId"];
                                            newEntry["STableId"] = linkEntry["STableId"];
                                            newEntry["STableName"] = linkEntry["STableName"];
                                            newEntry["SBillId"] = linkEntry["SBillId"];
                                            newEntry["SId"] = linkEntry["SId"];
                                            newEntry["FBaseUnitQtyOld"] = linkEntry["FBaseUnitQtyOld"];
                                            newEntry["FBaseUnitQty"] = linkEntry["FBaseUnitQty"];
                                            newEntry["FLnkTrackerId"] = linkEntry["FLnkTrackerId"];
                                            newEntry["FLnkSState"] = linkEntry["FLnkSState"];
                                            newEntry["FLnkAmount"] = linkEntry["FLnkAmount"];
                                            newEntry["FLINKTrackerId"] = linkEntry["FLINKTrackerId"];
                                            newEntry["FLINKSState"] = linkEntry["FLINKSState"];
                                            newEntry["FLINKAmount"] = linkEntry["FLINKAmount"];

                                            linkEntrys.Add(newEntry);

                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    // Stores the IsMergeCancel flag on the source bills. This call's result is not
                    // kept; only the status change below decides whether the new bills are saved.
                    save.Save(ctx, mergedDos);

                    // Each selected bill id is paired with an empty string for SetBillStatus,
                    // which then runs the "Cancel" operation on all of them.
                    List<KeyValuePair<object, object>> list = new List<KeyValuePair<object, object>>();
                    foreach (string id in priKey)
                    {
                        list.Add(new KeyValuePair<object, object>(id, String.Empty));
                    }
                    r = setSV.SetBillStatus(ctx, bsInfo, list, null, "Cancel");
                    #endregion

                    #region 合并相关处理

                    // The new merged bills are saved only after the source bills were cancelled
                    // successfully.
                    if (r.IsSuccess)
                    {
                        r = save.Save(ctx, bsInfo, upSerDataObjs, option);
                    }

                    // 已审核状态时自动提交并审核
                    if (documentStatus == "C" && r.IsSuccess)
                    {
                        // When documentStatus is "C", the saved new bills are submitted and then
                        // audited, and each step runs only if the previous one succeeded. Other
                        // values leave them in their saved state.
                        object[] dyIds = this.GetDynamicObjectIds(upSerDataObjs);

                        ISubmitService submitService = ServiceHelper.GetService<ISubmitService>();
                        r = submitService.Submit(ctx, bsInfo, dyIds, "Submit", option);

                        if (r.IsSuccess)
                        {
                            IAuditService auditService = ServiceHelper.GetService<IAuditService>();
                            r = auditService.Audit(ctx, bsInfo, dyIds, option);
                        }
                    }
                    #endregion
                }
                #endregion
                #region 采购申请单拆分
                else if (OpType == "S")
                {
                    #region 作废被拆分的单据分录

                    IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
                    // (BJ-3084029)修复多行拆分时消失的问题.
                    List<string> priKey = selectRows.Select(p => p.EntryPrimaryKeyValue).ToList();
                    // Split works on entry keys for the cancel check and on bill keys to reload
                    // the source bill. Only the first reloaded bill and the first new bill are
                    // used below, so the split assumes a single source bill.
                    string[] listId = selectRows.Select(p => p.PrimaryKeyValue).ToArray();
                    DynamicObject[] oldUpSerDataObjs = ResortPurRequisitionEntryRow(ctx, listId);
                    DynamicObjectCollection upReqEntry = oldUpSerDataObjs[0]["ReqEntry"] as DynamicObjectCollection;
                    DynamicObjectCollection upSerReqEntry = upSerDataObjs[0]["ReqEntry"] as DynamicObjectCollection;
                    foreach (DynamicObject entry in upReqEntry)
                    {
                        // Only the entries the user selected are marked split-cancelled and get
                        // MRP close status "B"; other entries of the source bill are left
                        // unchanged.
                        if (priKey.Contains(Convert.ToString(entry["Id"])))
                        {
                            entry["IsSplitCancel"] = true;
                            entry["MRPCloseStatus"] = "B";
                            foreach (DynamicObject upSerDataEntry in upSerReqEntry)
                            {
                                var linkEntrys = upSerDataEntry["FEntity_link"] as DynamicObjectCollection;
                                // A new entry belongs to this source entry when the SID of its
                                // first link row equals the source entry Id. Example: source entry
                                // 5 matches new entries whose first link has SID 5.
                                if (linkEntrys != null && linkEntrys.Count() > 0 && Convert.ToInt32(entry["Id"]) == Convert.ToInt32(linkEntrys[0]["SID"]))
                                {
                                    // The new entry inherits the source entry's source bill type
                                    // and number and records the entry it was split from.
                                    upSerDataEntry["SrcBillTypeId"] = entry["SrcBillTypeId"];
                                    upSerDataEntry["SrcBillNo"] = entry["SrcBillNo"];
                                    // 关联
                                    upSerDataEntry["SrcReqSplitEntryId"] = Convert.ToInt32(entry["Id"]);

                                    var splitEntrys = entry["FEntity_link"] as DynamicObjectCollection;
                                    if (splitEntrys == null || splitEntrys.Count() == 0)
                                    {
                                        // 无法推导, 则清空关联
                                        linkEntrys.Clear();
                                    }
                                    else
                                    {
                                        // Only the first link row is overwritten, with the source
                                        // entry's first upstream link. The new entry then points
                                        // to what the split entry came from, not to the split
                                        // entry itself.
                                        linkEntrys[0]["FlowId"] = splitEntrys[0]["FlowId"];
                                        linkEntrys[0]["FlowLineId"] = splitEntrys[0]["FlowLineId"];
                                        linkEntrys[0]["RuleId"] = splitEntrys[0]["RuleId"];
                                        linkEntrys[0]["STableId"] = splitEntrys[0]["STableId"];
                                        linkEntrys[0]["STableName"] = splitEntrys[0]["STableName"];
                                        linkEntrys[0]["SBillId"] = splitEntrys[0]["SBillId"];
                                        linkEntrys[0]["SId"] = splitEntrys[0]["SId"];
                                        linkEntrys[0]["FBaseUnitQtyOld"] = splitEntrys[0]["FBaseUnitQtyOld"];
                                        linkEntrys[0]["FBaseUnitQty"] = splitEntrys[0]["FBaseUnitQty"];
                                        linkEntrys[0]["FLnkTrackerId"] = splitEntrys[0]["FLnkTrackerId"];
                                        linkEntrys[0]["FLnkSState"] = splitEntrys[0]["FLnkSState"];
                                        linkEntrys[0]["FLnkAmount"] = splitEntrys[0]["FLnkAmount"];
                                        linkEntrys[0]["FLINKTrackerId"] = splitEntrys[0]["FLINKTrackerId"];
                                        linkEntrys[0]["FLINKSState"] = splitEntrys[0]["FLINKSState"];
                                        linkEntrys[0]["FLINKAmount"] = splitEntrys[0]["FLINKAmount"];

                                    }
                                }
                            }

                        }
                    }

                    #endregion
                    #region 拆分相关处理
                    // Saves the new split bills first; the source bill with its cancel flags is
                    // saved later.
                    r = save.Save(ctx, bsInfo, upSerDataObjs, option);

                    // 已审核状态时自动提交并审核
                    if (documentStatus == "C" && r.IsSuccess)
                    {
                        // Same submit-then-audit chain as the merge path, run only when
                        // documentStatus is "C" and the save succeeded.
                        object[] dyIds = this.GetDynamicObjectIds(upSerDataObjs);

                        ISubmitService submitService = ServiceHelper.GetService<ISubmitService>();
                        r = submitService.Submit(ctx, bsInfo, dyIds, "Submit", option);

                        if (r.IsSuccess)
                        {
                            IAuditService auditService = ServiceHelper.GetService<IAuditService>();
                            r = auditService.Audit(ctx, bsInfo, dyIds, option);
                        }
                    }
                    // 关闭状态(所有行都拆分或已跟进过)
                    if (r.IsSuccess)
                    {
                        // The header close check runs only for bills in status "C". Bills in other
                        // statuses skip it but are still saved below.
                        if (documentStatus == "C")
                        {
                            bool allRowsClosed = true;
                            // The source bill closes only when every entry is split-cancelled or
                            // has MRP close status "B". Example: with entries 1, 2 and 3,
                            // splitting 1 and 2 leaves 3 open, so the bill stays open; splitting
                            // all three closes it.
                            foreach (DynamicObject entry in upReqEntry)
                            {
                                // 只要有一行没有作废则不会关闭
                                if (!Convert.ToBoolean(entry["IsSplitCancel"]) && Convert.ToString(entry["MRPCloseStatus"]) != "B")
                                {
                                    allRowsClosed = false;
                                    break;
                                }
                            }
                            if (allRowsClosed)
                            {
                                // Closing records status "B", the current user as closer and the
                                // server time as close date.
                                oldUpSerDataObjs[0]["CloseStatus"] = "B";
                                oldUpSerDataObjs[0]["CloserId_Id"] = ctx.UserId;
                                oldUpSerDataObjs[0]["CloseDate"] = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                            }
                        }
                        // Saves the source bill with its cancel flags and any close fields. This
                        // result replaces r and so decides the commit, while the two calls below
                        // run whatever it returns.
                        r = save.Save(ctx, bsInfo, oldUpSerDataObjs, option);
                        // 参考源码: ErpRelationServiceHelper.DispatchRelation2
                        #region 更新实例数据,以便可以来源追溯
                        long[] prKeyIds = selectRows.GetEntryPrimaryKeyValues().Select(p => Convert.ToInt64(p)).ToArray();
                        // Both calls receive the selected entry ids, so the instance rewiring
                        // matches on target entry ids and the link delete matches on source entry
                        // ids.
                        UpdateBfInstanceEntry(ctx, prKeyIds, OpType);
                        // (BJ-4618495) 拆分合并后重新审批，LK数据冗余
                        DeletePurReqEntryLK(ctx, prKeyIds, OpType);
                        #endregion
                    }
                    #endregion
                }
                #endregion
                // Without Complete, disposing the scope rolls back every save, status change and
                // batch SQL done above.
                if (r.IsSuccess)
                {
                    transactionScope.Complete();
                }
            }
            #region 返回处理结果
            // Built after the scope has closed, so it shows the final r even when the transaction
            // was rolled back.
            PurReqMergeOrSplitResult mergeOrSplitResult = new PurReqMergeOrSplitResult();
            mergeOrSplitResult.IsSuccess = r.IsSuccess;
            // Messages from operation results and validation errors are joined in that order with
            // no separator between them.
            foreach (var item in r.OperateResult)
            {
                mergeOrSplitResult.ErrorMsg += item.Message;
            }
            foreach (var item in r.ValidationErrors)
            {
                mergeOrSplitResult.ErrorMsg += item.Message;
            }

            mergeOrSplitResult.ResultEntity = upSerDataObjs;
            #endregion
            return mergeOrSplitResult;
        }

        /// <summary>
        /// 采购申请单的合并拆分
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rule"></param>
        /// <param name="bsInfo"></param>
        /// <param name="selectRows"></param>
        /// <param name="OpType"></param>
        /// <param name="tableName"></param>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public PurReqMergeOrSplitResult MergeOrSplitBill(Context ctx, ConvertRuleElement rule, BusinessInfo bsInfo, ListSelectedRowCollection selectRows, string OpType, string tableName = "", string primaryKey = "")
        {
            // Passes an empty documentStatus, so this overload never submits, audits or closes the
            // source bill.
            return MergeOrSplitBill(ctx, rule, bsInfo, selectRows, OpType, tableName, primaryKey, string.Empty);
        }

        #region 相关私有辅助方法
        /// <summary> 
        /// 批量更新采购申请单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="primaryKeyValues"></param>
        private void UpdatePurRequisition(Context ctx, long[] primaryKeyValues)
        {
            #region 批量更新
            // Builds a parameter table holding one row per requisition id, all with the same
            // merge-cancel and cancel-status values.
            DataTable sqlTable = new DataTable();
            sqlTable.Columns.Add("FID");
            sqlTable.Columns.Add("FISMERGECANCEL");
            sqlTable.Columns.Add("FCANCELSTATUS");

            foreach (long item in primaryKeyValues)
            {
                DataRow newRow = sqlTable.NewRow();

                newRow["FID"] = item;
                newRow["FISMERGECANCEL"] = "1";
                newRow["FCANCELSTATUS"] = "B";
                sqlTable.Rows.Add(newRow);
            }
            // An empty id array builds no rows, and no SQL is issued.
            if (sqlTable.Rows.Count > 0)
            {
                Kingdee.BOS.BatchSqlParam sqlParam = new BatchSqlParam("T_PUR_Requisition", sqlTable);

                // Each data table column is mapped to the column it sets, and FID becomes the row
                // match key.
                sqlParam.AddSetExpression("FISMERGECANCEL", KDDbType.String, "FISMERGECANCEL");
                sqlParam.AddSetExpression("FCANCELSTATUS", KDDbType.String, "FCancelStatus");
                sqlParam.AddWhereExpression("FID", KDDbType.Int64, "FID");
                //只更新创建和重新审核状态的单据
                string whereExpr = " (FDocumentStatus = 'A' or FDocumentStatus = 'D')  ";
                // The extra WHERE limits the update to bills in status A or D, so other bills in
                // the id list are skipped without error.
                DBUtils.BatchUpdate(ctx, sqlParam, whereExpr);
            }
            #endregion
        }
        /// <summary>
        /// 删除采购申请单拉式关系数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="primaryKeyValues"></param>
        /// <param name="OpType"></param>
        private void DeletePurReqEntryLK(Context ctx, long[] primaryKeyValues, string OpType)
        {
            #region 批量更新
            // Unlike the update above, this batch delete is issued even when the id array is
            // empty.
            DataTable sqlTable = new DataTable();
            sqlTable.Columns.Add("FID");
            foreach (long item in primaryKeyValues)
            {
                DataRow newRow = sqlTable.NewRow();
                newRow["FID"] = item;
                sqlTable.Rows.Add(newRow);
            }

            BatchSqlParam sqlParam = new BatchSqlParam("T_PUR_REQENTRY_LK", sqlTable);
            // Merge mode matches the ids against the link rows' source bill id and rule
            // 'PUR_Requisition-Merge'. Split mode matches them against the source entry id and
            // rule 'PUR_Requisition-Split'.
            if (OpType == "M")
            {
                sqlParam.AddWhereExpression("FID", KDDbType.String, "FSBILLID");
                DBUtils.BatchDelete(ctx, sqlParam, " FRULEID = 'PUR_Requisition-Merge' ");
            }
            else
            {
                sqlParam.AddWhereExpression("FID", KDDbType.String, "FSID");
                DBUtils.BatchDelete(ctx, sqlParam, " FRULEID = 'PUR_Requisition-Split' ");
            }
            #endregion
        }

        /// <summary>
        /// 批量更新实例信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="primaryKeyValues"></param>
        private void UpdateBfInstanceEntry(Context ctx, long[] primaryKeyValues, string OpType)
        {
            // The session scope covers the business-flow read and the session temp tables it
            // creates, which are dropped at the end.
            using (new SessionScope())
            {
                // Reads instance data for these PUR_Requisition FEntity ids, history included; the
                // result names the temp tables the query below reads.
                var args = new ReadInstDatasWithHisArgs("PUR_Requisition", "FEntity", primaryKeyValues);
                IBusinessFlowDataService bfService = ServiceHelper.GetService<IBusinessFlowDataService>();
                // Placeholders: {0} is the instance-entry temp table, {1} an optional join, {2}
                // the id count for the cardinality hint, and {3} the column matched against the
                // split id list.
                var hisresult = bfService.LoadInstDatasWithHis(ctx, args);//读取业务流实例数据

                // 返回实例数据
                string sql = @" SELECT b.FINSTANCEID,b.FTID,b.FTTABLENAME,b.FLINEID, b.FSTABLENAME, b.FSID, b.FFIRSTNODE
FROM {0} b {1}
INNER JOIN (select /*+ cardinality(tmp {2})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) tm1 on tm1.fid={3} 
WHERE b.FTTABLENAME = 'T_PUR_ReqEntry' ";

                // Collects each matching instance row's target and source identifiers so they can
                // feed the batch update below.
                DataTable outTable = new DataTable();
                outTable.Columns.Add("FINSTANCEID");
                outTable.Columns.Add("FTID");
                outTable.Columns.Add("FTTABLENAME");
                outTable.Columns.Add("FLINEID");
                outTable.Columns.Add("FSTABLENAME");
                outTable.Columns.Add("FSID");
                outTable.Columns.Add("FFIRSTNODE");

                string sqlStr = null;
                if (OpType == "M")
                {
                    // In merge mode the ids are bill ids, so target entries are joined to
                    // t_pur_reqentry and matched on the bill FID. Split mode matches the ids
                    // directly on the target entry id.
                    sqlStr = string.Format(sql, hisresult.TmpTableEntry, "INNER JOIN t_pur_reqentry c ON b.ftid = c.FENTRYID", primaryKeyValues.Length, "c.FID");
                }
                else
                {
                    // 拆分时无法关联时无法关联t_pur_reqentry表了
                    sqlStr = string.Format(sql, hisresult.TmpTableEntry, "", primaryKeyValues.Length, "b.FTID");
                }
                // The id array is passed as a table-type parameter to the @FID placeholder that
                // fn_StrSplit consumes.
                SqlParam param = new SqlParam("@FID", KDDbType.enum_sqlparam_table, primaryKeyValues);
                using (var reader = DBUtils.ExecuteReader(ctx, sqlStr, param))
                {
                    while (reader.Read())
                    {
                        var row = outTable.NewRow();

                        row["FINSTANCEID"] = reader["FINSTANCEID"];
                        row["FTID"] = reader["FTID"];
                        row["FTTABLENAME"] = reader["FTTABLENAME"];
                        row["FLINEID"] = reader["FLINEID"];
                        row["FSTABLENAME"] = reader["FSTABLENAME"];
                        row["FSID"] = reader["FSID"];
                        row["FFIRSTNODE"] = reader["FFIRSTNODE"];

                        outTable.Rows.Add(row);
                    }
                }

                // Nothing is updated when the query returned no rows, but the temp tables are
                // still dropped below.
                if (outTable.Rows.Count > 0)
                {
                    // The alias "a" lets the extra WHERE text below refer to t_bf_InstanceEntry
                    // columns.
                    BatchSqlParam sqlParam = new BatchSqlParam("t_bf_InstanceEntry", outTable);
                    // 参考源码: ErpRelationServiceHelper.SaveRelationToBF
                    sqlParam.TableAliases = "a";

                    // Matching instance entries take over the read row's line id, source table,
                    // source id and first-node flag.
                    sqlParam.AddSetExpression("FLINEID", KDDbType.Int64, "FLINEID");
                    sqlParam.AddSetExpression("FSTABLENAME", KDDbType.String, "FSTABLENAME");
                    sqlParam.AddSetExpression("FSID", KDDbType.Int64, "FSID");
                    sqlParam.AddSetExpression("FFIRSTNODE", KDDbType.String, "FFIRSTNODE");

                    // Matching is on the same instance, with FTID paired to FSID and FTTABLENAME
                    // paired to FSTABLENAME. Instance rows that used the read row's target entry
                    // as their source inherit that row's own source instead.
                    sqlParam.AddWhereExpression("FINSTANCEID", KDDbType.String, "FINSTANCEID");
                    sqlParam.AddWhereExpression("FTID", KDDbType.Int64, "FSID");
                    sqlParam.AddWhereExpression("FTTABLENAME", KDDbType.String, "FSTABLENAME");

                    // Restricts the update to requisition-to-requisition links, so links from
                    // other tables are left alone.
                    string whereExpr = "a.FTTABLENAME = 'T_PUR_ReqEntry' AND a.FSTABLENAME = 'T_PUR_ReqEntry' ";
                    DBUtils.BatchUpdate(ctx, sqlParam, whereExpr);
                }
                // 销毁临时表
                DBUtils.DropSessionTemplateTable(ctx, hisresult.TmpTableMasterIds);
                // Each of the four temp tables named by the read result is dropped explicitly
                // before the session scope ends.
                DBUtils.DropSessionTemplateTable(ctx, hisresult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, hisresult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, hisresult.TmpTableAmount);
            }
        }
        #endregion

        #endregion
    }
}
