/*
 * Supplies the production BOM (PRD_PPBOM) details for the policy that adds manually entered BOM
 * materials. These are the field mappings, the bill type from the production order form, extra
 * filters on material type, need date and quantity, and a join chain from PPBOM entries through
 * order entries to uncanceled production orders. The bec and moe_a aliases created in
 * GetBillJoinMtrlEntrySql are used again by the filter members, so renaming one means changing
 * both.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope.ManualBomEntry
{
    /// <summary>
    /// 手工添加物料 - 添加生产bom物料
    /// </summary>
    public class GetPPBomAddedMaterialPolicy : AbstractGetBomAddedMtrlPolicy
    {
        /// <summary>
        /// 过滤条件 
        /// </summary>
        override protected string FilterString
        {
            get
            {
                // Material type must be 1, 2 or 3, and the need date must not be later than
                // EndDate, written as a {ts'yyyy-MM-dd'} literal; the doubled braces are
                // AppendFormat escapes for literal braces.
                StringBuilder filterStrBuilder = new StringBuilder();
                filterStrBuilder.AppendFormat(" {0}.FMATERIALTYPE in('1','2','3')", this.mtrlEntryTableAs);
                filterStrBuilder.AppendFormat(" and {0}.FNEEDDATE <= {{ts'{1}'}}", this.mtrlEntryTableAs, this.MrpGlobalDataContext.EndDate.ToString("yyyy-MM-dd"));
                string strFilter = base.FilterString;
                // A null or blank base filter returns only this filter. Otherwise this filter is
                // appended after " and ".
                if (strFilter == null || strFilter.ToString().Trim().Length == 0)
                {
                    return filterStrBuilder.ToString();
                }
                else
                {
                    return strFilter + " and " + filterStrBuilder.ToString();
                }
            }
        }
        override protected FormMetadata BillFormMeta
        {
            get
            {
                // Loaded on every access. The field properties below each read their field from
                // this PPBOM metadata.
                return AppMetadataContext.LoadWithNoVerCheck(this.Context, "PRD_PPBOM");
            }
        }
        override protected Kingdee.BOS.Core.Metadata.FieldElement.Field DemandOrgField
        {
            get
            {
                return this.BillFormMeta.BusinessInfo.GetField("FPrdOrgId");
            }
        }
        override protected Kingdee.BOS.Core.Metadata.FieldElement.Field MaterialField
        {
            get
            {
                return this.BillFormMeta.BusinessInfo.GetField("FMaterialID2");
            }
        }
        override protected Kingdee.BOS.Core.Metadata.FieldElement.Field HeadMaterialField
        {
            get
            {
                return this.BillFormMeta.BusinessInfo.GetField("FMaterialID");
            }
        }
        override protected Field BomEntryField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FBOMEntryID"); }
        }

        override protected Kingdee.BOS.Core.Metadata.FieldElement.Field BizBaseQtyField
        {
            get
            {
                // FBaseStdQty is the quantity tested in AppendQtyFilterString when IsPPBomSubReCal
                // is set.
                return this.BillFormMeta.BusinessInfo.GetField("FBaseStdQty"); 
            }
        }
        override protected string FormIdOfBillType
        {
            get { return "PRD_MO"; }
        }
        override protected BillTypeField BillTypeField
        {
            get
            {
                // The bill type field comes from the PRD_MO form, matching FormIdOfBillType rather
                // than the PPBOM form.
                FormMetadata mOBillFormMeta = AppMetadataContext.LoadWithNoVerCheck(this.Context, "PRD_MO");
                return mOBillFormMeta.BusinessInfo.GetField("FBillType") as BillTypeField;
            }
        }
        override protected string RealBillHeadTableAs
        {
            get { return "pph"; }
        }
        override protected string GetBillJoinMtrlEntrySql()
        {
            // Builds four joins. The bec extension entry joins on FENTRYID, the PPBOM head (pph)
            // on FID, the order entry moe_a on FMOENTRYID with fstatus above '1' and below '6',
            // and the order head (BillHeadTableAs) with cancel status 'A'.
            string entryTableName = this.BillFormMeta.BusinessInfo.Entrys[0].TableName;
            StringBuilder joinBuilder = new StringBuilder();
            joinBuilder.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY_C AS bec ON be.FENTRYID = bec.FENTRYID");
            joinBuilder.AppendFormat(" INNER JOIN {0} AS {1} ON {2}.FID = {1}.FID", "T_PRD_PPBOM", this.RealBillHeadTableAs, this.mtrlEntryTableAs);
            joinBuilder.AppendFormat(" INNER JOIN {0} AS {1} on {1}.fentryid = {2}.FMOENTRYID", "t_prd_moentry_a", "moe_a", this.mtrlEntryTableAs);
            joinBuilder.AppendFormat(" and {1}.fstatus {2} '{0}' and {1}.fstatus<'{3}' \r\n", 1, "moe_a", (MrpGlobalDataContext.RunMode == Enu_ModelRunMode.GrossRequirement) ? ">" : ">", 6);
            joinBuilder.AppendFormat(" INNER JOIN {0} as {1} on {2}.FId = {1}.FID and {1}.fcancelstatus='{3}'", "T_PRD_MO", BillHeadTableAs, "moe_a", 'A');

            return joinBuilder.ToString();
        }
        /// <summary>
        /// 订单数量大于0或者资源，只有存在一个即可
        /// </summary>
        override protected void AppendQtyFilterString(ref string demandFilter)
        {
            // With IsPPBomSubReCal, a row passes if its base standard quantity is above 0, its
            // FMaterialType is '2', or its bec replace policy is 1 to 4. Otherwise the base
            // quantity rule applies.
            if (MrpGlobalDataContext.IsPPBomSubReCal)
            {
                if (this.BizBaseQtyField != null)
                {
                    Field replaceField = this.BillFormMeta.BusinessInfo.GetField("FReplacePolicy");
                    string bizQtyTableAs = GetFieldTableAs(this.BizBaseQtyField);
                    demandFilter = demandFilter + string.Format(" and ( {0}.{1} >0 OR FMaterialType='2' or bec.FREPLACEPOLICY IN ('1','2','3','4')) ", bizQtyTableAs, this.BizBaseQtyField.FieldName);
                }
            }   
            else
            {
                base.AppendQtyFilterString(ref demandFilter);   
            }
        }
        override public void AddBomAndAuxpropField(List<string> lstSelectField)
        {
            // Adds the entry's BOM id and aux property to the select list under the aliases
            // BomId_Id and AuxpropId, each wrapped in # markers.
            lstSelectField.Add(string.Format(" #{0}.FBOMID as {1}# ", this.mtrlEntryTableAs, "BomId_Id"));
            lstSelectField.Add(string.Format(" #{0}.FAUXPROPID as {1}# ", this.mtrlEntryTableAs, "AuxpropId"));
        }
    }
}
