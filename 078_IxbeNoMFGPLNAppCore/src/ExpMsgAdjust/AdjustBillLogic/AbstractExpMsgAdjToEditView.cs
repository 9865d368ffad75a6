/*
 * Applies exception-message adjustment rows through live bill edit views rather than raw loaded
 * data. Excute filters the rows and gets one view per BillId from the base class, then passes
 * those views to the virtual EditBillData. EditBillData changes the bills in place and queues the
 * ones to save. After the save, successfully saved entities go to the audit write-back hook.
 * Status changes run only after a clean, successful save, and a failed save with no validation
 * errors gets a generic error from AddCusErrormessage. At the end every view has its changed flag
 * cleared and is closed, whatever happened before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.App;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 单据抽象调整例外信息录入数据处理, 与编辑页面对接
    /// </summary>
    public class AbstractExpMsgAdjToEditView : AbstractExpMsgAdjustAction
    {
        /// <summary>
        /// 源单元数据信息
        /// </summary>
        protected FormMetadata billMetaData;
        /// <summary>
        /// 订单名称
        /// </summary>
        public string BillName
        {
            get
            {
                // Picks the form name in the current user's locale through its LCID.
                return this.billMetaData.Name[_context.UserLocale.LCID];
            }
        }
        /// <summary>
        /// 抽象调整实现构造
        /// </summary>
        public AbstractExpMsgAdjToEditView(Context ctx, string billFormId) : base(ctx, billFormId)
        {
            billMetaData = GetFormMetadataByFormId(BillFormId);
        }
        /// <summary>
        /// 抽象调整实现
        /// </summary>
        /// <param name="cascadeAjdBillData">抽象调整单据体对象</param>
        /// <param name="lstAdjRows">抽象调整单据体集合</param>
        /// <returns>处理结果</returns>
        public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
        {
            IOperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = true;
            List<DynamicObject> lstAdjustData = GetBillAdjustRow(lstAdjRows);
            if (ListUtils.IsEmpty(lstAdjustData))
            {
                return operationResult;
            }
            lstAdjustData = FilterDataByNetWorkCtrl(lstAdjustData, operationResult);
            if (ListUtils.IsEmpty(lstAdjustData))
            {
                return operationResult;
            }
            // Every BillId value is passed, duplicates included; the returned dictionary is keyed
            // by bill id string.
            Dictionary<string, IDynamicFormView> dicEditView = GetBillEditView(this.billMetaData, lstAdjustData.Select(p => p["BillId"]).ToList());
            List<DynamicObject> needSaveDynamics = new List<DynamicObject>();
            //排除建议完工量等于0的数据行
            List<DynamicObject> lstAdjustData0 = lstAdjustData.Where(p => p.GetDynamicValue<Decimal>("BaseSuggestQty", 0) == 0).ToList();
            // Edits happen on the views' data objects; needSaveDynamics is filled through the
            // shared list reference.
            List<KeyValuePair<object, object>> kvp = EditBillData(lstAdjustData, dicEditView, needSaveDynamics);
            IOperationResult filterResult = operationResult;
            if (!ListUtils.IsEmpty<DynamicObject>(needSaveDynamics)) // 若有单据需要保存
            {
                // Overwrites operationResult; earlier filter messages are merged back in after the
                // status step.
                operationResult = SaveTargetBill(needSaveDynamics, BillFormId);
                // The write-back hook sees only entities the save reported as successful.
                if (!ListUtils.IsEmpty(operationResult.SuccessDataEnity))
                {
                    //生产计划要取单据审核的event数据，用于后续的汇总信息记录
                    RasieBillDataForAuditWriteBack(operationResult.SuccessDataEnity.ToList<DynamicObject>());
                }
                // Non-zero suggested-quantity rows are credited to the save result; the zero rows
                // are handled after the status step.
                this.ProcessSucessData(lstAdjustData.Except(lstAdjustData0).ToList<DynamicObject>(), operationResult);
            }

            // Three exclusive cases: status setting when there are no validation errors, status
            // pairs exist and the result succeeded; a generic error when there are no validation
            // errors but the result failed; otherwise write-back from SuccessDataEnity when
            // nothing was queued for saving.
            if (ListUtils.IsEmpty<ValidationErrorInfo>(operationResult.ValidationErrors) &&
                !ListUtils.IsEmpty<KeyValuePair<object, object>>(kvp) && operationResult.IsSuccess)
            {
                IOperationResult result = SetBillStatus(kvp);
                ProcessSucessData(lstAdjustData0, result);
                operationResult.MergeResult(result);
            }
            else if(ListUtils.IsEmpty<ValidationErrorInfo>(operationResult.ValidationErrors) && !operationResult.IsSuccess)
            {
                //计划保存订单的时候出错
                this.AddCusErrormessage(operationResult, dicEditView.Select(p => p.Value.Model.DataObject).ToList<DynamicObject>(), BillFormId);
            }
            else if(ListUtils.IsEmpty<DynamicObject>(needSaveDynamics) && !ListUtils.IsEmpty(operationResult.SuccessDataEnity))
            {                
                // 保存失败但成功数据实体有值
                RasieBillDataForAuditWriteBack(operationResult.SuccessDataEnity.ToList<DynamicObject>());
            }
            // Only true when a save replaced the result, so filter messages are merged back once.
            if (filterResult != operationResult)
            {
                operationResult.MergeResult(filterResult);
            }
            // Views are released here, after all results are merged, with the changed flag cleared
            // before each close.
            foreach (IDynamicFormView item in dicEditView.Values)
            {
                (item as IBillView).Model.DataChanged = false;
                (item as IBillView).Close();
            }
            // Decorates errors only after all merges, using the filtered rows.
            this.DecoratorValidationErrors(lstAdjustData, operationResult);
            return operationResult;
        }
        /// <summary>
        /// Hook with no default behaviour; it receives saved bill entities for later summary
        /// recording.
        /// </summary>
        public virtual void RasieBillDataForAuditWriteBack(List<DynamicObject> billData)
        {

        }
        /// <summary>
        /// The default adds one Error-level entry whose message includes BillName.
        /// </summary>
        public virtual void AddCusErrormessage(IOperationResult operationResult, List<DynamicObject> billDatas, string fromId)
        {
            Kingdee.BOS.Core.Validation.ValidationErrorInfo Error = new Kingdee.BOS.Core.Validation.ValidationErrorInfo("", "0", 0, 0, "0", string.Format("例外信息调整失败，可能是单据保存存在交互，单据名称为：{0}！", this.BillName), "保存失败", ErrorLevel.Error);
            operationResult.ValidationErrors.Add(Error);
        }
        /// <summary>
        /// 逻辑处理方法
        /// </summary>
        /// <param name="lstAjdRows">需要调整的单据信息</param>
        /// <param name="lstBillEditView">设置好例外信息后的单据数据</param>
        /// <param name="lstNeedSaveData">需要保存的数据</param>
        /// <returns>需要管理的单据状态</returns>
        public virtual List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView, List<DynamicObject> lstNeedSaveData)
        {
            // Default: edits nothing, queues nothing and requests no status.
            return new List<KeyValuePair<object, object>>();
        }
        /// <summary>
        /// 设置单据状态
        /// </summary>
        /// <param name="kvp">需要设置的单据状态名</param>
        /// <returns>处理结果</returns>
        public virtual IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            return new OperationResult();
        }
        /// <summary>
        /// 获取单据信息
        /// </summary>
        /// <param name="lstAjdRows">人工调整信息记录数据</param>
        /// <returns>关联的单据信息列表</returns>
        public List<DynamicObject> GetBillData(List<DynamicObject> lstAjdRows)
        {
            // Collects distinct, non-blank BillId strings, so "7", "7" and "" reduce to one id,
            // and loads those bills in a single call.
            List<DynamicObject> lstBill = new List<DynamicObject>();
            List<object> lstBillId = new List<object>();
            foreach (DynamicObject obj in lstAjdRows)
            {
                string objName = obj.GetDynamicValue<string>("ObjectTypeId_Id");
                string fBillId = obj.GetDynamicValue<string>("BillId");
                if (!string.IsNullOrWhiteSpace(fBillId) && !lstBillId.Contains(fBillId))
                {
                    lstBillId.Add(fBillId);
                }
            }
            // Uses the entity type from billMetaData, so only bills of this form's type load.
            lstBill = AppServiceContext.ViewService.Load(this._context, lstBillId.ToArray(), billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();
            return lstBill;
        }
    }
}
