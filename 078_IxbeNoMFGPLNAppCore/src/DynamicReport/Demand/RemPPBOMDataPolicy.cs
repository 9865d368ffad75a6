/*
 * Builds the demand rows that substitute material lists (REM_PPBOM) contribute to the MRP dynamic
 * report. It names the need date, substitute material and production organization fields for the
 * base class and maps entry columns onto the common ResultStandar aliases. It adds no joins or
 * where filters of its own, and BeforeExcute only defers to the base class. The IncludeScrap
 * option picks each row's base quantity.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel;
using String = System.String;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 替代用料清单策略
    /// </summary>
    public class RemPPBOMDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 替代用料清单策略
        /// </summary>
        /// <param name="context">上下文</param>
        public RemPPBOMDataPolicy(DataPolicyContext context) : base(context) { }


        /// <summary>单据类型</summary>
        override protected Field BillTypeField => null;
        /// <summary>需求日期</summary>
        override protected Field DateField => TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");
        /// <summary>物料编码</summary>
        override protected Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FSubMaterialID");
        /// <summary>需求组织</summary>
        override protected Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");
        /// <summary>
        /// 报表模型
        /// </summary>
        override protected String MrpMdlNumber { get { return "MRP_DP_REMPPBOM_D"; } }
        /// <summary>
        /// 查询字段
        /// </summary>
        override protected List<String> SelectedItems
        {
            get
            {
                // Each column appended here fills one of the shared ResultStandar aliases, so
                // these rows line up with those of the other demand policies.
                List<String> items = base.SelectedItems;
                items.Add(String.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(String.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(String.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(String.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(String.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(String.Format("{0} AS {1}", "FBomId2", ResultStandar.BomId));
                items.Add(String.Format("{0} AS {1}", "FAuxPropID", ResultStandar.AuxPropId));
                items.Add(String.Format("{0} AS {1}", "FBaseUnitID", ResultStandar.BaseUnitId));
                items.Add(String.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                // With scrap included the need quantity is used; otherwise the must quantity is.
                // Executed is picked minus good return only, without the defect and plain return
                // terms that the production material list policy uses. Example: must 50, picked 20
                // and good return 4 give executed 16 and demand 50-20+4 = 34.
                if (DataPolicyContext.QueryParameter.IncludeScrap)
                {
                    items.Add(String.Format("{0} AS {1}", "FBaseNeedQty", ResultStandar.BusinessQty));
                    items.Add(String.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty ", ResultStandar.ExcuteQty));
                    items.Add(String.Format("{0} AS {1}", "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty", ResultStandar.DemandQty));
                }
                else
                {
                    items.Add(String.Format("{0} AS {1}", "FBaseMustQty", ResultStandar.BusinessQty));
                    items.Add(String.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty ", ResultStandar.ExcuteQty));
                    items.Add(String.Format("{0} AS {1}", "FBaseMustQty-FBasePickedQty+FBaseGoodReturnQty", ResultStandar.DemandQty));
                }
                return items;
            }
        }
        /// <summary>
        /// 需求的目标单据
        /// </summary>
        override protected string TargetFormId
        {
            get { return "REM_PPBOM"; }
        }

        public override void BeforeExcute()
        {
            base.BeforeExcute();
        }
    }
}
