/*
 * Feeds outbound apply entries from form STK_OutStockApply into the demand report under model code
 * MRP_DP_OSA_D. The base policy builds the query from the fields named here and from the
 * SelectedItems mapping. OnPrepareWhereFilter only wraps the base filter. The remaining demand is
 * the applied base quantity minus what has been joined normally, plus what was returned.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    public class OutStockApplyDataPolicy : AbstractDemandDataPolicy
    {
        public OutStockApplyDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        #region 属性重写
        /// <summary>
        /// 获取单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); }
        }

        /// <summary>
        /// 获取需求日期字段
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDate"); }
        }

        /// <summary>
        /// 获取物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            // The organisation comes from FStockOrgIdEntry, a different field name from the
            // FStockOrgId used by the other stock policies.
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgIdEntry"); }
        }

        /// <summary>
        /// 获取组织字段
        /// </summary>
        protected override Field StockField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockId"); }
        }
        
        /// <summary>
        /// 子类重写基类的字段，
        /// 若为null则记录下用于过滤的原始值，在只需要过滤列表中数据而不需要放到需求列表中的情况
        /// 若重写为List.Empty，只过滤列表中数据
        /// </summary>
        protected override List<string> NeedSelectFilterFields
        {
            get { return null; }
        }

        /// <summary>
        /// 绑定算法模型(返回算法模型编码，需要在算法模型界面填入相应数据)
        /// </summary>
        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_OSA_D"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));// 单据编号
                items.Add(string.Format("{0} AS {1}", "FEntity_FSEQ", ResultStandar.Seq));// 行号
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));// 单据ID
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));// 单据分录ID
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));// 业务批号
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));// BOM版本
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));// 辅助属性
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));// 基本单位
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));// 单据状态
                // For example, 100 applied, 60 joined and 10 returned gives 100 - 60 + 10 = 50 for
                // both business and demand quantity. Executed stays 0, so the deduction is carried
                // inside the expression itself.
                items.Add(string.Format("{0} AS {1}", "FBaseQty-FNormalJoinBaseQty+FReturnBaseQty", ResultStandar.BusinessQty));// 业务量
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));// 已执行量
                items.Add(string.Format("{0} AS {1}", "FBaseQty-FNormalJoinBaseQty+FReturnBaseQty", ResultStandar.DemandQty)); //需求量
                return items;
            }
        }

        protected override string TargetFormId
        {
            get { return "STK_OutStockApply"; }
        }
        #endregion

        #region 组装数据过滤条件
        /// <summary>
        /// 组装数据过滤条件
        /// </summary>
        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            //ICF 明确说明了默认的仓库为０则表示全部仓库数据，若传递的仓库为null，则不允许全部仓库
            //因此过滤仓库期间，特殊处理，将仓库认为是所有组织的ID
            this.DataPolicyContext.QueryParameter.StockId.Add(0);
            // The 0 added just above is present only while the base filter is built; without it
            // the warehouse condition would not cover every warehouse.
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            // Removing the 0 right after the base call means later readers of
            // QueryParameter.StockId see the list without it.
            this.DataPolicyContext.QueryParameter.StockId.Remove(0);
        }

        #endregion
    }
}
