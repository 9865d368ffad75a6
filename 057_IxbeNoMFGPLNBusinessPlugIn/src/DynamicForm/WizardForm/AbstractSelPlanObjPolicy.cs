/*
 * Drives a pick-from-list step for plan objects. Execute asks the subclass for a list parameter,
 * ANDs the user's data-rule filter onto it and opens the list. In the callback it loads the chosen
 * bills with the subclass's BusinessInfo, passes them and the picked rows to OnSelCompleted, then
 * runs the AfterSelectBill form operation and the extension-field mapping. FillDataByOtherFormCall
 * takes the same route without a list, building selected rows from bills another form supplies,
 * and also drops rows whose material has planning strategy "2". The date helpers build filter
 * fragments for subclasses.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{

    public abstract class AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// The host form view. Every step reads its context, model or business info, and Execute
        /// does nothing if it is null.
        /// </summary>
        protected IDynamicFormView _view;
        public AbstractSelPlanObjPolicy(IDynamicFormView view)
        {
            this._view = view;
        }

        /// <summary>
        /// 执行选取行动
        /// </summary>
        public void Execute()
        {
            if (null == _view) return;
            var showParam = OnPrepareDynamicFormParameter();

            if (null == showParam || StringUtils.IsEmpty(showParam.FormId)) return;

            // Metadata of the listed form supplies the BusinessInfo against which the data-rule
            // filter is evaluated.
            var formMetadata = MetaDataServiceHelper.Load(_view.Context, showParam.FormId, true) as FormMetadata;
            var param = new DataRuleFilterParamenter(showParam.FormId);
            param.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            param.BusinessInfo = formMetadata.BusinessInfo;
            var filterObject = PermissionServiceHelper.LoadDataRuleFilter(_view.Context, param);
            // The subclass filter and the permission data-rule filter are combined with AND.
            showParam.ListFilterParameter.Filter = StringUtils.JoinFilterString(showParam.ListFilterParameter.Filter,filterObject.FilterString, "AND");

            //_view.ShowForm()是弹出列表界面，通过回调函数取到用户在列表中选中的数据。
            _view.ShowForm(showParam, result =>
            {
                //回调函数
                var data = result.ReturnData;
                // Any other return value skips the callback's work, so nothing is filled.
                if (data is ListSelectedRowCollection)
                {
                    var subDispatchBillInfo = this.OnPrepareSubBusinessInfo();

                    // A missing or field-less BusinessInfo stops the callback before any data is
                    // loaded or any after-select step runs.
                    if (null == subDispatchBillInfo || subDispatchBillInfo.GetFieldList().Count <= 0) return;

                    var rowCollection = data as ListSelectedRowCollection;

                    // Takes header keys only, so several picked entries of one bill repeat a key
                    // here. FillDataByOtherFormCall applies Distinct instead.
                    var pkIds = rowCollection.Select(row => row.PrimaryKeyValue).ToArray();

                    if (pkIds.Length <= 0) return;

                    var selDataEntities = this.GetBillData(pkIds, subDispatchBillInfo);

                    // OnSelCompleted runs before the after-select operation and the
                    // extension-field mapping, so both see what it has just written.
                    this.OnSelCompleted(new SelPlanObjContext()
                    {
                        SelDataEntities = selDataEntities,
                        View = this._view,
                        SelListRows = rowCollection
                    });

                    //触发选单后操作
                    this.InvokeAfterSelectBill();
                    //按扩展字段映射加载自定义属性
                    this.LoadCustPropertyByEFM();
                }
            });
        }

        /// <summary>
        /// 获取选择数据
        /// </summary>
        public virtual IEnumerable<DynamicObject> GetBillData(object[] pkIds, BusinessInfo billBusinessInfo)
        {
            // Loads bill objects of the given type for all keys in one call.
            IEnumerable<DynamicObject> billDataEntities = BusinessDataServiceHelper.Load(
                this._view.Context,
                pkIds,
                billBusinessInfo.GetDynamicObjectType());
            return billDataEntities;
        }

        /// <summary>
        /// 由其他单据调用时按传入的单据填充选单数据
        /// </summary>
        public void FillDataByOtherFormCall(List<OriBillInfo> bills)
        {
            // 判断是否有传其他单据的数据集合
            if (ListUtils.IsEmpty(bills))
            {
                return;
            }
            var subDispatchBillInfo = this.OnPrepareSubBusinessInfo();

            if (null == subDispatchBillInfo || subDispatchBillInfo.GetFieldList().Count <= 0) return;

            ListSelectedRowCollection selectedRows = new ListSelectedRowCollection();
            // 根据比对完成后的ID获取行集合
            List<OriBillInfo> billInfos = GetBillIdByOtherFormCall(bills);
            // Subclasses can override GetBillIdByOtherFormCall to change the incoming bills; an
            // empty result ends the call here.
            if (ListUtils.IsEmpty(billInfos))
            {
                return;
            }

            foreach (var info in billInfos)
            {
                // Each row gets row index 0 and carries its own form id, giving OnSelCompleted the
                // same shape as rows picked from a list.
                var selectedRow = new ListSelectedRow(info.InterID, info.EntryID, 0, info.FormID);
                selectedRows.Add(selectedRow);
            }

            // 根据单据ID批量获取其他单据数据集合
            var selDataEntities = GetBillData(billInfos.Select(p => p.InterID).Distinct().ToArray(), subDispatchBillInfo);

            //选单完成后数据做处理
            this.OnSelCompleted(new SelPlanObjContext()
            {
                SelDataEntities = selDataEntities,
                View = this._view,
                SelListRows = selectedRows
            });

            // Only this route filters by planning strategy; rows picked through Execute are kept
            // as they are.
            FilterByPlanningStrategy();
            //触发选单后操作
            this.InvokeAfterSelectBill();
            //按扩展字段映射加载自定义属性
            this.LoadCustPropertyByEFM();
        }

        /// <summary>
        /// 根据其他单据集合获取明细ID
        /// </summary>
        public virtual List<OriBillInfo> GetBillIdByOtherFormCall(List<OriBillInfo> bills)
        {
            // Returns every incoming bill unchanged.
            return bills;
        }

        /// <summary>
        /// 获取日期
        /// </summary>
        protected virtual DateTime GetEndDate()
        {
            // Gives today's date at midnight local time; subclasses may override it.
            return DateTime.Now.Date;
        }

        /// <summary>
        /// 过滤选单携带后的数据
        /// </summary>
        protected virtual void FilterByPlanningStrategy()
        {
            // Skipped when the view has no form operations at all.
            if (ObjectUtils.IsNullOrEmpty(_view) ||
                ListUtils.IsEmpty(_view.BusinessInfo.GetForm().FormOperations)) return;

            Entity entryEntity = _view.BillBusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dycobjs = _view.Model.GetEntityDataObject(entryEntity);
            if (ListUtils.IsEmpty(dycobjs)) return;
            //记录是否有删除行
            bool isDelete = false;
            // Walking from the last row down keeps RemoveAt from shifting rows not yet visited.
            // For example, with rows 0 to 3, removing 3 and then 1 leaves 0 and 2 in place.
            for (int j = dycobjs.Count - 1; j >= 0; j--)
            {
                DynamicObject curRow = dycobjs[j];
                //获取物料
                DynamicObject obj = curRow.GetDynamicValue<DynamicObject>("MaterialId");
                if (!ObjectUtils.IsNullOrEmpty(obj))
                {
                    //查计划策略
                    DynamicObject materialPlan = obj.GetDynamicValue<DynamicObjectCollection>("MaterialPlan").FirstOrDefault();
                    //计划策略为2时移除
                    string strategyId = materialPlan.GetDynamicValue<string>("PlanningStrategy");
                    if (strategyId == "2")
                    {
                        dycobjs.RemoveAt(j);
                        isDelete = true;
                    }
                }
            }
            // The grid is refreshed only when a row was removed.
            if (isDelete)
                _view.UpdateView("FEntity");
        }

        /// <summary>
        /// 触发选单后操作
        /// </summary>
        protected virtual void InvokeAfterSelectBill()
        {
            if (ObjectUtils.IsNullOrEmpty(_view) ||
                ListUtils.IsEmpty(_view.BusinessInfo.GetForm().FormOperations)) return;

            // The operation is invoked only when the form defines one named AfterSelectBill,
            // compared case-insensitively.
            FormOperation formOperation = _view.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "AfterSelectBill")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOperation)) return;

            _view.InvokeFormOperation("AfterSelectBill");
        }

        /// <summary>
        /// 指定操作的对应处理，按扩展字段映射加载自定义属性
        /// </summary>
        protected virtual void LoadCustPropertyByEFM()
        {
            if (ObjectUtils.IsNullOrEmpty(_view) ||
                ListUtils.IsEmpty(_view.BusinessInfo.GetForm().FormOperations)) return;
            string curFormId = _view.BusinessInfo.GetForm().Id;
            // Mapping runs only when the host form id is PLN_MRPCALCWIZARD.
            if (!StringUtils.EqualsIgnoreCase(curFormId, "PLN_MRPCALCWIZARD")) return;

            FormOperation formOperation = _view.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "ExtFieldMaps")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOperation)) return;

            //初始化指定操作参数
            ExtFieldMapOption fieldMapOption = new ExtFieldMapOption();
            fieldMapOption.FormId = "PLN_MRPCALCWIZARD";
            fieldMapOption.EntryKey = "FEntity";
            fieldMapOption.EntryProp = "SelBillData";
            fieldMapOption.OperationNumber = "ExtFieldMaps";
            // These keys tell the mapping which fields of each FEntity row hold its source form,
            // header id and entry id.
            fieldMapOption.BillFormIdKey = "FRelationFormId";
            fieldMapOption.BillInterIdKey = "FRelationInterId";
            fieldMapOption.BillEntryIdKey = "FRelationEntryId";
            fieldMapOption.Data = _view.Model.DataObject;
            //指定操作处理
            IOperationResult operationResult = SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(_view.Context, fieldMapOption);
            // The grid is refreshed only when the service returns a non-empty FuncResult.
            if (!ObjectUtils.IsNullOrEmpty(operationResult.FuncResult))
            {
                _view.UpdateView(fieldMapOption.EntryKey);
            }
        }

        /// <summary>
        /// 按扩展字段映射加载模拟需求行的自定义属性
        /// </summary>
        protected virtual void LoadSimDemCustPropertyByEFM(SelPlanObjContext dataContext, int rowIndex)
        {
            // Returns early unless the view's form defines the SimDemExtFieldMaps operation.
            FormOperation formOperation = dataContext.View.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "SimDemExtFieldMaps")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOperation))
            {
                return;
            }
            Entity entryEntity = dataContext.View.BusinessInfo.GetEntity("FSimuMrpBillEntry");
            DynamicObjectCollection dycobjs = dataContext.View.Model.GetEntityDataObject(entryEntity);
            //关联的需求单据行号
            List<int> rowIndexs = new List<int>();
            // Collects indexes of rows after rowIndex. For example, 5 rows and rowIndex 2 give 3
            // and 4; a rowIndex at or past the last row gives none, and the mapping is skipped.
            for (int i = 0; i < dycobjs.Count; i++)
            {
                if (i > rowIndex)
                {
                    rowIndexs.Add(i);
                }
            }
            if (ListUtils.IsEmpty(rowIndexs))
            {
                return;
            }
            //初始化指定操作参数
            ExtFieldMapOption fieldMapOption = new ExtFieldMapOption();
            fieldMapOption.FormId = "PLN_SIMUMRPBILL";
            fieldMapOption.EntryKey = "FSimuMrpBillEntry";
            fieldMapOption.EntryProp = "SimuMrpBillEntry";
            fieldMapOption.OperationNumber = "SimDemExtFieldMaps";
            fieldMapOption.BillFormIdKey = "FDemandFormId";
            fieldMapOption.BillInterIdKey = "FDemandInterId";
            fieldMapOption.BillEntryIdKey = "FDemandEntryId";
            // The rows after rowIndex are passed with IsClearOldValue set. Unlike
            // LoadCustPropertyByEFM, the call's result is not checked and the grid is not
            // refreshed here.
            fieldMapOption.IsClearOldValue = true;
            fieldMapOption.rowIndexs = rowIndexs;
            fieldMapOption.Data = dataContext.View.Model.DataObject;
            //指定操作处理
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(dataContext.View.Context, fieldMapOption);
        }

        /// <summary>
        /// 日期字段过滤(日期类型，格式="2013-01-01"，DateTime类型) 
        /// </summary>
        protected string GetDateFieldFilterString(string dateFieldNameAs, DateTime startDate, DateTime endDate)
        {
            // Builds " (field between {ts'start'} and {ts'end'} )". The start keeps only its date,
            // while the end keeps hours, minutes and seconds, so an end at 23:59:59 covers that
            // whole last day.
            StringBuilder sBuilder = new StringBuilder();
            string start = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";//展现类型【datetime】
            string end = "{ts'" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            sBuilder.AppendFormat(@" ({0} between {1} and {2} ", dateFieldNameAs, start, end);
            sBuilder.Append(")");
            return sBuilder.ToString();
        }

        /// <summary>
        /// 日期字段过滤(日期类型，格式="2013-01-01"，DateTime类型) 
        /// </summary>
        protected string GetDateFieldFilterString(string startFieldNameAs, string endFieldNameAs, DateTime startDate, DateTime endDate)
        {
            // Builds " (startField <= {ts'start'} and endField >= {ts'end'} )" from date parts
            // only. It matches records whose own period begins no later than startDate and ends no
            // earlier than endDate.
            StringBuilder sBuilder = new StringBuilder();
            string start = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";//展现类型【datetime】
            string end = "{ts'" + endDate.ToString("yyyy-MM-dd") + "'}";
            sBuilder.AppendFormat(@" ({0} <= {1} and {2} >= {3} ", startFieldNameAs, start, endFieldNameAs, end);
            sBuilder.Append(")");
            return sBuilder.ToString();
        }

        /// <summary>
        /// 准备动态表单参数
        /// </summary>
        protected abstract ListShowParameter OnPrepareDynamicFormParameter();

        /// <summary>
        /// 准备子业务数据集
        /// </summary>
        protected abstract BusinessInfo OnPrepareSubBusinessInfo();

        /// <summary>
        /// 选取完成
        /// </summary>
        protected abstract void OnSelCompleted(SelPlanObjContext dataContext);
    }
}
