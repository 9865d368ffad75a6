/*
 * Post-save handling for reserve view rows, each of which holds a "TopEntity" collection.
 * ReleaseChildDemand sends rows whose real base quantity is negative to the reserve-link service,
 * adding back what the source demand already holds for its BOM entry. WriteBackReserveTypeField
 * marks demand bills that still have reserved quantity with the engineering-reverse reserve type.
 * RetSetViewDataAfterSaver folds the reserved quantity into the base quantity and clears the lines
 * below each row. The release and write-back steps read RealBaseQty and BaseReservedQty, and the
 * reset overwrites both, so they have to run before the reset.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        public ReverseView()
            : base()
        {
        }

        private List<string> LstDemandBillFormId = new List<string>();//需求单需求单据标识
        private Dictionary<string, DynamicObject> reserveViewDataSet = new Dictionary<string, DynamicObject>(); //界面的原始数据，传入调用服务
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();
        private string curTreeNoteId = string.Empty;

        private Dictionary<string, string> ppbomFormIds = new Dictionary<string, string>();
        #region 选择了正向BOM，预留视图单据的查询和转换

        /// <summary>
        /// 释放子需求
        /// </summary>
        /// <param name="lstViewData"></param>
        protected void ReleaseChildDemand(List<DynamicObject> lstViewData)
        {
            // A null or empty list returns at once and calls no service.
            if (ListUtils.IsEmpty(lstViewData))
            {
                return;
            }

            // Flattens every TopEntity row of every view object and keeps only rows whose
            // RealBaseQty is below zero. Each kept row is keyed by its source demand bill (form,
            // inner ID, entry ID) and its BOM entry.
            List<BomChildDemandInfo> lstBomChildDemandInfo = lstViewData.SelectMany(p => p["TopEntity"] as DynamicObjectCollection, (p, c) => new { p, c }).Where(
                a => a.c.GetDynamicObjectItemValue("RealBaseQty", 0M) < 0).Select(a =>
                    {
                        OriBillInfo oriBillInfo = new OriBillInfo(a.c.GetDynamicObjectItemValue("SrcDemandFormId_Id", ""), a.c.GetDynamicObjectItemValue("SrcDemandInterId", ""), a.c.GetDynamicObjectItemValue("SrcDemandEntryId", ""));
                        long returnValue = a.c.GetDynamicObjectItemValue("BomEntryId", 0L);
                        // The released quantity is the negative real quantity plus what the demand
                        // already holds for this BOM entry. For example, RealBaseQty -5 with 8
                        // already reserved gives 3.
                        decimal quantity = a.c.GetDynamicObjectItemValue("RealBaseQty", 0M) + this.GetDemandHasReserveQty(new OriBillInfo(a.c.GetDynamicObjectItemValue("SrcDemandFormId_Id", ""), a.c.GetDynamicObjectItemValue("SrcDemandInterId", ""), a.c.GetDynamicObjectItemValue("SrcDemandEntryId", "")), a.c.GetDynamicObjectItemValue("BomEntryId", 0L));
                        return new BomChildDemandInfo(oriBillInfo, returnValue, quantity);
                    }).ToList<BomChildDemandInfo>();
            // When no row has a negative quantity, the service is not called.
            if (ListUtils.IsEmpty(lstBomChildDemandInfo))
            {
                return;
            }

            ReserveArgs<BomChildDemandInfo> reserveArgs = new ReserveArgs<BomChildDemandInfo>();
            reserveArgs.SelectRows = lstBomChildDemandInfo;
            ReserveLinkServiceHelper.ReleaseChildDemand(this.View.Context, reserveArgs);
        }

        /// <summary>
        /// 回写预留类型，如果界面展示的不是工程变更则需要重新获取
        /// </summary>
        /// <param name="lstViewData"></param>
        protected void WriteBackReserveTypeField(List<DynamicObject> lstViewData)
        {
            // This is read on every path, even though only the PPBOM branch uses it, so
            // OperationBillBusinessInfo must be set before this runs.
            string filedMasterID = reserveOption.OperationBillBusinessInfo.GetForm().Id;
            string reserveTypeFieldKey = string.Empty;
            BusinessInfo operationBillBusinessInfo = null;
            //如果来源的需求单据为PPBOM就按标准方式(回写工程预留类型，回写PPBOM)，ppbom回写给自己的预留类型字段
            if (isPPbom)
            {
                // A production order source writes back to PRD_PPBOM metadata; any other source
                // writes back to SUB_PPBOM. Both use the "FReserveType" field.
                if (StringUtils.EqualsIgnoreCase(filedMasterID, "PRD_MO"))
                {
                    reserveTypeFieldKey = "FReserveType";
                    operationBillBusinessInfo = (MetaDataServiceHelper.Load(this.View.Context, "PRD_PPBOM", true) as FormMetadata).BusinessInfo;
                }
                else
                {
                    reserveTypeFieldKey = "FReserveType";
                    operationBillBusinessInfo = (MetaDataServiceHelper.Load(this.View.Context, "SUB_PPBOM", true) as FormMetadata).BusinessInfo;
                }
            }
            else
            {
                // Outside the PPBOM case, the bill and the field key come from the reserve options
                // as they are.
                operationBillBusinessInfo = reserveOption.OperationBillBusinessInfo;
                reserveTypeFieldKey = reserveOption.ReserveTypeFieldKey;
            }
            // Only the non-PPBOM branch can reach this with a blank key, and then nothing is
            // written back.
            if (string.IsNullOrWhiteSpace(reserveTypeFieldKey))
            {
                return;
            }

            // Unlike the release step, this keys on the Demand* fields rather than SrcDemand*. It
            // keeps only rows that name a demand form and still carry reserved quantity above
            // zero.
            List<OriBillInfo> lstOriBillInfo = lstViewData.SelectMany(p => p["TopEntity"] as DynamicObjectCollection, (p, c) => new { p, c }).Where(
                a => !string.IsNullOrWhiteSpace(a.c.GetDynamicObjectItemValue("DemandFormID_Id", "")) && a.c.GetDynamicObjectItemValue("BaseReservedQty", 0M) > 0).Select(
                a =>
                {
                    return new OriBillInfo(a.c.GetDynamicObjectItemValue("DemandFormID_Id", ""), a.c.GetDynamicObjectItemValue("DemandInterID", ""), a.c.GetDynamicObjectItemValue("DemandEntryID", ""));
                }).ToList<OriBillInfo>();
            if (!ListUtils.IsEmpty(lstOriBillInfo))
            {
                // Every collected demand entry gets the ENGREVERSE reserve type in the chosen
                // field.
                ReserveViewServiceHelper.WriteBackReserveTypeFild(this.View.Context, operationBillBusinessInfo, reserveTypeFieldKey, lstOriBillInfo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType.ENGREVERSE);
            }
        }

        /// <summary>
        /// 保存后修正保存的数据
        /// </summary>
        /// <param name="lstViewData"></param>
        protected void RetSetViewDataAfterSaver(List<DynamicObject> lstViewData)
        {
            if (ListUtils.IsEmpty(lstViewData))
            {
                return;
            }

            // Each row is set through the ReserveViewDataView wrapper. For example, BaseQty 10
            // with 4 reserved becomes BaseQty 6, RealBaseQty 6 and reserved 0, and its bottom
            // sub-entries are emptied.
            foreach (DynamicObject dy in lstViewData)
            {
                ReserveViewDataView view = new ReserveViewDataView(dy);
                foreach (ReserveViewDataView.TopEntity t in view.TopEntityList)
                {
                    t.BaseQty -= t.BaseReservedQty;
                    t.RealBaseQty = t.BaseQty;
                    t.BaseReservedQty = 0;
                    t.BottomSubEntityList.Clear();
                }
            }
        }
        #endregion

        private Dictionary<string, string> dicParentMtoNo = new Dictionary<string, string>();
        private Dictionary<long, DynamicObject> bomCahce = new Dictionary<long, DynamicObject>();
        private List<DynamicObject> OPerationData = new List<DynamicObject>();
        private string lastBomTreeRowId = string.Empty;
        private List<long> needSplitMaterialID = new List<long>();
        private List<long> lstDemandOrg = new List<long>();
        private List<long> lstMaterial = new List<long>();
        private Dictionary<long, List<long>> demandSupplyMapDic = new Dictionary<long, List<long>>();
        private List<ReserveViewDataView.BottomSubEntity> WillInBillDataCache = new List<ReserveViewDataView.BottomSubEntity>();
        private Dictionary<string, ReserveViewDataView.BottomSubEntity> dictWillInBillDataCache = new Dictionary<string, ReserveViewDataView.BottomSubEntity>();
        private List<ReserveLinkView> reserveLinkCache = new List<ReserveLinkView>();
        private Dictionary<long, IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType> scrapRateTypeCache = new Dictionary<long, IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType>();
    }
}
