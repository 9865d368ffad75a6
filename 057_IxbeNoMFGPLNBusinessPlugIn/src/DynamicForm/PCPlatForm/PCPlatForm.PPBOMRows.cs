/*
 * Helpers for the production-control platform form plug-in. They copy quantity fields between a
 * platform material row and a material list entry in both directions. Operation results from a
 * second save are merged into the caller's result and written to the client log. The remaining
 * helpers look up unit conversion rates for rows whose order unit differs from their base unit and
 * round quantities by precision and mode. Only the log and rate lookups use the form's Context; no
 * call order between the helpers is required.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.Common;
using System.Data;
using IxbeNo.Core.BD;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端插件
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 刷新单据体数据
        /// </summary>
        /// <param name="entryData"></param>
        /// <param name="igData"></param>
        private void RefreshPPBOMDatas(DynamicObject entryData, DynamicObject igData)
        {
            // 已确认用量,接受确认
            decimal USERATE = igData.GetDynamicValue<decimal>("SPPUseRate", 0);
            // The confirmed use rate from igData is stored on the entry even when it differs from
            // the row's current PPUseRate, so both values sit side by side on the row.
            entryData.SetDynamicObjectItemValue("SPPUseRate", USERATE);
            decimal userate = entryData.GetDynamicValue<decimal>("PPUseRate", 0);
            // Decimal equality compares by value, so 1.5 and 1.50 match. When they differ,
            // ConfirmUseRate is not reset and keeps whatever value it already had.
            if (USERATE == userate)
            {
                entryData.SetDynamicObjectItemValue("ConfirmUseRate", "2");
            }

            // 已确认主数量
            decimal MUSTQTY = igData.GetDynamicValue<decimal>("SPPMUSTQTY", 0);
            // Each GetDynamicValue call passes 0 as the fallback. The same decimal types are used
            // throughout, so reading and writing loses no precision.
            entryData.SetDynamicObjectItemValue("SPPMUSTQTY", MUSTQTY);
            // From here on, each pair copies the business-unit quantity and then its base-unit
            // counterpart under the same field names on both objects.
            decimal BASEMUSTQTY = igData.GetDynamicValue<decimal>("PPBASEMUSTQTY", 0);
            entryData.SetDynamicObjectItemValue("PPBASEMUSTQTY", BASEMUSTQTY);

            // 已确认需求数
            decimal NEEDQTY = igData.GetDynamicValue<decimal>("PPNEEDQTY", 0);
            // Need quantities are copied as-is; nothing here recomputes them from the use rate or
            // the must quantities.
            entryData.SetDynamicObjectItemValue("PPNEEDQTY", NEEDQTY);
            decimal BASENEEDQTY = igData.GetDynamicValue<decimal>("PPBASENEEDQTY", 0);
            entryData.SetDynamicObjectItemValue("PPBASENEEDQTY", BASENEEDQTY);

            // 已确认标准用量
            decimal STDQTY = igData.GetDynamicValue<decimal>("PPSTDQTY", 0);
            // The standard quantity pair follows the same name-for-name copy.
            entryData.SetDynamicObjectItemValue("PPSTDQTY", STDQTY);
            decimal BASESTDQTY = igData.GetDynamicValue<decimal>("PPBASESTDQTY", 0);
            entryData.SetDynamicObjectItemValue("PPBASESTDQTY", BASESTDQTY);
            // 已确认消耗量
            decimal CONSUMEQTY = igData.GetDynamicValue<decimal>("PPConsumeQty", 0);
            // Consumed quantities are copied straight from igData with no unit conversion.
            entryData.SetDynamicObjectItemValue("PPConsumeQty", CONSUMEQTY);
            decimal BASECONSUMEQTY = igData.GetDynamicValue<decimal>("PPBASEConsumeQty", 0);
            entryData.SetDynamicObjectItemValue("PPBASEConsumeQty", BASECONSUMEQTY);

            // 已确认在制数量
            decimal WIPQTY = igData.GetDynamicValue<decimal>("PPWIPQTY", 0);
            // Work-in-process quantities are overwritten on the entry rather than added to.
            entryData.SetDynamicObjectItemValue("PPWIPQTY", WIPQTY);
            decimal BASEWIPQTY = igData.GetDynamicValue<decimal>("PPBASEWIPQTY", 0);
            entryData.SetDynamicObjectItemValue("PPBASEWIPQTY", BASEWIPQTY);

            // 已确认已领料数量
            decimal NOPICKEDQTY = igData.GetDynamicValue<decimal>("PPNOPICKEDQTY", 0);
            // The last pair copied; RefreshPPBOMDatas makes no further changes to entryData after
            // this.
            entryData.SetDynamicObjectItemValue("PPNOPICKEDQTY", NOPICKEDQTY);
            decimal BASENOPICKEDQTY = igData.GetDynamicValue<decimal>("PPBASENOPICKEDQTY", 0);
            entryData.SetDynamicObjectItemValue("PPBASENOPICKEDQTY", BASENOPICKEDQTY);
        }

        /// <summary>
        /// 设置生成的单据体数据
        /// </summary>
        /// <param name="entryData">生产用料清单</param>
        /// <param name="pcPlatEntryData">生管平台用料分录数据</param>
        private void SetPPBOMEntryDatas(DynamicObject entryData, DynamicObject pcPlatEntryData, string formId)
        {
            // One variable holds the target field name for each write below and is reassigned
            // before every write.
            string sKey = string.Empty;
            // 更新 用量
            decimal USERATE = pcPlatEntryData.GetDynamicValue<decimal>("PPUseRate", 0);
            // Platform fields carry a PP prefix. For the names used in this method, both branches
            // of the formId test give the same key, so the target fields are the same for any
            // formId.
            sKey = formId == "PRD_PPBOM" ? "UseRate" : "UseRate";
            entryData.SetDynamicObjectItemValue(sKey, USERATE);
            // 更新 主数量
            decimal MUSTQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPMUSTQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "MustQty" : "MustQty";
            // The must quantity is written before its base-unit value, and each copied value
            // overwrites the entry field.
            entryData.SetDynamicObjectItemValue(sKey, MUSTQTY);
            decimal BASEMUSTQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPBASEMUSTQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "BaseMustQty" : "BaseMustQty";
            entryData.SetDynamicObjectItemValue(sKey, BASEMUSTQTY);
            // 更新 标准用量
            decimal STDQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPSTDQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "StdQty" : "StdQty";
            // The standard quantity and its base-unit value are taken straight from the platform
            // row.
            entryData.SetDynamicObjectItemValue(sKey, STDQTY);
            decimal BASESTDQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPBASESTDQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "BaseStdQty" : "BaseStdQty";
            entryData.SetDynamicObjectItemValue(sKey, BASESTDQTY);
            // 更新需求数量
            decimal NEEDQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPNEEDQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "NeedQty" : "NeedQty";
            // The need quantity is not checked against the must quantity; both are copied
            // independently.
            entryData.SetDynamicObjectItemValue(sKey, NEEDQTY);
            decimal BASENEEDQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPBASENEEDQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "BaseNeedQty" : "BaseNeedQty";
            entryData.SetDynamicObjectItemValue(sKey, BASENEEDQTY);
            //更新在制数量
            decimal WIPQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPWIPQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "WipQty" : "WipQty";
            // Work-in-process quantities are set from the platform row with no rounding here.
            entryData.SetDynamicObjectItemValue(sKey, WIPQTY);
            decimal BASEWIPQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPBASEWIPQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "BaseWipQty" : "BaseWipQty";
            entryData.SetDynamicObjectItemValue(sKey, BASEWIPQTY);
            // 更新消耗数量
            decimal CONSUMEQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPConsumeQty", 0);
            sKey = formId == "PRD_PPBOM" ? "ConsumeQty" : "ConsumeQty";
            // Consumed quantities are copied verbatim; with missing source fields, the target
            // becomes 0 from the fallback.
            entryData.SetDynamicObjectItemValue(sKey, CONSUMEQTY);
            decimal BASECONSUMEQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPBASEConsumeQty", 0);
            sKey = formId == "PRD_PPBOM" ? "BaseConsumeQty" : "BaseConsumeQty";
            entryData.SetDynamicObjectItemValue(sKey, BASECONSUMEQTY);

            // 更新已领料数量
            decimal NOPICKEDQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPNOPICKEDQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "NoPickedQty" : "NoPickedQty";
            // The last field pair written; nothing after it depends on the earlier writes.
            entryData.SetDynamicObjectItemValue(sKey, NOPICKEDQTY);
            decimal BASENOPICKEDQTY = pcPlatEntryData.GetDynamicValue<decimal>("PPBASENOPICKEDQTY", 0);
            sKey = formId == "PRD_PPBOM" ? "BaseNoPickedQty" : "BaseNoPickedQty";
            entryData.SetDynamicObjectItemValue(sKey, BASENOPICKEDQTY);
        }

        /// <summary>
        /// 设置明细与主体单据返回的操作结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="moResult"></param>
        private void SetOperationResult(IOperationResult result, IOperationResult moResult)
        {
            // 拷贝非错误消息
            if (!ListUtils.IsEmpty(moResult.OperateResult))
            {
                // Every plain message from the second result becomes a successful, highlighted
                // entry under the platform-save operation name.
                foreach (OperateResult tmpResutl in moResult.OperateResult)
                {
                    var second = new OperateResult
                    {
                        Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
                        Message = tmpResutl.Message,
                        SuccessStatus = true,
                        MessageType = MessageType.Highlight
                    };
                    // Entries are appended to result.OperateResult, so the caller's result must
                    // already have that list. Earlier entries are kept.
                    result.OperateResult.Add(second);
                }
            }
            // 拷贝验证结果的错误信息
            if (!ListUtils.IsEmpty(moResult.ValidationErrors))
            {
                // Validation errors become failed entries with normal message type, so the user
                // sees them alongside the copied messages.
                foreach (ValidationErrorInfo tmpResutl in moResult.ValidationErrors)
                {
                    var second = new OperateResult
                    {
                        Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
                        Message = tmpResutl.Message,
                        SuccessStatus = false,
                        MessageType = MessageType.Normal
                    };
                    // Errors are appended after the plain messages, keeping that order in the
                    // combined list.
                    result.OperateResult.Add(second);
                }
            }
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="messgae"></param>
        private void WriteLog(string messgae)
        {
            // The log entry is built as a one-item list because the log service takes a batch.
            List<LogObject> logList = new List<LogObject>();
            logList.Add(new LogObject()
            {
                Description = messgae,
                Environment = OperatingEnvironment.Client,
                OperateName = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG),
                ObjectTypeId = "PLN_PCPLATFORM",
                SubSystemId = "PLN"
            });
            if (logList.Count > 0)
            {
                // Writes through the form's Context with the client environment and the
                // PLN_PCPLATFORM object type.
                LogServiceHelper.BatchWriteLog(this.Context, logList);
            }
        }

        /// <summary>
        /// 获取转换关系
        /// </summary>
        private Dictionary<string, UnitConvert> GetOrderUnitRateDatas(List<DynamicObject> entryDatas)
        {
            Dictionary<string, UnitConvert> orderUnitRates = new Dictionary<string, UnitConvert>();
            List<string> getRateKeys = new List<string>();
            // 取到转换关系,确保转换关系都是正确的
            List<DynamicObject> orderUnitCovert = entryDatas.Where(w => w.GetDynamicValue<long>("ORDERUNITID_Id", 0L) != w.GetDynamicValue<long>("BASEUNITID_Id", 0L)).ToList();
            if (!ListUtils.IsEmpty(orderUnitCovert))
            {
                foreach (var item in orderUnitCovert)
                {
                    // The key joins the material master id, order unit id and base unit id; for
                    // example, master 1001 with units 10 and 20 gives "1001_10_20".
                    var key = string.Format("{0}_{1}_{2}", item.GetDynamicValue<DynamicObject>("ORDERMTRLID", null).GetDynamicValue<long>("MsterId", 0L), item.GetDynamicValue<long>("ORDERUNITID_Id", 0L), item.GetDynamicValue<long>("BASEUNITID_Id", 0L));
                    // Duplicate keys are dropped so each material and unit combination is
                    // requested only once.
                    if (!getRateKeys.Contains(key))
                    {
                        getRateKeys.Add(key);
                    }
                }

                // Only requested when at least one row needs conversion; otherwise the empty
                // dictionary made earlier is returned without a service call.
                orderUnitRates = MFGServiceHelper.GetUnitConvertRates(this.Context, getRateKeys);
            }
            return orderUnitRates;
        }

        /// <summary>
        /// 根据精度要求进行取整
        /// </summary>
        /// <param name="sourceQty"></param>
        /// <param name="precision"></param>
        /// <param name="roundType"></param>
        /// <returns></returns>
        private decimal QtyRound(decimal sourceQty, int precision, int roundType)
        {
            // Starts from MidpointRounding, the mode any roundType other than 2 or 3 falls back
            // to.
            RoundMode RoundMode = RoundMode.MidpointRounding;
            // roundType values 2 and 3 are cast straight to the enum member with the same number.
            // For example, 1, 0 or a negative value picks MidpointRounding.
            switch (roundType)
            {
                case 3:
                    RoundMode = (RoundMode)3;
                    break;
                case 2:
                    RoundMode = (RoundMode)2;
                    break;
                default:
                    RoundMode = RoundMode.MidpointRounding;
                    break;
            }
            // Precision is passed through unchanged, so the digit count and the mode are both
            // decided by the caller.
            return MathUtil.Round(sourceQty, precision, RoundMode);
        }
    }
}
