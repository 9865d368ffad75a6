/*
 * Checks bill or list data before printing and works out which print templates and print jobs to
 * use for one bill or a batch of bills. The single-bill paths read the open view's model, while
 * the list paths validate and query by primary-key strings through service helpers. Template
 * choice follows a fixed order: a settings entry keyed by bill type, then the bill type's
 * DefPrintTemplate, then the form's Note as the last fallback. The batch builders take the results
 * of CheckBatchPrint2, pass failed ones through to failResults, and turn each passing bill into
 * PrintJobItem entries stamped with bill type, status, bill number and operation name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using ValidationResult = Kingdee.BOS.Core.NotePrint.ValidationResult;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印操作抽象基类
    /// </summary>
    public abstract partial class AbstractPrintOperation : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 验证单据整单数据的合法性
        /// </summary>
        /// <returns>true-合法，false-不合法</returns>
        public bool ValidateBillData()
        {
            // 静态检验
            DynamicObject data = this.View.Model.DataObject;
            // Runs the static validators on the current data object at the business-operation
            // timing point, with this operation's option.
            IOperationResult checkResult = BusinessDataServiceHelper.Validate(this.View.Context, this.View.BusinessInfo, new DynamicObject[] { data }, FormOperation.Operation, Enum_TimingPoint.BusOperation, this.Option);
            // With two or more messages, any error or fatal error shows the result as is; if all
            // are lower levels, DoInteraction is used instead so the user can respond. Either way
            // false is returned and printing stops here.
            if (checkResult.ValidationErrors.Count > 1)
            {
                this.View.Model.DataChanged = false;
                if (checkResult.ValidationErrors.Count(p => p.Level == ErrorLevel.FatalError || p.Level == ErrorLevel.Error) > 0)
                {
                    ShowOperationResult(checkResult);
                }
                else
                {
                    this.DoInteraction(checkResult, null);
                }
                return false;
            }
            // A single message of any level, a warning included, is shown and still blocks
            // printing. Only a result with no messages at all returns true.
            if (checkResult.ValidationErrors.Count == 1)
            {
                this.View.Model.DataChanged = false;
                ShowOperationResult(checkResult);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证列表多选单据数据的合法性
        /// </summary>
        public bool ValidateListData(bool isSelectedPKs)
        {
            // isSelectedPKs chooses between the allowed keys of the selected rows and the allowed
            // keys of all rows.
            string[] pkValues;

            if (isSelectedPKs)
            {
                pkValues = GetSelectedAllowPKs();
            }
            else
            {
                pkValues = GetAllAllowPKs().ToArray();
            }

            // An empty key set returns false before the validator is called, so nothing is
            // printed.
            if (pkValues.Length == 0)
            {
                return false;
            }
            // 静态检验
            var operationResult = BusinessDataServiceHelper.Validate(this.View.Context, this.View.BillBusinessInfo, pkValues, FormOperation.Operation, Enum_TimingPoint.BusOperation, this.Option);
            bool hasErrors = false;
            int tipsCount = 0;
            // The loop stops at the first error or fatal error, so tipsCount only counts warnings
            // seen before it. Levels other than error, fatal error and warning are not counted.
            foreach (var op in operationResult.ValidationErrors)
            {
                if (op.Level == ErrorLevel.FatalError || op.Level == ErrorLevel.Error)
                {
                    hasErrors = true;
                    break;
                }

                if (op.Level == ErrorLevel.Warning)//提示的条数
                {
                    tipsCount++;
                }
            }

            // Example: no errors and two warnings go to DoInteraction, and no errors with one
            // warning are shown as a plain result. Both return false, so only a result with no
            // errors and no warnings returns true.
            if (hasErrors)
            {
                ShowOperationResult(operationResult);
                return false;
            }
            else if (tipsCount > 1)
            {
                DoInteraction(operationResult, null);
                return false;
            }
            else if (tipsCount == 1)
            {
                ShowOperationResult(operationResult);
                return false;
            }
            return true;
        }
      
        /// <summary>
        ///  向导打印
        /// </summary>
        /// <returns></returns>
        public bool GetSelectTemplateParm()
        {
            // Forwards to SelectTemplateParm and returns its result unchanged.
            return this.SelectTemplateParm();
        }
        #region 兼容打印引出权限
        /// <summary>
        /// 执行打印引出权限
        /// </summary>
        /// <returns></returns>
        protected internal bool DoPrintExportAuthPermission(IOperationResult result)
        {
            // The id stays empty when the model has no primary key value, and the permission check
            // is then made for an empty id.
            string id = "";
            object pkid = base.BillView.Model.GetPKValue();
            if (pkid != null)
            {
                id = pkid.ToString();
            }
            //打印引出权限
            string permissionItemId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(FormOperation.PermissionItemId) ? "8dfa91ae26774d7ea46b29e29ecb3044" : FormOperation.PermissionItemId;
            if (StringUtils.IsEmpty(permissionItemId))
            {
                return true;
            }

            // Asks the model for function permission on this one id, under the chosen permission
            // item and this operation's name.
            List<PermissionAuthResult> permResults = this.View.Model.FuncPermissionAuth(new string[] { id },
                 permissionItemId, FormOperation.OperationName, true);

            // Only results whose Id equals the bill id, ignoring case, are kept, and the first of
            // them decides.
            var pera = permResults
                .Where(p => StringUtils.EqualsIgnoreCase(p.Id, id))
                .ToList();

            var perResult = pera.FirstOrDefault();

            // A missing result counts as passed. A failed one shows its message, writes the
            // permission failure into the caller's result OperateResult and returns false so the
            // caller can stop.
            if (perResult != null && !perResult.Passed)
            {
                this.View.ShowMessage(perResult.Message);
                result.OperateResult = this.GetPermissionAuthResult();
                return false;
            }
            return true;
        }
        #endregion

        #region 套打
        /// <summary>
        /// 获得当前打印模板ID(打印设计器)
        /// </summary>
        /// <returns></returns>
        public string GetSingleTemplateID()
        {
            // returnTmp collects the template id as each source is tried, and later sources
            // overwrite earlier ones.
            string returnTmp = string.Empty;
            string billTypeId = string.Empty;
            BillTypeField bizBillTypeField = this.View.BillBusinessInfo.GetBillTypeField();
            // The bill type is only read when the bill has a bill type field with at least one
            // configured type; otherwise billTypeId stays empty.
            if (bizBillTypeField != null && bizBillTypeField.BillTypeInfo.Count > 0)
            {
                DynamicObject valueBillObject = this.View.Model.GetValue(bizBillTypeField.Key) as DynamicObject;
                if (valueBillObject == null)
                {
                    // When the bill type value on the model is empty, the field's default bill
                    // type is used.
                    valueBillObject = bizBillTypeField.GetDefaultBillTypeInfo();
                }
                if (valueBillObject != null)
                {
                    billTypeId = valueBillObject["Id"].ToString();
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeId))
                {
                    // The bill type's DefPrintTemplate is the first candidate, or empty when it is
                    // null.
                    DynamicObject typeInfo = bizBillTypeField.BillTypeInfo.Find(p => p["Id"].ToString().Equals(billTypeId));
                    if (typeInfo != null)
                    {
                        returnTmp = typeInfo["DefPrintTemplate"] != null ? typeInfo["DefPrintTemplate"].ToString() : string.Empty;
                    }
                }
            }
            // 从设置中取得
            if (SettingInfo != null)
            {
                // Settings override the bill type default. An entry whose key equals the bill type
                // id wins at once, while an entry with a blank key is taken but a later matching
                // entry can still replace it. Values that are blank or the literal "empty" are
                // skipped. Example: entries {key "", value T1} then {key billTypeId, value T2}
                // give T2; with the first entry alone, T1.
                foreach (Dictionary<string, object> key in SettingInfo)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key["key"]) && key["key"].Equals(billTypeId) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(key["value"]) && !key["value"].Equals("empty"))
                    {
                        returnTmp = key["value"].ToString();
                        break;
                    }
                    else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key["key"]) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(key["value"]) && !key["value"].Equals("empty"))
                    {
                        returnTmp = key["value"].ToString();
                    }
                }
            }
            // When neither the bill type nor the settings give a template, the form's Note is the
            // final fallback.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(returnTmp))
            {
                returnTmp = this.View.BusinessInfo.GetForm().Note;
            }

            return returnTmp;
        }

        /// <summary>
        /// 根据过滤条件验证单据是否满足，过滤条件的字段需要带表标识符，过滤条件中没有，
        /// 才需要设置单据包含的表标识符（eg. aa.FBillNo = 'XS00000003' AND bb.FMaterialId = 101483，
        /// 单据表标识符分别为aa和bb), 对于过滤条件中没有表标识符的需要先拼接表标识符，过滤条件语句才能成立；
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="filterString"></param>
        /// <returns></returns>
        public bool ValidateByFilter(string billId, string filterString)
        {
            bool result = true;

            // A blank filter means the bill passes without a query.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterString))
            {
                return result;
            }

            // 拼凑sql
            string pkfieldName = this.View.Model.BillBusinessInfo.GetForm().PkFieldName;
            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = this.View.BillBusinessInfo.GetForm().Id;
            para.SelectItems.Add(new SelectorItemInfo(pkfieldName));
            // The filter is joined with AND to an equality on the primary key, so the query
            // returns a row only when that bill meets the filter. Example: billId 100 gives "pk =
            // (100) and filter", with pk being the form's key field name.
            para.FilterClauseWihtKey = String.Format("{0} = ({1})", pkfieldName, billId) + " and " + filterString;
            DataTable dt = QueryServiceHelper.GetDataTable(this.View.Model.Context, para);
            // No row back means the bill does not meet the filter.
            if (dt.Rows.Count == 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 批量返回满足过滤条件的单据ID字符串
        /// </summary>
        /// <param name="billIDs">单据ID集合</param>
        /// <param name="filterString">过滤条件</param>
        /// <returns>满足过滤条件的单据ID</returns>
        public string[] ValidateByFilter(List<string> billIDs, string filterString)
        {
            // A blank filter returns all input ids unchanged as an array.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterString))
            {
                return billIDs.ToArray();
            }

            // 拼凑sql
            Form formInfo = this.View.Model.BillBusinessInfo.GetForm();
            String pkfieldName = formInfo.PkFieldName;
            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = formInfo.Id;
            para.SelectItems.Add(new SelectorItemInfo(pkfieldName));
            para.FilterClauseWihtKey = filterString;
            // The ids are joined with commas and passed to the print service, which applies the
            // filter over a temporary table of these keys.
            DynamicObjectCollection dt = PrintServiceHelper.GetPrintDataByTemporaryTable(this.View.Model.Context, para, string.Join(",", billIDs.ToArray()), pkfieldName, formInfo.PkFieldType);
            List<string> resultIds;
            // 从而确定的满足条件的单据。
            if ((dt != null) && (dt.Count > 0))
            {
                // Rows are keyed by their primary key text and the first row per key is kept, so
                // repeated keys in the result don't throw.
                var dict = dt.ToLookup(p => p[pkfieldName].ToString()).ToDictionary(p => p.Key, p => p.First());
                resultIds = new List<string>();
                // Walking billIDs keeps the caller's order. Example: ids [3, 1, 2] with rows back
                // for 1 and 3 give [3, 1].
                for (int i = 0; i < billIDs.Count; i++)
                {
                    if (dict != null && dict.ContainsKey(billIDs[i]))
                    {
                        resultIds.Add(billIDs[i]);
                    }
                }
                return resultIds.ToArray();
            }

            // When the query returns null or no rows, the method returns null rather than an empty
            // array.
            return null;
        }

        /// <summary>
        /// 获得当前打印模板ID(旧版报表)
        /// </summary>
        /// <returns></returns>
        [Obsolete("仅适用于单据界面，没有兼容列表界面的单据类型字段获取模板")]
        public string GetReportTemplateID()
        {
            // With no settings there is nothing to look up, and the result is an empty string.
            if (SettingInfo == null)
            {
                return string.Empty;
            }
            BillTypeField bizBillTypeField = this.View.BillBusinessInfo.GetBillTypeField();
            string billTypeId = null;
            // The bill type is taken from the model or, when empty, from the field's default, the
            // same way as in GetSingleTemplateID.
            if (bizBillTypeField != null && bizBillTypeField.BillTypeInfo.Count > 0)
            {
                //由于单据类型控件可能没有值
                DynamicObject valueBillObject = this.View.Model.GetValue(bizBillTypeField.Key) as DynamicObject;
                if (valueBillObject == null)
                {
                    //如果为空则取默认值
                    valueBillObject = bizBillTypeField.GetDefaultBillTypeInfo();
                }
                if (valueBillObject != null)
                {
                    billTypeId = (string)valueBillObject["Id"];
                }
            }

            string returnTmp = null;
            // Entries are scanned in order and the first match wins. A key whose text equals the
            // bill type id matches, and a null key matches only when no bill type id was found.
            // The entry's rptvalue is used, not value.
            for (int i = 0; i < SettingInfo.Count; i++)
            {
                var curItem = SettingInfo[i] as Dictionary<string, object>;
                //如果有单据类型的话，则比较两者是否相同
                if (curItem["key"] != null && curItem["key"].ToString() == billTypeId)
                {
                    returnTmp = ObjectUtils.Object2String(curItem["rptvalue"]);
                    break;
                }
                if (curItem["key"] == null && billTypeId == null)
                {
                    returnTmp = ObjectUtils.Object2String(curItem["rptvalue"]);
                    break;
                }
            }
            // A value of "empty" in any letter case becomes an empty string. If no entry matched,
            // null is returned.
            if (returnTmp != null
                && string.Compare(returnTmp.ToString(), "empty", true) == 0)
            {
                returnTmp = string.Empty;
            }
            return returnTmp;
        }

        /// <summary>
        /// 批量获得套打模板ID
        /// </summary>
        /// <param name="arrbillIds">数据库ID数组</param>
        /// <param name="failResults">获得模板失败信息</param>
        /// <returns>成功的模板ID</returns>
        public string[] GetBatchTemplateIDs(string[] arrbillIds, out List<ValidationResult> failResults)
        {
            // The out list is created empty at the start of the call.
            failResults = new List<ValidationResult>();
            BillTypeField bizBillTypeField = base.ListView.BillBusinessInfo.GetBillTypeField();
            BillStatusField bizBillStatusField = base.ListView.BillBusinessInfo.GetBillStatusField();
            Field billNoField = this.View.BillBusinessInfo.GetBillNoField();
            Form billForm = this.View.Model.BillBusinessInfo.GetForm();
            string pk = billForm.PkFieldName;

            //缓存模板是否存在
            Dictionary<string, bool> templateExist = new Dictionary<string, bool>();
            //返回的模板
            string[] resTemplates = new string[arrbillIds.Count()];

            //批量获取单据数据
            DynamicObjectCollection objStatusBillTypes = GetStatusBillTypeObjs(arrbillIds, bizBillTypeField, bizBillStatusField, billNoField);

            string setTemplateID = string.Empty;
            // resTemplates lines up index by index with arrbillIds. Each slot gets the resolved
            // template id, or an empty string when none is found or the template does not exist.
            for (int i = 0; i < arrbillIds.Count(); i++)
            {
                string currentBillId = arrbillIds[i];

                DynamicObject obj = null;
                // Each id is matched against the batch-loaded rows by primary key text. An id with
                // no row leaves obj null, so its bill type id stays empty.
                if (objStatusBillTypes != null)
                {
                    //获取当前需要打印的单据属性
                    obj = objStatusBillTypes.FirstOrDefault(p => p[pk].ToString().Equals(currentBillId));
                }
                // 单据类型
                string billTypeID = string.Empty;
                if (bizBillTypeField != null && obj != null && obj.DynamicObjectType.Properties.ContainsKey(bizBillTypeField.Key))
                {
                    billTypeID = obj[bizBillTypeField.Key].ToString();
                }
                //获取单据类型信息
                DynamicObject billTypeObject = null;
                if (bizBillTypeField != null && bizBillTypeField.BillTypeInfo != null)
                {
                    billTypeObject = bizBillTypeField.BillTypeInfo.Find(p => p["Id"].ToString().Equals(billTypeID));
                }
                // Settings are checked first, given the bill type id and whether that type is
                // known. DefPrintTemplate is used only when a bill type id exists and settings
                // gave nothing, and the form's Note comes last.
                setTemplateID = this.GetTemplateIdFromSetting(billTypeID, billTypeObject != null);
                if (!ObjectUtils.IsNullOrEmpty(billTypeID) && ObjectUtils.IsNullOrEmpty(setTemplateID))
                {
                    if (billTypeObject != null)
                    {
                        setTemplateID = (billTypeObject["DefPrintTemplate"] == null) ? string.Empty : billTypeObject["DefPrintTemplate"].ToString();
                    }
                }

                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setTemplateID))
                {
                    setTemplateID = this.View.BillBusinessInfo.GetForm().Note;
                }

                bool existTemplate = false;
                // Each template id's existence is cached, so IsNoteTemplateExist runs once per
                // distinct id in the batch. For example, five bills sharing template T1 make one
                // check.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(setTemplateID))
                {
                    if (!templateExist.Keys.Contains(setTemplateID))
                    {
                        existTemplate = IsNoteTemplateExist(setTemplateID);
                        templateExist.Add(setTemplateID, existTemplate);
                    }
                    else
                    {
                        templateExist.TryGetValue(setTemplateID, out existTemplate);
                    }
                }

                // A template that does not exist leaves an empty slot for that bill rather than
                // dropping it.
                if (existTemplate)
                {
                    resTemplates[i] = setTemplateID;
                }
                else
                {
                    resTemplates[i] = string.Empty;
                }
            }

            return resTemplates;
        }

        /// <summary>
        /// 获取打印实体集合 [交互式打印]批量打印用
        /// </summary>
        /// <param name="arrbillIds">单据ID数组</param>
        /// <param name="isSelectedEtyId">是否列表多选打印</param>
        /// <param name="failResults">失败的信息</param>
        /// <returns>打印单实体</returns>
        public List<PrintJobItem> GetInteractiveJobItems(string[] arrbillIds, List<string> returnTmps, bool isSelectedEtyId, out List<ValidationResult> failResults)
        {
            // All passing bills get jobs for the same returnTmps list, so templates are not chosen
            // per bill here.
            List<PrintJobItem> list = new List<PrintJobItem>();
            Form billForm = this.View.Model.BillBusinessInfo.GetForm();
            string pk = billForm.PkFieldName;
            failResults = new List<ValidationResult>();


            //校验状态与单据类型，根据权限设置进行过滤
            List<ValidationResult> rtnResults = CheckBatchPrint2(arrbillIds);

            // A null result from CheckBatchPrint2 returns an empty job list and leaves failResults
            // empty.
            if (rtnResults == null)
            {
                return list;
            }
            // Results are handled in the order CheckBatchPrint2 returns them, and that order
            // decides the order of the jobs.
            foreach (ValidationResult result in rtnResults)
            {
                //1.通过失败的结果直接添加到上层返回结果中
                if (!result.IsSuccess)
                {
                    failResults.Add(result);
                    continue;
                }
                string billId = result.BillId;
                string billTypeID = result.BillTypeId;
                string docStatus = result.DocStatus;

                //2.通过校验的都需要将模板信息构造出一条新的单据体数据
                PrintJobItem newItem;

                // Here jobs are added for the templates in order while PrintedCount stays
                // below MaxPrintCount. PrintedCount goes up by one per job. For example, with
                // MaxPrintCount 2, PrintedCount 1 and three templates, one job is made at count 1,
                // and the loop stops before the second.
                if (result.IsControlPrintCount)//如果按打印次数控制
                {

                    int MaxPrintCount = result.MaxPrintCount;
                    int PrintedCount = result.PrintedCount;
                    foreach (string tmpltId in returnTmps)
                    {
                        // PrintedCount is a local copy of an int, so counting jobs here does not
                        // change the value held on the check result.
                        if (PrintedCount >= MaxPrintCount)
                        {
                            break;
                        }
                        newItem = new PrintJobItem(result.BillId, tmpltId);
                        // With isSelectedEtyId set, SetSelectEntry is applied to each job before
                        // it is stamped and added.
                        if (isSelectedEtyId)
                        {
                            SetSelectEntry(newItem);
                        }
                        newItem.BillTypeId = billTypeID;
                        newItem.DocStatus = docStatus;
                        newItem.IgnoreVerification = result.ValidateIgnoreType;
                        SetAttachInfo(newItem, result);
                        list.Add(newItem);
                        PrintedCount++;
                    }
                }
                else
                {
                    // Without count control each passing bill gets one job per template. Two bills
                    // and three templates give six jobs, grouped bill by bill.
                    foreach (string tmpltId in returnTmps)
                    {
                        newItem = new PrintJobItem(result.BillId, tmpltId);
                        if (isSelectedEtyId)
                        {
                            SetSelectEntry(newItem);
                        }
                        newItem.BillTypeId = billTypeID;
                        newItem.DocStatus = docStatus;
                        newItem.IgnoreVerification = result.ValidateIgnoreType;
                        SetAttachInfo(newItem, result);
                        list.Add(newItem);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 获取打印实体集合 [旧版套打][无交互]批量打印用
        /// </summary>
        /// <param name="arrbillIds"></param>
        /// <param name="isGetSelectedEtyId">是否获取选择的分录过滤</param>
        /// <returns></returns>
        public List<PrintJobItem> GetNormalPrintJobItems(string[] arrbillIds, bool isGetSelectedEtyId, out List<ValidationResult> failResults)
        {
            // Unlike the interactive builder, each bill gets its own single template, resolved as
            // in GetBatchTemplateIDs.
            List<PrintJobItem> list = new List<PrintJobItem>();
            Dictionary<string, bool> templateExist = new Dictionary<string, bool>();
            Form f = this.View.Model.BillBusinessInfo.GetForm();
            string pk = f.PkFieldName;
            BillTypeField bizBillTypeField = this.View.BillBusinessInfo.GetBillTypeField();
            failResults = new List<ValidationResult>();

            //校验状态与单据类型，根据权限设置进行过滤
            List<ValidationResult> rtnResults = CheckBatchPrint2(arrbillIds);

            // A null result from CheckBatchPrint2 returns an empty job list and leaves failResults
            // empty.
            if (rtnResults == null)
            {
                return list;
            }
            foreach (ValidationResult result in rtnResults)
            {
                //1.通过失败的结果直接添加到上层返回结果中
                if (!result.IsSuccess)
                {
                    failResults.Add(result);
                    continue;
                }
                string billId = result.BillId;
                string billTypeID = result.BillTypeId;
                string docStatus = result.DocStatus;

                string setTemplateID;
                //单据类型
                DynamicObject billTypeObject = null;
                if (bizBillTypeField != null && bizBillTypeField.BillTypeInfo != null)
                {
                    billTypeObject = bizBillTypeField.BillTypeInfo.Find(p => p["Id"].ToString().Equals(billTypeID));
                }

                // Settings are checked first. The bill type's DefPrintTemplate is used only when a
                // bill type id exists and settings gave nothing, and the form's Note comes last.
                setTemplateID = this.GetTemplateIdFromSetting(billTypeID, billTypeObject != null);
                if (!ObjectUtils.IsNullOrEmpty(billTypeID) && ObjectUtils.IsNullOrEmpty(setTemplateID))
                {
                    if (billTypeObject != null)
                    {
                        setTemplateID = (billTypeObject["DefPrintTemplate"] == null) ? string.Empty : billTypeObject["DefPrintTemplate"].ToString();
                    }
                }

                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setTemplateID))
                {
                    setTemplateID = this.View.BillBusinessInfo.GetForm().Note;
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(setTemplateID))
                {
                    bool existTemplate = false;
                    // Template existence is cached per template id for the whole batch, so bills
                    // sharing a template cause one check.
                    if (!templateExist.Keys.Contains(setTemplateID))
                    {
                        existTemplate = IsNoteTemplateExist(setTemplateID);
                        templateExist.Add(setTemplateID, existTemplate);
                    }
                    else
                    {
                        templateExist.TryGetValue(setTemplateID, out existTemplate);
                    }
                    // Only a template that exists makes a job, with one job per passing bill.
                    if (existTemplate)
                    {
                        PrintJobItem newItem = new PrintJobItem(billId, setTemplateID, billTypeID);
                        if (isGetSelectedEtyId)
                        {
                            SetSelectEntry(newItem);
                        }
                        SetAttachInfo(newItem, result);
                        newItem.DocStatus = docStatus;
                        newItem.IgnoreVerification = result.ValidateIgnoreType;
                        list.Add(newItem);
                    }
                    else
                    {
                        // A missing template adds a shared failure without a bill id. The Exists
                        // check keeps at most one such message, so ten bills with an unusable
                        // template give a single entry.
                        ValidationResult templateFail = new ValidationResult();
                        string msg = ResManager.LoadKDString("模板不可用，请重新设置模板。", "002012000002430", SubSystemType.BOS);
                        if (failResults.Exists(o => StringUtils.EqualsIgnoreCase(o.Message, msg)) == false)
                        {
                            templateFail.Message = msg;
                            failResults.Add(templateFail);
                        }
                    }
                }
                else
                {

                    // A bill left with no template at all likewise adds one shared message, at
                    // most once per call.
                    ValidationResult templateFail = new ValidationResult();
                    string msg = ResManager.LoadKDString("没有设置套打模板，请设置模板。", "002012000002429", SubSystemType.BOS);
                    if (failResults.Exists(o => StringUtils.EqualsIgnoreCase(o.Message, msg)) == false)
                    {
                        templateFail.Message = msg;
                        failResults.Add(templateFail);
                    }

                }
            }

            return list;
        }
        #endregion

        /// <summary>
        /// 设置单据附加信息
        /// </summary>
        private void SetAttachInfo(PrintJobItem newItem, ValidationResult result)
        {
            // The bill number from the check result becomes the job's log value, and this
            // operation's name is attached.
            newItem.LogValue = result.BillNo;
            newItem.OperateName = FormOperation.OperationName;
        }
        /// <summary>
        /// 设置临时的纸张信息,设置成临时的纸张信息，不会污染纸张的信息，
        /// </summary>
        /// <param name="newItem"></param>
        public void SetRunTimePaperInfo(PrintJobItem newItem)
        {
            // Each value is read from the matching method of this operation at call time and set
            // on the job only.
            newItem.PaperName = this.PaperName();
            newItem.PaperHeight = this.PaperHeight();
            newItem.PaperWidth = this.PaperWidth();
            newItem.PaperOrientation = this.PapaerOrientation();
            newItem.MarginTop = this.MarginTop();
            newItem.MarginBottom = this.MarginBottom();
            newItem.MarginLeft = this.MarginLeft();
            newItem.MarginRight = this.MarginRight();


        }
        /// <summary>
        /// 设置单据附加信息
        /// </summary>
        private void SetAttachInfo(PrintJobItem newItem, DynamicObject obj, Field billNoField)
        {
            // In a list view the bill number is read from the loaded row, and only when the row
            // has that property. Otherwise LogValue is left as it was.
            if (this.View is Kingdee.BOS.Core.List.IListView)
            {
                if (billNoField != null && obj != null
                    && obj.DynamicObjectType.Properties.Contains(billNoField.Key))
                {
                    newItem.LogValue = Convert.ToString(obj[billNoField.Key]);
                }
            }
            else
            {
                // In a bill view the bill number is the model's current value of the bill number
                // field.
                newItem.LogValue = Convert.ToString(this.View.Model.GetValue(billNoField));
            }

            newItem.OperateName = FormOperation.OperationName;
        }
    } 
}
