/*
 * Turns the checked material-picking rows of the direct-sending form's tree entry into picking
 * bills. The entry collection "Entity" holds stock-in rows and picking rows side by side. A
 * picking row carries the same RowId as its parent stock-in row, and RowType tells the two kinds
 * apart (1 stock-in, 2 picking). Helper methods copy edited values from a stock-in row down to its
 * picking rows, switch the location field on or off, split a stock-in quantity over picking rows
 * and reset the search fields. BuildTargetPickMtrlBills checks the selection, then either builds
 * the bills through the service helper and refreshes the view, or opens a picking bill
 * interactively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单完工入库单 直送领料单
    /// </summary>
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 生产领料新增表体正常行的时候需求要计算本次领料数量 根据关系找到对应的入库行的已入库数 并扣减已领料数得到本次领料数量
        /// </summary>
        /// <param name="stockInRow"></param>
        /// <param name="dyMatchPickMtrls"></param>
        private void SetCalculatePickMtrlQty(DynamicObject stockInRow, List<DynamicObject> dyMatchPickMtrls)
        {
            // The stock-in quantity is used as a running remainder, and each picking row in list
            // order takes what it still needs until nothing is left. For example, 10 spread over
            // rows needing 4 and 8 gives 4, then 6, and 0 to any later row.
            var inStockQty = stockInRow.GetDynamicValue<decimal>("BasePickQty", 0);
            foreach (var calcItem in dyMatchPickMtrls)
            {
                // A negative remaining-to-pick amount counts as zero, so such a row takes nothing
                // and never adds to the remainder.
                var dwNoPickQty = calcItem.GetDynamicValue<decimal>("BaseYetPickOrNoPickQty", 0);
                if (dwNoPickQty < 0)
                {
                    dwNoPickQty = 0;
                }
                // A negative starting quantity is treated as nothing to hand out, so every row
                // then gets zero.
                if (inStockQty < 0)
                {
                    inStockQty = 0;
                }
                //已无可分配数量
                if (inStockQty == 0)
                {
                    // Once the remainder is used up, each later row gets zero in both the picking
                    // quantity and the stock-in/picking quantity.
                    calcItem.SetDynamicObjectItemValue("BasePickQty", 0);
                    calcItem.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", 0);
                }
                //分配完了直接取剩余的
                else if (inStockQty <= dwNoPickQty)
                {
                    // The remainder fits within this row's need, so the row takes all of it and
                    // the rows after it fall into the zero branch.
                    calcItem.SetDynamicObjectItemValue("BasePickQty", inStockQty);
                    calcItem.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", inStockQty);
                    inStockQty = 0;
                }
                //分配完了有剩余需要继续匹配下一笔领料
                else
                {
                    // This row needs less than the remainder, so it takes its full need and the
                    // rest carries over to the next row.
                    calcItem.SetDynamicObjectItemValue("BasePickQty", dwNoPickQty);
                    calcItem.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", Math.Min(dwNoPickQty, dwNoPickQty));
                    inStockQty = inStockQty - dwNoPickQty;
                }
            }
        }

        /// <summary>
        /// 初始化查询条件中的值
        /// </summary>
        private void InitalSearchParam()
        {
            // Sets the workshop to null and the order id, material number and bill number search
            // fields to empty strings.
            this.View.Model.SetValue("FWorkShop", null);
            this.View.Model.SetValue("FHeadMoBillId", string.Empty);
            this.View.Model.SetValue("FHeadMaterialNum", string.Empty);
            this.View.Model.SetValue("FHeadBillNo", string.Empty);
        }

        /// <summary>
        /// 入库行值变更 批量改对应领料行属性
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="e"></param>
        private void SetDefaultValueByPickMtrlRow(string fieldKey, DataChangedEventArgs e)
        {
            // e.Row indexes FEntity, and the RowId of the edited row is the key it shares with its
            // child picking rows.
            var pickMtrlRow = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), e.Row);
            var rowId = pickMtrlRow.GetDynamicValue<string>("RowId", null); //获取当前行的RowId
            var rowType = pickMtrlRow.GetDynamicValue<string>("RowType", null); //获取当前行的rowType
            // Only stock-in rows push values down; an edit made on a picking row (type "2") stays
            // on that row.
            if (rowType.Equals("2"))//领料行不处理
            {
                return;
            }
            var treeEntities = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);//树形分录
            // Child rows are the rows of the same collection that have this RowId and row type
            // "2"; their position in treeEntities is the row index that SetValue needs.
            List<DynamicObject> dyMatchStorckInRows = treeEntities.Where(x => x.GetDynamicValue<string>("RowId", null) == rowId && x.GetDynamicValue<string>("RowType", null).Equals("2")).ToList();//匹配到领料行
            if (ListUtils.IsEmpty(dyMatchStorckInRows))//防止出现脏数据
            {
                return;
            }
            // Children without an entry bill number are skipped. The value is written through
            // Model.SetValue at each child's index, unlike the auxiliary-property copy below,
            // which writes to the data objects directly.
            for (var i = dyMatchStorckInRows.Count - 1; i >= 0; i--)
            {
                var entry_BillNo = dyMatchStorckInRows[i].GetDynamicValue<string>("EntryBillNo", null);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entry_BillNo))
                {
                    this.View.Model.SetValue(fieldKey, e.NewValue, treeEntities.IndexOf(dyMatchStorckInRows[i]));
                }
            }
        }

        /// <summary>
        /// 辅助属性更改，同步到对应领料行的AuxpropId_id 
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="row"></param>
        private void SetDefaultAuxpropIdValueByPickMtrlRow(string fieldKey, int row)
        {
            // Unlike the method above, this one does not check the type of the edited row, so an
            // edit on a picking row is also matched against the rows that share its RowId.
            var pickMtrlRow = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), row);
            var rowId = pickMtrlRow.GetDynamicValue<string>("RowId", null); //获取当前行的RowId
            var treeEntities = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);//树形分录
            List<DynamicObject> dyMatchStorckInRows =
                treeEntities.Where(x => x.GetDynamicValue<string>("RowId", null) == rowId && x.GetDynamicValue<string>("RowType", null).Equals("2")).ToList();//匹配到领料行
            if (ListUtils.IsEmpty(dyMatchStorckInRows))//防止出现脏数据
            {
                return;
            }
            // The auxiliary-property object and its id are both copied, so each child row gets the
            // reference together with its key.
            var obj_auxpropId = pickMtrlRow.GetDynamicValue<DynamicObject>("AuxpropId", null);
            var auxpropid_Id = pickMtrlRow.GetDynamicValue<long>("AuxpropId_Id", 0);

            // Only children that carry an entry bill number are updated, and each is found again
            // in the collection by reference.
            for (var i = dyMatchStorckInRows.Count - 1; i >= 0; i--)
            {
                var entry_BillNo = dyMatchStorckInRows[i].GetDynamicValue<string>("EntryBillNo", null);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entry_BillNo))
                {
                    treeEntities[treeEntities.IndexOf(dyMatchStorckInRows[i])].SetDynamicObjectItemValue("AuxpropId_Id", auxpropid_Id);
                    treeEntities[treeEntities.IndexOf(dyMatchStorckInRows[i])].SetDynamicObjectItemValue("AuxpropId", obj_auxpropId);
                }
            }
        }

        /// <summary>
        /// 分录锁定
        /// </summary>
        /// <param name="e"></param>
        private void LockEntityByStockLocId(DataChangedEventArgs e)
        {
            // The location field is enabled or disabled per row, and only for stock-in rows.
            var pickMtrlRow = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), e.Row);
            var rowType = pickMtrlRow.GetDynamicValue<string>("RowType", null); //获取当前行的rowType
            if (rowType.Equals("2"))//领料行不处理
            {
                return;
            }
            //通过物料和仓库控制仓位字段是否可以编辑
            var dyStock = pickMtrlRow.GetDynamicValue<DynamicObject>("StockId", null);
            // The warehouse's IsOpenLocation flag decides whether FStockLocId can be edited on
            // this row; a false or missing flag disables it.
            var bIsOpenLocation = dyStock.GetDynamicValue<bool>("IsOpenLocation", false);
            if (bIsOpenLocation)
            {
                MFGBillUtil.SetEnabled(this.View, "FStockLocId", pickMtrlRow, true);

            }
            else
            {
                MFGBillUtil.SetEnabled(this.View, "FStockLocId", pickMtrlRow, false);

            }
        }

        /// <summary>
        /// 整理需要生成领料的数据
        /// </summary>
        private void BuildTargetPickMtrlBills()
        {
            var treeEntities =  this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);//树形分录
            // With an empty entry there is nothing to validate or build, so the method returns
            // without a message.
            if (ListUtils.IsEmpty(treeEntities))//防止出现脏数据
            {
                return;
            }
            #region 校验
            //校验数据
            var inStockRow = 1;//入库
            // Row type codes used by the filters below: 1 marks stock-in rows and 2 marks picking
            // rows.
            var pickMtrlRow = 2;//领料

            //没勾选领料行则提示
            var dyCurrPickMtrlRows = treeEntities.Where(x => x.GetDynamicValue<bool>("Check", false) && x.GetDynamicValue<int>("RowType", 0) == pickMtrlRow).ToList();
            // With no checked picking row, a notice is shown and no bill is built.
            if (ListUtils.IsEmpty(dyCurrPickMtrlRows))//防止出现脏数据
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择领料行数据。", "0151515151805000012709", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            //勾选入库行则提示
            var dyCurrInStockRows = treeEntities.Where(x => x.GetDynamicValue<bool>("Check", false) && x.GetDynamicValue<int>("RowType", 0) == inStockRow).ToList();
            // Any checked stock-in row aborts the action, because picking accepts picking rows
            // only.
            if (!ListUtils.IsEmpty(dyCurrInStockRows))//防止出现脏数据
            {
                View.ShowErrMessage(ResManager.LoadKDString("【生产领料】操作只允许勾选领料行数据", "0151515151805000012710", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            //库存状态不可领料的领料行
            var noPickSeq = new List<long>();
            // Collects the row numbers of checked picking rows whose stock status has NotGet set;
            // rows with no stock status pass.
            foreach (var row in dyCurrPickMtrlRows)
            {
                // 获取本行的行号
                var currSeq = row.GetDynamicValue<long>("Seq", 0);

                // 取得本行的库存状态
                var stockStatus = row.GetDynamicValue<DynamicObject>("StockStatusId", null);

                if (!ObjectUtils.IsNullOrEmpty(stockStatus))
                {
                    // 库存状态是否不可领料
                    var notGet = stockStatus.GetDynamicValue<bool>("NotGet", false);

                    if (notGet)
                    {
                        // 将当前行号 currSeq 记录到列表中
                        noPickSeq.Add(currSeq);
                    }
                }
            }

            // 存在库存状态不可领料的行，给出错误提示
            if (!ListUtils.IsEmpty(noPickSeq))
            {
                // All blocked row numbers are joined by commas into a single message, and building
                // stops.
                View.ShowErrMessage(
                    string.Format(
                        ResManager.LoadKDString(
                            "生产订单表体勾选的领料行,第{0}行的仓库对应的库存状态不可领料,请调整入库行仓库。",
                            "0151515151805000013148",
                            SubSystemType.MFG
                        ),
                        string.Join(",", noPickSeq)
                    ),
                    "",
                    MessageBoxType.Notice
                );
                return;
            }

            #region 分组处理

            //需要根据父级来分组处理，因为子级领料会改变父级入库的已领料数量，所以需要先统计父级已领料，后续减去所有的本次领料得到剩余可领料
            var dictCurrStorckRows = treeEntities
                .Where(x => x.GetDynamicValue<int>("RowType", 0) == pickMtrlRow && x.GetDynamicValue<bool>("Check", false))
                .GroupBy(x => x.GetDynamicValue<string>("RowId", null)) // 按 RowId
                .ToDictionary(g => g.Key);
            // Stock-in rows are keyed by RowId. ToDictionary throws if two stock-in rows share a
            // RowId, so that RowId must be unique among them; the checked picking rows above are
            // grouped by the same key.
            var dictTotalInstockRows = treeEntities.Where(x => x.GetDynamicValue<int>("RowType", 0) == inStockRow).ToDictionary(o => o.GetDynamicValue<string>("RowId", null));

            #endregion

            #region 校验领料数是否超过父级入库数
            // Holds the row numbers of picking rows that fail the quantity check below.
            var dictGroupedDyInstockRows = new List<long>();
            // Maps "PPBOMEntryId_ParentRowId" to the parent stock-in row and is passed to the
            // build as SelectStockInDatas; Dictionary.Add throws on a repeated key.
            var dictDySelectRow = new Dictionary<string, DynamicObject>();
            foreach (var currItem in dyCurrPickMtrlRows)
            {
                var currRowId = currItem.GetDynamicValue<string>("RowId", null);
                var currSeq = currItem.GetDynamicValue<long>("Seq", 0);
                DynamicObject dyInstockRow = null;
                // The parent stock-in row is looked up through the RowId that the picking row
                // shares with it.
                dictTotalInstockRows.TryGetValue(currRowId, out dyInstockRow);
                var yetStockInQty = dyInstockRow.GetDynamicValue<decimal>("BaseYetStockInQty", 0);
                var instockRowId = dyInstockRow.GetDynamicValue<string>("RowId", null);
                IGrouping<string, DynamicObject> dyGroupPickMtrls = null;
                dictCurrStorckRows.TryGetValue(instockRowId, out dyGroupPickMtrls);
                // The sum covers every checked picking row under the same parent, so each row of
                // an oversized group is reported. For example, a parent with 10 already stocked in
                // and checked children picking 6 and 5 gives 11 > 10, and both row numbers are
                // listed. A parent with nothing stocked in yet has 0, so any positive pick fails.
                var totalPickQty = dyGroupPickMtrls.Sum(x => x.GetDynamicValue<decimal>("BaseInStockOrPickMtrlQty", 0));
                //备用在匹配单据时使用
                dictDySelectRow.Add($"{currItem.GetDynamicValue<long>("PPBOMEntryId", 0)}_{currItem.GetDynamicValue<string>("ParentRowId", null)}", dyInstockRow);
                //同组领料行本次领料数量之和超过父级已入库数量
                if (totalPickQty > yetStockInQty)
                {
                    dictGroupedDyInstockRows.Add(currSeq);
                }
            }
            if (!ListUtils.IsEmpty(dictGroupedDyInstockRows))
            {
                // One message lists all failing row numbers and gives both possible causes;
                // nothing is built.
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("请调整生产订单表体第{0}行领料行本次领料数量，原因如下：\n 1、同组领料行本次领料数量之和超过父级入库行【已入库数量】。 \n 2、入库行未先入库，请先选择入库行做【生产入库】操作。", "0151515151805000013097", SubSystemType.MFG), string.Join(",", dictGroupedDyInstockRows)), "", MessageBoxType.Notice);
                return;
            }

            #endregion

            #endregion
            #region 构造需要下推的数据

            // The checked picking rows become the selected rows handed to the conversion below.
            List<ListSelectedRow> lstListSelectedRows = PickMtrlEntryData2SelectRowType(dyCurrPickMtrlRows);

            #endregion

            #region 领料单生成

            //构建下推数
            OperateOption lastOption = OperateOption.Create();
            // The option carries an interaction flag that names a stock update service type by its
            // assembly-qualified name.
            lastOption.AddInteractionFlag("IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core");
            // Targets the picking bill form through the direct-send conversion rule and passes the
            // checked rows, the form's head data and the option; OptionName receives the picking
            // row type code 2.
            var paraBuildBill = new IxbeNo.Core.MFG.PRD.MoDirectSending.BuildBillParam
            {
                TargetFormId = "PRD_PickMtrl",//领料单
                ConvertRuleKey = "PRD_MODIRECTSENDTOPICKMTRL",//领料单转换规则
                RelationEntitys = dyCurrPickMtrlRows,
                BizSelectRows = lstListSelectedRows,
                MoSendHeadData = this.View.Model.DataObject,
                Option = lastOption,
                OptionName = pickMtrlRow
            };
            // The parent-row map travels to the build as a variable on the option.
            paraBuildBill.Option.SetVariableValue("SelectStockInDatas", dictDySelectRow);
            //处理物料启用序列号管理的情况 交互式库存直送还是需要支持序列号
            var snManageRows = GetSNManageRowInfo(dyCurrPickMtrlRows, Enums.Enu_PRD_DirectSendingRowType.PickMtrl);
            // Serial-number-managed rows require interactive sending. Without it, their entry
            // numbers are listed and building stops. With interactive sending on, this branch is
            // taken even when no row is serial-managed.
            if (!ListUtils.IsEmpty(snManageRows) || this.isInteractiveSend)
            {
                if (!this.isInteractiveSend)
                {
                    View.ShowErrMessage(string.Format("第{0}行物料启用序列号管理，请选择交互式直送", string.Join(",", snManageRows.Select(o => ((dynamic)o).EntrySeq).ToList())), "", MessageBoxType.Notice);

                }
                else
                {
                    // The material ids of the serial-managed rows, the build parameter and the
                    // parent-row map go to SplitBuildBillParam, and the result opens a picking
                    // bill for the user instead of saving one here.
                    var lstSendIds = snManageRows.Select(o => (long)((dynamic)o).EntryMaterialId).ToList();
                    var paraBuild = SplitBuildBillParam(paraBuildBill, lstSendIds, dictDySelectRow);
                    OpenPickMtrlBill(paraBuild);
                }
            }
            else
            {
                // In the non-interactive path, the service helper builds the picking bills in one
                // call.
                var billInfos = MoDirectSendingServiceHelper.BuildPickMtrlAction(this.Context, paraBuildBill);
                Dictionary<string, object> dicReturnInfo = new Dictionary<string, object>();
                if (billInfos.IsSuccess)
                {
                    // The result is stored under the "PickMtrl" key, which RefreshViewPickMtrlData
                    // reads to reload the picking data.
                    dicReturnInfo.Add("PickMtrl", billInfos.FuncResult);
                    this.RefreshViewPickMtrlData(dicReturnInfo); //刷新数据

                    //需要锁定不可编辑
                    LockEntity();
                    //需要设置提示文本的字体对齐方式
                    SetRowTypeCellTextAlign();

                    // After the refresh, the row lock and the text alignment, the operation result
                    // is shown in the batch tips view.
                    this.View.ShowOperateResult(billInfos.OperateResult, "BOS_BatchTips");

                }
                else
                {
                    // On failure, all validation messages are joined one per line; if there are
                    // none, no message is shown.
                    var stringBuilder = new StringBuilder();
                    foreach (ValidationErrorInfo validationErrorInfo in billInfos.ValidationErrors)
                    {
                        stringBuilder.AppendLine(validationErrorInfo.Message);
                    }
                    if (stringBuilder.Length > 0)
                    {
                        View.ShowErrMessage(stringBuilder.ToString(), "", MessageBoxType.Notice);
                    }
                }
            }

            #endregion

        }
    }
}
