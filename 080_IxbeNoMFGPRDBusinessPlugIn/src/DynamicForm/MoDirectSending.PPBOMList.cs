/*
 * Loads and extends the entry rows of a direct-sending form. FillEntryItems runs a background task
 * that calls GetDynamicObjectItems on a service class named by string, then replaces every FEntity
 * row with the result and numbers the rows. It blanks BomId on rows where IsBomEnable returns
 * false. ShowPPBOMListForm starts from a RowType 2 row and finds the RowType 1 row that shares its
 * RowId. It asks MoDirectSendingServiceHelper for matching pick entries, opens a PRD_PPBOM lookup
 * list limited to those entries, and inserts the user's picks as new FEntity rows before
 * recalculating quantities. Both paths read and write the Entity collection of
 * View.Model.DataObject, while GetListFilter, ValidatePermission and ShowMoBill supply a filter
 * string, a permission gate and an order viewer.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoDirectSending;

using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.BD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 打开生产用料清单选单界面
        /// </summary>
        /// <param name="row">当前行索引</param>
        private void ShowPPBOMListForm(int row)
        {
            // ValidatePermission has already shown its own message when it fails, so the method
            // simply returns before reading any data.
            if (!this.ValidatePermission())
            {
                return;
            }
            DynamicObjectCollection entity = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // Collects the distinct PPBOMEntryId values of all rows now on the form, including 0
            // for rows that have none, and passes them to the service as viewPPBOMEntryIds.
            List<long> viewPPBOMEntryIds = (from x in entity select x.GetDynamicValue<long>("PPBOMEntryId", 0L)).Distinct<long>().ToList<long>();
            // row must be a valid index into Entity, because an index outside the collection
            // throws here.
            DynamicObject currentRowData = entity[row];
            int rowtype = currentRowData.GetDynamicValue<int>("RowType", 0);
            // Only RowType 2 rows open the lookup list; any other row returns without a message.
            if (rowtype != 2)
            {
                return;
            }
            string pickRowId = currentRowData.GetDynamicValue<string>("RowId", null);
            // Rows of one group are linked by a shared RowId, not by position, so the parent is
            // the row with the same RowId whose RowType reads "1".
            DynamicObject parentData = (from x in entity
                                        where x.GetDynamicValue<string>("RowId", null) == pickRowId
                                        && x.GetDynamicValue<string>("RowType", null).Equals("1")
                                        select x).FirstOrDefault<DynamicObject>();
            // The service takes a list of stock-in rows, but here the list holds only this parent.
            List<DynamicObject> stockInRows = new List<DynamicObject>();
            stockInRows.Add(parentData);
            QueryPickParam queryParam = new QueryPickParam
            {
                stockInRows = stockInRows,
                viewPPBOMEntryIds = viewPPBOMEntryIds,
                viewData = this.View.Model.DataObject,
                accessPickMtrl = "2"
            };
            // The pick entries returned here serve twice: their PPBOMEntryId values build the list
            // filter, and the same objects later become the inserted rows.
            List<DynamicObject> returnMatchPickMtrls = MoDirectSendingServiceHelper.GetPickMtrlEntryItems(this.Context, queryParam);
            List<long> pPBOMEntryIds = new List<long>();
            // When nothing matches, the id list holds a single 0, so the clause reads
            // "FEntity_FENTRYID IN (0)" instead of an empty "IN ()", which is not valid SQL.
            if (ListUtils.IsEmpty<DynamicObject>(returnMatchPickMtrls))
            {
                pPBOMEntryIds.Add(0L);
            }
            else
            {
                pPBOMEntryIds = (from x in returnMatchPickMtrls
                                 select x.GetDynamicValue<long>("PPBOMEntryId", 0L)).ToList<long>();
            }
            // Opens PRD_PPBOM as a multi-select lookup list that shows approved bills, with no
            // filter panel and no org isolation, sorted by descending bill number. For example,
            // ids 101 and 102 give the filter "FEntity_FENTRYID IN (101,102)".
            ListSelBillShowParameter showParameter = new ListSelBillShowParameter
            {
                FormId = "PRD_PPBOM",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = this.View.PageId,
                IsShowApproved = true,
                IsLookUp = true,
                IsShowFilter = false,
                IsIsolationOrg = false,
                MultiSelect = true,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format("{0}_FENTRYID IN ({1})", "FEntity", string.Join<long>(",", pPBOMEntryIds)),
                    OrderBy = " FBILLNO DESC"
                }
            };
            this.View.ShowForm(showParameter, delegate (FormResult result)
            {
                // Runs after the list closes; a closed list with no selection changes nothing.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection rowCollection = (ListSelectedRowCollection)result.ReturnData;
                    if (ListUtils.IsEmpty<ListSelectedRow>(rowCollection))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择生产用料清单。", "0151515151805000012720", SubSystemType.MFG, new object[0]), 0);
                        return;
                    }
                    long pkEntryId = 0L;
                    // Only the first selected row's EntryPrimaryKeyValue is checked. If it parses
                    // to 0 or less, the user is asked to tick entry details and nothing is added,
                    // but a value that fails to parse is not stopped here.
                    bool isParse = long.TryParse(rowCollection[0].EntryPrimaryKeyValue, out pkEntryId);
                    if (isParse && pkEntryId <= 0L)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("生产用料清单列表过滤界面未勾选子项明细。", "0151515151805000012721", SubSystemType.MFG, new object[0]), 0);
                        return;
                    }
                    // Because the list was filtered on FEntity_FENTRYID, each selected entry key
                    // is a PPBOM entry id, converted here to long.
                    List<KeyValuePair<object, object>> listSelEntryIds = rowCollection.GetPKEntryIdValues();
                    List<long> selectPpbomEntryIds = (from x in listSelEntryIds
                                                      select Convert.ToInt64(x.Value)).ToList<long>();
                    List<DynamicObject> listSelPickEntrys = new List<DynamicObject>();
                    // Each selected id is matched to the first returned pick entry with that
                    // PPBOMEntryId, so the inserted rows follow the order of the selection.
                    foreach (long selectPpbomEntryId in selectPpbomEntryIds)
                    {
                        DynamicObject obj = (from x in returnMatchPickMtrls
                                             where x.GetDynamicValue<long>("PPBOMEntryId", 0L) == selectPpbomEntryId
                                             select x).FirstOrDefault<DynamicObject>();
                        listSelPickEntrys.Add(obj);
                    }
                    // Loads the PRD_DirectSending metadata so the chosen pick entries can have
                    // their reference fields loaded against the FEntity type before they become
                    // rows.
                    FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_DirectSending", true);
                    Entity entryEntity = meta.BusinessInfo.GetEntity("FEntity");
                    DBServiceHelper.LoadReferenceObject(this.View.Context, listSelPickEntrys.ToArray(), entryEntity.DynamicObjectType, false);
                    // New rows go directly below the current FEntity row, one index further each
                    // time. With the current row at 3 and two picks, the new rows land at 4 and 5.
                    int entryCurRowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    foreach (DynamicObject pickEntry in listSelPickEntrys)
                    {
                        entryCurRowIndex++;
                        this.View.Model.CreateNewEntryRow(entryEntity, entryCurRowIndex, pickEntry);
                    }
                    // Re-reads Entity after the insertions, so childRows holds the new rows
                    // together with the RowType "2" rows already under this parent.
                    string stockInRowId = parentData.GetDynamicValue<string>("RowId", null);
                    DynamicObjectCollection entityDataObject = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                    List<DynamicObject> childRows = (from x in entityDataObject
                                                     where x.GetDynamicValue<string>("RowId", null) == stockInRowId
                                                     && x.GetDynamicValue<string>("RowType", null).Equals("2")
                                                     select x).ToList<DynamicObject>();
                    // Sets pick quantities across the parent and its children, fetches unit rates
                    // for those children and converts business quantities. It then runs
                    // DeleteIsNullRow before the grid is refreshed, locked and realigned.
                    this.SetCalculatePickMtrlQty(parentData,childRows);
                    Dictionary<string, UnitConvert> unitConvertSet = this.GetUnitRate(this.Context, childRows);
                    this.ConverToBusinQty(unitConvertSet, childRows);
                    this.DeleteIsNullRow();
                    this.View.UpdateView("FEntity");
                    this.LockEntity();
                    this.SetRowTypeCellTextAlign();
                }
            });
        }

        /// <summary>
        /// 获取生产用料清单列表过滤信息
        /// </summary>
        /// <param name="currentData">当前行数据</param>
        private string GetListFilter(DynamicObject currentData)
        {
            // Builds a WHERE fragment: fixed issue types 1 and 3 and FNoPickedQty above zero,
            // followed by conditions taken from currentData and a check against the production
            // order.
            StringBuilder filterString = new StringBuilder();
            filterString.AppendFormat(" FIssueType IN ('{0}','{1}') ", 1, 3);
            filterString.AppendLine(" AND FNoPickedQty>0 ");
            // 排除清单上已存在的行
            Entity entryEntity = View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDatas = (DynamicObjectCollection)View.Model.GetEntityDataObject(entryEntity);

            // Drops zero ids and duplicates. The NOT IN clause is added only when at least one id
            // remains, because an empty list would produce invalid SQL.
            long[] pPBOMEntryIds = (from w in DataEntityExtend.GetDynamicObjectColumnValues<long>(entityDatas, "PPBOMEntryId")
                                    where w > 0
                                    select w).Distinct().ToArray();
            if (pPBOMEntryIds.Length > 0)
            {
                filterString.AppendFormat(" AND {0}_FENTRYID NOT IN ({1})", "FEntity", string.Join(",", pPBOMEntryIds));
            }

            // A value of 0 leaves the matching condition out below, so blank fields do not narrow
            // the list.
            long inStockOwnerId = currentData.GetDynamicValue<long>("InStockOwnerId_Id");
            long stockInOrgId = currentData.GetDynamicValue<long>("StockInOrgId_Id");
            long stockId = currentData.GetDynamicValue<long>("StockId_Id");
            long pickStockId = currentData.GetDynamicValue<long>("StockId_Id");
            long bomId = currentData.GetDynamicValue<long>("BomId_Id");
            long auxptyId = currentData.GetDynamicValue<long>("AuxpropId_Id");
            long lotId = currentData.GetDynamicValue<long>("Lot_Id");
            long materialId = currentData.GetDynamicValue<long>("MaterialId_Id");
            string mtoNo = currentData.GetDynamicValue<string>("MtoNo");

            // Unlike the other fields, the material condition is always added, even when
            // materialId is 0.
            filterString.AppendFormat(" AND FMaterialID2={0} ", materialId);
            if (inStockOwnerId != 0)
            {
                filterString.AppendFormat(" AND FOwnerID={0} ", inStockOwnerId);
            }
            if (stockInOrgId != 0)
            {
                filterString.AppendFormat(" AND FSupplyOrg ={0} ", stockInOrgId);
            }
            if (stockId != 0)
            {
                filterString.AppendFormat(" AND FStockID={0} ", stockId);
            }
            if (auxptyId != 0)
            {
                filterString.AppendFormat(" AND FAuxPropID={0} ", auxptyId);
            }
            if (lotId != 0)
            {
                filterString.AppendFormat(" AND FLot ={0} ", lotId);
            }
            if (!mtoNo.IsNullOrEmptyOrWhiteSpace())
            {
                // Doubles single quotes so the MTO number stays inside its SQL string literal; for
                // example, A'1 becomes 'A''1'.
                filterString.AppendFormat(" AND FMtoNo ='{0}' ", mtoNo.Replace("'", "''"));
            }
            // 是否过滤bom：物料库存属性启用时才过滤bom
            DynamicObject materialObj = currentData.GetDynamicValue<DynamicObject>("MaterialId");
            if (!materialObj.IsNullOrEmpty())
            {
                DynamicObjectCollection invPtyEntity = materialObj.GetDynamicValue<DynamicObjectCollection>("MaterialInvPty");
                if (!invPtyEntity.IsEmpty())
                {
                    DynamicObject invPtyRow = invPtyEntity.Where(x => x.GetDynamicValue<long>("InvPtyId_Id") == 10003).FirstOrDefault();
                    // 是否启用库存
                    bool invPtyIsEnable = invPtyRow.GetDynamicValue<bool>("IsEnable");
                    if (invPtyIsEnable)
                    {
                        filterString.AppendFormat("  AND FBomId2={0}", bomId);
                    }
                }
            }
            // A correlated subquery keeps only rows whose FMOID and FMOENTRYID point to an order
            // entry whose FISSUSPEND is not '1' and whose status is 3, 4 or 5.
            filterString.AppendLine("  AND EXISTS(");
            filterString.AppendLine("            SELECT 1 FROM T_PRD_MO MO INNER JOIN T_PRD_MOENTRY MOE ON MO.FID = MOE.FID");
            filterString.AppendLine("            INNER JOIN T_PRD_MOENTRY_A MOEA  ON MOE.FENTRYID = MOEA.FENTRYID");
            filterString.AppendLine("            WHERE MO.FID=FMOID AND MOE.FENTRYID=FMOENTRYID");
            filterString.AppendFormat("          AND MOE.FISSUSPEND!='1' AND  MOEA.FSTATUS IN ('{0}', '{1}', '{2}')  ",
                 3, 4, 5);
            filterString.AppendLine("  )");
            return filterString.ToString();
        }

        /// <summary>
        /// 验证权限
        /// </summary>
        /// <returns>是否有权限</returns>
        private bool ValidatePermission()
        {
            bool result = true;
            // Checks the permission item on PRD_PPBOM before the lookup list opens. On failure it
            // shows a message and returns false.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form((IDynamicFormView)this.View, "PRD_PPBOM", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!result)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911", SubSystemType.MFG, new object[0]), 0);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 新增/修改 表体的选单列时- 查看生产订单
        /// </summary>
        /// <param name="e">按钮单元格点击事件参数</param>
        /// <param name="fieldKey">单据编号栏位Key</param>
        private void ShowMoBill(EntryButtonCellClickEventArgs e, string fieldKey)
        {
            // The cell holds a bill number rather than an id, so the order's FID has to be queried
            // by FBillNo.
            string moBillNo = this.View.Model.GetValue(fieldKey, e.Row) as string;

            QueryBuilderParemeter paramete = new QueryBuilderParemeter();
            paramete.FormId = "PRD_MO";
            paramete.SelectItems.Add(new SelectorItemInfo("FID"));
            // A null bill number becomes an empty string, and quotes are doubled so the value
            // stays a single SQL literal. If no order matches, nothing opens.
            paramete.FilterClauseWihtKey = string.Format(" FBillNo = '{0}' ", (moBillNo ?? string.Empty).Replace("'", "''"));
            DynamicObjectCollection dyc = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramete, null);
            if (dyc != null && dyc.Count > 0)
            {
                // FID is the only selected column, so the first column of the first matching row
                // is the order id, opened read-only.
                long moId = Convert.ToInt64(dyc[0][0]);
                BillShowParameter billShow = new BillShowParameter();
                billShow.FormId = "PRD_MO";
                billShow.Status = OperationStatus.VIEW;
                billShow.PKey = moId.ToString();
                this.View.ShowForm(billShow);
            }
        }

        /// <summary>
        /// 刷新单据体用料选单清单
        /// </summary>
        private void FillEntryItems()
        {
            MoSearchParam filter = this.GetFilter();

            // A start date after the end date stops with an error; equal dates are accepted.
            if (DateTime.Compare(filter.startDate, filter.endDate) > 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("单据的结束日期必须大于等于开始日期！", "015078000002387", SubSystemType.MFG, new object[0]), "", 0);
            }
            else
            {
                IOperationResult operationResult = new OperationResult();
                TaskProxyItem taskProxy = new TaskProxyItem();
                // The task proxy calls GetDynamicObjectItems by class and method name with Context
                // and the filter as arguments, in that order. The task id is copied into
                // filter.computerId before the arguments are set.
                List<object> prmList = new List<object>
                {
                    this.Context,
                    filter
                };
                filter.computerId = taskProxy.TaskId;
                taskProxy.Parameters = prmList.ToArray();
                taskProxy.ClassName = "IxbeNo.MFG.PRD.App.Core.MoDirectSending.MoDirectSendingService,IxbeNo.MFG.PRD.App.Core";
                taskProxy.ProgressQueryInterval = 1;
                taskProxy.MethodName = "GetDynamicObjectItems";

                // The loading title is chosen by comparing the source bill type to PRD_MORPT
                // without regard to case.
                if (filter.sourceBillType.ToUpperInvariant() == "PRD_MORPT")
                {
                    taskProxy.Title = ResManager.LoadKDString("获取符合条件的生产汇报单数据", "0151515151805000012722", SubSystemType.MFG, new object[0]);
                }
                else
                {
                    taskProxy.Title = "获取符合条件的生产订单数据";
                }

                FormUtils.ShowLoadingForm(this.View, taskProxy, null, true,
                    delegate (IOperationResult op)
                    {
                        List<DynamicObject> datas = (List<DynamicObject>)op.FuncResult;
                        FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_DirectSending", true);
                        EntryEntity entryEntity = meta.BusinessInfo.GetEntryEntity("FEntity");
                        DynamicObjectCollection entityDataObject = (DynamicObjectCollection)this.View.Model.GetEntityDataObject(entryEntity);
                        // Existing rows are cleared before success is checked, so a failed or
                        // empty query leaves an empty grid after the refresh.
                        entityDataObject.Clear();
                        if (op.IsSuccess && !ListUtils.IsEmpty<DynamicObject>(datas))
                        {
                            // Seq numbers run from 1 in the order the service returned the rows.
                            int seq = 1;
                            foreach (DynamicObject po in datas)
                            {
                                po.SetDynamicObjectItemValue("Seq", seq);
                                seq++;
                                entityDataObject.Add(po);

                                // 判断BOMID是否启用库存，决定是否清空
                                bool BomIdIsEnable = this.IsBomEnable(po);
                                // When the material does not enable the checked inventory
                                // property, the row loses both its BomId reference and its id.
                                if (!BomIdIsEnable)
                                {
                                    po.SetDynamicObjectItemValue("BomId", null);
                                    po.SetDynamicObjectItemValue("BomId_Id", 0);
                                }
                            }
                            this.View.UpdateView("FEntity");
                            LockEntity();
                            SetRowTypeCellTextAlign();
                            // Locking, alignment and StartMoOrMoRptNetWorkCtrl run only when rows
                            // were loaded; otherwise only the view is refreshed.
                            StartMoOrMoRptNetWorkCtrl();
                        }
                        else
                        {
                            this.View.UpdateView("FEntity");
                        }
                    }
                );
            }
        }

        /// <summary>
        /// 判断BOMID是否启用库存
        /// </summary>
        /// <param name="rowData">分录行数据</param>
        private bool IsBomEnable(DynamicObject rowData)
        {
            // Returns false when the material is missing, has no inventory property rows, or has
            // no row with InvPtyId_Id 10003. Otherwise it returns that row's IsEnable.
            DynamicObject materialObj = rowData.GetDynamicValue<DynamicObject>("MaterialId");
            if (!materialObj.IsNullOrEmpty())
            {
                DynamicObjectCollection invPtyEntity = materialObj.GetDynamicValue<DynamicObjectCollection>("MaterialInvPty");
                if (!invPtyEntity.IsEmpty())
                {
                    DynamicObject invPtyRow = invPtyEntity.Where(x => x.GetDynamicValue<long>("InvPtyId_Id") == 10003).FirstOrDefault();
                    if (invPtyRow != null)
                    {
                        return invPtyRow.GetDynamicValue<bool>("IsEnable");
                    }
                }
            }
            return false;
        }
    }
}
