/*
 * Checks the issue-pick form's state before an inventory query and loads the on-hand inventory
 * tab. RefreashVerify inspects the production organization and the summary grid (SUMEntity).
 * ValidateQty and ValidateSurplusQty check inventory rows against available quantity and leftover
 * allocation, returning false with a message that lists the failing row numbers. FillInvEntrys
 * runs the inventory lookup as a background task behind a loading form, then rebuilds FEntity from
 * the result in material-number order. It reads the class fields prdOrgId and stockDatas, which
 * are set elsewhere in the class.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产发料插件
    /// </summary>
    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
    {
        #region 刷新库存
        /// <summary>
        /// 刷新库存 前置验证
        /// </summary>
        /// <param name="errMsg">提示信息</param>
        /// <returns></returns>
        private bool RefreashVerify(out string errMsg)
        {
            // Messages collect in sb so that every failed check is reported at once; result only
            // ever changes from true to false.
            bool result = true;
            StringBuilder sb = new StringBuilder();

            // 验证是否选择生产组织
            #region 验证是否选择生产组织
            if (prdOrgId == 0)
            {
                sb.AppendLine(ResManager.LoadKDString("请至少选择一个生产组织来进行数据查询", "015078000036384", SubSystemType.MFG));
                result = false;
            }
            #endregion

            // 验证是否选中汇总信息行
            #region 验证是否选中汇总信息行
            var sumEntryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SUMEntity");
            // An empty summary grid counts as nothing selected.
            bool isSelectSumEntry = sumEntryDatas.Any(a => a.GetDynamicValue<bool>("IsSelected"));
            if (!isSelectSumEntry)
            {
                sb.AppendLine(ResManager.LoadKDString("请至少勾选一行汇总信息数据进行库存查询", "015078000036385", SubSystemType.MFG));
                result = false;
            }
            else
            {
                // A selected row still needs issuing only while planned exceeds actual. For
                // example, plan 10 and actual 4 is kept, but plan 10 and actual 10 is dropped.
                // FillInvEntrys uses the same filter to build its query.
                var isSelectEntryDatas = sumEntryDatas.Where(w => w.GetDynamicValue<bool>("IsSelected") && w.GetDynamicValue<decimal>("PlanIssueQty") > w.GetDynamicValue<decimal>("ActIssueQty")).ToList(); //获取选中的数据
                if (ListUtils.IsEmpty(isSelectEntryDatas)) //查询数据为空
                {
                    sb.AppendLine(ResManager.LoadKDString("汇总明细中选中行已发料完成，没有可发料数量", "015078000038985", SubSystemType.MFG));
                    result = false;
                }
            }
            #endregion

            // errMsg is empty when every check passes.
            errMsg = sb.ToString();
            return result;
        }


        /// <summary>
        /// 库存查询之前，校验是否有输入的数据
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool ValidateQty(DynamicObjectCollection inveryDatas, out string errMsg)
        {
            bool result = true;
            var sb = new StringBuilder();

            // Only rows whose issue quantity exceeds the available quantity are checked. For
            // example, IssueQty 12 with AVBQty 10 is kept, but 10 against 10 is not.
            var validateInvDatas = inveryDatas.Where(w => w.GetDynamicValue<decimal>("IssueQty") > w.GetDynamicValue<decimal>("AVBQty")).ToList();
            //当前库存的可用量小于发料的数量
            var isktIds = validateInvDatas.Select(s => s.GetDynamicValue<long>("InvStockId_Id")).ToList();
            var inventoryIds = validateInvDatas.Select(s => s.GetDynamicValue<string>("InventoryId")).ToList();
            // When no row is over-issued, errMsg stays empty and result stays true.
            errMsg = sb.ToString();
            if (ListUtils.IsEmpty(isktIds))
            {
                return result;
            }
            // Failing row numbers follow this prefix, separated by commas; the last comma is
            // trimmed when the message is finished.
            sb.Append(ResManager.LoadKDString("库存明细第", "015078000036386", SubSystemType.MFG));
            // Both lookups take the ids of all over-issued rows in one batch, so the loop makes no
            // further service calls.
            var stockDatas = IssueMtrlServiceHelper.GetStockDatas(this.Context, isktIds);//查询仓库是否有允许负库存参数
            var dataLinkDatas = IssueMtrlServiceHelper.GetReserveLinkDatas(this.Context, inventoryIds);//需求，预留追溯关系
            // A row whose InventoryId appears among these supply ids has a demand reservation
            // against it.
            var fsupplyIds = dataLinkDatas.Select(s => s.GetDynamicValue<string>("FSUPPLYINTERID")).ToList();
            // Stock records are grouped by stock id so that each row can find its warehouse
            // setting by key.
            var stockGroups = stockDatas.GroupBy(g => g.GetDynamicValue<long>("FSTOCKID")).ToDictionary(d => d.Key);
            foreach (var item in validateInvDatas)
            {
                var inveId = item.GetDynamicValue<string>("InventoryId");
                var isktId = item.GetDynamicValue<long>("InvStockId_Id");
                var seq = item.GetDynamicValue<int>("Seq");
                // A reserved row fails whatever the warehouse allows. The continue skips the
                // warehouse check, so its row number is added only once.
                if (fsupplyIds.Contains(inveId)) //存在需求预留关系的库存明细
                {
                    sb.AppendFormat("{0},", seq);
                    result = false;
                    continue;
                }
                stockGroups.TryGetValue(isktId, out IGrouping<long, DynamicObject> stockGroup);
                var allowMinusQty = stockGroup.FirstOrDefault().GetDynamicValue<int>("FALLOWMINUSQTY");
                // A FALLOWMINUSQTY of 0 is treated as a warehouse that does not allow negative
                // inventory, so issuing more than is available fails.
                if (allowMinusQty == 0)
                {
                    sb.AppendFormat("{0},", seq);
                    result = false;
                }
            }
            // For example, if rows 3 and 5 fail, the message reads 库存明细第3,5行 followed by the
            // reason text.
            errMsg = sb.ToString().TrimEnd(',') + ResManager.LoadKDString("行的即时库存存在预留或仓库不允许负库存，发料数量不能大于库存可用量", "015078000036387", SubSystemType.MFG);
            return result;
        }

        /// <summary>
        /// 检查是否还有剩余的库存数据未分配完
        /// </summary>
        /// <param name="surPlusInvDatas"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool ValidateSurplusQty(List<DynamicObject> surPlusInvDatas, out string errMsg)
        {
            bool result = true;
            var sb = new StringBuilder();
            // Every row passed in is reported as leftover, because the caller decides which rows
            // have surplus. An empty list returns true with an empty message.
            foreach (var inveryItem in surPlusInvDatas)
            {
                // BaseIssueQty is the quantity shown as still remaining after allocation.
                var planQty = inveryItem.GetDynamicValue<decimal>("BaseIssueQty");
                var seq = inveryItem.GetDynamicValue<int>("Seq");
                sb.AppendFormat(ResManager.LoadKDString("库存明细第{0}行发料数量分配完之后，剩余数量为{1}，请检查！", "015078000036388", SubSystemType.MFG), seq, planQty);
                result = false;
            }
            errMsg = sb.ToString();
            return result;
        }

        #endregion

        /// <summary>
        /// 填充即时库存页签行数据
        /// </summary>
        private void FillInvEntrys()
        {
            try
            {
                var sumEntryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SUMEntity");
                // This is the same selection rule as in RefreashVerify, so only rows with quantity
                // still to issue drive the query.
                var isSelectEntryDatas = sumEntryDatas.Where(w => w.GetDynamicValue<bool>("IsSelected") && w.GetDynamicValue<decimal>("PlanIssueQty") > w.GetDynamicValue<decimal>("ActIssueQty")).ToList(); //获取选中的数据
                var materialIds = isSelectEntryDatas.Select(s => s.GetDynamicValue<long>("ChildMtr_Id")).ToList();//获取用料清单中的子项物料ID
                
                string materialFilter = MFGBillUtil.GetValue<string>(this.Model, "FInvetoryFilter", -1);
                var stockIds = new List<long>();
                // stockIds stays empty when the page parameters carry no stock records.
                if (!ListUtils.IsEmpty(stockDatas)) //获取当前页面参数中的库存
                {
                    var curStockIds = stockDatas.Select(s => s.GetDynamicValue<long>("StockId_Id")).ToList();
                    stockIds.AddRange(curStockIds);
                }
                var supplyOrgIds = isSelectEntryDatas.Select(s => s.GetDynamicValue<long>("SumSupplyOrgId_Id")).ToList(); //供货组织
                // Owner ids of 0 are left out of the owner filter.
                var owerId = isSelectEntryDatas.Where(w => w.GetDynamicValue<long>("OwnerId_Id") != 0).Select(s => s.GetDynamicValue<long>("OwnerId_Id")).ToList(); //货主
                var sumInfoEntryIds = isSelectEntryDatas.Select(s => s.GetDynamicValue<long>("Id")).ToList(); //汇总信息行ID
                // The proxy item is created before the option because its TaskId is also sent as
                // computerId.
                TaskProxyItem taskProxyItem = new TaskProxyItem();

                IssueMtrlOption issueOption = new IssueMtrlOption()
                {
                    PrdOrgId = prdOrgId,
                    supplyOrgIds = supplyOrgIds,
                    materialId = materialIds,
                    stockIds = stockIds,
                    ownerIds = owerId,
                    invFilter = materialFilter,
                    sumInfoEntryIds = sumInfoEntryIds,
                    computerId = taskProxyItem.TaskId
                };
                // The server method receives Context and the option as its arguments, in this
                // order.
                var paras = new List<object> { Context, issueOption };
                taskProxyItem.Parameters = paras.ToArray();
                // The task runs the server method named by this assembly-qualified class name and
                // MethodName.
                taskProxyItem.ClassName = "IxbeNo.MFG.PRD.App.Core.IssueMtrl.IssueMtrlService,IxbeNo.MFG.PRD.App.Core";
                taskProxyItem.MethodName = "GetInveryData";
                taskProxyItem.ProgressQueryInterval = 1;
                taskProxyItem.Title = ResManager.LoadKDString("获取即时库存信息", "015078000036389", SubSystemType.MFG);
                // The callback runs once the background task has finished and receives its result
                // in op.
                FormUtils.ShowLoadingForm(View, taskProxyItem, null, true, op =>
                {
                    var resultDatas = (List<DynamicObject>)op.FuncResult;
                    var entryInfo = this.View.BusinessInfo.GetEntity("FEntity");
                    var invDatas = this.View.Model.GetEntityDataObject(entryInfo);
                    // The tab is cleared before success is checked, so a failed or empty lookup
                    // leaves it empty.
                    invDatas.Clear(); //先清空历史数据
                    if (!op.IsSuccess || ListUtils.IsEmpty(resultDatas))
                    {
                        View.UpdateView("FEntity");
                        return;
                    }
                    // The raw inventory results are matched to the selected summary rows before
                    // they are shown.
                    var newInvDatas = GetInvDatasBySumEntryData(isSelectEntryDatas, resultDatas);
                    //物料编码排序
                    var orderInvDatas = newInvDatas.OrderBy(o => o.GetDynamicValue<DynamicObject>("MaterialID").GetDynamicValue<string>("Number")).ToList();
                    // BeginIniti and EndIniti wrap the bulk adds into the entity collection.
                    Model.BeginIniti();
                    int seq = 0;
                    foreach (var item in orderInvDatas)
                    {
                        //过滤库存明细中重复的库存记录
                        var invId = item.GetDynamicValue<string>("InventoryId");
                        // The ids already present are rebuilt on each pass, so duplicates within
                        // the result are also dropped. Seq counts only the rows that are kept; for
                        // example, three results where the second repeats the first get Seq 1 and
                        // 2.
                        var existInvIds = invDatas.Select(s => s.GetDynamicValue<string>("InventoryId")).ToList();
                        if (!existInvIds.Contains(invId))
                        {
                            seq++;
                            item.SetDynamicObjectItemValue("Seq", seq);
                            invDatas.Add(item);
                        }

                    }
                    Model.EndIniti();
                    View.UpdateView("FEntity");
                    DoEmptyFunction();
                });
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is formatted, and it is rethrown as a business
                // exception with a fresh sequential GUID as its id.
                throw new KDBusinessException(SequentialGuid.NewGuid().ToString(), MFGCommonUtil.FormatException(ex.InnerExceptions.FirstOrDefault()));
            }
        }
    }
}
