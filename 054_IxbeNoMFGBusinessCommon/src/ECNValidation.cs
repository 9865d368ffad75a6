/*
 * Before a form operation runs, checks the selected production-order entries for two conditions,
 * an ECN that has not taken effect and a newer BOM version, and asks the user to confirm before
 * the operation goes ahead. ValidateExistsECN sends bill views and list views down separate paths.
 * Each path gathers the selected entry rows, passes them to ValidateNonEffectECNBill and, through
 * PrepareValidateParams, to ValidateHighVersionBom. It then builds one combined prompt from the
 * entry ids each check returns. The operation is invoked straight away when nothing is flagged,
 * otherwise only after the user answers Yes. Each check is switched on separately by a form
 * parameter.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.BusinessCommon
{
    /// <summary>
    /// Holds only static helpers and no state; every call works on the view it is given and on data
    /// it queries from the database.
    /// </summary>
    public class ECNValidation
    {
        /// <summary>
        /// 作业通用校验未生效ECN记录
        /// </summary>
        /// <param name="view"></param>
        public static void ValidateExistsECN(IDynamicFormView view, string operateNumber)
        {

            // A view that is neither a bill view nor a list view falls through both branches, so
            // the operation is never invoked for it.
            if (view is IBillView)
            {
                ValidateECNForBill(view as IBillView, operateNumber);
            }
            else if (view is IListView)
            {
                ValidateECNForList(view as IListView, operateNumber);
            }
        }

        #region 单据选中行进行ECN和高版本BOM的进行校验
        /// <summary>
        /// Works from the list's selected rows, which carry only entry keys, so the entry data has
        /// to be queried before the shared checks can run.
        /// </summary>
        private static void ValidateECNForList(IListView view, string operateNumber)
        {
            var entity = view.BillBusinessInfo.GetEntity("FTreeEntity");
            var mainOrgField = view.BillBusinessInfo.MainOrgField;
            var selectedRows = view.SelectedRowsInfo;
            // Entry keys that cannot be converted become 0; Distinct keeps one id per entry even
            // when several selected rows point to it.
            var targetIds = selectedRows.Select(x => x.EntryPrimaryKeyValue.ConvertTo<long>(0)).Distinct().ToList();

            // 未勾选明细直接提示，进行弹窗
            if (targetIds.IsEmpty() || targetIds[0] <= 0)
            {
                // Shows advice and returns without invoking the operation, unlike the bill path,
                // which runs the operation when nothing is selected.
                view.ShowMessage(ResManager.LoadKDString("未勾选生产订单或生产订单列表过滤界面未勾选明细！", "015065000013100", SubSystemType.MFG), MessageBoxType.Advise);
                return;
            }
            // The aliases Id, MaterialId_Id, BomId_Id and Seq give the queried rows the same
            // property names as bill entry rows, so the shared helpers can read both. Group is the
            // exception and stays FGroup, which is why ValidateNonEffectECNBill picks its group
            // key by view type.
            var qb = new QueryBuilderParemeter()
            {
                FormId = view.BillBusinessInfo.GetForm().Id,
                SelectItems = SelectorItemInfo.CreateItems("FBILLNO", "FTreeEntity_FEntryId as Id", "FMaterialId as MaterialId_Id", mainOrgField.Key, "FBOMID AS BomId_Id", "FTreeEntity_FSeq as Seq", "FGroup")
            };
            // Joining on the split id list limits the query to the selected entries;
            // FTreeEntity_FEntryId is matched against the FID column of the split table.
            qb.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableNameAs = "ts",
                TableName = "table(fn_StrSplit(@ids,',',1))",
                FieldName = "FID",
                ScourceKey = "FTreeEntity_FEntryId"
            });
            // The ids are passed as an integer table parameter rather than written into the SQL
            // text.
            var sqlParam = new List<SqlParam>()
            {
                new SqlParam("@ids",KDDbType.udt_inttable,targetIds.ToArray())
            };
            var qResults = QueryServiceHelper.GetDynamicObjectCollection(view.Context, qb, sqlParam);

            var reSelectRows = new List<long>();
            // Fills reSelectRows in place with the ids of entries that have an ECN which has not
            // taken effect; the list stays empty when IsCheckECN is off.
            ValidateNonEffectECNBill(view, qResults.ToList(), reSelectRows);
            var param = PrepareValidateParams(view, entity, mainOrgField, qResults.ToList());
            var reSelectRows1 = ValidateHighVersionBom(view.Context, param);

            var sb = new StringBuilder();
            if (!reSelectRows.IsEmpty())
            {
                var currerntRows = qResults.Where(x => reSelectRows.Contains(x.GetDynamicValue<long>("Id", 0)));
                // Lists every flagged entry as its bill number and sequence, so the user can find
                // rows across several orders in one message.
                sb.AppendFormat(ResManager.LoadKDString("{0}存在未生效的ECN.{1}", "015065000012106", SubSystemType.MFG), string.Join(",", currerntRows.Select(x => string.Format(ResManager.LoadKDString("【{0}】第【{1}】", "015065000012107", SubSystemType.MFG), x.GetDynamicValue<string>("FBILLNO"), x.GetDynamicValue<long>("Seq")))), Environment.NewLine);
            }
            if (!reSelectRows1.IsEmpty())
            {
                var currentRows = qResults.Where(x => reSelectRows1.Contains(x.GetDynamicValue<long>("Id", 0)));
                sb.AppendFormat(ResManager.LoadKDString("{0}存在更高版本的BOM.{1}", "015065000012108", SubSystemType.MFG), string.Join(",", currentRows.Select(x => string.Format(ResManager.LoadKDString("【{0}】第【{1}】", "015065000012107", SubSystemType.MFG), x.GetDynamicValue<string>("FBILLNO"), x.GetDynamicValue<long>("Seq")))), Environment.NewLine);
            }

            //需要进行弹窗
            if (sb.Length > 0)
            {
                sb.Append(ResManager.LoadKDString("确认是否继续？", "015065000012109", SubSystemType.MFG));
                // The Yes callback runs later, so the return below stops the operation from also
                // being invoked right away. Answering No leaves the operation not run.
                view.ShowMessage(sb.ToString(), MessageBoxOptions.YesNo, ret =>
                {
                    if (ret == MessageBoxResult.Yes)
                    {
                        view.InvokeFormOperation(operateNumber);
                    }
                });
                return;
            }
            view.InvokeFormOperation(operateNumber);
        }
        #endregion

        #region 清单上进行动作校验
        /// <summary>
        /// Reads the selected FTreeEntity rows straight from the bill model, so no query is needed
        /// before the checks.
        /// </summary>
        private static void ValidateECNForBill(IBillView view, string operateNumber)
        {
            var entity = view.BusinessInfo.GetEntity("FTreeEntity");
            var mainOrgField = view.BusinessInfo.MainOrgField;
            var selectedRows = view.GetSelectedRowDatas("FTreeEntity").ToList();
            if (selectedRows.IsEmpty())
            {
                // With no entry selected there is nothing to check, so the operation runs at once.
                view.InvokeFormOperation(operateNumber);
                return;
            }
            var reSelectRows = new List<long>();
            ValidateNonEffectECNBill(view, selectedRows, reSelectRows);
            var param = PrepareValidateParams(view, entity, mainOrgField, selectedRows);
            var reSelectRows1 = ValidateHighVersionBom(view.Context, param);

            var sb = new StringBuilder();
            if (!reSelectRows.IsEmpty())
            {
                // The bill message names only sequence numbers, because every row belongs to the
                // open bill.
                var currerntRows = selectedRows.Where(x => reSelectRows.Contains(x.GetDynamicValue<long>("Id", 0))).Select(x => x.GetDynamicValue<int>("Seq", 0)).ToList();
                sb.AppendFormat(ResManager.LoadKDString("序号【{0}】的分录存在未生效的ECN.{1}", "015065000012110", SubSystemType.MFG), string.Join(",", currerntRows), Environment.NewLine);
            }

            if (!reSelectRows1.IsEmpty())
            {
                var currentRows = selectedRows.Where(x => reSelectRows1.Contains(x.GetDynamicValue<long>("Id", 0))).Select(x => x.GetDynamicValue<int>("Seq", 0)).ToList();
                sb.AppendFormat(ResManager.LoadKDString("序号【{0}】的分录存在更高版本的BOM.{1}", "015065000012111", SubSystemType.MFG), string.Join(",", currentRows), Environment.NewLine);
            }

            if (sb.Length > 0)
            {
                sb.Append(ResManager.LoadKDString("确认是否继续？", "015065000012109", SubSystemType.MFG));
                view.ShowMessage(sb.ToString(), MessageBoxOptions.YesNo, ret =>
                {
                    if (ret == MessageBoxResult.Yes)
                    {
                        view.InvokeFormOperation(operateNumber);
                    }
                });
                return;
            }
            view.InvokeFormOperation(operateNumber);
        }
        #endregion

        /// <summary>
        /// 整理进行批量校验的参数
        /// </summary>
        /// <param name="view">上下文</param>
        /// <param name="entity">分录实体</param>
        /// <param name="mainOrgField">主控组织字段</param>
        /// <param name="selectRows">选中行信息</param>
        /// <returns></returns>
        private static List<BomVerValidateParam> PrepareValidateParams(IDynamicFormView view, Entity entity, OrgField mainOrgField, List<DynamicObject> selectRows)
        {
            // An empty list makes ValidateHighVersionBom return no ids, which is how IsCheckNewBOM
            // turns the newer-BOM check off.
            var param = new List<BomVerValidateParam>();
            //设置不开启校验，则直接返回
            if (!view.Model.ParameterData.GetDynamicValue<bool>("IsCheckNewBOM", false))
            {
                return param;
            }
            selectRows.ForEach(r =>
            {
                var bomid = r.GetDynamicValue<long>("BomId_Id", 0);
                // Rows without a BOM have no version to compare, so they are left out.
                if (bomid == 0)
                {
                    return;
                }
                var orgId = 0l;
                //子单据体|组织字段会有子单据体行ID为0#子单据体|组织字段不显示的情况
                //范例功能：销售订单|我的需求 ||-1#
                if (r.Parent != null)
                {
                    //父单据体需求所属组织
                    orgId = ((mainOrgField.GetFieldValue(r.Parent as DynamicObject)) as DynamicObject)["Id"].ConvertTo<long>(0);
                }
                else
                {
                    //用户组织
                    orgId = r.GetDynamicValue<long>(mainOrgField.Key);
                }
                // msterId is not set here; ValidateHighVersionBom fills it from the material
                // lookup.
                var element = new BomVerValidateParam
                {
                    entryId = r.GetDynamicValue<long>("Id"),
                    currentBomId = bomid,
                    materialId = r.GetDynamicValue<long>("MaterialId_Id"),
                    orgId = orgId
                };
                param.Add(element);
            });
            return param;
        }

        /// <summary>
        /// 校验单据是否关联了未生效的ECN记录
        /// </summary>
        /// <param name="view"></param>
        /// <param name="selectRows"></param>
        /// <param name="reSelectRows"></param>
        private static void ValidateNonEffectECNBill(IDynamicFormView view, List<DynamicObject> selectRows, List<long> reSelectRows)
        {
            // With IsCheckECN off, reSelectRows stays empty and no ECN warning is shown.
            if (!view.Model.ParameterData.GetDynamicValue<bool>("IsCheckECN", false))
            {
                return;
            }
            var bomids = selectRows.Select(x => x.GetDynamicValue<long>("BomId_Id")).ToList();
            var notChangeBomIds = ValidateExistsECNBillId(view.Context, bomids);
            // Bill rows expose the group as Group, while the queried list rows carry the FGroup
            // alias.
            var groupKey = view is IBillView ? "Group" : "FGroup";
            // Rows without a group value fall into group 0 together. Example: entries 11 and 12
            // share group 1 and only entry 11's BOM is on an ECN; both 11 and 12 are still
            // flagged.
            var selectGroup = selectRows.GroupBy(x => x.GetDynamicValue<int>(groupKey, 0));
            foreach (var group in selectGroup)
            {
                foreach (var groupRow in group)
                {
                    if (notChangeBomIds.Contains(groupRow.GetDynamicValue<long>("BomId_Id", 0)))
                    {
                        // The whole group is added once for each matching row, so an id can
                        // repeat. Callers only test with Contains, so repeats do not change the
                        // message.
                        reSelectRows.AddRange(group.Select(x => x["Id"].ConvertTo<long>(0)));
                    }
                }
            }
        }

        /// <summary>
        /// 校验ECN存在未生效的版本BOM有哪些
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bomids">BOM版本</param>
        /// <returns></returns>
        private static List<long> ValidateExistsECNBillId(Context ctx, List<long> bomids)
        {
            var notChangeBomIds = new List<long>();
            if (bomids.IsEmpty())
            {
                // Returning the empty input has the same effect as returning an empty result.
                return bomids;
            }
            // Selects ECN orders whose FDOCUMENTSTATUS is 'C' and whose FECNSTATUS is not '1',
            // keeping only those whose FBOMVERSION is one of the given BOM ids.
            var qb = new QueryBuilderParemeter
            {
                FormId = "ENG_ECNOrder",
                SelectItems = SelectorItemInfo.CreateItems("FBOMVERSION", "FBILLNO"),
                FilterClauseWihtKey = " FDOCUMENTSTATUS = 'C' AND FECNSTATUS <> '1' "
            };
            qb.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                FieldName = "FID",
                TableName = "table(fn_StrSplit(@bomid,',',1))",
                TableNameAs = "ts",
                ScourceKey = "FBOMVERSION"
            });
            var sqlParam = new List<SqlParam>()
            {
                new SqlParam("@bomid",KDDbType.udt_inttable,bomids.Distinct().ToArray())
            };
            var bomVersions = QueryServiceHelper.GetDynamicObjectCollection(ctx, qb, sqlParam);
            if (bomVersions.IsEmpty())
            {
                return notChangeBomIds;
            }

            // Returns the BOM version ids found on those ECN orders. A BOM on several orders
            // appears once per order.
            return bomVersions.Select(x => x.GetDynamicValue<long>("FBOMVERSION", 0)).ToList();
        }

        /// <summary>
        /// 校验BOM存在高版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntryRows"></param>
        /// <returns></returns>
        private static List<long> ValidateHighVersionBom(Context ctx, List<BomVerValidateParam> moEntryRows)
        {
            var results = new List<long>();
            if (moEntryRows.IsEmpty())
            {
                return results;
            }
            // Material ids can repeat across rows; both lookups below deduplicate or group them.
            var materialIds = moEntryRows.Select(element => element.materialId).ToList();
            var mtrlClassErpCls = GetMtrlErpClsId(ctx, materialIds);
            // An empty result means no master or user organisation data was found, so every row is
            // skipped.
            var mtrlMasterOrgIds = IxbeNo.BD.ServiceHelper.MaterialServiceHelper.GetMaterialMasterAndUserOrgId(ctx, materialIds);
            if (mtrlMasterOrgIds.IsEmpty())
            {
                return results;
            }
            // Keyed by the first element of each returned entry, the material id; the second
            // element of the first entry is later used as the master id.
            var group = mtrlMasterOrgIds.GroupBy(element => element[0]).ToDictionary(g => g.Key);

            // The BOM type is built from only FID, FNUMBER and FNAME, which keeps the objects
            // returned by the version lookup small.
            var bomMetaData = MetaDataServiceHelper.Load(ctx, "ENG_BOM", true) as FormMetadata;
            //查询BOM子类型的物理对象
            DynamicObjectType type = bomMetaData
                .BusinessInfo.GetSubBusinessInfo(new List<string>()
                {
                    "FID", "FNUMBER", "FNAME"
                }).GetDynamicObjectType();
            moEntryRows.ForEach(row =>
            {
                // Materials whose ErpClsId is "9" are never checked for a newer BOM.
                if (mtrlClassErpCls.TryGetValue(row.materialId, out string erpCls) && erpCls == "9")
                {
                    return;
                }
                if (group.TryGetValue(row.materialId, out var g))
                {
                    row.msterId = g.First()[1];
                    // Looks up one master and organisation pair per row, so the number of lookups
                    // grows with the number of selected rows.
                    var bomVerInfo = BOGaldeRoHelper.GetHightVersionBom(ctx, new Dictionary<long, long>
                    {
                        { row.msterId, row.orgId}
                    }, type);
                    if (bomVerInfo.IsEmpty())
                    {
                        return;
                    }
                    // An entry is flagged when the first returned BOM's Id differs from its
                    // current BOM. Example: current BOM 500 and returned Id 520 flags the entry;
                    // returned Id 500 does not.
                    if (bomVerInfo.First()["Id"].ConvertTo<long>(0) != row.currentBomId)
                    {
                        results.Add(row.entryId);
                    }
                }
            });
            return results;
        }

        /// <summary>
        /// 获取物料的物料ID和ERP分类对应关系表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlIds"></param>
        /// <returns></returns>
        private static Dictionary<long, string> GetMtrlErpClsId(Context ctx, List<long> mtrlIds)
        {
            // Reads each given material's FErpClsId, joined on the split id list as in the other
            // queries.
            var qb = new QueryBuilderParemeter()
            {
                FormId = "BD_MATERIAL",
                SelectItems = SelectorItemInfo.CreateItems("FMATERIALID", "FErpClsId")
            };
            qb.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                FieldName = "FID",
                TableName = "table(fn_StrSplit(@mtrlIds,',',1))",
                TableNameAs = "ts",
                ScourceKey = "FMATERIALID"
            });
            var sqlParam = new List<SqlParam>()
            {
                new SqlParam("@mtrlIds",KDDbType.udt_inttable,mtrlIds.Distinct().ToArray())
            };
            var mtrlClassErpCls = QueryServiceHelper.GetDynamicObjectCollection(ctx, qb, sqlParam);
            if (mtrlClassErpCls is null)
            {
                return new Dictionary<long, string>();
            }
            // Maps material id to its ErpClsId text; a material missing from the result simply has
            // no entry and is not skipped in ValidateHighVersionBom.
            return mtrlClassErpCls.ToDictionary(x => x["FMATERIALID"].ConvertTo<long>(0), v => v["FErpClsId"].ToString());
        }
    }
}
