/*
 * Runs one cascade step that edits existing target bills directly as data objects, without form
 * views. Excute filters the adjustment rows with GetBillAdjustRow and loads each distinct target
 * bill once by its internal id. It hands the rows and bills to EditBillData, saves them with
 * SaveTargetBill, and calls SetBillStatus with the edit records only after a clean save.
 * RecordRelation and DecoratorValidationErrors run after the save whatever its outcome. Subclasses
 * fix the target form through the constructor and override EditBillData and SetBillStatus; the
 * base versions return empty results, so by default no status is set.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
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
using IxbeNo.Core.MFG.PLN;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
   public class AbstractCascadeToEdit : AbstractCascadeAdjustAction
   {
        /// <summary>
        /// Metadata of the target form, resolved once in the constructor from BillFormId;
        /// GetBillData uses its dynamic object type to load bills and GetBillEditView uses it to
        /// create views.
        /// </summary>
        protected FormMetadata billMetaData;

        public AbstractCascadeToEdit(Context ctx, string billFormId) : base(ctx, billFormId)
        {
            this.billMetaData = GetFormMetadataByFormId(this.BillFormId);

        }

        public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
        {
            IOperationResult result = new OperationResult();

            #region 获取动调整行
            // An empty selection returns an empty result at once, without loading or saving
            // anything.
            List<DynamicObject> realrows = GetBillAdjustRow(lstAdjRows);

            if (ListUtils.IsEmpty(realrows))
            {
                return result;
            }
            #endregion

            #region 获取目标单据
            // The same loaded objects are edited in place and then saved, so EditBillData must
            // change these instances for its edits to persist.
            List<DynamicObject> dataBillData = GetBillData(realrows);
            #endregion

            #region 编辑单据数据
            var editResult = EditBillData(realrows, dataBillData);
            #endregion

            #region 保存
            result = SaveTargetBill(dataBillData, BillFormId);
            #endregion

            #region RecordList
            // Status is set only when the save succeeded with no validation errors and the edit returned
            // at least one entry, so a failed save never closes lines.
            if (result.IsSuccess && ListUtils.IsEmpty(result.ValidationErrors) && !ListUtils.IsEmpty(editResult))
            {
                var rr1 = SetBillStatus(editResult);
                result.ValidationErrors.AddRange(rr1.ValidationErrors);

            }
            // Runs after both save outcomes and receives the result with any status-setting errors
            // already merged in.
            RecordRelation(lstAdjRows,result);
            #endregion

            #region 生成
            // Last step: the merged validation errors are post-processed against the filtered rows
            // before returning.
            DecoratorValidationErrors(realrows, result);
            #endregion
            return result;
        }

        /// <summary>
        /// Returns pairs recorded during editing, which Excute passes to SetBillStatus; the base
        /// returns an empty list, and an empty list skips status setting.
        /// </summary>
        public virtual List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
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
                string ARelationEntryID = rowAData.GetDynamicValue<string>("ARelationEntryId");

                //新增数据跳过
                if (AdjType.EqualsIgnoreCase("A"))
                {
                    if (ARelationFormId.EqualsIgnoreCase("PLN_PLANORDER") && string.IsNullOrWhiteSpace(ARelationEntryID))
                    {
                        continue;
                    }
                }

                // Ids are kept as strings, de-duplicated and stripped of blanks; example: rows on
                // bills 1001, 1001 and 1002 give one load of two ids.
                if (!string.IsNullOrWhiteSpace(ARelationInterID) && !BillId.Contains(ARelationInterID))
                {
                    BillId.Add(ARelationInterID);
                }
            }

            // Loads all collected ids in one call, typed by the target form's business info.
            result = AppServiceContext.ViewService.Load(_context, BillId.ToArray(), billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();

            return result;
        }


        public virtual void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {

        }

        /// <summary>
        /// 获取单据视图
        /// </summary>
        public virtual IDynamicFormView GetBillEditView(long billId, DynamicObject billData)
        {
            IDynamicFormView result = null;

            // Reuses a view cached under the bill id in dicPPBomeditView, otherwise creates a new
            // add-new view from billMetaData; the new view is not stored in the cache here.
            if (!this.dicPPBomeditView.TryGetValue(billId, out result))
            {
                result = MFGBaseDataHelperUtil.CreateBillAddNewView(_context, this.billMetaData);
            }

            // Whichever view is used, its model is pointed at the given bill data, replacing any
            // object it held before.
            result.Model.DataObject = billData;


            return result;
        }

        /// <summary>
        /// Views keyed by bill id, consulted by GetBillEditView before a new view is created.
        /// </summary>
        protected Dictionary<long, IDynamicFormView> dicPPBomeditView = new Dictionary<long, IDynamicFormView>();

    }

}
