/*
 * Applies exception-message adjustment rows to the business bills those rows point at, working on
 * loaded bill data. Excute narrows the rows through the base class, loads the referenced bills
 * with GetBillData, and lets the virtual EditBillData change them. EditBillData also fills a save
 * list and returns bill/status pairs. Those bills are saved first, statuses are set only after a
 * save without validation errors, and the results are merged before RecordRelation and error
 * decoration run. In this class the hooks do nothing, so subclasses supply the real edits.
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
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 单据抽象调整例外信息录入数据处理, 与编辑态接口对接
    /// </summary>
    public class AbstractExpMsgAdjToEdit : AbstractExpMsgAdjustAction
    {
        /// <summary>
        /// 单据元数据信息
        /// </summary>
        protected FormMetadata billMetaData;
        /// <summary>
        /// Cache of edit views keyed by bill id, looked up by GetBillEditView before it builds a
        /// new view.
        /// </summary>
        protected Dictionary<long, IDynamicFormView> dicPPBomeditView = new Dictionary<long, IDynamicFormView>();
        /// <summary>
        /// 抽象调整实现构造
        /// </summary>
        public AbstractExpMsgAdjToEdit(Context ctx, string billFormId) : base(ctx, billFormId)
        {
            // Loaded once per instance; GetBillData uses its entity type to load bills, and
            // GetBillEditView builds views from it.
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
            // The filter may add messages to operationResult, which is why filterResult keeps this
            // reference for the merge later on.
            lstAdjustData = FilterDataByNetWorkCtrl(lstAdjustData, operationResult);
            if (ListUtils.IsEmpty(lstAdjustData))
            {
                return operationResult;
            }
            List<DynamicObject> lstBillData = GetBillData(lstAdjustData);
            List<DynamicObject> needSaveDynamics = new List<DynamicObject>();
            //排除建议完工量等于0的数据行
            List<DynamicObject> lstBillData0 = lstAdjustData.Where(p => p.GetDynamicValue<Decimal>("BaseSuggestQty", 0) == 0).ToList();
            // needSaveDynamics is filled through the shared list reference, while the returned
            // pairs drive the status step.
            List<KeyValuePair<object, object>> kvp = EditBillData(lstAdjustData, lstBillData, needSaveDynamics);
            IOperationResult filterResult = operationResult;
            if (!ListUtils.IsEmpty<DynamicObject>(needSaveDynamics))
            {
                // Replaces the result object; messages added by FilterDataByNetWorkCtrl are merged
                // back in after the status step.
                operationResult = SaveTargetBill(needSaveDynamics, BillFormId);
                // Rows with a non-zero suggested quantity are credited to the save result here;
                // zero rows wait for the status step. Example: three rows, one with BaseSuggestQty
                // 0, gives two rows here and one at the status step.
                this.ProcessSucessData(lstAdjustData.Except(lstBillData0).ToList<DynamicObject>(), operationResult);
            }
             // 数据签出遇到异常时，不做后续处理
            if (ListUtils.IsEmpty(operationResult.ValidationErrors) && !ListUtils.IsEmpty<KeyValuePair<object, object>>(kvp))                
            {
                // This is skipped when the save reported validation errors; with no save, errors
                // already on the filter result also block it.
                IOperationResult result = SetBillStatus(kvp);
                ProcessSucessData(lstBillData0, result);
                operationResult.MergeResult(result);
            }
            // The references differ only when a save replaced the result, so the filter messages
            // are never merged into themselves.
            if (filterResult != operationResult)
            {
                operationResult.MergeResult(filterResult);
            }
            // 更新关系表
            RecordRelation(lstAdjRows, operationResult);
            // Runs after every merge so it sees all collected errors.
            this.DecoratorValidationErrors(lstAdjustData, operationResult);
            return operationResult;
        }
        /// <summary>
        /// 生产订单调整编辑页面
        /// </summary>
        /// <param name="lstAjdRows">需要调整的单据信息</param>
        /// <param name="lstBillData">关联该调整信息的业务单据信息</param>
        /// <param name="lstNeedSaveData">保持的数据</param>
        /// <returns>需要设置的单据状态</returns>
        public virtual List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData, List<DynamicObject> lstNeedSaveData)
        {
            // Default: no bill is edited, nothing is queued for saving and no status is requested.
            return new List<KeyValuePair<object, object>>();
        }
        /// <summary>
        /// 设置需要的单据状态
        /// </summary>
        /// <param name="kvp">单据对象及需要达到的单据状态</param>
        public virtual IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            return new OperationResult();
        }
        /// <summary>
        /// 获取关联该调整信息的业务单据
        /// </summary>
        /// <param name="lstAjdRows">调整单据内容列表</param>
        /// <returns>业务单据内容信息</returns>
        public List<DynamicObject> GetBillData(List<DynamicObject> lstAjdRows)
        {
            // Distinct, non-blank BillId strings are gathered so that all bills load in one call;
            // rows "100", "100" and "" yield the single id "100".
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
            // Loaded with the bill form's own entity type taken from billMetaData.
            lstBill = AppServiceContext.ViewService.Load(this._context, lstBillId.ToArray(), billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();
            return lstBill;
        }
        /// <summary>
        /// 记录关系表
        /// </summary>
        public virtual void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
        }
        /// <summary>
        /// 获取单据编辑页面 PP_Bom 
        /// </summary>
        /// <param name="billId">单据内码</param>
        /// <param name="billData">单据数据</param>
        /// <returns>单据编辑页面</returns>
        public virtual IDynamicFormView GetBillEditView(Int64 billId, DynamicObject billData)
        {
            IDynamicFormView billEditView = null;
            // A cached view is reused; otherwise a new add-new view is built from the bill
            // metadata.
            if (!this.dicPPBomeditView.TryGetValue(billId, out billEditView))
            {
                //承接更改派工的界面UI
                billEditView = MFGBaseDataHelperUtil.CreateBillAddNewView(this._context, this.billMetaData);
            }
            // Whichever view is used, its data object is replaced by the caller's billData.
            billEditView.Model.DataObject = billData;
            return billEditView;
        }
    }
}
