/*
 * Helpers for a dynamic-form plug-in built around the entry grid FEntity, whose rows have RowType
 * 1 or RowType 2; a RowType 2 row is tied to a RowType 1 row by sharing its RowId. Some methods
 * tidy the grid: they copy a RowType 1 row's BOM to its RowType 2 rows, delete RowType 2 rows
 * without an order number and fully received RowType 1 rows, and align the row-type cell.
 * GetFilter reads the header into a MoSearchParam and uses SplitMaterialNumber to flatten a
 * multi-select material field into a semicolon list. ShowSourceBill and ShowHeadMoBill open
 * selection lists and write the chosen bill numbers back to header fields, joined with semicolons.
 * OpenInStockBill checks a permission, converts each BuildBillParam into PRD_INSTOCK data and
 * opens one form with all of it.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.MFG.EntityHelper;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///  设置领料行的BOM版本
        /// </summary>
        /// <param name="rowId">行标识</param>
        private void SetPickMtrlRowBomVersion(string rowId = "")
        {

            // 获取整个单据体行
            IEnumerable<DynamicObject> allRows = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // Returns early when the entry has no rows.
            if (allRows.IsEmpty())
            {
                return;
            }

            // 基于行标识过滤
            if (!rowId.IsNullOrEmptyOrWhiteSpace())
            {
                // With a rowId, only rows sharing that RowId remain, so one RowType 1 row and its
                // RowType 2 rows are processed; an empty or whitespace rowId keeps every row. The
                // filter is lazy and runs again for each ToList below.
                allRows = allRows.Where(o => o.GetDynamicValue<string>("RowId") == rowId);
            }

            // 取出领料相关行类型
            int inStockType = 1;
            int pickMtrlType = 2;
            // Despite its name, inStockRow holds the BOM reference object, not a row; it and bomId
            // are reassigned before every use.
            DynamicObject inStockRow = null;
            long bomId = 0;
            List<DynamicObject> inStockRows = allRows.Where(o => o.GetDynamicValue<int>("RowType", 0) == inStockType).ToList();
            List<DynamicObject> allPickMtrlRows = allRows.Where(o => o.GetDynamicValue<int>("RowType", 0) == pickMtrlType).ToList();
            // Without RowType 2 rows there is nothing to receive a BOM, so RowType 1 rows are left
            // untouched.
            if (allPickMtrlRows.IsEmpty())
            {
                return;
            }

            // 归类领料相关行
            var pickRowsGroupByIds = allPickMtrlRows.GroupBy(o => o.GetDynamicValue<string>("RowId")).ToDictionary(key => key.Key);
            // RowType 2 rows with no RowType 1 row of the same RowId keep their BOM. If two
            // RowType 1 rows share a RowId, both write the same group and the later one in grid
            // order wins.
            foreach (var inStockRowItem in inStockRows)
            {
                string rowIdItem = inStockRowItem.GetDynamicValue<string>("RowId");
                IGrouping<string, DynamicObject> rowIdGroups = null;
                if (pickRowsGroupByIds.TryGetValue(rowIdItem, out rowIdGroups))
                {
                    // Both the reference object and its BomId_Id key are copied, so the pair stays
                    // consistent on each target row.
                    inStockRow = inStockRowItem.GetDynamicValue<DynamicObject>("BomId");
                    bomId = inStockRowItem.GetDynamicValue<long>("BomId_Id");
                    // 赋值领料行相关参数
                    foreach (var pickMtrlRowItem in rowIdGroups)
                    {
                        pickMtrlRowItem.SetDynamicObjectItemValue("BomId", inStockRow);
                        pickMtrlRowItem.SetDynamicObjectItemValue("BomId_Id", bomId);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// 获取查询参数
        /// </summary>
        /// <returns></returns>
        private MoSearchParam GetFilter()
        {
            // Every string criterion is turned into an empty string when its field is null,
            // including a null from SplitMaterialNumber, so the search parameter carries no null
            // strings.
            MoSearchParam moSearchParam = new MoSearchParam();

            // 主业务组织
            long orgId = View.Model.DataObject.GetDynamicValue<long>("OrgId_Id", 0);
            // 生产车间
            long workShopId = View.Model.DataObject.GetDynamicValue<long>("WorkShop_Id", 0);
            // 源单类型
            string sourceBill = View.Model.DataObject.GetDynamicValue<string>("SourceBill", null);
            // 只匹配健在完工生产订单
            bool isSuspend = View.Model.DataObject.GetDynamicValue<bool>("MatchFinishMo");
            // 生产订单
            string moBillId = View.Model.DataObject.GetDynamicValue<string>("HeadMoBillId", null);
            // 源单单号
            string sourceBillNo = View.Model.DataObject.GetDynamicValue<string>("HeadBillNo", null);
            // 起始日期
            object startDate = View.Model.DataObject.GetDynamicValue<object>("HeadBillDate", null);
            // 截至日期
            object endDate = View.Model.DataObject.GetDynamicValue<object>("EndDate", null);
            // 下推类型
            string sendStatus = View.Model.DataObject.GetDynamicValue<string>("SendStatus", null);
            // 领料方式
            string pickType = View.Model.DataObject.GetDynamicValue<string>("PickType", null);
            // 物料编码
            string materialNumber = SplitMaterialNumber("FHeadMaterialNum");

            moSearchParam.orgId = orgId == 0 ? 0 : orgId;
            moSearchParam.workShopId = workShopId == 0 ? 0 : workShopId;
            moSearchParam.sourceBillType = sourceBill == null ? string.Empty : sourceBill;
            moSearchParam.moBillNo = moBillId == null ? string.Empty : moBillId;
            moSearchParam.matchFinishMo = isSuspend;
            moSearchParam.materialNum = materialNumber == null ? string.Empty : materialNumber;
            moSearchParam.sourceBillNo = sourceBillNo == null ? string.Empty : sourceBillNo;
            moSearchParam.sendStatus = sendStatus == null ? string.Empty : sendStatus;
            moSearchParam.pickType = pickType == null ? string.Empty : pickType;
            // With no start date, the lower bound becomes SqlDateTime.MinValue, the earliest value
            // a SQL Server datetime accepts, converted through its string form.
            moSearchParam.startDate = startDate == null ? System.Convert.ToDateTime(System.Data.SqlTypes.SqlDateTime.MinValue.ToString()) : (DateTime)startDate;
            // A chosen end date is stretched to the last second of its day, e.g. the 5th at 08:00
            // becomes the 5th at 23:59:59, so bills from later that day still match; with no end
            // date the current system time is the bound.
            moSearchParam.endDate = endDate == null ? TimeServiceHelper.GetSystemDateTime(View.Context) : ((DateTime)endDate).Date.AddHours(23).AddMinutes(59).AddSeconds(59);

            return moSearchParam;
        }
        /// <summary>
        /// 分割物料编码
        /// </summary>
        /// <param name="fieldKey">物料标识</param>
        /// <returns></returns>
        private String SplitMaterialNumber(string fieldKey)
        {
            // 定义物料编码集合
            List<string> materialNumbers = new List<string>();

            // 取出表头物料数据
            DynamicObjectCollection materialDatas = MFGBillUtil.GetValue<DynamicObjectCollection>(View.Model, fieldKey);
            // An empty or missing selection yields an empty string.
            if (materialDatas.IsEmpty())
            {
                return string.Empty;
            }
            foreach (DynamicObject materialData in materialDatas)
            {
                // A null or empty entry stops the method at once with null and drops any numbers
                // already gathered; GetFilter then turns that null into an empty string.
                if (materialData.IsNullOrEmpty())
                {
                    return null;
                }
                // 物料
                var materData = materialData.GetDynamicObjectItemValue<DynamicObject>("HeadMaterialNum");

                // Entries with an empty HeadMaterialNum are skipped, e.g. picks A, empty and B
                // give "A;B".
                if (!materData.IsNullOrEmpty())
                {
                    materialNumbers.Add(materData["Number"].ToString());
                }
            }
            // 分割物料数据
            return string.Join(";", materialNumbers);
        }

        /// <summary>
        /// 设置行类型单元格的对齐方式
        /// </summary>
        private void SetRowTypeCellTextAlign()
        {
            Entity mainEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection rows =
                this.View.Model.GetEntityDataObject(mainEntity);
            // rows.IndexOf searches the collection for each row to get the grid index that
            // SetCellTextAlign needs.
            foreach (DynamicObject row in rows)
            {
                var rowType = row.GetDynamicValue<int>("RowType", 0);
                // RowType 1 rows are left-aligned; every other value, including a missing RowType
                // read as 0, is centered.
                if (rowType == 1)
                {
                    View.GetControl<EntryGrid>("FEntity").SetCellTextAlign("FRowType", "Left", rows.IndexOf(row));
                }
                else {
                    View.GetControl<EntryGrid>("FEntity").SetCellTextAlign("FRowType", "Center", rows.IndexOf(row));
                }
            }
        }

        /// <summary>
        /// 删除为空的领料行
        /// </summary>
        private void DeleteIsNullRow()
        {

            Entity mainEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection rows =
                this.View.Model.GetEntityDataObject(mainEntity);
            // Walks backwards so deleting row i does not shift the indexes of rows not yet
            // visited.
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                string moBillNo = rows[i].GetDynamicValue<string>("MoBillNo", null);
                // RowType is read here as a string and compared with "2", while
                // SetPickMtrlRowBomVersion reads the same field as an int.
                string rowType = rows[i].GetDynamicValue<string>("RowType", null);

                // Only RowType 2 rows with a null, empty or whitespace MoBillNo are removed;
                // RowType 1 rows are kept even without a MoBillNo.
                if (moBillNo.IsNullOrEmptyOrWhiteSpace() && rowType.EqualsIgnoreCase("2"))
                {
                    View.Model.DeleteEntryRow("FEntity", i);
                    continue;
                }
            }
        }

        /// <summary>
        /// 删除领料行下发为空的入库行
        /// </summary>
        private void RemoveStockInRow()
        {
            Entity mainEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection rows =
                this.View.Model.GetEntityDataObject(mainEntity);
            // Walks backwards for the same reason as DeleteIsNullRow, so deletions do not shift
            // rows still to be checked.
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                string rowType = rows[i].GetDynamicValue<string>("RowType", null);
                // Missing quantities default to 0, so a RowType 1 row with neither Qty nor
                // YetStockInQty counts as fully received and is deleted when InStockType is not
                // "1".
                decimal yetStockInQty = rows[i].GetDynamicValue<decimal>("YetStockInQty", 0);
                decimal qty = rows[i].GetDynamicValue<decimal>("Qty", 0);
                string stockInType = rows[i].GetDynamicValue<string>("InStockType", null);

                // A stock-receipt row is dropped when its quantity is fully received (Qty equals
                // YetStockInQty) and InStockType is not "1". A null InStockType counts as not "1".
                if (!"1".Equals(stockInType) && qty == yetStockInQty && rowType.EqualsIgnoreCase("1"))
                {
                    View.Model.DeleteEntryRow("FEntity", i);
                    continue;
                }
            }
            // Refreshes the grid once after all deletions; DeleteIsNullRow does not refresh the
            // grid itself.
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// 显示源单信息单据
        /// </summary>
        /// <param name="orgId">组织</param>
        /// <param name="sourceBill">源单类型</param>
        private void ShowSourceBill(long orgId, string sourceBill)
        {
            // Only PRD_MORPT and PRD_MO, in any letter case, open a selection list; any other
            // source type returns without a message.
            if (!sourceBill.EqualsIgnoreCase("PRD_MORPT") && !sourceBill.EqualsIgnoreCase("PRD_MO"))
            {
                return;
            }
            // Opens the chosen form in the given organization with approved bills only, no filter
            // panel and multi-select on. For PRD_MORPT the SQL from ShowSourceBillOnRptFilter
            // narrows the list; for PRD_MO no extra filter applies.
            ListSelBillShowParameter parameter = new ListSelBillShowParameter
            {
                UseOrgId = orgId,
                FormId = sourceBill.EqualsIgnoreCase("PRD_MORPT") ? "PRD_MORPT" : "PRD_MO",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                IsShowApproved = true,
                IsShowFilter = false,
                MultiSelect = true,
                ParentPageId = View.PageId,
                IsLookUp = true,
                ListFilterParameter = { Filter = sourceBill.EqualsIgnoreCase("PRD_MORPT") ? ShowSourceBillOnRptFilter() : "" },
            };
            // Runs when the list closes; a cancel or an empty selection leaves FHeadBillNo
            // unchanged.
            View.ShowForm(parameter, (result) =>
            {
                var returnData = result.ReturnData;
                if (returnData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection rows = returnData as ListSelectedRowCollection;
                    if (rows.Count > 0)
                    {
                        object sourceBillNo = null;
                        // Selected rows can repeat a bill number, so duplicates are dropped, e.g.
                        // rows from bills A, A and B give "A;B".
                        sourceBillNo = String.Join(";", rows.Select(w => w.BillNo).Distinct().ToArray());
                        View.Model.SetValue("FHeadBillNo", sourceBillNo);
                    }
                }
            });
        }
        /// <summary>
        /// 生产入库单据查询出附加条件
        /// </summary>
        /// <returns></returns>
        private string ShowSourceBillOnRptFilter()
        {
            var whereSql = new StringBuilder();
            // Fixed base condition on document status, cancel status and bill type; the clauses
            // below are appended after it, each starting with AND.
            whereSql.AppendLine(" FDocumentStatus = 'C' AND FCancelStatus = 'A' AND FBillType ='50fa7c2eda7947b89fab5431bf25d48e' ");
            bool isMatchFinishMo = View.Model.DataObject.GetDynamicValue<bool>("MatchFinishMo", false);
            // The branches differ only in whether FSTATUS '6' is accepted. The EXISTS subquery
            // ties each row to its order entry through FMOID and FMOENTRYID and requires that
            // entry not to be suspended, matching the order filter in ShowHeadMoBill.
            if (isMatchFinishMo)
            {
                whereSql.AppendLine("  AND EXISTS(");
                whereSql.AppendLine("            SELECT 1 FROM T_PRD_MO MO INNER JOIN T_PRD_MOENTRY MOE ON MO.FID = MOE.FID");
                whereSql.AppendLine("            INNER JOIN T_PRD_MOENTRY_A MOEA  ON MOE.FENTRYID = MOEA.FENTRYID");
                whereSql.AppendLine("            WHERE MO.FID=FMOID AND MOEA.FSTATUS IN ('4','5','6') AND MOE.FISSUSPEND='0'  AND  MOE.FENTRYID=FMOENTRYID )");
            }
            else
            {
                whereSql.AppendLine("  AND EXISTS(");
                whereSql.AppendLine("            SELECT 1 FROM T_PRD_MO MO INNER JOIN T_PRD_MOENTRY MOE ON MO.FID = MOE.FID");
                whereSql.AppendLine("            INNER JOIN T_PRD_MOENTRY_A MOEA  ON MOE.FENTRYID = MOEA.FENTRYID");
                whereSql.AppendLine("            WHERE MO.FID=FMOID AND MOEA.FSTATUS IN ('4','5') AND MOE.FISSUSPEND='0'  AND  MOE.FENTRYID=FMOENTRYID )");
            }
            // At least one of the qualified, failed, scrap, remade or finished quantities must be
            // positive.
            whereSql.AppendLine(" AND( FQuaQty>0 or FFailQty>0 or FScrapQty>0 or FREMADEQTY>0 or FFinishQty>0)");
            var sendStatus = MFGBillUtil.GetValue<string>(View.Model, "FSendStatus");
            // When FSendStatus is "1", FQAIP splits the rows. 'A' rows need a positive qualified,
            // failed, scrap or remade quantity, and at least one selected quantity must still be
            // below its counterpart. 'B' rows need the selected stock-in or pick quantity to be
            // below FFinishQty.
            if (sendStatus == "1")
            {
                whereSql.AppendLine(" AND (FQAIP='B' OR ( FQAIP='A' and (FQuaQty>0 or FFailQty>0 or FScrapQty>0 or FREMADEQTY>0 )))");
                whereSql.AppendLine(" AND ( ( FQAIP='A' and ((FStockInQuaSelOty + FPICKMTRLSELQTY)<FQuaQty or FStockInFailSelQty<FFailQty or FSelScrapInQty<FScrapQty or FStockInReMadeSelQty<FREMADEQTY or FPickMtrlSelQty<FQuaQty ) ) or (FQAIP='B' and (FStockInQuaSelOty< FFinishQty or FPickMtrlSelQty<FFinishQty)))");
            }
            return whereSql.ToString();
        }
        /// <summary>
        /// 显示生产订单
        /// </summary>
        /// <param name="orgId">组织</param>
        /// <param name="matchFinishMo">是否匹配完工生产订单</param>
        private void ShowHeadMoBill(long orgId, bool matchFinishMo)
        {
            ListSelBillShowParameter parameter = new ListSelBillShowParameter();
            // With orgId 0 no list opens and no message is shown.
            if (orgId != 0)
            {
                parameter.UseOrgId = orgId;
                parameter.FormId = "PRD_MO";
                parameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                parameter.IsShowApproved = true;
                parameter.IsShowFilter = false;
                parameter.MultiSelect = true;
                parameter.IsLookUp = true;
                #region 附加条件
                string filter = string.Empty;
                // 按业务状态过滤生产订单，并且不为挂起的
                if (matchFinishMo)
                {
                    filter = " FSTATUS IN ('4','5','6') ";
                }
                else
                {
                    filter = " FSTATUS IN ('4','5') ";
                }
                // Suspended orders are always excluded; JoinFilterString adds that condition to
                // the status condition with AND.
                filter = StringUtils.JoinFilterString(filter, "FISSUSPEND='0'", "AND");

                // 按来源单据过滤业务流程
                string sourceBill = MFGBillUtil.GetValue<string>(View.Model, "FSourceBill");
                // These comparisons are case-sensitive, unlike those in ShowSourceBill; any other
                // source type adds no business-flow condition.
                if (sourceBill == "PRD_MO")
                {
                    filter = StringUtils.JoinFilterString(filter, "FBFLowId = 'f11b462a-8733-40bd-8f29-0906afc6a201'", "AND");
                }
                else if (sourceBill == "PRD_MORPT")
                {
                    filter = StringUtils.JoinFilterString(filter, "FBFLowId = 'f6e6eec3-5267-4f02-8593-b633da508a72'", "AND");
                }
                #endregion
                parameter.ListFilterParameter.Filter = filter;
                parameter.ParentPageId = View.PageId;
                View.ShowForm(parameter, (result) =>
                {
                    var returnData = result.ReturnData;
                    if (returnData is ListSelectedRowCollection)
                    {
                        ListSelectedRowCollection rows = returnData as ListSelectedRowCollection;
                        if (rows.Count > 0)
                        {
                            object moBilllId = null;
                            // Duplicate bill numbers from several selected rows are dropped before
                            // joining, e.g. A, A, B give "A;B", which is stored in FHeadMoBillId.
                            moBilllId = String.Join(";", rows.Select(w => w.BillNo).Distinct().ToArray());
                            View.Model.SetValue("FHeadMoBillId", moBilllId);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 初始化组织
        /// </summary>
        private void InitPrdOrgId()
        {
            // 获取当前登录用户的主业务组织
            View.Model.SetValue("FOrgId", this.Context.CurrentOrganizationInfo.ID);
            View.UpdateView("FOrgId");
        }
        /// <summary>
        /// BOM基础资料表过滤方式
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private string GetBomListFilterByMaterial(int rowIndex)
        {
            var entryDatas = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // rowIndex must be a valid index into Entity. E.g. material id 1001 gives "
            // FMATERIALID=1001"; a row without a material gives FMATERIALID=0.
            DynamicObject entryData = entryDatas[rowIndex];
            long materialId = entryData.GetDynamicValue<long>("MaterialId_Id", 0);
            return " FMATERIALID=" + materialId;
        }
        /// <summary>
        ///  创建生产入库单权限
        /// </summary>
        bool haveCreateInStockAuth
        {
            get
            {
                // Evaluated on every read, so each check calls the permission service again. Both
                // permission properties pass the same permission item id, each against its own
                // business object.
                return PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject() { Id = "PRD_INSTOCK" }, "fce8b1aca2144beeb3c6655eaf78bc34").Passed;
            }

        }
        /// <summary>
        /// 创建生产领料单权限
        /// </summary>
        bool haveCreatePickMtrlAuth
        {
            get
            {
                return PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject() { Id = "PRD_PickMtrl" }, "fce8b1aca2144beeb3c6655eaf78bc34").Passed;
            }

        }
        /// <summary>
        /// 打开生产入库单
        /// </summary>
        /// <param name="buildBillParams">下推生成的单据参数</param>
        private void OpenInStockBill(List<BuildBillParam> buildBillParams)
        {
            // Without permission a warning is shown and nothing is converted.
            if (!haveCreateInStockAuth)
            {
                View.ShowWarnningMessage("你没有当前生产入库单的新建权限!");
                return;
            }

            var stockInDatas = new List<DynamicObject>();
            // Each parameter is converted separately and the results are pooled, so one form opens
            // with the data of every parameter; parameters that produce nothing are skipped.
            foreach (var param in buildBillParams)
            {
                // 生成生产入库单数据
                var buildStockInData = MoDirectSendingServiceHelper.GetTargetDataByBillConvertOnInStock(this.Context, param);
                // 缓存生产入库单数据
                if (!buildStockInData.IsEmpty())
                {
                    stockInDatas.AddRange(buildStockInData);
                }

            }
            // The form opens only if at least one parameter produced data; otherwise a warning is
            // shown.
            if (stockInDatas.IsEmpty())
            {
                View.ShowWarnningMessage("没有符合的入库数据!");
                return;
            }
            BillShowParameter showParameter = GetBillShowParameter("PRD_INSTOCK", stockInDatas);
            // When the form closes, InStockBillMiddleClose receives the original parameters, the
            // close result and the pooled data.
            View.ShowForm(showParameter, (result) =>
                {
                    InStockBillMiddleClose(buildBillParams, result, stockInDatas);
                });
        }
    }
}
