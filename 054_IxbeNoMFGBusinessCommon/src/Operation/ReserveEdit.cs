/*
 * Opens the reserve-edit form "PLN_RESERVEEDIT" for the rows a user picked in a bill view or a
 * list view, but only after a chain of guards passes. ExecuteOperation checks, in order, the
 * IsEnableReserve system parameter, a function permission on the current form, a saved primary
 * key, and at least one field mapping in the operation parameter. It then finds the entity that
 * holds the bill field mapped to FMaterialId, runs the operation's validators through
 * ExecuteValidation, and lets ReserveValidation decide whether to go on. GetReserveViewOption
 * collects the chosen rows with GetOpationBillInfo and subtracts the rows GetFailBillInfo reports
 * as failed. ShowReserveView hands that option to the child form through the view session and
 * removes it again when the form closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 预留修改操作
    /// </summary>
    public class ReserveEdit : AbstractBillOperation
    {
        private const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";

        /// <summary>
        /// 获取操作插件的实例
        /// </summary>
        /// <returns>操作插件的实例</returns>
        public override IFormOperation GetNewInstance()
        {
            // Each call yields a new ReserveEdit, so values held on the instance during one run
            // are not shared with this one.
            return new ReserveEdit();
        }

        /// <summary>
        /// 执行预留修改操作
        /// </summary>
        /// <returns>是否成功</returns>
        protected override bool ExecuteOperation()
        {
            // 判断是否启用预留服务
            object systemProfile = MFGServiceHelper.GetSystemProfile<int>(base.View.Context, 0L, "MFG_PLNParam", "IsEnableReserve", 0);
            // The profile is read with a default of 0, so an unset parameter counts as disabled.
            // Any nonzero value lets the operation continue.
            if (Convert.ToInt32(systemProfile) == 0)
            {
                base.View.ShowErrMessage(ResManager.LoadKDString("请先启用预留服务!", "015065000013622", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return false;
            }
            // 检查是否有预留修改权限
            Context context = base.View.Context;
            BusinessObject businessModelObject = new BusinessObject();
            ((BaseStringItem)businessModelObject).Id = base.View.OpenParameter.FormId;
            // The business object's Id is the form id of the opened view, so the function
            // permission is checked against that form. The permission item is passed as a fixed id
            // string.
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, businessModelObject, "9926a6de14fb4dc2a533c2fbc2a33cf8");
            if (!permissionAuthResult.Passed)
            {
                base.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“预留修改”权限！", "015065000003373", SubSystemType.MFG, new object[0]), base.View.OpenParameter.FormMetaData.Name), MessageBoxType.Notice);
                return false;
            }
            // 检查主键
            if (base.View is IBillView)
            {
                // This applies only to bill views. The key may be a string or a number. An empty
                // or whitespace string, or a number of 0 or less, stops the operation without a
                // message. For example, a new unsaved bill whose key is 0 returns false here.
                object primaryKeyValue = OrmUtils.GetPrimaryKeyValue(base.View.Model.DataObject, true);
                if (primaryKeyValue.GetType() == typeof(string))
                {
                    if (string.IsNullOrWhiteSpace(primaryKeyValue.ToString()))
                    {
                        return false;
                    }
                }
                else if (Convert.ToInt64(primaryKeyValue) <= 0L)
                {
                    return false;
                }
            }
            OperationParmListParameter operationParmListParameter = (OperationParmListParameter)base.FormOperation.Parmeter;
            // InParamFieldList maps reserve-side field keys (FieldKey) to bill fields
            // (BillFieldKey). Later steps look up FMaterialId, FReserveType and FReturnType in it,
            // so an empty list is rejected with a warning.
            if (operationParmListParameter == null || operationParmListParameter.InParamFieldList == null || operationParmListParameter.InParamFieldList.Count < 1)
            {
                base.View.ShowWarnningMessage(ResManager.LoadKDString("预留操作未配置任何匹配字段，不能进行预留修改！", "015065000003374", SubSystemType.MFG, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                return false;
            }
            // This is a second empty-key check through ObjectUtils on the bill's data object. Like
            // the check above, it fails silently.
            if (base.View is IBillView && ObjectUtils.IsEmptyPrimaryKey(base.BillView.Model.DataObject))
            {
                return false;
            }
            // 获取物料字段绑定的key
            string billFieldKey = operationParmListParameter.InParamFieldList.Where((ParmValue p) => StringUtils.EqualsIgnoreCase(p.FieldKey, "FMaterialId")).FirstOrDefault().BillFieldKey.ToString();
            // The entity that owns the bill field bound to FMaterialId decides whether the
            // operation works on the header or on one entry. That entity is passed to every later
            // step.
            Field field = base.View.BillBusinessInfo.GetField(billFieldKey);
            // 校验
            IOperationResult operationResult = ExecuteValidation();
            // ExecuteValidation returns null when a list view has no current selection, or when
            // the view is neither a list nor a bill. Either case stops the operation silently.
            if (operationResult == null)
            {
                return false;
            }
            // ReserveValidation shows its own messages. A false result means nothing is opened.
            if (!ReserveValidation(field.Entity, operationResult))
            {
                return false;
            }
            // 获取列表显示配置信息
            ReserveViewOpenOption reserveViewOption = GetReserveViewOption(operationParmListParameter.InParamFieldList, operationResult);
            // The option holds no rows when every chosen row was also reported as failed. In that
            // case the form is not opened.
            if (ListUtils.IsEmpty(reserveViewOption.OperationBillInfo))
            {
                return false;
            }
            // 打开预留列表
            ShowReserveView(reserveViewOption);
            return true;
        }

        /// <summary>
        /// 构造预留选项参数
        /// </summary>
        /// <param name="parmList"></param>
        /// <param name="opResult"></param>
        /// <returns></returns>
        private ReserveViewOpenOption GetReserveViewOption(List<ParmValue> parmList, IOperationResult opResult)
        {
            // Builds the option passed to the reserve form from the parameter mappings, the
            // current business info, and the chosen rows minus the failed ones.
            ReserveViewOpenOption reserveViewOpenOption = new ReserveViewOpenOption();
            string billFieldKey = string.Empty;
            reserveViewOpenOption.OperationBillBusinessInfo = base.View.BillBusinessInfo;
            // 预留类型
            string returnTypeFieldKey = parmList.Where((ParmValue p) => StringUtils.EqualsIgnoreCase(p.FieldKey, "FReturnType")).FirstOrDefault()?.BillFieldKey ?? string.Empty;
            // FReserveType and FReturnType (read just above) are optional mappings. A missing one
            // yields an empty string. When several mappings match, only the first one's
            // BillFieldKey is used.
            List<ParmValue> list = parmList.Where((ParmValue p) => StringUtils.EqualsIgnoreCase(p.FieldKey, "FReserveType")).ToList();
            if (!ListUtils.IsEmpty(list))
            {
                reserveViewOpenOption.ReserveTypeFieldKey = list.FirstOrDefault().BillFieldKey;
            }
            else
            {
                reserveViewOpenOption.ReserveTypeFieldKey = string.Empty;
            }
            // 获取物料字段绑定的key
            billFieldKey = parmList.Where((ParmValue p) => StringUtils.EqualsIgnoreCase(p.FieldKey, "FMaterialId")).FirstOrDefault().BillFieldKey;
            Field field = base.View.BillBusinessInfo.GetField(billFieldKey);
            // OperationEntryKey tells the reserve form whether the row ids below refer to header
            // rows or to rows of one entry.
            reserveViewOpenOption.OperationEntryKey = field.EntityKey;
            // 获取当前待预留修改数据
            List<OriBillInfo> opationBillInfo = GetOpationBillInfo(field.Entity);
            // 获取校验不通过数据
            List<OriBillInfo> failBillInfo = GetFailBillInfo(field.Entity, opResult);
            // 本次不需要预留的数据
            opationBillInfo.RemoveAll((OriBillInfo p) => failBillInfo.Any((OriBillInfo c) => StringUtils.EqualsIgnoreCase(c.GetPkKey(), p.GetPkKey())));
            // 构建参数
            reserveViewOpenOption.OperationBillInfo = opationBillInfo;
            // By this point the row list keeps only rows whose GetPkKey matches no failed row,
            // compared case-insensitively. For example, chosen entry rows 11, 12 and 13, with 12
            // failing, leave 11 and 13.
            reserveViewOpenOption.ReturnType = returnTypeFieldKey;
            return reserveViewOpenOption;
        }

        /// <summary>
        /// 获取本次预留修改的单据或单据体行信息
        /// </summary>
        /// <param name="opEntity">进行预留操作的对象</param>
        /// <returns>本次预留修改涉及的源单据数据</returns>
        private List<OriBillInfo> GetOpationBillInfo(Entity opEntity)
        {
            // In a list view, the rows come from the list selection. In a bill view, they come
            // from the open bill: either one header row, or the selected grid rows of the entry.
            List<OriBillInfo> result = new List<OriBillInfo>();
            // 列表选中行
            if (base.View is IListView)
            {
                foreach (ListSelectedRow current in this.SelectedRows)
                {
                    // Each list row carries its form id, bill key and entry key. For a header
                    // operation the entry key is whatever the selection holds.
                    OriBillInfo item = new OriBillInfo(current.FormID, current.PrimaryKeyValue, current.EntryPrimaryKeyValue);
                    result.Add(item);
                }
            }
            else
            {
                // 单据界面
                string formId = base.View.BillBusinessInfo.GetForm().Id;
                IBillModel dataModel = base.View.Model as IBillModel;
                string pkValue = dataModel.GetPKValue().ToString();
                // A header operation produces exactly one row, using the bill key and an empty
                // entry key.
                if (opEntity is HeadEntity)
                {
                    // 头表
                    OriBillInfo headRow = new OriBillInfo(formId, pkValue, string.Empty);
                    result.Add(headRow);
                }
                else
                {
                    // 表体
                    int[] selectedRows2 = base.View.GetControl<EntryGrid>(opEntity.Key).GetSelectedRows();
                    // The grid returns row indexes into the entity's data collection. Negative
                    // indexes are skipped below, and each kept index is turned into that row's
                    // primary key.
                    DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(opEntity);
                    int[] array = selectedRows2;
                    for (int i = 0; i < array.Length; i++)
                    {
                        int rowIndex = array[i];
                        if (rowIndex >= 0)
                        {
                            DynamicObject dynamicObject = entityDataObject[rowIndex];
                            OriBillInfo entryRow = new OriBillInfo(formId, pkValue, (OrmUtils.GetPrimaryKeyValue(dynamicObject, true)).ToString());
                            result.Add(entryRow);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取在预留修改过程中符合预留条件但没有通过校验的数据
        /// </summary>
        /// <param name="opEntry">选中的实体对象</param>
        /// <param name="opResult">操作结果</param>
        /// <returns>校验未通过的数据</returns>
        private List<OriBillInfo> GetFailBillInfo(Entity opEntry, IOperationResult opResult)
        {
            // Maps validation errors back to row identities shaped like the ones
            // GetOpationBillInfo builds, so the caller can remove them. A successful result gives
            // an empty list.
            List<OriBillInfo> list = new List<OriBillInfo>();
            // 校验通过，表示所有数据都可以预留
            if (opResult.IsSuccess)
            {
                return list;
            }
            string id = base.View.BillBusinessInfo.GetForm().Id;
            if (opEntry is HeadEntity)
            {
                // For a header operation, each error adds its bill with an empty entry key. A bill
                // with several errors is added several times, which is harmless because the caller
                // only tests membership.
                foreach (ValidationErrorInfo current in opResult.ValidationErrors)
                {
                    OriBillInfo item = new OriBillInfo(id, current.BillPKID, string.Empty);
                    list.Add(item);
                }
            }
            else if (base.View is IListView)
            {
                // In a list view, the entry rows are not in memory. The distinct failing bills are
                // therefore loaded with a reduced business info of "FId" plus the entry's first
                // field, which is enough to reach each entry row and its primary key.
                object[] array = (from p in opResult.ValidationErrors
                                 select p.BillPKID).Distinct().ToArray<object>();
                // 列表界面表体需要根据单据内码获取表体行内码
                List<string> selectFieldKeys = new List<string>
                {
                    "FId",
                    opEntry.Fields.FirstOrDefault().Key
                };
                BusinessInfo subBusinessInfo = base.View.BillBusinessInfo.GetSubBusinessInfo(selectFieldKeys);
                DynamicObject[] failBills = BusinessDataServiceHelper.Load(base.View.Context, array, subBusinessInfo.GetDynamicObjectType());
                // Loaded bills are keyed by their Id as a string, so they can be looked up by each
                // error's BillPKID.
                Dictionary<string, DynamicObject> dictionary = failBills.ToDictionary((DynamicObject p) => (p["Id"]).ToString());
                foreach (ValidationErrorInfo listError in opResult.ValidationErrors)
                {
                    DynamicObject dynamicObject = dictionary[listError.BillPKID];
                    DynamicObjectCollection dynamicObjectCollection = dynamicObject[opEntry.EntryName] as DynamicObjectCollection;
                    if (dynamicObjectCollection != null)
                    {
                        // RowIndex is read as a position in the loaded bill's entry collection.
                        // The row found there supplies the entry primary key.
                        DynamicObject failEntryRow = dynamicObjectCollection[listError.RowIndex];
                        if (failEntryRow != null)
                        {
                            OriBillInfo failEntryInfo = new OriBillInfo(id, listError.BillPKID, (OrmUtils.GetPrimaryKeyValue(failEntryRow, true)).ToString());
                            list.Add(failEntryInfo);
                        }
                    }
                }
            }
            else
            {
                // In a bill view, RowIndex indexes directly into the open bill's entity data, so
                // nothing is loaded.
                DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(opEntry);
                foreach (ValidationErrorInfo billError in opResult.ValidationErrors)
                {
                    DynamicObject billFailEntryRow = entityDataObject[billError.RowIndex];
                    OriBillInfo billFailInfo = new OriBillInfo(id, billError.BillPKID, (OrmUtils.GetPrimaryKeyValue(billFailEntryRow, true)).ToString());
                    list.Add(billFailInfo);
                }
            }
            return list;
        }
        
        /// <summary>
        /// 选中数据中符合校验条件，但是校验未通过的数据
        /// </summary>
        /// <param name="result">操作结果</param>
        /// <param name="opEntry">进行预留操作的单据体</param>
        /// <returns>符合校验条件，但是校验未通过的数据</returns>
        private List<ValidationErrorInfo> GetListMatchChooseErrInfo(IOperationResult result, Entity opEntry)
        {
            // Used only on the list path. It keeps the errors whose entry row the user actually
            // selected. For a header operation, or when there are no errors, all errors are
            // returned unchanged.
            if (opEntry is HeadEntity || ListUtils.IsEmpty(result.ValidationErrors))
            {
                return result.ValidationErrors;
            }
            List<ValidationErrorInfo> list = new List<ValidationErrorInfo>();
            object[] array = (from p in result.ValidationErrors
                             select p.BillPKID).Distinct().ToArray<object>();
            // 列表界面表体需要根据单据内码获取表体行内码
            List<string> selectFieldKeys = new List<string>
            {
                "FId",
                opEntry.Fields.FirstOrDefault().Key
            };
            BusinessInfo subBusinessInfo = base.View.BillBusinessInfo.GetSubBusinessInfo(selectFieldKeys);
            DynamicObject[] errorBills = BusinessDataServiceHelper.Load(base.View.Context, array, subBusinessInfo.GetDynamicObjectType());
            Dictionary<string, DynamicObject> dictionary = errorBills.ToDictionary((DynamicObject p) => (p["Id"]).ToString());
            // 根据表体内码进行分组
            Dictionary<string, IGrouping<string, ListSelectedRow>> selectedByEntryId = this.SelectedRows.GroupBy((ListSelectedRow p) => p.EntryPrimaryKeyValue).ToDictionary((IGrouping<string, ListSelectedRow> p) => p.Key);
            // Selected list rows are grouped by entry key so that each error's entry row can be
            // matched by key. For example, if a bill has rows A and B, the user selected only A,
            // and B fails, then B's error is dropped.
            foreach (ValidationErrorInfo current in result.ValidationErrors)
            {
                // 获取表体行信息
                DynamicObject dynamicObject = dictionary[current.BillPKID];
                DynamicObjectCollection dynamicObjectCollection = dynamicObject[opEntry.EntryName] as DynamicObjectCollection;
                if (dynamicObjectCollection != null)
                {
                    DynamicObject errorEntryRow = dynamicObjectCollection[current.RowIndex];
                    if (errorEntryRow != null)
                    {
                        string pkKey = (OrmUtils.GetPrimaryKeyValue(errorEntryRow, true)).ToString();
                        IGrouping<string, ListSelectedRow> selectedGroup;
                        if (selectedByEntryId.TryGetValue(pkKey, out selectedGroup))
                        {
                            list.Add(current);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 显示预留列表
        /// </summary>
        private void ShowReserveView(object inputParam)
        {
            // A single-select form is opened as a child of the current page.
            DynamicFormShowParameter parameter = new DynamicFormShowParameter
            {
                ParentPageId = this.View.PageId,
                MultiSelect = false,
                FormId = "PLN_RESERVEEDIT"
            };
            // 构建入参
            if (inputParam != null)
            {
                // The option is stored in the view session under "FormInputParam" before the form
                // opens. The close callback removes it, so it does not linger after this form
                // closes.
                this.View.Session["FormInputParam"] = inputParam;
            }
            this.View.ShowForm(parameter, delegate (FormResult result)
            {
                // 移除入参
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }
        
        /// <summary>
        /// 预留校验
        /// </summary>
        /// <returns>true:校验通过，false:校验不通过</returns>
        private bool ReserveValidation(Entity opEntity, IOperationResult opResult)
        {
            // The list and bill paths differ. The list path blocks only on selection problems and
            // merely reports errors on selected rows. The bill path can block when validation
            // fails.
            bool result = false;
            // 列表界面
            if (base.View is IListView)
            {
                result = ListValidation(opEntity);
                if (result)
                {
                    List<ValidationErrorInfo> errInfo = GetListMatchChooseErrInfo(opResult, opEntity);
                    // Errors on selected rows are shown, but the operation continues. Those rows
                    // are later removed in GetReserveViewOption.
                    ShowValidationMessage(errInfo);
                }
            }
            else
            {
                // 选中的单据需要全部校验通过
                result = BillValidation(opEntity, opResult);
            }
            return result;
        }
        
        /// <summary>
        /// 列表界面校验
        /// </summary>
        /// <param name="opEntity">预留操作所在的单据体</param>
        /// <returns>true:校验通过，需要继续执行校验，false:校验失败，终止预留修改操作</returns>
        private bool ListValidation(Entity opEntity)
        {
            // 当前选中行
            if (base.SelectedRows.Count <= 0)
            {
                // An empty list selection stops the operation with a notice.
                base.View.ShowMessage(ResManager.LoadKDString("请选择需进行预留修改操作的数据行!", "015065000003375", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return false;
            }
            // 操作配置在表体
            if (opEntity is EntryEntity && !StringUtils.EqualsIgnoreCase(opEntity.Key, base.SelectedRows.FirstOrDefault().EntryEntityKey))
            {
                // For an entry operation, the first selected row must come from that same entry.
                // The list must therefore be showing that entry's rows, and the notice asks the
                // user to tick it in the filter.
                base.View.ShowMessage(string.Format(ResManager.LoadKDString("预留修改是针对{0}表体的数据行，请在过滤界面中勾上{0}表体", "015065000003376", SubSystemType.MFG, new object[0]), opEntity.Name), MessageBoxType.Notice);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 单据界面校验
        /// </summary>
        /// <param name="opEntity">预留操作所在的单据体</param>
        /// <returns>true:校验通过，需要继续执行校验，false:校验失败，终止预留修改操作</returns>
        private bool BillValidation(Entity opEntity, IOperationResult opResult)
        {
            // 校验成功
            if (opResult.IsSuccess)
            {
                // Blocks in two cases: any header-level failure, or failure of every selected
                // entry row. Partial entry failures are reported and the operation continues.
                return true;
            }
            // 选中的单据需要全部校验成功
            if (opEntity is HeadEntity)
            {
                // For a header operation the bill is a single unit, so any error blocks the whole
                // operation and is shown.
                if (!opResult.IsSuccess)
                {
                    ShowOperateValidationResult(opResult);
                    return false;
                }
            }
            else
            {
                // 查找选中的行是否有校验未通过的
                List<ValidationErrorInfo> list = new List<ValidationErrorInfo>();
                // Only errors whose RowIndex is among the grid's selected rows are collected.
                int[] selectedRows = base.View.GetControl<EntryGrid>(opEntity.Key).GetSelectedRows();
                foreach (ValidationErrorInfo selectedRowError in opResult.ValidationErrors)
                {
                    if (((IEnumerable<int>)selectedRows).Contains(selectedRowError.RowIndex))
                    {
                        list.Add(selectedRowError);
                    }
                }
                // Blocks when the number of distinct failing selected rows equals the number of
                // selected rows. For example, with 3 rows selected and errors on rows 1, 1 and 2,
                // there are 2 distinct rows, which is not 3, so the operation continues after
                // showing the messages.
                if (list.Select((ValidationErrorInfo p) => p.RowIndex).Distinct().Count() == selectedRows.Length)
                {
                    ShowValidationMessage(list);
                    return false;
                }
                ShowValidationMessage(list);
            }
            return true;
        }
        
        /// <summary>
        /// 执行操作校验
        /// </summary>
        /// <returns>操作状态信息</returns>
        private IOperationResult ExecuteValidation()
        {
            // 待操作单据集
            if (base.View is IListView)
            {
                // The list path needs a current selection. It validates the primary keys of
                // CanDealWithRows, and if PassIds is already set, those ids are reused instead.
                if (((IListView)this.View).CurrentSelectedRowInfo != null)
                {
                    IListView listView = this.View as IListView;
                    ListSelectedRowCollection canDealWithRows = listView.CanDealWithRows;
                    object[] passIds;
                    if ((passIds = PassIds) == null)
                    {
                        // Stores the computed ids in PassIds, so they are reused if this runs
                        // again on the same instance.
                        passIds = (PassIds = canDealWithRows.GetPrimaryKeyValues());
                    }
                    // 校验
                    return BusinessDataServiceHelper.Validate(listView.Context, listView.BillBusinessInfo, passIds, base.FormOperation.Operation, Enum_TimingPoint.OperateValidate, null);
                }
            }
            else if (base.View is IBillView)
            {
                IBillView billView = this.View as IBillView;
                // A bill view validates only the open bill's key, at the OperateValidate timing
                // point.
                object pKValue = billView.Model.GetPKValue();
                // 校验
                return BusinessDataServiceHelper.Validate(billView.Context, billView.BillBusinessInfo, new object[]
                {
                    pKValue
                }, base.FormOperation.Operation, Enum_TimingPoint.OperateValidate, null);
            }
            // Reached for a list view with no current selection, or for any other view type.
            // ExecuteOperation treats this as a silent stop.
            return null;
        }

        /// <summary>
        /// 显示操作校验信息
        /// </summary>
        /// <param name="result">操作校验结果</param>
        /// <remarks>
        /// 如果ValidationErrors中的数据行不符合需求，可以不使用本方法
        /// </remarks>
        public void ShowOperateValidationResult(IOperationResult result)
        {
            // A null result shows nothing, and so does a result with no validation errors.
            if (result == null)
            {
                return;
            }
            if (result.ValidationErrors.Count != 0)
            {
                // 显示校验失败信息
                ShowValidationMessage(result.ValidationErrors);
            }
        }

        /// <summary>
        /// Shows one notice that lists each error on its own line. The line is prefixed with the
        /// bill number when one can be found.
        /// </summary>
        public void ShowValidationMessage(List<ValidationErrorInfo> errInfo)
        {
            if (ListUtils.IsEmpty(errInfo))
            {
                return;
            }
            StringBuilder stringBuilder = new StringBuilder();
            // All errors' bill keys are gathered so that bill numbers can be fetched in one load.
            // Duplicates are removed inside GetBillNoDic.
            List<object> lstPkId = errInfo.Select((ValidationErrorInfo p) => (object)p.BillPKID).ToList();
            Dictionary<string, string> billNoDic = GetBillNoDic(lstPkId);
            foreach (ValidationErrorInfo current in errInfo)
            {
                string value = string.Empty;
                // When the key is not in the dictionary, TryGetValue sets value to null, so the
                // line falls back to the bare message.
                billNoDic.TryGetValue(current.BillPKID, out value);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    stringBuilder.AppendLine(string.Format(ResManager.LoadKDString("单据编号:{0},", "015065000003370", SubSystemType.MFG, new object[0]), value) + current.Message);
                }
                else
                {
                    stringBuilder.AppendLine(current.Message);
                }
            }
            this.View.ShowMessage(stringBuilder.ToString(), MessageBoxType.Notice);
        }

        /// <summary>
        /// 通过从缓存加载业务数据获取单据编号
        /// </summary>
        /// <param name="lstPkId"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBillNoDic(List<object> lstPkId)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (ListUtils.IsEmpty(lstPkId))
            {
                return result;
            }
            // Without a bill-number field there is nothing to look up, so an empty dictionary is
            // returned and messages appear without numbers.
            Field billNoField = base.View.BillBusinessInfo.GetBillNoField();
            if (billNoField == null)
            {
                return result;
            }
            // Bills are loaded from the cache with the full object type. Each is keyed by its Id
            // as a string, so the keys match the error BillPKID strings.
            DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(base.View.Context, lstPkId.Distinct().ToArray<object>(), base.View.BillBusinessInfo.GetDynamicObjectType());
            for (int i = 0; i < array.Length; i++)
            {
                DynamicObject dynamicObject = array[i];
                result[(dynamicObject["Id"]).ToString()] = (dynamicObject[billNoField.PropertyName]).ToString();
            }
            return result;
        }
    }
}
