/*
 * Rejects an operation on bills whose entry rows point to a BOM that is not in approved status. It
 * reads each row's BOM id from the field named by BomKey, loads only the document status of those
 * BOMs from ENG_BOM, and collects the ids whose status is not "C". Rows are then grouped by bill,
 * and each bill with at least one offending row gets a single error that lists the row sequence
 * numbers.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// BOM版本要求为审核状态
    /// </summary>
    public class BomStateValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// BomKey
        /// </summary>
        public string BomKey { get; set; }

        /// <summary>
        /// BomKey must name a field of the bill before this runs, because every lookup below reads
        /// that field's property name with the "_Id" suffix.
        /// </summary>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // 接口传空单据集合，直接返回
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }

            // The grouping and the error reporting below use the inherited curDataEntities and
            // vContext rather than the parameters.
            base.Validate(dataEntities, validateContext, ctx);
            // 取 Bom字段
            Field bomField = validateContext.BusinessInfo.GetField(BomKey);

            #region  获取BOM单Id集合,并查找对应的BOM单
            // Id_|Bom视图使用Id_作为别名
            var bomIds = dataEntities.Select(e => e.DataEntity.GetDynamicObjectItemValue<object>(bomField.PropertyName + "_Id", null)).Where(w => (long)w > 0).Distinct().ToList();
            var metaData = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "ENG_BOM");
            // The loaded object type is built from a sub-business-info holding only
            // FDocumentStatus, because the check needs nothing but each BOM's status and id.
            var bomEntityType = metaData.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FDocumentStatus" }).GetDynamicObjectType();
            var bomEntityData = MFGDataManagerUtil.LoadDataWithCache(ctx, bomIds.ToArray(), bomEntityType);
            #endregion
            #region 找到bom单中非审核状态的bom单Key集合,分组
            // Any status other than "C" counts as not approved, and these ids are matched against
            // each row's BOM id below.
            var lstUnAproveBomKey = bomEntityData.Where(w => w.GetDynamicObjectItemValue<string>("DocumentStatus") != "C").Select(w => w.GetDynamicObjectItemValue<long>("Id")).ToList();
            // Grouping by DataEntityIndex gathers all rows of one bill, so at most one error is
            // raised per bill rather than one per row.
            var dataEntitysGroup = curDataEntities.GroupBy(o => o.DataEntityIndex);
            foreach (var dataEntityGroup in dataEntitysGroup)
            {
                IEnumerable<ExtendedDataEntity> dependBomEntityData = dataEntityGroup.Where(w =>
                 {
                     long bomId = w.DataEntity.GetDynamicObjectItemValue<long>(bomField.PropertyName + "_Id", 0);
                     // Rows whose Status is "6" or "7" are left out even when their BOM is
                     // unapproved.
                     string operateStatue = w.DataEntity.GetDynamicValue<string>("Status");
                     // 单据不是操作中，但是分录引用了非审核状态的BOM单
                     return bomId > 0 && lstUnAproveBomKey.Contains(bomId) && operateStatue != "6" && operateStatue != "7";
                 });
#endregion

                #region 弹出错误信息
                if (!ListUtils.IsEmpty(dependBomEntityData))
                {

                    // 错误信息弹出的数据主体
                    DynamicObject dataEntity = dataEntityGroup.First().DataEntity.Parent as DynamicObject;
                    // Row numbers come from each offending row's Seq, de-duplicated and
                    // comma-joined; for example, rows 2 and 5 give "2,5".
                    string errorMsg = string.Format(ResManager.LoadKDString("{0}{1}第{2}行的BOM版本不是审核状态，{3}{4}不成功！", "015064000003454", SubSystemType.MFG),
                        this.BillName, dataEntityGroup.First().BillNo, string.Join(",", dependBomEntityData.Select(b => b.DataEntity.GetDynamicObjectItemValue<string>("Seq")).Distinct()), this.BillName, this.OperationName);
                    // The error is attached to the parent object of the group's first row, at the
                    // group's index, and points at the BOM field.
                    vContext.AddError(dataEntity, dataEntityGroup.Key, errorMsg, bomField.Name, "");
                }
                #endregion
            }
        }

    }
}
