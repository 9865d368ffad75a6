/*
 * Static extension helpers for form plugins: opening a bill form after permission checks, filling
 * an entry grid from a row collection, finding primary-key ids by number, and gating opens or
 * operations on a license record-count check. ShowBillForm reads its switches from the parameter's
 * CustomParams through GetParam, settles the open status, and hands data to the child form through
 * the view session key FormInputParam, which it clears when the child closes. FillEntryDataEntity
 * sets each field through SetEntityFieldValue. The license helpers call
 * MFGLicenseVerifier.CheckFormRecordsCount and turn its exceptions into a cancel, a rethrow or a
 * view-only open.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.ServiceHelper.SFS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon
{
    public static class BusinessUtils
    {
        /// <summary>
        /// 查看单据
        /// </summary>
        /// <param name="view">当前视图对象</param>
        public static void ShowBillForm(this IDynamicFormView view, BillShowParameter billShowPara, object inputParam = null, Action<FormResult> action = null)
        {
            // A null view or parameter returns silently, so nothing opens and the callback never
            // runs.
            if (view == null || billShowPara == null) return;

            //设置窗体传入参数
            if (inputParam != null)
                view.Session["FormInputParam"] = inputParam;

            // INVALIDTIP replaces the default target-bill wording in the warning; the {0} slot is
            // filled later with the refused action word (view, edit or add).
            var invalidErrorTip = GetParam(billShowPara, "INVALIDTIP");
            string errorMessage = ResManager.LoadKDString("你没有权限{0}", "015065000001354", SubSystemType.MFG) + (!string.IsNullOrWhiteSpace(invalidErrorTip) ? invalidErrorTip : ResManager.LoadKDString("目标单据", "015065000001357", SubSystemType.MFG)) + "!";
            // A missing DEFAULTEDITED gives null, which Convert.ToBoolean turns into false; any
            // string other than true or false makes it throw a FormatException.
            var editable = Convert.ToBoolean(GetParam(billShowPara, "DEFAULTEDITED"));
            PermissionAuthResult permissionResult = null; ;
            //校验查看权限
            var bizObj = new BusinessObject { Id = billShowPara.FormId, SubSystemId = view.Model.SubSytemId, pkId = billShowPara.PKey };

            // The metadata is loaded before any check because every refusal below depends on the
            // target form's SupportPermissionControl setting, and a missing form is an error
            // rather than a silent return.
            var meta = MetaDataServiceHelper.Load(view.Context, billShowPara.FormId, true) as FormMetadata;
            if (meta == null) throw new ArgumentException(ResManager.LoadKDString("目标表单不存在!", "015065000002550", SubSystemType.MFG));

            //默认新增
            billShowPara.Status = OperationStatus.ADDNEW;

            // A blank key or "0" means there is no existing record, so the form stays in add-new
            // mode; any other key opens that record for viewing, or for editing when DEFAULTEDITED
            // is true.
            if (!string.IsNullOrWhiteSpace(billShowPara.PKey) && billShowPara.PKey != "0")
            {
                billShowPara.Status = OperationStatus.VIEW;
                bizObj.Id = billShowPara.FormId;
                // The view check runs only for an existing record; a failure blocks the open only
                // when the target form enforces permissions.
                permissionResult = PermissionServiceHelper.FuncPermissionAuth(view.Context, bizObj, "6e44119a58cb4a8e86f6c385e14a17ad");
                //若目标表单支持权限控制，给予越权提示
                if (!permissionResult.Passed && meta.BusinessInfo.GetForm().SupportPermissionControl != 0)
                {
                    view.ShowWarnningMessage(string.Format(errorMessage, ResManager.LoadKDString("查看", "015065000001360", SubSystemType.MFG)), "", MessageBoxOptions.OK, (msgResult) => { });
                    return;
                }
                // Asking for edit mode here only sets the status; the edit permission itself is
                // checked in the EDIT case below.
                if (editable)
                {
                    billShowPara.Status = OperationStatus.EDIT;
                }
            }

            // VIEW has no case, so after the check above a view-only open goes straight to
            // ShowForm.
            switch (billShowPara.Status)
            {
                case OperationStatus.EDIT:
                    // Edit permission is checked against the same business object; when the target
                    // form does not enforce permissions, a failure is ignored and edit mode is
                    // kept.
                    permissionResult = PermissionServiceHelper.FuncPermissionAuth(view.Context, bizObj, "f323992d896745fbaab4a2717c79ce2e");
                    if (!permissionResult.Passed)
                    {
                        //若目标表单支持权限控制，给予越权提示
                        if (meta.BusinessInfo.GetForm().SupportPermissionControl != 0)
                        {
                            // A caller that asked for edit mode falls back to view-only instead of
                            // being refused.
                            if (editable)
                            {
                                billShowPara.Status = OperationStatus.VIEW;
                            }
                            else
                            {
                                view.ShowWarnningMessage(string.Format(errorMessage, ResManager.LoadKDString("修改", "015065000001363", SubSystemType.MFG)), Consts.ERROR_TITLE, MessageBoxOptions.OK, (msgResult) => { });
                                return;
                            }
                        }
                    }
                    break;
                case OperationStatus.ADDNEW:
                    // For a new record the add permission decides; if the form enforces
                    // permissions, a failure warns and stops before anything opens.
                    permissionResult = PermissionServiceHelper.FuncPermissionAuth(view.Context, bizObj, "fce8b1aca2144beeb3c6655eaf78bc34");
                    if (!permissionResult.Passed)
                    {
                        //若目标表单支持权限控制，给予越权提示
                        if (meta.BusinessInfo.GetForm().SupportPermissionControl != 0)
                        {
                            view.ShowWarnningMessage(string.Format(errorMessage, ResManager.LoadKDString("新增", "015065000001366", SubSystemType.MFG)), Consts.ERROR_TITLE, MessageBoxOptions.OK, (msgResult) => { });
                            return;
                        }
                    }
                    break;
            }
            // The calling view becomes the parent page unless the caller already named one.
            if (string.IsNullOrWhiteSpace(billShowPara.ParentPageId))
            {
                billShowPara.ParentPageId = view.PageId;
            }
            // The close callback runs the caller's action first and then removes FormInputParam,
            // so the child form can read it for as long as it is open. The key is removed only
            // when this call set it.
            view.ShowForm(billShowPara, result =>
            {
                if (action != null)
                {
                    action(result);
                }
                //清除窗体会话参数
                if (inputParam != null)
                    view.Session.Remove("FormInputParam");
            });
        }

        /// <summary>
        /// Returns null when CustomParams is absent, the key is missing, or its value is null, so
        /// callers test one case only.
        /// </summary>
        private static string GetParam(BillShowParameter billShowPara, string key)
        {
            if (billShowPara.CustomParams == null) return null;
            if (billShowPara.CustomParams.ContainsKey(key) && billShowPara.CustomParams[key] != null)
            {
                return billShowPara.CustomParams[key];
            }
            return null;
        }

        #region 绑定分录数据实体
        public static void FillEntryDataEntity(IDynamicFormView view, string entryEntityKey, DynamicObjectCollection entryEntityData, bool bClearDataBeforeFill = true, Func<string, bool> isIgnoreField = null, Func<string, DynamicObject, object> getValueCallback = null)
        {
            // BeginIniti/EndIniti bracket the bulk SetValue calls, and the view is refreshed once
            // at the end. Row index starts at the current row count, in step with
            // CreateNewEntryRow, so it points at the new rows whether or not the entry was
            // cleared first.
            view.Model.BeginIniti();

            // The entry's field list drives the copy, so a source field with no matching entry
            // field is never set.
            var ee = view.BusinessInfo.GetEntryEntity(entryEntityKey);
            if (bClearDataBeforeFill)
            {
                // Clearing first makes the row count below zero, so the new rows start at index 0;
                // without clearing, an entry with 3 rows and 2 items fills rows 3 and 4.
                view.Model.DeleteEntryData(entryEntityKey);
            }
            var index = view.Model.GetEntryRowCount(entryEntityKey);
            foreach (var item in entryEntityData)
            {
                view.Model.CreateNewEntryRow(entryEntityKey);
                foreach (Field fld in ee.Fields)
                {
                    // The ignore predicate is wrapped so that a null isIgnoreField means no field
                    // is skipped.
                    SetEntityFieldValue(view, fld.Key, index, item, (s) => { return isIgnoreField == null ? false : isIgnoreField(s); }, getValueCallback);
                }
                index++;
            }

            view.Model.EndIniti();
            view.UpdateView(entryEntityKey);
        }

        private static void SetEntityFieldValue(this IDynamicFormView view, string fieldKey, int row, DynamicObject dataEntity, Func<string, bool> fieldIgnore, Func<string, DynamicObject, object> getValueCallback = null)
        {
            // An ignored field is neither read nor passed to the callback.
            if (fieldIgnore(fieldKey)) return;
            // The value is read from the source row through the field's DynamicProperty; when a
            // callback is given its result replaces that value, so the callback decides the final
            // value for every field that is not ignored.
            var value = GetEntityFieldValue<object>(view, fieldKey, dataEntity);
            if (getValueCallback != null)
            {
                value = getValueCallback(fieldKey, dataEntity);
            }
            // A key with no matching field in the bill's business info is skipped rather than set.
            var bizField = view.Model.BillBusinessInfo.GetField(fieldKey);
            if (bizField != null)
            {
                // Base-data fields skip empty values, so a blank or 0 id leaves the new row's
                // default in place instead of writing a 0 reference.
                if (bizField is BaseDataField && IsEmptyValue(value)) return;
                view.Model.SetValue(fieldKey, value, row);
            }
        }

        private static bool IsEmptyValue(object value)
        {
            // Compares by string form, so the integer 0, the long 0L and the string "0" all count
            // as empty, while "0.0" does not.
            return value == null || string.IsNullOrWhiteSpace(value.ToString()) || value.ToString() == "0";
        }

        /// <summary>
        /// 取动态对象值
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="fieldKey">标识</param>
        /// <param name="dataEntity">动态对象</param>
        private static T GetEntityFieldValue<T>(this IDynamicFormView view, string fieldKey, DynamicObject dataEntity)
        {
            var bizField = view.Model.BillBusinessInfo.GetField(fieldKey);
            // A field with no DynamicProperty yields default(T), which is null for object, so
            // SetEntityFieldValue then treats it as empty.
            if (bizField.DynamicProperty != null)
            {
                return bizField.DynamicProperty.GetValue<T>(dataEntity);
            }
            return default(T);
        }
        #endregion

        #region 获取主键Id封装
        /// <summary>
        /// 根据单据编码和表单Id去获取命中编码的单据的内码列表(多个对象)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="number"></param>
        public static List<long> GetMulBaseIds(Context ctx, string formId, string number, string pkField = "", string filter = "")
        {
            // A blank number returns an empty list without querying.
            var ids = new List<long>();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(number))
            {
                var queryParam = new QueryBuilderParemeter();
                queryParam.FormId = formId;
                // The key column defaults to FID; the same name is used to read each returned row.
                pkField = ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkField) ? "FID" : pkField;
                queryParam.SelectItems = SelectorItemInfo.CreateItems(pkField);
                // An extra filter is wrapped in parentheses and ANDed, so "A OR B" gives "
                // FNumber=@FNumber  AND (A OR B) " and cannot widen the number match.
                filter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter) ? "" : string.Format(" AND ({0}) ", filter);
                queryParam.FilterClauseWihtKey = string.Format(" FNumber=@FNumber {0} ", filter);
                var sqlParams = new List<SqlParam> { new SqlParam("@FNumber", KDDbType.String, number) };
                var dataObject = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryParam, sqlParams);
                foreach (var item in dataObject)
                {
                    // Several records can share one number, so the list can hold more than one id.
                    ids.Add(Convert.ToInt64(item[pkField]));
                }
            }
            return ids;
        }

        /// <summary>
        ///  根据单据编码数组和表单Id去获取命中编码的单据的内码数组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="numbers"></param>
        public static Dictionary<string, List<long>> GetMulBaseIds(Context ctx, string formId, List<string> numbers, string pkField = "", string filter = "")
        {
            var result = new Dictionary<string, List<long>>();
            // An empty number list returns an empty dictionary without querying.
            if (!numbers.IsEmpty())
            {
                var sqlParams = new List<SqlParam>();
                var queryParam = new QueryBuilderParemeter();
                queryParam.FormId = formId;
                pkField = ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkField) ? "FID" : pkField;
                // FNumber is selected alongside the key so each row can be grouped back under its
                // number.
                queryParam.SelectItems.Add(new SelectorItemInfo(pkField) { PropertyName = pkField });
                queryParam.SelectItems.Add(new SelectorItemInfo("FNumber") { PropertyName = "FNumber" });
                filter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter) ? "" : string.Format(" AND ({0}) ", filter);
                queryParam.FilterClauseWihtKey = string.Format(" 1=1 {0} ", filter);
                // The numbers are passed as one table-valued parameter and split by fn_StrSplit;
                // the join on SPB.FID keeps only rows whose FNumber is in the list, avoiding one
                // query per number.
                var join = new ExtJoinTableDescription()
                {
                    TableName = "TABLE(fn_StrSplit(@FIDS,',',2))",
                    TableNameAs = "SPB",
                    FieldName = "FID",
                    ScourceKey = "FNumber"
                };
                queryParam.ExtJoinTables.Add(join);
                sqlParams.Add(new SqlParam("@FIDS", KDDbType.udt_varchartable, numbers.ToArray()));
                var dataObject = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryParam, sqlParams);
                foreach (var item in dataObject)
                {
                    var number = Convert.ToString(item["FNumber"]);
                    var id = Convert.ToInt64(item[pkField]);
                    // Rows are grouped by number: rows A→1, A→2, B→3 give {A:[1,2], B:[3]}.
                    // Numbers with no match get no key at all, so callers must test ContainsKey.
                    if (result.Keys.Contains(number))
                    {
                        result[number].Add(id);
                    }
                    else
                    {
                        result.Add(number, new List<long>() { id });
                    }
                }
            }
            return result;
        }

        #endregion

        #region 许可控制
        public static void PreOpenForm(Context ctx, string formId, long count, bool isThrow = true, string operation = null)
        {
            // Logs the form id and then runs the record-count check with the given count; any
            // exception from the check reaches the caller.
            LoggerWithContext.Info(ctx, "PreOpenForm", formId);
            MFGLicenseVerifier.CheckFormRecordsCount(ctx, formId, count);
        }

        /// <summary>
        /// 插件在BeforeDoOperation中使用 V1(e,10)
        /// </summary>
        /// <param name="e"></param>
        /// <param name="count"></param>
        public static void V1(this IDynamicFormView view, BeforeDoOperationEventArgs e, long count, string id = null)
        {
            //插件在上层调用情况下没有传参数 用插件参数查找对应FORMID
            //插件在上层调用情况下传参数 则使用id等于父类调用者FORMID
            var invokeFormId = id == null ? e.Operation.View.UserParameterKey : id;
            //判断单据为离线版本还是标准会与版本
            string formIsOfflineForLoopApi = SFSOfflineServiceHelper.ValidateOffline(view.Context);

            // A blank offline result means the check applies to every form; otherwise it still
            // applies to views whose parameter key contains PRD_MO.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formIsOfflineForLoopApi) || e.Operation.View.UserParameterKey.Contains("PRD_MO"))
            {
                // Only the New and Draw operations are counted; other operations pass without a
                // check.
                switch (e.Operation.FormOperation.Operation)
                {
                    case "New":
                    case "Draw":
                        try
                        {
                            MFGLicenseVerifier.CheckFormRecordsCount(view.Context, invokeFormId, count);
                        }
                        catch (Exception)
                        {
                            // The operation is cancelled before the exception is rethrown, so the
                            // pending operation does not run even if a caller catches the
                            // exception.
                            e.Cancel = true;
                            throw;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// 插件在PreOpenForm中使用 V(e,10)
        /// </summary>
        /// <param name="e"></param>
        /// <param name="count"></param>
        public static void V(this IDynamicFormView view, PreOpenFormEventArgs e, long count, string id = null)
        {
            //插件在上层调用情况下没有传参数 用插件参数查找对应FORMID
            //插件在上层调用情况下传参数 则使用id等于父类调用者FORMID
            bool PRD_MOFlag = ObjectUtils.IsNullOrEmptyOrWhiteSpace(id) && e.OpenParameter.FormId.Equals("PRD_MO");
            // PRD_MOFlag is true only when the production order form is opened directly with no
            // caller id, which keeps it from being let through as a form opened by another form.
            var invokeFormId = id == null ? e.OpenParameter.FormId : id;
            try
            {
                 // A passing check ends the method and the form opens unchanged; the offline rules
                 // below apply only after a failure.
                 MFGLicenseVerifier.CheckFormRecordsCount(e.Context, invokeFormId, count);
            }
            catch(Exception)
            {
                //判断是否开启脱机版并且为脱机版单据
                bool isOfflineWithClothCheck = false;
                // A non-blank result is treated as the offline case, and that value is passed on
                // to OfflineCheckLicense; a blank result cancels and rethrows at the end.
                string formIsOfflineForLoopApi = SFSOfflineServiceHelper.ValidateOffline(e.Context);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(formIsOfflineForLoopApi))
                {
                    if (string.Equals("QM_InspectBill", invokeFormId))
                    {
                        // For the inspection bill, the offline license check alone decides whether
                        // the form passes.
                        isOfflineWithClothCheck = SFSOfflineServiceHelper.OfflineCheckLicense(e.Context, formIsOfflineForLoopApi, "QM", out _, out _);
                    }

                    //非直接打开的生产订单放行
                    if (invokeFormId.Contains("PRD_MO") && !PRD_MOFlag)
                    {
                        // A form id containing PRD_MO is allowed when a caller passed its own id,
                        // so the failed count check is ignored.
                        isOfflineWithClothCheck = true;
                    }

                    // A form that was not allowed is downgraded, not refused, unless it was opened
                    // to add a record.
                    if (!isOfflineWithClothCheck)
                    {
                        //改为查看模式
                        if (e.OpenParameter.Status == OperationStatus.EDIT || e.OpenParameter.Status == OperationStatus.VIEW)
                        {
                            // Edit and view opens become view-only, and the "ol" parameter marks
                            // the form as opened this way.
                            e.OpenParameter.Status = OperationStatus.VIEW;
                            //增加标识，供列表调用
                            e.OpenParameter.SetCustomParameter("ol", true);
                        }
                        //新增模式
                        else if (e.OpenParameter.Status == OperationStatus.ADDNEW)
                        {
                            // Add-new cannot be downgraded, so the open is cancelled and the
                            // exception rethrown; with any other status the exception is swallowed
                            // and the form opens unchanged.
                            e.Cancel = true;
                            throw;
                        }
                    }
                }
                else
                {
                    // With no offline result, a failed check always cancels the open and rethrows.
                    e.Cancel = true;
                    throw;
                }
            }
        }
        #endregion
    }
}
