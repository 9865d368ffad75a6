/*
 * Collects material rows into the MRP run's shared in-memory material set, filtering and enriching
 * each row on the way. Initialization gathers the demand and supply organization ids of the plan
 * area options into lstOrg. Per-row preprocessing skips materials already registered or rejected
 * by IsNeedCalc, registers the rest in DSMaterialItems, then resolves low-level code, work
 * calendar, extend attributes and calendar-based date scope. Helper methods build SQL filter
 * fragments on planning strategy and, in MRP run mode, order policy. After execution the collected
 * rows are saved and, for reorder-point plans, both material data tables are stamped with the
 * compute id.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.WorkCalCustomBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope
{
    /// <summary>
    /// 物料选取范围 - 具体实现类的抽象基类
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("物料范围策略--({ProgressMessage})--{Name}")]
    public abstract class AbstractMaterialDataPolicy : AbstractMrpMemDataPolicy
    {
        #region 虚函数/override抽象基类抽象函数实现

        /// <summary>
        /// 初始化 - 在同步数据之前进行策略初始化
        /// </summary>
        protected override void OnInitializeDataPolicy()
        {
            // Runs the base initialization first, then fills lstOrg with both the demand and the
            // supply organization of every plan area option; IsNeedCalc reads this set when
            // materials are not shared.
            base.OnInitializeDataPolicy();
            long orgId = 0;
            // An organization that appears in several options, or as both demand and supply, is
            // stored once because lstOrg is a set.
            foreach (PlanAreaOption op in MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList)
            {
                orgId = op.DemandOrgId_Id;
                if (!lstOrg.Contains(orgId))
                {
                    lstOrg.Add(orgId);
                }

                orgId = op.SupplyOrgId_Id;
                if (!lstOrg.Contains(orgId))
                {
                    lstOrg.Add(orgId);
                }
            }
        }

        /// <summary>
        /// 物料分录实体
        /// </summary>
        protected override Entity EntryEntity
        {
            get
            {
                // Yields null instead of throwing while BusinessInfo has not been set.
                return (BusinessInfo != null) ? BusinessInfo.GetEntity("FMaterialEntity") : null;
            }
        }

        /// <summary>
        /// 重载基类判断是否加载相关信息方法
        /// </summary>
        protected override bool IsLoadReferenceData
        {
            get
            {
                // Returning true tells the base policy to load reference data for the collected
                // materials.
                return true;
            }
        }

        /// <summary>
        /// 重载物料选取收集过滤条件建造器参数
        /// </summary>
        /// <param name="para"></param>
        protected override void OnPrepareQueryParameter(QueryBuilderParemeter para)
        {
            // Marks the material query as distinct, so identical result rows are collapsed before
            // preprocessing.
            para.IsDistincted = true;
        }

        /// <summary>
        /// 基类将对每行物料信息调用预处理方法
        /// </summary>
        /// <param name="dataEntity">物料数据行</param>
        /// <param name="bCancel">是否跳过当前行计算</param>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            MaterialData materialRow = (MaterialData)dataEntity;
            // The first row for a material id wins; later rows with the same id are cancelled
            // here, which also keeps the dictionary Add below from meeting a duplicate key.
            bCancel = MrpGlobalDataContext.DSMaterialItems.Keys.Contains(materialRow.MaterialId);
            if (bCancel) return;
            
            // Filtering happens before registration, so rows rejected by IsNeedCalc never enter
            // DSMaterialItems.
            bCancel = !IsNeedCalc((MaterialData)dataEntity);
            if (bCancel) return;

            // Registration comes before the calendar check, so a row cancelled for lacking a
            // calendar stays in DSMaterialItems.
            MrpGlobalDataContext.DSMaterialItems.Add(materialRow.MaterialId, materialRow);
            // An economic order quantity of 0 is replaced by 1; other values are kept as read.
            if (materialRow.EOQ == 0) materialRow.EOQ = 1;

            //MRP低层码特殊处理
            UpdateMaterialLLCInfo(materialRow);

            //处理物料工作日历默认
            UpdateMaterialWorkCalInfo((MaterialData)dataEntity);
            // When neither the workshop nor the use organization yields a calendar, the row is
            // cancelled and the attribute and date steps below are skipped.
            if (materialRow.WorkCalId <= 0)
            {
                bCancel = true;
                return;
            }

            // Passing false adds the PLANMATERIALATTR_WITHPLAN flag rather than removing it.
            UpdateMaterialExtendAttributeInfo((MaterialData)dataEntity, Enu_MrpMaterialExtendControl.PLANMATERIALATTR_WITHPLAN, false);
            UpdateMaterialExtendDSAttributeInfo((MaterialData)dataEntity);
            // Runs last because it reads the WorkCalId resolved above.
            UpdateMaterialDateScopeInfo(dataEntity);
        }

        /// <summary>
        /// 基类将对执行完成后调用方法
        /// </summary>
        protected override void AfterExecuteDataPolicy()
        {
            base.AfterExecuteDataPolicy();
            // The save and the reorder-point id update are both skipped when no related entities
            // were collected; the id update runs after SaveDataObject.
            if (RelativeDataEntities != null && !ListUtils.IsEmpty(RelativeDataEntities))
            {
                SaveDataObject();
                UpdateTableIDForRop();
            }
        }

        #endregion

        /// <summary>
        /// 计划组织集合
        /// </summary>
        private HashSet<long> lstOrg = new HashSet<long>();

        /// <summary>
        /// 更新物料低层码信息
        /// </summary>
        /// <param name="materialRow"></param>
        protected void UpdateMaterialLLCInfo(MaterialData materialRow)
        {
            // Resolves the customize policy from the extend service provider and passes it the row
            // together with that provider.
            IMRPCustomizePolicy customizePolicy = ExtendServiceProvider.GetService<IMRPCustomizePolicy>() as IMRPCustomizePolicy;
            customizePolicy.UpdateMaterialLLCInfo(materialRow, this.ExtendServiceProvider);
        }

        /// <summary>
        /// 更新物料BOM属性信息
        /// 整体架构考虑下转移到物料集合初始化收集阶段 - 减少对附属DataView的频繁调用
        /// </summary>
        /// <param name="materialRow"></param>
        protected virtual void UpdateMaterialBomInfo(MaterialData materialRow)
        {
        }

        /// <summary>
        /// 更新物料工作日历信息
        /// </summary>
        /// <param name="materialRow"></param>
        protected void UpdateMaterialWorkCalInfo(MaterialData materialRow)
        {
            // A calendar already on the row is kept; lookup happens only when WorkCalId is zero or
            // negative.
            if (materialRow.WorkCalId > 0) return;
            
            // Tries the workshop first, passing 2 with WorkShopId; if that returns 0 it retries
            // with the use organization, passing 1.
            materialRow.WorkCalId = MrpDSDataUtil.FindWorkCalId(MrpGlobalDataContext, materialRow.WorkShopId, 2);
            if (materialRow.WorkCalId == 0)
            {
                // If this lookup also returns 0, WorkCalId stays non-positive and
                // PreprocessDataObject cancels the row.
                materialRow.WorkCalId = MrpDSDataUtil.FindWorkCalId(MrpGlobalDataContext, materialRow.UseOrgId_Id, 1);
            }
        }

        /// <summary>
        /// 更新物料扩展属性信息
        /// </summary>
        /// <param name="materialRow"></param>
        /// <param name="attribute"></param>
        protected void UpdateMaterialExtendAttributeInfo(MaterialData materialRow, Enu_MrpMaterialExtendControl attribute, bool bRemoveAttr = false)
        {
            // The same flag is either removed or added through MrpNetCalcUtil depending on
            // bRemoveAttr.
            if (bRemoveAttr)
            {
                MrpNetCalcUtil.RemoveMtrlExtendAttribute(materialRow, attribute);
            }
            else
            {
                MrpNetCalcUtil.AddMtrlExtendAttribute(materialRow, attribute);
            }
        }

        /// <summary>
        /// 更新物料扩展属性信息 - 组织属性信息
        /// </summary>
        /// <param name="materialRow"></param>
        protected void UpdateMaterialExtendDSAttributeInfo(MaterialData materialRow)
        {
            //如果物料存在需求组织中则设置物料属性 - 需求组织
            if (MrpGlobalDataContext.IsDemandOrg(materialRow.UseOrgId_Id))
            {
                // Both checks are independent, so a use organization that is both demand and
                // supply gets both flags.
                MrpNetCalcUtil.AddMtrlExtendAttribute(materialRow, Enu_MrpMaterialExtendControl.MTLGENATTR_ISDEMANDORG);
            }

            //如果物料存在供应组织则设置物料属性 - 供应组织
            if (MrpGlobalDataContext.IsSupplyOrg(materialRow.UseOrgId_Id))
            {
                MrpNetCalcUtil.AddMtrlExtendAttribute(materialRow, Enu_MrpMaterialExtendControl.MTLGENATTR_ISSUPPLYORG);
            }
        }

        /// <summary>
        /// 更新开始时间与结束时间
        /// </summary>
        /// <param name="materialRow"></param>
        protected void UpdateMaterialDateScopeInfo(DynamicObject materialRow)
        {
            // Defaults use calendar days from the run start; for example StartDate on the 1st with
            // DTFDays 3 gives DTFDate on the 4th. These values remain when no calendar loads or a
            // later step returns early.
            materialRow["StartDate"] = MrpGlobalDataContext.StartDate;
            materialRow["EndDate"] = MrpGlobalDataContext.EndDate;

            long nDTFDays = Convert.ToInt64(materialRow["DTFDays"]);
            long nPTFDays = Convert.ToInt64(materialRow["PTFDays"]);

            materialRow["DTFDate"] = MrpGlobalDataContext.StartDate.AddDays(nDTFDays);
            materialRow["PTFDate"] = MrpGlobalDataContext.StartDate.AddDays(nPTFDays);

            CalendarCacheObject calendarCacheObj = null;
            long nWorkCalId = Convert.ToInt64(materialRow["WorkCalId"]);
            // A calendar is loaded only for a positive WorkCalId; otherwise the calendar-day
            // defaults above stand.
            if (nWorkCalId > 0)
            {
                calendarCacheObj = MFGCalendarHelperUtil.LoadCalendarCacheObject(Context, nWorkCalId, false);
            }

            if (calendarCacheObj != null)
            {
                DynamicObject calendarBeginRow = null;
                DynamicObject calendarEndRow = null;
                DynamicObject calendarSysRow = null;

                calendarCacheObj.TryGetWorkDateEntityRow(MrpGlobalDataContext.StartDate, out calendarBeginRow, true);
                calendarCacheObj.TryGetWorkDateEntityRow(MrpGlobalDataContext.EndDate, out calendarEndRow, true);
                // Looks up work-date rows for the run start, run end and system date; any of them
                // may come back null.
                calendarCacheObj.TryGetWorkDateEntityRow(MrpGlobalDataContext.SysDateTime, out calendarSysRow, true);
                // If the system date is not a work date, its plain date row is used instead.
                if (calendarSysRow == null)
                {
                    calendarCacheObj.TryGetDateEntityRow(MrpGlobalDataContext.SysDateTime, out calendarSysRow);
                }
                // A system date missing from the calendar entirely is logged against the material
                // number, and the method returns with the calendar-day defaults.
                if (calendarSysRow == null)
                {
                    ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(String.Format(ResManager.LoadKDString("物料【{0}】日历无效：当前日期在此日历上不存在！", "015095000003074", SubSystemType.MFG), materialRow["MaterialNumber"].ToString()));
                    return;
                }

                // A run start not found on the calendar falls back to the system date's row.
                calendarBeginRow = calendarBeginRow == null ? calendarSysRow : calendarBeginRow;
                // Without a maximum work-date row the method stops, leaving StartDate and EndDate
                // at the run values.
                if (calendarCacheObj.MaxWorkDateRow == null) return;

                // A run end not found on the calendar falls back to the calendar's last work date.
                calendarEndRow = calendarEndRow == null ? calendarCacheObj.MaxWorkDateRow : calendarEndRow;

                DateTime? calBegDate = ((WorkCalData)calendarBeginRow).Day;
                DateTime? calEndDate = ((WorkCalData)calendarEndRow).Day;
                materialRow["StartDate"] = calBegDate;
                materialRow["EndDate"] = calEndDate;

                // Fence dates are recomputed in work days from the calendar start; the last
                // argument is calBegDate for the demand fence and calEndDate for the planning
                // fence.
                materialRow["DTFDate"] = calendarCacheObj.GetWorkDate(calBegDate, nDTFDays, false, calBegDate);
                materialRow["PTFDate"] = calendarCacheObj.GetWorkDate(calBegDate, nPTFDays, false, calEndDate);
            }
        }

        /// <summary>
        /// 重载物料范围是否需要处理方法
        /// </summary>
        /// <param name="materialRow"></param>
        /// <returns></returns>
        protected virtual bool IsNeedCalc(MaterialData materialRow)
        {
            bool bCalc = true;
            // With shared materials any non-null row passes; otherwise the use organization must
            // be in lstOrg, e.g. lstOrg {100, 200} and use org 300 gives false and the row is
            // skipped.
            if (MrpGlobalDataContext.bMtrlShare)
            {
                bCalc = (materialRow != null);
            }
            else
            {
                bCalc = (materialRow != null) && lstOrg.Contains(materialRow.UseOrgId_Id);
            }
            return bCalc;
        }

        /// <summary>
        /// 获取物料计划过滤字符串
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <returns></returns>
        protected virtual string GetMaterialPlanStrategyFilterString(QueryInfo queryInfo)
        {
            List<string> lstOrderPolicy = new List<string>();
            // Format "D" writes the enum's numeric value, so a member with value n becomes the
            // quoted literal 'n' in the IN list.
            lstOrderPolicy.Add(string.Format("'{0}'", Enu_PlanStrategy.KdMPS.ToString("D")));
            lstOrderPolicy.Add(string.Format("'{0}'", Enu_PlanStrategy.KdMRP.ToString("D")));
            lstOrderPolicy.Add(string.Format("'{0}'", Enu_PlanStrategy.KdNone.ToString("D")));

            StringBuilder fsb = new StringBuilder();
            Field planField = TargetFormMetadata.BusinessInfo.GetField("FPlanningStrategy");
            // The planning-strategy column is qualified with the alias of the table that holds it
            // in this query.
            EntityTable planEntityTable = GetQueryTableInfo(queryInfo, planField);
            fsb.AppendFormat(" and {0}.FPlanningStrategy in ({1}) ",
                planEntityTable.TableNameAs, String.Join(",", lstOrderPolicy));
            // The order-policy restriction is appended only in KdRunMrp mode; other modes filter
            // on planning strategy alone.
            if (MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KdRunMrp)
            {
                fsb.AppendLine(GetMaterialOrderPolicyFilterString(planEntityTable));
            }
            return fsb.ToString();
        }

        /// <summary>
        /// 获取物料订货策略过滤字符串
        /// </summary>
        /// <param name="planEntityTable"></param>
        /// <returns></returns>
        protected virtual string GetMaterialOrderPolicyFilterString(EntityTable planEntityTable)
        {
            StringBuilder fsb = new StringBuilder();
            // Reorder-point plans keep only OP_ROP materials; all other plans keep MTO, ATO and
            // ETO materials.
            if (MrpGlobalDataContext.IsRopPlan)
            {
                fsb.AppendFormat(" and {0}.FOrderPolicy = '{1}' ",
                                 planEntityTable.TableNameAs,
                                 Enu_OrderStrategy.OP_ROP.ToString("D"));
            }
            else
            {
                List<string> lstOrderPolicy = new List<string>();
                lstOrderPolicy.Add(string.Format("'{0}'", Enu_OrderStrategy.OP_MTO.ToString("D")));
                lstOrderPolicy.Add(string.Format("'{0}'", Enu_OrderStrategy.OP_ATO.ToString("D")));
                lstOrderPolicy.Add(string.Format("'{0}'", Enu_OrderStrategy.OP_ETO.ToString("D")));

                fsb.AppendFormat(" and {0}.FOrderPolicy in ({1}) ",
                                 planEntityTable.TableNameAs,
                                 String.Join(",", lstOrderPolicy));
            }

            return fsb.ToString();
        }

        /// <summary>
        /// 再订货点计划刷新物料数据ID
        /// </summary>
        protected virtual void UpdateTableIDForRop()
        {
            // Only reorder-point plans rewrite the table ids.
            if (!MrpGlobalDataContext.IsRopPlan)
            {
                return;
            }

            // The statement has no WHERE clause, so every row of each table gets FID set to the
            // current ComputeId.
            string strTemps = " UPDATE {0} SET FID='{1}' ";
            List<string> lstSqlScripts = new List<string>();
            lstSqlScripts.Add(string.Format(strTemps, MrpGlobalDataContext.T_MRP_MATERIALDATA, MrpGlobalDataContext.ComputeId));
            lstSqlScripts.Add(string.Format(strTemps, MrpGlobalDataContext.T_MRP_MATERIALDATA_C, MrpGlobalDataContext.ComputeId));
            // Both updates go through one ExecuteBatch call, with the batch size equal to the
            // number of scripts.
            AppServiceContext.DbUtils.ExecuteBatch(Context, lstSqlScripts, lstSqlScripts.Count);
        }
    }
}
