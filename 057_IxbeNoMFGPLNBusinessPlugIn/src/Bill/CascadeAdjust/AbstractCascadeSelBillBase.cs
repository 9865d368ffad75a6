/*
 * Provides the shared base for selectors that pick source bill entries into a cascade adjustment.
 * The constructor loads the metadata of one source form. When the list picker returns rows, each
 * selected entry becomes an OriBillInfo, and the batch goes to CascadeReserveTree together with
 * the cache object set through SetDicBillLinkCache. Subclasses build the picker's filter:
 * GetExistsEntryId and GetNetWorkCtrlrecords supply entries to exclude, and GetListShowParameter
 * builds the modal multi-select list. The base itself returns no picker parameter and no bill
 * data, so OnSelCompleted receives SelDataEntities as null.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Linq;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// 级联调整选单基类
    /// </summary>
    public abstract class AbstractCascadeSelBillBase : AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// Metadata of the source form, loaded once in the constructor. Its BusinessInfo is what
        /// OnPrepareSubBusinessInfo returns, so the callback in Execute goes on only if that form
        /// has fields.
        /// </summary>
        protected FormMetadata _formMetadata;
        private string _formId;
        //记录所用缓存对象实例
        private CascadeDataManage dataManage;
        //系统日期
        protected DateTime sysDate;
        public AbstractCascadeSelBillBase(IDynamicFormView view, string fromId) : base(view)
        {
            _formId = fromId;
            _formMetadata = MetaDataServiceHelper.Load(_view.Context, fromId, true) as FormMetadata;
        }

        /// <summary>
        /// 级联余量/可配量选择单据缓存对象传递
        /// </summary>
        /// <param name="manage"></param>
        public void SetDicBillLinkCache(CascadeDataManage manage)
        {
            // Call this before a selection completes, because OnSelCompleted passes this reference
            // straight to CascadeReserveTree.
            this.dataManage = manage;
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="date"></param>
        public void SetSysDate(DateTime date)
        {
            // Subclasses read sysDate when building their filter, so set it before Execute; until
            // then it holds default(DateTime).
            this.sysDate = date;
        }

        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            return _formMetadata.BusinessInfo;
        }

        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            // Returning null makes Execute stop before showing any list unless a subclass
            // overrides this.
            return null;
        }

        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // There is nothing to do without a view or with no picked rows.
            if (dataContext.View == null || ListUtils.IsEmpty(dataContext.SelListRows))
            {
                return;
            }
            List<OriBillInfo> selectedList = new List<OriBillInfo>();
            OriBillInfo selectedInfo;
            foreach (var row in dataContext.SelListRows)
            {
                // A row without an entry key shows the notice once and stops the loop there, so
                // rows gathered before it are still filled in.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(row.EntryPrimaryKeyValue))
                {
                    dataContext.View.ShowErrMessage("请勾选列表订单明细！", "", MessageBoxType.Notice);
                    break;
                }
                selectedInfo = new OriBillInfo(_formId, row.PrimaryKeyValue, row.EntryPrimaryKeyValue);
                selectedList.Add(selectedInfo);
            }

            if (!ListUtils.IsEmpty(selectedList))
            {
                var cascadeService = new CascadeReserveTree(_view, dataManage);
                cascadeService.FillCascadeEntry(selectedList);
            }
        }

        /// <summary>
        /// 获取网络控制中的单据ID
        /// </summary>
        protected List<string> GetNetWorkCtrlrecords()
        {
            return MFGServiceHelper.GetNetWorkCtrlrecordsByFormId(_view.Context, _formId);
        }

        /// <summary>
        /// 查询已存在该订单行
        /// </summary>
        /// <param name="fromId"></param>
        protected List<long> GetExistsEntryId(string fromId)
        {
            //查询已有的订单行
            DynamicObjectCollection entryRows = _view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            List<long> rowIds = new List<long>();
            if (!ListUtils.IsEmpty(entryRows))
            {
                // Collects entries already in the tree that came from fromId; rows related to
                // other forms are ignored.
                rowIds = entryRows
                    .Where(p => StringUtils.EqualsIgnoreCase(fromId, p.GetDynamicValue<string>("RelationFormId_Id")))
                    .Select(p => p.GetDynamicValue<long>("RelationEntryId")).ToList();
            }

            //已转调度单的预测单或销售订单，不应该出现
            QueryBuilderParemeter builder = new QueryBuilderParemeter();
            List<string> sKCLst_build = new List<string> { "FRelationFormId", "FRelationEntryId" };
            // The query reads only the relation form and entry fields of the current view's own
            // bill type. It therefore sees entries referenced by any saved bill of this form in
            // the listed statuses, not just the one open.
            builder.BusinessInfo = _view.BillBusinessInfo.GetSubBusinessInfo(sKCLst_build);
            builder.SelectItems = SelectorItemInfo.CreateItems(sKCLst_build.ToArray());
            builder.FilterClauseWihtKey = string.Format(" {0} in ('A','B','D') AND {1} IN ('PLN_FORECAST','SAL_SaleOrder','PRD_MO','SUB_SUBREQORDER') ",
                "FDocumentStatus"
                , "FRelationFormId");
            DynamicObjectCollection objs = QueryServiceHelper.GetDynamicObjectCollection(_view.Context, builder);

            foreach (DynamicObject forObj in objs)
            {
                // Matching uses _formId rather than the fromId argument, so the query half of the
                // result follows the form this selector was built for.
                if (StringUtils.EqualsIgnoreCase(_formId, forObj.GetDynamicValue<string>("FRelationFormId")))
                {
                    rowIds.Add(forObj.GetDynamicValue<long>("FRelationEntryId"));
                }
            }
            return rowIds;
        }

        /// <summary>
        /// 列表控件参数
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="filter"></param>
        protected ListShowParameter GetListShowParameter(string fromId, string filter)
        {
            // Builds a modal multi-select lookup list that also shows approved and used records.
            // Execute later ANDs the data-rule filter for the same permission item onto this
            // filter.
            return new ListShowParameter()
            {
                FormId = fromId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ListFilterParameter = { Filter = filter },
                ListType = 3,
                IsShowApproved = true,
                MultiSelect = true,
                IsLookUp = true,
                IsShowUsed = true,
                OpenStyle = { ShowType = ShowType.Modal }
            };
        }

        public override IEnumerable<DynamicObject> GetBillData(object[] pkIds, BusinessInfo billBusinessInfo)
        {
            // Returning null means OnSelCompleted gets no loaded bill entities and works only from
            // the selected rows' keys.
            return null;
        }
    }
}
