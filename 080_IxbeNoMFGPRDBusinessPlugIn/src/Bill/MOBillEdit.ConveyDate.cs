/*
 * Changes the convey date of the selected entries of a production order bill from a toolbar click.
 * The bill must be saved and the user must pass a function permission check, whose result is
 * cached in authReleaseResult. Selected entries are then filtered by saved Id and Status and
 * widened by Group, so main-product rows and their lf rows move together. Entry IDs and in-stock
 * owner IDs go to the background method ModifyMoConveyDate along with a date picked in the
 * MFG_SetDate form, and the view refreshes when that task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillEdit : BaseControlEdit
    {
        /// <summary>
        /// Every early exit except the empty-selection one sets e.Cancel, so the click goes no
        /// further.
        /// </summary>
        void ModifyConveyDate(BarItemClickEventArgs e)
        {
            // Unsaved edits stop the action, so the bill object and the entry Ids passed to the
            // task match what was saved.
            if (View.Model.DataChanged)
            {
                View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }
            // authReleaseResult is a field, so the permission service is called only while it is
            // still null or empty, and later clicks reuse the cached result.
            if (ObjectUtils.IsNullOrEmpty(authReleaseResult))
            {
                authReleaseResult = PermissionServiceHelper.FuncPermissionAuth(View.Context, new Kingdee.BOS.Core.Permission.BusinessObject { Id = "PRD_MO" }, "6823DE87-4963-4AFC-8D54-968F9766B002");
            }
            if (!authReleaseResult.Passed)
            {
                View.ShowMessage("当前用户没有执行至下达的权限!");
                e.Cancel = true;
                return;
            }
            var entryEntity = View.BusinessInfo.GetEntryEntity("FTreeEntity");

            var selRow = View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
            // GetSelectedRows gives row indexes; a first index below zero means nothing is
            // selected, and this exit leaves e.Cancel unset.
            if (selRow[0] < 0)
            {//没有可用分录
                return;
            }
            var selRowDatas = View.GetSelectedRowDatas(entryEntity.Key).ToList();

            // Rows with Id 0 have never been saved and are dropped; if none are left, the action
            // is refused.
            var whereSelRow = selRowDatas.Where(w => w.GetDynamicValue<long>("Id") != 0).ToList();
            //没有单据体选中
            if (whereSelRow.IsEmpty())
            {
                View.ShowErrMessage("所选的生产订单分录未保存过，请先保存");
                e.Cancel = true;
                return;
            }
            //已下达、在产、完工、结案
            var hasCheckedMos = whereSelRow.Where(w => w.GetDynamicValue<string>("Status") != "1"
                                                       && w.GetDynamicValue<string>("Status") != "2"
                                                       && w.GetDynamicValue<string>("Status") != "7").ToList();
            // Rows whose Status is "1", "2" or "7" are excluded. If every saved selected row has
            // one of these, the action stops. For example, selecting rows with status "1" and "4"
            // keeps only the "4" row.
            if (hasCheckedMos.IsEmpty())
            {
                View.ShowErrMessage("选择的生产订单分录业务状态为下达、开工、完工、结案状态才可进行修改下达日期的操作");
                e.Cancel = true;
                return;
            }

            // treeEntrys holds every entry row of the bill, not only the selected ones, so group
            // members can be found even when they are not selected.
            var treeEntrys = ((DynamicObject)View.Model.DataObject).GetDynamicValue<DynamicObjectCollection>("TreeEntity").ToList();

            // These are the accumulators. zEntryIds holds main-product rows, lfEntryIds holds
            // grouped non-main rows, entryIds holds rows with ISNEWLC 10, 20 or 30, and
            // instockOwnerIds holds owner IDs from all three.
            var zEntryIds = new List<long>();
            var lfEntryIds = new List<long>();
            var entryIds = new List<long>();
            var instockOwnerIds = new List<long>();
            //选中的订单主产品行的分录集合
            var moes = hasCheckedMos.Where(w => w.GetDynamicValue<string>("ProductType") == "1").ToList();
            if (!moes.IsEmpty())
            {
                zEntryIds = moes.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList();
                //增加入库货主ID
                var inStockOwnerIds = hasCheckedMos.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId")))
                    .Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList();
                // These owner IDs come from every filtered selected row whose InStockOwnerTypeId
                // is BD_OwnerOrg, whatever its ProductType.
                instockOwnerIds.AddRange(inStockOwnerIds);

                //lf
                var Groups = moes.Select(s => s.GetDynamicValue<int>("Group")).Distinct().ToList();
                // Any non-main row in the whole bill that shares a Group with a selected main row
                // is added, unless its ISNEWLC is 10, 20 or 30. For example, selecting the main
                // row of Group 3 pulls in all such rows of Group 3.
                var lfs = treeEntrys.Where(w => w.GetDynamicValue<string>("ProductType") != "1"
                                                && w.GetDynamicValue<int>("ISNEWLC") != 10
                                                && w.GetDynamicValue<int>("ISNEWLC") != 20
                                                && w.GetDynamicValue<int>("ISNEWLC") != 30
                                                && Groups.Contains(w.GetDynamicValue<int>("Group"))).ToList();
                if (!lfs.IsEmpty())
                {
                    lfEntryIds = lfs.Select(w => w.GetDynamicValue<long>("ID")).Distinct().ToList();
                    //增加入库货主ID
                    var lfInStockOwnerIds = lfs.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId")))
                        .Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id"))
                        .Distinct().ToList();
                    instockOwnerIds.AddRange(lfInStockOwnerIds);
                }
            }

            //选中的订单lf行的分录集合
            var lfes = hasCheckedMos.Where(w => w.GetDynamicValue<string>("ProductType") != "1"
                                                     && w.GetDynamicValue<int>("ISNEWLC") != 10
                                                     && w.GetDynamicValue<int>("ISNEWLC") != 20
                                                     && w.GetDynamicValue<int>("ISNEWLC") != 30
                                                     && !lfEntryIds.Contains(w.GetDynamicValue<long>("ID"))).ToList();

            // lfes holds selected non-main rows, outside ISNEWLC 10/20/30, that were not already
            // collected through their main row. This keeps them from being gathered twice.
            if (!lfes.IsEmpty())
            {
                var solfEntryIds = lfes.Select(w => w.GetDynamicValue<long>("ID")).Distinct().ToList();
                lfEntryIds.AddRange(solfEntryIds);
                //增加入库货主ID
                var lfInStockOwnerIds = lfes.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId")))
                    .Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList();
                instockOwnerIds.AddRange(lfInStockOwnerIds);

                var Groups = lfes.Select(s => s.GetDynamicValue<int>("Group")).Distinct().ToList();
                //同组的其他lf行
                var lfgroups = treeEntrys.Where(w => w.GetDynamicValue<string>("ProductType") != "1"
                                              && w.GetDynamicValue<int>("ISNEWLC") != 10
                                              && w.GetDynamicValue<int>("ISNEWLC") != 20
                                              && w.GetDynamicValue<int>("ISNEWLC") != 30
                                              && Groups.Contains(w.GetDynamicValue<int>("Group"))
                                              && !solfEntryIds.Contains(w.GetDynamicValue<long>("ID"))).ToList();
                // These are rows of the same groups that were not themselves selected, so picking
                // one lf row brings in its group siblings.
                if (!lfgroups.IsEmpty())
                {
                    var lflfEntryIds = lfgroups.Select(w => w.GetDynamicValue<long>("ID")).Distinct().ToList();
                    lfEntryIds.AddRange(lflfEntryIds);
                    //增加入库货主ID
                    var lflfInStockOwnerIds = lfgroups.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId")))
                        .Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList();
                    instockOwnerIds.AddRange(lflfInStockOwnerIds);
                }
                //同组的主产品行
                var zmos = treeEntrys.Where(w => w.GetDynamicValue<string>("ProductType") == "1" && Groups.Contains(w.GetDynamicValue<int>("Group"))
                                    && !zEntryIds.Contains(w.GetDynamicValue<long>("ID"))).ToList();

                // The groups' main rows are added when they are not already in zEntryIds. For
                // example, selecting only an lf row of Group 5 still changes the Group 5 main row.
                if (!zmos.IsEmpty())
                {
                    var zztEntryIds = zmos.Select(w => w.GetDynamicValue<long>("ID")).Distinct().ToList();
                    zEntryIds.AddRange(zztEntryIds);
                    //增加入库货主ID
                    var zztInStockOwnerIds = zmos.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId")))
                        .Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList();
                    instockOwnerIds.AddRange(zztInStockOwnerIds);
                }
            }

            //外购、委外的分录集合
            var flowes = hasCheckedMos.Where(w =>
                                                    w.GetDynamicValue<string>("ProductType") != "1"
                                                  && (w.GetDynamicValue<int>("ISNEWLC") == 10
                                                      || w.GetDynamicValue<int>("ISNEWLC") == 20
                                                      || w.GetDynamicValue<int>("ISNEWLC") == 30)).ToList();
            // Rows with ISNEWLC 10, 20 or 30 are taken only as selected; no group expansion is
            // applied to them.
            if (!flowes.IsEmpty())
            {
                //增加入库货主ID
                var flowInStockOwnerIds = flowes.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId")))
                    .Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList();
                instockOwnerIds.AddRange(flowInStockOwnerIds);

                entryIds = flowes.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList();
            }

            // When no IDs were gathered, the click is cancelled and the date form is not shown.
            if (zEntryIds.IsEmpty() && lfEntryIds.IsEmpty() && entryIds.IsEmpty())
            {
                e.Cancel = true;
                return;
            }
            // The lists can overlap, for example when lfEntryIds was filled from two paths;
            // duplicates are removed by Distinct when the option is built.
            var moEntryIds = new List<long>();
            moEntryIds.AddRange(zEntryIds);
            moEntryIds.AddRange(lfEntryIds);
            moEntryIds.AddRange(entryIds);
            var showParam = new DynamicFormShowParameter
            {
                FormId = "MFG_SetDate",
                PageId = Guid.NewGuid().ToString()
            };
            // The callback runs after MFG_SetDate closes. A null ReturnData, meaning no date was
            // returned, ends the action without changes.
            View.ShowForm(showParam, x =>
            {
                var result = (DateTime?)x.ReturnData;
                if (result == null)
                {
                    return;
                }
                var paramDate = Convert.ToDateTime(result);
                // modifyResult travels inside the parameter array, and the option's computerId is
                // set to this task's TaskId.
                IOperationResult modifyResult = new OperationResult();
                var item = new TaskProxyItem();
                var option = new UpdateMoConveyDateOption
                {
                    moDatas = new List<DynamicObject> { ((DynamicObject)View.Model.DataObject) },
                    moEntryIds = moEntryIds.Distinct().ToList(),
                    instockOwnerIds = instockOwnerIds.Distinct().ToList(),
                    conveyDate = paramDate,
                    isTaskProgressItem = true,
                    computerId = item.TaskId
                };
                // The task names its target by class and method strings rather than calling it
                // directly, so the order Context, option, modifyResult must match the parameters
                // of ModifyMoConveyDate.
                var paramsArr = new List<object> { this.Context, option, modifyResult };
                item.Parameters = paramsArr.ToArray();
                item.ClassName = "IxbeNo.MFG.PRD.App.Core.MOService,IxbeNo.MFG.PRD.App.Core";
                item.MethodName = "ModifyMoConveyDate";
                item.ProgressQueryInterval = 1;
                item.Title = "生产订单修改下达日期操作";
                // This runs when the loading form finishes. The null check skips the refresh if
                // the view is gone, and the refresh reloads the bill so the new dates appear.
                FormUtils.ShowLoadingForm(this.View, item, null, true, op =>
                {
                    if (this.View == null)
                    {
                        return;
                    }
                    View.Refresh();
                    DoEmptyFunction();
                });
            });
        }
    }
}
