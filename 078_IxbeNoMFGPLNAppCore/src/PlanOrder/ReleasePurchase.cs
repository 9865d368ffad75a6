/*
 * Turns released plan orders into purchase requisitions. ConvertTarget selects each plan order,
 * pushes the selection through the configured conversion rule to the requisition form, and splits
 * requisitions that exceed the configured entry limit. It then fills in a missing status,
 * currency, department and applicant, and marks every entry as plan-confirmed. AfterReleaseAction
 * receives the successfully released entities, submits and audits them unless the purchase status
 * option is "A", and then, when reservation is enabled, moves reservation links from the plan
 * orders to the new requisition entries. Department and purchaser lookups are cached per call,
 * keyed by the ids joined with "|".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.SCM;
using IxbeNo.MFG.Common.BusinessEntity.SCM.Requisition;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>
    /// 计划订单投放采购申请
    /// </summary>
    public class ReleasePurchase : AbstractBaseRelease
    {
        #region AbstractBaseRelease 虚方法实现

        /// <summary>
        /// 目标单据一个单据FormId
        /// </summary>
        protected override string TargetFormId => "PUR_Requisition";

        /// <summary>
        /// 投放转换规则转换
        /// </summary>
        /// <param name="releaseItems">投放项集合</param>
        /// <returns></returns>
        protected override IEnumerable<DynamicObject> ConvertTarget(IEnumerable<DynamicObject> releaseItems)
        {
            #region 检测投放转换规则

            // Only the first rule found from this form to PUR_Requisition is used. When none is
            // found, the check further down throws before anything is pushed.
            var convertRule = GetConvertRuleByFormId(FormId, "PUR_Requisition").FirstOrDefault();

            #endregion

            #region 构造选中的行

            var listSelectedRows = new List<ListSelectedRow>();
            // Each release item becomes one selected row keyed by its Id, with entry id "0", row
            // index 0 and the plan order entity key.
            releaseItems.ToList().ForEach(row =>
            {
                var sbillId = row["Id"].ToString();
                var entryId = "0";
                string entityKey = "PLN_PLANORDER";
                ListSelectedRow item = new ListSelectedRow(sbillId, entryId, 0, entityKey);
                listSelectedRows.Add(item);
            });

            #endregion

            #region 构造下推参数

            // The rule is checked only after the rows are built. Both checks throw a
            // KDBusinessException whose key is a fresh sequential GUID.
            if (convertRule.IsNullOrEmpty())
            {
                var guid = SequentialGuid.NewGuid();
                throw new KDBusinessException(guid.ToString(), ResManager.LoadKDString("转换规则未启用，请检查IDE中的配置！", "015094000012363", SubSystemType.MFG));
            }

            if (listSelectedRows.IsEmpty())
            {
                var guid = SequentialGuid.NewGuid();
                throw new KDBusinessException(guid.ToString(), ResManager.LoadKDString("未获取到需要投放的数据！", "015094000012364", SubSystemType.MFG));
            }

            var pushArgs = new PushArgs(convertRule, listSelectedRows.ToArray());
            // The bill type of the generated requisitions comes from the release option, not from
            // the rule.
            pushArgs.TargetBillTypeId = ReleaseOption.PurchaseBillType;

            var option = OperateOption.Create();
            option.SetVariableValue("ValidatePermission", true);
            var pushResult = AppServiceContext.ConvertService.Push(this._context, pushArgs, option, true);
            // Only the data entities of the push result are kept. Splitting happens before the
            // defaults are set, so every split bill gets its own defaults.
            var targetEntites = pushResult.TargetDataEntities.Select(e => e.DataEntity);
            var outputData = this.SplitBill(targetEntites);
            //TargetItem 设置默认值
            this.SetTargetDefaultValue(outputData);
            return outputData;

            #endregion
        }

        /// <summary>
        /// 校验【目标单单据】中有【目标单据体】有效行
        /// </summary>
        protected override void AddReleaseItemValidation()
        {
            base.AddReleaseItemValidation();
        }

        /// <summary>
        /// 投放后续操作
        /// </summary>
        /// <param name="sucessDataEntity">投放成功的数据实体的集合</param>
        protected override void AfterReleaseAction(IEnumerable<DynamicObject> sucessDataEntity)
        {
            // With nothing released, submit, audit, the reservation transfer and the base
            // follow-up are all skipped.
            if (sucessDataEntity.IsEmpty())
            {
                return;
            }
            //审核目标单据
            SubmitAuditTargetBill(sucessDataEntity);
            //预留关系源头转移
            ReserveLinkChangeParent(sucessDataEntity);
            // The base follow-up runs last, after the bills are submitted and audited and the
            // reservation links are moved.
            base.AfterReleaseAction(sucessDataEntity);
        }

        /// <summary>
        /// 提交审核目标单据
        /// </summary>
        private void SubmitAuditTargetBill(IEnumerable<DynamicObject> releaseItems)
        {
            // With the purchase status option "A", bills are left unsubmitted; any other value
            // makes the code submit them and then audit them.
            if (this.ReleaseOption.PurchaseStatus.Equals("A"))
            {
                return;
            }
            var targetFormMetedata = GetFormMetadataByFormId(this.TargetFormId);
            List<object> pkIds = new List<object>();
            List<KeyValuePair<object, object>> pkEntryIds = new List<KeyValuePair<object, object>>();
            // Each entity is cast only to read its Id. The id goes into pkIds for the submit call
            // and, paired with an empty string, into pkEntryIds for the audit call.
            releaseItems.ToList().ForEach(e =>
            {
                pkIds.Add(((PlanOrderBillView)e).Id); //单据主键
                pkEntryIds.Add(new KeyValuePair<object, object>(((PlanOrderBillView)e).Id, "")); // 单据主键，null则为单据的操作
            });
            var option = OperateOption.Create();
            //提交目标单据
            AppServiceContext.SubmitService.Submit(this._context, targetFormMetedata.BusinessInfo, pkIds.ToArray(), "Submit", option);

            //审核目标单据
            List<object> entrys = new List<object>();
            entrys.Add("1");
            entrys.Add("");
            var setStatusResult = AppServiceContext.SetStatusService.SetBillStatus(this._context, targetFormMetedata.BusinessInfo, pkEntryIds, entrys, "Audit", option);
        }

        /// <summary>
        /// 重写GetTargetBillNo获取单号和行号  
        /// </summary>
        /// <param name="sourceBillId"></param>
        /// <param name="targetItems"></param>
        /// <returns></returns>
        protected override string GetTargetBillNo(string sourceBillId, IEnumerable<DynamicObject> targetItems)
        {
            // Returns "billNo,seq" for the first requisition entry linked to sourceBillId. For
            // example, source "1001" linked from entry Seq 3 of bill "PR01" gives "PR01,3". With
            // no match the result is ",0".
            string billno = string.Empty;
            string seq = "0";
            foreach (DynamicObject dynamicObject in targetItems) 
            {
                DynamicObjectCollection dyn_ReqEntry = dynamicObject["ReqEntry"] as DynamicObjectCollection;
                DynamicObject reqEntryDyn = null;
                // Stops at the first entry whose link rows contain the source id. The outer loop
                // then stops at the first bill that had such an entry.
                foreach (DynamicObject reqEntryRow in dyn_ReqEntry)
                {
                    DynamicObjectCollection entry_Link = reqEntryRow["FEntity_Link"] as DynamicObjectCollection;
                    // SBillId is compared as text, so it must match the string form of the source
                    // id exactly.
                    if (!ListUtils.IsEmpty(entry_Link) && entry_Link.Any(p => p["SBillId"].ToString().Equals(sourceBillId)))
                    {
                        reqEntryDyn = reqEntryRow;
                        break;
                    }
                }
                if(reqEntryDyn != null)
                {
                    seq = reqEntryDyn["Seq"].ToString();
                    billno = dynamicObject["BillNo"].ToString();
                    break;
                }
            }
            return billno + "," + seq;
        }

        /// <summary>
        /// 对应转换目标单据默认值
        /// </summary>
        /// <param name="releaseItems"></param>
        private void SetTargetDefaultValue(IEnumerable<DynamicObject> releaseItems)
        {
            #region 设置缓存

            // The caches live only for this call. The department cache is keyed "dept|org" and the
            // purchaser cache "purchaser|dept|org".
            var buCurrenciesByOrgIds = new Dictionary<long, long>();
            var targetDeptIdsBydepIds = new Dictionary<string, long>();   //目标用户组织|采购部门, 目标用户组织被用户
            var targetPurcherIds = new Dictionary<string, long>();  //目标用户组织|采购员, 目标用户组织被用户
            #endregion
            foreach (var item in releaseItems)
            {
                var req = (Requisition)item;
                //单据状态默认为创建
                if (req.DocumentStatus.IsNullOrEmptyOrWhiteSpace() || req.DocumentStatus.EqualsIgnoreCase("Z"))
                {
                    req.DocumentStatus = "A";
                }

                #region 币别、采购部门、采购员
                var reqOrgId = req.ApplicationOrgId_Id;
                // Currency is filled only when it is empty and the application organization is
                // known. It is looked up once per organization, so two requisitions for org 100
                // cause one service call.
                if (req.CurrencyId_Id == 0 && reqOrgId != 0)
                {
                    long cuyId = 0;
                    if (!buCurrenciesByOrgIds.TryGetValue(reqOrgId, out cuyId))
                    {
                        cuyId = AppServiceContext.FINService.GetDefCurrencyAndExchangeTypeByBizOrgID(this._context, reqOrgId, 0);
                        buCurrenciesByOrgIds[reqOrgId] = cuyId;
                    }
                    req.CurrencyId_Id = cuyId;
                }


                // With IsPurchaseManByPlan set, the option's default department and purchaser are
                // mapped into the application organization. The purchaser lookup uses the
                // department just assigned. If the mapped department comes back 0, the user-based
                // fallback below runs.
                if (this.ReleaseOption.IsPurchaseManByPlan)
                {
                    if (this.ReleaseOption.DefPurchaseDeptId > 0)
                    {
                        req.ApplicationDeptId_Id = this.GetTargetPurDetpId(this.ReleaseOption.DefPurchaseDeptId, reqOrgId, ref targetDeptIdsBydepIds);
                    }
                    if (this.ReleaseOption.DefPurchaseMan > 0)
                    {
                        req.ApplicantId_Id = this.GetTargetPurcherId(this.ReleaseOption.DefPurchaseMan, req.ApplicationDeptId_Id, reqOrgId, ref targetPurcherIds);
                    }
                }

                #region 缓存什么都没带出来，缓存人员、缓存人员部门，执行用户缓存逻辑
                // Fallback from the current user's link information. Only when the first record's
                // use organization equals the application organization are both applicant and
                // department taken from it, replacing any applicant set above.
                if (req.ApplicationDeptId_Id == 0)
                {
                    var userLinkInfo = MFGServiceFactory.GetCommonService(this._context).GetUserLinkInfo(this._context, this._context.UserId);
                    if (!ListUtils.IsEmpty(userLinkInfo) && userLinkInfo.FirstOrDefault().GetDynamicValue<long>("FUSEORGID", 0) == req.ApplicationOrgId_Id)
                    {
                        var staffId = userLinkInfo.FirstOrDefault().GetDynamicValue<long>("FSTAFFID", 0);
                        var depId = userLinkInfo.FirstOrDefault().GetDynamicValue<long>("FDEPTID", 0);
                        req.ApplicantId_Id = staffId;
                        req.ApplicationDeptId_Id = depId;
                    }
                }

                // The department is known but no applicant is. If the user's first link record has
                // the same department, that staff member is used. Otherwise the code scans the
                // entries for a material purchaser.
                if (req.ApplicationDeptId_Id > 0 && req.ApplicantId_Id == 0)
                {
                    var userLinkInfo = MFGServiceFactory.GetCommonService(this._context).GetUserLinkInfo(this._context, this._context.UserId);
                    if (!ListUtils.IsEmpty(userLinkInfo))
                    {
                        var depId = userLinkInfo.FirstOrDefault().GetDynamicValue<long>("FDEPTID", 0);
                        if (req.ApplicationDeptId_Id == depId)
                        {
                            req.ApplicantId_Id = userLinkInfo.FirstOrDefault().GetDynamicValue<long>("FSTAFFID", 0);
                        }
                        else
                        {
                            // Only entries whose material's first purchase record names a
                            // purchaser are considered. Each purchaser is mapped into the
                            // application organization and department, and the scan stops at the
                            // first non-zero result.
                            var reqEntries = req.ReqEntryList.Where(w => w.MaterialId != null && w.MaterialId.MaterialPurchaseList.First().PurchaserId_Id > 0).ToList();
                            if (!ListUtils.IsEmpty(reqEntries))
                            {
                                foreach (var reqEntry in reqEntries)
                                {
                                    var purcherId = reqEntry.MaterialId.MaterialPurchaseList.First().PurchaserId_Id;
                                    req.ApplicantId_Id = this.GetTargetPurcherId(purcherId, req.ApplicationDeptId_Id, reqOrgId, ref targetPurcherIds);
                                    if (req.ApplicantId_Id > 0) break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same purchaser scan as above, used when the current user has no link
                        // information at all.
                        var reqEntries = req.ReqEntryList.Where(w => w.MaterialId != null && w.MaterialId.MaterialPurchaseList.First().PurchaserId_Id > 0).ToList();
                        if (!ListUtils.IsEmpty(reqEntries))
                        {
                            foreach (var reqEntry in reqEntries)
                            {
                                var purcherId = reqEntry.MaterialId.MaterialPurchaseList.First().PurchaserId_Id;
                                req.ApplicantId_Id = this.GetTargetPurcherId(purcherId, req.ApplicationDeptId_Id, reqOrgId, ref targetPurcherIds);
                                if (req.ApplicantId_Id > 0) break;
                            }
                        }
                    }
                }

                #endregion
                #endregion

                //计划确认状态
                foreach (var entry in req.ReqEntryList)
                {
                    // Every entry is marked plan-confirmed, whatever happened to the header fields
                    // above.
                    entry.PlanConfirm = true;
                }
            }
        }

        /// <summary>
        /// 预留关系源头转移
        /// </summary>
        /// <param name="moItems"></param>
        private void ReserveLinkChangeParent(IEnumerable<DynamicObject> moItems)
        {
            // Without reservation enabled, reservation links are left on the plan orders.
            if (!this.EnabledReserve) return;
            var args = new ReserveConvertArgs();
            var reserveLinkService = new ReserveLinkService();
            var selectRows = new List<ConvertSelectRow>();
            // Released plan orders are indexed by their Id text to find each entry's source bill.
            // ToDictionary throws if two items share an Id.
            var createMoDic = this.ReleaseItems.ToDictionary(p => p["Id"].ToString());    //计划订单
            foreach (var item in moItems)
            {
                var req = (Requisition)item;
                foreach (var entry in req.ReqEntryList)
                {
                    // Only the first link row of each entry is used as its source plan order.
                    var link = entry.FEntity_LinkList.FirstOrDefault();
                    var selectRow = new ConvertSelectRow();
                    selectRow.SrcBillInfo = new OriBillInfo
                    {
                        FormID = "PLN_PLANORDER",
                        BillNo = this.FindSrcBillView(createMoDic, link.SBillId).BillNo,
                        InterID = link.SBillId
                    };
                    // The supply side is the requisition entry itself. Quantity, unit, date,
                    // material and other values come from the entry, and the organization comes
                    // from the header.
                    selectRow.SupplyBillInfo = new OriBillInfo
                    {
                        FormID = "PUR_Requisition",
                        BillNo = req.BillNo,
                        InterID = req.Id.ToString(),
                        EntryID = entry.Id.ToString()
                    };
                    selectRow.BaseSupplyUnitID = entry.BaseUnitId_Id;
                    selectRow.BaseSupplyQty = entry.FBaseUnitQty;
                    selectRow.SupplyAuxpropID = entry.AuxpropId_Id;
                    selectRow.SupplyBomID = entry.BOMNoId_Id;
                    selectRow.SupplyDate = entry.ArrivalDate;
                    selectRow.SupplyMaterialID = entry.MaterialId_Id;
                    selectRow.SupplyMtoNO = entry.MtoNo;
                    selectRow.SupplyOrgID = req.ApplicationOrgId_Id;
                    selectRows.Add(selectRow);
                }
            }
            // All entries of all requisitions are sent to the reservation service in one call.
            args.SelectRows = selectRows;
            //构造参数
            reserveLinkService.ReserveLinkOnConvert(this._context, args, OperateOption.Create());
        }

        #endregion

        #region 划分多单据

        private IEnumerable<DynamicObject> SplitBill(IEnumerable<DynamicObject> listObject)
        {
            var result = new List<DynamicObject>();
            // A limit of zero or less means no limit, so every bill passes through unsplit.
            var rowCount = this.ReleaseOption.MaxPurEntryCount;
            if (rowCount <= 0)
            {
                rowCount = int.MaxValue;
            }
            foreach (var item in listObject)
            {
                var reqOrder = (Requisition)item;
                var count = reqOrder.ReqEntryList.Count;
                // Bills within the limit are returned as they are. Larger bills are replaced by
                // clones, and the original bill does not appear in the result.
                if (count <= rowCount)
                {
                    result.Add((DynamicObject)reqOrder);
                }
                else
                {
                    var i = 0;
                    while (i < count)
                    {
                        // Each chunk starts from a clone of the whole bill with its entries
                        // removed and its bill number cleared. The same entry objects are then
                        // moved in from the original.
                        var newReqOrder = (Requisition)(OrmUtils.Clone(item, false, true) as DynamicObject);
                        newReqOrder.ReqEntryList.Clear();
                        newReqOrder.BillNo = string.Empty;
                        // With 25 entries and a limit of 10, this produces bills holding entries
                        // 1-10, 11-20 and 21-25. Each is renumbered from Seq 1, changing the
                        // entries in place.
                        var moEntrys = reqOrder.ReqEntryList.Skip(i).Take(rowCount);
                        var seq = 1;
                        foreach (var entry in moEntrys)
                        {
                            entry.Seq = seq;
                            newReqOrder.ReqEntryList.Add(entry);
                            seq++;
                        }
                        result.Add((DynamicObject)newReqOrder);
                        // The offset advances by the number actually taken. Take yields at least
                        // one entry while i is below count, so the loop always ends.
                        i += newReqOrder.ReqEntryList.Count;
                    }
                }
            }
            return result;
        }

        #endregion

        #region 单据类型默认值赋值

        /// <summary>
        /// 获取目标采购部门
        /// </summary>
        /// <param name="purDeptId">采购部门</param>
        /// <param name="reqOrgId">需求组织</param>
        /// <param name="targetPurDeptIds">采购部门缓存</param>
        /// <returns>目标采购部门内码</returns>
        private long GetTargetPurDetpId(long purDeptId, long reqOrgId, ref Dictionary<string, long> targetPurDeptIds)
        {
            long targetBu = 0;
            // For example, department 501 and org 100 give the key "501|100". The query returns
            // the department in the target organization that shares a master id with the given
            // department.
            var cacheKey = string.Format("{0}|{1}", purDeptId, reqOrgId);
            if (!targetPurDeptIds.TryGetValue(cacheKey, out targetBu))
            {
                var sbDeptIdSql = @" SELECT TOP 1 T1.FDEPTID FROM T_BD_DEPARTMENT T0 INNER JOIN T_BD_DEPARTMENT T1 ON T1.FMASTERID=T0.FMASTERID AND T1.FUSEORGID=@TARGETORGID AND T0.FDEPTID=@DEPTID ";
                var dbParams = new List<SqlParam>();
                dbParams.Add(new SqlParam("@TARGETORGID", KDDbType.Int64, reqOrgId));
                dbParams.Add(new SqlParam("@DEPTID", KDDbType.Int64, purDeptId));
                targetBu = AppServiceContext.DBService.ExecuteScalar<long>(this._context, sbDeptIdSql, 0, dbParams.ToArray());
                // Results are cached even when they are 0, so a lookup that finds nothing is not
                // repeated within the call.
                targetPurDeptIds[cacheKey] = targetBu;
            }
            return targetBu;
        }


        /// <summary>
        /// 获取目标采购员
        /// </summary>
        /// <param name="purcherId">采购员</param>
        /// <param name="purDeptId">采购部门</param>
        /// <param name="reqOrgId">需求组织</param>
        /// <param name="targetPurcherIds">采购员缓存</param>
        /// <returns>目标采购员内码</returns>
        private long GetTargetPurcherId(long purcherId, long purDeptId, long reqOrgId, ref Dictionary<string, long> targetPurcherIds)
        {
            long result = 0;
            // The department is part of the key even in the branch whose query ignores it.
            var cacheKey = string.Format("{0}|{1}|{2}", purcherId, purDeptId, reqOrgId);
            if (!targetPurcherIds.TryGetValue(cacheKey, out result))
            {
                var dbParams = new List<SqlParam>();
                dbParams.Add(new SqlParam("@TARGETORGID", KDDbType.Int64, reqOrgId));
                dbParams.Add(new SqlParam("@PURCHERID", KDDbType.Int64, purcherId));
                var strWhere = string.Empty;
                var sbPurcherSql = string.Empty;
                // In plan mode, any staff record of the same person in the target organization
                // matches, and no department filter is applied.
                if (this.ReleaseOption.IsPurchaseManByPlan)
                {
                    sbPurcherSql = String.Format(@" " +
                        "SELECT TOP 1 ISNULL(TBSNEW.FSTAFFID, 0) AS FTGTID " +
                        "FROM T_BD_STAFF TBSNEW " +
                        "INNER JOIN T_BD_STAFF TBSNE ON TBSNEW.FPERSONID=TBSNE.FPERSONID " +
                        "AND TBSNE.FSTAFFID=@PURCHERID AND TBSNEW.FUSEORGID=@TARGETORGID   {0} ", strWhere);

                }
                else
                {
                    // Otherwise the purchaser must be an active buyer of the same person in the
                    // target business organization. The buyer is limited to the given department
                    // only when one is passed.
                    if (purDeptId > 0)
                    {
                        strWhere = @" AND BSNEW.FDEPTID=@TARGETDEPTID";
                        dbParams.Add(new SqlParam("@TARGETDEPTID", KDDbType.Int64, purDeptId));
                    }
                    sbPurcherSql = String.Format(@" " +
                    "SELECT TOP 1 ISNULL(TBSNEW.FSTAFFID, 0) AS FTGTID " +
                    "FROM V_BD_BUYER BSOLD " +
                    "LEFT JOIN T_BD_STAFF TBSOLD ON TBSOLD.FSTAFFID=BSOLD.FSTAFFID " +
                    "LEFT JOIN T_BD_STAFF TBSNEW ON TBSNEW.FPERSONID=TBSOLD.FPERSONID " +
                    "LEFT JOIN V_BD_BUYER BSNEW ON BSNEW.FSTAFFID=TBSNEW.FSTAFFID AND BSNEW.FISUSE='1' " +
                    "WHERE BSNEW.FBIZORGID=@TARGETORGID AND BSOLD.FID=@PURCHERID {0} ", strWhere);
                }

                // TOP 1 picks a single match when several staff records qualify. The result is
                // cached even when it is 0.
                result = AppServiceContext.DBService.ExecuteScalar<long>(this._context, sbPurcherSql, 0, dbParams.ToArray());
                targetPurcherIds[cacheKey] = result;
            }
            return result;
        }

        #endregion
    }
}
