/*
 * BOM-expansion plug-in used during MRP that supplies field-link maps to the expansion and trims
 * the supply sources offered for each BOM child. The constructor loads the source-to-result and
 * result-to-result link data and their mapping handles once. InitializeContext passes all four to
 * the event args. OnGetSupplySourceInfo uses the MRP global context, resolved from the same
 * service provider, to decide which supply rows to drop.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.SupplyManagerView;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn
{
    public class MrpTransferDSBomExpandServicePlugIn : AbstractBomExpandMegaldeRoPlugIn
    {
        private DynamicObject sourceToResultLinkData;

        private DynamicObject resultToResultLinkData;

        private List<IxbeNo.Core.MFG.Common.FieldMapHandle> sourceToResultMapHandle;

        private List<IxbeNo.Core.MFG.Common.FieldMapHandle> resultToResultMapHandle;

        /// <summary>
        /// Bom扩展服务插件类
        /// </summary>
        /// <param name="serviceProvider">扩展服务提供对象</param>
        public MrpTransferDSBomExpandServicePlugIn(IExtendServiceProvider serviceProvider)
        {
            // The provider is stored first because the context is read from it, and the
            // MrpGlobalDataContext property resolves from it later.
            this.ExtendServiceProvider = serviceProvider;
            var context = ExtendServiceProvider.GetService<Context>();

            // Both link objects are loaded once per plug-in instance and reused on every
            // InitializeContext call.
            this.sourceToResultLinkData = MFGBillFieldLinkUtil.LoadDataMapObject(
                context,
                "MFG_BILLFIELDLINK",
                MFGDataMapIdConst.T_MFG_BILLLINK.BillId_ENG_BomExpandBill_S_R);

            this.resultToResultLinkData = MFGBillFieldLinkUtil.LoadDataMapObject(
                context,
                "MFG_BILLFIELDLINK",
                MFGDataMapIdConst.T_MFG_BILLLINK.BillId_ENG_BomExpandBill_B_R);

            // The handles are built from the loaded link data, so the two load calls above must
            // run first.
            this.sourceToResultMapHandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(context, this.sourceToResultLinkData);

            this.resultToResultMapHandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(context, this.resultToResultLinkData);
        }

        /// <summary>
        /// 扩展服务提供对象
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 运算全局数据上下文
        /// </summary>
        protected MrpGlobalDataContext MrpGlobalDataContext
        {
            get
            {
                // Resolved from the provider on each read; returns null when no provider is set.
                if (this.ExtendServiceProvider != null)
                {
                    return this.ExtendServiceProvider.GetService<MrpGlobalDataContext>();
                }

                return null;
            }
        }
        /// <summary>
        /// 初始化上下文
        /// </summary>
        /// <param name="e">事件参数e</param>
        public override void InitializeContext(InitializeDataPolicyEventArgs e)
        {
            base.InitializeContext(e);

            e.ResultToResultLinkData = this.resultToResultLinkData;

            e.ResultToResultMapHandle = this.resultToResultMapHandle;

            e.SourceToResultLinkData = this.sourceToResultLinkData;

            e.SourceToResultMapHandle = this.sourceToResultMapHandle;

            e.InitalFieldMapHandle = true;
        }

        /// <summary>
        /// 获取供应来源
        /// </summary>
        /// <param name="e">事件参数e</param>
        public override void OnGetSupplySourceInfo(SupplySourceInfoEventArgs e)
        {
            base.OnGetSupplySourceInfo(e);
            // With hierarchical planning, every supply source is kept.
            if (MrpGlobalDataContext.SchemaDataView.IsHierPlan)
            {
                return;
            }
            TreeEntity bomEntity = e.BomEntryRow;
            // Walks the list backwards so that RemoveAt does not shift rows that have not been
            // visited yet.
            for (int i = e.SupplySourceDataEntities.Count - 1; i >= 0; i--)
            {
                SUPPLYMANAGEENTRY supplyRow = e.SupplySourceDataEntities[i];
                // A row is kept only if its supply org passes IsSupplyOrg and MaterialDataPkIdsEx
                // contains the key built from the child material's master id and the supply org
                // id. For example, master 1001 and org 5 give the key 1001_5. Any other row is
                // removed.
                bool needRemove = MrpGlobalDataContext.IsSupplyOrg(supplyRow.SupplyOrgId_Id);
                needRemove = needRemove &&
                             MrpGlobalDataContext.MaterialDataPkIdsEx.Keys.Contains(
                                 $"{bomEntity.MATERIALIDCHILD.MsterID}_{supplyRow.SupplyOrgId_Id}");
                if (!needRemove)
                {
                    e.SupplySourceDataEntities.RemoveAt(i);
                }
            }
        }
    }
}
