/*
 * Gives the inter-organisation requirement-order variant of the batch-maintenance parameter form
 * by overriding the base form's edit-form id and field list. GetFieldOrder loads the metadata of
 * the form named by GetBatchEditFormId and maps each listed field key to its display name in the
 * current user's locale, keeping the listed order.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.PLNSystemParam
{
    /// <summary>
    /// 组织间需求单批量维护选项参数_表单
    /// </summary>
    [Description("组织间需求单批量维护选项参数_表单")]
    public class ROrderBatchParamEdit : POrderBatchParamEdit
    {
        /// <summary>
        /// 获取字段排序
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, string> GetFieldOrder()
        {
            // The list order sets the order in which keys enter the dictionary, and the keys are
            // distinct, so the later Add never meets a duplicate.
            List<string> fieldNames = new List<string>();
            fieldNames.Add("FBillNo");
            fieldNames.Add("FMaterialId");
            fieldNames.Add("FMaterialName");
            fieldNames.Add("FSpecification");
            fieldNames.Add("FUnitId");
            fieldNames.Add("FDemandOrgId");
            fieldNames.Add("FSupplyOrgId");
            fieldNames.Add("FFirmQty");
            fieldNames.Add("FFirmFinishDate");
            fieldNames.Add("FDemandQty");
            fieldNames.Add("FDemandDate");
            fieldNames.Add("FReMainQty");
            fieldNames.Add("FInStockOrgId");
            fieldNames.Add("FReserveType");
            fieldNames.Add("FPriority");
            fieldNames.Add("FMtoNo");
            fieldNames.Add("FBomId");
            fieldNames.Add("FAuxPropId");
            fieldNames.Add("FBillTypeID");
            fieldNames.Add("FDocumentStatus");
            fieldNames.Add("FCreatorId");
            fieldNames.Add("FDescription");
            fieldNames.Add("FCreateDate");
            fieldNames.Add("FModifierId");
            fieldNames.Add("FModifyDate");
            fieldNames.Add("FApproverId");
            fieldNames.Add("FApproveDate");
            fieldNames.Add("FCreateType");
            // 取此必要字段的名称;
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, GetBatchEditFormId());
            Dictionary<string, string> retDic = new Dictionary<string, string>();
            Field field = null;
            foreach (var item in fieldNames)
            {
                field = metadata.BusinessInfo.GetField(item);
                // Keys that the form's metadata lacks are skipped, so the result can hold fewer
                // entries than the list.
                if (!field.IsNullOrEmpty())
                {
                    // Name is a localized value indexed by the current user's LCID.
                    retDic.Add(item, field.Name[this.Context.UserLocale.LCID]);
                }
            }
            return retDic;
        }

        /// <summary>
        /// 获取批量编辑表单标识
        /// </summary>
        protected override string GetBatchEditFormId()
        {
            // Both the metadata load in GetFieldOrder and the base form use this id.
            return "PLN_REQUIREMENTORDER";
        }
    }
}
