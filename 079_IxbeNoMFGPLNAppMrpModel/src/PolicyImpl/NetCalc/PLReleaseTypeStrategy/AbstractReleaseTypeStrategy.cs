/*
 * Base class for the strategies that fill a plan order according to how it will be released.
 * InitializeContext must run before Execute: it resets OperationResult to success and binds the
 * demand row and the plan order view. It also pulls the Context, metadata and global data from the
 * service provider, picks the bill type from the planning strategy, resolves the supply-side
 * material and starts an empty department cache, then calls OnInitializeSubLogicUnit. Execute runs
 * OnExecuteSubLogicUnit only while OperationResult still reports success. Subclasses use
 * LoadWorkshopIdByMasterId to map a department master id to the supply org's department.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.PLReleaseTypeStrategy
{
    /// <summary>
    /// 计划订单下达类型策略：基类
    /// </summary>
    public abstract class AbstractReleaseTypeStrategy
    {
        #region 上下文
        public Context Context { get; private set; }

        public MrpGlobalDataContext MrpGlobalDataContext { get; private set; }

        public MrpMetadataContext MrpMetadataContext { get; private set; }

        public MrpDemandContext MrpDemandContext { get; private set; }

        public MrpPlanOrderBillView PlanOrderDataView { get; private set; }

        /// <summary>
        /// 需求方物料
        /// </summary>
        protected MrpCalcBillView.MaterialData DemandMaterialRowView { get; private set; }

        /// <summary>
        /// 供应方物料
        /// </summary>
        protected MrpCalcBillView.MaterialData SupplyMaterialRowView { get; private set; }

        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        public IOperationResult OperationResult { get; set; }

        /// <summary>
        /// 生产部门缓存：键为“主ID|供应组织”
        /// </summary>
        protected Dictionary<string, long> DctPSWorkShopIds { get; set; }
        #endregion

        #region 执行
        /// <summary>
        /// 执行
        /// </summary>
        public void Execute()
        {
            // A failure recorded between initialization and execution suppresses the subclass
            // logic entirely.
            if (!this.OperationResult.IsSuccess)
                return;
            this.OnExecuteSubLogicUnit();
        }

        /// <summary>
        /// 初始化上下文
        /// </summary>
        public void InitializeContext(MrpDemandContext demandContextRow, DynamicObject planOrderData, IExtendServiceProvider serviceProvider)
        {
            if (this.OperationResult == null)
            {
                this.OperationResult = new OperationResult();
            }
            // Every initialization starts as a success, even when an OperationResult assigned from
            // outside had already failed.
            this.OperationResult.IsSuccess = true;
            this.MrpDemandContext = demandContextRow;
            // All later field writes by this class and its subclasses go through this typed view
            // of the plan order.
            this.PlanOrderDataView = (MrpPlanOrderBillView)planOrderData;
            this.ExtendServiceProvider = serviceProvider;
            if (this.ExtendServiceProvider != null)
            {
                this.Context = this.ExtendServiceProvider.GetService<Context>();
                this.MrpMetadataContext = this.ExtendServiceProvider.GetService<MrpMetadataContext>();
                this.MrpGlobalDataContext = this.ExtendServiceProvider.GetService<MrpGlobalDataContext>();
            }
            // The demand-side material is always taken from the demand row, whatever the supply
            // org.
            this.DemandMaterialRowView = (MrpCalcBillView.MaterialData)demandContextRow.MaterialDataEntity;
            //单据类型：按计划策略区分
            this.PlanOrderDataView.FBillTypeID_Id = this.DemandMaterialRowView.PlanningStrategy == Enums.Enu_PlanStrategy.KdMPS.ToString("D")
                ? "4c1b07214adb4651aa2437ef48738af9"
                : "77ddfb5c4daa44d288b4e9efbd768e94";
            // Reset so that a reused instance does not keep the previous row's supply material; it
            // stays null when materials are not shared, the orgs differ and the supply org is not
            // recognised, and the subclasses check for null.
            this.SupplyMaterialRowView = null;
            //共享或供需组织相同时，供应方物料即需求方物料
            if (this.MrpGlobalDataContext.bMtrlShare || this.PlanOrderDataView.SupplyOrgId_Id == this.PlanOrderDataView.DemandOrgId_Id)
            {
                this.SupplyMaterialRowView = this.DemandMaterialRowView;
            }
            else if (this.MrpGlobalDataContext.IsSupplyOrg(this.PlanOrderDataView.SupplyOrgId_Id))
            {
                // Different supply org: the supply org's own material record is loaded by the plan
                // order's SupplyMaterialId.
                this.SupplyMaterialRowView = (MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.MaterialDataObject(this.PlanOrderDataView.SupplyMaterialId_Id);
            }
            // The cache is recreated on every initialization, so lookups are reused only until the
            // next plan order is bound.
            this.DctPSWorkShopIds = new Dictionary<string, long>();
            this.OnInitializeSubLogicUnit();
        }

        /// <summary>
        /// 执行子接口
        /// </summary>
        protected virtual void OnExecuteSubLogicUnit()
        {
        }

        /// <summary>
        /// 初始化子接口
        /// </summary>
        protected virtual void OnInitializeSubLogicUnit()
        {
        }
        #endregion

        #region 生产部门
        /// <summary>
        /// 根据主ID和供应组织取已审核、未禁用的生产部门
        /// </summary>
        protected long LoadWorkshopIdByMasterId(long masterId, long supplyOrgId)
        {
            // 0 is the result for a department that is not found or fails the status check. For
            // example, masterId 100 and supplyOrgId 1 use the key "100|1".
            long workShopId = 0;
            string key = string.Format("{0}|{1}", masterId, supplyOrgId);
            if (this.DctPSWorkShopIds.TryGetValue(key, out workShopId))
            {
                return workShopId;
            }
            List<string> selectFields = new List<string>();
            selectFields.Add("FDocumentStatus");
            selectFields.Add("FForbidStatus");
            selectFields.Add("FUseOrgId");
            DynamicObject department = MFGBaseDataHelperUtil.LoadBaseDataObject(this.Context, "BD_Department", masterId, supplyOrgId, selectFields);
            if (!ObjectUtils.IsNullOrEmpty(department))
            {
                string documentStatus = department.GetDynamicValue<string>("DocumentStatus", null);
                string forbidStatus = department.GetDynamicValue<string>("ForbidStatus", null);
                // Any other pair of status values leaves workShopId at 0.
                if (documentStatus.Equals("C") && forbidStatus.Equals("A"))
                {
                    workShopId = Convert.ToInt64(department["Id"]);
                }
            }
            // A 0 result is cached as well, so a failed lookup is not repeated; Add cannot collide
            // because TryGetValue has just missed this key.
            this.DctPSWorkShopIds.Add(key, workShopId);
            return workShopId;
        }
        #endregion
    }
}
