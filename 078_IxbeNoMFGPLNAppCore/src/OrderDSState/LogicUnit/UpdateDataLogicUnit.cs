/*
 * After the base step, reads the state rows that an earlier step left in the option's function
 * result and has the order demand-source state service update their states and then their other
 * quantities. It then gathers the detail entries of all rows and loads extension properties onto
 * them through the form's field-mapping operation. Both methods read the same result and return
 * early when it holds no rows.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit
{


    /// <summary> 更新数据服务 </summary>
    public class UpdateDataLogicUnit : AbstractLogicUnit
    {
        /// <summary> 执行 </summary>
        public override void Do()
        {
            base.Do();
            UpdateStateAndQty();
            LoadDetailBillProperty();
        }

        /// <summary>
        /// 更新订需源状态
        /// </summary>
        private void UpdateStateAndQty()
        {
            // The as cast yields null instead of throwing when the result is some other type.
            IEnumerable<DynamicObject> dsStates = ODSSOption.Result.FuncResult as IEnumerable<DynamicObject>;
            if (ListUtils.IsEmpty(dsStates))
            {
                return;
            }
            IOrderDSStateService orderDSStateService = AppServiceContext.GetService<IOrderDSStateService>();
            orderDSStateService.UpdateODSState(Context, dsStates);
            orderDSStateService.UpdateOtherQty(Context, dsStates);
        }

        private void LoadDetailBillProperty()
        {
            IEnumerable<DynamicObject> dsStates = ODSSOption.Result.FuncResult as IEnumerable<DynamicObject>;
            if (ListUtils.IsEmpty(dsStates))
            {
                return;
            }
            List<DynamicObject> details = new List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();
            // The detail collections of all state rows are flattened into one list, so the
            // property load runs once for the whole set; rows without details add nothing.
            foreach (var item in dsStates)
            {
                var dynamicValue= item.GetDynamicValue<DynamicObjectCollection>("Detail");
                if (!ListUtils.IsEmpty(dynamicValue))
                {
                    details.AddRange(dynamicValue);
                }
            }
            if (ListUtils.IsEmpty(details))
            {
                return;
            }

            // 1、加载需求源对象
            var metaDataService = AppServiceContext.MetadataService;
            FormMetadata meta = metaDataService.Load(Context, "PLN_OrderDSState",true) as FormMetadata;
            // The form's operations are searched case-insensitively for ExtDetailFieldMaps; if the
            // form does not define it, no extension properties are loaded.
            FormOperation formOperation = meta.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtDetailFieldMaps"))
                    .FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOperation))
            {
                return;
            }

            ExtFieldMapOption fieldOption = new ExtFieldMapOption();
            fieldOption.FormId = "PLN_OrderDSState";           // 单据标识
            fieldOption.EntryKey = "FDetail";                  // 明细表单标识
            fieldOption.EntryProp = "Detail";                  // 明细表标识
            // This operation number must match the one found above.
            fieldOption.OperationNumber = "ExtDetailFieldMaps";    // 操作编码
            fieldOption.BillFormIdKey = "FDObjectTypeId";             // 单据类型字段key
            fieldOption.BillInterIdKey = "FDBillId";                   // 单据内码字段key
            fieldOption.BillEntryIdKey = "FDBillEId";                 // 单据分录内码字段key
            fieldOption.Details = details;       // 明细数据
            var jitSupplyDemandStateService = AppServiceContext.GetService<ISupplyDemandStateRptService>();
            jitSupplyDemandStateService.LoadCustPropertyByEFM(Context, fieldOption);
        }
    }
}
