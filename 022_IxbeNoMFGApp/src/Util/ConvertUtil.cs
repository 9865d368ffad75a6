/*
 * Wraps the platform conversion (push-down) service. GetTargetBillData pushes the selected source
 * rows through one named rule and returns the generated target bill data with its referenced
 * objects loaded. GetConverRuleElement picks a single rule for a source/target form pair. Both
 * methods start from the same GetConvertRules list for that pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.App.Util
{
    /// <summary>
    /// 转换相关工具类
    /// </summary>
    public static class ConvertUtil
    {
        /// <summary>
        /// 调用下推服务，获取目标单据的数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selectedRows">源单转换返回的详细信息</param>
        /// <param name="convertPara">服务传入参数</param>
        /// <returns>目标单的数据包集合（注意：返回的集合中，可能会包含空记录）</returns>
        public static List<DynamicObject> GetTargetBillData(Context ctx,
            List<ListSelectedRow> selectedRows,
            ConvertPara convertPara)
        {
            List<DynamicObject> listData = new List<DynamicObject>();

            // 下推服务
            var convertService = IxbeNo.MFG.App.AppServiceContext.ConvertService;

            // 获取转换规则
            List<ConvertRuleElement> crls = convertService.GetConvertRules(ctx, convertPara.sourceBillFormKey, convertPara.targetBillFormKey);
            // The rule is matched by exact equality of its Id with convertRuleKey. If no rule
            // matches, rule is null and no push happens.
            var rule = crls.Where(e => e.Id.Equals(convertPara.convertRuleKey)).FirstOrDefault();

            // 获取目标单元数据
            FormMetadata targetBillMeta = AppServiceContext.MetadataService.Load(ctx, convertPara.targetBillFormKey, true) as FormMetadata;


            // A matching rule and at least one selected row are both required. Otherwise listData
            // stays empty, and the target metadata loaded above is not used.
            if (null != rule && selectedRows.Count > 0)
            {
                // 下推：使用指定的转换规则
                PushArgs pushArgs = new PushArgs(rule, selectedRows.ToArray());
                // The target bill type is assigned only when one is supplied, so a blank value
                // leaves the PushArgs setting as constructed.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(convertPara.targetBillTypeId))
                {
                    pushArgs.TargetBillTypeId = convertPara.targetBillTypeId;
                }
                // 下推时[验证当前子业务组织是否有目标单据指定单据类型的新增权限]
                OperateOption option = OperateOption.Create();
                // Setting this variable makes the push check that the current sub-organization may
                // add the target bill with the chosen bill type.
                option.SetVariableValue("ValidatePermission", true);
                ConvertOperationResult convertResult = convertService.Push(ctx, pushArgs, option, true);
                // Each converted target entity contributes its DataEntity, in the order the push
                // result returns them.
                DynamicObject[] bills = convertResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();
                listData.AddRange(bills);
            }

            // 加载目标单
            if (listData.Count > 0)
            {
                // Referenced objects are filled in using the target form's dynamic object type, so
                // the returned bills carry their linked base data. This step is skipped when
                // nothing was pushed.
                AppServiceContext.DBService.LoadReferenceObject(ctx, listData.ToArray(), targetBillMeta.BusinessInfo.GetDynamicObjectType(), false);
            }

            return listData;

        }


        /// <summary>
        /// 按业务需求获取转换规则
        /// 按指定Id查询转换规则：存在满足的默认转换规则返回默认转换规则；存在满足的转换规则返回转换规则；不存在满足的默认转换规则和转换规则返回第一个转换规则
        /// 按默认规则查询转换规则：存在满足的默认转换规则返回默认转换规则；不存在满足的默认转换规则返回第一个转换规则
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceFormID">源单标识</param>
        /// <param name="targetFormID">目标单标识</param>
        /// <param name="id">转换规则内码</param>
        /// <returns>转换规则</returns>
        public static ConvertRuleElement GetConverRuleElement(Context ctx, string sourceFormID, string targetFormID, string id = null)
        {
            ConvertRuleElement rule = null;
            List<ConvertRuleElement> convertRules = AppServiceContext.ConvertService.GetConvertRules(ctx, sourceFormID, targetFormID);
            // An empty rule list returns null straight away, so callers must handle a null rule.
            if (convertRules.Count == 0)
            {
                return null;
            }

            if ( !ObjectUtils.IsNullOrEmptyOrWhiteSpace(id))
            {
                // A default rule wins even when an id is given. For example, with rules [R1
                // default, R2 with Id "x"] and id "x", R1 is returned. The id is used only when no
                // rule is default, and the first rule is used when neither the default nor the id
                // matches.
                rule = convertRules.Find(f => f.IsDefault == true) ??
                    convertRules.FirstOrDefault(f => id.Equals(f.Id)) ??
                    convertRules.FirstOrDefault();
            }
            else
            {
                // Without an id, the default rule is returned if one exists, otherwise the first
                // rule in list order.
                rule = convertRules.Find(f => f.IsDefault == true) ??
                    convertRules.FirstOrDefault();
            }

            return rule;
        }

    }
}
