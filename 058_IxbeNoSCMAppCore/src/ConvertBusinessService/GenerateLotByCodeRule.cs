/*
 * Fills a bill's lot field during a conversion push with lot master records generated by the lot
 * code rule. The field key comes from the service setting, and the service does nothing unless
 * that key names a lot field with organization and control keys and automatic input mode. The lot
 * service generates lots for every entity row under that field's entity and returns pairs of row
 * position and lot array. The first lot of each pair is written into that row's lot object, id and
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using Kingdee.BOS.Core;

using IxbeNo.SCM.Contracts;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.BusinessFlow;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService
{
    /// <summary>
    /// 单据转换时, 根据编码规则生成批号
    /// </summary>
    public class GenerateLotByCodeRule : AbstractPushBusinessService
    {
        /// <summary>
        /// Returning true selects batch processing, which this class implements in DoActionBatch
        /// over the whole data set.
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        public override void DoActionBatch(PushBusinessServiceArgs e)
        {
            string setting = e.FormBusinessService.Setting;
            if (string.IsNullOrWhiteSpace(setting))
            {
                return;
            }

            // 获取批次号字段
            LotField produceLotField = e.BusinessInfo.GetField(setting) as LotField;
            // Any failed condition ends the service with no rows changed. These are a non-lot
            // field, a blank organization or control key, or an input mode other than automatic.
            if (produceLotField == null
                || string.IsNullOrWhiteSpace(produceLotField.OrgFieldKey)
                || string.IsNullOrWhiteSpace(produceLotField.ControlFieldKey)
                || produceLotField.InputModel != LotField.Enum_InputModel.Auto)
            {
                return;
            }

            // 批号服务类
            ILotService lotService = ServiceFactory.GetLotService(e.Context);
            // The order of this array defines the positions that the result keys refer to.
            ExtendedDataEntity[] dataEntities = e.DataEntitySet.FindByEntityKey(produceLotField.Entity.Key);

            // 生成批号,CodeResults返回[对象下标,批次主档列表]
            List<KeyValuePair<int, DynamicObject[]>> lotResult;
            // The finally block closes the lot service even when generation throws. lotResult is
            // only read after generation has succeeded.
            try
            {
                CodeAppResult codeResult = lotService.GenerateLotMasterByCodeRule(e.Context, e.BusinessInfo, produceLotField, dataEntities);
                lotResult = codeResult.CodeResults;
            }
            finally
            {
                ServiceFactory.CloseService(lotService);
            }

            if (lotResult == null || lotResult.Count < 1)
            {
                return;
            }

            int index = 0;
            foreach (ExtendedDataEntity item in dataEntities)
            {
                // The position is matched against the result keys, not used as a list index. A row
                // with no matching key gets a default pair whose Value is null and is left
                // unchanged. With keys 0 and 2 for three rows, row 1 keeps its lot.
                KeyValuePair<int, DynamicObject[]> result = lotResult.FirstOrDefault(p => p.Key == index);
                if (result.Value != null && result.Value.Length > 0)
                {
                    // Only the first lot of the array is used, and any further lots are ignored.
                    produceLotField.DynamicProperty.SetValue(item.DataEntity, result.Value[0]);

                    if (result.Value[0] != null)
                    {
                        produceLotField.RefIDDynamicProperty.SetValue(item.DataEntity, result.Value[0]["Id"]);
                        produceLotField.TextDynamicProperty.SetValue(item.DataEntity, result.Value[0]["Number"]);
                    }
                    else
                    {
                        // A null first lot also clears the reference id to 0 and the text to
                        // empty, so no previous lot number remains.
                        produceLotField.RefIDDynamicProperty.SetValue(item.DataEntity, 0);
                        produceLotField.TextDynamicProperty.SetValue(item.DataEntity, "");
                    }
                }

                index++;
            }
        }
    }
}
