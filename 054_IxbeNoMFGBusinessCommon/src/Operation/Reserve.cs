/*
 * Runs a manual "reserve" operation from either a bill list or a single bill and opens the
 * PLN_REVERSEVIEW form for the rows that pass validation. ExecuteOperation checks a sequence of
 * gates in a fixed order: the reserve system parameter, a function permission, a saved primary
 * key, and the operation's field-mapping parameters. It then runs business validation through
 * ExecuteValidation and decides with ReserveValidation whether any selected row can go ahead.
 * GetReserveViewOption collects the chosen head or entry rows, removes those whose key appears in
 * the validation errors, and passes the rest to ShowReserveView through the page session.
 * Validation errors are shown as messages that carry bill numbers when they can be loaded.
 */
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    public class Reserve : AbstractBillOperation
    {
        /// <summary>
        /// 单据状态字段标识
        /// </summary>
        private const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";

        public override IFormOperation GetNewInstance()
        {
            return new Reserve();
        }

        protected override bool ExecuteOperation()
        {
            // The MFG_PLNParam profile value IsEnableReserve is read with a default of 0, so a
            // missing setting counts as disabled and stops the operation here.
            object isEnableReserve = MFGServiceHelper.GetSystemProfile<int>(this.View.Context, 0, "MFG_PLNParam", "IsEnableReserve", 0);
            if (Convert.ToInt32(isEnableReserve) == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先启用预留服务!", "015065000013622",
                        SubSystemType.MFG, new object[0]), "");
                return false;
            }
            Context ctx = this.View.Context;
            // Checks the current user's function permission for the form that opened this view,
            // using the fixed permission item id passed as the third argument.
            var result = PermissionServiceHelper.FuncPermissionAuth(ctx, new BusinessObject()
            {
                Id = this.View.OpenParameter.FormId
            }, "9926a6de14fb4dc2a533c2fbc2a33cf8");
            if (!result.Passed)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“手工预留”权限！", "015065000003371",
                        SubSystemType.MFG, new object[0]),
                    this.View.OpenParameter.FormMetaData.Name));
                return false;
            }
            // Only a bill view is checked here: an unsaved bill has an empty string key or a
            // numeric key of 0 or less, and the operation stops without a message in either case.
            if (this.View is IBillView)
            {
                object primaryKey = OrmUtils.GetPrimaryKeyValue(this.View.Model.DataObject, true);
                if (primaryKey.GetType() == typeof(string))
                {
                    if (string.IsNullOrWhiteSpace(primaryKey.ToString()))
                    {
                        return false;
                    }
                }
                else if (Convert.ToInt64(primaryKey) <= 0)
                {
                    return false;
                }
            }
            #region 获取配方参数
            OperationParmListParameter parmListInfo = this.FormOperation.Parmeter as OperationParmListParameter;
            // At least one in-parameter field mapping is required; the mappings pair a reserve
            // field key (FieldKey) with the bill's own field (BillFieldKey).
            if (parmListInfo == null || parmListInfo.InParamFieldList == null || parmListInfo.InParamFieldList.Count < 1)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("预留操作未配置任何匹配字段，不能进行预留！", "015065000002551",
                    SubSystemType.MFG, new object[0]), "");
                return false;
            }
            if (this.View is IBillView && ObjectUtils.IsEmptyPrimaryKey(BillView.Model.DataObject))
            {
                return false;
            }
            // The bill field mapped to FMaterialId decides which entity the operation works on,
            // either the header or one entry, and that entity drives row collection and validation
            // below.
            string materialFieldKey = parmListInfo.InParamFieldList.Where(p => p.FieldKey.EqualsIgnoreCase("FMaterialId")).FirstOrDefault().BillFieldKey.ToString();
            Field materialField = this.View.BillBusinessInfo.GetField(materialFieldKey);
            // A null result means there was nothing to validate, for example a list with no
            // current row, so the operation ends silently.
            IOperationResult opResult = ExecuteValidation();
            if (opResult == null)
            {
                return false;
            }
            if (!ReserveValidation(materialField.Entity, opResult))
            {
                return false;
            }
            // Rows that failed validation are already removed in this option, so an empty
            // OperationBillInfo means no row is left to reserve and the view is not opened.
            ReserveViewOpenOption reserveViewOption = GetReserveViewOption(parmListInfo.InParamFieldList, opResult);
            if (reserveViewOption.OperationBillInfo.IsEmpty())
            {
                return false;
            }
            #endregion
            ShowReserveView(reserveViewOption);
            return true;
        }

        /// <summary>
        /// Builds the input for the reserve view. ReturnType and ReserveTypeFieldKey fall back to
        /// an empty string when their mappings are absent. OperationEntryKey is the key of the
        /// material field's entity.
        /// </summary>
        private ReserveViewOpenOption GetReserveViewOption(List<ParmValue> parmList, IOperationResult opResult)
        {
            ReserveViewOpenOption reserveViewOption = new ReserveViewOpenOption();
            string fMaterialId = string.Empty;
            reserveViewOption.OperationBillBusinessInfo = this.View.BillBusinessInfo;
            string returnType = parmList.Where(p => p.FieldKey.EqualsIgnoreCase("FReturnType")).FirstOrDefault()?.BillFieldKey ?? string.Empty;
            var reserveTypeFieldValues = parmList.Where(p => p.FieldKey.EqualsIgnoreCase("FReserveType")).ToList();
            if (!reserveTypeFieldValues.IsEmpty())
            {
                reserveViewOption.ReserveTypeFieldKey = reserveTypeFieldValues.FirstOrDefault().BillFieldKey;
            }
            else
            {
                reserveViewOption.ReserveTypeFieldKey = String.Empty;
            }
            fMaterialId = parmList.Where(p => p.FieldKey.EqualsIgnoreCase("FMaterialId")).FirstOrDefault().BillFieldKey;
            Field materialField = this.View.BillBusinessInfo.GetField(fMaterialId);
            reserveViewOption.OperationEntryKey = materialField.EntityKey;
            List<OriBillInfo> lstOpationBillInfo = GetOpationBillInfo(materialField.Entity);
            List<OriBillInfo> lstFailBillInfo = GetFailBillInfo(materialField.Entity, opResult);
            // Failed rows are matched to candidate rows by GetPkKey, ignoring case. For example,
            // if entries 101, 102 and 103 are selected and validation fails on 102, only 101 and
            // 103 are passed on.
            lstOpationBillInfo.RemoveAll(p => lstFailBillInfo.Any(c => c.GetPkKey().EqualsIgnoreCase(p.GetPkKey())));

            reserveViewOption.OperationBillInfo = lstOpationBillInfo;
            reserveViewOption.ReturnType = returnType;
            return reserveViewOption;
        }

        /// <summary>
        /// Turns the user's selection into OriBillInfo items holding form id, bill key and entry
        /// key. List rows carry their own keys. In a bill view, the header gives one item with an
        /// empty entry key, and an entry gives one item for each selected grid row.
        /// </summary>
        private List<OriBillInfo> GetOpationBillInfo(Entity opEntity)
        {
            List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
            if (View is IListView)
            {
                // In a list, each selected row is taken as it stands, whichever entity the
                // operation targets.
                foreach (var item in SelectedRows)
                {
                    OriBillInfo oriBillInfo = new
                        OriBillInfo(item.FormID, item.PrimaryKeyValue, item.EntryPrimaryKeyValue);
                    oriBillInfos.Add(oriBillInfo);
                }
            }
            else
            {
                string formId = this.View.BillBusinessInfo.GetForm().Id;
                IBillModel billModel = this.View.Model as IBillModel;
                string fBillPkId = billModel.GetPKValue().ToString();
                if (opEntity is HeadEntity)
                {
                    OriBillInfo headOriBillInfo = new OriBillInfo(formId, fBillPkId, string.Empty);
                    oriBillInfos.Add(headOriBillInfo);
                }
                else
                {
                    int[] selectedRowsIndex = View.GetControl<EntryGrid>(opEntity.Key).GetSelectedRows();
                    DynamicObjectCollection dataEntity = this.View.Model.GetEntityDataObject(opEntity);
                    foreach (var rowIndex in selectedRowsIndex)
                    {
                        // A negative index can be returned by the grid selection, and such an
                        // index is skipped because it does not point to a row in the entity
                        // collection.
                        if (rowIndex < 0)
                        {
                            continue;
                        }
                        DynamicObject entryData = dataEntity[rowIndex];
                        OriBillInfo entryOriBillInfo = new OriBillInfo(formId, fBillPkId, OrmUtils.GetPrimaryKeyValue(entryData, true).ToString());
                        oriBillInfos.Add(entryOriBillInfo);
                    }
                }

            }
            return oriBillInfos;
        }

        /// <summary>
        /// Converts validation errors into OriBillInfo keys in the same shape as
        /// GetOpationBillInfo, so the two lists can be matched in GetReserveViewOption. A
        /// successful result gives an empty list.
        /// </summary>
        private List<OriBillInfo> GetFailBillInfo(Entity opEntry, IOperationResult opResult)
        {
            List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
            if (opResult.IsSuccess)
            {
                return oriBillInfos;
            }
            string formId = this.View.BillBusinessInfo.GetForm().Id;
            if (opEntry is HeadEntity)
            {
                // For the header, each error maps directly to its bill key, with an empty entry
                // key.
                foreach (var item in opResult.ValidationErrors)
                {
                    OriBillInfo headOriBillInfo = new OriBillInfo(formId, item.BillPKID, string.Empty);
                    oriBillInfos.Add(headOriBillInfo);
                }
            }
            else if (View is IListView)
            {
                // Errors give only a bill key and a row index, so the failed bills are reloaded
                // with just FId and the entry's first field. That is enough to reach the entry
                // collection and read each entry's primary key.
                object[] primaryKeyValues = opResult.ValidationErrors.Select(p => p.BillPKID).Distinct().ToArray();
                List<string> fieldKeys = new List<string>();
                fieldKeys.Add("FId");
                fieldKeys.Add(opEntry.Fields.FirstOrDefault().Key);
                BusinessInfo subBusinessInfo = this.View.BillBusinessInfo.GetSubBusinessInfo(fieldKeys);
                DynamicObject[] dyObjects = BusinessDataServiceHelper.Load(View.Context, primaryKeyValues, subBusinessInfo.GetDynamicObjectType());
                // Loaded bills are keyed by their Id as a string, so they can be looked up by the
                // error's BillPKID.
                Dictionary<string, DynamicObject> dyObjectKeyValues = dyObjects.ToDictionary(p => p["Id"].ToString());
                foreach (var item in opResult.ValidationErrors)
                {
                    DynamicObject headDataEntity = dyObjectKeyValues[item.BillPKID];
                    DynamicObjectCollection entryDataEntity = headDataEntity[opEntry.EntryName] as DynamicObjectCollection;
                    if (entryDataEntity != null)
                    {
                        // The error's RowIndex is the position within that bill's entry
                        // collection, which gives the failing entry's key.
                        DynamicObject entryData = entryDataEntity[item.RowIndex];
                        if (entryData != null)
                        {
                            OriBillInfo entryOriBillInfo = new OriBillInfo(formId, item.BillPKID, OrmUtils.GetPrimaryKeyValue(entryData, true).ToString());
                            oriBillInfos.Add(entryOriBillInfo);
                        }
                    }
                }
            }
            else
            {
                // In a bill view, the error row index points directly into the entity data already
                // held in the model, so nothing is reloaded.
                DynamicObjectCollection dataEntity = this.View.Model.GetEntityDataObject(opEntry);
                foreach (var error in opResult.ValidationErrors)
                {
                    // An empty entity collection has no row to map, so the loop stops before
                    // indexing.
                    if (dataEntity.Count() <= 0)
                    {
                        break;
                    }
                    DynamicObject entryData = dataEntity[error.RowIndex];
                    OriBillInfo entryOriBillInfo = new OriBillInfo(formId, error.BillPKID, OrmUtils.GetPrimaryKeyValue(entryData, true).ToString());
                    oriBillInfos.Add(entryOriBillInfo);
                }
            }
            return oriBillInfos;
        }
        /// <summary>
        /// Filters list validation errors down to those on entries the user actually selected,
        /// matching each error's entry key against the selected rows' EntryPrimaryKeyValue. For the
        /// header, every error is returned as is.
        /// </summary>
        private List<ValidationErrorInfo> GetListMatchChooseErrInfo(IOperationResult result, Entity opEntry)
        {
            if (opEntry is HeadEntity)
            {
                return result.ValidationErrors;
            }
            List<ValidationErrorInfo> errInfoList = new List<ValidationErrorInfo>();
            object[] primaryKeyValues = result.ValidationErrors.Select(p => p.BillPKID).Distinct().ToArray();
            List<string> fieldKeys = new List<string>();
            fieldKeys.Add("FId");
            fieldKeys.Add(opEntry.Fields.FirstOrDefault().Key);
            BusinessInfo subBusinessInfo = this.View.BillBusinessInfo.GetSubBusinessInfo(fieldKeys);
            DynamicObject[] dyObjects = BusinessDataServiceHelper.Load(View.Context, primaryKeyValues, subBusinessInfo.GetDynamicObjectType());
            Dictionary<string, DynamicObject> dyObjectKeyValues = dyObjects.ToDictionary(p => p["Id"].ToString());
            // Selected rows are grouped by entry key only so they can be looked up by that key.
            // The group's contents are not used.
            Dictionary<string, IGrouping<string, ListSelectedRow>> dicRow = SelectedRows.GroupBy(p => p.EntryPrimaryKeyValue).ToDictionary(p => p.Key);
            foreach (var item in result.ValidationErrors)
            {
                DynamicObject headDataEntity = dyObjectKeyValues[item.BillPKID];
                DynamicObjectCollection entryDataEntity = headDataEntity[opEntry.EntryName] as DynamicObjectCollection;
                if (entryDataEntity != null)
                {
                    DynamicObject entryData = entryDataEntity[item.RowIndex];
                    if (entryData != null)
                    {
                        string entryPkValue = OrmUtils.GetPrimaryKeyValue(entryData, true).ToString();
                        if (dicRow.TryGetValue(entryPkValue, out IGrouping<string, ListSelectedRow> selectedRow))
                        {
                            errInfoList.Add(item);

                        }
                    }
                }
            }
            return errInfoList;
        }
        /// <summary>
        /// Opens PLN_REVERSEVIEW as a child of the current page, single-select. The reserve option
        /// is stored in the page session under FormInputParam before the form opens and is removed
        /// in the close callback, so it does not remain in the session afterwards.
        /// </summary>
        private void ShowReserveView(Object inputParam)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.ParentPageId = this.View.PageId;
            showParameter.MultiSelect = false;
            showParameter.FormId = "PLN_REVERSEVIEW";
            if (inputParam != null)
            {
                this.View.Session["FormInputParam"] = inputParam;
            }
            this.View.ShowForm(showParameter, (result) =>
            {
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }

            });
        }


        /// <summary>
        /// Returns true when the reservation may continue. In a list, a valid selection still
        /// reports the errors of its selected failed rows but proceeds, because those rows are
        /// removed later. In a bill view, BillValidation decides.
        /// </summary>
        private bool ReserveValidation(Entity opEntity, IOperationResult opResult)
        {
            bool hasFail = false;
            if (this.View is IListView)
            {
                hasFail = ListValidation(opEntity);
                #region 获取列表展现的失败行的错误信息
                // This branch runs when ListValidation succeeded, so messages are shown only for
                // selections that will go on to the reserve view.
                if (hasFail)
                {
                    List<ValidationErrorInfo> errorMessages = GetListMatchChooseErrInfo(opResult, opEntity);
                    ShowValidationMessage(errorMessages);
                }
                #endregion
            }
            else
            {
                hasFail = BillValidation(opEntity, opResult);
            }
            return hasFail;
        }

        /// <summary>
        /// Rejects an empty selection. For entry-level operations, it also rejects a list whose
        /// selected rows come from a different entry than the one the material field lives on.
        /// </summary>
        private bool ListValidation(Entity opEntity)
        {
            if (this.SelectedRows.Count <= 0)
            {
                this.View.ShowMessage(
                        ResManager.LoadKDString("请选择需进行预留操作的数据行!", "015065000002552", SubSystemType.MFG, new object[0]));
                return false;
            }

            // Only the first selected row's EntryEntityKey is compared, on the basis that all
            // selected list rows share one entry.
            if (opEntity is EntryEntity
                && !opEntity.Key.EqualsIgnoreCase(this.SelectedRows.FirstOrDefault().EntryEntityKey))
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("预留操作是针对{0}表体的数据行，请在过滤界面中勾上{0}表体", "015065000003372",
                    SubSystemType.MFG, new object[0]), opEntity.Name));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when at least one selected row can still be reserved. For the header, any
        /// error stops the operation and every error is shown.
        /// </summary>
        private bool BillValidation(Entity opEntity, IOperationResult opResult)
        {
            if (opResult.IsSuccess)
            {
                return true;
            }
            if (opEntity is HeadEntity)
            {
                if (!opResult.IsSuccess)
                {
                    ShowOperateValidationResult(opResult);
                    return false;
                }
            }
            else
            {
                List<ValidationErrorInfo> errorInfos = new List<ValidationErrorInfo>();
                int[] selectedRowsIndex = View.GetControl<EntryGrid>(opEntity.Key).GetSelectedRows();
                foreach (var item in opResult.ValidationErrors)
                {
                    // Only errors on the rows selected in the grid count; errors on other rows are
                    // ignored.
                    if (selectedRowsIndex.Contains(item.RowIndex))
                    {
                        errorInfos.Add(item);
                    }
                }
                // Stops only when every selected row failed. Example: with rows 0, 2 and 5
                // selected and errors on rows 2 and 5, the counts are 2 and 3, so the errors are
                // shown and the operation continues with row 0. With no row selected, both counts
                // are 0, so it returns false, and the empty error list shows no message.
                if (errorInfos.Select(p => p.RowIndex).Distinct().Count() == selectedRowsIndex.Length)
                {
                    ShowValidationMessage(errorInfos);
                    return false;
                }
                ShowValidationMessage(errorInfos);

            }
            return true;
        }

        /// <summary>
        /// Runs the platform's business validation for this operation at the UnAudit timing point.
        /// In a list it validates the keys of the rows that can be dealt with. In a bill it
        /// validates the current bill key. Any other view, or a list with no current row, returns
        /// null.
        /// </summary>
        private IOperationResult ExecuteValidation()
        {
            if (View is IListView)
            {
                if (((IListView)View).CurrentSelectedRowInfo != null)
                {
                    IListView listView = View as IListView;
                    ListSelectedRowCollection rows = listView.CanDealWithRows;
                    // PassIds is filled from the list rows only when it is still null, so keys
                    // already set are kept.
                    if (PassIds == null)
                    {
                        PassIds = rows.GetPrimaryKeyValues();
                    }

                    return BusinessDataServiceHelper.Validate(listView.Context, listView.BillBusinessInfo, PassIds,
                        FormOperation.Operation, Enum_TimingPoint.UnAudit);
                }
                else
                {
                    return null;
                }
            }
            else if (View is IBillView)
            {
                IBillView billView = View as IBillView;
                object pk = billView.Model.GetPKValue();
                return BusinessDataServiceHelper.Validate(billView.Context, billView.BillBusinessInfo, new object[] { pk },
                        FormOperation.Operation, Enum_TimingPoint.UnAudit);
            }
            return null;
        }
        /// <summary>
        /// 显示操作校验结果
        /// </summary>
        /// <param name="result"></param>
        public void ShowOperateValidationResult(IOperationResult result)
        {
            // Shows nothing for a null result or one without validation errors.
            if (result == null)
            {
                return;
            }
            if (result.ValidationErrors.Count != 0)
            {
                ShowValidationMessage(result.ValidationErrors);
            }
        }

        /// <summary>
        /// 显示校验信息
        /// </summary>
        /// <param name="errInfo">真实错误</param>
        public void ShowValidationMessage(List<ValidationErrorInfo> errInfo)
        {
            // Builds one message line per error, prefixing the bill number when one was found for
            // the error's bill key. All lines are shown together in a single message box.
            if (errInfo.IsEmpty())
            {
                return;
            }

            StringBuilder strMaessage = new StringBuilder();
            List<object> lstPkIds = new List<object>(errInfo.Select(p => p.BillPKID));
            Dictionary<string, string> dicBillNo = GetBillNoDic(lstPkIds);

            foreach (var ruleInfo in errInfo)
            {
                string billNo = string.Empty;

                // A key missing from the dictionary leaves billNo null, which falls through to the
                // plain message line.
                dicBillNo.TryGetValue(ruleInfo.BillPKID, out billNo);
                if (!string.IsNullOrWhiteSpace(billNo))
                {
                    strMaessage.AppendLine(string.Format(ResManager.LoadKDString("单据编号:{0},", "015065000003370",
                        SubSystemType.MFG, new object[0]), billNo) + ruleInfo.Message);
                }
                else
                {
                    strMaessage.AppendLine(ruleInfo.Message);
                }

            }

            this.View.ShowMessage(strMaessage.ToString());
        }

        /// <summary>
        /// 获取单据编号字段集合
        /// </summary>
        /// <param name="lstPkId"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBillNoDic(List<object> lstPkId)
        {
            Dictionary<string, string> billNoDic = new Dictionary<string, string>();
            if (lstPkId.IsEmpty())
            {
                return billNoDic;
            }

            Field billNoField = this.View.BillBusinessInfo.GetBillNoField();
            if (billNoField == null)
            {
                return billNoDic;
            }

            // 查询数据
            DynamicObject[] objs = BusinessDataServiceHelper.LoadFromCache(this.View.Context,
                lstPkId.Distinct().ToArray(),
                this.View.BillBusinessInfo.GetDynamicObjectType());
            foreach (var dataEntity in objs)
            {
                // Indexing by key overwrites rather than throws, so a repeated Id keeps its last
                // value.
                billNoDic[dataEntity["Id"].ToString()] = dataEntity[billNoField.PropertyName].ToString();
            }
            return billNoDic;

        }
    }
}
