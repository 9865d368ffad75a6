/*
 * Adapts the BOM-added-material policy to the SUB_PPBOM form. It supplies that form's fields, the
 * SUB_SUBREQORDER bill type and the table aliases. Its filter keeps material types 1 to 3 with a
 * need date no later than the run's end date, ANDed with the base filter. The join SQL links
 * material entries to their header and to the requisition order entry and header, keeping only
 * rows whose requisition header has cancel status 'A'. When IsPPBomSubReCal is set, the quantity
 * filter is replaced by a looser one that uses the bec alias from that join. BOM and
 * auxiliary-property columns are added to the selected fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope.ManualBomEntry
{
    /// <summary>
    /// 获取BOM变更替换物料类型物料策略类
    /// </summary>
    public class GetSubPPBomAddedMtrlPolicy : AbstractGetBomAddedMtrlPolicy
    {
        /// <summary>
        /// 过滤条件
        /// </summary>
        protected override string FilterString
        {
            get
            {
                var sbFilterString = new StringBuilder();
                // Keeps material entries whose FMATERIALTYPE is '1', '2' or '3'.
                sbFilterString.AppendFormat(" {0}.FMATERIALTYPE in('1','2','3')", mtrlEntryTableAs);
                // The doubled braces produce a literal {ts'...'} date literal in the SQL. The date
                // is formatted as yyyy-MM-dd, so any time part of EndDate is dropped.
                sbFilterString.AppendFormat(" and {0}.FNEEDDATE <= {{ts'{1}'}}", mtrlEntryTableAs, MrpGlobalDataContext.EndDate.ToString("yyyy-MM-dd"));

                // When the base filter is null or whitespace, only this class's conditions are
                // returned. Otherwise they are appended to it after " and ".
                var seriestr = base.FilterString;
                if (seriestr == null || seriestr.ToString().Trim().Length == 0) return sbFilterString.ToString();
                else return seriestr + " and " + sbFilterString.ToString();
            }
        }

        /// <summary>
        /// 业务对象格式标识
        /// </summary>
        protected override FormMetadata BillFormMeta => AppMetadataContext.LoadWithNoVerCheck(Context, "SUB_PPBOM");

        /// <summary>
        /// 需求组织字段。例如：生成N范围，所属库存组织
        /// </summary>
        protected override Field DemandOrgField => BillFormMeta.BusinessInfo.GetField("FSubOrgId");

        /// <summary>
        /// 物料编码字段
        /// </summary>
        protected override Field MaterialField => BillFormMeta.BusinessInfo.GetField("FMaterialID2");

        /// <summary>
        /// 主物料编码字段
        /// </summary>
        protected override Field HeadMaterialField => BillFormMeta.BusinessInfo.GetField("FMaterialID");

        /// <summary>
        /// BOM分录内码字段
        /// </summary>
        protected override Field BomEntryField => BillFormMeta.BusinessInfo.GetField("FBOMEntryID");

        /// <summary>
        /// 标准用量字段
        /// </summary>
        protected override Field BizBaseQtyField => BillFormMeta.BusinessInfo.GetField("FBaseStdQty");

        /// <summary>
        /// BOM展开单据类型对应单据格式【委外BOM展开】
        /// </summary>
        protected override string FormIdOfBillType => "SUB_SUBREQORDER";

        /// <summary>
        /// 单据类型字段【委外BOM展开】
        /// </summary>
        protected override BillTypeField BillTypeField => AppMetadataContext.LoadWithNoVerCheck(Context, "SUB_SUBREQORDER").BusinessInfo.GetField("FBillType") as BillTypeField;

        /// <summary>
        /// 委外BOM展开真实单头表
        /// </summary>
        protected override string RealBillHeadTableAs => "pph";

        /// <summary>
        /// Builds the JOIN text that links the bill's material entries to their header, the
        /// requisition order entry and its header.
        /// </summary>
        protected override string GetBillJoinMtrlEntrySql()
        {
            var mtrlEntryName = BillFormMeta.BusinessInfo.Entrys[0].TableName; // 物料信息分录表
            var sbJoinMtrlEntrySql = new StringBuilder();
            // 过滤分录C标（多个BOM可能存在相同物料，一个物料一个BOM）
            sbJoinMtrlEntrySql.AppendLine($" INNER JOIN T_SUB_PPBOMENTRY_C AS bec ON be.FENTRYID = bec.FENTRYID");
            // 单据头
            sbJoinMtrlEntrySql.AppendFormat($" INNER JOIN T_SUB_PPBOM AS pph ON {mtrlEntryTableAs}.FID = pph.FID");
            // Requisition entries are matched through FSubReqEntryId on the material entry.
            sbJoinMtrlEntrySql.AppendFormat($" INNER JOIN T_SUB_REQORDERENTRY AS moe on moe.fentryid = {mtrlEntryTableAs}.FSubReqEntryId");
            sbJoinMtrlEntrySql.AppendFormat($" and moe.fstatus {(MrpGlobalDataContext.RunMode == IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode.realtimePlan ? ">" : ">")} '1' and moe.fstatus<'6' \r\n");
            // Only requisition headers with fcancelstatus 'A' are joined, so entries under other
            // headers drop out.
            sbJoinMtrlEntrySql.AppendFormat($" INNER JOIN t_sub_reqorder as {BillHeadTableAs} on moe.FId = {BillHeadTableAs}.FID and {BillHeadTableAs}.fcancelstatus='A'");

            // This text supplies the bec alias that AppendQtyFilterString refers to, so the two
            // must stay consistent.
            return sbJoinMtrlEntrySql.ToString();
        }

        /// <summary>
        /// 增加数量相关过滤语句
        /// </summary>
        /// <param name="demandFilter"></param>
        protected override void AppendQtyFilterString(ref string demandFilter)
        {
            // The special filter applies only when IsPPBomSubReCal is set. Otherwise the base
            // quantity filter is used unchanged.
            if (MrpGlobalDataContext.IsPPBomSubReCal)
            { // 委外BOM重复阶梯计算。取数过滤条件为 标准用量>0 or 物料类型为“委外物料”
                // A row is kept if its standard quantity is above zero, or its FMaterialType is
                // '2', or its bec.FREPLACEPOLICY is '1' to '4'. When BizBaseQtyField is null,
                // nothing is appended.
                if (BizBaseQtyField != null)
                    demandFilter += string.Format(" and ( {0}.{1} >0 OR FMaterialType='2' or bec.FREPLACEPOLICY IN ('1','2','3','4')) ", GetFieldTableAs(BizBaseQtyField), BizBaseQtyField.FieldName);
            }
            else { base.AppendQtyFilterString(ref demandFilter); }
        }

        /// <summary>
        /// 获取BOM需求分录增加更改字段
        /// </summary>
        /// <param name="lstSelectField"></param>
        public override void AddBomAndAuxpropField(List<string> lstSelectField)
        {
            // The BOM id and auxiliary property are read from the material entry alias and exposed
            // as BomId_Id and AuxpropId, each wrapped in # markers.
            lstSelectField.Add($" #{mtrlEntryTableAs}.FBOMID as BomId_Id# ");
            lstSelectField.Add($" #{mtrlEntryTableAs}.FAUXPROPID as AuxpropId# ");
        }
    }
}
