/*
 * Builds new reserve-link objects from the compute data, using the field mappings of the
 * "PLN_MPSBILL2RESERVELINK" conversion rule. Each compute row is keyed by its relation form,
 * header and entry. Rows whose key already exists in Option.DicReserveLinkDatas are skipped, and
 * new links are added to both the dictionary and Option.ReserveLinkDatas so the two stay in step.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.ReserveLinkPolicy
{
    /// <summary>
    /// 【MRP管理程序业务插件】按需求队列创建新预留关系
    /// 
    /// 1) 使用[MPS计算文件转预留信息表]创建新预留关系
    /// 2) 缓存生成预留关系
    /// 3) 将新预留关系添加到预留关系缓存数据列表中
    /// </summary>
    public class GenerateReserveLinkDataPolicy : AbstractMPSDataPolicy
    {
        public override void Run()
        {
            ConvertRuleMetaData convertRuleMetaData = AppServiceContext.ConvertService.GetConvertRule(this.Context, "PLN_MPSBILL2RESERVELINK");
            if (convertRuleMetaData == null || convertRuleMetaData.Rule == null)
            {
                return;
            }
            var fieldMapHandler = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(this.Context, convertRuleMetaData.Rule);
            var computeDatas = Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("ComputeData");
            int count = 0;
            foreach (var computeData in computeDatas)
            {
                // For example, form "SAL_SaleOrder", header 100 and entry 7 give
                // "SAL_SaleOrder_100_7". A missing entry ID falls back to an empty string, giving
                // "SAL_SaleOrder_100_".
                string reserveLinkKey = string.Format(@"{0}_{1}_{2}",
                                                      computeData.GetDynamicValue<string>("RelationFormId_Id"),
                                                      computeData.GetDynamicValue<string>("RelationInterId"),
                                                      computeData.GetDynamicValue<string>("RelationEntryId", string.Empty));
                // Links already in the cache, or created earlier in this loop, are kept, so the
                // count covers only new links.
                if (!Option.DicReserveLinkDatas.ContainsKey(reserveLinkKey))
                {
                    var newReserLink = this.GenerateReserveLink(computeData, fieldMapHandler);
                    Option.DicReserveLinkDatas.Add(reserveLinkKey, (DynamicObject)newReserLink);
                    Option.ReserveLinkDatas.Add((DynamicObject)newReserLink);
                    count++;
                }
            }
            WriteProgressData($"按需求队列创建新预留关系{count}条记录.");
        }

        private ReserveLinkView GenerateReserveLink(DynamicObject computeData, List<FieldMapHandle> handlers)
        {
            // The new object takes its type from Option.LinkMeta, and its fields are filled by the
            // rule's field mappings from the compute row.
            var reserveLink = new DynamicObject(Option.LinkMeta.BusinessInfo.GetDynamicObjectType());
            MFGBillFieldLinkUtil.DoFieldMapping(handlers, reserveLink, computeData);
            return (ReserveLinkView)reserveLink;
        }
    }
}
