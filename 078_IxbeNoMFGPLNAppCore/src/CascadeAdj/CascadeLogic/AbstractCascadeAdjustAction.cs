/*
 * Turns cascade-adjustment entry rows into selected rows on a source bill and pushes them, under a
 * conversion rule, into target bills. It saves, submits and audits those bills through the
 * platform services. Each instance caches conversion rules and form metadata for its lifetime. Two
 * dictionaries of adjusted rows are read lazily from variables on the shared OperateOption, which
 * callers can replace through SetBizOperateOption. The decorator subclass runs a list of child
 * actions in order on the same filtered rows, merging their results and stopping once any
 * validation error has been collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// Base for one cascade step; BillFormId decides which adjustment rows the step handles, and
    /// subclasses supply Excute.
    /// </summary>
    public abstract class AbstractCascadeAdjustAction
    {
        public string BillFormId { get; set; }

        protected Context _context;

        /// <summary>
        /// Keyed by the source form id followed directly by the target form id, with no separator;
        /// entries are never evicted while the instance lives.
        /// </summary>
        Dictionary<string, List<ConvertRuleElement>> convertRuleCache = new Dictionary<string, List<ConvertRuleElement>>();

        /// <summary>
        /// Keyed by form id; whatever Load returns is stored, including null when the loaded object
        /// is not FormMetadata, so a failed load is not retried.
        /// </summary>
        Dictionary<string, FormMetadata> formMetaDataCache = new Dictionary<string, FormMetadata>();

        /// <summary>
        /// For subclasses building composite keys: string.Format(keyFormat, "A", "B", "C") gives
        /// "A||B||C".
        /// </summary>
        protected string keyFormat = "{0}||{1}||{2}";

        /// <summary>
        /// Starts empty so the AdjustPPBomDataRowDic getter looks the dictionary up in
        /// BizOperateOption on first read.
        /// </summary>
        Dictionary<string, DynamicObject> dicAdjPPBomDataRow = new Dictionary<string, DynamicObject>();

        Dictionary<string, DynamicObject> dicAdjNewPPBomDataRow = new Dictionary<string, DynamicObject>();

        public AbstractCascadeAdjustAction(
            Context ctx,
            string billFormId)
        {
            // The option defaults to a fresh empty one, so the dictionary getters still work when
            // SetBizOperateOption is never called.
            _context = ctx;
            BillFormId = billFormId;
            BizOperateOption = OperateOption.Create();
        }

        /// <summary>
        /// 优化：从外部传入缓存信息
        /// </summary>
        /// <param name="op"></param>
        public void SetBizOperateOption(OperateOption op)
        {
            // Dictionaries already loaded and non-empty are not reloaded from the new option; only
            // empty ones are looked up again.
            BizOperateOption = op;
        }

        /// <summary>
        /// 业务操作参数
        /// </summary>
        protected OperateOption BizOperateOption { get; set; }

        /// <summary>
        /// 生产任务单Id->正在调整的生产任务单单据体Key
        /// </summary>
        protected Dictionary<string, DynamicObject> AdjustPPBomDataRowDic
        {
            get
            {
                // The option is consulted only while the local dictionary is empty, so each read
                // retries the lookup until a non-empty dictionary is in place.
                if (ListUtils.IsEmpty(dicAdjPPBomDataRow)
                    && BizOperateOption != null)
                {
                    if (!BizOperateOption.TryGetVariableValue("dicAdjPPBomDataRow", out dicAdjPPBomDataRow))
                    {
                        // A failed lookup can leave the out parameter unusable, so the field is
                        // reset to a new empty dictionary and the getter never returns null.
                        dicAdjPPBomDataRow = new Dictionary<string, DynamicObject>();
                    }
                }
                return dicAdjPPBomDataRow;
            }
        }

        /// <summary>
        /// 生产任务单Id->正在调整的生产任务单单据体Key
        /// </summary>
        protected Dictionary<string, DynamicObject> AddPPBomDataRowDic
        {
            get
            {
                // Same lazy lookup as AdjustPPBomDataRowDic, but under the option variable
                // "dicAdjNewPPBomDataRow".
                if (ListUtils.IsEmpty(dicAdjNewPPBomDataRow)
                    && BizOperateOption != null)
                {
                    if (!BizOperateOption.TryGetVariableValue("dicAdjNewPPBomDataRow", out dicAdjNewPPBomDataRow))
                    {
                        dicAdjNewPPBomDataRow = new Dictionary<string, DynamicObject>();
                    }
                }
                return dicAdjNewPPBomDataRow;
            }
        }

        /// <summary>
        /// 按源单和目标单获取转换规则(带缓存)
        /// </summary>
        /// <param name="srcFormdId"></param>
        /// <param name="targetFormid"></param>
        /// <returns></returns>
        protected List<ConvertRuleElement> GetConvertRuleByFormId(string srcFormdId, string targetFormid)
        {
            List<ConvertRuleElement> result = new List<ConvertRuleElement>();

            // The list created above is replaced by TryGetValue either way; a service result is
            // cached even when it is empty, so the service is asked only once per form pair.
            if (!convertRuleCache.TryGetValue(srcFormdId + targetFormid, out result))
            {
                result = AppServiceContext.ConvertService.GetConvertRules(_context, srcFormdId, targetFormid);
                convertRuleCache[srcFormdId + targetFormid] = result;
            }
            return result;
        }

        /// <summary>
        /// 获取调整单目标行记录
        /// (子类继承实现)
        /// </summary>
        public virtual List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            foreach (DynamicObject dyRow in adjEntryData)
            {
                // A row is kept when its related form id equals BillFormId, ignoring case;
                // matching rows keep their input order.
                if (StringUtils.EqualsIgnoreCase(BillFormId, dyRow.GetDynamicValue<string>("ARelationFormId_Id", null)))
                {
                    result.Add(dyRow);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取视图实力对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billMeta"></param>
        /// <param name="billData"></param>
        /// <returns></returns>
        public AbstractDynamicFormModel GetBillFormEditModel(Context ctx, FormMetadata billMeta, DynamicObject billData)
        {
            // Builds the model from the metadata's BusinessInfo, so billMeta must not be null.
            return AppServiceContext.CreateDynamicFormModel(ctx, billMeta.BusinessInfo, billData);
        }

        /// <summary>
        /// 将选择的数据根据需要转换成源单的单据列表
        /// </summary>
        /// <param name="lstAdjEntryRow"></param>
        /// <returns></returns>
        public List<ListSelectedRow> CreateBillSelectRow(IEnumerable<DynamicObject> lstAdjEntryRow)
        {
            List<ListSelectedRow> lstRow = new List<ListSelectedRow>();
            foreach (DynamicObject dyRow in lstAdjEntryRow)
            {
                // Stays 0 when the row has no related entry id, and the selection then points at
                // the bill header with entry id "0".
                int entryRow = 0;

                string srcInterId = dyRow.GetDynamicValue<string>("ARelationInterId", null);
                string srcFormId = dyRow.GetDynamicValue<string>("ARelationFormId_Id", null);
                string srcEntryId = dyRow.GetDynamicValue<string>("ARelationEntryId", null);

                // A blank entry id becomes "0" and the sequence stays 0; otherwise the sequence is
                // read from ARelationEntrySeq and defaults to 0 when it is missing.
                if (string.IsNullOrWhiteSpace(srcEntryId))
                {
                    srcEntryId = "0";
                }
                else
                {
                    entryRow = dyRow.GetDynamicValue<int>("ARelationEntrySeq", 0);
                }

                var row = new ListSelectedRow(srcInterId, srcEntryId, entryRow, srcFormId);
                // Every row gets the key from the virtual GetPushPrimaryEntityKey, which is
                // "FEntity" unless a subclass pushes from another entity.
                row.EntryEntityKey = this.GetPushPrimaryEntityKey();

                lstRow.Add(row);
            }
            return lstRow;
        }

        /// <summary>
        /// 下推时的主单据体标识
        /// </summary>
        /// <returns></returns>
        public virtual string GetPushPrimaryEntityKey()
        {
            return "FEntity";
        }

        /// <summary>
        /// 获取基于选中的行记录转换出目标单
        /// 
        /// 子类需复写，以增加按需转换目标单的过程
        /// 
        /// </summary>
        /// <param name="ruleElement"></param>
        /// <param name="listRow"></param>
        /// <param name="targetBillType"></param>有时GetConvertRuleByFormId拿到的规则是一对多的，需要外部指定具体的单据类型
        /// <returns></returns>
        public ConvertOperationResult GetConvertTargetBillData(ConvertRuleElement ruleElement, List<ListSelectedRow> listRow, string targetBillType = "")
        {
            // All rows go into one PushArgs, so the whole selection is converted in a single push.
            PushArgs args = new PushArgs(ruleElement, listRow.ToArray());
            // With a blank type, no TargetBillTypeId is set.
            if (!string.IsNullOrWhiteSpace(targetBillType) )
            {
                // 优先根据指定的单据类型
                args.TargetBillTypeId = targetBillType;
            }
            // A new option is used here rather than BizOperateOption, so the cached row
            // dictionaries are not passed to the push.
            OperateOption bizOption = OperateOption.Create();
            // 转换后校验下权限，无法操作的转换单不应进入下游流程
            bizOption.SetVariableValue("ValidatePermission", true);
            bizOption.SetVariableValue("IsCascadeAdjust", true);
            return AppServiceContext.ConvertService.Push(_context, args, bizOption, true);
        }

        /// <summary>
        /// 保存目标单据
        /// </summary>
        /// <param name="lstTargetBill"></param>
        /// <returns></returns>
        protected virtual IOperationResult SaveTargetBill(IEnumerable<DynamicObject> lstTargetBill, string formId)
        {
            var saveService = AppServiceContext.SaveService;
            // Metadata comes from the per-instance cache, so repeated saves of the same form load
            // it only once.
            FormMetadata formMetadata = GetFormMetadataByFormId(formId);
            // The save runs on a fresh option with warnings ignored and the reserve-link and
            // cascade flags set.
            OperateOption bizOption = OperateOption.Create();
            bizOption.SetVariableValue("IgnoreReserveLinkChangeService", true);
            OperateOptionUtils.SetIgnoreWarning(bizOption, true);
            bizOption.SetVariableValue("IsCascadeAdjust", true);
            return saveService.Save(_context, formMetadata.BusinessInfo, lstTargetBill.ToArray(), bizOption);
        }

        /// <summary>
        /// 提交单据
        /// </summary>
        /// <param name="lstTargetBill"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IOperationResult SubmitBill(object[] lstPkId, string formId)
        {
            // Submit sets the same reserve-link flag and ignores warnings, but unlike save and
            // audit it does not set IsCascadeAdjust.
            FormMetadata formMetadata = GetFormMetadataByFormId(formId);
            OperateOption bizOption = OperateOption.Create();
            bizOption.SetVariableValue("IgnoreReserveLinkChangeService", true);
            OperateOptionUtils.SetIgnoreWarning(bizOption, true);
            return ServiceFactory.GetSubmitService(_context).Submit(_context, formMetadata.BusinessInfo, lstPkId, "Submit", bizOption);
        }

        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="lstTargetBill"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IOperationResult AuditBill(object[] lstPkId, string formId, OperateOption auditOption = null)
        {
            // SetBillStatus receives "1" and an empty string as its two parameters, and each
            // primary key is paired with an empty string.
            List<object> lstPrameter = new List<object>();
            FormMetadata formMetadata = GetFormMetadataByFormId(formId);
            lstPrameter.Add("1");
            lstPrameter.Add("");
            List<KeyValuePair<object, object>> pks = new List<KeyValuePair<object, object>>();
            foreach (var item in lstPkId)
            {
                pks.Add(new KeyValuePair<object, object>(item, ""));
            }
            // A caller-supplied option is modified in place, so the warning and flag settings stay
            // on it after the call.
            if (auditOption == null)
            {
                auditOption = OperateOption.Create();
            }
            OperateOptionUtils.SetIgnoreWarning(auditOption, true);
            auditOption.SetVariableValue("IgnoreReserveLinkChangeService", true);
            auditOption.SetVariableValue("IsCascadeAdjust", true);
            return ServiceFactory.GetSetStatusService(_context).SetBillStatus(_context, formMetadata.BusinessInfo, pks, lstPrameter, "Audit", auditOption);
        }

        /// <summary>
        /// 根据备注装饰校验错误
        /// </summary>
        /// <param name="operationResult"></param>
        protected virtual void DecoratorValidationErrors(List<DynamicObject> lstAdjRows, IOperationResult result)
        {
            // Nothing changes when there are no errors or no rows.
            if (ListUtils.IsEmpty(result.ValidationErrors) || ListUtils.IsEmpty(lstAdjRows))
            {
                return;
            }
            Dictionary<string, string> dicRemark = new Dictionary<string, string>();
            foreach (DynamicObject dy in lstAdjRows)
            {
                // Both ARelationInterId and ARelationBillNo must be set on every row; when an id
                // repeats, the last row's bill number wins.
                string remark = dy["ARelationInterId"].ToString();
                dicRemark[remark] = dy["ARelationBillNo"].ToString();
            }
            List<ValidationErrorInfo> lstOldValidate = new List<ValidationErrorInfo>();
            List<ValidationErrorInfo> lstNewValidate = new List<ValidationErrorInfo>();

            // An error for bill pk "1001" whose row has bill number "MO0001" becomes a copy with "
            // 关联单据编号:MO0001" appended to its message.
            foreach (var err in result.ValidationErrors)
            {
                if (dicRemark.Keys.Contains(err.BillPKID))
                {
                    lstOldValidate.Add(err);
                    //格式自己定
                    string msg = err.Message + string.Format(" 关联单据编号:{0}", dicRemark[err.BillPKID]);
                    var newErr = new ValidationErrorInfo(err.DisplayToFieldKey, err.BillPKID, err.DataEntityIndex, err.RowIndex, err.Id, msg, err.Title, err.UserDefinedErrorInfos, err.Level);
                    lstNewValidate.Add(newErr);
                }
            }
            // Removal and re-adding happen after the loop because changing ValidationErrors while
            // enumerating it would throw; the rebuilt errors end up at the end of the list.
            if (!ListUtils.IsEmpty(lstOldValidate))
            {
                foreach (var err in lstOldValidate)
                {
                    result.ValidationErrors.Remove(err);
                }

                foreach (var err in lstNewValidate)
                {
                    result.ValidationErrors.Add(err);
                }
            }
        }

        protected FormMetadata GetFormMetadataByFormId(string billFromId)
        {
            FormMetadata result = null;
            // Shares the cache described at formMetaDataCache.
            if (!formMetaDataCache.TryGetValue(billFromId, out result))
            {
                result = AppServiceContext.MetadataService.Load(_context, billFromId, true) as FormMetadata;
                formMetaDataCache[billFromId] = result;
            }
            return result;
        }

        /// <summary>
        /// 根据需要调整的行获取生产订单的编辑视图
        /// </summary>
        /// <param name="lstAdjEntryRow"></param>
        /// <returns></returns>
        public virtual Dictionary<string, IDynamicFormView> GetBillEditView(FormMetadata billMeta, List<object> lstPkId)
        {
            Dictionary<string, IDynamicFormView> dicBillEditView = new Dictionary<string, IDynamicFormView>();
            // Duplicates are dropped so each bill gets a single edit view; views are keyed by
            // pkId.ToString().
            var distinctPkId = lstPkId.Distinct().ToArray();
            foreach (var pkId in distinctPkId)
            {
                var dynamicFormView = MFGBaseDataHelperUtil.CreateBillEditView(_context, billMeta, pkId, true);
                dicBillEditView[pkId.ToString()] = dynamicFormView;
            }
            return dicBillEditView;
        }

        /// <summary>
        ///处理业务
        /// </summary>
        /// <param name="cascadeAjdBillData"></param>
        /// <param name="lstAdjRows"></param>
        /// <returns></returns>
        public abstract IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows);

        /// <summary>
        /// An empty default leaves TargetBillTypeId unset when subclasses pass this to
        /// GetConvertTargetBillData.
        /// </summary>
        protected virtual string TargetDefaultBillType
        {
            get
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// 级联调整之装饰类
    /// </summary>
    public class AbsCascadeDecoratorcAction : AbstractCascadeAdjustAction
    {
        /// <summary>
        /// Passes an empty BillFormId, so the rows it selects depend on how GetBillAdjustRow treats
        /// an empty form id unless a subclass overrides it.
        /// </summary>
        public AbsCascadeDecoratorcAction(
            Context ctx) : base(ctx, string.Empty)
        {
        }

        /// <summary>
        /// 根据被修改字段列表检查单据是否需要级联变更
        /// 
        /// 通过装饰模式，递归级联调用各技联业务方法
        /// </summary>
        /// <param name="cascadeAjdBillData">上游调整的数据</param>
        /// <param name="lstAdjRows">需要级联调整的信息</param>
        /// <returns></returns>
        public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
        {
            IOperationResult result = new OperationResult();

            // Empty input returns a result with no errors and no success data.
            if (ListUtils.IsEmpty(lstAdjRows))
            {
                return result;
            }
            var lstAdjRowItems = GetBillAdjustRow(lstAdjRows);

            if (ListUtils.IsEmpty(lstAdjRowItems))
            {
                return result;
            }

            // Children receive the shared BizOperateOption; the base factory returns an empty
            // list, so this class does nothing on its own.
            List<AbstractCascadeAdjustAction> lstAction = GetCascateUpdateAction(_context, BizOperateOption);
            List<DynamicObject> lstSuccessData = new List<DynamicObject>();
            // The success list is attached before the loop and filled in place, so the result
            // keeps the data of every child that finished without errors.
            result.SuccessDataEnity = lstSuccessData;
            foreach (var acrionItem in lstAction)
            {
                // Every child gets the same upstream data and the same filtered rows, not the
                // output of the previous child.
                var tempRes = acrionItem.Excute(cascadeAjdBillData, lstAdjRowItems);
                result.MergeResult( tempRes);
                //发生校验问题
                if (!ListUtils.IsEmpty(result.ValidationErrors))
                {
                    result.IsSuccess = false;
                    break;
                }
                if (!ListUtils.IsEmpty(tempRes.SuccessDataEnity))
                {
                    lstSuccessData.AddRange(tempRes.SuccessDataEnity);
                }
            }
            return result;
        }

        protected virtual List<AbstractCascadeAdjustAction> GetCascateUpdateAction(Context ctx, OperateOption option)
        {
            return new List<AbstractCascadeAdjustAction>();
        }
    }
}
