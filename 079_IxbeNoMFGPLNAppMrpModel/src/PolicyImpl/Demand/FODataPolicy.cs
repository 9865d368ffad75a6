/*
 * Loads forecast bill entries into an MRP run as demand rows. BeforeExecuteDataPolicy sets
 * isWriteOff, and OnPrepareQueryObject reads it later, so that call has to come first. The query
 * takes one of two paths. The normal path reads only the forecast entries recorded in this run's
 * compute data. The ATO path either reads the same compute data or joins material data limited to
 * ATO materials and to the demand-source options selected in the scheme. After loading, the plan
 * dates become the forward and backward dates, priorities are filled, and already calculated
 * entries can be dropped. The release type is then set from the functions of the supply or demand
 * organization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    [MrpProgressItem("P0012", "10")] //锁定对应xml文件配置的进度条显示
    public class FODataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("预测单", "015095000003059", SubSystemType.PLN);
            }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.KdCalcIndFoInfo;
            }
        }

        protected override Field DemandOrgField
        {
            // There is no null check here, so TargetFormMetadata must already be loaded when the
            // demand organization field is read.
            get { return this.TargetFormMetadata.BusinessInfo.GetField(BusinessInfoConst.ForeOrgId); }
        }

        protected override Field BizStartDateField
        {
            get
            {
                // Both date-field getters return null until the target form metadata exists, so
                // callers must accept a null field.
                if (TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField(BusinessInfoConst.StartDate);
                }
                return null;
            }
        }

        protected override Field BizFinishDateField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField(BusinessInfoConst.EndDate);
                }
                return null;
            }
        }

        protected override bool CsdDelayBill
        {
            get
            {
                // Forecast bills return false here, while SOIndDataPolicy returns true for the
                // same flag.
                return false;
            }
        }


        /// <summary>
        /// Holds whether the scheme has a selected write-off demand-source option. It stays false
        /// until BeforeExecuteDataPolicy gets past the LJ check, and the query-building methods
        /// below read it.
        /// </summary>
        private bool isWriteOff = false;

        protected override bool BeforeExecuteDataPolicy()
        {
            //借出模式不处理
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.LJ)
            {
                // Returning false runs the policy, so LJ runs take forecast demand too.
                return false;
            }

            bool isEnableWriteOff = this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff;
            // The option matches when it is selected and its FormType equals the KdWriteOff enum
            // value written as a decimal string. One such option is enough to set the flag.
            isWriteOff = this.MrpGlobalDataContext.SchemaDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdWriteOff).ToString()).ToList().Count > 0;
            // Returning true skips the policy: it is skipped only with multi-org write-off enabled,
            // an FN option selected and no ATO material in the run.
            return isEnableWriteOff && isWriteOff && !this.MrpGlobalDataContext.IsHasAtoMaterial;
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // Decision table: with ATO material present and either write-off selected or compute
            // data objects passed in, the ATO path runs. Every other case, including the case with
            // no ATO material, takes the normal path.
            if (this.MrpGlobalDataContext.IsHasAtoMaterial)
            {
                if (isWriteOff || this.MrpGlobalDataContext.ComputeDataObjects.Count > 0)//当存在选择计算物料接口传入的需求时，也要做反冲逻辑
                {
                    AtoPrepareQueryObject(queryObj, queryInfo);
                }
                else
                {
                    NormaPrepareQueryObject(queryObj, queryInfo);
                }
            }
            else
            {
                NormaPrepareQueryObject(queryObj, queryInfo);
            }
        }


        public virtual void NormaPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // Normal path: inner joins on the compute-data table by forecast header id and entry
            // id. These are limited to the forecast form id and this run's ComputeId, so forecast
            // rows not recorded in the run's compute data are never read.
            StringBuilder sb = new StringBuilder();
            EntityTable entityTable = queryInfo.GetEntityTable(BusinessInfoConst.FEntity);
            //预测单需求数据来自反算数据
            sb.AppendFormat(" inner join {0} on {0}.FRelationInterId={1}.fid "
            , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, entityTable.TableNameAs)
            .AppendFormat(" and {0}.FRelationEntryId={1}.fentryid "
            , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, entityTable.TableNameAs)
            .AppendFormat(" and {0}.FRelationFormId='{1}' "
            , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, FormIdConst.PLN_FORECAST)
             .AppendFormat(" and {0}.FId='{1}' \r\n"
             , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, this.MrpGlobalDataContext.ComputeId);
            //预测需求的物料数据
            sb.AppendFormat(" inner join {0} mtrl on mtrl.fcomputeid={1}.fcomputeid and mtrl.fmaterialid={1}.frelationmaterialid \r\n"
                , this.MrpGlobalDataContext.T_MRP_MATERIALDATA, this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
            // The material table is aliased "mtrl", and the same alias is passed to
            // OnPrepareMaterialFilter so the filter's columns resolve.
            sb.AppendLine(OnPrepareMaterialFilter(queryInfo, "mtrl")); //物料过滤
            // The joins are appended after the FROM clause the base already built, and they refer
            // to its entity table alias.
            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sb.ToString();
        }

        /// <summary>
        /// 存在开启多组织避免重复需求来源考虑，因此反冲单据可以不考虑控制策略里设置业务对象，但是还是要考虑物料是否为标准物料
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        public virtual void AtoPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            StringBuilder sb = new StringBuilder();
            // The header table is needed only in the else branch, to match form id and bill type
            // against the scheme's demand-source options.
            EntityTable mainTalbeInfo = queryInfo.GetEntityTable(BusinessInfoConst.FBillHead);
            EntityTable entityTable = queryInfo.GetEntityTable(BusinessInfoConst.FEntity);
            // The compute-data join is used only when write-off is not selected and some compute
            // data object names this target form (ignoring case). Example: isWriteOff false, with
            // compute objects only for sales orders, falls to the else branch.
            if (!isWriteOff && this.MrpGlobalDataContext.ComputeDataObjects.Any(p => Convert.ToString(p["RelationFormId_Id"]).Equals(this.TargetFormId, StringComparison.OrdinalIgnoreCase)))
            {
                //预测单需求数据来自反算数据---计算物料触发不考虑组织间距
                sb.AppendFormat(" inner join {0} on {0}.FRelationInterId={1}.fid "
                    , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, entityTable.TableNameAs)
                    .AppendFormat(" and {0}.FRelationEntryId={1}.fentryid "
                        , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, entityTable.TableNameAs)
                    .AppendFormat(" and {0}.FRelationFormId='{1}' "
                        , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, FormIdConst.PLN_FORECAST)
                    .AppendFormat(" and {0}.FId='{1}' \r\n"
                        , this.MrpGlobalDataContext.T_MRP_COMPUTEDATA, this.MrpGlobalDataContext.ComputeId);

                //预测需求的物料数据
                sb.AppendFormat(" inner join {0} mtrl on mtrl.fcomputeid={1}.fcomputeid and mtrl.fmaterialid={1}.frelationmaterialid \r\n"
                    , this.MrpGlobalDataContext.T_MRP_MATERIALDATA, this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
            }
            else
            {
                //反冲只考虑物料是否是标准物料，没有考虑控制策略设置的业务对象，因此反冲来源的需求不受控制策略控制
                //预测需求的物料数据
                sb.AppendFormat(" inner join {0} mtrl on  mtrl.fmaterialid={1}.FMATERIALID \r\n"
                    , this.MrpGlobalDataContext.T_MRP_MATERIALDATA, entityTable.TableNameAs);
                // In the else branch, mtrl is matched by material id alone, and mtrlc keeps only
                // material rows flagged FISATO='1'. Non-ATO forecast materials drop out here.
                sb.AppendFormat(" inner join {0} mtrlc on  mtrl.FENTRYID=mtrlc.FENTRYID and mtrlc.FISATO='1' \r\n"
                    , this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
                // ho ties the material rows' compute id to the scheme's MRP option row, which
                // keeps mtrl to this scheme's computation.
                sb.AppendFormat(" inner join t_pln_mrpoption ho on ho.fcomputeid=mtrl.fcomputeid and ho.FID={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
                // mdo keeps a forecast bill only if its form id and bill type match a selected
                // option row of the same scheme. Bill types that are not selected are excluded.
                sb.AppendFormat(" inner join T_PLN_MRPDSOPTIONENTRY mdo on mdo.fisselect='1' ");
                sb.AppendFormat(" and mdo.fformid={0}.fformid ", mainTalbeInfo.TableNameAs);
                sb.AppendFormat(" and mdo.fbilltypeid={0}.FBILLTYPEID ", mainTalbeInfo.TableNameAs);
                sb.AppendFormat(" and mdo.fid=ho.fid and mdo.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            }
            sb.AppendLine(OnPrepareMaterialFilter(queryInfo, "mtrl")); //物料过滤
            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sb.ToString();
        }

        /// <summary>
        /// 多组织相关：预测单没有订单维度控制
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="materialTableNameAs"></param>
        /// <returns></returns>
        protected override string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            return string.Empty;//预测单与仓库控制策略无关，因此需要返回固定值，防止查询控制策略导致计划建议生成逻辑错误
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // 适配计划时区
            dataEntity["ForwardDate"] = dataEntity["PlanStartDate"];
            dataEntity["BackwardDate"] = dataEntity["PlanFinishDate"];
            base.PreprocessDataObject(dataEntity, ref bCancel);
        }

        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // The base runs first. Then priorities are filled, and after that calculated entries
            // are removed, so the removal works on the loaded set.
            base.BeforeProcessDataEntities(processObjects);

            // 非常规MRP算法需要对业务数据填充优先级
            this.SimMrpFillPriority(processObjects, "PLN_FORECAST");

            // 根据单据体是否已计算来取数
            this.FilterSoEntryByIsMRPCal(processObjects);
        }

        /// <summary>
        /// 根据单据体是否已计算来取数
        /// </summary>
        /// <param name="processObjects"></param>
        private void FilterSoEntryByIsMRPCal(IEnumerable<DynamicObject> processObjects)
        {
            // Does nothing unless the context asks for uncalculated demand bills only.
            if (!this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                return;
            }
            List<DynamicObject> objList = new List<DynamicObject>();
            if (ListUtils.IsEmpty(processObjects))
            {
                return;
            }
            objList = processObjects.ToList();

            StringBuilder sqlBuilder = new StringBuilder();
            // Distinct entry ids go into one array parameter. GetSqlWithCardinality turns that
            // parameter into the table expression joined as C.
            object[] entryIds = objList.Select(p => p["RelationEntryId"]).Distinct().ToArray();
            string statement = StringUtils.GetSqlWithCardinality(entryIds.Length, "@FENTRYID", 1, true);
            sqlBuilder.AppendFormat(" select FOE.FENTRYID,FOE.FID from T_PLN_FORECASTENTRY FOE INNER JOIN {0}  C ON FOE.FENTRYID=C.FID where FOE.FISMRPCAL='1'  ; ", statement);

            HashSet<long> calSoEntryIds = new HashSet<long>();
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlBuilder.ToString(), new List<SqlParam>() { new SqlParam("@FENTRYID", KDDbType.Object, entryIds) }))
            {
                long soEntryId;
                while (reader.Read())
                {
                    soEntryId = Convert.ToInt64(reader[0]);
                    // Ids of zero or less are ignored.
                    if (soEntryId > 0)
                    {
                        calSoEntryIds.Add(soEntryId);
                    }
                }
            }

            if (ListUtils.IsEmpty(calSoEntryIds))
            {
                return;
            }
            //实际处理的数据方法，移除已参与计算的
            for (int i = this.RelativeDataEntities.Count() - 1; i >= 0; i--)
            {
                long fEntryId = Convert.ToInt64(this.RelativeDataEntities[i]["RelationEntryId"]);
                if (calSoEntryIds.Contains(fEntryId))
                {
                    this.RelativeDataEntities.RemoveAt(i);
                }
            }
        }

        protected override void ProcessDemandReleaseType(DynamicObject dataEntity, MrpMaterialDataForDSView materialRowView)
        {
            // The entity must be a DemandData, or the cast throws.
            DemandData demandData = (DemandData)dataEntity;
            long supplyOrgId = demandData.SupplyOrgId_Id;
            // A zero supply organization falls back to the demand organization.
            if (supplyOrgId == 0L)
            {
                supplyOrgId = demandData.DemandOrgId_Id;
            }
            // If both are zero, neither the base logic runs nor the release type changes.
            if (supplyOrgId > 0)
            {
                // A production organization keeps the base release logic. A store-out-only
                // organization gets the PPBOM release type as its numeric string and a zero BOM.
                // An organization with neither function leaves the row untouched.
                if (MrpGlobalDataContext.HasOrgFunc(Context, supplyOrgId, BusinessInfoConst.IsProduce))
                {
                    base.ProcessDemandReleaseType(dataEntity, materialRowView);
                }
                else if (MrpGlobalDataContext.HasOrgFunc(Context, supplyOrgId, BusinessInfoConst.IsStoreOut))
                {
                    demandData.ReleaseType = Enums.Enu_ReleaseType.PPBOM.ToString("D");
                    demandData.BomId_Id = 0;
                }
            }
        }
    }
}
