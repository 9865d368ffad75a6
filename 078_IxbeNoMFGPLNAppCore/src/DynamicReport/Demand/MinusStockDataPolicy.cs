/*
 * Feeds inventory balances from form STK_Inventory into the demand report under model code
 * MRP_DP_MIS_D. The base policy builds the query from the fields overridden here and from
 * SelectedItems, which maps inventory columns onto the ResultStandar names. The base quantity is
 * negated, so a balance of -5 becomes a business and demand quantity of 5, while a positive
 * balance yields a negative figure. Rows have no bill type, line number, entry or status of their
 * own. The warehouse name fills the bill number column and yesterday's system date fills the
 * demand date.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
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
    public class MinusStockDataPolicy : AbstractDemandDataPolicy
    {
        public MinusStockDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        #region 属性重写
        /// <summary>
        /// 获取单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            get { return null; }
        }

        /// <summary>
        /// 获取需求日期字段
        /// </summary>
        protected override Field DateField
        {
            // No date field is given here; the demand date is supplied as a literal in
            // SelectedItems instead.
            get { return null; }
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
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgId"); }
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
            get { return "MRP_DP_MIS_D"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                // FStockId.FName reads the warehouse name through the base data reference, so each
                // row is labelled by its warehouse.
                items.Add(string.Format("FStockId.FName AS {0}", ResultStandar.BillNo));// 单据编号
                // Constant values keep the same result columns as the other policies: an empty
                // line number, entry ID 0, an empty status and an executed quantity of 0.
                items.Add(string.Format("{0} AS {1}", "''", ResultStandar.Seq));// 行号
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));// 单据ID
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.EntryId));// 单据分录ID
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));// 业务批号
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));// BOM版本
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));// 辅助属性
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));// 基本单位
                items.Add(string.Format("{0} AS {1}", "''", ResultStandar.DocumentStatus));// 单据状态
                items.Add(string.Format("(0.0-{0}) AS {1}", "FBaseQty", ResultStandar.BusinessQty));// 业务量
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));// 已执行量
                items.Add(string.Format("(0.0-{0}) AS {1}", "FBaseQty", ResultStandar.DemandQty)); //需求量
                // The date is the time service's system date minus one day, formatted yyyy-MM-dd
                // and embedded as a quoted string, so every row of one query gets the same date.
                DateTime sysDate = AppServiceContext.GetService<ITimeService>().GetSystemDateTime(this.DataPolicyContext.Context);
                items.Add(string.Format("'{0}' AS {1}", sysDate.AddDays(-1).ToString("yyyy-MM-dd"), ResultStandar.Date));// 需求日期
                return items;
            }
        }

        protected override string TargetFormId
        {
            get { return "STK_Inventory"; }
        }
        #endregion

    }
}
