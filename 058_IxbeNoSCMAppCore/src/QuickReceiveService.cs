/*
 * Turns pending purchase orders into draft receive notices by pushing the matching order entry
 * rows through the default conversion rule. Each of the three public entry points packs its filter
 * values into a string dictionary keyed by the column-name constants and passes it to the private
 * QuickReceive. QuickReceive checks permission on the target form, builds a filter, queries
 * matching order entries, converts them, fills owner, keeper and material description fields on
 * the results, and saves them as drafts. Every outcome, including a caught exception, comes back
 * to the caller as a message string rather than as an exception.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Keeps no state between calls: each call builds its own dictionary and resolves every service
    /// it uses afresh.
    /// </summary>
    public class QuickReceiveService : IQuickReceiveService
    {
        /// <summary>
        /// These names serve both as dictionary keys and, for material and supplier, as the column
        /// names written into the filter.
        /// </summary>
        private const string FBILLNO = "FBILLNO";
        private const string FMATERIALID = "FMATERIALID";
        private const string FSUPPLIERID = "FSUPPLIERID";

        /// <summary>
        /// 通过订单编号查询待收料采购订单按照订单间转换规则生成收料通知单 - 按行进行转换
        /// </summary>
        /// <param name="ctx">Ctx</param>
        /// <param name="orderIdList">订单内码集合</param>
        /// <returns></returns>
        public string QuickReceiveByOrderNO(Context ctx, List<long> orderIdList)
        {
            Dictionary<string, string> dctParam = new Dictionary<string, string>();
            // The ids are joined into one comma list, for example [1001, 1002] becomes
            // "1001,1002", which QuickReceive matches against FID (the order header id) even
            // though the key is named for the bill number.
            dctParam[FBILLNO] = string.Join(",", orderIdList.ToArray());
            return QuickReceive(ctx, dctParam);
        }

        /// <summary>
        /// 通过订单编号+物料查询待收料采购订单按照订单间转换规则生成收料通知单 - 按行进行转换
        /// </summary>
        /// <param name="ctx">Ctx</param>
        /// <param name="orderIdList">订单内码集合</param>
        /// <param name="materialId">物料内码</param>
        /// <returns></returns>
        public string QuickReceiveByOrderNOAndMaterial(Context ctx, List<long> orderIdList, long materialId)
        {
            Dictionary<string, string> dctParam = new Dictionary<string, string>();
            dctParam[FBILLNO] = string.Join(",", orderIdList.ToArray());
            // Both keys are set, so the query must match the order ids and the material together.
            dctParam[FMATERIALID] = materialId.ToString();
            return QuickReceive(ctx, dctParam);
        }

        /// <summary>
        /// 通过供应商+物料查询待收料采购订单按照订单间转换规则生成收料通知单 - 按行进行转换
        /// </summary>
        /// <param name="ctx">Ctx</param>
        /// <param name="supplier">供应商</param>
        /// <param name="materialId">物料内码</param>
        /// <returns></returns>
        public string QuickReceiveBySupplierAndMaterial(Context ctx, long supplier, long materialId)
        {
            Dictionary<string, string> dctParam = new Dictionary<string, string>();
            // No order ids are given here, so every pending order line for this supplier and
            // material is picked up.
            dctParam[FSUPPLIERID] = supplier.ToString();
            dctParam[FMATERIALID] = materialId.ToString();
            return QuickReceive(ctx, dctParam);
        }

        /// <summary>
        /// 待收料采购订单按照订单间转换规则生成收料通知单
        /// </summary>
        /// <param name="ctx">Ctx</param>
        /// <param name="dctParam">参数</param>
        /// <returns></returns>
        private string QuickReceive(Context ctx, Dictionary<string, string> dctParam)
        {
            // Gathers the single message, or several lines of save errors, that is returned at the
            // end.
            StringBuilder sbResult = new StringBuilder();
            try
            {
                
                string destFormId = "PUR_ReceiveBill";
                string sourceFormId = "PUR_PurchaseOrder";
                //新增权限
                IPermissionService permissionService = ServiceFactory.GetPermissionService(ctx);
                PermissionAuthResult result = permissionService.FuncPermissionAuth(ctx, new BusinessObject() { Id = destFormId }, "fce8b1aca2144beeb3c6655eaf78bc34");
                // The permission service is closed before its result is read; only the returned
                // result is used afterwards.
                ServiceFactory.CloseService(permissionService);
                if (!result.Passed)
                {
                    // Returns at once, so no query or conversion runs for a caller without the
                    // right.
                    return ResManager.LoadKDString("没有收料单的新增权限！", "004001030003919", SubSystemType.SCM);
                }

                var metaDataService = ServiceHelper.GetService<IMetaDataService>();
                // 获取转换规则（从源单类型获取转换规则）
                var rules = metaDataService.GetConvertRules(ctx, sourceFormId, destFormId);
                // Takes the first rule that is both enabled and marked as default from those
                // defined between the two forms.
                var rule = rules.Find(p => p.Status && p.IsDefault);

                var strWhere = "FDOCUMENTSTATUS='C' AND FCLOSESTATUS='A' AND FCANCELSTATUS='A' AND FRemainReceiveQty>0 ";
                // Each key present adds one more AND clause, for example order ids 1001,1002 plus
                // material 5 yields "... AND FID in (1001,1002) AND FMATERIALID=5".
                if (dctParam.ContainsKey(FBILLNO))
                {
                    strWhere += string.Format(" AND FID in ({0})", dctParam[FBILLNO]);
                }
                if (dctParam.ContainsKey(FMATERIALID))
                {
                    strWhere += string.Format(" AND {0}={1}", FMATERIALID, dctParam[FMATERIALID]);
                }
                if (dctParam.ContainsKey(FSUPPLIERID))
                {
                    strWhere += string.Format(" AND {0}={1}", FSUPPLIERID, dctParam[FSUPPLIERID]);
                }
                // Each returned row is one order entry, carrying its header id, entry id and bill
                // number.
                var qbf = new QueryBuilderParemeter()
                {
                    FormId = sourceFormId,
                    SelectItems = SelectorItemInfo.CreateItems(string.Format("FID,FPOOrderEntry_FENTRYID,FBILLNO,FBFLowId")),
                    FilterClauseWihtKey = strWhere
                };
                var queryService = ServiceHelper.GetService<IQueryService>();
                var dyFecths = queryService.GetDynamicObjectCollection(ctx, qbf, null);
                DynamicObject dyfetch = null;
                // One selected row is built per query row, so the array length equals the number
                // of matched entries.
                ListSelectedRow[] rows = new ListSelectedRow[dyFecths.Count];
                ListSelectedRow row = null;

                for (int i = 0; i < dyFecths.Count; i++)
                {
                    dyfetch = (DynamicObject)dyFecths[i];
                    // The row index passed is 0 for every entry; entries are told apart by the
                    // header and entry ids.
                    row = new ListSelectedRow(dyfetch["FID"].ToString(), dyfetch["FPOOrderEntry_FENTRYID"].ToString(), 0, sourceFormId);
                    row.BillNo = dyfetch[FBILLNO].ToString();
                    rows[i] = row;
                }
                // With no matched entries the conversion is skipped and the no-orders message is
                // returned.
                if (rows.Length > 0)
                {
                    var pushArgs = new PushArgs(rule, rows);
                    var convertService = ServiceHelper.GetService<IConvertService>();
                    // The converted bills are taken from the push result's target data entities,
                    // one DynamicObject per bill.
                    var pushResult = convertService.Push(ctx, pushArgs, null, true);
                    DynamicObject[] targetObjs = pushResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();
                    for (int i = 0; i < targetObjs.Length; i++)
                    {
                        // The bill number on every converted bill is blanked before the bill is
                        // saved.
                        targetObjs[i]["BillNo"] = "";
                        var itemObjs = targetObjs[i]["PUR_ReceiveEntry"] as DynamicObjectCollection;
                        //设置货主类型
                        if (targetObjs[i]["SUPPLIERID"] != null)
                        {
                            targetObjs[i]["OwnerTypeIdHead"] = "BD_Supplier";
                            targetObjs[i]["OwnerIdHead_Id"] = targetObjs[i]["SUPPLIERID_Id"];
                            targetObjs[i]["OwnerIdHead"] = targetObjs[i]["SUPPLIERID"];
                        }

                        for (int j = 0; j < itemObjs.Count; j++)
                        {
                            var item = itemObjs[j];
                            // Each entry's keeper is the bill's stock organisation and its owner
                            // the bill's supplier, so all entries of one bill share the same
                            // keeper and owner.
                            if (targetObjs[i]["StockOrgId"] != null)
                            {
                                item["KEEPERTYPEID"] = "BD_KeeperOrg";
                                item["KEEPERID_Id"] = targetObjs[i]["StockOrgId_Id"];
                                item["KEEPERID"] = targetObjs[i]["StockOrgId"];
                            }
                            if (targetObjs[i]["SUPPLIERID"] != null)
                            {
                                item["OWNERTYPEID"] = "BD_Supplier";
                                item["OWNERID_Id"] = targetObjs[i]["SUPPLIERID_Id"];
                                item["OWNERID"] = targetObjs[i]["SUPPLIERID"];
                            }
                            
                            DynamicObject objMaterial = item["MaterialId"] as DynamicObject;
                            // The material description is taken from the material's Name, which
                            // requires that the entry's material object is loaded.
                            item["MaterialDesc"] = objMaterial["Name"];
                        }
                    }
                    
                    // The target form's metadata is loaded to get the business info the draft
                    // service needs.
                    var pushBillformMetadata = (FormMetadata)metaDataService.Load(ctx, destFormId, true);
                    var operateOption = OperateOption.Create();
                    // Warnings are not ignored, so they can stop the save and come back as result
                    // messages.
                    OperateOptionUtils.SetIgnoreWarning(operateOption, false);
                    var draftService = ServiceHelper.GetService<IDraftService>();
                    // The bills are stored as drafts through the draft service.
                    var resultDraft = draftService.Draft(ctx, pushBillformMetadata.BusinessInfo, targetObjs, operateOption, "");
                    if (resultDraft != null && resultDraft.IsSuccess)
                    {
                        sbResult.Append(ResManager.LoadKDString("快速收料成功！", "004001030003922", SubSystemType.SCM));
                    }
                    else
                    {
                        // On failure each operation result message is appended on its own line, so
                        // several errors reach the caller together.
                        for (int i = 0; i < resultDraft.OperateResult.Count; i++)
                        {
                            sbResult.AppendLine(resultDraft.OperateResult[i].Message);
                        }
                    }
                }
                else
                {
                    sbResult.Append(ResManager.LoadKDString("不存在符合条件的订单！", "004001030000508", SubSystemType.SCM));
                }
            }
            catch (Exception ex)
            {
                // Any exception is turned into text starting with "ERROR:", so callers must
                // inspect the returned string to tell failure from success.
                sbResult.Append("ERROR:");
                sbResult.Append(ex.Message);
            }
            return sbResult.ToString();
        }




    }


}
