/*
 * Drives an MRP order supply-and-demand query form. On load it fills the demand-organization combo
 * from audited supply organizations and preselects the current one. Toolbar, row and cell events
 * then route to refresh, tree expansion, the reserve-link view or opening a related bill. Cell
 * clicks carry a row's form id, bill id and organization through ShowBizForm into ShowBizBill,
 * which checks view permission for that organization before opening the bill read-only. The expand
 * button walks the tree entity depth-first from the focused row, using two groupings of its rows
 * that OrderEntryExpand builds once and passes down the recursion: one by row id and one by parent
 * row id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// MRP订单供需查询 - 表单
    /// </summary>
    [Description("MRP订单供需查询 - 表单")]
    public class MRPOrderDSQueryEdit : MRPOrderDSQueryBase
    {
        /// <summary>
        /// 界面加载
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The organization combo is filled here, once per load; the refresh button does not
            // rebuild it.
            InitQueryOrgIds();
        }

        /// <summary>
        /// 数据绑定后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // In standard edition the organization selector is locked through FormUtils, so the
            // user cannot change the organization preselected during load.
            if (this.Context.IsStandardEdition())
            {
                FormUtils.StdLockField(this.View, "FOrgIds");
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            switch (e.BarItemKey)
            {
                // 刷新
                case "tbRefresh":
                    {
                        // Auto-selection of business entries runs before the refresh, and both are
                        // inherited members.
                        this.AutoSelBizEntrys();
                        this.RefreshClick();
                    }
                    break;
            }
        }

        /// <summary>
        /// 分录工具栏点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);

            switch (e.BarItemKey)
            {
                case "tbTEExpand":
                    // Expands the focused tree row and every descendant that has children of its
                    // own.
                    OrderEntryExpand();
                    break;
                case "tbMrpReserveQuery":
                    // Opens the reserve-link view for the rows currently selected in FSelEntity.
                    ShowMrpReserveQuery();
                    break;
            }
        }

        /// <summary>
        /// 行双击事件，实现自动收缩条功能
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);

            // 订单/需求汇总信息
            if (StringUtils.EqualsIgnoreCase(e.Key, "FTreeEntity"))
            {
                // 分隔栏的显示和隐藏
                SplitContainer spliteContainer = (SplitContainer)View.GetControl("FSpliteContainer01");
                // Passing false shows the second panel, so double-clicking a summary row reveals
                // the detail pane; double-clicks on other entities leave the splitter unchanged.
                spliteContainer.HideSecondPanel(false);
            }
        }

        /// <summary>
        /// 分录按钮点击事件
        /// </summary>
        /// <param name="e">事件参数对象</param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            // Every button cell is forwarded, but ShowBizForm ignores field keys other than the
            // two bill-number columns.
            base.EntryButtonCellClick(e);

            // 跳转
            this.ShowBizForm(e.FieldKey, e.Row);
        }

        /// <summary>
        /// 初始化查询需求组织
        /// </summary>
        protected void InitQueryOrgIds()
        {
            // Only organizations with document status C are kept; unless forbidden organizations
            // are allowed in queries, forbid status A is also required.
            string filter = " FDOCUMENTSTATUS='C' ";
            bool isEnabledForbidOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(base.Context);
            if (!isEnabledForbidOrgQuery)
            {
                filter += "AND FFORBIDSTATUS='A' ";
            }
            // An organization qualifies when its functions column contains any of the three codes
            // anywhere in the text.
            filter += " AND (FORGFUNCTIONS LIKE '%101%' OR FORGFUNCTIONS LIKE '%104%' OR FORGFUNCTIONS LIKE '%103%') ";
            // Each item's id and value are both the organization id, so the value stored in
            // FOrgIds is the id string.
            List<EnumItem> orgIdItems = GetEnumItems("BD_SupplyOrg", "FORGID", "FNAME", filter);

            // 设置组织下拉列表
            ComboFieldEditor cfe = base.View.GetFieldEditor<ComboFieldEditor>("FOrgIds", 0);
            cfe.SetComboItems(orgIdItems);

            // The current organization is preselected only if it passed the filter; otherwise
            // FOrgIds gets no default. Both sides are compared as trimmed strings, so id 100001
            // matches EnumId "100001".
            foreach (EnumItem eItem in orgIdItems)
            {
                if (Convert.ToString(eItem.EnumId).Trim() == Convert.ToString(base.Context.CurrentOrganizationInfo.ID).Trim())
                {
                    this.View.Model.SetValue("FOrgIds", Convert.ToString(eItem.Value));
                    break;
                }
            }
        }

        /// <summary>
        /// 判断当前用户是否有此单据的权限
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private bool PermissionFromId(string formId, long orgId)
        {
            // Starts as granted and flips only when the warning is shown.
            bool permissionFromId = true;

            BusinessObject businessObject = new BusinessObject { Id = formId };
            // Fetches the organizations in which the current user holds the given permission item
            // for this form.
            List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(this.View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            // Denies when no organization is permitted at all, or when a positive orgId is not
            // among those permitted; with orgId 0, any non-empty list passes. Example: permitted
            // [1, 2] with orgId 3 gives the warning and false.
            if (ListUtils.IsEmpty(orgIds) || ((orgId > 0) && (!orgIds.Contains(orgId))))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG));
                permissionFromId = false;
            }
            return permissionFromId;
        }

        /// <summary>
        /// 显示MRP预留关系查询
        /// </summary>
        private void ShowMrpReserveQuery()
        {
            int[] selectIndex = this.View.GetControl<EntryGrid>("FSelEntity").GetSelectedRows();
            List<ReserveQueryBillInfo> billInfoList = new List<ReserveQueryBillInfo>();
            // A first index of -1 is treated the same as an empty selection.
            if (ListUtils.IsEmpty(selectIndex) || selectIndex[0] == -1)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请选择需要查询的数据！", "015099000012669", SubSystemType.MFG), "【选单】表体");
                return;
            }

            Entity entity = this.View.BusinessInfo.GetEntity("FSelEntity");
            DynamicObjectCollection objs = this.Model.GetEntityDataObject(entity);
            foreach (int rowindex in selectIndex)
            {
                // Selected indexes address the full FSelEntity collection, so they index objs
                // directly.
                DynamicObject obj = objs[rowindex];
                ReserveQueryBillInfo billInfo = new ReserveQueryBillInfo();
                billInfo.BillInfo.FormID = obj.GetDynamicValue<string>("RelationFormId_Id");
                billInfo.BillInfo.InterID = obj.GetDynamicValue<string>("RelationInterId");
                string entryId = obj.GetDynamicValue<string>("RelationEntryId");
                // An entry id of "0" is passed on as an empty string; any other value is kept as
                // is.
                billInfo.BillInfo.EntryID = entryId.Equals("0") ? string.Empty : entryId.ToString();
                billInfo.DstControlEntity = billInfo.BillInfo.Entrykey;
                // Every selected row is sent as the demand side, and the target control entity is
                // taken from the bill info's entry key.
                billInfo.IsDemand = true;
                billInfoList.Add(billInfo);
            }

            if (!ListUtils.IsEmpty(billInfoList))
            {
                // Duplicates, as judged by ReserveQueryBillInfoCompare, are removed, keeping the
                // first occurrence of each.
                billInfoList = billInfoList.Distinct(new ReserveQueryBillInfoCompare()).ToList();
            }

            {
                string mrpBillNo = string.Empty;
                if (!ListUtils.IsEmpty(objs))
                {
                    // The MRP bill number comes from the first row of the whole entity, not from
                    // the selection, and stays empty when the entity has no rows.
                    DynamicObject offsetRowObj = objs.FirstOrDefault();
                    if (offsetRowObj != null)
                    {
                        mrpBillNo = offsetRowObj.GetDynamicValue<string>("MrpBillNo");
                    }
                }
                MFGBillUtil.ShowMrpReserveLinkByComNumber(this.View, billInfoList, mrpBillNo);
            }
        }

        /// <summary>
        /// 查询指定单据的枚举项
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="idField"></param>
        /// <param name="nameField"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual List<EnumItem> GetEnumItems(string formId, string idField, string nameField, string filter = "")
        {
            // Builds one combo item per query row; an empty result gives an empty list and so an
            // empty combo.
            List<EnumItem> eItems = new List<EnumItem>();
            List<SelectorItemInfo> itemInfos = new List<SelectorItemInfo>();
            itemInfos.Add(new SelectorItemInfo(idField));
            itemInfos.Add(new SelectorItemInfo(nameField));
            QueryBuilderParemeter paramer = new QueryBuilderParemeter
            {
                FormId = formId,
                SelectItems = itemInfos,
                FilterClauseWihtKey = filter
            };

            DynamicObjectCollection results = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramer);

            foreach (DynamicObject result in results)
            {
                EnumItem item = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                // EnumId and Value both carry the id column, and the name column becomes a caption
                // in the user's locale.
                item.EnumId = System.Convert.ToString(result[idField]);
                item.Value = System.Convert.ToString(result[idField]);
                item.Caption = new LocaleValue(System.Convert.ToString(result[nameField]), this.Context.UserLocale.LCID);

                eItems.Add(item);
            }

            return eItems;
        }

        /// <summary>
        /// 显示业务单据
        /// </summary>
        /// <param name="fieldKey">字段标识</param>
        /// <param name="row">行索引</param>
        private void ShowBizForm(string fieldKey, int row)
        {
            // Blank keys open nothing.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
            {
                return;
            }

            Entity orderSelEntity = this.View.BusinessInfo.GetEntity("FSelEntity");
            Entity supplyEntity = this.View.BusinessInfo.GetEntity("FDetail");
            DynamicObject orderRow = null;
            DynamicObject supplyRow = null;
            string formId = string.Empty;
            string interId = string.Empty;
            long orgId = 0;

            // Keys are compared upper-case, so FRelationBillNo also matches. The first key reads
            // the demand row from FSelEntity and the second reads the supply row from FDetail; any
            // other key returns without opening anything.
            switch (fieldKey.ToUpperInvariant())
            {
                case "FRELATIONBILLNO":
                    {
                        orderRow = this.View.Model.GetEntityDataObject(orderSelEntity, row);
                        formId = orderRow.GetDynamicValue<string>("RelationFormId_Id");
                        interId = orderRow.GetDynamicValue<string>("RelationInterId");
                        orgId = orderRow.GetDynamicValue<long>("DemandOrgId_Id");
                    }
                    break;
                case "FDBILLNO":
                    {
                        supplyRow = this.View.Model.GetEntityDataObject(supplyEntity, row);
                        formId = supplyRow.GetDynamicValue<string>("DObjectTypeId_Id");
                        interId = supplyRow.GetDynamicValue<string>("DBillId");
                        orgId = supplyRow.GetDynamicValue<long>("DBillOrgId_Id");
                    }
                    break;
                default:
                    return;
            }

            this.ShowBizBill(formId, interId, orgId);
        }

        /// <summary>
        /// 显示相关业务单据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        /// <param name="orgId"></param>
        protected virtual void ShowBizBill(string formId, string billId, long orgId)
        {
            // Without both a form id and a bill id there is nothing to open.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billId))
            {
                return;
            }
            //判断用户对其有查看权限
            if (orgId > 0)
            {
                // The permission check runs only for a positive organization id; with 0 the bill
                // opens without it.
                bool result = this.PermissionFromId(formId, orgId);
                if (!result)
                {
                    return;
                }
            }

            BillShowParameter param = new BillShowParameter();
            param.FormId = formId;
            param.PKey = billId;
            // The bill opens in view mode as a child of this page.
            param.Status = OperationStatus.VIEW;
            param.ParentPageId = this.View.PageId;

            this.View.ShowForm(param);
        }

        protected virtual void OrderEntryExpand()
        {
            var treeEntityGrid = this.View.GetControl<TreeEntryGrid>("FTreeEntity");
            Entity orderEntity = this.View.BusinessInfo.GetEntity("FTreeEntity");
            DynamicObjectCollection allObjs = this.View.Model.GetEntityDataObject(orderEntity);
            if (!ListUtils.IsEmpty(allObjs))
            {
                // Grouping by RowId tells whether a row id exists, and grouping by ParentRowId
                // lists each parent's children; the call below passes the children grouping first,
                // matching the callee's parameter order.
                Dictionary<string, IGrouping<string, DynamicObject>> parentEntryDict = allObjs.GroupBy(g => g.GetDynamicValue<string>("RowId")).ToDictionary(d => d.Key);
                Dictionary<string, IGrouping<string, DynamicObject>> entryDict = allObjs.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("ParentRowId"))).GroupBy(g => g.GetDynamicValue<string>("ParentRowId")).ToDictionary(d => d.Key);

                int curRowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
                DynamicObject curRowData = this.View.Model.GetEntityDataObject(orderEntity, curRowIndex);
                string curRowId = curRowData["RowId"].ToString();
                // opType 0 means expand; this is the only caller, so the recursion only ever
                // expands.
                this.ExpandedOrCollapsedRowAllRows(curRowIndex, curRowId, entryDict, parentEntryDict, treeEntityGrid, 0);

                // Focus returns to the starting row after the grid has been expanded.
                this.View.SetEntityFocusRow("FTreeEntity", curRowIndex);
            }
        }

        /// <summary>
        /// 展开/收缩所有层（从父级开始）
        /// </summary>
        /// <param name="curRowIndex">行索引</param>
        /// <param name="curRowId">Rowid</param>
        /// <param name="orderEntryParentGroups">按父项分组的字典</param>
        /// <param name="orderEntryGroups">按行分组的字典</param>
        /// <param name="treeEntryGrid">分录控件对象</param>
        /// <param name="opType">操作类型，0展开，1收缩</param>
        private void ExpandedOrCollapsedRowAllRows(int curRowIndex, string curRowId, Dictionary<string, IGrouping<string, DynamicObject>> orderEntryParentGroups, Dictionary<string, IGrouping<string, DynamicObject>> orderEntryGroups, TreeEntryGrid treeEntryGrid, int opType)
        {
            IGrouping<string, DynamicObject> parentEntryDict = null;
            // Looks up the children of curRowId; a row with no children returns without touching
            // the grid, so leaves are never expanded. Example: A(1) > B(2) > C(3): expand A,
            // recurse into B, expand B, recurse into C, which finds no group and returns.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curRowId) && !orderEntryParentGroups.TryGetValue(curRowId, out parentEntryDict))
            {
                return;
            }
            Entity orderEntryEntity = this.View.BusinessInfo.GetEntity("FTreeEntity");
            DynamicObjectCollection allOrderEntryObjs = this.View.Model.GetEntityDataObject(orderEntryEntity);
            IEnumerable<DynamicObject> children = parentEntryDict.ToList();
            if (!ListUtils.IsEmpty(children))
            {
                if (opType == 0)
                {
                    // The row is expanded or collapsed before its children are visited, so each
                    // parent is handled before its descendants.
                    treeEntryGrid.ExpandedRow(curRowIndex);
                }
                else
                {
                    treeEntryGrid.CollapsedRow(curRowIndex);
                }

                foreach (var child in children)
                {
                    string nextRowId = child.GetDynamicValue<string>("RowId");
                    IGrouping<string, DynamicObject> childGroup = null;
                    // Children whose RowId is blank or absent from the RowId grouping are skipped.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(nextRowId) && orderEntryGroups.TryGetValue(nextRowId, out childGroup))
                    {
                        // The child's position in the full entity collection gives the grid row
                        // index passed to the next level.
                        int nextRowIndex = allOrderEntryObjs.IndexOf(child);

                        this.ExpandedOrCollapsedRowAllRows(nextRowIndex, nextRowId, orderEntryParentGroups, orderEntryGroups, treeEntryGrid, opType);
                    }
                }
            }
        }
    }
}
