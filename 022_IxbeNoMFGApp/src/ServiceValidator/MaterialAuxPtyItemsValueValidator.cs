/*
 * Checks, row by row, that the auxiliary property dimensions enabled for the material's use
 * organization are filled in, and raises a fatal error for each row that lacks any. Validate first
 * gathers the distinct use organizations of the rows' materials and asks IFlexService for each
 * organization's enabled auxiliary properties. It stops early when no organization has any. It
 * then loads the BD_FLEXSITEMDETAILV metadata once and, for each row, passes the material field,
 * auxiliary field, affect-plan flag and that organization's property map to CheckInputFlexColumn,
 * which returns what is missing. For ENG_BOM the message also carries the parent and child
 * material numbers.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Contracts;

using IxbeNo.MFG.Common.BusinessEntity.ENG;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 服务端检查 Mes计划单（投料单,产品入库单，生产订单,领料单）辅助属性必输，物料为影响计划且指定辅助属性生效时的校验器插件
    /// 投料单、指定补料单、BOM单支持子项检查，默认使用物料上的领料组织检查辅助属性是否为空
    /// </summary>
    public class MaterialAuxPtyItemsValueValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 物料字段名
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 辅助属性字段名
        /// </summary>
        public string AuxPtyName { get; set; }

        /// <summary>
        /// 物料影响独立基本计划
        /// </summary>
        public bool IsCheckAffectPlan { get; set; }

        /// <summary>
        /// 服务端校验
        /// </summary>
        /// <param name="dataEntities">数据包</param>
        /// <param name="validateContext">检查上下文</param>
        /// <param name="ctx">上下文</param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // The base validation runs even for an empty package, because the empty check comes
            // after it.
            base.Validate(dataEntities, validateContext, ctx);

            //如果包为空，退出
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }

            //使用物料的使用组织
            List<long> useOrgIds = dataEntities
                .Select(delegate (ExtendedDataEntity w)
                {
                    return ((DynamicObject)w[MaterialName]).GetDynamicObjectItemValue<long>("UseOrgId_Id", 0);
                })
                .Distinct()
                .ToList();

            //组织ID于 该组织下所有启用的 辅助属性
            Dictionary<long, Dictionary<long, string>> dicOrgId_AuxPty = new Dictionary<long, Dictionary<long, string>>();
            IFlexService service = AppServiceContext.GetService<IFlexService>();
            foreach (long num in useOrgIds)
            {
                Dictionary<long, string> auxPropIdByOrgId = service.GetAuxPropIdByOrgId(this.Context, num);
                // Organizations with an empty property map are not added, so their rows are later
                // skipped by the TryGetValue lookup.
                if (!ListUtils.IsEmpty(auxPropIdByOrgId))
                {
                    dicOrgId_AuxPty[num] = auxPropIdByOrgId;
                }
            }
            if (ListUtils.IsEmpty(dicOrgId_AuxPty))
            {
                //如果物料上的组织没有启用辅助属性直接跳过
                return;
            }

            // Loaded once outside the loop; its BusinessInfo is passed to every
            // CheckInputFlexColumn call.
            var meta = ServiceHelper.GetService<IMetaDataService>().Load(ctx, "BD_FLEXSITEMDETAILV", true);
            var formMeta = (FormMetadata)meta;


            // The entity named by EntityKey shapes the message: a header entity leaves the row
            // text empty, any other entity adds the row's Seq.
            Entity entity = vContext.BusinessInfo.GetEntity(EntityKey);
            var _commonSvc = AppServiceContext.GetMFGService<ICommonService>();
            foreach (ExtendedDataEntity dataEntity in dataEntities)
            {
                // For these two forms, a row with zero or negative base actual quantity
                // is skipped, and later rows are still checked.
                if (CurForm.Id.EqualsIgnoreCase("PRD_FeedMtrl") && dataEntity.DataEntity.GetDynamicObjectItemValue<decimal>("BaseActualQty", 0.0M) <= 0.0M
                  || CurForm.Id.EqualsIgnoreCase("SUB_FEEDMTRL") && dataEntity.DataEntity.GetDynamicObjectItemValue<decimal>("BaseActualQty", 0.0M) <= 0.0M)
                {
                    continue;
                }

                var srcMtrlDy = (DynamicObject)dataEntity[MaterialName];
                var srcMtrlLeadOrg = srcMtrlDy.GetDynamicObjectItemValue<long>("UseOrgId_Id", 0);
                Dictionary<long, string> _AuxPty = null;
                // A row is checked only when its material has a positive use-organization id
                // present in the map; e.g. an organization with no enabled properties is absent,
                // so its rows pass silently.
                if (srcMtrlLeadOrg > 0 && dicOrgId_AuxPty.TryGetValue(srcMtrlLeadOrg, out _AuxPty))
                {
                    //检查单据上的辅助属性是否录入
                    var auxRow = _commonSvc.CheckInputFlexColumn(MaterialName, AuxPtyName, IsCheckAffectPlan, dataEntity.DataEntity, _AuxPty, formMeta.BusinessInfo);
                    // An empty result means no dimension is missing for this row.
                    if (ListUtils.IsEmpty(auxRow))
                    {
                        continue;
                    }

                    //MES工程变更单的数据存储BOM单，需特殊处理
                    if (CurForm.Id.EqualsIgnoreCase("ENG_BOM"))
                    {
                        string additionInfo = string.Empty;
                        // The parent material number is added only when the row's parent is a
                        // DynamicObject; the child material number is always appended after it.
                        var parentBomInfo = dataEntity.DataEntity.Parent as DynamicObject;
                        if (parentBomInfo != null)
                        {
                            additionInfo = string.Format(ResManager.LoadKDString(
                                "父项物料编码:{0},",
                                "015064000012097",
                                SubSystemType.MFG
                                 ),
                                 ((DynamicObject)parentBomInfo["MATERIALID"])["Number"].ToString()
                                 );
                        }
                        additionInfo += string.Format(ResManager.LoadKDString(
                            "子项物料编码:{0},",
                            "015064000012098",
                            SubSystemType.MFG
                             ),
                             srcMtrlDy["Number"].ToString()
                             );

                        // Placeholders: {0} bill name, {1} bill number, {2} entity name, {3} row
                        // text, {4} parent and child material text, {5} the affect-plan label only
                        // when IsCheckAffectPlan is set, {6} the missing dimensions joined by
                        // JoinSpecLast with 、 and 和, {7} and {8} bill and operation name.
                        StringBuilder stringBuilder = new StringBuilder(string.Format(ResManager.LoadKDString(
                            "{0}{1}{2}{3},{4},{5}的辅助属性维度 {6} 不能为空，{7}{8}不成功！",
                            "015064000012099",
                            SubSystemType.MFG),
                            new object[]
						    {
							   this.BillName,
							   dataEntity.BillNo,
							   entity.Name,
							   (entity is HeadEntity)?"":string.Format(ResManager.LoadKDString("第{0}行","015064000002269", SubSystemType.MFG), dataEntity["Seq"].ToString()),
                               additionInfo,
							   this.IsCheckAffectPlan? ResManager.LoadKDString("影响计划","015064000002265", SubSystemType.MFG): string.Empty,
							   auxRow.JoinSpecLast("、", ResManager.LoadKDString("和", "015064000003223", SubSystemType.MFG)),
							   this.BillName,
							   this.OperationName
						    })
                        );
                        // Recorded as FatalError with code AUX001, keyed by the row's Id,
                        // DataEntityIndex and RowIndex; the loop goes on, so every failing row
                        // gets its own error.
                        validateContext.AddError(dataEntity.DataEntity, new ValidationErrorInfo("", dataEntity["Id"].ToString(), dataEntity.DataEntityIndex, dataEntity.RowIndex, "AUX001", stringBuilder.ToString(), ResManager.LoadKDString("辅助属性","015064000002266", SubSystemType.MFG), ErrorLevel.FatalError));
                    }
                    else
                    {
                        // Same layout as the ENG_BOM message, except that {4} holds the material
                        // number alone and the wording names it as a material.
                        StringBuilder stringBuilder = new StringBuilder(string.Format(ResManager.LoadKDString("{0}{1}{2}{3}物料{4}{5}的辅助属性维度 {6} 不能为空，{7}{8}不成功！",
                            "015064000003343",
                            SubSystemType.MFG),
                            new object[]
						    {
							   this.BillName,
							   dataEntity.BillNo,
							   entity.Name,
							   (entity is HeadEntity)?"":string.Format(ResManager.LoadKDString("第{0}行","015064000002269", SubSystemType.MFG), dataEntity["Seq"].ToString()),
                               srcMtrlDy["Number"].ToString(),
							   this.IsCheckAffectPlan? ResManager.LoadKDString("影响计划","015064000002265", SubSystemType.MFG): string.Empty,
							   auxRow.JoinSpecLast("、", ResManager.LoadKDString("和", "015064000003223", SubSystemType.MFG)),
							   this.BillName,
							   this.OperationName
						    }));
                        validateContext.AddError(dataEntity.DataEntity, new ValidationErrorInfo("", dataEntity["Id"].ToString(), dataEntity.DataEntityIndex, dataEntity.RowIndex, "AUX001", stringBuilder.ToString(), ResManager.LoadKDString("辅助属性","015064000002266", SubSystemType.MFG), ErrorLevel.FatalError));
                    }
                }
            }
        }
    }
}
