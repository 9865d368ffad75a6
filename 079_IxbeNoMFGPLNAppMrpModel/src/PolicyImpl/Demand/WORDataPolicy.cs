/*
 * Turns write-off result rows into MRP demand rows and drops or adjusts the ones that should not
 * count. The result-table metadata comes from the first write-off scheme in the plan schema and is
 * cached in _targetformMetadata. The demand-org and plan start/finish date fields are read from
 * that metadata. After fetching, rows that share a source form, bill and entry are merged into
 * one. Forecast rows left with no demand quantity have their reservation links released.
 * Sales-order and forecast rows get their release type from the supply org's functions. Rows whose
 * source bill row no longer exists are dropped, and the rows that take part are counted in the log
 * per source form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    ///工程任务与子件对应需求
    /// </summary>
    [MrpProgressItemAttribute("P0068", "10")]
    public class WORDataPolicy : AbstractDemandDataPolicy
    {
        // 目标DB
        private FormMetadata _targetformMetadata;

        /// <summary>
        /// 日志描述键
        /// </summary>
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("冲销结果", "015095000018786", SubSystemType.MFG);
            }
        }

        /// <summary>
        /// 需求明细日志类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.WORDataPolicy_WOR;
            }
        }

        /// <summary>
        /// 获取需求组织字段
        /// </summary>
        protected override Field DemandOrgField
        {
            get
            {
                return TargetFormMetadata.BusinessInfo.GetField("FDemandOrgId");
            }
        }

        /// <summary>
        /// 获取业务日期字段标识。计划开工日期
        /// </summary>
        protected override Field BizStartDateField
        {
            get { return TargetFormMetadata == null ? null : TargetFormMetadata.BusinessInfo.GetField("FPlanStartDate"); }
        }

        /// <summary>
        /// 获取业务日期字段标识。计划完工日期
        /// </summary>
        protected override Field BizFinishDateField
        {
            get { return TargetFormMetadata == null ? null : TargetFormMetadata.BusinessInfo.GetField("FPlanFinishDate"); }
        }

        /// <summary>
        /// 目标DB
        /// </summary>
        /// <returns></returns>
        protected override FormMetadata TargetFormMetadata
        {
            get
            {
                // The metadata is cached only when the service returns non-null, so a null result
                // is fetched again on the next access.
                if (_targetformMetadata == null)
                {
                    // Takes the first option row whose WriteOffScheme_Id is positive; when no row
                    // qualifies, FirstOrDefault yields the default of zero, and that zero is what
                    // is passed to the service.
                    var schemeId = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.Where(c => c.WriteOffScheme_Id > 0).Select(c => c.WriteOffScheme_Id).FirstOrDefault();
                    _targetformMetadata = AppServiceContext.GetService<INewWriteOffService>().GetResultTableMetadata(this.Context, schemeId);
                }
                return _targetformMetadata;
            }
        }
        /// <summary>
        /// 在数据过滤之前, 为数据过滤构建数据过滤的内容
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // Builds join text that matches compute-data rows to the bill head alias on relation
            // inter id, entry id and form id, limited to the current ComputeId.
            StringBuilder sb = new StringBuilder();
            EntityTable etBillHead = queryInfo.GetEntityTable("FBillHead");

            #region 过滤条件

            sb.AppendFormat(" inner join {0} on {0}.FRelationInterId={1}.FRELATIONINTERID ", this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, etBillHead.TableNameAs);
            sb.AppendFormat(" and {0}.FRelationEntryId={1}.FRELATIONENTRYID ", this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, etBillHead.TableNameAs);
            sb.AppendFormat(" and {0}.FRelationFormId={1}.FRELATIONFORMID ", this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, etBillHead.TableNameAs);
            // ComputeId is placed into the text between quotes as it stands, not passed as a
            // parameter.
            sb.AppendFormat(" and {0}.FComputeId='{1}' ", this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, MrpGlobalDataContext.ComputeId);

            #endregion
        }

        /// <summary>
        /// Decides whether this policy runs: true lets it go ahead, false skips it.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            //全量计算不控制
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.FULL)
            {
                return true;
            }

            // Outside a full run, the policy is skipped only when the demand-source options select
            // the KdWriteOff source and multi-org write-off is off. For example, KdWriteOff
            // selected with IsEnableMultiOrgWriteOff false returns false; KdWriteOff not selected
            // returns true whatever the flag.
            bool isEnableOrgWriteOff = this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff;
            //是否启用了按组织间冲销策略
            bool isNeedOrgWriteOff = this.MrpGlobalDataContext.SchemaDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdWriteOff).ToString()).ToList().Count > 0;

            //如果需求方案勾选了组织间冲销,但是没有启用泛组织,不执行
            if (isNeedOrgWriteOff && !isEnableOrgWriteOff)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 在取数后处理数据包：合并相同需求，并释放无需求数量的预留关系
        /// </summary>
        /// <param name="processObjects"></param>
        /// <returns></returns>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // The base step runs first, then merging, then release. The order matters because
            // merging sets BaseDemandQty to zero on duplicate rows, and the release step picks up
            // forecast rows whose BaseDemandQty is zero or less.
            base.BeforeProcessDataEntities(processObjects);

            MergeSameDemand(processObjects);

            NoDemandQtyReleaseReserveLink(processObjects);
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // Sales-order rows are screened against the material cache before the base step. Rows
            // from any other source form go straight to the base step.
            var demandData = (DemandData)dataEntity;
            //销售订单是销售配置类物料返回的需求
            if (StringUtils.EqualsIgnoreCase(demandData.RelationFormId_Id, "SAL_SaleOrder"))
            {
                //判断这行是不是配置完整的配置物料
                if (this.MrpGlobalDataContext.DSMaterialItems.ContainsKey(demandData.MaterialId_Id))
                {
                    // Only materials present in DSMaterialItems reach here; a sales-order row
                    // whose material is missing is cancelled without a log entry.
                    var curMatView = (MaterialData)MrpGlobalDataContext.DSMaterialItems[demandData.MaterialId_Id];
                    //如果是销售配置类物料,没有选中BOM,需要给出提示信息,如果是配置明细的那行,在转需求的时候已经过滤掉没有BOM的行,添加提示信息只针对主物料行
                    if (MrpGlobalDataContext.RunMode == Enu_ModelRunMode.NORMAL && curMatView.ErpClsId == ((int)IxbeNo.Core.BD.Enums.Enu_MtrlErpClsID.PZ).ToString() && demandData.BomId_Id <= 0)
                    {
                        // In normal run mode, a PZ-class material with no BOM is cancelled and an
                        // error is logged naming the bill, row and material; the base step is
                        // still called afterwards with bCancel already true.
                        bCancel = true;
                        ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("销售订单{0}第{1}行配置类物料{2}没有录入标准BOM，不参与本次MRP计算", "015095000003395", SubSystemType.MFG), demandData.RelationBillNo, demandData.RelationEntrySeq, curMatView.MaterialNumber), Enu_MrpLogClass.Error, Enu_MrpLogDetailClass.MrpModel_MrpErrorInfo2, false);
                    }
                    base.PreprocessDataObject(dataEntity, ref bCancel);
                }
                else
                {
                    bCancel = true;
                }

            }
            else
            {
                base.PreprocessDataObject(dataEntity, ref bCancel);
            }
        }


        /// <summary>
        /// 处理需求下达类型
        /// 需求是销售订单或预测单需要判断业务组织的职能
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="materialRowView"></param>
        protected override void ProcessDemandReleaseType(DynamicObject dataEntity, MrpMaterialDataForDSView materialRowView)
        {
            // Only sales-order and forecast rows are handled here; rows from any other source keep
            // the base behaviour.
            var demandData = (DemandData)dataEntity;
            if (StringUtils.EqualsIgnoreCase(demandData.RelationFormId_Id, "SAL_SaleOrder") || StringUtils.EqualsIgnoreCase(demandData.RelationFormId_Id, "PLN_FORECAST"))
            {
                // A zero supply org, which MergeSameDemand sets when merged rows disagree, falls
                // back to the demand org.
                var supplyOrgId = demandData.SupplyOrgId_Id;
                if (supplyOrgId == 0)
                {
                    supplyOrgId = demandData.DemandOrgId_Id;
                }
                if (supplyOrgId > 0)
                {
                    //如果是工厂组织,不改变原下达类型
                    if (this.MrpGlobalDataContext.HasOrgFunc(this.Context, supplyOrgId, BOSEnums.Enu_OrgFuncs.PUR))
                    {
                        base.ProcessDemandReleaseType(dataEntity,materialRowView);
                        return;
                    }
                    else if (this.MrpGlobalDataContext.HasOrgFunc(this.Context, supplyOrgId, BOSEnums.Enu_OrgFuncs.SAL)) //如果是配送中心,则相当于MTO策略处理
                    {
                        // A SAL-only org makes the row MTO and clears its BOM id to zero.
                        demandData.ReleaseType = ((int)(Enu_ReleaseType.MTO)).ToString();
                        demandData.BomId_Id = 0;
                        return;
                    }
                }
            }
            else
            {
                //其他情况,需求BOM保留
                base.ProcessDemandReleaseType(dataEntity, materialRowView);
            }
        }

        protected override void AfterExecuteDataPolicy()
        {
            // Rows are grouped by source form id; the key comparisons below ignore case, so
            // "SAL_SALEORDER" also matches rows stored as "SAL_SaleOrder".
            var groups = RelativeDataEntities.GroupBy(c => c.GetDynamicObjectItemValue("RelationFormId_Id", (string)null));
            var needDeleteRows = new List<DynamicObject>();
            foreach (var group in groups)
            {
                if (StringUtils.EqualsIgnoreCase(group.Key, "PLN_FORECAST"))
                {
                    // Forecasts and sales orders are checked by entry id against their entry
                    // tables, while requirement orders are checked by bill id against their header
                    // table.
                    UpdateNeedDeleteRows(needDeleteRows, group, "RelationEntryId", "FEntryId", "T_PLN_FORECASTENTRY");
                }
                else if (StringUtils.EqualsIgnoreCase(group.Key, "SAL_SALEORDER"))
                {
                    UpdateNeedDeleteRows(needDeleteRows, group, "RelationEntryId", "FEntryId", "T_SAL_ORDERENTRY");
                }
                else if (StringUtils.EqualsIgnoreCase(group.Key, "PLN_REQUIREMENTORDER"))
                {
                    UpdateNeedDeleteRows(needDeleteRows, group, "RelationInterId", "FId", "T_PLN_REQUIREMENTORDER");
                }
            }
            // Rows are only collected during the loop over groups and removed from
            // RelativeDataEntities afterwards, and the base step then sees the reduced set.
            foreach (var row in needDeleteRows)
            {
                RelativeDataEntities.Remove(row);
            }
            base.AfterExecuteDataPolicy();
        }

        /// <summary>
        /// 找出源单已不存在、需要删除的需求行
        /// </summary>
        /// <param name="needDeleteRows"></param>
        /// <param name="group"></param>
        /// <param name="idProperty"></param>
        /// <param name="idField"></param>
        /// <param name="tableName"></param>
        private void UpdateNeedDeleteRows(List<DynamicObject> needDeleteRows, IGrouping<string, DynamicObject> group, string idProperty, string idField, string tableName)
        {
            // A row without the id property counts as 0 and is looked up like any other id;
            // Distinct makes sure each id is queried once.
            var ids = group.Select(c => c.GetDynamicObjectItemValue(idProperty, 0L)).Distinct().ToList();
            var needReserveIds = new List<long>();
            // idFilter is SQL text from GetSqlWithCardinality for the @FID array parameter. It is
            // joined as t with an FID column, so the query returns only those ids that still exist
            // in the source table.
            var idFilter = StringUtils.GetSqlWithCardinality(ids.Count, "@FID", 1, true);
            var parameters = new SqlParam("@FID", KDDbType.Int64, ids.ToArray());
            string fieldSql = string.Format("select s.{0} from {1} s inner join {2} t on s.{0}=t.FID option(recompile)", idField, tableName, idFilter);
            using (IDataReader reader = DBUtils.ExecuteReader(Context, fieldSql, parameters))
            {
                while (reader.Read())
                {
                    needReserveIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            // Ids found in the table are struck from the list, and the ids left over have no
            // source row. For example, ids {11, 12, 13} with 11 and 13 returned leave {12}, and
            // every row carrying 12 is queued.
            foreach (var item in needReserveIds)
            {
                ids.Remove(item);
            }
            foreach (var id in ids)
            {
                // Each surviving id adds every row in the group that carries it, so all rows
                // whose source row is gone are queued for removal here.
                needDeleteRows.AddRange(group.Where(c => id.Equals(c.GetDynamicObjectItemValue(idProperty, 0L))));
            }
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        protected override void WriteDemandInfoLog()
        {
            // Writes one count line per source-form group.
            var groups = RelativeDataEntities.GroupBy(c => c.GetDynamicObjectItemValue("RelationFormId_Id", (string)null));
            // relationMsg and details keep their last values across iterations, so a group whose
            // form id matches none of the three branches is logged with the previous group's text
            // and class. If such a group comes first, it gets an empty name and the WOR class.
            string relationMsg = "";
            Enu_MrpLogDetailClass details = Enu_MrpLogDetailClass.WORDataPolicy_WOR;
            foreach (var group in groups)
            {
                if (StringUtils.EqualsIgnoreCase(group.Key, "PLN_FORECAST"))
                {
                    relationMsg = (ResManager.LoadKDString("预测单", "015095000003059", SubSystemType.MFG));
                    details = Enu_MrpLogDetailClass.WORDataPolicy_FORECAST;
                }
                else if (StringUtils.EqualsIgnoreCase(group.Key, "SAL_SALEORDER"))
                {
                    relationMsg = (ResManager.LoadKDString("销售订单", "015095000003067", SubSystemType.MFG));
                    details = Enu_MrpLogDetailClass.WORDataPolicy_SaleOrder;
                }
                else if (StringUtils.EqualsIgnoreCase(group.Key, "PLN_REQUIREMENTORDER"))
                {
                    relationMsg = (ResManager.LoadKDString("组织间需求单", "015095000003066", SubSystemType.MFG));
                    details = Enu_MrpLogDetailClass.WORDataPolicy_REQU;
                }
                Enu_MrpLogClass logType = Enu_MrpLogClass.NonCalc;
                // Forecast and sales-order groups are logged as Demand; requirement-order groups
                // and the WOR default stay NonCalc.
                if (details == Enu_MrpLogDetailClass.WORDataPolicy_FORECAST || details == Enu_MrpLogDetailClass.WORDataPolicy_PURORDER || details == Enu_MrpLogDetailClass.WORDataPolicy_SaleOrder)
                {
                    logType = Enu_MrpLogClass.Demand;
                }

                string msgTxt = string.Format(ResManager.LoadKDString("参与本次计算的{0}共{1}张.", "015095000003058", SubSystemType.MFG), relationMsg, group.Count());
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(msgTxt, logType, details, group.Count() > 0);
            }
        }

        /// <summary>
        /// 按组织间冲销方案来冲销分配，需要把销售订单与预测单上 已下达数量为0并且未下达数量为0的分组合并起来 因为从组织间需求过来的销售订单和预测单未下达数量为0，且已下达数量为0，需要把它冲掉。
        /// </summary>
        /// <param name="processObjects"></param>
        public void MergeSameDemand(IEnumerable<DynamicObject> processObjects)
        {
            // Keys on source form id, bill id and entry id. The first row seen for a key is kept,
            // and every later row with the same key is folded into it.
            var demands = new Dictionary<string, DynamicObject>();
            foreach (var purReq in processObjects)
            {
                string key = string.Format("{0}_{1}_{2}", purReq.GetDynamicValue<string>("RelationFormId_Id"),
                    purReq.GetDynamicValue<string>("RelationInterId"), purReq.GetDynamicValue<string>("RelationEntryId"));
                DynamicObject demand = null;
                if (demands.TryGetValue(key, out demand))
                {
                    // Once the kept row's supply org is set to 0, any later row with a non-zero
                    // org differs from it, so the field stays 0.
                    if (demand.GetDynamicValue<long>("SupplyOrgId_Id") != purReq.GetDynamicValue<long>("SupplyOrgId_Id"))
                    {
                        demand["SupplyOrgId_Id"] = 0; //多组织时,需求或供应组织可能不一样,需清空
                    }
                    // Every quantity is added into the kept row. For example, two rows with
                    // DemandQty 5 and 3 leave the kept row at 8.
                    demand["BaseDemandQty"] = demand.GetDynamicValue<decimal>("BaseDemandQty") + purReq.GetDynamicValue<decimal>("BaseDemandQty");
                    demand["BaseOrderQty"] = demand.GetDynamicValue<decimal>("BaseOrderQty") + purReq.GetDynamicValue<decimal>("BaseOrderQty");
                    demand["BaseGrossQty"] = demand.GetDynamicValue<decimal>("BaseGrossQty") + purReq.GetDynamicValue<decimal>("BaseGrossQty");
                    demand["GrossQty"] = demand.GetDynamicValue<decimal>("GrossQty") + purReq.GetDynamicValue<decimal>("GrossQty");
                    demand["DemandQty"] = demand.GetDynamicValue<decimal>("DemandQty") + purReq.GetDynamicValue<decimal>("DemandQty");
                    demand["OrderQty"] = demand.GetDynamicValue<decimal>("OrderQty") + purReq.GetDynamicValue<decimal>("OrderQty");
                    demand["BaseQty"] = demand.GetDynamicValue<decimal>("BaseQty") + purReq.GetDynamicValue<decimal>("BaseQty");
                    demand["Qty"] = demand.GetDynamicValue<decimal>("Qty") + purReq.GetDynamicValue<decimal>("Qty");
                    demand["BaseExecQty"] = demand.GetDynamicValue<decimal>("BaseExecQty") + purReq.GetDynamicValue<decimal>("BaseExecQty");
                    demand["ExecQty"] = demand.GetDynamicValue<decimal>("ExecQty") + purReq.GetDynamicValue<decimal>("ExecQty");
                    // Only BaseDemandQty and DemandQty are zeroed on the folded row; its other
                    // quantities keep their values.
                    purReq["BaseDemandQty"] = 0; //数量是0的行,在数据保存过滤中会过滤掉
                    purReq["DemandQty"] = 0; //数量是0的行,在数据保存过滤中会过滤掉
                }
                else
                {
                    demands[key] = purReq;
                }
            }
        }

        /// <summary>
        /// 预测单需求明细未下达数量为0时释放预留关系
        /// </summary>
        /// <param name="processObjects"></param>
        /// <returns></returns>
        private void NoDemandQtyReleaseReserveLink(IEnumerable<DynamicObject> processObjects)
        {
            // A null or empty input returns here before the plan options are read.
            if (ListUtils.IsEmpty(processObjects))
            {
                return;
            }
            //不冲已下达
            if (this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().LinkFreeType == ((int)Enu_ReserveLinkFreeType.NoLink).ToString() ||
                this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().LinkFreeType == ((int)Enu_ReserveLinkFreeType.NoLinkPart).ToString())
            {
                //未下达数量为0,需要把已下达释放,需要走这个冲销的逻辑,需要判断是按分配冲销还是按计算冲销
                if (this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().FreeLinkByCalBill == false)
                {
                    //按分配冲销,不走这个冲销流程
                    return;
                }
            }
            var linkRows = new List<ReleaseRowInfo>();
            // Only forecast rows with BaseDemandQty of zero or less are collected, identified by
            // form id, bill id and entry id; this includes duplicates zeroed by MergeSameDemand.
            foreach (var curExchage in processObjects)
            {
                decimal demandQty = curExchage.GetDynamicValue<decimal>("BaseDemandQty");
                if (demandQty <= 0)
                {
                    string curRelationFormId = curExchage.GetDynamicValue<string>("RelationFormId_Id");
                    if (StringUtils.EqualsIgnoreCase(curRelationFormId, "PLN_FORECAST"))
                    {
                        string fid = curExchage.GetDynamicValue<string>("RelationInterId");
                        string fentryId = curExchage.GetDynamicValue<string>("RelationEntryId");
                        linkRows.Add(new ReleaseRowInfo(curRelationFormId, fid, fentryId));
                    }
                }
            }
            // The reserve service is called only when at least one forecast row qualified.
            if (ListUtils.IsEmpty(linkRows))
            {
                return;
            }
            var args = new ReserveArgs<ReleaseRowInfo>();
            args.SelectRows = linkRows;
            ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseReserveLink(Context, args, this.MrpGlobalDataContext.Option);
        }
    }
}
