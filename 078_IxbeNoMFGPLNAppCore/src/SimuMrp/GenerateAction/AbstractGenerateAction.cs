/*
 * Turns simulated-plan demand rows into new documents of one form, then saves, submits and audits
 * them and writes the new document and row ids back onto the demand rows. Excute keeps only the
 * rows meant for BillFormId, groups them, and for each group builds a new bill view whose header
 * and entry rows are filled by the two Map methods, using field maps loaded from
 * MfgFieldMapModelId. All created documents are saved in one call. Submit runs only when save
 * reports no validation errors, audit only when submit reports none, and AfterAudit only when
 * audit succeeds. RecordRelation runs last, and only if the combined result holds no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;

namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.GenerateAction
{
    public abstract class AbstractGenerateAction
    {
        /// <summary>
        /// Context passed to every metadata load and service call made by this class and its
        /// subclasses.
        /// </summary>
        protected Context _context;

        /// <summary>
        /// Key of the entity in BillMetaData that receives one row per demand row; if it is the
        /// head entity, demand rows are mapped onto the header only and no entry rows are created.
        /// </summary>
        public abstract string EntryKey { get; }

        /// <summary>
        /// Id of the MFG_BILLFIELDLINK record that GetFieldMapHandle loads the field-mapping
        /// configuration from.
        /// </summary>
        public abstract string MfgFieldMapModelId { get; }
        public string BillFormId { get; set; }

        public AbstractGenerateAction(Context ctx, string billFormId)
        {
            // Both metadata objects are loaded once here and reused by every later call on this
            // instance, so BillFormId should not be changed after construction without reloading
            // them.
            this._context = ctx;
            this.BillFormId = billFormId;

            // Starts as a default option; SetBizOperateOption can replace it.
            this.BizOperateOption = OperateOption.Create();
            BillMetaData = AppServiceContext.MetadataService.Load(_context, BillFormId, true) as FormMetadata;
            // Simulation plan metadata is kept for subclasses, e.g. the forecast action builds its
            // grouping key from this form's FSimuMrpBillEntry entity.
            SimuBillMeta = AppServiceContext.MetadataService.Load(_context, "PLN_SIMUMRPBILL", true) as FormMetadata;
        }

        public void SetBizOperateOption(OperateOption op)
        {
            BizOperateOption = op;
        }

        /// <summary>
        /// 操作选项
        /// </summary>
        protected OperateOption BizOperateOption { get; set; }

        /// <summary>
        /// 目标单元数据
        /// </summary>
        public FormMetadata BillMetaData { get; set; }

        /// <summary>
        /// 模拟计划元数据
        /// </summary>
        public FormMetadata SimuBillMeta { get; set; }

        /// <summary>
        ///  执行动作
        /// </summary>
        /// <param name="simuMrpBill"></param>
        /// <param name="lstAddEntryData"></param>
        /// <returns></returns>
        public virtual IOperationResult Excute(DynamicObject simuMrpBill, List<DynamicObject> lstAddEntryData)
        {
            // The result starts as success, so an input with no rows for this form returns success
            // without creating or saving anything.
            var result = new OperationResult() { IsSuccess = true };
            #region  参数验证
            var lstBillAddData = this.GetBillAddRow(lstAddEntryData);
            if (ListUtils.IsEmpty(lstBillAddData))
            {
                return result;
            }
            #endregion

            var billMeta = this.BillMetaData;
            Entity targetEntry = billMeta.BusinessInfo.GetEntity(EntryKey);
            var headEntiry = billMeta.BusinessInfo.Entrys.FirstOrDefault(p => p is HeadEntity);
            var lstMapHandle = GetFieldMapHandle();
            // The configured maps are split by SrcEntity, so a map whose source is neither the
            // header nor the target entry is never applied.
            var lstHeadFieldMap = lstMapHandle.Where(p => StringUtils.EqualsIgnoreCase(p.SrcEntity, headEntiry.Key)).ToList();
            var lstEntryFiledMap = lstMapHandle.Where(p => StringUtils.EqualsIgnoreCase(p.SrcEntity, targetEntry.Key)).ToList();

            var lstSaveBill = new List<DynamicObject>();
            Dictionary<DynamicObject, DynamicObject> rowMap = new Dictionary<DynamicObject, DynamicObject>();
            #region 按单据类型生成目标订单数据
            // Each group becomes one target document; with the base grouping key every row gets
            // its own key, so three demand rows give three documents.
            IEnumerable<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> groups = this.GetGroupByDemand(lstBillAddData);
            foreach (var group in groups)
            {
                var lstDemand = group.ToList();
                var billView = GetBillCreateView(billMeta) as IBillView;
                billView.CreateNewModelData();
                // Empty default entry rows are cleared so that the rows created by
                // BatchCreateNewEntryRow below line up by index with lstDemand.
                billView.Model.ClearNoDataRow();
                var targetBillData = billView.Model.DataObject;
                targetBillData["FFormId"] = this.BillFormId;
                // The document is recorded before it is filled; all documents of all groups are
                // saved together after the loop.
                lstSaveBill.Add(targetBillData); //记录订单信息
                // When the target entry is the head, every row of the group is mapped onto the
                // same header in order, so the last row's values win for any field mapped twice.
                // Each row of the group is mapped to the header in rowMap, so RecordRelation links
                // every demand row to the new document.
                if (targetEntry is HeadEntity)
                {
                    foreach (DynamicObject demandRow in lstDemand)
                    {
                        //设置单据头字段值
                        this.MapTargetHeadFieldValue(billView, targetBillData, demandRow, lstHeadFieldMap);
                        rowMap[demandRow] = targetBillData;
                    }

                    billView.Model.ClearNoDataRow();
                    continue;
                }

                // One entry row is created per demand row of the group.
                billView.Model.BatchCreateNewEntryRow(EntryKey, lstDemand.Count);//批量创建订单分录行

                var targetEntryData = billView.Model.DataObject[targetEntry.EntryName] as
                                DynamicObjectCollection;
                // Header fields are mapped from the first row of the group only, so the grouping
                // key must cover every field the header takes; e.g. grouping by demand org keeps
                // the header org equal for all rows of the group.
                var headDemand = lstDemand.FirstOrDefault();
                //设置单据头字段值
                this.MapTargetHeadFieldValue(billView, targetBillData, headDemand, lstHeadFieldMap);

                int rowIndex = 0;//行索引
                foreach (var demandRow in lstDemand)
                {
                    // Entry row i is paired with demand row i of the group.
                    var targetRowData = targetEntryData[rowIndex];
                    //设置单据体字段值
                    this.MapTargetEntryFieldValue(billView, rowIndex, targetRowData, demandRow, lstEntryFiledMap);
                    // RecordRelation later reads the Id of this entry row and of its parent
                    // document to link the demand row.
                    rowMap[demandRow] = targetRowData;
                    rowIndex++;
                }
                // Rows that stayed empty after mapping are dropped before the document is saved.
                billView.Model.ClearNoDataRow();
            }
            #endregion
            //保存下推生成的目标单据
            IOperationResult saveResult = this.SaveTargetBill(lstSaveBill, this.BillFormId);
            // When save returns neither validation errors nor saved entities,
            // GetValidationErrorInfos supplies the errors, so the failure is not reported as an
            // empty success; the base hook adds none.
            if (ListUtils.IsEmpty(saveResult.ValidationErrors) && ListUtils.IsEmpty(saveResult.SuccessDataEnity))//如果只有数据库异常的时候，获取属性信息    
            {
                saveResult.ValidationErrors.AddRange(GetValidationErrorInfos());
            }
            OperationResultExt.MergeResult(result, saveResult);
            // Saved entities are copied even if submit or audit fails later, so the caller can see
            // which documents were saved.
            result.SuccessDataEnity = saveResult.SuccessDataEnity;//：保存全对错退｜整体反写的关键              
            #region 提交、审核
            if (ListUtils.IsEmpty(saveResult.ValidationErrors))
            {
                // All saved documents are submitted and audited together by their Id values.
                var ids = saveResult.SuccessDataEnity.Select(p => p["Id"]).ToArray();
                IOperationResult submitResult = this.SubmitBill(ids);
                result.ValidationErrors.AddRange(submitResult.ValidationErrors);
                if (ListUtils.IsEmpty(submitResult.ValidationErrors))
                {
                    IOperationResult auditResult = this.AuditBill(ids, this.GetAuditOperateOption());
                    result.ValidationErrors.AddRange(auditResult.ValidationErrors);
                    // AfterAudit runs only when audit succeeds, and its validation errors are
                    // merged into the result.
                    if (auditResult.IsSuccess)
                    {
                        // 审核操作之后，的操作
                        var afterResult=AfterAudit(saveResult.SuccessDataEnity);
                        result.ValidationErrors.AddRange(afterResult.ValidationErrors);
                    }
                    // 提出的时候会把错误信息 写入在 OperateResult
                    else if (ListUtils.IsEmpty(auditResult.ValidationErrors))
                    {
                        var opetreResult = auditResult.OperateResult;
                        if (!ListUtils.IsEmpty(opetreResult))
                        {
                            foreach (var temp in opetreResult)
                            {
                                ValidationErrorInfo validationError = new ValidationErrorInfo(
                                    "",
                                    Convert.ToString(temp.PKValue),
                                    temp.DataEntityIndex,
                                    temp.RowIndex,
                                    Convert.ToString(temp.PKValue),
                                    temp.Message,
                                    temp.Name, ErrorLevel.FatalError);
                                result.ValidationErrors.Add(validationError);
                            }
                        }
                    }
                }
            }
            #endregion
            // IsSuccess depends only on the gathered validation errors; demand rows are linked to
            // the new documents only on full success, even though documents saved before a failed
            // submit or audit stay saved.
            if (ListUtils.IsEmpty(result.ValidationErrors))
            {
                result.IsSuccess = true;
                this.RecordRelation(rowMap, targetEntry);
            }
            else
            {
                result.IsSuccess = false;
            }
            return result;
        }
      
        /// <summary>
        ///  记录关联关系
        /// </summary>
        /// <param name="rowMap"></param>
        /// <param name="targetEntry"></param>
        public virtual void RecordRelation(Dictionary<DynamicObject, DynamicObject> rowMap,
            Entity targetEntry)
        {
            if (ListUtils.IsEmpty(rowMap))
            {
                return;
            }

            foreach (var kv in rowMap)
            {
                // For a head target the mapped value is the document itself, so its Id is the
                // document id; for an entry target the value is the entry row, whose parent gives
                // NewDemandInterId and whose own Id gives NewDemandEntryId.
                if (targetEntry is HeadEntity)
                {
                    kv.Key["NewDemandInterId"] = kv.Value["Id"];
                }
                else
                {

                    // Without a parent only NewDemandEntryId is written and NewDemandInterId keeps
                    // its old value.
                    if (!ObjectUtils.IsNullOrEmpty(kv.Value.Parent))
                    {
                        kv.Key["NewDemandInterId"] = (kv.Value.Parent as DynamicObject)["Id"];
                    }
                    kv.Key["NewDemandEntryId"] = kv.Value["Id"];

                }
            }
        }
        /// <summary>
        /// 设置头字段值
        /// </summary>
        /// <param name="targetBillView"></param>
        /// <param name="targetBillData"></param>
        /// <param name="simuDemandRow"></param>
        /// <param name="lstHeadFieldMap"></param>
        public virtual void MapTargetHeadFieldValue(IBillView targetBillView, DynamicObject targetBillData,
             DynamicObject simuDemandRow, List<FieldMapHandle> lstHeadFieldMap)
        {
            // The base mapping applies only the configured field maps; overrides set fixed fields
            // first and then call this.
            MFGBillFieldLinkUtil.DoFieldMapping(lstHeadFieldMap, targetBillData, simuDemandRow);
        }
        /// <summary>
        ///  设置分录单据值
        /// </summary>
        /// <param name="targetBillView"></param>
        /// <param name="targetRowIndex"></param>
        /// <param name="targetEnryRowData"></param>
        /// <param name="simuDemandRow"></param>
        /// <param name="lstEntryFiledMap"></param>
        public virtual void MapTargetEntryFieldValue(IBillView targetBillView, int targetRowIndex, DynamicObject targetEnryRowData,
            DynamicObject simuDemandRow, List<FieldMapHandle> lstEntryFiledMap)
        {
            MFGBillFieldLinkUtil.DoFieldMapping(lstEntryFiledMap, targetEnryRowData, simuDemandRow);
        }
        /// <summary>
        ///  获取【反写目标单据字段值】的字段关系配置
        /// </summary>
        /// <returns></returns>
        public virtual List<FieldMapHandle> GetFieldMapHandle()
        {
            var lstFieldMapHandle = new List<FieldMapHandle>();
            // If no field-link record is found the list stays empty and no fields are mapped by
            // configuration.
            var dyData = MFGBillFieldLinkUtil.LoadDataMapObjectById(_context, "MFG_BILLFIELDLINK", MfgFieldMapModelId);
            if (dyData != null)
            {
                lstFieldMapHandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(_context, dyData);
            }
            return lstFieldMapHandle;
        }
        /// <summary>
        ///  获取分组行的分组字段
        /// </summary>
        /// <param name="lstAddEntryData"></param>
        /// <returns></returns>
        public virtual IEnumerable<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> GetGroupByDemand(List<DynamicObject> lstAddEntryData)
        {
            return lstAddEntryData.GroupBy(p => this.GetDemandDataGroupKey(p));
        }

        /// <summary>
        /// 获取需求数据源分组关键字
        /// </summary>
        protected virtual DynamicObjectGroupKey.Key GetDemandDataGroupKey(DynamicObject demandRow)
        {
            // A new sequential GUID per row means no two rows share a key, so each demand row gets
            // its own document unless a subclass overrides this.
            return new DynamicObjectGroupKey.Key(new object[] { SequentialGuid.NewGuid().ToString("N") }, demandRow);
        }
        /// <summary>
        ///   选择当前单据生成的差异行
        /// </summary>
        /// <param name="lstAddEntryData"></param>
        /// <returns></returns>
        public virtual List<DynamicObject> GetBillAddRow(IEnumerable<DynamicObject> lstAddEntryData)
        {
            var lstBillAddData = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstAddEntryData))
            {
                return lstBillAddData;
            }

            foreach (var entryAddData in lstAddEntryData)
            {
                // A row is kept only if its FDemandFormId_Id equals BillFormId ignoring case; e.g.
                // for the PLN_FORECAST action a row with "pln_forecast" is kept and a row with no
                // demand form id is dropped.
                if (!StringUtils.EqualsIgnoreCase(this.BillFormId, entryAddData.GetDynamicValue<string>("FDemandFormId_Id", null)))
                {
                    continue;
                }

                lstBillAddData.Add(entryAddData);
            }

            return lstBillAddData;
        }
        /// <summary>
        ///  保存生成的单据
        /// </summary>
        /// <param name="lstTargetBill"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        protected virtual IOperationResult SaveTargetBill(IEnumerable<DynamicObject> lstTargetBill, string formId)
        {
            // Metadata is loaded from formId rather than taken from BillMetaData; Excute passes
            // BillFormId, so both name the same form.
            var targetBillMeta = AppServiceContext.MetadataService.Load(_context, formId, true) as FormMetadata;
            var result = AppServiceContext.SaveService.Save(
                   _context,
                   targetBillMeta.BusinessInfo,
                   lstTargetBill.ToArray(),
                   null,
                   operationNumber: string.Empty);

            return result;
        }
        /// <summary>
        /// 提交单据
        /// </summary>
        /// <param name="lstPkId"></param>
        public IOperationResult SubmitBill(object[] lstPkId)
        {
            var targetBillMeta = this.BillMetaData;
            // Submit runs as the "Submit" operation on the target form's business info.
            var result = ServiceFactory.GetSubmitService(_context).Submit(_context,
                  targetBillMeta.BusinessInfo,
                  lstPkId,
                  "Submit");
            return result;
        }
        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="lstPkId"></param>
        public IOperationResult AuditBill(object[] lstPkId, OperateOption auditOption = null)
        {
            var lstParameter = new List<object>();
            var targetBillMeta = this.BillMetaData;
            lstParameter.Add("1");
            lstParameter.Add("");
            var lstPkIdInfo = new List<KeyValuePair<object, object>>();
            // Each primary key is paired with an empty string value for SetBillStatus.
            foreach (var pkId in lstPkId)
            {
                lstPkIdInfo.Add(new KeyValuePair<object, object>(pkId, ""));
            }
            // Excute passes the option from GetAuditOperateOption; callers that omit it pass null.
            var result = ServiceFactory.GetSetStatusService(_context).SetBillStatus(_context,
                targetBillMeta.BusinessInfo,
                lstPkIdInfo,
                lstParameter,
                "Audit", auditOption);
            return result;
        }
        /// <summary>
        ///  审核之后调用的操作
        /// </summary>
        /// <param name="lstChangeBillData"></param>
        public virtual IOperationResult AfterAudit(IEnumerable<DynamicObject> lstChangeBillData)
        {
            // The base hook returns an empty result, so it adds no errors to Excute's result.
            return new OperationResult();
        }

        /// <summary>
        /// 审核操作选项
        /// </summary>
        /// <returns></returns>
        public virtual OperateOption GetAuditOperateOption()
        {
            // A new default option is created on each call; subclasses override this to change
            // audit behaviour.
            return OperateOption.Create();
        }

        /// <summary>
        /// Called only when save reports no validation errors and no saved entities; the base
        /// returns none.
        /// </summary>
        public virtual List<ValidationErrorInfo> GetValidationErrorInfos()
        {
            return new List<ValidationErrorInfo>();
        }
        
        /// <summary>
        /// 表单视图
        /// </summary>
        /// <returns></returns>
        public IDynamicFormView GetBillCreateView(FormMetadata billMeta)
        {
            // Creates a view in add-new state; Excute makes one per group and builds one document
            // from it.
            return MFGBaseDataHelperUtil.CreateBillAddNewView(this._context, billMeta);
        }
    }
}
