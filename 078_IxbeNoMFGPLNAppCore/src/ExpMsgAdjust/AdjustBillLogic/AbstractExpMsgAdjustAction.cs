/*
 * Base class for exception-message adjustments: it turns adjustment rows of one demand form, given
 * by BillFormId, into target bills through conversion rules, then saves, submits or audits those
 * bills and writes adjustment records. GetBillAdjustRow keeps the rows of this form, and
 * FilterDataByNetWorkCtrl drops rows whose bills are locked by network control and reports them as
 * errors. CreateBillSelectRow turns the rows into list selections, and GetConvertRuleByFormId with
 * GetConvertTargetBillData pushes them into target data packages. After SaveTargetBill,
 * ProcessSucessData marks the rows of saved bills and stores records, while
 * DecoratorValidationErrors appends bill numbers to errors. Conversion rules and form metadata are
 * cached per instance, BizOperateOption carries caller variables into record creation, and
 * subclasses supply Excute.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 单据转换统一处理类
    /// </summary>
    public abstract class AbstractExpMsgAdjustAction
    {
        /// <summary>
        /// 操作上下文
        /// </summary>
        protected Context _context;
        /// <summary>
        /// 转换规则缓存
        /// </summary>
        private Dictionary<string, List<ConvertRuleElement>> convertRuleCache = new Dictionary<string, List<ConvertRuleElement>>();
        /// <summary>
        /// 单据元数据缓存
        /// </summary>
        private Dictionary<string, FormMetadata> formMetaDataCache = new Dictionary<string, FormMetadata>();
        /// <summary>
        /// Key缓存的format
        /// </summary>
        protected string keyFormat = "{0}||{1}||{2}";
        /// <summary>
        /// 生产制造单据调整类型
        /// </summary>
        public abstract IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows);
        #region 属性字段
        /// <summary>
        /// 需求单据FormId
        /// </summary>
        public string BillFormId { get; set; }
        private Dictionary<string, DynamicObject> dicAdjPPBomDataRow = new Dictionary<string, DynamicObject>();
        private Dictionary<string, DynamicObject> dicAdjNewPPBomDataRow = new Dictionary<string, DynamicObject>();

        #endregion
        /// <summary>
        /// 抽象例外信息调整处理类构造
        /// </summary>
        /// <param name="ctx">操作上下文</param>
        /// <param name="billFormId">单据FormId</param>
        public AbstractExpMsgAdjustAction(Context ctx, string billFormId)
        {
            this._context = ctx;
            this.BillFormId = billFormId;
            // Starting with a fresh option keeps BizOperateOption non-null, so CreateExpMsgRecord
            // can call ContainsVariable without a null check.
            this.BizOperateOption = OperateOption.Create();
        }
        public void SetBizOperateOption(OperateOption op)
        {
            this.BizOperateOption = op;
            // A null argument is replaced by a fresh option, for the same reason the constructor
            // creates one.
            if (this.BizOperateOption == null)
            {
                this.BizOperateOption = OperateOption.Create();
            }
        }
        /// <summary>
        /// 业务传递参数
        /// </summary>
        protected OperateOption BizOperateOption { get; set; }
        /// <summary>
        /// 目标单单据类型
        /// </summary>
        protected virtual string TargetDefaultBillType
        {
            get
            {
                // An empty value means no target bill type is forced; GetConvertTargetBillData
                // only sets TargetBillTypeId when it gets a non-blank type.
                return string.Empty;
            }
        }
        /// <summary>
        /// 调整记录元数据
        /// </summary>
        public FormMetadata ExpMsgAdjRecordMeta
        {
            get
            {
                // Reloaded through the metadata service on every access, not cached like
                // GetFormMetadataByFormId; CreateExpMsgRecord and SaveExpMsgRecord both read it.
                return AppServiceContext.MetadataService.Load(_context, "PLN_ExpMsgAdjustRecord", true) as FormMetadata;
            }
        }

        /// <summary>
        /// 根据FormId获取转换规则,缓存起来
        /// </summary>
        /// <param name="srcFormdId"></param>
        /// <param name="targetFormid"></param>
        /// <returns></returns>
        protected List<ConvertRuleElement> GetConvertRuleByFormId(string srcFormdId, string targetFormid)
        {
            List<ConvertRuleElement> ruleElements =new List<ConvertRuleElement>();
            // The cache key is the source and target form ids joined with no separator; whatever
            // the service returns, null included, is stored and reused for later calls with the
            // same pair.
            if (!this.convertRuleCache.TryGetValue(srcFormdId+targetFormid, out ruleElements))
            {
                ruleElements = AppServiceContext.ConvertService.GetConvertRules(_context, srcFormdId, targetFormid);
                this.convertRuleCache[srcFormdId+targetFormid] = ruleElements;
            }
            return ruleElements;
        }
        /// <summary>
        /// 根据单据类型获取单据需要调整的行
        /// 如果存在公共物料和单据一起调整的情况，这边需要重载，并返回所有行
        /// </summary>
        /// <param name="adjEntryData"></param>
        /// <returns></returns>
        public virtual List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> adjRows = new List<DynamicObject>();
            foreach (var adjRow in adjEntryData)
            {
               // Case-insensitive match of the row's object type with BillFormId; rows of other
               // forms are skipped and the input order is kept.
               if ( StringUtils.EqualsIgnoreCase(this.BillFormId, adjRow.GetDynamicValue<string>("ObjectTypeId_Id")))
                {
                    adjRows.Add(adjRow);
                }
            }
            return adjRows;
        }

        /// <summary>
        /// 单据修改逻辑,单据修改在单据转换之后执行
        /// </summary>
        /// <param name="ctx">操作上下文</param>
        /// <param name="billMeta">单据元数据</param>
        /// <param name="billData">单据包数据</param>
        /// <returns>修改之后动态创建的DynamicFormModel对象</returns>
        public AbstractDynamicFormModel GetBillFormEditModel(Context ctx, FormMetadata billMeta, DynamicObject billData)
        {
            // Uses the ctx argument rather than the stored _context, and builds the model from the
            // metadata's BusinessInfo over the given data package.
            return AppServiceContext.CreateDynamicFormModel(ctx, billMeta.BusinessInfo, billData, null);
        }
        /// <summary>
        /// 根据需要调整的分录行，获取列表行用于创建调整之后的目标单
        /// </summary>
        /// <param name="lstAdjEntryRow"></param>
        /// <returns></returns>
        public List<ListSelectedRow> CreateBillSelectRow(IEnumerable<DynamicObject> lstAdjEntryRow)
        {
            List<ListSelectedRow> lstSelRow = new List<ListSelectedRow>();
            int billSeq = 0;
            string billId;
            string ObjectTypeId_Id;
            string ebillId;
            foreach (var adjEntryRow in lstAdjEntryRow)
            {
                 // Reset on each row so that a header-only row never inherits the sequence of the
                 // row before it.
                 billSeq = 0;
                 billId = adjEntryRow.GetDynamicValue<String>("BillId");
                 ObjectTypeId_Id = adjEntryRow.GetDynamicValue<String>("ObjectTypeId_Id");
                 ebillId = adjEntryRow.GetDynamicValue<String>("BillEId");
                // A blank BillEId means the row points at the bill header, so entry id "0" and
                // sequence 0 are used; for example BillId "1001" with BillEId "" gives a selection
                // (1001, "0", 0), while BillEId "2002" and BillSeq 3 give (1001, "2002", 3).
                if (string.IsNullOrWhiteSpace(ebillId))
                {
                    ebillId = "0";
                }
                else
                {
                    billSeq = adjEntryRow.GetDynamicValue<int>("BillSeq");
                }
                ListSelectedRow srcSelRow = new ListSelectedRow(billId, ebillId, billSeq, ObjectTypeId_Id);
                // The entry key comes from the virtual GetPushPrimaryEntityKey, so every row
                // pushed by this instance uses the same entry entity.
                srcSelRow.EntryEntityKey = GetPushPrimaryEntityKey();
                lstSelRow.Add(srcSelRow);
            }
            return lstSelRow;
        }

        /// <summary>
        /// Default push entry entity key; subclasses whose source entry has another key override
        /// this.
        /// </summary>
        public virtual string GetPushPrimaryEntityKey()
        {
            return "FEntity";
        }
        /// <summary>
        /// 根据转换规则自动转换单据
        /// </summary>
        /// <param name="ruleElement">转换规则对象</param>
        /// <param name="listRow">转换源单ListSelectRow行集合</param>
        /// <param name="targetBillType">目标单单据类型，标准版传递空，行业解决方案特殊处理需要</param>
        /// <returns>转换后生成的目标对象数据包</returns>
        public ConvertOperationResult GetConvertTargetBillData(ConvertRuleElement ruleElement, List<ListSelectedRow> listRow, string targetBillType = "")
        {
            #region 根据来源单与转换规则自动转成目标单
            PushArgs pushArgs = new PushArgs(ruleElement, listRow.ToArray());
            // A blank type leaves the target bill type to the conversion rule.
            if (!string.IsNullOrWhiteSpace(targetBillType))
            {
                pushArgs.TargetBillTypeId = targetBillType;
            }
            OperateOption op = OperateOption.Create();
            // Permission checks stay on during the push, and IsCascadeAdjust flags this conversion
            // as part of a cascade adjustment.
            op.SetVariableValue("ValidatePermission", true);
            op.SetVariableValue("IsCascadeAdjust", true);
            ConvertOperationResult opresult = AppServiceContext.ConvertService.Push(_context, pushArgs, op, true);
            #endregion
            return opresult;
        }
        /// <summary>
        ///  保存目标单数据数据包
        /// </summary>
        /// <param name="lstTargetBill">目标单单据包</param>
        /// <param name="formId">目标单单据标识</param>
        /// <returns>保存后的操作结果</returns>
        protected virtual IOperationResult SaveTargetBill(IEnumerable<DynamicObject> lstTargetBill, string formId)
        {
            // 获取目标单元数据
            FormMetadata targetMeta = this.GetFormMetadataByFormId(formId);
            //执行保存操作
            OperateOption saveOption = OperateOption.Create();
            // Warnings are ignored so only errors stop the save; IsCascadeAdjust is set as in the
            // push.
            OperateOptionUtils.SetIgnoreWarning(saveOption, true);
            saveOption.SetVariableValue("IsCascadeAdjust", true);
            return AppServiceContext.SaveService.Save(_context,
                targetMeta.BusinessInfo, lstTargetBill.ToArray(), saveOption, "");
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="lstPkId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IOperationResult SubmitBill(Object[] lstPkId, string formId)
        {
            // 获取目标单元数据
            FormMetadata targetMeta = this.GetFormMetadataByFormId(formId);
            //执行提交操作
            OperateOption saveOption = OperateOption.Create();
            OperateOptionUtils.SetIgnoreWarning(saveOption, true);
            // Submits the given primary keys with the "Submit" operation, also ignoring warnings.
            IOperationResult result = ServiceFactory.GetSubmitService(_context).Submit(_context,
                targetMeta.BusinessInfo, lstPkId, "Submit", saveOption);
            return result;
        }
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="lstPkId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IOperationResult AuditBill(Object[] lstPkId, string formId, OperateOption auditOption = null)
        {
            
            List<Object> optionalParams = new List<object>(); //操作选项参数行
            // 获取目标单元数据
            FormMetadata targetMeta = this.GetFormMetadataByFormId(formId);
            optionalParams.Add("1");
            optionalParams.Add("");
            List<KeyValuePair<object, object>> pkEntitys = new List<KeyValuePair<object, object>>();
            // （k3M不需要指定子单据体序列，默认会子单据体ID都会修改）
            foreach (var pkId in lstPkId)
            {
                pkEntitys.Add(new KeyValuePair<object, object>(pkId, ""));
            }
            // A missing audit option is replaced by a default one.
            if (auditOption == null)
            {
                auditOption = OperateOption.Create();
            }
            // Sets the "Audit" status on each bill through the status service, using the optional
            // parameters built above.
            return ServiceFactory.GetSetStatusService(_context).SetBillStatus(_context,
                targetMeta.BusinessInfo, pkEntitys, optionalParams, "Audit", auditOption);
        }
        /// <summary>
        /// 保存成功后将成功的FId更新到调整记录行，并创建调整记录
        /// </summary>
        /// <param name="lstAdjRows">需要调整的例外信息行</param>
        /// <param name="result">操作结果</param>
        protected virtual void ProcessSucessData(List<DynamicObject> lstAdjRows, IOperationResult result)
        {
            // Nothing is marked or recorded when no bill was saved or there are no rows.
            if (ListUtils.IsEmpty(result.SuccessDataEnity) || ListUtils.IsEmpty(lstAdjRows))
            {
                return;
            }

            HashSet<string> billIdSet = new HashSet<string>();
            foreach (var targetBill in result.SuccessDataEnity)
            {
                // Ids of saved bills are compared as strings against each row's BillId.
                billIdSet.Add(targetBill["Id"].ToString());
            }
            List<DynamicObject> lstAdjRecord = new List<DynamicObject>();
            foreach (var adjRow in lstAdjRows)
            {
                string billId = adjRow.GetDynamicValue<String>("BillId");
                // Rows whose bill failed to save are left unchanged and get no record.
                if (!billIdSet.Contains(billId))
                {
                    continue;
                }
                // The row is changed in place, so the caller's row objects show the adjusted
                // status afterwards.
                adjRow["AdjustStatus"] = "Y";
                DynamicObject adjRecord = CreateExpMsgRecord(adjRow);
                lstAdjRecord.Add(adjRecord);
            }

            // SaveExpMsgRecord returns at once when every row was skipped.
            SaveExpMsgRecord(lstAdjRecord);
        }
        /// <summary>
        /// 处理保存失败，将保存失败信息与需要调整的例外信息中单据字段关联起来
        /// </summary>
        /// <param name="result">操作结果</param>
        protected virtual void DecoratorValidationErrors(List<DynamicObject> lstAdjRows, IOperationResult result)
        {
            // Nothing to decorate when there are no errors or no rows.
            if (ListUtils.IsEmpty(result.ValidationErrors) || ListUtils.IsEmpty(lstAdjRows))
            {
                return;
            }

            Dictionary<string, string> adjBillIdMaping = new Dictionary<string, string>();
            foreach (var adjRow in lstAdjRows)
            {
                // A null BillId or BillNo throws here; when several rows share a bill, the last
                // row's BillNo wins.
                string billId = adjRow["BillId"].ToString();
                adjBillIdMaping[billId] = adjRow["BillNo"].ToString();
            }
            List<ValidationErrorInfo> remainValidations = new List<ValidationErrorInfo>();
            List<ValidationErrorInfo> omitValidations = new List<ValidationErrorInfo>();
            foreach (var validation in result.ValidationErrors)
            {
                // Errors for bills not among the rows are left as they are.
                if (!adjBillIdMaping.Keys.Contains(validation.BillPKID))
                {
                    continue;
                }
                omitValidations.Add(validation);
                string message = validation.Message + string.Format(" 关联单据编号:{0}", adjBillIdMaping[validation.BillPKID]);
                // The copy keeps every field but the message, which gets the bill number appended;
                // for example message "X" on bill 1001 with BillNo "MO001" becomes "X
                // 关联单据编号:MO001".
                ValidationErrorInfo decoratorInfo = new ValidationErrorInfo(validation.DisplayToFieldKey,
                    validation.BillPKID, validation.DataEntityIndex, validation.RowIndex, validation.Id, message, validation.Title, (Dictionary<string, object>)validation.UserDefinedErrorInfos, validation.Level);
                remainValidations.Add(decoratorInfo);
            }
            // Removing and adding happen after the loop because changing ValidationErrors while
            // enumerating it would throw; the decorated errors end up at the end of the list.
            if (!ListUtils.IsEmpty(omitValidations))
            {
                foreach (var validtaion in omitValidations)
                {
                    result.ValidationErrors.Remove(validtaion);
                }
                foreach (var validtaion in remainValidations)
                {
                    result.ValidationErrors.Add(validtaion);
                }

            }
        }

        /// <summary>
        /// 根据单据类型获取单据元数据
        /// </summary>
        /// <param name="billFromId"></param>
        /// <returns></returns>
        protected FormMetadata GetFormMetadataByFormId(string billFromId)
        {
             FormMetadata formMeta = null;
            // Metadata is cached per instance by form id, so repeated saves, submits and audits of
            // the same form load it once.
            if (!this.formMetaDataCache.TryGetValue(billFromId, out formMeta)){
                formMeta = (FormMetadata)AppServiceContext.MetadataService.Load(_context, billFromId, true);
                this.formMetaDataCache[billFromId] = formMeta;
            }
            return formMeta;
        }

        /// <summary>
        /// 根据需要调整的信息行创建单据视图
        /// </summary>
        /// <param name="billMeta">单据元数据</param>
        /// <param name="lstPkId">单据ID</param>
        /// <returns>返回编辑视图</returns>
        public virtual Dictionary<string, IDynamicFormView> GetBillEditView(FormMetadata billMeta, List<Object> lstPkId)
        {
            Dictionary<string, IDynamicFormView> retView = new Dictionary<string, IDynamicFormView>();
            // Duplicate ids are removed so each bill gets one edit view, keyed by the id's string
            // form.
            object[] billIds = lstPkId.Distinct().ToArray();
            foreach (var billId in billIds)
            {
                // 获取单据编辑model
              var model = MFGBaseDataHelperUtil.CreateBillEditView(this._context, billMeta, billId, true);
                retView[billId.ToString()]= model;
            }
            return retView;
        }

        /// <summary>
        /// 根据调整前数据创建调整记录
        /// </summary>
        /// <param name="adjRow">需要调整的例外信息行</param>
        /// <returns></returns>
        protected virtual DynamicObject CreateExpMsgRecord( DynamicObject adjRow)
        {
            // The record type comes from the adjustment record metadata; a null row yields a
            // record with only default values.
            DynamicObject expMsgRecord = new DynamicObject(ExpMsgAdjRecordMeta.BusinessInfo.GetDynamicObjectType());
            if (adjRow == null)
            {
                return expMsgRecord;
            }
            expMsgRecord["ObjectTypeId_Id"] = adjRow["ObjectTypeId_Id"];
            expMsgRecord["BillId"] = adjRow["BillId"];
            expMsgRecord["BillEId"] = adjRow["BillEId"];
            // The row must belong to a parent DynamicObject; a row without one throws here.
            expMsgRecord["ComputeId"] = (adjRow.Parent as DynamicObject).GetDynamicValue<string>("ComputeId");
            expMsgRecord["AdjustStatus"] = "Y";
            expMsgRecord["AdjustId_Id"] = _context.UserId;
            // A caller can put FCreateDate into BizOperateOption to give every record the same
            // date; otherwise the system date is read for each record.
            if (this.BizOperateOption.ContainsVariable("FCreateDate"))
            {
                expMsgRecord["CreateDate"] = this.BizOperateOption.GetVariableValue<DateTime>("FCreateDate");
            }
            else
            {
                expMsgRecord["CreateDate"] = AppServiceContext.CommonService.GetSysDate(this._context);
            }
            return expMsgRecord;
        }


        /// <summary>
        /// 获取变更信息
        /// </summary>
        /// <param name="adjRow"></param>
        /// <returns></returns>
        protected virtual string GetChangeMessage(DynamicObject adjRow)
        {
            // With a row, the message gets the parent's MrpBillNo appended, for example "例外信息调整 :
            // MRP001"; with null it stays the bare text.
            string message = "例外信息调整";
            if (adjRow != null)
            {
                //获取需求单
                string mrpBillNo = (adjRow.Parent as DynamicObject).GetDynamicValue<string>("MrpBillNo");
                message = message + " : " + mrpBillNo;
            }
            return message;
        }

        /// <summary>
        /// 保存调整记录
        /// </summary>
        /// <param name="lstRecord"></param>
        protected virtual void SaveExpMsgRecord(List<DynamicObject> lstRecord)
        {
            if (ListUtils.IsEmpty(lstRecord))
            {
                return;
            }
            DynamicObjectType objType = ExpMsgAdjRecordMeta.BusinessInfo.GetDynamicObjectType();
            // Primary keys are assigned before saving because the records are built as new objects
            // without ids.
            AppServiceContext.DBService.AutoSetPrimaryKey(this._context, lstRecord.ToArray(), objType);
            MFGDataManagerUtil.SplitSaveData(this._context, lstRecord, objType, true);

        }
        /// <summary>
        ///  检查单据联网控制
        /// </summary>
        /// <param name="targertFormMeta"></param>
        /// <param name="lstBillId"></param>
        /// <returns></returns>
        public List<string> CheckNetworkCtrl(FormMetadata targertFormMeta, IEnumerable<string> lstBillId)
        {
            List<string> locklst = new List<string>();
            if (ListUtils.IsEmpty(lstBillId))
            {
                return locklst;
            }
            // 获取目标单锁定状态
            string filterString = string.Format(" FMetaObjectID = '{0}' and FNumber = '{1}'  and ftype={2}  and FStart = '1'  ",
                                BillFormId, "Edit", 6);
            // FirstOrDefault gives null when no such entry exists, and that value is passed to
            // CheckNetCtrl as it is.
            NetworkCtrlObject controlObject = AppServiceContext.NetworkCtrlService.GetNetCtrlList(_context, filterString).FirstOrDefault(); //联网控制列表对象
            List<NetWorkRunTimeParam> listRunTimeParam = new List<NetWorkRunTimeParam>();

            foreach (string billId in lstBillId)
            {
                NetWorkRunTimeParam param = new NetWorkRunTimeParam();
                param.InterID = billId;
                listRunTimeParam.Add(param);
            }
            // Each bill id becomes one runtime parameter, and every item returned by the check is
            // taken as a locked bill whose InterID is collected.
            var controlResult = AppServiceContext.NetworkCtrlService.CheckNetCtrl(_context, controlObject, listRunTimeParam);
            foreach (var dt in controlResult)
            {
                locklst.Add(dt.InterID);
            }
            return locklst;
        }
        /// <summary>
        /// 将已经锁定的单据过滤没，并将信息返回
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="operationResult"></param>
        /// <returns></returns>
        public List<DynamicObject> FilterDataByNetWorkCtrl(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            List<DynamicObject> retAdjRows = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstAjdRows))
            {
                return retAdjRows;
            }
            // Bill ids are made distinct so each bill is checked once, even when it has several
            // rows.
            IEnumerable<string> lstBillIds = lstAjdRows.Select(p => p["BillId"].ToString()).Distinct().ToList();
            List<string> lockIds = this.CheckNetworkCtrl(this.GetFormMetadataByFormId(this.BillFormId), lstBillIds);
            // With no locked bills all rows pass through, copied into a new list.
            if (ListUtils.IsEmpty(lockIds)){
                retAdjRows.AddRange(lstAjdRows);
                return retAdjRows;
            }
            foreach (DynamicObject adjRow in lstAjdRows){
                string billId = adjRow.GetDynamicValue<String>("BillId");
                // Each row of a locked bill adds its own error, so a locked bill with three rows
                // yields three messages and none of its rows are returned.
                if (lockIds.Contains(billId)){
                    string message = string.Format("单据【{0}】正在被人修改，请检查冲突操作！", adjRow.GetDynamicValue<String>("BillNo"));
                    // The error uses BillPKID "0", so DecoratorValidationErrors does not attach a
                    // bill number to it unless a row's BillId is "0".
                    ValidationErrorInfo errInfo = new ValidationErrorInfo("", "0", 0, 0, "0", message, "例外信息调整失败", ErrorLevel.FatalError);
                    operationResult.ValidationErrors.Add(errInfo);
                }
                else{
                    retAdjRows.Add(adjRow);
                }
            }
            return retAdjRows;
        }
    }
}
