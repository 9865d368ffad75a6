/*
 * Runs one cascade step that edits target bills through form views instead of raw data objects.
 * Excute filters the adjustment rows, opens views for the rows' target bills, lets EditBillData
 * change the views' data objects, and saves those objects. It then branches on the save result. A
 * clean save writes back audit data and sets bill status. A failed save with no errors gets one
 * custom fatal message. Any other outcome still writes back whatever did save. The views are then
 * closed, and the errors are decorated against the filtered rows and returned.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    public class AbstractCascadeToEditView : AbstractCascadeAdjustAction
    {
        /// <summary>
        /// Target form metadata, resolved once from BillFormId in the constructor and used for the
        /// views and for loading bills.
        /// </summary>
        protected FormMetadata billMetaData;

        public AbstractCascadeToEditView(Context ctx, string billFormId) : base(ctx, billFormId)
        {
            this.billMetaData = GetFormMetadataByFormId(this.BillFormId);

        }

        public string BillName
        {
            get
            {
                // Form name in the current user's locale, used in the custom save-failure message.
                return this.billMetaData.Name[this._context.UserLocale.LCID];
            }
        }

        public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
        {
            IOperationResult result = new OperationResult();

            #region 获取动调整行
            List<DynamicObject> realrows = GetBillAdjustRow(lstAdjRows);

            if (ListUtils.IsEmpty(realrows))
            {
                return result;
            }
            #endregion

            #region 获取目标单据
            // Every filtered row's ARelationInterId is passed, repeats included; the dictionary
            // returned is what EditBillData edits and the save reads from.
            var billeditView = GetBillEditView(this.billMetaData, realrows.Select(p => (object)p["ARelationInterId"]).ToList());
            #endregion

            #region 编辑单据数据
            var editResult = EditBillData(realrows, billeditView);
            #endregion

            #region 保存
            // Saves the data objects held by the views' models, so edits must be made on those
            // models to be saved.
            result = SaveTargetBill(billeditView.Select(p => p.Value.Model.DataObject).ToList(), BillFormId);
            #endregion

            #region RecordList
            // Clean save with edit records: saved bills go to the audit write-back hook first,
            // then status is set and its errors are merged into the result.
            if (ListUtils.IsEmpty(result.ValidationErrors) && !ListUtils.IsEmpty(editResult) && result.IsSuccess)
            {
                if (!ListUtils.IsEmpty(result.SuccessDataEnity))
                {
                    this.RasieBillDataForAuditWriteBack(result.SuccessDataEnity.ToList());
                }
                var rr1 = SetBillStatus(editResult);
                result.ValidationErrors.AddRange(rr1.ValidationErrors);

            }
            else if(ListUtils.IsEmpty(result.ValidationErrors) && !result.IsSuccess)
            {
                // A failure with no validation errors, such as a save stopped by an interaction,
                // would otherwise return no explanation, so one fatal message naming the form is
                // added.
                AddCusErrormessage(result, billeditView.Select(p => p.Value.Model.DataObject).ToList(), BillFormId);
         
            }
            else
            {
                // Covers results with errors and clean saves with no edit records; bills that did
                // save are still written back.
                if (!ListUtils.IsEmpty(result.SuccessDataEnity))
                {
                    this.RasieBillDataForAuditWriteBack(result.SuccessDataEnity.ToList());
                }
            }

            #endregion

            #region 释放视图对象
            // DataChanged is cleared before each close so the view is closed as unmodified,
            // discarding nothing that the save has not already handled.
            foreach (var billView in billeditView.Values)
            {
                (billView as IBillView).Model.DataChanged = false;
                (billView as IBillView).Close();
            }
            #endregion

            #region 生成
            // Last step: the merged errors are post-processed against the filtered rows.
            DecoratorValidationErrors(realrows, result);
            #endregion
            return result;
        }


        /// <summary>
        /// Hook that receives the bills that saved successfully; the base does nothing.
        /// </summary>
        public virtual void RasieBillDataForAuditWriteBack(List<DynamicObject> billData)
        {

        }


        public virtual void AddCusErrormessage(IOperationResult operationResult, List<DynamicObject> billDatas,string fromId)
        {
          // The error carries an empty key and zero indexes, so it is tied to no particular bill
          // or row, only to the form name.
          var  ValidationError = new ValidationErrorInfo("", "0", 0, 0, "0", string.Format("级联调整失败，可能是单据保存存在交互，单据名称为：{0}！", this.BillName), "保存失败", ErrorLevel.FatalError);

            operationResult.ValidationErrors.Add(ValidationError);


        }


        /// <summary>
        /// Receives the views keyed as GetBillEditView returned them and returns pairs for
        /// SetBillStatus; the base returns an empty list, and an empty list skips status setting.
        /// </summary>
        public virtual List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView)
        {
            return new List<KeyValuePair<object, object>>();

        }

        /// <summary>
        /// 设置单据状态
        /// </summary>
        public virtual IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            return new OperationResult();

        }

        /// <summary>
        /// 查询目标单据
        /// </summary>
        public List<DynamicObject> GetBillData(List<DynamicObject> lstAjdRows)
        {
            var result = new List<DynamicObject>();

            //目标单内码
            var BillId = new List<object>();

            foreach (var rowAData in lstAjdRows)
            {
                string AdjType = rowAData.GetDynamicValue<string>("AdjType");
                string ARelationFormId = rowAData.GetDynamicValue<string>("ARelationFormId_Id");
                string ARelationInterID = rowAData.GetDynamicValue<string>("ARelationInterId");

                //新增数据跳过
                if (AdjType.EqualsIgnoreCase("A"))
                {
                    // Any add-type row on a planned order is skipped here, whatever its entry id.
                    if (ARelationFormId.EqualsIgnoreCase("PLN_PLANORDER") )
                    {
                        continue;
                    }
                }

                // Ids are de-duplicated as strings, and blank ids are dropped before a single
                // load.
                if (!string.IsNullOrWhiteSpace(ARelationInterID) && !BillId.Contains(ARelationInterID))
                {
                    BillId.Add(ARelationInterID);
                }
            }

            result = AppServiceContext.ViewService.Load(_context, BillId.ToArray(), billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();

            return result;
        }
    }

}
