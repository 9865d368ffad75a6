/*
 * Reports, per bill, each entry row whose warehouse's use organization differs from the bill's
 * stock organization. Validate first collects the distinct warehouse Ids from the entry rows of
 * all bills and loads them in one batch, keyed by Id. It then compares each row's warehouse with
 * its own bill. Each bill with mismatches gets one combined error through the inherited validation
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Resource;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// <例>成品-仓库是否启用-使用组织是否等于单据的库存组织</例>
    /// 
    /// 单据上选择的仓库的使用组织与主界面上的库存组织（发料组织，收料组织，生产组织）不一致的报错
    ///  
    /// 
    /// </summary>
    public class StockOrgWithUseOrgValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 执行检验
        /// </summary>
        /// <param name="dataEntities">单据数据包</param>
        /// <param name="validateContext">检验上下文</param>
        /// <param name="ctx">上下文</param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // Step 0.调用父类的Validate方法（非常重要，确认vContext等都已正确赋值）
            base.Validate(dataEntities, validateContext, ctx);

            // Step 1.空判断 
            if (ListUtils.IsEmpty(dataEntities))
            { return; }

            //Step2: 获取仓库的动态实体类型
            var stockObjType = ((FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "BD_STOCK", true)).BusinessInfo.GetSubBusinessInfo(new List<string> { "FUseOrgId" }).GetDynamicObjectType();

            #region Step3: 先取出单据体中仓库数据批量：一次性取出数据包中的【仓库字段】的Id值并构造成列表
            // Rows with no warehouse (Id 0 or less) are excluded, and Distinct makes each
            // warehouse be requested once even when many rows share it.
            var stockIds = dataEntities.SelectMany(extendDataEntity => extendDataEntity.DataEntity.GetDynamicValue<DynamicObjectCollection>("Entity", null)
            ,(extendDataEntity, entryData) => new { extendDataEntity, entryData })
            .Where(a => a.entryData.GetDynamicValue<long>("StockId_Id")> 0)
            .Select(a => a.entryData.GetDynamicValue<object>("StockId_Id")).Distinct().ToList();

            //查询出的仓库数据
            var lstStockObjects = AppServiceContext.ViewService.Load(ctx, stockIds.ToArray(), stockObjType).ToList();//查询后的待检对象集合
            // Lookup used by the row loop; warehouses the load did not return are absent, and rows
            // pointing at them are skipped without error.
            var dictStocks = lstStockObjects.ToDictionary(x => x.GetDynamicValue<long>("Id"));
            #endregion

            #region Step4: 循环检查是否符合检验条件
            foreach (ExtendedDataEntity selectedRow in dataEntities)
            {
                var curBill = selectedRow.DataEntity;

                // <StockOrgId>：库存组织Id（发料组织，收料组织，生产组织）
                long stockOrgId = curBill.GetDynamicValue<long>("StockOrgId_Id");

                // 获取分录数据集合
                var entryObjs = curBill.GetDynamicValue<DynamicObjectCollection>("Entity");

                // 存储所有错误行的提示信息
                var strs = new StringBuilder();

                // Every row is compared with the same bill-level organization; for example, a
                // warehouse with use org 100 on a bill whose stock org is 200 is reported.
                foreach (var entryItem in entryObjs)
                {

                    var stockId = entryItem.GetDynamicObjectItemValue<long>("StockId_Id");

                    if (stockId > 0)
                    {
                        DynamicObject stockObj = null;

                        if (dictStocks.TryGetValue(stockId, out stockObj))
                        {
                            var useOrgId = stockObj.GetDynamicValue<long>("UseOrgId_Id");
                            if (useOrgId != stockOrgId)
                            {
                                var seq = entryItem.GetDynamicValue<int>("Seq");

                                // The message names the receiving organization for the
                                // PRD_ReturnMtrl form and the issuing organization for any other
                                // form; each mismatching row adds its own line.
                                strs.AppendLine(string.Format(ResManager.LoadKDString("第{0}行分录，仓库使用组织与{1}不一致", "015064000018257", SubSystemType.MFG),
                                    seq,
                                    StringUtils.EqualsIgnoreCase("PRD_ReturnMtrl", CurForm.Id) ? ResManager.LoadKDString("收料组织", "015064000018258", SubSystemType.MFG) : ResManager.LoadKDString("发料组织", "015064000018259", SubSystemType.MFG)));
                            }
                        }
                    }
                }

                // All mismatches of a bill go into a single error entry, reported against the bill
                // with the inherited operation name.
                if (strs.Length > 0)
                {
                    vContext.AddError(selectedRow.DataEntity, selectedRow.DataEntityIndex, strs.ToString(), OperationName, "");
                }
            }
            #endregion

        }
    }
}
